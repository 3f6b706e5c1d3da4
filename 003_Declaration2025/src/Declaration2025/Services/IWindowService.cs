/*
 * Declares one access point where code can store and later fetch the main window, its view model,
 * and each tab's view and view model, each as a Set/Get pair, plus one asynchronous message-box
 * call. The interface only fixes the contract. Which instance a getter returns before its setter
 * has run, and whether instances are shared, depends on the implementing class. The Tasks import
 * is needed only for the Task<bool> result of ShowMessageBox.
 */
using System.Threading.Tasks;

namespace Declaration2025.Services
{
    /// <summary>
    /// Every implementing class must supply all of these members, so adding a new tab pair here
    /// requires matching methods in each implementer.
    /// </summary>
    public interface IWindowService
    {
        /// <summary>
        /// Views.MainWindow and the ViewModels types resolve through the enclosing Declaration2025
        /// namespace. Unqualified tab types such as IncomeOutTab must resolve from an enclosing or
        /// the global namespace, because only System.Threading.Tasks is imported.
        /// </summary>
        Views.MainWindow GetMainWindow();
        void SetMainWindow(Views.MainWindow mainWindow);
        ViewModels.MainWindowViewModel GetMainWindowViewModel();
        void SetMainWindowViewModel(ViewModels.MainWindowViewModel mainWindowViewModel);
        IncomeOutTab GetIncomeOutTab();
        void SetIncomeOutTab(IncomeOutTab incomeOutTab);
        ViewModels.IncomeOutTabViewModel GetIncomeOutTabViewModel();
        void SetIncomeOutTabViewModel(ViewModels.IncomeOutTabViewModel incomeOutTabViewModel);
        /// <summary>
        /// This setter is named SetConditionTab, but its getter is GetConditionTabView. Both take
        /// or return the same ConditionTabView type.
        /// </summary>
        void SetConditionTab(ConditionTabView conditionTabView);
        ConditionTabView GetConditionTabView();
        void SetPersonInfoTab(PersonInfoTab personInfoTab);
        PersonInfoTab GetPersonInfoTab();
        void SetPersonInfoTabViewModel(ViewModels.PersonInfoTabViewModel personInfoTabViewModel);
        ViewModels.PersonInfoTabViewModel GetPersonInfoTabViewModel();
        void SetConditionTabViewModel(ViewModels.ConditionTabViewModel conditionTabViewModel);
        ViewModels.ConditionTabViewModel GetConditionTabViewModel();
        void SetSocialDeductionsTabView(SocialDeductionsTabView socialDeductionsTabView);
        SocialDeductionsTabView GetSocialDeductionsTabView();
        void SetSocialDeductionsTabViewModel(ViewModels.SocialDeductionsTabViewModel socialDeductionsTabViewModel);
        ViewModels.SocialDeductionsTabViewModel GetSocialDeductionsTabViewModel();
        void SetInvestDeductionsTabView(InvestDeductionsTabView investDeductionsTabView);
        InvestDeductionsTabView GetInvestDeductionsTabView();
        void SetInvestDeductionsTabViewModel(ViewModels.InvestDeductionsTabViewModel investDeductionsTabViewModel);
        ViewModels.InvestDeductionsTabViewModel GetInvestDeductionsTabViewModel();
        void SetLongTermDeductionsTabView(LongTermDeductionsTabView longTermDeductionsTabView);
        LongTermDeductionsTabView GetLongTermDeductionsTabView();
        void SetLongTermDeductionsTabViewModel(ViewModels.LongTermDeductionsTabViewModel longTermDeductionsTabViewModel);
        ViewModels.LongTermDeductionsTabViewModel GetLongTermDeductionsTabViewModel();
        void SetCBDeductionsTabView(CBDeductionsTabView cBDeductionsTabView);
        CBDeductionsTabView GetCBDeductionsTabView();
        void SetCBDeductionsTabViewModel(ViewModels.CBDeductionsTabViewModel cBDeductionsTabViewModel);
        ViewModels.CBDeductionsTabViewModel GetCBDeductionsTabViewModel();
        void SetBankTabView(BankTabView bankTabView);
        BankTabView GetBankTabView();
        void SetBankTabViewModel(ViewModels.BankTabViewModel bankTabViewModel);
        ViewModels.BankTabViewModel GetBankTabViewModel();
        /// <summary>
        /// Unlike the other tabs, XmlTab has only a view pair here, with no matching view-model
        /// accessors.
        /// </summary>
        XmlTab GetXmlTab();
        void SetXmlTab(XmlTab xmlTab);
        void SetIncomeTabViewModel(ViewModels.IncomeTabViewModel incomeTabViewModel);
        ViewModels.IncomeTabViewModel GetIncomeTabViewModel();
        void SetIncomeTab(IncomeTab incomeTab);
        IncomeTab GetIncomeTab();
        void SetConstructionDeductionsTabView(ConstructionDeductionsTabView constructionDeductionsTabView);
        ConstructionDeductionsTabView GetConstructionDeductionsTabView();
        void SetConstructionDeductionsTabViewModel(ViewModels.ConstructionDeductionsTabViewModel constructionDeductionsTabViewModel);
        ViewModels.ConstructionDeductionsTabViewModel GetConstructionDeductionsTabViewModel();
        void SetStandartDeductionsTabView(StandartDeductionsTabView standartDeductionsTabView);
        StandartDeductionsTabView GetStandartDeductionsTabView();
        void SetStandartDeductionsTabViewModel(ViewModels.StandartDeductionsTabViewModel standartDeductionsTabViewModel);
        ViewModels.StandartDeductionsTabViewModel GetStandartDeductionsTabViewModel();
        void SetBusinessTabView(BusinessTabView businessTabView);
        BusinessTabView GetBusinessTabView();
        void SetBusinessTabViewModel(ViewModels.BusinessTabViewModel businessTabViewModel);
        ViewModels.BusinessTabViewModel GetBusinessTabViewModel();
        /// <summary>
        /// Callers await the bool result. The method takes no arguments, so any message content is
        /// chosen by the implementation.
        /// </summary>
        Task<bool> ShowMessageBox();
    }
}
