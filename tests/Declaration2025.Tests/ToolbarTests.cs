using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Platform;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Declaration2025.input_classes;
using Declaration2025.Services;
using Declaration2025.ViewModels;
using Declaration2025.Views;
using InputClasses;

namespace Declaration2025.Tests;

/// <summary>The toolbar's save and open of the .de5 file and the start of the viewer/printer.</summary>
public class ToolbarTests
{
    /// <summary>
    /// The save dialog in a headless test (which has none). SaveFileDialog asks the platform's
    /// dialog service, which Avalonia binds once a process and the headless session drops after the
    /// test that first used it, so each test binds this one: it answers with the path given, or as
    /// cancelled when the path is empty.
    /// </summary>
#pragma warning disable CS0618 // SaveFileDialog, which the program uses, still goes through ISystemDialogImpl
    private class Answer : DispatchProxy
    {
        private string _path = "";

        public static void Bind(string path)
        {
            var proxy = DispatchProxy.Create<ISystemDialogImpl, Answer>();
            ((Answer)(object)proxy)._path = path;
            // bound as Avalonia binds its platform services, which its reference assembly hides
            dynamic locator = typeof(AvaloniaLocator).GetProperty("CurrentMutable")!.GetValue(null)!;
            locator.Bind<ISystemDialogImpl>().ToConstant<ISystemDialogImpl>(proxy);
        }

        protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name == "ShowFileDialogAsync"
            ? Task.FromResult<string[]?>(_path == "" ? null : new[] { _path })
            : throw new NotSupportedException(method.Name);
    }
#pragma warning restore CS0618

    private static void Wait(Task task)
    {
        for (int i = 0; i < 500 && !task.IsCompleted; i++)
        {
            Dispatcher.UIThread.RunJobs();
            Thread.Sleep(10);
        }
        task.GetAwaiter().GetResult();
    }

    private static void Close(MainWindow mw)
    {
        mw.Close_Accepted = true;
        mw.Close();
    }

    private static string TempDir() => Directory.CreateTempSubdirectory("toolbar").FullName + Path.DirectorySeparatorChar;

    [AvaloniaFact]
    public void SavedDeclarationOpensBackIntoTheTabs()
    {
        var (mw, vm, _, _) = TestApp.StartMain(TypeDeclEnum.Simple);
        var saved = ModelTests.Resident();
        vm.LoadDeclaration(saved, true);
        vm.PersonInfoTabViewModel.DeclarantSurName = "Петров";
        string path = TempDir() + "decl.de5";

        Answer.Bind(path);
        Wait(vm.SaveFileAsync());
        Assert.Equal("decl - Декларация 2025", mw.Title);

        vm.ChangeDeclType(TypeDeclEnum.NeRez, false); // "Create new" of another type empties the tabs
        Assert.Empty(vm.IncomeTabViewModel.SourseInfoList);
        Assert.Equal("Петров", saved.PersonInfo.SurName); // the empty declaration is not written into the one before it
        vm.DeserializeFileAndLoadAsync(path);
        Dispatcher.UIThread.RunJobs();

        Assert.DoesNotContain(mw.OwnedWindows, w => w.IsVisible);
        Assert.Equal("Петров", vm.PersonInfoTabViewModel.DeclarantSurName);
        Assert.Equal("7701", vm.ConditionTabViewModel.IncpectionNumber);
        Assert.Equal(new[] { "ПАО СБЕРБАНК", "БАНК ВТБ (ПАО)" }, vm.IncomeTabViewModel.SourseInfoList.Select(s => s.SourseName));
        Assert.Equal(100000m, vm.SocialDeductionsTabViewModel.MedicalSum);
        Assert.True(mw.FindControl<TabItem>("TabItem_PayOut")!.IsEnabled); // the resident's tabs again
        Close(mw);
    }

    private static void AnswerYes(MainWindow mw, string question)
    {
        Dispatcher.UIThread.RunJobs();
        var ask = mw.OwnedWindows.OfType<ValidateDialogWindow>().Single(w => w.IsVisible);
        Assert.Equal(question, ask.ValidationMessage);
        ask.FindControl<StackPanel>("SP_Message")!.Children[0].RaiseEvent(new RoutedEventArgs(Button.ClickEvent)); // "Да"
        Dispatcher.UIThread.RunJobs();
    }

    [AvaloniaFact]
    public void AnsweringYesThenCancellingTheSaveKeepsTheDeclarationAndTheWindow()
    {
        var service = new Service();
        var mw = App.Start(service, new WindowsService());
        mw.Show();
        var vm = (MainWindowViewModel)mw.DataContext!;
        vm.LoadDeclaration(ModelTests.Resident(), true);
        var decl = service.GetCurrentDeclarationClass();
        Answer.Bind("");

        TestApp.Run(vm.CreateCommand);
        AnswerYes(mw, "Вы хотите сохранить декларацию?");
        var opened = mw.OwnedWindows.Where(w => w.IsVisible).ToList();
        opened.ForEach(w => w.Close());
        Assert.Empty(opened); // no type choice for a new declaration
        Assert.Same(decl, service.GetCurrentDeclarationClass());

        mw.Close();
        AnswerYes(mw, "Хотите сохранить данные перед выходом?");
        Assert.True(mw.IsVisible);
        Close(mw);
    }

    [AvaloniaFact]
    public void DamagedDe5GivesTheStructureMessage()
    {
        var (mw, vm, _, _) = TestApp.StartMain(TypeDeclEnum.Simple);
        string path = TempDir() + "damaged.de5";
        File.WriteAllText(path, "{ \"PersonInfo\": { \"SurName\": ");

        vm.DeserializeFileAndLoadAsync(path);
        Dispatcher.UIThread.RunJobs();

        var message = mw.OwnedWindows.OfType<ValidateDialogWindow>().Single(w => w.IsVisible);
        Assert.Equal("Нарушена структура de5-файла. Прочесть данные не удалось", message.ValidationMessage);
        Assert.Equal("Ошибка", message.Title);
        message.Close();
        Close(mw);
    }

    [Fact]
    public void ViewFileNamesTheMissingDataFileAndTheMissingViewer()
    {
        var vm = new MainWindowViewModel(new Service(), new WindowsService());
        string xml = TempDir() + "decl.xml";
        var error = Assert.Throws<FileNotFoundException>(() => vm.ViewFile(xml, "/view"));
        Assert.Equal("Отсутствует файл данных или доступ к нему " + xml, error.Message);

        File.WriteAllText(xml, "<Файл/>");
        string viewer = AppDomain.CurrentDomain.BaseDirectory + "PrintNdPdf417App";
        File.Move(viewer, viewer + ".away");
        try { error = Assert.Throws<FileNotFoundException>(() => vm.ViewFile(xml, "/view")); }
        finally { File.Move(viewer + ".away", viewer); }
        Assert.Equal("Отсутствует программа просмотра или доступ к ней " + viewer, error.Message);
    }

    /// <summary>
    /// A certificate exported from the XML tab is no declaration: the viewer started beside the
    /// program exits with 1, and its message (the second line of its error output) is what the
    /// caller shows.
    /// </summary>
    [Fact]
    public void ViewerFailureBecomesTheMessageShown()
    {
        var vm = new MainWindowViewModel(new Service(), new WindowsService());
        string dir = TempDir();
        var sprav = new SpravXML { SelectedType = 1, Soun = "7701", IsUL = true, INN = "7707083893", KPP = "773601001", ULName = "ООО Ромашка" };
        string xml = dir + ExportSprav.MakeXML(sprav, dir) + ".xml";

        var error = Assert.Throws<Exception>(() => vm.ViewFile(xml, "/print"));
        Assert.Equal("В системе нет шаблона печати для документа с КНД 1151156 и версией 5.01.", error.Message);
    }
}
