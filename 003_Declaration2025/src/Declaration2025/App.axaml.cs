/*
 * Starts the declaration program's desktop lifetime. Start first registers the main window, its
 * view model and one view model per tab in the WindowsService. It then fetches the tab views that
 * the window's layout has already created and registers them too. Lookups through the service
 * during the program depend on this whole sequence having finished before the window is shown.
 * Only after the window is set as the main window is the main view model asked to create a new
 * declaration.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Declaration2025.Services;
using Declaration2025.ViewModels;
using Declaration2025.Views;

namespace Declaration2025;

/// <summary>
/// Builds the program: the current declaration, the window service, the main window with its tabs
/// and every tab's view model, each registered in the window service before anything looks it up;
/// then shows the window and asks for the declaration type.
/// </summary>
public partial class App : Application
{
    public override void Initialize()
    {
        // Loads the XAML that belongs to this class.
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            // One Service instance is shared by every view model made in Start.
            var mw = Start(new Service(), new WindowsService());
            desktop.MainWindow = mw;
            ((MainWindowViewModel)mw.DataContext).LaunchCreateNew();
        }
        base.OnFrameworkInitializationCompleted();
    }

    /// <summary>
    /// Creates the main window and its view models; the tab views are made by the window's layout.
    /// </summary>
    public static MainWindow Start(IService service, WindowsService ws)
    {
        // The window comes first, since the service holds it and several tab view models take it
        // as a constructor argument.
        var mw = new MainWindow(ws);
        ws.SetMainWindow(mw);
        // Registered right after construction, so the service already holds it while the tab view
        // models are constructed.
        var mvm = new MainWindowViewModel(service, ws);
        ws.SetMainWindowViewModel(mvm);

        // Bank before Condition: setting the declaration version reaches the refund tab.
        ws.SetBankTabViewModel(mvm.BankTabViewModel = new BankTabViewModel(service, ws));
        ws.SetConditionTabViewModel(mvm.ConditionTabViewModel = new ConditionTabViewModel(service, mvm, ws));
        ws.SetPersonInfoTabViewModel(mvm.PersonInfoTabViewModel = new PersonInfoTabViewModel(service, ws));
        ws.SetIncomeTabViewModel(mvm.IncomeTabViewModel = new IncomeTabViewModel(service, ws));
        ws.SetIncomeOutTabViewModel(mvm.IncomeOutTabViewModel = new IncomeOutTabViewModel(service, mvm, mw, ws));
        ws.SetBusinessTabViewModel(mvm.BusinessTabViewModel = new BusinessTabViewModel(service, ws));
        ws.SetConstructionDeductionsTabViewModel(mvm.ConstructionDeductionsTabViewModel =
            new ConstructionDeductionsTabViewModel(service, mvm, mw, ws));
        ws.SetSocialDeductionsTabViewModel(mvm.SocialDeductionsTabViewModel = new SocialDeductionsTabViewModel(ws, service, mvm, mw));
        ws.SetStandartDeductionsTabViewModel(mvm.StandartDeductionsTabViewModel = new StandartDeductionsTabViewModel(ws, service, mvm, mw));
        ws.SetInvestDeductionsTabViewModel(mvm.InvestDeductionsTabViewModel = new InvestDeductionsTabViewModel(service, mvm, mw));
        ws.SetLongTermDeductionsTabViewModel(mvm.LongTermDeductionsTabViewModel = new LongTermDeductionsTabViewModel(service, mvm, mw));
        ws.SetCBDeductionsTabViewModel(mvm.CBDeductionsTabViewModel = new CBDeductionsTabViewModel(service, mvm, mw));
        // The XML tab's model is stored on the main view model only; no Set call registers it in
        // the service.
        mvm.XmlTabModel = new XmlTabModel(ws, service, mw);

        // A tab name missing from the window makes View fail on a null TabItem; content of another
        // view type fails the cast.
        ws.SetConditionTab((ConditionTabView)View(mw, "ConditionTab"));
        ws.SetPersonInfoTab((PersonInfoTab)View(mw, "PersonInfoTab"));
        ws.SetIncomeTab((IncomeTab)View(mw, "TabItem_Income"));
        ws.SetIncomeOutTab((IncomeOutTab)View(mw, "TabItem_IncomeOut"));
        ws.SetBusinessTabView((BusinessTabView)View(mw, "TabItem_Enterprices"));
        ws.SetConstructionDeductionsTabView((ConstructionDeductionsTabView)View(mw, "TabItem_Construction"));
        ws.SetSocialDeductionsTabView((SocialDeductionsTabView)View(mw, "TabItem_Social"));
        ws.SetStandartDeductionsTabView((StandartDeductionsTabView)View(mw, "TabItem_Standart"));
        ws.SetInvestDeductionsTabView((InvestDeductionsTabView)View(mw, "TabItem_Invest"));
        ws.SetLongTermDeductionsTabView((LongTermDeductionsTabView)View(mw, "TabItem_LongTerm"));
        ws.SetCBDeductionsTabView((CBDeductionsTabView)View(mw, "TabItem_cb"));
        ws.SetBankTabView((BankTabView)View(mw, "TabItem_ReturnPayment"));
        ws.SetXmlTab((XmlTab)View(mw, "TabItem_XML"));

        // The DataContext is set last, so the window's bindings see the view model only after
        // every tab is in place.
        mw.DataContext = mvm;
        return mw;
    }

    /// <summary>
    /// The Content of a named TabItem is the tab's view, created by the window's layout.
    /// </summary>
    private static object View(MainWindow mw, string tabName) => mw.FindControl<TabItem>(tabName).Content;
}
