/*
 * Headless Avalonia tests. Each test starts the main window through TestApp.StartMain, drives the
 * deduction tabs' view models and their dialogs as the user would, then reads the summary sums
 * through Svod on the declaration StartMain returns. A list item is entered by running the tab's
 * add command, filling the view model that Dialog returns and running its confirm command; Run,
 * Dialog and Svod come from TestApp through the static using. The last two tests cover a
 * declaration loaded into the window and commands run on emptied lists.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Declaration2025.Services;
using Declaration2025.ViewModels;
using Declaration2025.ViewModels.DialogViewModels;
using Declaration2025.Views;
using InputClasses;
using LogicClasses;
using Xunit;

using static Declaration2025.Tests.TestApp;

namespace Declaration2025.Tests;

/// <summary>
/// Each kind of deduction entered through its tab's view model (lists through the dialogs the tab
/// opens) reaches SvodSum within the limit the code applies.
/// </summary>
public class DeductTabsTests
{
    /// <summary>Selects the deductions tab, then its sub-tab, as the user's clicks do.</summary>
    private static void ShowDeductTab(MainWindow mw, string name)
    {
        // The outer tab is selected before the inner one. RunJobs then drains the UI dispatcher
        // queue, so whatever the selection set off has run before the test goes on.
        mw.FindControl<TabItem>("TabItem_PayOut")!.IsSelected = true;
        mw.FindControl<TabItem>(name)!.IsSelected = true;
        Dispatcher.UIThread.RunJobs();
    }

    [AvaloniaFact]
    public void PropertyObjectsShareTheTwoMillionLimit()
    {
        var (mw, vm, _, decl) = TestApp.StartMain(TypeDeclEnum.Simple);
        var tab = vm.ConstructionDeductionsTabViewModel;
        tab.EnableControls = true;
        // 1 500 000 + 800 000 = 2 300 000, which must come out as 2 000 000 both in the tab's
        // total and across S150 and S170. Each object gets a distinct number built from its price.
        foreach (var price in new[] { 1_500_000m, 800_000m })
        {
            Run(tab.AddConstructionItemCommand);
            var obj = Dialog<AddEditConstructionDialogModel>(mw);
            obj.SelectedObjectName = 2;
            obj.SelectedRelationToOwner = 1;
            obj.ObjectNumber = "77:01:0001001:" + price;
            obj.PriceSum = price;
            Run(obj.ValidateAndAddCommand);
        }

        Assert.Equal(2, tab.ConstructionItems.Count);
        Assert.Equal(2_000_000m, tab.TotalSum);
        var p7 = Svod(decl).svodSumPril7;
        Assert.Equal(2_000_000m, p7.S150 + p7.S170);
    }

    [AvaloniaFact]
    public void SocialSumsShareTheCommonLimitAndChildEducationIsCappedPerChild()
    {
        var (mw, vm, _, decl) = TestApp.StartMain(TypeDeclEnum.Simple);
        var tab = vm.SocialDeductionsTabViewModel;
        tab.EnableControls = true;
        // Self education 100 000 plus medical 80 000 = 180 000, which is cut to 150 000 in S180.
        // The 300 000 of ExpensiveMedicalSum stays whole in S110. The single child's 130 000 comes
        // out as 110 000 in S100.
        tab.SelfEducationSum = 100_000m;
        tab.MedicalSum = 80_000m;
        tab.ExpensiveMedicalSum = 300_000m;
        Run(tab.AddChildItemCommand);
        var child = Dialog<AddEditChildEducationSumViewModel>(mw);
        child.Sum = 130_000m;
        Run(child.AddItemCommand);

        Assert.Single(tab.ChildItems);
        var p5 = Svod(decl).svodSumPril5;
        Assert.Equal(150_000m, p5.S180);
        Assert.Equal(300_000m, p5.S110);
        Assert.Equal(110_000m, p5.S100);

        // These sums are set and the tab's controls are then switched off, so S182 and S_Vozv are
        // expected to read 0.
        tab.SimplifiedOver150DeductSum = 10_000m;
        tab.SimplifiedOver150ReturnSum = 1_300m;
        tab.EnableControls = false;
        p5 = Svod(decl).svodSumPril5;
        Assert.Equal(0m, p5.S182);
        Assert.Equal(0m, p5.S_Vozv);
    }

    [AvaloniaFact]
    public void ChildrenGetTheirMonthlyAmountsUntilIncomePassesTheLimit()
    {
        var (mw, vm, _, decl) = TestApp.StartMain(TypeDeclEnum.Simple);
        // The income goes straight into the declaration, not through a dialog; the child
        // deduction's income limit is checked against it.
        var work = new SourseInfo { IsPrimaryWork = true };
        for (byte m = 1; m <= 12; m++)
            work.Income13List.Add(new Income13 { IncomeCod = "2000", IncomeSum = 40_000m, Month = m });
        decl.SourseInfoList.Add(work);
        var tab = vm.StandartDeductionsTabViewModel;
        tab.EnableControls = true;
        foreach (var second in new[] { false, true })
        {
            Run(tab.AddChildItemCommand);
            var child = Dialog<AddEditChildInfoViewModel>(mw);
            // The expected total counts 1 400 a month for the first child and 2 800 for the second
            // (IsSecond): 4 200 × 11 = 46 200.
            if (second) child.IsSecond = true;
            Run(child.OkCommand);
        }

        // The children are listed under generated names, in the order they were added.
        Assert.Equal(new[] { "Ребенок1", "Ребенок2" }, tab.ChildItems);
        // 440 000 by November; December passes 450 000 and gets nothing.
        Assert.Equal((1_400m + 2_800m) * 11, Svod(decl).svodSumE.SumStVychRebenok);
    }

    [AvaloniaFact]
    public void IisAccountsOverFourHundredThousandAreRefused()
    {
        var (mw, vm, _, decl) = TestApp.StartMain(TypeDeclEnum.Simple);
        var tab = vm.InvestDeductionsTabViewModel;
        tab.EnableIIS = true;
        // 250 000 + 200 000 = 450 000, which is over 400 000, so Validate names that limit; both
        // accounts are still in the list at this point.
        foreach (var sum in new[] { 250_000m, 200_000m })
        {
            Run(tab.AddIISItemCommand);
            var iis = Dialog<AddEditIISViewModel>(mw);
            iis.Name = "Брокер";
            iis.INN = "7707083893";
            iis.KPP = "773601001";
            iis.ContractNum = "ИИС-" + sum;
            iis.Sum = sum;
            Run(iis.ValidateAndAddCommand);
        }
        Assert.Contains("400 000", tab.Validate());

        // The delete removes the 200 000 account, leaving 250 000. Validate then returns an empty
        // string and S210 carries 250 000.
        Run(tab.DeleteIISItemCommand);

        Assert.Single(tab.IISItems);
        Assert.Equal("", tab.Validate());
        Assert.Equal(250_000m, Svod(decl).svodSumPril5.S210);
    }

    [AvaloniaFact]
    public void LongTermAgreementsAreCappedAtFiveHundredThousand()
    {
        var (mw, vm, _, decl) = TestApp.StartMain(TypeDeclEnum.Simple);
        var tab = vm.LongTermDeductionsTabViewModel;
        tab.EnableControls = true;
        // Two agreements of 300 000, the second one for a child, add up to 600 000. Unlike the IIS
        // tab, both stay in the list while Validate names the 500 000 limit and S280 is cut to 500
        // 000.
        foreach (var forChild in new[] { false, true })
        {
            Run(tab.AddLongTermItemCommand);
            var lt = Dialog<AddEditLongTermViewModel>(mw);
            lt.Name = "НПФ";
            lt.INN = "7707083893";
            lt.KPP = "773601001";
            lt.ContractNum = forChild ? "2" : "1";
            lt.IsChild = forChild;
            lt.Sum = 300_000m;
            Run(lt.OkCommand);
        }

        Assert.Equal(2, tab.LongTermItems.Count);
        Assert.Contains("500 000", tab.Validate());
        Assert.Equal(500_000m, Svod(decl).svodSumPril5.S280);
    }

    [AvaloniaFact]
    public void OpenedStandardTypeSurvivesShowingTheTab()
    {
        var (mw, vm, _, _) = TestApp.StartMain(TypeDeclEnum.Simple);
        // The declaration is built in code with Deduct218 already set and twelve months of income,
        // then handed to LoadDeclaration.
        var opened = new DeclarationClass { DeclType = TypeDeclEnum.Simple, IsStandartDeducts = true };
        opened.StandartDeduct.Deduct218 = Deduct218.Is105;
        var work = new SourseInfo { IsPrimaryWork = true };
        for (byte m = 1; m <= 12; m++)
            work.Income13List.Add(new Income13 { IncomeCod = "2000", IncomeSum = 40_000m, Month = m });
        opened.SourseInfoList.Add(work);
        vm.LoadDeclaration(opened, true);

        // Showing the standard tab is the step under test: afterwards Deduct218 must still be
        // Is105, and the summary must still carry the sum that type gives.
        ShowDeductTab(mw, "TabItem_Standart");

        Assert.Equal(Deduct218.Is105, opened.StandartDeduct.Deduct218);
        Assert.Equal(36_000m, Svod(opened).svodSumE.SumStandVych2_1);
    }

    [AvaloniaFact]
    public void DeletingOrEditingWithNothingLeftDoesNothing()
    {
        var (mw, vm, _, decl) = TestApp.StartMain(TypeDeclEnum.Simple);

        // Each of the five tabs gets one item, then delete runs twice and edit once. The second
        // delete and the edit find the list empty and must change nothing and open no dialog; the
        // final assert checks this by finding no visible owned window.
        var construction = vm.ConstructionDeductionsTabViewModel;
        construction.EnableControls = true;
        ShowDeductTab(mw, "TabItem_Construction");
        Run(construction.AddConstructionItemCommand);
        var obj = Dialog<AddEditConstructionDialogModel>(mw);
        obj.SelectedObjectName = 2;
        obj.SelectedRelationToOwner = 1;
        obj.ObjectNumber = "77:01:0001001:1";
        obj.PriceSum = 1_000_000m;
        Run(obj.ValidateAndAddCommand);
        Run(construction.DeleteConstructionItemCommand);
        Run(construction.DeleteConstructionItemCommand);
        Run(construction.EditConstructionItemCommand);
        Assert.Empty(construction.ConstructionItems);
        Assert.Empty(decl.ConstructionDeduct.ConstructionObjectsList);

        var social = vm.SocialDeductionsTabViewModel;
        social.EnableControls = true;
        ShowDeductTab(mw, "TabItem_Social");
        Run(social.AddChildItemCommand);
        var child = Dialog<AddEditChildEducationSumViewModel>(mw);
        child.Sum = 1_000m;
        Run(child.AddItemCommand);
        Run(social.DeleteChildItemCommand);
        Run(social.DeleteChildItemCommand);
        Run(social.EditChildItemCommand);
        Assert.Empty(social.ChildItems);
        Assert.Empty(decl.SocialDeduct.ChildEducation);

        var invest = vm.InvestDeductionsTabViewModel;
        invest.EnableIIS = true;
        ShowDeductTab(mw, "TabItem_Invest");
        Run(invest.AddIISItemCommand);
        var iis = Dialog<AddEditIISViewModel>(mw);
        iis.Name = "Брокер";
        iis.INN = "7707083893";
        iis.KPP = "773601001";
        iis.ContractNum = "ИИС-1";
        iis.Sum = 1_000m;
        Run(iis.ValidateAndAddCommand);
        Run(invest.DeleteIISItemCommand);
        Run(invest.DeleteIISItemCommand);
        Run(invest.EditIISItemCommand);
        Assert.Empty(invest.IISItems);

        var longTerm = vm.LongTermDeductionsTabViewModel;
        longTerm.EnableControls = true;
        ShowDeductTab(mw, "TabItem_LongTerm");
        Run(longTerm.AddLongTermItemCommand);
        var lt = Dialog<AddEditLongTermViewModel>(mw);
        lt.Name = "НПФ";
        lt.INN = "7707083893";
        lt.KPP = "773601001";
        lt.ContractNum = "1";
        lt.Sum = 1_000m;
        Run(lt.OkCommand);
        Run(longTerm.DeleteLongTermItemCommand);
        Run(longTerm.DeleteLongTermItemCommand);
        Run(longTerm.EditLongTermItemCommand);
        Assert.Empty(longTerm.LongTermItems);

        var standart = vm.StandartDeductionsTabViewModel;
        standart.EnableControls = true;
        ShowDeductTab(mw, "TabItem_Standart");
        Run(standart.AddChildItemCommand);
        Run(Dialog<AddEditChildInfoViewModel>(mw).OkCommand);
        vm.ChangeDeclType(TypeDeclEnum.Simple, false); // "Create new" empties the list
        standart.EnableControls = true;
        Run(standart.DeleteChildItemCommand);
        Run(standart.EditChildItemCommand);
        Assert.Empty(standart.ChildItems);

        Assert.DoesNotContain(mw.OwnedWindows, w => w.IsVisible);
    }
}
