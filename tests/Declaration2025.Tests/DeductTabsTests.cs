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
    [AvaloniaFact]
    public void PropertyObjectsShareTheTwoMillionLimit()
    {
        var (mw, vm, _, decl) = TestApp.StartMain(TypeDeclEnum.Simple);
        var tab = vm.ConstructionDeductionsTabViewModel;
        tab.EnableControls = true;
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
    }

    [AvaloniaFact]
    public void ChildrenGetTheirMonthlyAmountsUntilIncomePassesTheLimit()
    {
        var (mw, vm, _, decl) = TestApp.StartMain(TypeDeclEnum.Simple);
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
            if (second) child.IsSecond = true;
            Run(child.OkCommand);
        }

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
}
