/*
 * Backs the investment-deduction tab. It mirrors the investment deduct of a declaration into
 * bindable properties and writes each edit straight back to that declaration. LoadToView fills the
 * properties, and the setters cascade into each other, so turning the deduction off or choosing P3
 * clears the dependent sums and the account list. Accounts are kept twice, as names in IISItems
 * for the view and as objects in the service's current declaration, and the add, edit and delete
 * commands change both at the same index. Validate and ValidateAndHandle check the total account
 * sum when the user tries to leave the tab.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using InputClasses;
using Declaration2025.Services;
using Declaration2025.ViewModels.DialogViewModels;
using Declaration2025.Views.Dialogs;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Windows.Input;
namespace Declaration2025.ViewModels
{
    public class InvestDeductionsTabViewModel : ReactiveObject
    {
        private readonly Window _mainWindow;
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly IService _service;
        /// <summary>
        /// Declaration the property setters write into; taken from the service at construction and
        /// replaced on each LoadToView call.
        /// </summary>
        private DeclarationClass? _declaration;
        public ICommand EditIISItemCommand { get; }
        public ICommand AddIISItemCommand { get; }
        public ICommand DeleteIISItemCommand { get; }
        /// <summary>
        /// Creates the three list commands and starts with an empty name list and an empty
        /// selection string, so the view has values to bind before LoadToView runs.
        /// </summary>
        public InvestDeductionsTabViewModel(IService service, MainWindowViewModel mainWindowViewModel, Window window)
        {
            _selectedIISItem = string.Empty;
            _service = service;
            _mainWindow = window;
            _mainWindowViewModel = mainWindowViewModel;
            _iISItems = [];
            AddIISItemCommand = ReactiveCommand.Create(AddIISItem);
            EditIISItemCommand = ReactiveCommand.Create(EditIISItem);
            DeleteIISItemCommand = ReactiveCommand.Create(DeleteIISItem);
            _declaration = _service.GetCurrentDeclarationClass();
        }
        /// <summary>
        /// Each assignment here goes through a setter, so it also writes back and may clear other
        /// data; EnableIIS is set first, and EnableControls3 is set after IsP3.
        /// </summary>
        public void LoadToView(DeclarationClass declaration)
        {
            _declaration = declaration;
            EnableIIS = declaration.IsInvestmentDeducts;
            if (EnableIIS)
            {
                P1SecuritiesSum = declaration.InvestmentDeduct.P1SecuritiesSum;
                P1InvestmentPartnershipsSum = declaration.InvestmentDeduct.P1InvestmentPartnershipsSum;
                IsP3 = declaration.InvestmentDeduct.IsP3;
                // With P3 chosen, EnableControls3 turns EnableControls4 off, which clears P2Return
                // and the account list, so those are loaded only in the other branch.
                EnableControls3 = IsP3;
                if (!EnableControls3)
                {
                    P2Return = declaration.InvestmentDeduct.P2Return;
                    IISItems.Clear();
                    // Account names are read from the service's current declaration rather than
                    // from the parameter, and IISItems is cleared first so repeated loads do not
                    // append duplicates.
                    DeclarationClass currentDeclaration = _service.GetCurrentDeclarationClass();
                    foreach (IndividualInvestmentAccount iIS in currentDeclaration.InvestmentDeduct.IndividualInvestmentAccountsList)
                    {
                        IISItems.Add(iIS.Name);
                    }
                }
            }
        }
        /// <summary>
        /// Returns an empty string when valid, otherwise the message to show. Example: accounts of
        /// 250 000 and 200 000 give 450 000, above the 400 000 limit, so the message is returned;
        /// exactly 400 000 passes.
        /// </summary>
        public string Validate()
        {
            decimal iISValue = 0;
            DeclarationClass declaration = _service.GetCurrentDeclarationClass();
            foreach (IndividualInvestmentAccount item in declaration.InvestmentDeduct.IndividualInvestmentAccountsList)
                iISValue += item.InvestmentSum;
            if (iISValue > 400000)
            {
                return "Общая сумма денежных средств на ИИС, заявляемая к вычету, не может превосходить 400 000 рублей";
            }
            return "";
        }

        /// <summary>
        /// Called on a tab selection change. Returns true when a check failed and the user did not
        /// skip it: the invest tab is reselected and the event is marked handled. Returns false
        /// when validation passes, when the user skips, or when any exception is thrown.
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
                        // The pay-out tab is selected first and the invest tab last, so the invest
                        // tab ends up selected.
                        TabItem tabItem_PayOut = _mainWindow.FindControl<TabItem>("TabItem_PayOut");
                        tabItem_PayOut.IsSelected = true;

                        TabItem tabItem_Invest = _mainWindow.FindControl<TabItem>("TabItem_Invest");
                        tabItem_Invest.IsSelected = true;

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

        /// <summary>
        /// The sum setters below keep the nullable value for the view but write 0 into the
        /// declaration when the field is cleared to null.
        /// </summary>
        private decimal? _p1SecuritiesSum;
        public decimal? P1SecuritiesSum
        {
            get => _p1SecuritiesSum;
            set
            {
                // The declaration is written even when the value did not change, since
                // RaiseAndSetIfChanged only guards the field and the notification.
                _ = this.RaiseAndSetIfChanged(ref _p1SecuritiesSum, value);
                _declaration.InvestmentDeduct.P1SecuritiesSum = value ?? 0;
            }
        }

        private decimal? _p1InvestmentPartnershipsSum;
        public decimal? P1InvestmentPartnershipsSum
        {
            get => _p1InvestmentPartnershipsSum;
            set
            {
                _ = this.RaiseAndSetIfChanged(ref _p1InvestmentPartnershipsSum, value);
                _declaration.InvestmentDeduct.P1InvestmentPartnershipsSum = value ?? 0;
            }
        }

        private decimal? _p2Return;
        public decimal? P2Return
        {
            get => _p2Return;
            set
            {
                _ = this.RaiseAndSetIfChanged(ref _p2Return, value);
                _declaration.InvestmentDeduct.P2Return = value ?? 0;
            }
        }
        private bool _isP3;
        public bool IsP3
        {
            get => _isP3;
            set
            {
                _ = this.RaiseAndSetIfChanged(ref _isP3, value);
                _declaration.InvestmentDeduct.IsP3 = value;
            }
        }

        private bool _enableIIS;
        public bool EnableIIS
        {
            get => _enableIIS;
            // Turning the deduction off first runs ClearInv, which resets P3 and the sums and
            // empties both account lists. EnableControls4 is then set to match, and a false value
            // runs Clear4 once more.
            set
            {
                if (!value)
                {
                    ClearInv();
                }
                _ = this.RaiseAndSetIfChanged(ref _enableIIS, value);
                _declaration.IsInvestmentDeducts = value;
                EnableControls4 = value;
            }
        }

        private bool _enableControls3;
        public bool EnableControls3
        {
            get => _enableControls3;
            // Sets EnableControls4 to the opposite value and copies the value into IsP3, so P3 and
            // the account section are never enabled together; true therefore clears P2Return and
            // the accounts through Clear4.
            set
            {
                _ = this.RaiseAndSetIfChanged(ref _enableControls3, value);
                EnableControls4 = !value;
                IsP3 = value;
            }
        }
        private bool _enableControls4;
        public bool EnableControls4
        {
            get => _enableControls4;
            set
            {
                // Only false acts here, clearing the P2 return and the account lists; true just
                // re-enables the controls.
                _ = this.RaiseAndSetIfChanged(ref _enableControls4, value);
                if (!value)
                {
                    Clear4();
                }
            }
        }
        private string _selectedIISItem;
        public string SelectedIISItem
        {
            get => _selectedIISItem;
            set
            {
                _ = this.RaiseAndSetIfChanged(ref _selectedIISItem, value);
            }
        }

        private ObservableCollection<string> _iISItems;
        public ObservableCollection<string> IISItems
        {
            get => _iISItems;
            set
            {
                _ = this.RaiseAndSetIfChanged(ref _iISItems, value);
            }
        }

        private int _selectedIISIndex;
        public int SelectedIISIndex
        {
            get => _selectedIISIndex;
            // A value of -1, as sent when a list selection is cleared, is stored as 0.
            // SelectedIISItem is refreshed only while the list has items, so with an empty list it
            // keeps its last value.
            set
            {
                int newValue = value == -1 ? 0 : value;
                _ = this.RaiseAndSetIfChanged(ref _selectedIISIndex, newValue);
                if (IISItems.Count > 0)
                {
                    SelectedIISItem = IISItems[newValue];
                }
            }
        }

        /// <summary>
        /// Resets every input of the tab. Setting EnableControls3 to false also writes IsP3 = false
        /// and briefly sets EnableControls4 to true, before the EnableIIS setter sets it to false.
        /// </summary>
        private void ClearInv()
        {
            EnableControls3 = false;
            P1SecuritiesSum = null;
            P1InvestmentPartnershipsSum = null;
            P2Return = null;
            _service.GetCurrentDeclarationClass().InvestmentDeduct.IndividualInvestmentAccountsList.Clear();
            IISItems.Clear();
        }
        /// <summary>
        /// Clears only the section governed by EnableControls4: the P2 return and both copies of
        /// the account list, which keeps them at equal length.
        /// </summary>
        private void Clear4()
        {
            P2Return = null;
            _service.GetCurrentDeclarationClass().InvestmentDeduct.IndividualInvestmentAccountsList.Clear();
            IISItems.Clear();
        }
        /// <summary>
        /// Opens the account dialog with no account; a null result changes nothing. The new account
        /// is appended to both lists and then selected, so a third account becomes index 2.
        /// </summary>
        private async void AddIISItem()
        {
            var dialog = new AddEditIISDialogWindow();
            dialog.DataContext = new AddEditIISViewModel(dialog);
            var iISItem = await dialog.ShowDialog<IndividualInvestmentAccount>(_mainWindow);
            if (iISItem != null)
            {
                IISItems.Add(iISItem.Name);
                _service.GetCurrentDeclarationClass().InvestmentDeduct.IndividualInvestmentAccountsList.Add(iISItem);

                SelectedIISIndex = IISItems.Count - 1;
            }
        }
        /// <summary>
        /// Edits the selected account in place: the dialog gets the stored account, and a non-null
        /// result replaces the name and the object at index i, which is captured before the await.
        /// </summary>
        private async void EditIISItem()
        {
            if (SelectedIISItem != null && _selectedIISIndex < IISItems.Count)
            {
                var dialog = new AddEditIISDialogWindow();
                int i = _selectedIISIndex;
                dialog.DataContext = new AddEditIISViewModel(dialog, _service.GetCurrentDeclarationClass().InvestmentDeduct.IndividualInvestmentAccountsList[i]);
                var iISItem = await dialog.ShowDialog<IndividualInvestmentAccount>(_mainWindow);
                if (iISItem != null && i >= 0)
                {
                    IISItems[i] = iISItem.Name;
                    _service.GetCurrentDeclarationClass().InvestmentDeduct.IndividualInvestmentAccountsList[i] = iISItem;
                }
            }
        }
        /// <summary>
        /// Removes the selected entry from both lists at the same index and moves the selection to
        /// the previous entry, so deleting index 2 of 3 selects index 1; after deleting index 0 the
        /// index stays 0.
        /// </summary>
        private void DeleteIISItem()
        {

            if (SelectedIISItem != null && SelectedIISIndex < IISItems.Count)
            {
                int i = SelectedIISIndex;
                IISItems.RemoveAt(i);
                _service.GetCurrentDeclarationClass().InvestmentDeduct.IndividualInvestmentAccountsList.RemoveAt(i);
                if (i != 0)
                    SelectedIISIndex = i - 1;
            }

        }
    }
}
