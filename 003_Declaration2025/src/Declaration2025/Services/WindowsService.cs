/*
 * Keeps one shared reference to the main window, its view model and each tab view and tab view
 * model, so any code holding the IWindowService can reach them. It also shows a yes/no warning
 * dialog. Each setter overwrites its field, and the matching getter returns whatever was stored
 * last, or null if the setter was never called. Callers must therefore register a view or view
 * model before anything asks for it. Nothing checks that a value is non-null or that it was set
 * only once.
 */
using Declaration2025.Views;
using Declaration2025.ViewModels;
using System;
using System.Threading.Tasks;
using Avalonia;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;
using Avalonia.Controls;
using Avalonia.Input;


namespace Declaration2025.Services
{
    /// <summary>
    /// Apart from ShowMessageBox, all of its behaviour is the stored fields. A value placed here by
    /// one part of the program is the one every other caller sees.
    /// </summary>
    public class WindowsService : IWindowService
    {
        /// <summary>
        /// Main window and its view model. These stay null until SetMainWindow and
        /// SetMainWindowViewModel have run.
        /// </summary>
        private MainWindow _mainWindow;
        private MainWindowViewModel _mainWindowViewModel;


        /// <summary>
        /// Income tab views. IncomeOutTab and IncomeTab are the only view fields here that lack the
        /// View suffix.
        /// </summary>
        private IncomeOutTab _incomeOutTab;
        private IncomeTab _incomeTab;


        /// <summary>
        /// Each tab usually has a view field and a view-model field that are set independently.
        /// Having one of them registered does not mean the other is.
        /// </summary>
        private IncomeTabViewModel _incomeTabViewModel;
        private ConditionTabView _conditionTabView;
        private ConditionTabViewModel _conditionTabViewModel;

        private IncomeOutTabViewModel _incomeOutTabViewModel;

        private PersonInfoTab _personInfoTab;
        private PersonInfoTabViewModel _personInfoTabViewModel;

        private SocialDeductionsTabView _socialDeductionsTabView;
        private SocialDeductionsTabViewModel _socialDeductionsTabViewModel;

        private StandartDeductionsTabView _standartDeductionsTabView;
        private StandartDeductionsTabViewModel _standartDeductionsTabViewModel;

        private InvestDeductionsTabView _investDeductionsTabView;
        private InvestDeductionsTabViewModel _investDeductionsTabViewModel;

        private LongTermDeductionsTabView _longTermDeductionsTabView;
        private LongTermDeductionsTabViewModel _longTermDeductionsTabViewModel;

        private CBDeductionsTabView _cBDeductionsTabView;
        private CBDeductionsTabViewModel _cBDeductionsTabViewModel;

        private BankTabView _bankTabView;
        private BankTabViewModel _bankTabViewModel;

        /// <summary>
        /// The XML tab is held only as a view; there is no view-model field or accessor for it.
        /// </summary>
        private XmlTab _xmlTab;

        private ConstructionDeductionsTabView _constructionDeductionsTabView;
        private ConstructionDeductionsTabViewModel _constructionDeductionsTabViewModel;

        private BusinessTabView _businessTabView;
        private BusinessTabViewModel _businessTabViewModel;


        #region Set and Get Methods
        /// <summary>
        /// Stores the reference as given with no null check. Calling it again replaces the window
        /// every getter returns.
        /// </summary>
        public void SetMainWindow(MainWindow mainWindow)
        {
            _mainWindow = mainWindow;
        }

        /// <summary>
        /// Returns null if SetMainWindow has not been called yet.
        /// </summary>
        public MainWindow GetMainWindow()
        {
            return _mainWindow;
        }

        /// <summary>
        /// Replaces any earlier view model without notifying code that already fetched the old one.
        /// </summary>
        public void SetMainWindowViewModel(MainWindowViewModel mainWindowViewModel)
        {
            _mainWindowViewModel = mainWindowViewModel;
        }
        public MainWindowViewModel GetMainWindowViewModel()
        {
            return _mainWindowViewModel;
        }


        /// <summary>
        /// Asks whether to continue although not all fields are filled. It returns false only when
        /// the user answers No.
        /// </summary>
        public async Task<bool> ShowMessageBox()
        {
            // Standard Yes/No box titled "Warning", with no icon, centred on the screen.
            var box = MessageBoxManager
            .GetMessageBoxStandard("Предупреждение",
                "Не все поля заполнены! Продолжить?",
                    ButtonEnum.YesNo, MsBox.Avalonia.Enums.Icon.None, WindowStartupLocation.CenterScreen);
            // Waits for the user's choice before the method continues.
            var result = await box.ShowAsync();
            // Compares the enum name as text. Only "No" yields false, so Yes and any other result
            // yield true.
            if (result.ToString() == "No")
                return false;

            return true;
        }

        /// <summary>
        /// The business tab view model and view are stored separately. Set each one before reading
        /// it.
        /// </summary>
        public BusinessTabViewModel GetBusinessTabViewModel()
        {
            return _businessTabViewModel;
        }

        public void SetBusinessTabViewModel(BusinessTabViewModel businessTabViewModel)
        {
            _businessTabViewModel = businessTabViewModel;
        }

        public BusinessTabView GetBusinessTabView()
        {
            return _businessTabView;
        }

        public void SetBusinessTabView(BusinessTabView businessTabView)
        {
            _businessTabView = businessTabView;
        }

        /// <summary>
        /// Returns null until SetIncomeOutTab runs.
        /// </summary>
        public IncomeOutTab GetIncomeOutTab()
        {
            return _incomeOutTab;
        }

        public void SetIncomeOutTab(IncomeOutTab incomeOutTab)
        {
            _incomeOutTab = incomeOutTab;
        }

        /// <summary>
        /// Its setter, SetIncomeOutTabViewModel, appears further down. The two share the
        /// _incomeOutTabViewModel field.
        /// </summary>
        public IncomeOutTabViewModel GetIncomeOutTabViewModel()
        {
            return _incomeOutTabViewModel;
        }

        /// <summary>
        /// This setter is named SetConditionTab, not SetConditionTabView, yet its value is the one
        /// GetConditionTabView returns.
        /// </summary>
        public void SetConditionTab(ConditionTabView conditionTabView)
        {
            _conditionTabView = conditionTabView;
        }
        public ConditionTabView GetConditionTabView()
        {
            return _conditionTabView;
        }

        public void SetConditionTabViewModel(ConditionTabViewModel conditionTabViewModel)
        {
            _conditionTabViewModel = conditionTabViewModel;
        }
        public ConditionTabViewModel GetConditionTabViewModel()
        {
            return _conditionTabViewModel;
        }

        /// <summary>
        /// Pairs with GetIncomeOutTabViewModel above.
        /// </summary>
        public void SetIncomeOutTabViewModel(IncomeOutTabViewModel incomeOutTabViewModel)
        {
            _incomeOutTabViewModel = incomeOutTabViewModel;
        }

        /// <summary>
        /// Person info tab view and view model follow the same set-then-get pattern.
        /// </summary>
        public void SetPersonInfoTab(PersonInfoTab personInfoTab)
        {
            _personInfoTab = personInfoTab;
        }

        public PersonInfoTab GetPersonInfoTab()
        {
            return _personInfoTab;
        }

        public void SetPersonInfoTabViewModel(PersonInfoTabViewModel personInfoTabViewModel)
        {
            _personInfoTabViewModel = personInfoTabViewModel;
        }

        public PersonInfoTabViewModel GetPersonInfoTabViewModel()
        {
            return _personInfoTabViewModel;
        }

        /// <summary>
        /// Social deductions tab accessors. Each getter returns null until its setter is called.
        /// </summary>
        public void SetSocialDeductionsTabView(SocialDeductionsTabView socialDeductionsTabView)
        {
            _socialDeductionsTabView = socialDeductionsTabView;
        }

        public SocialDeductionsTabView GetSocialDeductionsTabView()
        {
            return _socialDeductionsTabView;
        }

        public void SetSocialDeductionsTabViewModel(SocialDeductionsTabViewModel socialDeductionsTabViewModel)
        {
            _socialDeductionsTabViewModel = socialDeductionsTabViewModel;
        }

        public SocialDeductionsTabViewModel GetSocialDeductionsTabViewModel()
        {
            return _socialDeductionsTabViewModel;
        }

        /// <summary>
        /// Standard deductions tab accessors. These follow the type names' spelling "Standart".
        /// </summary>
        public void SetStandartDeductionsTabView(StandartDeductionsTabView standartDeductionsTabView)
        {
            _standartDeductionsTabView = standartDeductionsTabView;
        }

        public StandartDeductionsTabView GetStandartDeductionsTabView()
        {
            return _standartDeductionsTabView;
        }

        public void SetStandartDeductionsTabViewModel(StandartDeductionsTabViewModel standartDeductionsTabViewModel)
        {
            _standartDeductionsTabViewModel = standartDeductionsTabViewModel;
        }
        public StandartDeductionsTabViewModel GetStandartDeductionsTabViewModel()
        {
            return _standartDeductionsTabViewModel;
        }

        /// <summary>
        /// Investment deductions tab accessors.
        /// </summary>
        public void SetInvestDeductionsTabView(InvestDeductionsTabView investDeductionsTabView)
        {
            _investDeductionsTabView = investDeductionsTabView;
        }
        public InvestDeductionsTabView GetInvestDeductionsTabView()
        {
            return _investDeductionsTabView;
        }

        public void SetInvestDeductionsTabViewModel(InvestDeductionsTabViewModel investDeductionsTabViewModel)
        {
            _investDeductionsTabViewModel = investDeductionsTabViewModel;
        }

        public InvestDeductionsTabViewModel GetInvestDeductionsTabViewModel()
        {
            return _investDeductionsTabViewModel;
        }

        /// <summary>
        /// Long-term deductions tab accessors.
        /// </summary>
        public void SetLongTermDeductionsTabView(LongTermDeductionsTabView longTermDeductionsTabView)
        {
            _longTermDeductionsTabView = longTermDeductionsTabView;
        }

        public LongTermDeductionsTabView GetLongTermDeductionsTabView()
        {
            return _longTermDeductionsTabView;
        }

        public void SetLongTermDeductionsTabViewModel(LongTermDeductionsTabViewModel longTermDeductionsTabViewModel)
        {
            _longTermDeductionsTabViewModel = longTermDeductionsTabViewModel;
        }

        public LongTermDeductionsTabViewModel GetLongTermDeductionsTabViewModel()
        {
            return _longTermDeductionsTabViewModel;
        }

        /// <summary>
        /// CB deductions tab accessors. The field prefix follows the type name as written.
        /// </summary>
        public void SetCBDeductionsTabView(CBDeductionsTabView cBDeductionsTabView)
        {
            _cBDeductionsTabView = cBDeductionsTabView;
        }

        public CBDeductionsTabView GetCBDeductionsTabView()
        {
            return _cBDeductionsTabView;
        }

        public void SetCBDeductionsTabViewModel(CBDeductionsTabViewModel cBDeductionsTabViewModel)
        {
            _cBDeductionsTabViewModel = cBDeductionsTabViewModel;
        }

        public CBDeductionsTabViewModel GetCBDeductionsTabViewModel()
        {
            return _cBDeductionsTabViewModel;
        }
        /// <summary>
        /// Stores the XML tab view. It is the only tab without a view-model accessor.
        /// </summary>
        public void SetXmlTab(XmlTab xmlTab)
        {
            _xmlTab = xmlTab;
        }
        public XmlTab GetXmlTab()
        {
            return _xmlTab;
        }

        /// <summary>
        /// Bank tab view and view model accessors.
        /// </summary>
        public void SetBankTabView(BankTabView bankTabView)
        {
            _bankTabView = bankTabView;
        }
        public BankTabView GetBankTabView()
        {
            return _bankTabView;
        }

        public void SetBankTabViewModel(BankTabViewModel bankTabViewModel)
        {
            _bankTabViewModel = bankTabViewModel;
        }

        public BankTabViewModel GetBankTabViewModel()
        {
            return _bankTabViewModel;
        }


        /// <summary>
        /// The income tab view model is stored independently of the IncomeTab view set below.
        /// </summary>
        public void SetIncomeTabViewModel(IncomeTabViewModel incomeTabViewModel)
        {
            _incomeTabViewModel = incomeTabViewModel;
        }

        public IncomeTabViewModel GetIncomeTabViewModel()
        {
            return _incomeTabViewModel;
        }

        public void SetIncomeTab(IncomeTab incomeTab)
        {
            _incomeTab = incomeTab;
        }

        public IncomeTab GetIncomeTab()
        {
            return _incomeTab;
        }

        /// <summary>
        /// Construction deductions tab view. It is replaced on each call, like the other setters.
        /// </summary>
        public void SetConstructionDeductionsTabView(ConstructionDeductionsTabView constructionDeductionsTabView)
        {
            _constructionDeductionsTabView = constructionDeductionsTabView;

        }

        public ConstructionDeductionsTabView GetConstructionDeductionsTabView()
        {
            return _constructionDeductionsTabView;
        }

        /// <summary>
        /// Construction deductions view model. GetConstructionDeductionsTabViewModel returns null
        /// until this has run.
        /// </summary>
        public void SetConstructionDeductionsTabViewModel(ConstructionDeductionsTabViewModel constructionDeductionsTabViewModel)
        {
            _constructionDeductionsTabViewModel = constructionDeductionsTabViewModel;

        }
        public ConstructionDeductionsTabViewModel GetConstructionDeductionsTabViewModel()
        {
            return _constructionDeductionsTabViewModel;
        }
        #endregion
    }
}
