/*
 * Backs the long-term deductions tab, which holds two lists: new individual investment accounts
 * and long-term savings agreements, both stored in the long-term deduct of the service's current
 * declaration. Each list is kept twice, as names in an ObservableCollection for the view and as
 * objects in the declaration, and its add, edit and delete commands change both at the same index.
 * LoadToView fills the name lists from a declaration, and switching EnableControls off empties
 * both lists. Validate checks the combined sums, including accounts from the investment deduction
 * tab, and a clash with the social deduction. ValidateAndHandle keeps the user on the tab when a
 * check fails.
 */
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using InputClasses;
using Declaration2025.Services;
using Declaration2025.ViewModels.DialogViewModels;
using Declaration2025.Views.Dialogs;
using MsBox.Avalonia;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Declaration2025.ViewModels
{
    public class LongTermDeductionsTabViewModel : ReactiveObject
    {
        private readonly Window _mainWindow;
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly IService _service;
        /// <summary>
        /// Declaration that EnableControls writes IsLongTermDeducts into; set from the service at
        /// construction and replaced at the end of LoadToView.
        /// </summary>
        private DeclarationClass? _declaration;
        public ICommand EditIISNItemCommand { get; }
        public ICommand AddIISNItemCommand { get; }
        public ICommand DeleteIISNItemCommand { get; }
        public ICommand EditLongTermItemCommand { get; }
        public ICommand AddLongTermItemCommand { get; }
        public ICommand DeleteLongTermItemCommand { get; }

        /// <summary>
        /// Creates the six commands, three per list, and starts with empty name lists and selection
        /// strings so the view can bind before LoadToView runs.
        /// </summary>
        public LongTermDeductionsTabViewModel(IService service, MainWindowViewModel mainWindowViewModel, Window window)
        {
            _selectedIISNItem = string.Empty;
            _selectedLongTermItem = string.Empty;

            _service = service;
            _mainWindow = window;
            _mainWindowViewModel = mainWindowViewModel;
            _iISNItems = [];
            _longTermItems = [];
            AddIISNItemCommand = ReactiveCommand.Create(AddIISNItem);
            EditIISNItemCommand = ReactiveCommand.Create(EditIISNItem);
            DeleteIISNItemCommand = ReactiveCommand.Create(DeleteIISNItem);
            AddLongTermItemCommand = ReactiveCommand.Create(AddLongTermItem);
            EditLongTermItemCommand = ReactiveCommand.Create(EditLongTermItem);
            DeleteLongTermItemCommand = ReactiveCommand.Create(DeleteLongTermItem);

            _declaration = _service.GetCurrentDeclarationClass();
        }
        /// <summary>
        /// When the deduction is on, both name lists are cleared and refilled from the given
        /// declaration, so repeated loads do not duplicate names; when it is off, the
        /// EnableControls setter has already cleared them.
        /// </summary>
        public void LoadToView(DeclarationClass declaration)
        {
            EnableControls = declaration.IsLongTermDeducts;
            if (EnableControls)
            {
                IISNItems.Clear();
                LongTermItems.Clear();
                foreach (IndividualInvestmentAccount iISN in declaration.LongTermDeduct.NewIndividualInvestmentAccountsList)
                {
                    IISNItems.Add(iISN.Name);
                }
                foreach (LongTermAgreement longTermItem in declaration.LongTermDeduct.LongTermAgreementsList)
                {
                    LongTermItems.Add(longTermItem.Name);
                }
            }
            _declaration = declaration;
        }
        /// <summary>
        /// Returns the first failing message or an empty string. The checks run in a fixed order:
        /// the IIS total, then the agreement totals, then the duplicate-contract check, so only one
        /// message is reported at a time.
        /// </summary>
        public string Validate()
        {
            // iISValue first holds the IIS total from both this tab and the investment deduction
            // tab, and then the agreements that are not for a child are added to it; childValue
            // sums all agreements only, without the IIS amounts.
            decimal iISValue = 0;
            decimal childValue = 0;
            foreach (IndividualInvestmentAccount item in _service.GetCurrentDeclarationClass().InvestmentDeduct.IndividualInvestmentAccountsList)
                iISValue += item.InvestmentSum;
            foreach (IndividualInvestmentAccount item in _service.GetCurrentDeclarationClass().LongTermDeduct.NewIndividualInvestmentAccountsList)
                iISValue += item.InvestmentSum;
            if (iISValue > 400000)
            {
                return "Общая сумма денежных средств на ИИС, заявляемая к вычету, не может превосходить 400 000 рублей";
            }
            // The two branches compute the same sums and differ only in whether the messages
            // mention IIS. Example: IIS 100 000, an own agreement of 250 000 and a child agreement
            // of 200 000 give 350 000 against 400 000 and 450 000 against 500 000, so both checks
            // pass; another child agreement of 100 000 makes childValue 550 000, and that check
            // fails.
            if (iISValue == 0)
            {
                foreach (LongTermAgreement agreeement in _service.GetCurrentDeclarationClass().LongTermDeduct.LongTermAgreementsList)
                {
                    if (!agreeement.IsChild)
                        iISValue += agreeement.InvestmentSum;
                    childValue += agreeement.InvestmentSum;
                }
                if (iISValue > 400000)
                {
                    return "Общая сумма денежных средств по договорам долгосрочных сбережений в свою пользу, заявляемая к вычету, не может превосходить 400 000 рублей.";
                }
                if (childValue > 500000)
                {
                    return "Общая сумма денежных средств по договорам долгосрочных сбережений (с учетом договоров в пользу детей), заявляемая к вычету, не может превосходить 500 000 рублей.";
                }
            }
            else
            {
                foreach (LongTermAgreement agreeement in _service.GetCurrentDeclarationClass().LongTermDeduct.LongTermAgreementsList)
                {
                    if (!agreeement.IsChild)
                        iISValue += agreeement.InvestmentSum;
                    childValue += agreeement.InvestmentSum;
                }
                if (iISValue > 400000)
                {
                    return "Общая сумма денежных средств по договорам долгосрочных сбережений и на ИИС, заявляемая к вычету, не может превосходить 400 000 рублей.";
                }
                if (childValue > 500000)
                {
                    return "Общая сумма денежных средств по договорам долгосрочных сбережений (с учетом договоров в пользу детей) и на ИИС, заявляемая к вычету, не может превосходить 500 000 рублей.";
                }
            }
            // Fails when some agreement of type DSZh_agreement matches a pension payment of the
            // same type in the social deduct with the same INN and the same contract number,
            // compared after trimming surrounding whitespace.
            if (_service.GetCurrentDeclarationClass().LongTermDeduct.LongTermAgreementsList.Any(x => x.TypeDS == TypeDSEnum.DSZh_agreement &&
                _service.GetCurrentDeclarationClass().SocialDeduct.PensionPaymentsList.Any(y => y.TypePension == TypePensionEnum.DSZh_agreement
                && y.INN == x.INN && y.ContractNumber.Trim() == x.ContractNumber.Trim())))
            {
                return "Вы заявили по одному и тому же договору страхования жизни социальный вычет и вычет на долгосрочные сбережения, что недопустимо.";
            }

            return "";
        }

        /// <summary>
        /// Works like the investment tab's handler: true means a failed check was not skipped, the
        /// long-term tab is reselected and the selection change is marked handled. GetControl
        /// throws if a named tab is not found, and the catch then returns false.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> ValidateAndHandle(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                string validationMessage = Validate();
                if (!string.IsNullOrWhiteSpace(validationMessage))
                {
                    var dialog = new ValidateDialogWindow
                    {
                        ValidationMessage = validationMessage
                    };

                    await dialog.ShowDialog(_mainWindow);

                    if (!dialog.IsSkipped)
                    {
                        // Selecting the pay-out tab and then the long-term tab leaves the
                        // long-term tab selected.
                        var tabItemPayOut = _mainWindow.GetControl<TabItem>("TabItem_PayOut");
                        tabItemPayOut.IsSelected = true;

                        TabItem tabItemLongTerm = _mainWindow.GetControl<TabItem>("TabItem_LongTerm");
                        tabItemLongTerm.IsSelected = true;

                        e.Handled = true;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private bool _enableContrils;
        public bool EnableControls
        {
            get => _enableContrils;
            set
            {
                // Turning the deduction off clears both lists before the flag is stored; the
                // declaration flag is written on every assignment, whether or not the value
                // changed.
                if (!value)
                {
                    ClearControls();
                }
                _ = this.RaiseAndSetIfChanged(ref _enableContrils, value);
                _declaration.IsLongTermDeducts = value;
            }
        }
        private string _selectedIISNItem;
        public string SelectedIISNItem
        {
            get => _selectedIISNItem;
            set
            {
                _ = this.RaiseAndSetIfChanged(ref _selectedIISNItem, value);
            }
        }

        private ObservableCollection<string> _iISNItems;
        public ObservableCollection<string> IISNItems
        {
            get => _iISNItems;
            set
            {
                _ = this.RaiseAndSetIfChanged(ref _iISNItems, value);
            }
        }

        private int _selectedIISNIndex;
        public int SelectedIISNIndex
        {
            get => _selectedIISNIndex;
            set
            {
                // A value of -1 is stored as 0, and the selected name is refreshed only while the
                // list has items.
                int newValue = value == -1 ? 0 : value;
                _ = this.RaiseAndSetIfChanged(ref _selectedIISNIndex, newValue);
                if (IISNItems.Count > 0)
                {
                    SelectedIISNItem = IISNItems[newValue];
                }
            }
        }

        private string _selectedLongTermItem;
        public string SelectedLongTermItem
        {
            get => _selectedLongTermItem;
            set
            {
                _ = this.RaiseAndSetIfChanged(ref _selectedLongTermItem, value);
            }
        }

        private ObservableCollection<string> _longTermItems;
        public ObservableCollection<string> LongTermItems
        {
            get => _longTermItems;
            set
            {
                _ = this.RaiseAndSetIfChanged(ref _longTermItems, value);
            }
        }

        private int _selectedLongTermIndex;
        public int SelectedLongTermIndex
        {
            get => _selectedLongTermIndex;
            set
            {
                // Same -1 handling as SelectedIISNIndex, applied to the agreement list.
                int newValue = value == -1 ? 0 : value;
                _ = this.RaiseAndSetIfChanged(ref _selectedLongTermIndex, newValue);
                if (LongTermItems.Count > 0)
                {
                    SelectedLongTermItem = LongTermItems[newValue];
                }
            }
        }

        /// <summary>
        /// Empties both long-term lists in the declaration and in the view, so names and objects
        /// stay aligned at length zero; the IIS accounts of the investment tab are not touched.
        /// </summary>
        private void ClearControls()
        {
            _service.GetCurrentDeclarationClass().LongTermDeduct.NewIndividualInvestmentAccountsList.Clear();
            _service.GetCurrentDeclarationClass().LongTermDeduct.LongTermAgreementsList.Clear();
            LongTermItems.Clear();
            IISNItems.Clear();
        }

        /// <summary>
        /// Appends the account returned by the dialog to both lists and selects it; a null dialog
        /// result leaves everything as it was.
        /// </summary>
        private async void AddIISNItem()
        {
            var dialog = new AddEditIISDialogWindow();
            dialog.DataContext = new AddEditIISViewModel(dialog);
            var iISNItem = await dialog.ShowDialog<IndividualInvestmentAccount>(_mainWindow);
            if (iISNItem != null)
            {
                IISNItems.Add(iISNItem.Name);
                _service.GetCurrentDeclarationClass().LongTermDeduct.NewIndividualInvestmentAccountsList.Add(iISNItem);

                SelectedIISNIndex = IISNItems.Count - 1;
            }
        }
        /// <summary>
        /// Index i is captured before the dialog is awaited, and the result replaces the name and
        /// the object at that same index.
        /// </summary>
        private async void EditIISNItem()
        {
            if (SelectedIISNItem != null && _selectedIISNIndex < IISNItems.Count)
            {
                var dialog = new AddEditIISDialogWindow();
                int i = _selectedIISNIndex;
                dialog.DataContext = new AddEditIISViewModel(dialog, _service.GetCurrentDeclarationClass().LongTermDeduct.NewIndividualInvestmentAccountsList[i]);
                var iISNItem = await dialog.ShowDialog<IndividualInvestmentAccount>(_mainWindow);
                if (iISNItem != null && i >= 0)
                {
                    IISNItems[i] = iISNItem.Name;
                    _service.GetCurrentDeclarationClass().LongTermDeduct.NewIndividualInvestmentAccountsList[i] = iISNItem;
                }
            }
        }
        /// <summary>
        /// Removes the entry at the selected index from both lists; the selection moves back by one
        /// unless the first entry was removed.
        /// </summary>
        private void DeleteIISNItem()
        {

            if (SelectedIISNItem != null && SelectedIISNIndex < IISNItems.Count)
            {
                int i = SelectedIISNIndex;
                IISNItems.RemoveAt(i);
                _service.GetCurrentDeclarationClass().LongTermDeduct.NewIndividualInvestmentAccountsList.RemoveAt(i);
                if (i != 0)
                    SelectedIISNIndex = i - 1;
            }

        }

        /// <summary>
        /// Follows the same flow as AddIISNItem, using the agreement dialog and the agreement
        /// lists; the new agreement becomes the selected entry.
        /// </summary>
        private async void AddLongTermItem()
        {
            var dialog = new AddEditLongTermDialogWindow();
            dialog.DataContext = new AddEditLongTermViewModel(dialog);
            var longTermItem = await dialog.ShowDialog<LongTermAgreement>(_mainWindow);
            if (longTermItem != null)
            {
                LongTermItems.Add(longTermItem.Name);
                _service.GetCurrentDeclarationClass().LongTermDeduct.LongTermAgreementsList.Add(longTermItem);

                SelectedLongTermIndex = LongTermItems.Count - 1;
            }
        }
        /// <summary>
        /// Passes the stored agreement to the dialog and writes a non-null result back to both
        /// lists at the captured index.
        /// </summary>
        private async void EditLongTermItem()
        {
            if (SelectedLongTermItem != null && _selectedLongTermIndex < LongTermItems.Count)
            {
                var dialog = new AddEditLongTermDialogWindow();
                int i = _selectedLongTermIndex;
                dialog.DataContext = new AddEditLongTermViewModel(dialog, _service.GetCurrentDeclarationClass().LongTermDeduct.LongTermAgreementsList[i]);
                var longTermItem = await dialog.ShowDialog<LongTermAgreement>(_mainWindow);
                if (longTermItem != null && i >= 0)
                {
                    LongTermItems[i] = longTermItem.Name;
                    _service.GetCurrentDeclarationClass().LongTermDeduct.LongTermAgreementsList[i] = longTermItem;
                }
            }
        }
        /// <summary>
        /// Example: with agreements at indexes 0, 1 and 2 and index 1 selected, index 1 is removed
        /// from both lists and index 0 becomes selected.
        /// </summary>
        private void DeleteLongTermItem()
        {
            if (SelectedLongTermItem != null && SelectedLongTermIndex < LongTermItems.Count)
            {
                int i = SelectedLongTermIndex;
                LongTermItems.RemoveAt(i);
                _service.GetCurrentDeclarationClass().LongTermDeduct.LongTermAgreementsList.RemoveAt(i);
                if (i != 0)
                    SelectedLongTermIndex = i - 1;
            }

        }
    }
}
