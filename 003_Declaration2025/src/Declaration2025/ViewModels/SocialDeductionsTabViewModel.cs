/*
 * Backs the social deductions tab: it holds nullable amounts and two lists, children's education
 * costs and pension or insurance contracts, and writes each change straight into the SocialDeduct
 * part of the declaration. Each amount setter raises a change notification and stores null as 0 in
 * the declaration; the simplified-procedure setters also reset a field highlight to white.
 * LoadToView refills the tab from a declaration. ValidateSocial checks the simplified-procedure
 * limits, and ValidateAndHandle shows the first failing message in a dialog and highlights the
 * matching fields. Each list is kept as a pair, display strings plus the declaration's model list,
 * and the two are changed together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Media;
using Declaration2025.Services;
using InputClasses;
using ReactiveUI;

namespace Declaration2025.ViewModels
{
    public class SocialDeductionsTabViewModel : ReactiveObject
    {
        /// <summary>
        /// Display names for the child list box; entry i is the Name of _childSum[i], since both
        /// are filled, edited and removed at the same index.
        /// </summary>
        private ObservableCollection<string> _childItems;

        /// <summary>
        /// Display strings for the contract list box; entry i matches _contract[i], showing a fixed
        /// caption for SVNP_additional contracts and the contract Name for all others.
        /// </summary>
        private ObservableCollection<string> _contractItems;

        /// <summary>
        /// Declaration that every amount setter writes into; taken from the service in the
        /// constructor and replaced only at the end of LoadToView.
        /// </summary>
        private DeclarationClass _declaration;

        //список детей
        private List<ChildEducationInfo> _childSum;

        //список договоров
        private List<PensionPayment> _contract;

        //Главное окно
        private readonly Window _mainWindow;

        //выбанный контроллом в списке ребенок
        private string _selectedChildItem;

        //номер выбранного контроллом в списке ребенок
        private int _selectedChildIndex;

        private string _selectedContractItem;

        /// <summary>
        /// Index of the selected contract row; its setter turns -1 into 0.
        /// </summary>
        private int _selectedContractIndex;

        private readonly MainWindowViewModel _mainWindowViewModel;

        //текущий сервис 
        private readonly IService _service;
        /// <summary>
        /// Supplies the main window that owns the validation dialog and holds the tab items
        /// selected in ValidateAndHandle.
        /// </summary>
        private readonly IWindowService _windowService;

        /// <summary>
        /// Background brushes for the four simplified-procedure inputs; white means no highlight,
        /// and ValidateAndHandle swaps in a highlight brush when a check names that field.
        /// </summary>
        private IBrush _colorSimplifiedDeduct = Brushes.White;
        private IBrush _colorSimplifiedReturn = Brushes.White;
        private IBrush _colorSimplifiedOver150Deduct = Brushes.White;
        private IBrush _colorSimplifiedOver150Return = Brushes.White;

        /// <summary>
        /// The passed window owns the add and edit dialogs; the selected item strings start empty,
        /// not null, so the edit and delete guards pass and rely on their index checks.
        /// </summary>
        public SocialDeductionsTabViewModel(IWindowService windowService, IService service, MainWindowViewModel mainWindowViewModel, Window window)
        {
            _selectedChildItem = string.Empty;
            _selectedContractItem = string.Empty;

            _service = service;
            _windowService = windowService;
            _mainWindow = window;
            _mainWindowViewModel = mainWindowViewModel;

            _declaration = _service.GetCurrentDeclarationClass();
            
            _childItems = new ObservableCollection<string>();
            _contractItems = new ObservableCollection<string>();
            AddChildItemCommand = ReactiveCommand.Create(AddChildItem);
            EditChildItemCommand = ReactiveCommand.Create(EditChildItem);
            DeleteChildItemCommand = ReactiveCommand.Create(DeleteChildItem);
            AddContractItemCommand = ReactiveCommand.Create(AddContractItem);
            EditContractItemCommand = ReactiveCommand.Create(EditContractItem);
            DeleteContractItemCommand = ReactiveCommand.Create(DeleteContractItem);

            // These are references to the declaration's own lists, so adding to or clearing
            // _childSum and _contract changes the declaration directly.
            _childSum = _declaration.SocialDeduct.ChildEducation;
            _contract = _declaration.SocialDeduct.PensionPaymentsList;
        }

        public ICommand EditChildItemCommand { get; }
        public ICommand AddChildItemCommand { get; }
        public ICommand DeleteChildItemCommand { get; }
        public ICommand EditContractItemCommand { get; }
        public ICommand AddContractItemCommand { get; }
        public ICommand DeleteContractItemCommand { get; }

        // Сумма пожертвований на благотворительность
        private decimal? _charitySum;

        // Сумма пожертвований на благотворительность- медицина
        private decimal? _charity30Sum;

        //Сумма платежей по договору со страховой компанией
        private decimal? _simplePensionSum;

        //Сумма социального вычета, предоставленного в упрощенном порядке
        private decimal? _simplifiedDeductSum;

        //Возвращенные в упрощенном порядке суммы
        private decimal? _simplifiedReturnSum;

        //Сумма сверх лимита 150 000, предоставленного в упрощенном порядке
        private decimal? _simplifiedOver150DeductSum;

        //Возвращенные в упрощенном порядке суммы сверх лимита 150 000
        private decimal? _simplifiedOver150ReturnSum;


        //Расходы на физкультурно-оздоровительные группы
        private decimal? _physicalAndWellnessSum;

        //усы на профессиональное обучение и получение дополнительного образования
        private decimal? _qualificationSum;

        //расходы на лекарства
        private decimal? _medicamentSum;

        //Сумма расходов на дорогостоящее лечения 
        private decimal? _expensiveMedicalSum;

        //Сумма расходов за услуги на мед учреждения
        private decimal? _medicalSum;

        //Сумма расходов за обучение на очной форме на качестве студента
        private decimal? _selfEducationSum;

        //Сумма расходов на обучение за рупежом
        private decimal? _selfEducationForeignSum;

        public IBrush ColorSimplifiedDeduct
        {
            get => _colorSimplifiedDeduct;
            set => this.RaiseAndSetIfChanged(ref _colorSimplifiedDeduct, value);
        }

        public IBrush ColorSimplifiedReturn
        {
            get => _colorSimplifiedReturn;
            set => this.RaiseAndSetIfChanged(ref _colorSimplifiedReturn, value);
        }

        public IBrush ColorSimplifiedOver150Deduct
        {
            get => _colorSimplifiedOver150Deduct;
            set => this.RaiseAndSetIfChanged(ref _colorSimplifiedOver150Deduct, value);
        }

        public IBrush ColorSimplifiedOver150Return
        {
            get => _colorSimplifiedOver150Return;
            set => this.RaiseAndSetIfChanged(ref _colorSimplifiedOver150Return, value);
        }

        /// <summary>
        /// Every amount property follows this pattern: notify first, then write the value into the
        /// declaration, with null stored as 0, so an empty input field counts as zero in the
        /// declaration.
        /// </summary>
        public decimal? CharitySum
        {
            get => _charitySum;


            set
            {
                this.RaiseAndSetIfChanged(ref _charitySum, value);
                _declaration.SocialDeduct.CharitySum = value ?? 0;
            }
        }

        public decimal? Charity30Sum
        {
            get => _charity30Sum;
            set
            {
                this.RaiseAndSetIfChanged(ref _charity30Sum, value);
                _declaration.SocialDeduct.Charity30Sum = value ?? 0;
            }
        }

        public decimal? SelfEducationSum
        {
            get => _selfEducationSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _selfEducationSum, value);
                _declaration.SocialDeduct.SelfEducationSum = value ?? 0;

                // Self-education, medical, expensive medical, physical and wellness, simple
                // pension and the simplified deduction itself clear the deduction highlight, so an
                // edit removes the red marking left by a failed check.
                this.ColorSimplifiedDeduct = Brushes.White;
            }
        }

        public decimal? SelfEducationForeignSum
        {
            get => _selfEducationForeignSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _selfEducationForeignSum, value);
                _declaration.SocialDeduct.SelfEducationForeignSum = value ?? 0;
            }
        }

        public decimal? MedicalSum
        {
            get => _medicalSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _medicalSum, value);
                _declaration.SocialDeduct.MedicalSum = value ?? 0;
                this.ColorSimplifiedDeduct = Brushes.White;
            }
        }

        public decimal? ExpensiveMedicalSum
        {
            get => _expensiveMedicalSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _expensiveMedicalSum, value);
                _declaration.SocialDeduct.ExpensiveMedicalSum = value ?? 0;
                this.ColorSimplifiedDeduct = Brushes.White;
            }
        }

        public decimal? MedicamentSum
        {
            get => _medicamentSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _medicamentSum, value);
                _declaration.SocialDeduct.MedicamentSum = value ?? 0;
            }
        }

        public decimal? QualificationSum
        {
            get => _qualificationSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _qualificationSum, value);
                _declaration.SocialDeduct.QualificationSum = value ?? 0;
            }
        }

        public decimal? PhysicalAndWellnessSum
        {
            get => _physicalAndWellnessSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _physicalAndWellnessSum, value);
                _declaration.SocialDeduct.PhysicalAndWellnessSum = value ?? 0;
                this.ColorSimplifiedDeduct = Brushes.White;
            }
        }

        public decimal? SimplePensionSum
        {
            get => _simplePensionSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _simplePensionSum, value);
                _declaration.SocialDeduct.SimplePensionSum = value ?? 0;
                this.ColorSimplifiedDeduct = Brushes.White;
            }
        }

        public decimal? SimplifiedDeductSum
        {
            get => _simplifiedDeductSum;
            set
            {
                //значение строки 107 в Декларации
                this.RaiseAndSetIfChanged(ref _simplifiedDeductSum, value);
                _declaration.SocialDeduct.SimplifiedDeductSum = value ?? 0;
                this.ColorSimplifiedDeduct = Brushes.White;
            }
        }

        public decimal? SimplifiedReturnSum
        {
            get => _simplifiedReturnSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _simplifiedReturnSum, value);
                _declaration.SocialDeduct.SimplifiedReturnSum = value ?? 0;
                // Only the simplified return highlight is cleared here; the over-limit pair below
                // each clears its own brush.
                this.ColorSimplifiedReturn = Brushes.White;
            }
        }

        public decimal? SimplifiedOver150DeductSum
        {
            get => _simplifiedOver150DeductSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _simplifiedOver150DeductSum, value);
                _declaration.SocialDeduct.SimplifiedOver150DeductSum = value ?? 0;
                this.ColorSimplifiedOver150Deduct = Brushes.White;
            }
        }

        public decimal? SimplifiedOver150ReturnSum
        {
            get => _simplifiedOver150ReturnSum;
            set
            {
                this.RaiseAndSetIfChanged(ref _simplifiedOver150ReturnSum, value);
                _declaration.SocialDeduct.SimplifiedOver150ReturnSum = value ?? 0;
                this.ColorSimplifiedOver150Return = Brushes.White;
            }
        }

        //включена ли вкладка
        private bool _enableControls;

        /// <summary>
        /// Mirrors the tab's on/off switch into the declaration's IsSocialDeducts flag.
        /// </summary>
        public bool EnableControls
        {
            get => _enableControls;
            set
            {
                // ClearAll runs before the flag is stored, so switching the tab off empties every
                // amount and both lists in the declaration, not just the view.
                if (!value) ClearAll();
                this.RaiseAndSetIfChanged(ref _enableControls, value);
                _declaration.IsSocialDeducts = value;
            }
        }

        public string SelectedChildItem
        {
            get => _selectedChildItem;
            set => this.RaiseAndSetIfChanged(ref _selectedChildItem, value);
        }

        public string SelectedContractItem
        {
            get => _selectedContractItem;
            set => this.RaiseAndSetIfChanged(ref _selectedContractItem, value);
        }

        public ObservableCollection<string> ChildItems
        {
            get => _childItems;
            set => this.RaiseAndSetIfChanged(ref _childItems, value);
        }

        public ObservableCollection<string> ContractItems
        {
            get => _contractItems;
            set => this.RaiseAndSetIfChanged(ref _contractItems, value);
        }

        /// <summary>
        /// Avalonia reports -1 when nothing is selected; it is stored as 0, so with rows present
        /// the first row becomes the selected item, e.g. -1 with three children selects
        /// ChildItems[0].
        /// </summary>
        public int SelectedChildIndex
        {
            get => _selectedChildIndex;
            set
            {
                var index = value == -1 ? 0 : value;
                this.RaiseAndSetIfChanged(ref _selectedChildIndex, index);
                // Without this guard an empty list would throw on ChildItems[0].
                if (ChildItems.Count > 0)
                    SelectedChildItem = ChildItems[index];
            }
        }

        public int SelectedContractIndex
        {
            get => _selectedContractIndex;
            set
            {
                var index = value == -1 ? 0 : value;
                this.RaiseAndSetIfChanged(ref _selectedContractIndex, index);
                if (ContractItems.Count > 0)
                    SelectedContractItem = ContractItems[index];
            }
        }

        //Загружает данные вкладки из декларации и наполняет listbox
        public void LoadToView(DeclarationClass declaration)
        {
            // ClearAll runs against the lists and declaration held before this call, since
            // _declaration and the list fields are reassigned further down.
            ClearAll();
            EnableControls = declaration.IsSocialDeducts;
            if (EnableControls)
            {
                // A stored 0 is shown as an empty field; for example CharitySum 0 becomes null and
                // 5000 stays 5000. The setter writes back value ?? 0, so 0 round-trips unchanged.
                CharitySum = declaration.SocialDeduct.CharitySum == 0 ? null : declaration.SocialDeduct.CharitySum;
                Charity30Sum =
                    declaration.SocialDeduct.Charity30Sum == 0 ? null : declaration.SocialDeduct.Charity30Sum;
                SelfEducationSum = declaration.SocialDeduct.SelfEducationSum == 0
                    ? null
                    : declaration.SocialDeduct.SelfEducationSum;
                SelfEducationForeignSum = declaration.SocialDeduct.SelfEducationForeignSum == 0
                    ? null
                    : declaration.SocialDeduct.SelfEducationForeignSum;
                MedicalSum = declaration.SocialDeduct.MedicalSum == 0 ? null : declaration.SocialDeduct.MedicalSum;
                ExpensiveMedicalSum = declaration.SocialDeduct.ExpensiveMedicalSum == 0
                    ? null
                    : declaration.SocialDeduct.ExpensiveMedicalSum;
                MedicamentSum = declaration.SocialDeduct.MedicamentSum == 0
                    ? null
                    : declaration.SocialDeduct.MedicamentSum;
                QualificationSum = declaration.SocialDeduct.QualificationSum == 0
                    ? null
                    : declaration.SocialDeduct.QualificationSum;
                PhysicalAndWellnessSum = declaration.SocialDeduct.PhysicalAndWellnessSum == 0
                    ? null
                    : declaration.SocialDeduct.PhysicalAndWellnessSum;
                SimplePensionSum = declaration.SocialDeduct.SimplePensionSum == 0
                    ? null
                    : declaration.SocialDeduct.SimplePensionSum;
                SimplifiedDeductSum = declaration.SocialDeduct.SimplifiedDeductSum == 0
                    ? null
                    : declaration.SocialDeduct.SimplifiedDeductSum;
                SimplifiedReturnSum = declaration.SocialDeduct.SimplifiedReturnSum == 0
                    ? null
                    : declaration.SocialDeduct.SimplifiedReturnSum;
                SimplifiedOver150DeductSum = declaration.SocialDeduct.SimplifiedOver150DeductSum == 0
                    ? null
                    : declaration.SocialDeduct.SimplifiedOver150DeductSum;
                SimplifiedOver150ReturnSum = declaration.SocialDeduct.SimplifiedOver150ReturnSum == 0
                    ? null
                    : declaration.SocialDeduct.SimplifiedOver150ReturnSum;
                // Rebinds the list fields to the incoming declaration's lists before the display
                // strings are rebuilt from them.
                _childSum = declaration.SocialDeduct.ChildEducation;
                _contract = declaration.SocialDeduct.PensionPaymentsList;

                // The same caption rule as AddContractItem and EditContractItem, so row text
                // matches however the contract was added.
                foreach (var pension in _contract)
                    if (pension.TypePension == TypePensionEnum.SVNP_additional)
                        ContractItems.Add("Дополнительные страховые взносы на накопительную пенсию");
                    else
                        ContractItems.Add(pension.Name);

                foreach (var item in _childSum!) ChildItems.Add(item.Name);
            }
            else
            {
                // When the incoming declaration has the tab switched off, its children and
                // contracts are emptied, so none survive a load with the flag cleared.
                _childSum = declaration.SocialDeduct.ChildEducation;
                _contract = declaration.SocialDeduct.PensionPaymentsList;
                _childSum!.Clear();
                _contract!.Clear();
            }

            // Replaced only now, so the amount setters called above wrote their values into the
            // previously held declaration.
            _declaration = declaration;
        }

        /// <summary>
        /// Runs the checks in a fixed order and returns the first failing message; an empty string
        /// means all passed or the tab is off. It reads amounts from the service's current
        /// declaration, not from _declaration.
        /// </summary>
        public string ValidateSocial()
        {
            if (EnableControls)
            {
                var totalRefLimit = new decimal(0);
                var totalMaxLimit = new decimal(0);
                var simplifiedMaxAvailable = new decimal(0);

                var social = _service.GetCurrentDeclarationClass().SocialDeduct;

                // Only contracts flagged as simplified and not of type SVNP_additional add to the
                // contract totals.
                foreach (var pensionPayment in social.PensionPaymentsList)
                {
                    if (pensionPayment.TypePension != TypePensionEnum.SVNP_additional &&
                        pensionPayment.IsSimplified)
                    {
                        totalRefLimit += pensionPayment.SimplifiedReturnSum;
                        totalMaxLimit += pensionPayment.PaymentsSum;
                    }
                }

                // For example, two simplified contracts with payments of 100000 and 60000 give
                // 160000 and fail here.
                if (totalMaxLimit > new decimal(150000))
                    return
                        "По совокупности договоров НПО, НПС и ДСЖ, отмеченных признаком вычета в упрощенном порядке, сумму взносов следует искусственно ограничить в 150 000 рублей, поскольку на большую сумму вычет в упрощенном порядке не мог быть предоставлен";
                if (totalRefLimit > new decimal(33000))
                    return
                        "По совокупности договоров НПО, НПС и ДСЖ возвращенная в упрощенном порядке сумма не может превышать 33 000 рублей";

                // Only these four sums count toward the ordinary simplified deduction, capped at
                // 150000; e.g. 40000 + 30000 + 0 + 10000 = 80000, so a SimplifiedDeductSum of
                // 90000 fails the next check.
                simplifiedMaxAvailable =
                    Math.Min(new decimal(150000),
                        social.SelfEducationSum + social.MedicalSum + social.SimplePensionSum +
                        social.PhysicalAndWellnessSum);

                if (simplifiedMaxAvailable < social.SimplifiedDeductSum)
                    return "Предоставленный в упрощенном порядке вычет превышает заявленные затраты";

                // The tab's simplified deduction and the simplified contract payments share one
                // 150000 limit; e.g. 100000 + 60000 = 160000 fails.
                if (social.SimplifiedDeductSum + totalMaxLimit > new decimal(150000))
                    return
                        "Предоставленный в упрощенном порядке вычет (с учетом упрощенных вычетов ко взносам по совокупности договоров НПО, НПС и ДСЖ) превышает ограничение в 150 000";

                // The tab's own return is added to the contract returns, so the 33000 cap below
                // covers both together.
                totalRefLimit += social.SimplifiedReturnSum;

                if (totalRefLimit > new decimal(33000))
                    return
                        "Возвращенная в упрощенном порядке сумма (с учетом возвращенных сумм по совокупности договоров НПО, НПС и ДСЖ) не может превышать 33 000 рублей";


                // Math.Round uses banker's rounding by default. Example: a deduction of 100000
                // allows a return from 13000 to 22000; a deduction of 0 makes both bounds 0, so
                // any nonzero return fails.
                if (social.SimplifiedReturnSum < Math.Round(0.13m * social.SimplifiedDeductSum) ||
                    social.SimplifiedReturnSum > Math.Round(0.22m * social.SimplifiedDeductSum))
                    return
                        "Сумма средств, возвращенных в упрощенном порядке, обязана находиться в диапазоне от 13% до 22% от предоставленного в упрощенном порядке вычета";

                // The over-limit group is expensive treatment plus children's education in Russia.
                // Example: 200000 expensive treatment and children with RFSum 150000 and 50000
                // give 200000 + 110000 + 50000 = 360000.
                simplifiedMaxAvailable = social.ExpensiveMedicalSum;
                totalMaxLimit = 0;

                foreach (var childEducationInfo in social.ChildEducation)
                {
                    // Each child's amount counts at most 110000 toward the available over-limit
                    // deduction.
                    totalMaxLimit += Math.Min(new decimal(110000), childEducationInfo.RFSum);
                }

                simplifiedMaxAvailable += totalMaxLimit;

                if (simplifiedMaxAvailable < social.SimplifiedOver150DeductSum)
                    return
                        "Предоcтавленный в упрощенном порядке вычет в отношении дорогостоящего лечения и обучения детей в РФ превышает заявленные затраты";

                // The same 13% to 22% rule, applied to the over-limit pair. The message text
                // writes "cредств" with a Latin c, so it differs from the ordinary-group message.
                // ValidateAndHandle relies on that difference to highlight only the over-limit
                // return field.
                if (social.SimplifiedOver150ReturnSum <
                    Math.Round(0.13m * social.SimplifiedOver150DeductSum) ||
                    social.SimplifiedOver150ReturnSum >
                    Math.Round(0.22m * social.SimplifiedOver150DeductSum))
                    return
                        "Сумма cредств, возвращенных в упрощенном порядке, обязана находиться в диапазоне от 13% до 22% от предоставленного в упрощенном порядке вычета";
            }


            return "";
        }

        /// <summary>
        /// Returns true only when a check fails and the user does not skip it in the dialog. Any
        /// exception is caught and yields false, the same result as a passing check.
        /// </summary>
        public async Task<bool> ValidateAndHandle(object? sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (EnableControls)
                {
                    var validationMessage = ValidateSocial();

                    if (!string.IsNullOrEmpty(validationMessage))
                    {
                        var dialog = new ValidateDialogWindow
                        {
                            ValidationMessage = validationMessage
                        };


                        // Waits until the dialog closes before reading IsSkipped.
                        await dialog.ShowDialog(_windowService.GetMainWindow());

                        if (!dialog.IsSkipped)
                        {
                            var mainwin = _windowService.GetMainWindow();
                            // Selecting the PayOut tab and then the Social tab leaves the Social
                            // tab selected, so the user ends up on the highlighted fields.
                            mainwin.GetControl<TabItem>("TabItem_PayOut").IsSelected = true;
                            mainwin.GetControl<TabItem>("TabItem_Social").IsSelected = true;

                            // The highlights are chosen by matching fragments of the returned
                            // message, so changing a message text in ValidateSocial changes which
                            // fields are marked.
                            if (validationMessage.Contains("Предоставленный в упрощенном порядке вычет"))
                                ColorSimplifiedDeduct = new SolidColorBrush(Color.Parse("#ffcbc8"));

                            // && binds tighter than ||, so a contract-total message ("По
                            // совокупности") marks the return field only when this tab has a
                            // nonzero simplified return.
                            if (validationMessage.Contains("Сумма средств, возвращенных в упрощенном порядке") ||
                                validationMessage.Contains("По совокупности") && SimplifiedReturnSum > 0)
                                ColorSimplifiedReturn = new SolidColorBrush(Color.Parse("#ffcbc8"));

                            if (validationMessage.Contains(
                                    "вычет в отношении "))
                                ColorSimplifiedOver150Deduct = new SolidColorBrush(Color.Parse("#ffcbc8"));

                            if (validationMessage.Contains(
                                    "Сумма cредств, возвращенных в упрощенном порядке"))
                                ColorSimplifiedOver150Return = new SolidColorBrush(Color.Parse("#ffcbc8"));


                            return true;
                        }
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
        /// Goes through the setters, so each amount also writes 0 into _declaration and resets its
        /// highlight, and both lists are emptied in the view and in the declaration.
        /// </summary>
        private void ClearAll()
        {
            CharitySum = null;
            Charity30Sum = null;
            SimplePensionSum = null;
            SimplifiedDeductSum = null;
            SimplifiedReturnSum = null;
            SimplifiedOver150DeductSum = null;
            SimplifiedOver150ReturnSum = null;
            PhysicalAndWellnessSum = null;
            QualificationSum = null;
            MedicamentSum = null;
            ExpensiveMedicalSum = null;
            MedicalSum = null;
            SelfEducationSum = null;
            SelfEducationForeignSum = null;

            ChildItems.Clear();
            _childSum!.Clear();

            ContractItems.Clear();
            _contract!.Clear();
        }

        /// <summary>
        /// The dialog gets a default name from the current row count, e.g. with two children the
        /// new one is proposed as "Ребенок3". A null result means the dialog was cancelled and
        /// nothing is added.
        /// </summary>
        private async void AddChildItem()
        {
            var dialog = new Views.Dialogs.AddEditChildEducationSumDialogWindow();
            var childeducationname = "Ребенок" + (_childItems.Count + 1);

            dialog.DataContext = new DialogViewModels.AddEditChildEducationSumViewModel(dialog, childeducationname);

            var res = await dialog.ShowDialog<ChildEducationInfo>(_mainWindow);


            if (res != null)
            {
                ChildItems.Add(res.Name);
                _childSum!.Add(res);
                // Selects the new last row, which also sets SelectedChildItem.
                SelectedChildIndex = ChildItems.Count - 1;
            }
        }

        /// <summary>
        /// The contract dialog opens without a proposed name; the caption for the new row follows
        /// the same SVNP_additional rule as LoadToView.
        /// </summary>
        private async void AddContractItem()
        {
            var dialog = new Views.Dialogs.AddEditContractDialogWindow();

            dialog.DataContext = new DialogViewModels.AddEditContractViewModel(dialog);

            var res = await dialog.ShowDialog<PensionPayment>(_mainWindow);


            if (res != null)
            {
                if (res.TypePension == TypePensionEnum.SVNP_additional)
                    ContractItems.Add("Дополнительные страховые взносы на накопительную пенсию");
                else
                    ContractItems.Add(res.Name);
                _contract!.Add(res);
                SelectedContractIndex = ContractItems.Count - 1;
            }
        }

        private async void EditChildItem()
        {
            // The index check keeps an empty list, where the index is 0 and Count is 0, from
            // opening the dialog.
            if (SelectedChildItem != null && _selectedChildIndex < _childSum!.Count)
            {
                var dialog = new Views.Dialogs.AddEditChildEducationSumDialogWindow();
                // The index is taken before awaiting the dialog, so the result is written to the
                // row that was opened even if the selection changes meanwhile.
                var index = _selectedChildIndex;

                dialog.DataContext =
                    new DialogViewModels.AddEditChildEducationSumViewModel(dialog, _childSum![SelectedChildIndex]);

                var res = await dialog.ShowDialog<ChildEducationInfo>(_mainWindow);

                if (res != null && index >= 0)
                {
                    ChildItems[index] = res.Name;
                    _childSum![index] = res;
                }
            }
        }

        private async void EditContractItem()
        {
            if (SelectedContractItem != null && _selectedContractIndex < _contract!.Count)
            {
                var dialog = new Views.Dialogs.AddEditContractDialogWindow();
                var index = _selectedContractIndex;
                // Passing the existing PensionPayment opens the dialog pre-filled; the returned
                // object replaces it in both lists at the captured index.
                dialog.DataContext = new DialogViewModels.AddEditContractViewModel(dialog, _contract![index]);

                var res = await dialog.ShowDialog<PensionPayment>(_mainWindow);

                if (res != null && index >= 0)
                {
                    if (res.TypePension == TypePensionEnum.SVNP_additional)
                        ContractItems[index] = "Дополнительные страховые взносы на накопительную пенсию";
                    else
                        ContractItems[index] = res.Name;
                    _contract![index] = res;
                }
            }
        }

        /// <summary>
        /// Removes the row from the display list and its model entry from the declaration's list,
        /// keeping the pair aligned.
        /// </summary>
        private void DeleteChildItem()
        {
            if (SelectedChildItem != null && SelectedChildIndex < ChildItems.Count)
            {
                var index = SelectedChildIndex;

                ChildItems.RemoveAt(index);
                _childSum!.Remove(_childSum[index]);

                // The selection moves to the preceding row; when the first row is removed, this
                // code leaves the selection index unchanged.
                if (index != 0)
                    SelectedChildIndex = index - 1;
            }
        }

        private void DeleteContractItem()
        {
            if (SelectedContractItem != null && SelectedContractIndex < ContractItems.Count)
            {
                var index = SelectedContractIndex;

                ContractItems.RemoveAt(index);
                _contract!.Remove(_contract[index]);

                // Same rule as DeleteChildItem: step back one row unless the first row was
                // removed.
                if (index != 0)
                    SelectedContractIndex = index - 1;
            }
        }
    }
}
