using System.Reflection;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Declaration2025.input_classes;
using Declaration2025.Services;
using Declaration2025.ViewModels;
using Declaration2025.Views;
using InputClasses;

namespace Declaration2025.Tests;

/// <summary>Issue 12: the toolbar's save and open of the .de5 file and the start of the viewer/printer.</summary>
public class ToolbarTests
{
    /// <summary>The file picker in a headless test (which has none): it answers with the path given.</summary>
    private class Answer : DispatchProxy
    {
        private string _path = "";

        public static T Of<T>(string path) where T : class
        {
            var proxy = DispatchProxy.Create<T, Answer>();
            ((Answer)(object)proxy)._path = path;
            return proxy;
        }

        protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name switch
        {
            "get_CanSave" => true,
            "SaveFilePickerAsync" => Task.FromResult<IStorageFile?>(Of<IStorageFile>(_path)),
            "get_Path" => new Uri(_path),
            "get_Name" => Path.GetFileName(_path),
            "Dispose" => null,
            _ => throw new NotSupportedException(method.Name),
        };
    }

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
        vm.LoadDeclaration(ModelTests.Resident(), true);
        vm.PersonInfoTabViewModel.DeclarantSurName = "Петров";
        string path = TempDir() + "decl.de5";

        typeof(TopLevel).GetField("_storageProvider", BindingFlags.NonPublic | BindingFlags.Instance)!
            .SetValue(mw, Answer.Of<IStorageProvider>(path));
        Wait(vm.SaveFileAsync());
        Assert.Equal("decl - Декларация 2025", mw.Title);

        vm.ChangeDeclType(TypeDeclEnum.NeRez, false); // "Create new" of another type empties the tabs
        Assert.Empty(vm.IncomeTabViewModel.SourseInfoList);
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
