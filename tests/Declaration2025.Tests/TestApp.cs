using Avalonia;
using Avalonia.Headless;
using Avalonia.ReactiveUI;
using Declaration2025.Services;
using Declaration2025.ViewModels;
using Declaration2025.Views;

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
    public static (MainWindow Window, MainWindowViewModel Vm, WindowsService Ws) StartMain(InputClasses.TypeDeclEnum? type = null)
    {
        var ws = new WindowsService();
        var mw = App.Start(new Service(), ws);
        mw.Show();
        var vm = (MainWindowViewModel)mw.DataContext!;
        if (type is { } t) vm.ChangeDeclType(t, false);
        return (mw, vm, ws);
    }
}
