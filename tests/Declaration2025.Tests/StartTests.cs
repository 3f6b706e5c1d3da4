/*
 * The main window is started through TestApp.StartMain, or through App.Start with fresh services
 * when a test needs to query the service. The tests drive it through named controls, commands and
 * raised routed events. After each step Dispatcher.UIThread.RunJobs runs, so bindings, queued
 * window openings and tab switches finish before anything is asserted. The tests cover the tabs
 * and their view models, the create-new flow with its save prompt and type selector, and
 * conditions enabling tabs. They also cover the condition and declarant checks, whose messages
 * appear in a ValidateDialogWindow.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Declaration2025.ViewModels;
using Declaration2025.Views;
using InputClasses;

namespace Declaration2025.Tests;

/// <summary>The start, the main window's tabs, "Create new", the conditions and the first validations.</summary>
public class StartTests
{
    /// <summary>
    /// A test can open several windows of the same type; the last visible one is taken, so earlier,
    /// hidden ones are passed over.
    /// </summary>
    private static T Owned<T>(Window owner) where T : Window
    {
        Dispatcher.UIThread.RunJobs();
        return owner.OwnedWindows.OfType<T>().Last(w => w.IsVisible);
    }

    /// <summary>
    /// Raises the routed Click event instead of simulating pointer input. It then runs queued jobs,
    /// so whatever the handler starts happens before the caller asserts.
    /// </summary>
    private static void Click(Button button)
    {
        button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>
    /// The null-forgiving lookup means a wrong name fails later with a NullReferenceException, not
    /// at the lookup.
    /// </summary>
    private static TabItem Tab(MainWindow mw, string name) => mw.FindControl<TabItem>(name)!;

    /// <summary>
    /// The validation handlers take selection-change arguments. These carry empty added and removed
    /// lists, since only the call itself matters.
    /// </summary>
    private static SelectionChangedEventArgs Args() =>
        new(SelectingItemsControl.SelectionChangedEvent, Array.Empty<object>(), Array.Empty<object>());

    [AvaloniaFact]
    public void MainWindowHoldsEveryTabWithItsViewModel()
    {
        var (mw, vm, ws, _) = TestApp.StartMain();
        var tabs = new (string Name, object Vm)[]
        {
            ("ConditionTab", vm.ConditionTabViewModel), ("PersonInfoTab", vm.PersonInfoTabViewModel),
            ("TabItem_Income", vm.IncomeTabViewModel), ("TabItem_IncomeOut", vm.IncomeOutTabViewModel),
            ("TabItem_Enterprices", vm.BusinessTabViewModel), ("TabItem_Construction", vm.ConstructionDeductionsTabViewModel),
            ("TabItem_Social", vm.SocialDeductionsTabViewModel), ("TabItem_Standart", vm.StandartDeductionsTabViewModel),
            ("TabItem_Invest", vm.InvestDeductionsTabViewModel), ("TabItem_LongTerm", vm.LongTermDeductionsTabViewModel),
            ("TabItem_cb", vm.CBDeductionsTabViewModel), ("TabItem_ReturnPayment", vm.BankTabViewModel),
            ("TabItem_XML", vm.XmlTabModel)
        };
        foreach (var (name, tabVm) in tabs)
        {
            Assert.NotNull(tabVm);
            // a tab's view takes its view model from the window once the tab is shown
            var tab = Tab(mw, name);
            // A tab whose parent TabControl has no name sits inside TabItem_PayOut's content, so
            // the outer tab is selected first to bring the inner one on screen.
            if (tab.Parent is TabControl { Name: null }) Tab(mw, "TabItem_PayOut").IsSelected = true;
            tab.IsSelected = true;
            Dispatcher.UIThread.RunJobs();
            // The view's DataContext is compared by reference, so the view must hold the very
            // instance the main view model exposes.
            Assert.Same(tabVm, ((Control)tab.Content!).DataContext);
        }
        // The nested TabControl under TabItem_PayOut has 6 items, and the top-level MenuTab has 8.
        Assert.Equal(6, ((TabControl)Tab(mw, "TabItem_PayOut").Content!).ItemCount);
        Assert.Equal(8, mw.FindControl<TabControl>("MenuTab")!.ItemCount);
        // the window service hands out the same views that the window shows
        Assert.Same(ws.GetIncomeTab(), Tab(mw, "TabItem_Income").Content);
        Assert.Same(ws.GetConditionTabView(), Tab(mw, "ConditionTab").Content);
        Assert.Same(vm.ConditionTabViewModel, ws.GetConditionTabViewModel());
    }

    [AvaloniaTheory]
    [InlineData("RB_Simple", TypeDeclEnum.Simple, true, true, true, false)]
    [InlineData("RB_NeRez", TypeDeclEnum.NeRez, true, false, false, false)]
    [InlineData("RB_NextYear", TypeDeclEnum.NextYear, false, true, false, true)]
    public void CreateNewAsksToSaveThenEnablesTheTabsOfTheChosenType(string radio, TypeDeclEnum type,
        bool income, bool deductions, bool foreignEnabled, bool business)
    {
        // Fresh services are built here instead of using StartMain, so the service can be asked
        // for the current declaration afterwards.
        var service = new Services.Service();
        var mw = App.Start(service, new Services.WindowsService());
        mw.Show();
        var vm = (MainWindowViewModel)mw.DataContext!;
        vm.CreateCommand.Execute(null);
        var ask = Owned<ValidateDialogWindow>(mw);
        Assert.Equal("Вы хотите сохранить декларацию?", ask.ValidationMessage);
        var answers = ask.FindControl<StackPanel>("SP_Message")!;
        Assert.True(answers.IsVisible);
        // Children[1] is the second button of the answer panel, and declining to save moves on to
        // the type selector.
        Click((Button)answers.Children[1]); // "Нет"

        var select = Owned<SelectNDFLView>(mw);
        var rb = select.FindControl<RadioButton>(radio)!;
        rb.Focus();
        rb.IsChecked = true;
        Dispatcher.UIThread.RunJobs();

        // Checking the radio button closes the selector.
        Assert.False(select.IsVisible);
        // the empty declaration loaded into every tab without an error message
        Assert.DoesNotContain(mw.OwnedWindows, w => w.IsVisible);
        Assert.Equal(type, service.GetCurrentDeclarationClass().DeclType);
        Assert.Equal(income, Tab(mw, "TabItem_Income").IsEnabled);
        Assert.Equal(deductions, Tab(mw, "TabItem_PayOut").IsEnabled);
        // The foreign-income tab stays disabled for every type until its condition is ticked.
        Assert.False(Tab(mw, "TabItem_IncomeOut").IsEnabled);
        Assert.Equal(foreignEnabled, vm.ConditionTabViewModel.IsForeignEnabled);
        Assert.Equal(business, Tab(mw, "TabItem_Enterprices").IsEnabled);
        // The new declaration leaves MenuTab on its first tab.
        Assert.Equal(0, mw.FindControl<TabControl>("MenuTab")!.SelectedIndex);
    }

    [AvaloniaFact]
    public void CreateNewWhileAnotherTabIsShownTakesTheRepresentativeChoiceBack()
    {
        var service = new Services.Service();
        var ws = new Services.WindowsService();
        var mw = App.Start(service, ws);
        mw.Show();
        var vm = (MainWindowViewModel)mw.DataContext!;
        vm.ChangeDeclType(TypeDeclEnum.Simple, false);
        // The radio button has no name, so it is found by its exact Content text.
        var representative = ws.GetConditionTabView().GetLogicalDescendants().OfType<RadioButton>()
            .Single(r => (string?)r.Content == "Представителем - физическим лицом");
        representative.IsChecked = true;
        Dispatcher.UIThread.RunJobs();
        Assert.False(vm.ConditionTabViewModel.IsPersonally);
        // Another tab is shown before the second reset, which is the case the test covers.
        Tab(mw, "TabItem_Income").IsSelected = true;
        Dispatcher.UIThread.RunJobs();

        vm.ChangeDeclType(TypeDeclEnum.Simple, false);

        // Resetting puts the choice back to personal filing both in the condition view model and
        // in the declaration held by the service.
        Assert.True(vm.ConditionTabViewModel.IsPersonally);
        Assert.False(vm.ConditionTabViewModel.IsFl);
        Assert.Equal(DeclGrantingTypeEnum.Personal, service.GetCurrentDeclarationClass().DeclGrantingType);
    }

    [AvaloniaFact]
    public void TickingAConditionEnablesItsTab()
    {
        var (mw, vm, ws, _) = TestApp.StartMain(TypeDeclEnum.Simple);
        var condition = vm.ConditionTabViewModel;
        Assert.False(Tab(mw, "TabItem_IncomeOut").IsEnabled);
        Assert.False(Tab(mw, "TabItem_Enterprices").IsEnabled);
        Assert.False(Tab(mw, "TabItem_ReturnPayment").IsEnabled);

        // The foreign condition is ticked through its CheckBox, so the binding path is covered;
        // the other two are set on the view model directly.
        ws.GetConditionTabView().FindControl<CheckBox>("Check_ForeignCurrency")!.IsChecked = true;
        condition.IsBusinessActivity = true;
        condition.IsReturnPayment = true;

        Assert.True(condition.IsForeignCurrency);
        Assert.True(Tab(mw, "TabItem_IncomeOut").IsEnabled);
        Assert.True(Tab(mw, "TabItem_Enterprices").IsEnabled);
        Assert.True(Tab(mw, "TabItem_ReturnPayment").IsEnabled);
        var declaration = new DeclarationClass();
        vm.SaveContentSet(declaration);
        // The Inquiry flag is masked off, so the comparison covers only the three conditions
        // ticked here.
        Assert.Equal(ContentTypeEnum.Foreign | ContentTypeEnum.Business | ContentTypeEnum.Account,
            declaration.ContentSet & ~ContentTypeEnum.Inquiry);

        // nothing entered abroad yet, so the condition may be taken back
        condition.IsForeignCurrency = false;
        Assert.False(Tab(mw, "TabItem_IncomeOut").IsEnabled);
    }

    [AvaloniaFact]
    public void ConditionAndDeclarantChecksFindWhatAnEmptyDeclarationLacksAndPassAFilledOne()
    {
        var (mw, vm, _, _) = TestApp.StartMain(TypeDeclEnum.Simple);
        var condition = vm.ConditionTabViewModel;
        var person = vm.PersonInfoTabViewModel;

        // ValidateAndHandle returns a task that completes once the message dialog is answered, so
        // Result is read only after the click.
        var skipped = condition.ValidateAndHandle(mw, Args());
        var message = Owned<ValidateDialogWindow>(mw);
        Assert.Equal("Не введен номер инспекции", message.ValidationMessage);
        Click(message.FindControl<Button>("Button2")!); // "Пропустить"
        // Skipping gives false.
        Assert.False(skipped.Result);

        var toFix = person.ValidateAndHandle(mw, Args());
        message = Owned<ValidateDialogWindow>(mw);
        Assert.Equal("Не введена Фамилия декларанта", message.ValidationMessage);
        Click(message.FindControl<Button>("Button1")!); // "Исправить"
        // Fixing gives true, selects the tab that holds the field, and colours that field
        // non-white.
        Assert.True(toFix.Result);
        Assert.True(Tab(mw, "PersonInfoTab").IsSelected);
        Assert.NotEqual(Avalonia.Media.Brushes.White, person.ColorLastName);

        condition.IncpectionNumber = "7701";
        condition.OKTMO = "45000000";
        person.DeclarantSurName = "Иванов";
        person.DeclarantName = "Иван";
        person.DocType = "21";
        person.DocNumbers = "45 01 123456";
        // Result is read at once here, which relies on the task having already completed for a
        // filled declaration.
        Assert.False(condition.ValidateAndHandle(mw, Args()).Result);
        Assert.False(person.ValidateAndHandle(mw, Args()).Result);
    }
}
