/*
 * The main window is started through TestApp.StartMain, and a tab's command opens a dialog owned
 * by that window, which Owned finds after the dispatcher has run. The test drives the dialog's
 * view model, partly through named controls, and executes OkCommand. It runs the dispatcher again
 * and then checks what landed in the tab's view model. The source dialog is the exception: it is
 * created and shown directly, because no tab is needed to check its message.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Declaration2025.ViewModels.DialogViewModels;
using Declaration2025.Views.Dialogs;
using InputClasses;

using static Declaration2025.Tests.TestApp;

namespace Declaration2025.Tests;

/// <summary>
/// The dialogs of the income tabs, opened by the tabs' own commands where the
/// tab opens them; values go in through the windows' controls where the window has one.
/// </summary>
public class IncomeDialogsTests
{
    /// <summary>
    /// The tab commands open their windows through queued work, so RunJobs comes before the search.
    /// Single fails the test when no owned window of type T exists, or when more than one does.
    /// </summary>
    private static T Owned<T>(Window owner) where T : Window
    {
        Dispatcher.UIThread.RunJobs();
        return owner.OwnedWindows.OfType<T>().Single();
    }

    [AvaloniaFact]
    public void Flex_refuses_an_empty_code_and_an_empty_sum_and_the_tab_gets_the_13_percent_row()
    {
        var (mw, _, ws, _) = TestApp.StartMain(TypeDeclEnum.Simple);
        var tab = ws.GetIncomeTabViewModel();
        // The 13 % income is added to the selected source, so a source must exist and be selected.
        // The row is later read from SourseInfoList[0].
        tab.SourseInfoList.Add(new SourseInfo { SourseName = "ООО Ромашка" });
        tab.SourseInfoSelectedIndex = 0;

        tab.AddIncome13Command.Execute(null);
        var w = Owned<Declaration2025.FlexIncomeDialogWindow>(mw);
        var vm = (FlexIncomeDialogWindowViewModel)w.DataContext!;
        Assert.Equal("Вы не выбрали код дохода", OkMessage(w, vm.OkCommand));

        // The code is normally chosen in a separate picker window, so it is set on the view model
        // directly.
        vm.IncomeCode = "1400"; // as the code picker sets it
        Assert.Equal("Вы не ввели сумму дохода", OkMessage(w, vm.OkCommand));
        vm.IncomeCode = "2000"; // may be declared with a zero sum
        // Null from ValidateFields means nothing is missing.
        Assert.Null(vm.ValidateFields());

        w.GetControl<NumericUpDown>("NUD_IncomeSum").Value = 120000;
        vm.OkCommand.Execute(null);
        Dispatcher.UIThread.RunJobs();
        var row = Assert.Single(tab.SourseInfoList[0].Income13List);
        // Month comes out as 1 although the test never sets it.
        Assert.Equal(("2000", 120000m, (byte)1), (row.IncomeCod, row.IncomeSum, row.Month));
        // With one row, the tab's 13 % total equals that row's sum.
        Assert.Equal(120000m, tab.IncomeSum13);
    }

    [AvaloniaFact]
    public void Source_dialog_wants_the_KPP_of_an_organisation()
    {
        var w = new AddEditSourseInfoDialogWindow();
        var vm = new AddEditSourseInfoDialogViewModel(w, true);
        w.DataContext = vm;
        w.Show();
        w.GetControl<TextBox>("TB_SourseName").Text = "ООО Ромашка";
        w.GetControl<TextBox>("TB_INN").Text = "7707083893";
        // With the name and INN filled, the KPP is the first field the organisation form reports
        // as missing.
        Assert.Equal("Вы не заполнили КПП", OkMessage(w, vm.OkCommand));
    }

    [AvaloniaFact]
    public void Foreign_income_code_list_holds_only_the_foreign_codes()
    {
        var (mw, _, ws, _) = TestApp.StartMain(TypeDeclEnum.Simple);
        var tab = ws.GetIncomeOutTabViewModel();
        tab.OpenDialogCommand.Execute(null);
        var w = Owned<IncomeCodesWindow>(mw);
        var vm = (IncomeCodesViewModel)w.DataContext!;

        // Blank-code rows are excluded; the loader ends a long list with one.
        var codes = vm.Items.Where(i => i.Code != "").ToList();
        Assert.NotEmpty(codes);
        Assert.All(codes, i => Assert.True(i.Foreign));
        var file = System.Xml.Linq.XDocument.Load(typeof(App).Assembly.GetManifestResourceStream("Declaration2025.Res.Incomes.xml")!);
        // The count must match the Income elements marked Foreign="True" in the embedded resource.
        // Together with the check above, this means the list holds those codes and no others.
        Assert.Equal(file.Descendants("Income").Count(x => (string?)x.Attribute("Foreign") == "True"), codes.Count);

        // The selection goes through the ListBox binding. OK then writes the chosen code back to
        // the tab once the dispatcher has run.
        w.GetControl<ListBox>("Codes").SelectedItem = codes[0];
        vm.OkCommand.Execute(null);
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(codes[0].Code, tab.SelectedCode);
    }

    [AvaloniaFact]
    public void Fixed_profit_of_a_CFC_is_added_once_as_code_1003_in_roubles()
    {
        var (mw, _, ws, _) = TestApp.StartMain(TypeDeclEnum.Simple);
        var tab = ws.GetIncomeOutTabViewModel();
        tab.OpenAddItemWindowCommand.Execute(null);
        var w = Owned<AddEditIncomeOutTabView>(mw);
        var vm = (AddEditIncomeOutTabViewModel)w.DataContext!;
        w.GetControl<TextBox>("TB_SourseName").Text = "CFC Ltd";
        // Both country codes are normally filled by a picker window, so they are set on the view
        // model.
        vm.CountryCode1 = vm.CountryCode2 = "196"; // as the country picker sets them
        vm.IsFixedProfit = true;
        vm.FixedProfitSum = 27990000m;
        vm.OkCommand.Execute(null);
        Dispatcher.UIThread.RunJobs();

        var income = Assert.Single(tab.CurrencyIncomes);
        // The fixed profit becomes one currency row with code 1003, currency 643 and rate 1. The
        // entered sum is therefore kept unchanged as IncomeSum.
        Assert.Equal(("1003", "643", 27990000m, 1m), (income.IncomeCod, income.CurrencyCode, income.IncomeSum, income.CurrencyExchange));
        Assert.Equal(("CFC Ltd", "196"), (income.SourseName, income.CountryCode2));

        tab.OpenAddItemWindowCommand.Execute(null);
        // No RunJobs is needed before Single here; the first dialog has already closed, so only
        // the new one is found.
        var second = mw.OwnedWindows.OfType<AddEditIncomeOutTabView>().Single();
        // With a fixed-profit row already in the tab, the new dialog disables the fixed-profit
        // option, so the row can be added once.
        Assert.False(((AddEditIncomeOutTabViewModel)second.DataContext!).IsFixedProfitEnabled);
        second.Close();
    }
}
