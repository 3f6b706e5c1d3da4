/*
 * Drives the declaration program's tabs on Avalonia's headless platform. Each test starts the main
 * window through TestApp.StartMain with a simple declaration, runs a tab's commands, and fills the
 * dialog each command opens through Dialog<T> and its OkCommand. It then checks the
 * DeclarationClass, the summary built by Svod, or an exported XML file. Commands and clicks are
 * followed by dispatcher runs, so an opened window is visible in OwnedWindows before its view
 * model is read. The static helpers keep no state, and every export goes to a fresh temporary
 * folder.
 */
using System.Text;
using System.Xml.Linq;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Declaration2025.Services;
using Declaration2025.ViewModels;
using Declaration2025.ViewModels.DialogViewModels;
using Declaration2025.Views;
using InputClasses;
using LogicClasses;

using static Declaration2025.Tests.TestApp;

namespace Declaration2025.Tests;

/// <summary>
/// The jobs of the income, foreign income, conditions, declarant, business, refund and certificate
/// tabs through their view models and the dialogs their commands open.
/// </summary>
public class TabJobsTests
{
    /// <summary>Answers the validation window: "Исправить" (fix) or "Пропустить" (skip).</summary>
    private static string Answer(Window owner, bool fix)
    {
        // Running the queued jobs first lets a message window opened by the preceding command or
        // ValidateAndHandle call be shown and listed among the owner's windows before the search.
        Dispatcher.UIThread.RunJobs();
        // The last visible one is taken so that the newest message is answered when the owner
        // holds several message windows.
        var msg = owner.OwnedWindows.OfType<ValidateDialogWindow>().Last(w => w.IsVisible);
        // Raising the Click routed event runs the button's handlers without pointer input; Button1
        // answers fix and Button2 answers skip.
        msg.GetControl<Button>(fix ? "Button1" : "Button2").RaiseEvent(new Avalonia.Interactivity.RoutedEventArgs(Button.ClickEvent));
        // This second run lets the window close and the task returned by ValidateAndHandle
        // complete, so callers can read its Result right after.
        Dispatcher.UIThread.RunJobs();
        return msg.ValidationMessage;
    }

    /// <summary>
    /// An empty selection change (no removed or added items) that is passed to ValidateAndHandle in
    /// place of a real tab switch.
    /// </summary>
    private static SelectionChangedEventArgs Args() =>
        new(SelectingItemsControl.SelectionChangedEvent, Array.Empty<object>(), Array.Empty<object>());

    /// <summary>Writes the 3-NDFL XML as Preview does and returns its attribute values by name.</summary>
    private static XDocument Export(DeclarationClass decl)
    {
        // A new temporary subfolder per call keeps exports apart; the trailing separator is needed
        // because MakeXML_25_1 returns only a bare name, and the path is built as dir + name +
        // ".xml".
        var dir = Directory.CreateTempSubdirectory("tabs1").FullName + Path.DirectorySeparatorChar;
        // The summary is rebuilt from the same declaration, so the file reflects the declaration's
        // state at the moment of export.
        var name = ExportXML.MakeXML_25_1(decl, Svod(decl), dir);
        return XDocument.Load(dir + name + ".xml");
    }

    [AvaloniaFact]
    public void SourceAnd13PercentIncomeWithHeldTaxReachTheDeclarationAndSvodSum()
    {
        var (mw, vm, _, decl) = TestApp.StartMain(TypeDeclEnum.Simple);
        var tab = vm.IncomeTabViewModel;
        Run(tab.AddSourseInfoCommand);
        var source = Dialog<AddEditSourseInfoDialogViewModel>(mw);
        (source.SourseName, source.INN, source.KPP, source.OKTMO) = ("ООО Ромашка", "7707083893", "770701001", "45378000");
        Run(source.OkCommand);
        // Once a source exists, the tab's income controls are expected to be enabled.
        Assert.True(tab.EnableControls);

        Run(tab.AddIncome13Command);
        var income = Dialog<FlexIncomeDialogWindowViewModel>(mw);
        (income.IncomeCode, income.IncomeSum) = ("2000", 120000m);
        Run(income.OkCommand);
        // The held tax is set on the tab rather than in a dialog; it reaches the source only when
        // SaveSourseInfo copies the tab's fields into the source at the selected index.
        tab.HoldSum13 = 15600;
        tab.SaveSourseInfo(tab.SourseInfoSelectedIndex); // as leaving the tab does

        var saved = Assert.Single(decl.SourseInfoList);
        Assert.Equal(("ООО Ромашка", 15600m, 120000m), (saved.SourseName, saved.HoldSum13, saved.IncomeSum13));
        Assert.Equal("2000", Assert.Single(saved.Income13List).IncomeCod);
        var svod = Svod(decl);
        // N1 carries the 13 % income and N8 the tax held: 13 % of 120000 is 15600, so both values
        // come through unchanged.
        Assert.Equal((120000m, 15600m), (svod.Group01.N1, svod.Group01.N8));
    }

    [AvaloniaFact]
    public void CopyAndEditStayInTheSourceAndDeletingASourceTakesItsIncomes()
    {
        var (mw, vm, _, decl) = TestApp.StartMain(TypeDeclEnum.Simple);
        var tab = vm.IncomeTabViewModel;
        // Sources are added straight to the tab's list, and the test later reads
        // decl.SourseInfoList, so the two lists are expected to hold the same objects.
        tab.SourseInfoList.Add(new SourseInfo { SourseName = "Первый" });
        tab.SourseInfoList.Add(new SourseInfo { SourseName = "Второй" });
        tab.SourseInfoSelectedIndex = 1;
        tab.SelectedSourseInfo!.Income13List.Add(new Income13 { IncomeCod = "2000", IncomeSum = 1000, Month = 12 });

        // Copy duplicates the selected income (1000, month 12) and selects the copy, so the Edit
        // that follows changes the second entry and not the original.
        Run(tab.CopyIncome13Command);
        Run(tab.EditIncome13Command);
        var edit = Dialog<FlexIncomeDialogWindowViewModel>(mw);
        edit.IncomeSum = 3000m;
        Run(edit.OkCommand);
        var second = decl.SourseInfoList[1];
        Assert.Equal(new[] { (1000m, (byte)12), (3000m, (byte)12) }, second.Income13List.Select(i => (i.IncomeSum, i.Month)));
        // The tab's sum covers the selected source's incomes: 1000 + 3000 = 4000.
        Assert.Equal(4000m, tab.IncomeSum13);
        Assert.Empty(decl.SourseInfoList[0].Income13List);

        Run(tab.EditSourseInfoCommand);
        var source = Dialog<AddEditSourseInfoDialogViewModel>(mw);
        (source.SourseName, source.INN, source.KPP, source.OKTMO) = ("Второй переименован", "7707083893", "770701001", "45378000");
        Run(source.OkCommand);
        // Editing a source changes the existing object in place, which is why its two incomes
        // remain attached to it.
        Assert.Same(second, decl.SourseInfoList[1]);
        Assert.Equal("Второй переименован", second.SourseName);
        Assert.Equal(2, second.Income13List.Count);

        // the source goes with its incomes, the one before it is shown
        Run(tab.DeleteSourseInfoCommand);
        Assert.Equal("Первый", Assert.Single(decl.SourseInfoList).SourseName);
        Assert.Same(decl.SourseInfoList[0], tab.SelectedSourseInfo);
        // The sum is expected to be null, not zero, when the shown source has no 13 % incomes.
        Assert.Null(tab.IncomeSum13);
        // Deleting the last source leaves nothing selected and disables the income controls.
        Run(tab.DeleteSourseInfoCommand);
        Assert.Empty(decl.SourseInfoList);
        Assert.False(tab.EnableControls);
        Assert.Null(tab.SelectedSourseInfo);
    }

    [AvaloniaFact]
    public void RateIsTakenForTheDateOrTheLatestEarlierOneAndIsMissingBeforeTheFirst()
    {
        var (mw, vm, _, _) = TestApp.StartMain(TypeDeclEnum.Simple);
        var tab = vm.IncomeOutTabViewModel;
        // The same CurrencyRates.xml the program reads from its output folder supplies the
        // expected rates for code 840, parsed in Russian number format and sorted by date.
        var rates = XDocument.Load(AppContext.BaseDirectory + "xml/CurrencyRates.xml").Descendants("Currency")
            .Single(c => (string?)c.Attribute("Code") == "840").Elements("TendersDateRate")
            .Select(t => (Date: DateTime.ParseExact((string)t.Attribute("Date")!, "dd.MM.yyyy", null),
                Rate: decimal.Parse((string)t.Attribute("Rate")!, new System.Globalization.CultureInfo("ru-RU"))))
            .OrderBy(t => t.Date).ToList();
        // exact is the newest rate date, and between is the day after the oldest. The assertion
        // below guarantees between has no rate of its own, so its lookup must fall back to the
        // oldest rate.
        var exact = rates[^1].Date;
        var between = rates[0].Date.AddDays(1);
        Assert.DoesNotContain(rates, r => r.Date == between);

        Run(tab.OpenCountryCodesDialogCommand);
        var picker = Dialog<CountryCodesDialogViewModel>(mw);
        // Picker entries begin with the code followed by a space, and OK is expected to keep only
        // the code.
        picker.SelectedItem = picker.ListCountryCodes.First(c => c.StartsWith("840 "));
        Run(picker.OkCommand);
        Assert.Equal("840", tab.CurrencyCode);
        tab.IncomeGetDate = between;
        tab.HoldDate = exact;
        // Auto rate is switched on after both dates are set, so both lookups happen together:
        // between gives rates[0] and exact gives rates[^1].
        tab.CheckAutoRate = true;
        Assert.Equal((rates[0].Rate, rates[^1].Rate), (tab.CurrencyExchange, tab.CurrencyExchangeHoldDate));

        // A hold date earlier than every rate in the file is expected to switch the auto rate off.
        tab.HoldDate = new DateTime(2024, 6, 1); // no rate yet
        Assert.False(tab.CheckAutoRate);
        Assert.Equal(0m, tab.CurrentSumRU);
    }

    [AvaloniaFact]
    public void DollarDividendIsConvertedAndItsForeignTaxCreditedUpToTheRussianTax()
    {
        var (mw, vm, _, decl) = TestApp.StartMain(TypeDeclEnum.Simple);
        vm.ConditionTabViewModel.IsForeignCurrency = true;
        var tab = vm.IncomeOutTabViewModel;
        Run(tab.OpenAddItemWindowCommand);
        var source = Dialog<AddEditIncomeOutTabViewModel>(mw);
        (source.SourseName, source.CountryCode1, source.CountryCode2) = ("ACME INC", "840", "840");
        Run(source.OkCommand);
        Assert.Single(tab.CurrencyIncomes);

        (tab.CurrencyCode, tab.CurrencyName) = ("840", "Доллар США");
        tab.SelectedCode = "1010"; // dividends, as the code picker sets it
        (tab.CurrencyUnits, tab.CurrencyExchange, tab.CurrencyUnitsHoldDate, tab.CurrencyExchangeHoldDate) = (1, 90m, 1, 80m);
        tab.CurrentSumForeign = 1000m;
        tab.CurrentTaxForeign = 150m; // 15 % abroad, more than the 13 % due here
        // 1000 × 90 / 1 = 90000 roubles of income; 150 × 80 / 1 = 12000 roubles of foreign tax.
        Assert.Equal((90000m, 12000m), (tab.CurrentSumRU, tab.CurrentTaxRU));
        tab.SaveIncome(tab.CurrencyIncomes[tab.SelectedIndex]); // as Preview and Save do

        var row = Assert.Single(Svod(decl).svodSumPril2.SpisDoh);
        // Russian tax is 13 % of 90000, which is 11700. The credit is capped at that amount, so
        // 11700 is credited and not the 12000 paid abroad.
        Assert.Equal((90000m, 12000m, 11700m, 11700m), (row.N70_SumDohRubl, row.N140_SumNalRubl, row.N160_SumNalIschislRF, row.N170_SumNalPodlZach));
        // The exported element shows the income with two decimals ("90000.00") and the credited
        // tax as a whole number ("11700").
        var el = Export(decl).Descendants("РасчДохНалИно").Single();
        Assert.Equal(("ACME INC", "840", "90000.00", "11700"),
            ((string?)el.Attribute("НаимИстДох"), (string?)el.Attribute("КодВалют"), (string?)el.Attribute("ДоходИноРуб"), (string?)el.Attribute("НалогЗачРФОбщ")));
    }

    [AvaloniaFact]
    public void EditingAForeignSourceKeepsItsRoubleTaxAndLoadingSelectsTheFirstEntry()
    {
        var (mw, vm, _, decl) = TestApp.StartMain(TypeDeclEnum.Simple);
        vm.ConditionTabViewModel.IsForeignCurrency = true;
        var tab = vm.IncomeOutTabViewModel;
        // Two sources are added; the second is left selected, so the values set below belong to
        // that entry.
        foreach (var name in new[] { "ACME INC", "BETA LTD" })
        {
            Run(tab.OpenAddItemWindowCommand);
            var source = Dialog<AddEditIncomeOutTabViewModel>(mw);
            (source.SourseName, source.CountryCode1, source.CountryCode2) = (name, "840", "840");
            Run(source.OkCommand);
        }
        (tab.CurrencyCode, tab.CurrencyName) = ("840", "Доллар США");
        tab.SelectedCode = "1010";
        (tab.CurrencyUnits, tab.CurrencyExchange, tab.CurrencyUnitsHoldDate, tab.CurrencyExchangeHoldDate) = (1, 90m, 1, 80m);
        tab.CurrentSumForeign = 1000m;
        tab.CurrentTaxForeign = 150m;
        Assert.Equal(12000m, tab.CurrentTaxRU);

        // Edit opens the selected second source. After the rename, the selection is expected to
        // stay at 1 and the rouble tax of 12000 to survive.
        Run(tab.EditItemCommand);
        var edit = Dialog<AddEditIncomeOutTabViewModel>(mw);
        edit.SourseName = "BETA CORP";
        Run(edit.OkCommand);
        Assert.Equal((1, 12000m), (tab.SelectedIndex, tab.CurrentTaxRU));
        tab.SaveIncome(tab.CurrencyIncomes[tab.SelectedIndex]);
        // Only the edited entry has 90000 roubles of income, because the first entry was given no
        // sum; the predicate picks it out.
        var row = Assert.Single(Svod(decl).svodSumPril2.SpisDoh, r => r.N70_SumDohRubl == 90000m);
        Assert.Equal(12000m, row.N140_SumNalRubl);
        Assert.Equal(("BETA CORP", 12000m), (decl.CurrencyIncomeList[1].SourseName, decl.CurrencyIncomeList[1].TaxRoubleSum));

        // a declaration with one entry opened while the second entry is selected
        var loaded = new DeclarationClass();
        // The loaded declaration has one entry while the tab still has index 1 selected, so
        // loading has to move the selection to 0 or it would point past the list.
        loaded.CurrencyIncomeList.Add(new CurrencyIncome { SourseName = "GAMMA", IncomeCod = "1010", CountryCode1 = "840", CountryCode2 = "840" });
        vm.LoadDeclaration(loaded, true);
        // The load is expected to open no dialog.
        Assert.DoesNotContain(mw.OwnedWindows, w => w.IsVisible);
        Assert.Equal(0, tab.SelectedIndex);
        tab.CurrentSumForeign = 500m;
        // Saving writes the tab's 500 into the single loaded entry.
        tab.SaveIncome(loaded.CurrencyIncomeList[tab.SelectedIndex]); // as Save does
        Assert.Equal(500m, loaded.CurrencyIncomeList[0].IncomeSum);
    }

    [AvaloniaFact]
    public void ChosenInspectionAndCitizenshipReachTheDeclarationAndTheExport()
    {
        var (mw, vm, _, decl) = TestApp.StartMain(TypeDeclEnum.Simple);
        Run(vm.ConditionTabViewModel.SelectInspectionNumberCommand);
        var insp = Dialog<InspectionDialogViewModel>(mw);
        // Inspection entries begin with the code and a space; the declaration is expected to
        // receive only the code.
        insp.SelectedItem = insp.InspectionList.First(i => i.StartsWith("7702 "));
        Run(insp.OkCommand);

        var person = vm.PersonInfoTabViewModel;
        Run(person.OpenOksm);
        var oksm = Dialog<OKSMViewModel>(mw);
        oksm.SelectedItem = oksm.ListOKSM.First(c => c.StartsWith("840 "));
        Run(oksm.OkCommand);
        // The country picker fills both the code and the name from the one chosen entry.
        Assert.Equal(("840", "СОЕДИНЕННЫЕ ШТАТЫ"), (person.CountryCode, person.CountryName));

        (person.DeclarantSurName, person.DeclarantName, person.DocType, person.DocNumbers) = ("СМИТ", "ДЖОН", "10 Паспорт иностранного гражданина", "123456");
        vm.ConditionTabViewModel.OKTMO = "45378000";
        // Both choices reach the declaration without any save call.
        Assert.Equal(("7702", "840"), (decl.InspectionNumber, decl.PersonInfo.CountryCodId));
        var xml = Export(decl);
        // КодНО is searched on any element, so the assertion does not depend on which element
        // carries it.
        Assert.Equal("7702", (string?)xml.Root!.Descendants().Single(e => e.Attribute("КодНО") != null).Attribute("КодНО"));
        Assert.Equal("840", (string?)xml.Descendants("СведФЛ").Single().Attribute("ОКСМ"));
    }

    [AvaloniaFact]
    public void BusinessIncomeAndTwentyPercentAllowanceReachSvodSum()
    {
        var (mw, vm, _, decl) = TestApp.StartMain(TypeDeclEnum.Simple);
        vm.ConditionTabViewModel.IsBusinessActivity = true;
        var tab = vm.BusinessTabViewModel;
        // Index 0 is the general activity; for it the 20 % allowance option is shown.
        ChooseActivity(mw, tab.AddBusinessIncomeCommand, 0);
        Assert.Equal("Предпринимательская деятельность", Assert.Single(tab.BusinessIncomesStringItems));
        Assert.True(tab.IsNormVisible);

        (tab.IncomeSumKv1, tab.IncomeSumKv2) = (100000m, 50000m);
        tab.IsNorm = true;
        // Income is 100000 + 50000 = 150000, and the allowance is 20 % of that, 30000, taken as
        // the expense.
        Assert.Equal((150000m, 30000m), (tab.IncomeSum, tab.ExpenseSum));
        tab.SaveBusinessIncome(tab.BusinessIncomeSelectedIndex); // as leaving the tab does

        var svod = Svod(decl);
        Assert.Equal((150000m, 30000m), (svod.svodSumPril3.SumDohItogo, svod.svodSumPril3.SumRashItogo));

        ChooseActivity(mw, tab.EditBusinessIncomeCommand, 1); // Нотариальная: no 20 % allowance
        Assert.False(tab.IsNormVisible || tab.IsNorm);
        tab.SaveBusinessIncome(tab.BusinessIncomeSelectedIndex);
        svod = Svod(decl);
        // After the switch to an activity without the allowance, the saved expense is 0 while the
        // income stays at 150000.
        Assert.Equal((150000m, 0m), (svod.svodSumPril3.SumDohItogo, svod.svodSumPril3.SumRashItogo));
    }

    /// <summary>
    /// Opens the activity dialog with command, picks the entry at index (or keeps the one shown)
    /// and presses OK; returns the entry the dialog showed selected.
    /// </summary>
    private static int ChooseActivity(Window mw, System.Windows.Input.ICommand command, int? index = null)
    {
        // Running the command also runs the dispatcher, so the activity dialog is visible before
        // it is searched.
        Run(command);
        var dialog = mw.OwnedWindows.OfType<BusinessDialogWindow>().Last(w => w.IsVisible);
        var combo = dialog.GetControl<ComboBox>("EnumComboBox");
        // The index is read before any change, so callers can check which type the dialog opened
        // with, such as an existing entry's own type on Edit.
        var shown = combo.SelectedIndex;
        if (index is { } i) combo.SelectedIndex = i;
        // Single fails unless the dialog holds exactly one button; clicking it accepts the choice.
        Avalonia.LogicalTree.LogicalExtensions.GetLogicalDescendants(dialog).OfType<Button>().Single().RaiseEvent(new Avalonia.Interactivity.RoutedEventArgs(Button.ClickEvent));
        Dispatcher.UIThread.RunJobs();
        // A hidden dialog confirms that the click closed it.
        Assert.False(dialog.IsVisible);
        return shown;
    }

    [AvaloniaFact]
    public void EditingAnActivityShowsItsOwnTypeAndLoadingSelectsTheFirstActivity()
    {
        var (mw, vm, _, _) = TestApp.StartMain(TypeDeclEnum.Simple);
        vm.ConditionTabViewModel.IsBusinessActivity = true;
        var tab = vm.BusinessTabViewModel;
        ChooseActivity(mw, tab.AddBusinessIncomeCommand, 0);
        ChooseActivity(mw, tab.AddBusinessIncomeCommand, 11); // "Предпринимательская при отказе от дробления"
        // Editing the second entry is expected to open the dialog on that entry's own type, index
        // 11, which is stored as NoFrac.
        Assert.Equal(11, ChooseActivity(mw, tab.EditBusinessIncomeCommand));
        Assert.Equal(ActivityTypeEnum.NoFrac, tab.BusinessIncomes[1].ActivityType);

        // a declaration with one such activity opened while the second activity is selected
        var loaded = new DeclarationClass();
        loaded.Business.BusinessIncomeList.Add(new BusinessIncome { ActivityType = ActivityTypeEnum.NoFrac });
        vm.LoadDeclaration(loaded, true);
        Assert.DoesNotContain(mw.OwnedWindows, w => w.IsVisible);
        // Loading resets the selection to the first activity, and its list title is the full name
        // of the NoFrac type.
        Assert.Equal(0, tab.BusinessIncomeSelectedIndex);
        Assert.Equal("Предпринимательская деятельность при отказе от дробления бизнеса", tab.BusinessIncomesStringItems[0]);
        // Accepting the dialog unchanged leaves the loaded activity's type as it was.
        Assert.Equal(11, ChooseActivity(mw, tab.EditBusinessIncomeCommand));
        Assert.Equal(ActivityTypeEnum.NoFrac, Assert.Single(loaded.Business.BusinessIncomeList).ActivityType);

        ChooseActivity(mw, tab.AddBusinessIncomeCommand, 0);
        // Adding an activity selects it, so the index becomes 1 before the declaration is
        // recreated.
        Assert.Equal(1, tab.BusinessIncomeSelectedIndex);
        vm.ChangeDeclType(TypeDeclEnum.Simple, false); // "Create new"
        // Creating a new declaration resets the selection to 0.
        Assert.Equal(0, tab.BusinessIncomeSelectedIndex);
        ChooseActivity(mw, tab.AddBusinessIncomeCommand, 1);
        tab.IncomeSumKv1 = 5000m;
        tab.SaveBusinessIncome(tab.BusinessIncomeSelectedIndex);
        var created = vm.BusinessTabViewModel.BusinessIncomes;
        // Only the activity added after the reset exists: index 1 gives Notarius, and it carries
        // the 5000 entered.
        Assert.Equal((ActivityTypeEnum.Notarius, 5000m), (Assert.Single(created).ActivityType, created[0].IncomeSum));
    }

    [AvaloniaFact]
    public void RefundTabRefusesAShortBikThenAShortAccount()
    {
        var (mw, vm, _, _) = TestApp.StartMain(TypeDeclEnum.Simple);
        vm.ConditionTabViewModel.IsReturnPayment = true;
        var bank = vm.BankTabViewModel;
        (bank.BIK, bank.AccountNumber) = ("04452522", "40817810099910004312");
        // The task is not awaited here; Answer presses fix, after which the Result is true, the
        // BIK colour is no longer white and the refund tab is selected.
        var fix = bank.ValidateAndHandle(mw, Args());
        Assert.Equal("БИК должен состоять из 9 цифр", Answer(mw, fix: true));
        Assert.True(fix.Result);
        Assert.NotEqual(Avalonia.Media.Brushes.White, bank.ColorBIK);
        Assert.True(mw.GetControl<TabItem>("TabItem_ReturnPayment").IsSelected);

        (bank.BIK, bank.AccountNumber) = ("044525225", "4081781009991000431");
        // Assigning a nine-digit BIK turns its colour back to white at once; the nineteen-digit
        // account is now the only failure.
        Assert.Equal(Avalonia.Media.Brushes.White, bank.ColorBIK);
        fix = bank.ValidateAndHandle(mw, Args());
        Assert.Equal("Номер банковского счета должен состоять из 20 цифр", Answer(mw, fix: true));
        Assert.NotEqual(Avalonia.Media.Brushes.White, bank.ColorAccNum);

        bank.AccountNumber = "40817810099910004312";
        // With both values valid, no message is shown and the result is false.
        Assert.False(bank.ValidateAndHandle(mw, Args()).Result);
    }

    [AvaloniaFact]
    public void DeclarantCheckRefusesAnInnWithAWrongCheckDigit()
    {
        var (mw, vm, _, _) = TestApp.StartMain(TypeDeclEnum.Simple);
        var person = vm.PersonInfoTabViewModel;
        (person.DeclarantSurName, person.DeclarantName, person.DeclarantINN) = ("ИВАНОВ", "ИВАН", "500100732250");
        var fix = person.ValidateAndHandle(mw, Args());
        Assert.Equal("ИНН декларанта введен неверно", Answer(mw, fix: true));
        Assert.True(fix.Result);
        Assert.NotEqual(Avalonia.Media.Brushes.White, person.ColorINN);

        person.DeclarantINN = "500100732259";
        Assert.False(person.ValidateAndHandle(mw, Args()).Result);
    }

    /// <summary>Fills the provider, signer and taxpayer shared by every certificate type.</summary>
    private static void FillCommon(XmlTabModel xml)
    {
        (xml.Num, xml.ULName, xml.INN, xml.KPP) = ("15", "ООО ЗДОРОВЬЕ", "7707083893", "770701001");
        (xml.DLSurName, xml.DLName) = ("ПЕТРОВА", "АННА");
        (xml.NPSurName, xml.NPName, xml.NPINN) = ("ИВАНОВ", "ИВАН", "500100732259");
    }

    /// <summary>
    /// Runs the certificate's own export into a folder: headless has no folder picker, so the
    /// certificate the tab filled is handed to ExportSprav as OkCommand does after the picker.
    /// </summary>
    private static (string Name, HashSet<string> Values) ExportSprav(XmlTabModel xml)
    {
        // The certificate is read from the private _sprav field by reflection. If that field were
        // renamed, GetField would return null and this line would throw.
        var sprav = (Declaration2025.input_classes.SpravXML)typeof(XmlTabModel)
            .GetField("_sprav", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(xml)!;
        var dir = Directory.CreateTempSubdirectory("tabs1").FullName + Path.DirectorySeparatorChar;
        var name = ViewModels.ExportSprav.MakeXML(sprav, dir);
        // The file is read as windows-1251, which on .NET requires the code-pages provider to be
        // registered.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        var doc = XDocument.Parse(File.ReadAllText(dir + name + ".xml", Encoding.GetEncoding("windows-1251")));
        // Every attribute value in the document goes into one set, so tests check that a value is
        // present regardless of the element that holds it.
        return (name, doc.Descendants().SelectMany(e => e.Attributes()).Select(a => a.Value).ToHashSet());
    }

    [AvaloniaFact]
    public void EducationAndLifeInsuranceCertificatesCarryTheirPeopleAndPayments()
    {
        var (mw, vm, _, _) = TestApp.StartMain(TypeDeclEnum.Simple);
        vm.ConditionTabViewModel.IncpectionNumber = "7701";
        vm.ConditionTabViewModel.IsXMLSprav = true;
        // Setting the inspection and the certificate flag is expected to enable the XML tab.
        Assert.True(mw.GetControl<TabItem>("TabItem_XML").IsEnabled);
        var xml = vm.XmlTabModel;

        xml.SelectedType = 2; // education for a child
        FillCommon(xml);
        // With IsSelf off, the client fields describe the child who is taught rather than the
        // taxpayer.
        xml.IsSelf = false;
        (xml.ClientSurName, xml.ClientName, xml.ClientINN) = ("ИВАНОВА", "МАРИЯ", "500100732259");
        xml.Sum1 = 56000m;
        var (name, values) = ExportSprav(xml);
        // The file name holds the certificate prefix, the inspection code twice and the INN joined
        // to the KPP; the rest varies, so only the start is compared.
        Assert.StartsWith("UT_SPROPLOBUCH_7701_7701_7707083893770701001_", name);
        Assert.Superset(new HashSet<string> { "ООО ЗДОРОВЬЕ", "ИВАНОВ", "ИВАНОВА", "МАРИЯ", "ПЕТРОВА", "15" }, values);
        // Only the leading digits are checked, so the assertion does not depend on how decimals
        // are written.
        Assert.Contains(values, v => v.StartsWith("56000"));

        xml.SelectedType = 7; // life insurance with a beneficiary and a payment
        FillCommon(xml);
        (xml.AgrName, xml.Sum1) = ("Д-77", 24000m);
        Run(xml.AddBeneCommand);
        var bene = mw.OwnedWindows.Last(w => w.IsVisible);
        var beneVm = (AddEditBeneViewModel)bene.DataContext!;
        (beneVm.BeneSurName, beneVm.BeneName, beneVm.BeneINN) = ("СИДОРОВ", "ПЁТР", "500100732259");
        Run(beneVm.AddPaymentCommand);
        // The payment dialog opens over the beneficiary window, not the main window, so that
        // window is passed as owner.
        var payment = Dialog<AddEditPaymentViewModel>(bene);
        (payment.PaymentSum, payment.PaymentDate) = (24000m, new DateTime(2025, 3, 10));
        Run(payment.AddItemCommand);
        Run(beneVm.AddItemCommand);
        // The list entry is the surname, the name and a trailing space, with no patronymic given.
        Assert.Equal("СИДОРОВ ПЁТР ", Assert.Single(xml.BeneItems));

        (name, values) = ExportSprav(xml);
        Assert.StartsWith("UT_SPRVZNSTRZHIZN_7701_7701_", name);
        // The payment date is exported in day.month.year form.
        Assert.Superset(new HashSet<string> { "Д-77", "СИДОРОВ", "ПЁТР", "10.03.2025" }, values);

        xml.SelectedType = 2; // another type and back: the beneficiaries are gone
        xml.SelectedType = 7;
        // Switching to another type and back clears the beneficiaries.
        Assert.Empty(xml.BeneItems);
        // Deleting with no beneficiaries left is expected to change nothing.
        Run(xml.DeleteBeneCommand);
        Assert.Empty(xml.BeneItems);
    }

    [AvaloniaFact]
    public void LifeInsuranceCertificateWithoutABeneficiaryIsRefused()
    {
        var (mw, vm, _, _) = TestApp.StartMain(TypeDeclEnum.Simple);
        var xml = vm.XmlTabModel;
        xml.SelectedType = 7;
        // The inspection is set directly on the certificate here rather than through the condition
        // tab.
        xml.Soun = "7701";
        FillCommon(xml);
        (xml.AgrName, xml.Sum1) = ("Д-77", 24000m);
        Run(xml.OkCommand);
        // Without a beneficiary, OK is expected to raise the message about a missing person; skip
        // is pressed to dismiss it.
        Assert.StartsWith("Необходимо ввести данные хотя бы по одному ФЛ", Answer(mw, fix: false));
    }
}
