using Avalonia;
using Avalonia.Headless;
using Avalonia.Controls;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using Declaration2025.Services;
using Declaration2025.ViewModels;
using Declaration2025.Views;
using InputClasses;
using LogicClasses;

[assembly: AvaloniaTestApplication(typeof(Declaration2025.Tests.TestApp))]

namespace Declaration2025.Tests;

/// <summary>
/// The program's own App (its theme) on Avalonia's headless platform, with ReactiveUI as Program
/// sets it up. Headless has no desktop lifetime, so a test starts the main window with StartMain.
/// </summary>
public static class TestApp
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>()
        .UseHeadless(new AvaloniaHeadlessPlatformOptions())
        .UseReactiveUI();

    /// <summary>
    /// App.Start as the program runs it, the window shown; with a declaration type, "Create new"
    /// of that type without the type dialog (the choice SelectNDFLView returns).
    /// </summary>
    public static (MainWindow Window, MainWindowViewModel Vm, WindowsService Ws, DeclarationClass Decl) StartMain(TypeDeclEnum? type = null)
    {
        var ws = new WindowsService();
        var service = new Service();
        var mw = App.Start(service, ws);
        mw.Show();
        var vm = (MainWindowViewModel)mw.DataContext!;
        if (type is { } t) vm.ChangeDeclType(t, false);
        return (mw, vm, ws, service.GetCurrentDeclarationClass());
    }

    public static void Run(System.Windows.Input.ICommand command)
    {
        command.Execute(null);
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>The view model of the window the last command opened over owner.</summary>
    public static T Dialog<T>(Window owner)
    {
        Dispatcher.UIThread.RunJobs();
        return (T)owner.OwnedWindows.Last(w => w.IsVisible).DataContext!;
    }

    /// <summary>OK shows the message window over the dialog, which stays open without a result.</summary>
    public static string OkMessage(Window w, System.Windows.Input.ICommand ok)
    {
        ok.Execute(null);
        Dispatcher.UIThread.RunJobs();
        var msg = Assert.IsType<ValidateDialogWindow>(Assert.Single(w.OwnedWindows));
        msg.Close();
        Dispatcher.UIThread.RunJobs();
        Assert.True(w.IsVisible);
        return msg.ValidationMessage;
    }

    public static SvodSum Svod(DeclarationClass decl)
    {
        var svod = new SvodSum();
        svod.MakeSvodSum(decl);
        return svod;
    }
}
