/*
 * Mirrors one BusinessIncome record at a time in bindable properties, and writes the
 * declaration-wide business fields straight into the service's current declaration. Setting
 * BusinessIncomeSelectedIndex saves the on-screen values into the previously selected record and
 * then loads the newly selected one; LoadToView rebuilds everything from a given declaration. In
 * IsStandart mode, month setters roll up into quarter sums, and every quarter change rolls up into
 * a yearly total. Under IsNorm, each expense figure is derived as 20% of the matching income. The
 * flags _blok, _isInLoad and _isInDelete suppress these cascades or write-backs during bulk
 * changes. ValidateAndHandle runs ValidateBussinessFields when a selection change arrives and
 * highlights the offending inputs.
 */
using Avalonia.Controls;
using Avalonia.Media;
using InputClasses;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Declaration2025.Services;

namespace Declaration2025.ViewModels;

public class BusinessTabViewModel : ReactiveObject
{
    /// <summary>
    /// Source of the current declaration; the setters and the validation call
    /// GetCurrentDeclarationClass on each use rather than keeping the result.
    /// </summary>
    private IService _service;
    /// <summary>
    /// Provides the main window that owns the business and validation dialogs and holds the tab
    /// control looked up by name.
    /// </summary>
    private IWindowService _windowService;

    /// <summary>
    /// Binds to the current declaration's income list and wires each command to its handler; no
    /// record is loaded here, so the per-record fields stay empty until a selection or LoadToView
    /// arrives.
    /// </summary>
    public BusinessTabViewModel(IService service, IWindowService windowService)
    {
        _service = service;
        // BusinessIncomes holds the declaration's own collection object, not a copy, so adding,
        // removing or replacing records through the commands changes the declaration's list
        // directly.
        BusinessIncomes = _service.GetCurrentDeclarationClass().Business.BusinessIncomeList;
        // Labels start empty even when records exist; they are filled by AddToListStringItems in
        // LoadToView and by the add and edit commands, and must stay the same length and order as
        // BusinessIncomes.
        BusinessIncomesStringItems = new ObservableCollection<string>();
        // Enables the record inputs only when at least one record exists.
        EnableControls = BusinessIncomes.Count > 0;
        _windowService = windowService;
        AddBusinessIncomeCommand = ReactiveCommand.Create(AddBusinessIncome);
        EditBusinessIncomeCommand = ReactiveCommand.Create(EditBusinessIncome);
        DeleteBusinessIncomeCommand = ReactiveCommand.Create(DeleteBusinessIncome);
    }
    public ICommand AddBusinessIncomeCommand { get; }
    public ICommand DeleteBusinessIncomeCommand { get; }
    public ICommand EditBusinessIncomeCommand { get; }
    public ObservableCollection<BusinessIncome> BusinessIncomes { get; set; }
    
    public ObservableCollection<string> BusinessIncomesStringItems { get; set; }
    /// <summary>
    /// Index shared by both parallel lists; LoadToView writes this field directly to bypass the
    /// save-and-load logic in the setter.
    /// </summary>
    private int _businessIncomeSelectedIndex;
    public int BusinessIncomeSelectedIndex
    {
        get => _businessIncomeSelectedIndex;
        set
        {
            // A value of -1 is ignored entirely, so nothing is saved and the fields keep showing
            // the last loaded record.
            if (value != -1)
            {
                // Before switching, the on-screen values go back into the old record; during a
                // delete this is skipped because the old index then points at a shifted record or
                // past the end of the list.
                if (!_isInDelete)
                    SaveBusinessIncome(_businessIncomeSelectedIndex);
                
                // The lines after this run even when the index is unchanged, so reselecting the
                // same index saves and reloads that record.
                this.RaiseAndSetIfChanged(ref _businessIncomeSelectedIndex, value);
                EnableControls = BusinessIncomes.Count > 0;
                // Loading assigns the public properties, so all their setter chains run; see
                // LoadBusinessIncome for why its order matters.
                LoadBusinessIncome(value);
            }
        }
    }

    /// <summary>
    /// Set only inside ClearByMounth; while true, all eight quarter-calculation methods do nothing,
    /// so wiping the months does not reset the quarter sums to 0.
    /// </summary>
    private bool _blok;
    /// <summary>
    /// True for activity types that offer the 20% option; it also enters the IsEnableExpKv formula
    /// in the IsStandart setter.
    /// </summary>
    private bool _isNormVisible = false;

    /// <summary>
    /// Recomputed from the activity type by LoadBusinessIncome and EditBusinessIncome and reset by
    /// ClearIncomes; setting it has no side effects of its own.
    /// </summary>
    public bool IsNormVisible
    {
        get => _isNormVisible;
        set => this.RaiseAndSetIfChanged(ref _isNormVisible, value);
    }

    private bool _enableControls;

    /// <summary>
    /// Recomputed in the constructor, on every accepted selection and at the end of LoadToView.
    /// </summary>
    public bool EnableControls
    {
        get => _enableControls;
        set => this.RaiseAndSetIfChanged(ref _enableControls, value);
    }

    /// <summary>
    /// Backing field for IsEnableExpKv, which is computed only in the IsStandart and IsNorm
    /// setters.
    /// </summary>
    private bool _isEnableExpKv;
    
    /// <summary>
    /// Monthly income inputs, January to December; null means an empty field and is saved as 0, and
    /// a stored 0 loads back as null.
    /// </summary>
    private decimal? _incomeSumJan;
    private decimal? _incomeSumFeb;
    private decimal? _incomeSumMar;
    private decimal? _incomeSumApr;
    private decimal? _incomeSumMay;
    private decimal? _incomeSumJun;
    private decimal? _incomeSumJul;
    private decimal? _incomeSumAug;
    private decimal? _incomeSumSep;
    private decimal? _incomeSumOct;
    private decimal? _incomeSumNov;
    private decimal? _incomeSumDec;
    
    /// <summary>
    /// Quarterly and yearly income; in IsStandart mode the quarters are summed from the months,
    /// otherwise they are entered directly, and any quarter change recomputes the yearly figure.
    /// </summary>
    private decimal? _incomeSumKv1;
    private decimal? _incomeSumKv2;
    private decimal? _incomeSumKv3;
    private decimal? _incomeSumKv4;
    private decimal? _incomeSum;

    /// <summary>
    /// First-quarter income. Under IsNorm its setter sets ExpenseSumKv1 to 20% of the value, which
    /// recomputes ExpenseSum; it then recomputes IncomeSum, whose own setter under IsNorm
    /// overwrites ExpenseSum with 20% of the yearly total.
    /// </summary>
    public decimal? IncomeSumKv1
    {
        get { return _incomeSumKv1; }
        set
        {
            // RaiseAndSetIfChanged only skips the notification when the value is unchanged; the
            // lines after it always run, which lets code assign a property to itself to replay
            // these side effects.
            this.RaiseAndSetIfChanged(ref _incomeSumKv1, value);
            
            if (IsNorm)
            {
                // Example: 1.025 × 0.2 = 0.205, rounded to 2 places away from zero gives 0.21,
                // where the default to-even rounding would give 0.20; a null income clears the
                // derived expense instead.
                if (value == null)
                    ExpenseSumKv1 = null;
                else
                    ExpenseSumKv1 = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }
            
            // Runs whatever the modes, so any quarter change makes IncomeSum the sum of the four
            // quarters with nulls counted as 0.
            CalculateIncomeSum();
        }
    }
    /// <summary>
    /// Same chain as the first quarter, fed by April to June.
    /// </summary>
    public decimal? IncomeSumKv2
    {
        get { return _incomeSumKv2; }
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSumKv2, value);
            
            if (IsNorm)
            {
                if (value == null)
                    ExpenseSumKv2 = null;
                else
                    ExpenseSumKv2 = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }
            
            CalculateIncomeSum();
        }
    }
    /// <summary>
    /// Same chain, fed by July to September.
    /// </summary>
    public decimal? IncomeSumKv3
    {
        get { return _incomeSumKv3; }
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSumKv3, value);
            
            if (IsNorm)
            {
                if (value == null)
                    ExpenseSumKv3 = null;
                else
                    ExpenseSumKv3 = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }
            
            CalculateIncomeSum();
        }
    }
    /// <summary>
    /// Same chain, fed by October to December.
    /// </summary>
    public decimal? IncomeSumKv4
    {
        get { return _incomeSumKv4; }
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSumKv4, value);
            
            if (IsNorm)
            {
                if (value == null)
                    ExpenseSumKv4 = null;
                else
                    ExpenseSumKv4 = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }
            
            CalculateIncomeSum();
        }
    }
    /// <summary>
    /// Yearly income. Under IsNorm its 20% runs after the quarter-expense chain, so this rounded
    /// total wins over the sum of the rounded quarters; e.g. four quarters of 0.025 give 0.01 each,
    /// summing to 0.04, but 0.1 × 0.2 = 0.02 here.
    /// </summary>
    public decimal? IncomeSum
    {
        get { return _incomeSum; }
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSum, value);
            
            if (IsNorm)
            {
                if (value == null)
                    ExpenseSum = null;
                else
                    ExpenseSum = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }
        }
    }

    /// <summary>
    /// Monthly expense inputs; under IsNorm they are derived from the same month's income,
    /// otherwise entered directly.
    /// </summary>
    private decimal? _expenseSumJan;
    private decimal? _expenseSumFeb;
    private decimal? _expenseSumMar;
    private decimal? _expenseSumApr;
    private decimal? _expenseSumMay;
    private decimal? _expenseSumJun;
    private decimal? _expenseSumJul;
    private decimal? _expenseSumAug;
    private decimal? _expenseSumSep;
    private decimal? _expenseSumOct;
    private decimal? _expenseSumNov;
    private decimal? _expenseSumDec;
    
    /// <summary>
    /// Quarterly and yearly expenses; in IsStandart mode the quarters are summed from the months,
    /// and any quarter change recomputes the yearly figure.
    /// </summary>
    private decimal? _expenseSumKv1;
    private decimal? _expenseSumKv2;
    private decimal? _expenseSumKv3;
    private decimal? _expenseSumKv4;
    private decimal? _expenseSum;
    /// <summary>
    /// Up to three OKTMO codes, checked by validation only when IsDifferentOKTMO is set; the
    /// accepted lengths are 8 or 11.
    /// </summary>
    private string? _OKTMO1;
    private string? _OKTMO2;
    private string? _OKTMO3;
    
    /// <summary>
    /// Backgrounds of the OKTMO inputs; ValidateAndHandle switches them to a highlight brush, and
    /// the matching code setter resets them to white on the next change.
    /// </summary>
    private IBrush _colorOKTMO1 = Brushes.White;
    private IBrush _colorOKTMO2 = Brushes.White;
    private IBrush _colorOKTMO3 = Brushes.White;
    
    /// <summary>
    /// The expense highlight is reset by the setters of ExpenseSum and its five component fields;
    /// the KFH highlight is reset by YearKFHBegin outside loads.
    /// </summary>
    private IBrush _colorExpenseSum = Brushes.White;
    private IBrush _colorKFH = Brushes.White;

    public IBrush ColorExpenseSum
    {
        get { return _colorExpenseSum; }
        set { this.RaiseAndSetIfChanged(ref _colorExpenseSum, value); }
    }

    public IBrush ColorKFH
    {
        get { return _colorKFH; }
        set { this.RaiseAndSetIfChanged(ref _colorKFH, value); }
    }

    /// <summary>
    /// Any change to the total clears the expense highlight, including recomputation from the
    /// quarters, not only direct input.
    /// </summary>
    public decimal? ExpenseSum
    {
        get { return _expenseSum; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSum, value);
            ColorExpenseSum = Brushes.White;
        }
    }
    /// <summary>
    /// Every quarter change recomputes ExpenseSum from all four quarters; under IsNorm the
    /// IncomeSum setter may overwrite that result right after.
    /// </summary>
    public decimal? ExpenseSumKv1
    {
        get { return _expenseSumKv1; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSumKv1, value);
            CalculateExpenseSum();
        }
    }
    public decimal? ExpenseSumKv2
    {
        get { return _expenseSumKv2; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSumKv2, value);
            CalculateExpenseSum();
        }
    }
    public decimal? ExpenseSumKv3
    {
        get { return _expenseSumKv3; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSumKv3, value); 
            CalculateExpenseSum();
        }
    }
    public decimal? ExpenseSumKv4
    {
        get { return _expenseSumKv4; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSumKv4, value); 
            CalculateExpenseSum();
        }
    }
    /// <summary>
    /// Component expenses: validation fails when their sum with Insurance exceeds ExpenseSum, and
    /// turning IsNorm on clears all five.
    /// </summary>
    public decimal? MaterialExpenses
    {
        get { return _materialExpenses; }
        set
        {
            this.RaiseAndSetIfChanged(ref _materialExpenses, value);
            ColorExpenseSum = Brushes.White;
        }
    }
    public decimal? LabourPayments
    {
        get { return _labourPayments; }
        set { this.RaiseAndSetIfChanged(ref _labourPayments, value); ColorExpenseSum = Brushes.White; }
    }
    public decimal? Amortization
    {
        get { return _amortization; }
        set { this.RaiseAndSetIfChanged(ref _amortization, value); ColorExpenseSum = Brushes.White; }
    }
    public decimal? MiscellaneousCost
    {
        get { return _miscellaneousCost; }
        set { this.RaiseAndSetIfChanged(ref _miscellaneousCost, value); ColorExpenseSum = Brushes.White; }
    }
    /// <summary>
    /// Saved into the record's Insurance430 field.
    /// </summary>
    public decimal? Insurance
    {
        get { return _insurance; }
        set { this.RaiseAndSetIfChanged(ref _insurance, value); ColorExpenseSum = Brushes.White; }
    }
    /// <summary>
    /// Declaration-wide, not per record: written straight into the current declaration's business
    /// section with null stored as 0, except while _isInLoad is set.
    /// </summary>
    public decimal? PatentPaymentSum
    {
        get { return _patentPaymentSum; }
        set
        {
            this.RaiseAndSetIfChanged(ref _patentPaymentSum, value);
            if (!_isInLoad)
                _service.GetCurrentDeclarationClass().Business.PatentPaymentSum = value ?? 0;
        }
    }
    /// <summary>
    /// Written through like PatentPaymentSum; TradeTaxSum, AdjustedIncomeSum, AdjustedTaxSum and
    /// ActualPayments all follow this pattern.
    /// </summary>
    public decimal? TradeTaxSum
    {
        get { return _tradeTaxSum; }
        set
        {
            this.RaiseAndSetIfChanged(ref _tradeTaxSum, value);
            if (!_isInLoad)
                _service.GetCurrentDeclarationClass().Business.TradeTaxSum = value ?? 0;
        }
    }
    public decimal? AdjustedIncomeSum
    {
        get { return _adjustedIncomeSum; }
        set
        {
            this.RaiseAndSetIfChanged(ref _adjustedIncomeSum, value);
            if (!_isInLoad)
                _service.GetCurrentDeclarationClass().Business.AdjustedIncomeSum = value ?? 0;
        }
    }
    public decimal? AdjustedTaxSum
    {
        get { return _adjustedTaxSum; }
        set
        {
            this.RaiseAndSetIfChanged(ref _adjustedTaxSum, value);
            if (!_isInLoad)
                _service.GetCurrentDeclarationClass().Business.AdjustedTaxSum = value ?? 0;
        }
    }
    public decimal? ActualPayments
    {
        get { return _actualPayments; }
        set
        {
            this.RaiseAndSetIfChanged(ref _actualPayments, value);
            if (!_isInLoad)
                _service.GetCurrentDeclarationClass().Business.ActualPayments = value ?? 0;
        }
    }
    private decimal? _materialExpenses;
    private decimal? _labourPayments;
    private decimal? _amortization;
    private decimal? _miscellaneousCost;
    private decimal? _insurance;
    private decimal? _patentPaymentSum;
    private decimal? _adjustedIncomeSum;
    private decimal? _adjustedTaxSum;
    private decimal? _actualPayments;
    private decimal? _tradeTaxSum;
    
    /// <summary>
    /// _isNorm and _isStandart are per-record modes saved into each BusinessIncome; _isKFH and
    /// _isDifferentOKTMO belong to the whole declaration.
    /// </summary>
    private bool _isNorm;
    private bool _isStandart;
    private bool _isKFH;
    private bool _isDifferentOKTMO;
    private ushort? _yearKFHBegin;
    /// <summary>
    /// True only while DeleteBusinessIncome runs, so the selection setter does not save the
    /// on-screen fields over a shifted record.
    /// </summary>
    private bool _isInDelete;
    /// <summary>
    /// While true, the setters of declaration-wide fields skip writing back to the declaration; it
    /// is raised only around ClearOther in LoadToView.
    /// </summary>
    private bool _isInLoad;
    /// <summary>
    /// Switches between month-based entry, where quarter sums are computed from the months, and
    /// direct entry of the quarters.
    /// </summary>
    public bool IsStandart
    {
        get { return _isStandart; }
        set
        {
            this.RaiseAndSetIfChanged(ref _isStandart, value);
            // Quarter expenses are editable only outside IsStandart and when IsNorm is off or
            // hidden; e.g. IsStandart off, IsNorm on and IsNormVisible false give true.
            IsEnableExpKv = !value && (!_isNorm || !_isNormVisible);
            // Turning it off wipes every month value; the quarter sums keep their last computed
            // values because nothing recalculates them now.
            if (!value)
                ClearByMounth();
            else
            {
                // Self-assignment replays each month setter now that IsStandart is true, so all
                // eight quarter sums are recomputed from the months, with null months counted as
                // 0.
                IncomeSumJan = IncomeSumJan;
                IncomeSumFeb = IncomeSumFeb;
                IncomeSumMar = IncomeSumMar;
                IncomeSumApr = IncomeSumApr;
                IncomeSumMay = IncomeSumMay;
                IncomeSumJun = IncomeSumJun;
                IncomeSumJul = IncomeSumJul;
                IncomeSumAug = IncomeSumAug;
                IncomeSumSep = IncomeSumSep;
                IncomeSumOct = IncomeSumOct;
                IncomeSumNov = IncomeSumNov;
                IncomeSumDec = IncomeSumDec;
                
                ExpenseSumJan = ExpenseSumJan;
                ExpenseSumFeb = ExpenseSumFeb;
                ExpenseSumMar = ExpenseSumMar;
                ExpenseSumApr = ExpenseSumApr;
                ExpenseSumMay = ExpenseSumMay;
                ExpenseSumJun = ExpenseSumJun;
                ExpenseSumJul = ExpenseSumJul;
                ExpenseSumAug = ExpenseSumAug;
                ExpenseSumSep = ExpenseSumSep;
                ExpenseSumOct = ExpenseSumOct;
                ExpenseSumNov = ExpenseSumNov;
                ExpenseSumDec = ExpenseSumDec;
            }
        }
    }
    /// <summary>
    /// Switches the expense figures to a flat 20% of the matching income.
    /// </summary>
    public bool IsNorm
    {
        get { return _isNorm; }
        set
        {
            this.RaiseAndSetIfChanged(ref _isNorm, value);
            // Quarter expenses are editable only when neither mode is on.
            IsEnableExpKv = !value && !_isStandart;
            // Turning IsNorm off clears every expense field and the five components.
            if (!value)
                ClearExpenses();
            else
            {
                // The quarters are replayed first so each quarter expense becomes 20% of its
                // income. In IsStandart mode, each month replay below also recomputes its quarter,
                // whose setter sets the quarter expense to 20% again.
                IncomeSumKv1 = IncomeSumKv1;
                IncomeSumKv2 = IncomeSumKv2;
                IncomeSumKv3 = IncomeSumKv3;
                IncomeSumKv4 = IncomeSumKv4;
                
                IncomeSumJan = IncomeSumJan;
                IncomeSumFeb = IncomeSumFeb;
                IncomeSumMar = IncomeSumMar;
                IncomeSumApr = IncomeSumApr;
                IncomeSumMay = IncomeSumMay;
                IncomeSumJun = IncomeSumJun;
                IncomeSumJul = IncomeSumJul;
                IncomeSumAug = IncomeSumAug;
                IncomeSumSep = IncomeSumSep;
                IncomeSumOct = IncomeSumOct;
                IncomeSumNov = IncomeSumNov;
                IncomeSumDec = IncomeSumDec;

                // The component expenses do not apply under the 20% rule, so they are cleared;
                // each clear also resets the expense highlight.
                MaterialExpenses = null;
                LabourPayments = null;
                Amortization = null;
                MiscellaneousCost = null;
                Insurance = null;
            }
        }
    }

    /// <summary>
    /// Declaration-wide flag that also keeps YearKFHBegin consistent with it.
    /// </summary>
    public bool IsKFH
    {
        get { return _isKFH; }
        set
        {
            this.RaiseAndSetIfChanged(ref _isKFH, value);
            // Skipped while loading, so neither the flag nor the year is written back then.
            if (!_isInLoad)
            {
                _service.GetCurrentDeclarationClass().Business.IsKFH = value;
                // Turning KFH on with no year fills in 2010; turning it off clears the year, which
                // the YearKFHBegin setter stores in the declaration as 0.
                if (value && YearKFHBegin == null)
                    YearKFHBegin = 2010;
                else if (!value)
                    YearKFHBegin = null;
            }
        }
    }
    
    /// <summary>
    /// Declaration-wide; it decides whether validation checks the three OKTMO codes.
    /// </summary>
    public bool IsDifferentOKTMO
    {
        get { return _isDifferentOKTMO; }
        set
        {
            this.RaiseAndSetIfChanged(ref _isDifferentOKTMO, value);
            if (!_isInLoad)
                _service.GetCurrentDeclarationClass().Business.IsDifferentOKTMO = value;
        }
    }

    public IBrush ColorOKTMO1
    {
        get { return _colorOKTMO1; }
        set { this.RaiseAndSetIfChanged(ref _colorOKTMO1, value); }
    }
    public IBrush ColorOKTMO2
    {
        get { return _colorOKTMO2; }
        set { this.RaiseAndSetIfChanged(ref _colorOKTMO2, value); }
    }
    public IBrush ColorOKTMO3
    {
        get { return _colorOKTMO3; }
        set { this.RaiseAndSetIfChanged(ref _colorOKTMO3, value); }
    }

    /// <summary>
    /// A null year is stored as 0; a change outside loads also clears the KFH highlight.
    /// </summary>
    public ushort? YearKFHBegin
    {
        get { return _yearKFHBegin; }
        set
        {
            this.RaiseAndSetIfChanged(ref _yearKFHBegin, value);
            if (!_isInLoad)
            {
                _service.GetCurrentDeclarationClass().Business.YearKFHBegin = value ?? 0;
                ColorKFH = Brushes.White;
            }
        }
    }

    /// <summary>
    /// A code is written through as given, even when null; unlike the other declaration-wide
    /// setters, the highlight reset also runs during loads.
    /// </summary>
    public string? OKTMO1
    {
        get { return _OKTMO1;  }
        set
        {
            this.RaiseAndSetIfChanged(ref _OKTMO1, value);
            if (!_isInLoad)
                _service.GetCurrentDeclarationClass().Business.OKTMO1 = value;
            ColorOKTMO1 = Brushes.White;
        }
    }
    
    public string? OKTMO2
    {
        get { return _OKTMO2; }
        set
        {
            this.RaiseAndSetIfChanged(ref _OKTMO2, value);
            if (!_isInLoad)
                _service.GetCurrentDeclarationClass().Business.OKTMO2 = value;
            ColorOKTMO2 = Brushes.White;
        }
    }
    
    public string? OKTMO3
    {
        get { return _OKTMO3; }
        set
        {
            this.RaiseAndSetIfChanged(ref _OKTMO3, value);
            if (!_isInLoad)
                _service.GetCurrentDeclarationClass().Business.OKTMO3 = value;
            ColorOKTMO3 = Brushes.White;
        }
    }

    /// <summary>
    /// Enable flag for the quarter expense inputs; see the IsStandart and IsNorm setters for how it
    /// is computed.
    /// </summary>
    public bool IsEnableExpKv
    {
        get { return _isEnableExpKv; }
        set { this.RaiseAndSetIfChanged(ref _isEnableExpKv, value); }
    }
    /// <summary>
    /// January income. Entering a value ticks IsJan, but clearing it leaves IsJan as it is. Under
    /// IsNorm, the January expense follows at 20%.
    /// </summary>
    public decimal? IncomeSumJan
    {
        get { return _incomeSumJan; }
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSumJan, value);
            if (_incomeSumJan != null)
                IsJan = true;
            
            if (IsNorm)
            {
                if (value == null)
                    ExpenseSumJan = null;
                else
                    ExpenseSumJan = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }

            // Runs after the expense derivation, so under IsNorm the quarter expense ends at 20%
            // of the quarter income, not at the sum of monthly expenses; e.g. Jan and Feb of 0.025
            // give monthly expenses of 0.01 each (0.02) but 0.05 × 0.2 = 0.01.
            CalculateIncomeSumKv1();
        }
    }
    public decimal? IncomeSumFeb
    {
        get { return _incomeSumFeb; }
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSumFeb, value);
            if (_incomeSumFeb != null)
                IsFeb = true;
            
            if (IsNorm)
            {
                if (value == null)
                    ExpenseSumFeb = null;
                else
                    ExpenseSumFeb = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }

            CalculateIncomeSumKv1();
        }
    }
    public decimal? IncomeSumMar
    {
        get { return _incomeSumMar; }
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSumMar, value);
            if (_incomeSumMar != null)
                IsMar = true;
            
            if (IsNorm)
            {
                if (value == null)
                    ExpenseSumMar = null;
                else
                    ExpenseSumMar = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }

            CalculateIncomeSumKv1();
        }
    }
    public decimal? IncomeSumApr
    {
        get { return _incomeSumApr; }
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSumApr, value);
            if (_incomeSumApr != null)
                IsApr = true;
            
            if (IsNorm)
            {
                if (value == null)
                    ExpenseSumApr = null;
                else
                        ExpenseSumApr = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }

            // April to June feed the second quarter.
            CalculateIncomeSumKv2();
        }
    }
    public decimal? IncomeSumMay
    {
        get { return _incomeSumMay; }
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSumMay, value);
            if (_incomeSumMay != null)
                IsMay = true;
            
            if (IsNorm)
            {
                if (value == null)
                    ExpenseSumMay = null;
                else
                    ExpenseSumMay = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }
            
            CalculateIncomeSumKv2();
        }
    }
    public decimal? IncomeSumJun
    {
        get { return _incomeSumJun; }
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSumJun, value);
            if (_incomeSumJun != null)
                IsJun = true;
            
            if (IsNorm)
            {
                if (value == null)
                    ExpenseSumJun = null;
                else
                    ExpenseSumJun = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }

            CalculateIncomeSumKv2();
        }
    }
    public decimal? IncomeSumJul
    {
        get { return _incomeSumJul; }
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSumJul, value);
            if (_incomeSumJul != null)
                IsJul = true;
            
            if (IsNorm)
            {
                if (value == null)
                    ExpenseSumJul = null;
                else
                    ExpenseSumJul = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }

            // July to September feed the third quarter.
            CalculateIncomeSumKv3();
        }
    }
    public decimal? IncomeSumAug
    {
        get { return _incomeSumAug; }
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSumAug, value);
            if (_incomeSumAug != null)
                IsAug = true;
            
            if (IsNorm)
            {
                if (value == null)
                    ExpenseSumAug = null;
                else
                    ExpenseSumAug = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }

            CalculateIncomeSumKv3();
        }
    }
    public decimal? IncomeSumSep
    {
        get { return _incomeSumSep; }
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSumSep, value);
            if (_incomeSumSep != null)
                IsSep = true;
            
            if (IsNorm)
            {
                if (value == null)
                    ExpenseSumSep = null;
                else
                    ExpenseSumSep = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }

            CalculateIncomeSumKv3();
        }
    }
    public decimal? IncomeSumOct
    {
        get { return _incomeSumOct; }
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSumOct, value);
            if (_incomeSumOct != null)
                IsOct = true;
            
            if (IsNorm)
            {
                if (value == null)
                    ExpenseSumOct = null;
                else
                    ExpenseSumOct = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }

            // October to December feed the fourth quarter.
            CalculateIncomeSumKv4();
        }
    }
    public decimal? IncomeSumNov
    {
        get { return _incomeSumNov; }
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSumNov, value);
            if (_incomeSumNov != null)
                IsNov = true;
            
            if (IsNorm)
            {
                if (value == null)
                    ExpenseSumNov = null;
                else
                    ExpenseSumNov = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }

            CalculateIncomeSumKv4();
        }
    }
    public decimal? IncomeSumDec
    {
        get { return _incomeSumDec; }
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSumDec, value);
            if (_incomeSumDec != null)
                IsDec = true;
            
            if (IsNorm)
            {
                if (value == null)
                    ExpenseSumDec = null;
                else
                    ExpenseSumDec = Math.Round((decimal)(value * new decimal(0.2)), 2, MidpointRounding.AwayFromZero);
            }

            CalculateIncomeSumKv4();
        }
    }
    
    /// <summary>
    /// A non-null expense also ticks the month flag; in IsStandart mode, January to March expenses
    /// recompute ExpenseSumKv1.
    /// </summary>
    public decimal? ExpenseSumJan
    {
        get { return _expenseSumJan; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSumJan, value);
            if (_expenseSumJan != null)
                IsJan = true;

            CalculateExpenseSumKv1();
        }
    }
    public decimal? ExpenseSumFeb
    {
        get { return _expenseSumFeb; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSumFeb, value);
            if (_expenseSumFeb != null)
                IsFeb = true;
            
            CalculateExpenseSumKv1();
        }
    }
    public decimal? ExpenseSumMar
    {
        get { return _expenseSumMar; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSumMar, value);
            if (_expenseSumMar != null)
                IsMar = true;
            
            CalculateExpenseSumKv1();
        }
    }
    public decimal? ExpenseSumApr
    {
        get { return _expenseSumApr; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSumApr, value);
            if (_expenseSumApr != null)
                IsApr = true;
            
            // April to June expenses feed the second quarter, July to September the third, and
            // October to December the fourth.
            CalculateExpenseSumKv2();
        }
    }
    public decimal? ExpenseSumMay
    {
        get { return _expenseSumMay; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSumMay, value);
            if (_expenseSumMay != null)
                IsMay = true;
            
            CalculateExpenseSumKv2();
        }
    }
    public decimal? ExpenseSumJun
    {
        get { return _expenseSumJun; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSumJun, value);
            if (_expenseSumJun != null)
                IsJun = true;
            
            CalculateExpenseSumKv2();
        }
    }
    public decimal? ExpenseSumJul
    {
        get { return _expenseSumJul; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSumJul, value);
            if (_expenseSumJul != null)
                IsJul = true;
            
            CalculateExpenseSumKv3();
        }
    }
    public decimal? ExpenseSumAug
    {
        get { return _expenseSumAug; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSumAug, value);
            if (_expenseSumAug != null)
                IsAug = true;
            
            CalculateExpenseSumKv3();
        }
    }
    public decimal? ExpenseSumSep
    {
        get { return _expenseSumSep; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSumSep, value);
            if (_expenseSumSep != null)
                IsSep = true;
            
            CalculateExpenseSumKv3();
        }
    }
    public decimal? ExpenseSumOct
    {
        get { return _expenseSumOct; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSumOct, value);
            if (_expenseSumOct != null)
                IsOct = true;
            
            CalculateExpenseSumKv4();
        }
    }
    public decimal? ExpenseSumNov
    {
        get { return _expenseSumNov; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSumNov, value);
            if (_expenseSumNov != null)
                IsNov = true;
            
            CalculateExpenseSumKv4();
        }
    }
    public decimal? ExpenseSumDec
    {
        get { return _expenseSumDec; }
        set
        {
            this.RaiseAndSetIfChanged(ref _expenseSumDec, value);
            if (_expenseSumDec != null)
                IsDec = true;
            
            CalculateExpenseSumKv4();
        }
    }
    
    /// <summary>
    /// Month flags saved as StatusByMonth; a non-null income or expense sets the flag, and clearing
    /// a flag nulls both values for that month.
    /// </summary>
    private bool _isJan;
    private bool _isFeb;
    private bool _isMar;
    private bool _isApr;
    private bool _isMay;
    private bool _isJun;
    private bool _isJul;
    private bool _isAug;
    private bool _isSep;
    private bool _isOct;
    private bool _isNov;
    private bool _isDec;

    /// <summary>
    /// Clearing the flag nulls the month's expense and income; the null income does not set it
    /// again, so the month stays unticked. Setting it true changes nothing else.
    /// </summary>
    public bool IsJan
    {
        get { return _isJan; }
        set
        {
            this.RaiseAndSetIfChanged(ref _isJan, value);
            if (!value)
            {
                ExpenseSumJan = null;
                IncomeSumJan = null;
            }
        }
    }
    public bool IsFeb
    {
        get { return _isFeb; }
        set
        {
            this.RaiseAndSetIfChanged(ref _isFeb, value);
            if (!value)
            {
                ExpenseSumFeb = null;
                IncomeSumFeb = null;
            }
        }
    }
    public bool IsMar
    {
        get { return _isMar; }
        set
        {
            this.RaiseAndSetIfChanged(ref _isMar, value);
            if (!value)
            {
                ExpenseSumMar = null;
                IncomeSumMar = null;
            }
        }
    }
    public bool IsApr
    {
        get { return _isApr; }
        set
        {
            this.RaiseAndSetIfChanged(ref _isApr, value);
            if (!value)
            {
                ExpenseSumApr = null;
                IncomeSumApr = null;
            }
        }
    }
    public bool IsMay
    {
        get { return _isMay; }
        set
        {
            this.RaiseAndSetIfChanged(ref _isMay, value);
            if (!value)
            {
                ExpenseSumMay = null;
                IncomeSumMay = null;
            }
        }
    }
    public bool IsJun
    {
        get { return _isJun; }
        set
        {
            this.RaiseAndSetIfChanged(ref _isJun, value);
            if (!value)
            {
                ExpenseSumJun = null;
                IncomeSumJun = null;
            }
        }
    }
    public bool IsJul
    {
        get { return _isJul; }
        set
        {
            this.RaiseAndSetIfChanged(ref _isJul, value);
            if (!value)
            {
                ExpenseSumJul = null;
                IncomeSumJul = null;
            }
        }
    }
    public bool IsAug
    {
        get { return _isAug; }
        set
        {
            this.RaiseAndSetIfChanged(ref _isAug, value);
            if (!value)
            {
                ExpenseSumAug = null;
                IncomeSumAug = null;
            }
        }
    }
    public bool IsSep
    {
        get { return _isSep; }
        set
        {
            this.RaiseAndSetIfChanged(ref _isSep, value);
            if (!value)
            {
                ExpenseSumSep = null;
                IncomeSumSep = null;
            }
        }
    }
    public bool IsOct
    {
        get { return _isOct; }
        set
        {
            this.RaiseAndSetIfChanged(ref _isOct, value);
            if (!value)
            {
                ExpenseSumOct = null;
                IncomeSumOct = null;
            }
        }
    }
    public bool IsNov
    {
        get { return _isNov; }
        set
        {
            this.RaiseAndSetIfChanged(ref _isNov, value);
            if (!value)
            {
                ExpenseSumNov = null;
                IncomeSumNov = null;
            }
        }
    }
    public bool IsDec
    {
        get { return _isDec; }
        set
        {
            this.RaiseAndSetIfChanged(ref _isDec, value);
            if (!value)
            {
                ExpenseSumDec = null;
                IncomeSumDec = null;
            }
        }
    }
    
    /// <summary>
    /// Asks for an activity type and a label in a dialog and appends a record for them.
    /// </summary>
    private async void AddBusinessIncome()
    {
        var result = await new BusinessDialogWindow().ShowDialog<(ActivityTypeEnum, String?)>(
                _windowService.GetMainWindow()!);

        // A null label means the dialog returned no choice, and nothing is added.
        if (result.Item2 != null)
        {
            // The new record holds only its activity type; its label goes to the same index in the
            // parallel list.
            BusinessIncomes.Add(new BusinessIncome()
            {
                ActivityType = result.Item1
            });
            
            BusinessIncomesStringItems.Add(result.Item2);
            // Selecting the new last index first saves the on-screen values into the previously
            // selected record, then loads the blank new one; if the list was empty, index 0 is
            // already the new record, so the current fields are saved into it.
            BusinessIncomeSelectedIndex = BusinessIncomesStringItems.Count - 1;
            // Turns IsNorm off for the new entry, which clears every expense field through
            // ClearExpenses.
            IsNorm = false;
        }
    }
    
    /// <summary>
    /// Lets the user pick a new activity type and label for the selected record.
    /// </summary>
    public async void EditBusinessIncome()
    {
        if (BusinessIncomesStringItems.Count > 0)
        {
            var index = BusinessIncomeSelectedIndex;
            // The dialog opens preset to the record's current activity type.
            var result = await new BusinessDialogWindow(BusinessIncomes[index].ActivityType).ShowDialog<(ActivityTypeEnum, String?)>(
                _windowService.GetMainWindow()!);

            if (result.Item2 != null)
            {
                // The record is replaced by a fresh object that keeps only the new type; the
                // values still on screen reach it the next time SaveBusinessIncome runs for this
                // index, such as on a selection change or validation.
                BusinessIncomes[index] = new BusinessIncome()
                {
                    
                    ActivityType = result.Item1,
                };

                BusinessIncomesStringItems[index] = result.Item2;

                // These are the same five types that LoadBusinessIncome uses for IsNormVisible and
                // that ValidateBussinessFields counts when checking for mixed modes.
                IsNormVisible = result.Item1 == ActivityTypeEnum.Predp 
                                || result.Item1 == ActivityTypeEnum.Fermer
                                || result.Item1 == ActivityTypeEnum.NoFrac
                                || result.Item1 == ActivityTypeEnum.ValuteTrade
                                || result.Item1 == ActivityTypeEnum.Mining;
                // A type without the 20% option cannot keep IsNorm on; turning it off clears the
                // expenses.
                if (!IsNormVisible && IsNorm)
                    IsNorm = false;
            }
        }
    }
    
    /// <summary>
    /// Removes the selected record and its label and selects a neighbouring record.
    /// </summary>
    private void DeleteBusinessIncome()
    {
        if (BusinessIncomesStringItems.Count > 0 && BusinessIncomeSelectedIndex != -1)
        {
            // Keeps the selection setter below from saving the on-screen fields into whichever
            // record now sits at the old index.
            _isInDelete = true;
            var index = BusinessIncomeSelectedIndex;
            BusinessIncomesStringItems.Remove(BusinessIncomesStringItems[index]);
            BusinessIncomes.Remove(BusinessIncomes[index]);
            // Example: deleting index 2 of three records selects 1; deleting index 0 selects 0,
            // which now holds the former second record, or nothing if the list became empty.
            if (index > 0)
                BusinessIncomeSelectedIndex = index - 1;
            else
                BusinessIncomeSelectedIndex = 0;
            
            // With no records left, the selection setter had nothing to load, so every field is
            // cleared explicitly; ClearOther also writes its resets into the declaration because
            // _isInLoad is false.
            if (BusinessIncomes.Count == 0)
            {
                ClearExpenses();
                ClearOther();
                ClearIncomes();
            }
        }

        // Reset outside the if, so the flag is false after every call.
        _isInDelete = false;
    }
    
    /// <summary>
    /// Copies every per-record field from the view model into BusinessIncomes[index], storing null
    /// as 0; only an empty list is guarded, so the index must be in range.
    /// </summary>
    public void SaveBusinessIncome(int index)
    {
        if (BusinessIncomes.Count != 0)
        {
            BusinessIncomes[index].IsNorm = IsNorm;
            BusinessIncomes[index].IsStandart = IsStandart;
            
            // Slot 0 is January and slot 11 is December, matching LoadBusinessIncome.
            BusinessIncomes[index].IncomeByMonth[0] = IncomeSumJan ?? 0;
            BusinessIncomes[index].IncomeByMonth[1] = IncomeSumFeb ?? 0;
            BusinessIncomes[index].IncomeByMonth[2] = IncomeSumMar ?? 0;
            BusinessIncomes[index].IncomeByMonth[3] = IncomeSumApr ?? 0;
            BusinessIncomes[index].IncomeByMonth[4] = IncomeSumMay ?? 0;
            BusinessIncomes[index].IncomeByMonth[5] = IncomeSumJun ?? 0;
            BusinessIncomes[index].IncomeByMonth[6] = IncomeSumJul ?? 0;
            BusinessIncomes[index].IncomeByMonth[7] = IncomeSumAug ?? 0;
            BusinessIncomes[index].IncomeByMonth[8] = IncomeSumSep ?? 0;
            BusinessIncomes[index].IncomeByMonth[9] = IncomeSumOct ?? 0;
            BusinessIncomes[index].IncomeByMonth[10] = IncomeSumNov ?? 0;
            BusinessIncomes[index].IncomeByMonth[11] = IncomeSumDec ?? 0;
            BusinessIncomes[index].IncomeSumKv1 = IncomeSumKv1 ?? 0;
            BusinessIncomes[index].IncomeSumKv2 = IncomeSumKv2 ?? 0;
            BusinessIncomes[index].IncomeSumKv3 = IncomeSumKv3 ?? 0;
            BusinessIncomes[index].IncomeSumKv4 = IncomeSumKv4 ?? 0;
            
            BusinessIncomes[index].ExpenseByMonth[0] = ExpenseSumJan ?? 0;
            BusinessIncomes[index].ExpenseByMonth[1] = ExpenseSumFeb ?? 0;
            BusinessIncomes[index].ExpenseByMonth[2] = ExpenseSumMar ?? 0;
            BusinessIncomes[index].ExpenseByMonth[3] = ExpenseSumApr ?? 0;
            BusinessIncomes[index].ExpenseByMonth[4] = ExpenseSumMay ?? 0;
            BusinessIncomes[index].ExpenseByMonth[5] = ExpenseSumJun ?? 0;
            BusinessIncomes[index].ExpenseByMonth[6] = ExpenseSumJul ?? 0;
            BusinessIncomes[index].ExpenseByMonth[7] = ExpenseSumAug ?? 0;
            BusinessIncomes[index].ExpenseByMonth[8] = ExpenseSumSep ?? 0;
            BusinessIncomes[index].ExpenseByMonth[9] = ExpenseSumOct ?? 0;
            BusinessIncomes[index].ExpenseByMonth[10] = ExpenseSumNov ?? 0;
            BusinessIncomes[index].ExpenseByMonth[11] = ExpenseSumDec ?? 0;
            BusinessIncomes[index].ExpenseSumKv1 = ExpenseSumKv1 ?? 0;
            BusinessIncomes[index].ExpenseSumKv2 = ExpenseSumKv2 ?? 0;
            BusinessIncomes[index].ExpenseSumKv3 = ExpenseSumKv3 ?? 0;
            BusinessIncomes[index].ExpenseSumKv4 = ExpenseSumKv4 ?? 0;
            
            // Month flags are stored apart from the values, so a month can be ticked with both of
            // its values at 0.
            BusinessIncomes[index].StatusByMonth[0] = IsJan;
            BusinessIncomes[index].StatusByMonth[1] = IsFeb;
            BusinessIncomes[index].StatusByMonth[2] = IsMar;
            BusinessIncomes[index].StatusByMonth[3] = IsApr;
            BusinessIncomes[index].StatusByMonth[4] = IsMay;
            BusinessIncomes[index].StatusByMonth[5] = IsJun;
            BusinessIncomes[index].StatusByMonth[6] = IsJul;
            BusinessIncomes[index].StatusByMonth[7] = IsAug;
            BusinessIncomes[index].StatusByMonth[8] = IsSep;
            BusinessIncomes[index].StatusByMonth[9] = IsOct;
            BusinessIncomes[index].StatusByMonth[10] = IsNov;
            BusinessIncomes[index].StatusByMonth[11] = IsDec;
            
            BusinessIncomes[index].IncomeSum = IncomeSum ?? 0;
            BusinessIncomes[index].ExpenseSum = ExpenseSum ?? 0;
            BusinessIncomes[index].LabourPayments = LabourPayments ?? 0;
            BusinessIncomes[index].Amortization = Amortization ?? 0;
            BusinessIncomes[index].MaterialExpenses = MaterialExpenses ?? 0;
            BusinessIncomes[index].MiscellaneousCost = MiscellaneousCost ?? 0;
            // The view model's Insurance maps to the record's Insurance430.
            BusinessIncomes[index].Insurance430 = Insurance ?? 0;
        }
    }
    
    /// <summary>
    /// Shows BusinessIncomes[index] in the bindable properties; an empty list leaves every field as
    /// it is.
    /// </summary>
    public void LoadBusinessIncome(int index)
    {
        if (BusinessIncomes.Count != 0)
        {
            
            // The modes are set first so that every later assignment derives values under the
            // loaded record's modes; if IsNorm comes out false here, all expenses are cleared
            // before the stored ones arrive.
            IsNorm = BusinessIncomes[index].IsNorm;
            IsStandart = BusinessIncomes[index].IsStandart;
            
            // Only these five activity types show the 20% option.
            IsNormVisible = BusinessIncomes[index].ActivityType == ActivityTypeEnum.Predp 
                            || BusinessIncomes[index].ActivityType == ActivityTypeEnum.Fermer
                            || BusinessIncomes[index].ActivityType == ActivityTypeEnum.NoFrac
                            || BusinessIncomes[index].ActivityType == ActivityTypeEnum.ValuteTrade
                            || BusinessIncomes[index].ActivityType == ActivityTypeEnum.Mining;
            
            // Stored zeros load as null so empty fields stay empty; in IsStandart mode, each month
            // also recomputes its quarter, and under IsNorm its expense.
            IncomeSumJan = BusinessIncomes[index].IncomeByMonth[0] != 0
                ? BusinessIncomes[index].IncomeByMonth[0]
                : null;
            IncomeSumFeb = BusinessIncomes[index].IncomeByMonth[1] != 0
                ? BusinessIncomes[index].IncomeByMonth[1]
                : null;
            IncomeSumMar = BusinessIncomes[index].IncomeByMonth[2] != 0
                ? BusinessIncomes[index].IncomeByMonth[2]
                : null;
            IncomeSumApr = BusinessIncomes[index].IncomeByMonth[3] != 0
                ? BusinessIncomes[index].IncomeByMonth[3]
                : null;
            IncomeSumMay = BusinessIncomes[index].IncomeByMonth[4] != 0
                ? BusinessIncomes[index].IncomeByMonth[4]
                : null;
            IncomeSumJun = BusinessIncomes[index].IncomeByMonth[5] != 0
                ? BusinessIncomes[index].IncomeByMonth[5]
                : null;
            IncomeSumJul = BusinessIncomes[index].IncomeByMonth[6] != 0
                ? BusinessIncomes[index].IncomeByMonth[6]
                : null;
            IncomeSumAug = BusinessIncomes[index].IncomeByMonth[7] != 0
                ? BusinessIncomes[index].IncomeByMonth[7]
                : null;
            IncomeSumSep = BusinessIncomes[index].IncomeByMonth[8] != 0
                ? BusinessIncomes[index].IncomeByMonth[8]
                : null;
            IncomeSumOct = BusinessIncomes[index].IncomeByMonth[9] != 0
                ? BusinessIncomes[index].IncomeByMonth[9]
                : null;
            IncomeSumNov = BusinessIncomes[index].IncomeByMonth[10] != 0
                ? BusinessIncomes[index].IncomeByMonth[10]
                : null;
            IncomeSumDec = BusinessIncomes[index].IncomeByMonth[11] != 0
                ? BusinessIncomes[index].IncomeByMonth[11]
                : null;
            // The stored quarter values replace whatever the month replay computed, and each one
            // triggers the IncomeSum chain and, under IsNorm, the quarter expense chain.
            IncomeSumKv1 = BusinessIncomes[index].IncomeSumKv1 != 0
                ? BusinessIncomes[index].IncomeSumKv1
                : null;
            IncomeSumKv2 = BusinessIncomes[index].IncomeSumKv2 != 0
                ? BusinessIncomes[index].IncomeSumKv2
                : null;
            IncomeSumKv3 = BusinessIncomes[index].IncomeSumKv3 != 0
                ? BusinessIncomes[index].IncomeSumKv3
                : null;
            IncomeSumKv4 = BusinessIncomes[index].IncomeSumKv4 != 0
                ? BusinessIncomes[index].IncomeSumKv4
                : null;
            
            // Stored expenses overwrite the 20% figures derived above.
            ExpenseSumJan = BusinessIncomes[index].ExpenseByMonth[0] != 0
                ? BusinessIncomes[index].ExpenseByMonth[0]
                : null;
            ExpenseSumFeb = BusinessIncomes[index].ExpenseByMonth[1] != 0
                ? BusinessIncomes[index].ExpenseByMonth[1]
                : null;
            ExpenseSumMar = BusinessIncomes[index].ExpenseByMonth[2] != 0
                ? BusinessIncomes[index].ExpenseByMonth[2]
                : null;
            ExpenseSumApr = BusinessIncomes[index].ExpenseByMonth[3] != 0
                ? BusinessIncomes[index].ExpenseByMonth[3]
                : null;
            ExpenseSumMay = BusinessIncomes[index].ExpenseByMonth[4] != 0
                ? BusinessIncomes[index].ExpenseByMonth[4]
                : null;
            ExpenseSumJun = BusinessIncomes[index].ExpenseByMonth[5] != 0
                ? BusinessIncomes[index].ExpenseByMonth[5]
                : null;
            ExpenseSumJul = BusinessIncomes[index].ExpenseByMonth[6] != 0
                ? BusinessIncomes[index].ExpenseByMonth[6]
                : null;
            ExpenseSumAug = BusinessIncomes[index].ExpenseByMonth[7] != 0
                ? BusinessIncomes[index].ExpenseByMonth[7]
                : null;
            ExpenseSumSep = BusinessIncomes[index].ExpenseByMonth[8] != 0
                ? BusinessIncomes[index].ExpenseByMonth[8]
                : null;
            ExpenseSumOct = BusinessIncomes[index].ExpenseByMonth[9] != 0
                ? BusinessIncomes[index].ExpenseByMonth[9]
                : null;
            ExpenseSumNov = BusinessIncomes[index].ExpenseByMonth[10] != 0
                ? BusinessIncomes[index].ExpenseByMonth[10]
                : null;
            ExpenseSumDec = BusinessIncomes[index].ExpenseByMonth[11] != 0
                ? BusinessIncomes[index].ExpenseByMonth[11]
                : null;
            ExpenseSumKv1 = BusinessIncomes[index].ExpenseSumKv1 != 0
                ? BusinessIncomes[index].ExpenseSumKv1
                : null;
            ExpenseSumKv2 = BusinessIncomes[index].ExpenseSumKv2 != 0
                ? BusinessIncomes[index].ExpenseSumKv2
                : null;
            ExpenseSumKv3 = BusinessIncomes[index].ExpenseSumKv3 != 0
                ? BusinessIncomes[index].ExpenseSumKv3
                : null;
            ExpenseSumKv4 = BusinessIncomes[index].ExpenseSumKv4 != 0
                ? BusinessIncomes[index].ExpenseSumKv4
                : null;
            
            // Flags come after the values: a stored false clears that month's income and expense
            // even if values were just loaded, while any non-null value had already set the flag
            // to true.
            IsJan = BusinessIncomes[index].StatusByMonth[0];
            IsFeb = BusinessIncomes[index].StatusByMonth[1];
            IsMar = BusinessIncomes[index].StatusByMonth[2];
            IsApr = BusinessIncomes[index].StatusByMonth[3];
            IsMay = BusinessIncomes[index].StatusByMonth[4];
            IsJun = BusinessIncomes[index].StatusByMonth[5];
            IsJul = BusinessIncomes[index].StatusByMonth[6];
            IsAug = BusinessIncomes[index].StatusByMonth[7];
            IsSep = BusinessIncomes[index].StatusByMonth[8];
            IsOct = BusinessIncomes[index].StatusByMonth[9];
            IsNov = BusinessIncomes[index].StatusByMonth[10];
            IsDec = BusinessIncomes[index].StatusByMonth[11];

            // Totals load last so the stored figures win over those the chains computed;
            // ExpenseSum comes after IncomeSum because under IsNorm the IncomeSum setter
            // overwrites it.
            IncomeSum = BusinessIncomes[index].IncomeSum != 0 
                ? BusinessIncomes[index].IncomeSum 
                : null;
            ExpenseSum = BusinessIncomes[index].ExpenseSum != 0
                ? BusinessIncomes[index].ExpenseSum 
                : null;
            MaterialExpenses = BusinessIncomes[index].MaterialExpenses != 0
                ? BusinessIncomes[index].MaterialExpenses 
                : null;
            LabourPayments = BusinessIncomes[index].LabourPayments != 0 
                ? BusinessIncomes[index].LabourPayments 
                : null;
            Amortization = BusinessIncomes[index].Amortization != 0
                ? BusinessIncomes[index].Amortization 
                : null;
            MiscellaneousCost = BusinessIncomes[index].MiscellaneousCost != 0 
                ? BusinessIncomes[index].MiscellaneousCost 
                : null;
            Insurance = BusinessIncomes[index].Insurance430 != 0 
                ? BusinessIncomes[index].Insurance430 
                : null;
        }
    }

    /// <summary>
    /// Nulls all 24 monthly values but leaves the quarter sums and the month flags as they are.
    /// </summary>
    public void ClearByMounth()
    {
        // _blok stops the quarter recalculation each month setter would trigger; under IsNorm, the
        // income setters still null the matching expense.
        _blok = true;
        
        ExpenseSumJan = null;
        ExpenseSumFeb = null;
        ExpenseSumMar = null;
        ExpenseSumApr = null;
        ExpenseSumMay = null;
        ExpenseSumJun = null;
        ExpenseSumJul = null;
        ExpenseSumAug = null;
        ExpenseSumSep = null;
        ExpenseSumOct = null;
        ExpenseSumNov = null;
        ExpenseSumDec = null;
        
        IncomeSumJan = null;
        IncomeSumFeb = null;
        IncomeSumMar = null;
        IncomeSumApr = null;
        IncomeSumMay = null;
        IncomeSumJun = null;
        IncomeSumJul = null;
        IncomeSumAug = null;
        IncomeSumSep = null;
        IncomeSumOct = null;
        IncomeSumNov = null;
        IncomeSumDec = null;
        
        _blok = false;
    }
    /// <summary>
    /// Clears every expense field, then replays the incomes so that, under IsNorm, the 20% expenses
    /// are derived again.
    /// </summary>
    public void ClearExpenses()
    {
        ExpenseSum = null;
        // Each quarter setter recomputes ExpenseSum with nulls as 0, so without IsNorm ExpenseSum
        // ends as 0 rather than null.
        ExpenseSumKv1 = null;
        ExpenseSumKv2 = null;
        ExpenseSumKv3 = null;
        ExpenseSumKv4 = null;
        ExpenseSumJan = null;
        ExpenseSumFeb = null;
        ExpenseSumMar = null;
        ExpenseSumApr = null;
        ExpenseSumMay = null;
        ExpenseSumJun = null;
        ExpenseSumJul = null;
        ExpenseSumAug = null;
        ExpenseSumSep = null;
        ExpenseSumOct = null;
        ExpenseSumNov = null;
        ExpenseSumDec = null;
        MaterialExpenses = null;
        LabourPayments = null;
        Amortization = null;
        MiscellaneousCost = null;
        Insurance = null;
        
        // IncomeSum is replayed before the quarters, so under IsNorm the last write to ExpenseSum
        // comes from the quarters' CalculateIncomeSum chain, which again yields 20% of the total.
        IncomeSum = IncomeSum;
        IncomeSumKv1 = IncomeSumKv1;
        IncomeSumKv2 = IncomeSumKv2;
        IncomeSumKv3 = IncomeSumKv3;
        IncomeSumKv4 = IncomeSumKv4;
        
        IncomeSumJan = IncomeSumJan;
        IncomeSumFeb = IncomeSumFeb;
        IncomeSumMar = IncomeSumMar;
        IncomeSumApr = IncomeSumApr;
        IncomeSumMay = IncomeSumMay;
        IncomeSumJun = IncomeSumJun;
        IncomeSumJul = IncomeSumJul;
        IncomeSumAug = IncomeSumAug;
        IncomeSumSep = IncomeSumSep;
        IncomeSumOct = IncomeSumOct;
        IncomeSumNov = IncomeSumNov;
        IncomeSumDec = IncomeSumDec;
    }
    /// <summary>
    /// Resets the declaration-wide fields; unless _isInLoad is set, each setter also writes the
    /// reset value into the current declaration. IsKFH itself is not touched.
    /// </summary>
    public void ClearOther()
    {
        AdjustedIncomeSum = null;
        PatentPaymentSum = null;
        ActualPayments = null;
        AdjustedTaxSum = null;
        TradeTaxSum = null;
        YearKFHBegin = null;
        IsDifferentOKTMO = false;
        // The codes become empty strings, not null, and their highlights return to white.
        OKTMO1 = string.Empty;
        OKTMO2 = string.Empty;
        OKTMO3 = string.Empty;
    }
    /// <summary>
    /// Returns all per-record fields and modes to a blank state once the last record is deleted.
    /// </summary>
    public void ClearIncomes()
    {
        IncomeSumJan = null;
        IncomeSumFeb = null;
        IncomeSumMar = null;
        IncomeSumApr = null;
        IncomeSumMay = null;
        IncomeSumJun = null;
        IncomeSumJul = null;
        IncomeSumAug = null;
        IncomeSumSep = null;
        IncomeSumOct = null;
        IncomeSumNov = null;
        IncomeSumDec = null;
        
        // Clearing each flag also nulls that month's expense.
        IsJan = false;
        IsFeb = false;
        IsMar = false;
        IsApr = false;
        IsMay = false;
        IsJun = false;
        IsJul = false;
        IsAug = false;
        IsSep = false;
        IsOct = false;
        IsNov = false;
        IsDec = false;
        
        // Each quarter null recomputes IncomeSum, which therefore ends as 0.
        IncomeSumKv1 = null;
        IncomeSumKv2 = null;
        IncomeSumKv3 = null;
        IncomeSumKv4 = null;
        
        // IsStandart off runs ClearByMounth again and IsNorm off runs ClearExpenses, so neither
        // mode survives into the empty state.
        IsStandart = false;
        IsNorm = false;

        IsNormVisible = false;
    }
    /// <summary>
    /// Replaces the tab's content with the given declaration's business data and loads its first
    /// record.
    /// </summary>
    public void LoadToView(DeclarationClass declaration)
    {
        // Runs while _isInLoad is still false; it touches only per-record fields, none of which
        // are written to the declaration.
        ClearExpenses();
        // Raised only around ClearOther so that its resets are not written into the current
        // declaration.
        _isInLoad = true;
        ClearOther();
        _isInLoad = false;
        
        // Empties the collection bound so far, which is the list taken in the constructor or by
        // the previous LoadToView, before the new list replaces it.
        BusinessIncomes.Clear();
        BusinessIncomesStringItems.Clear();
        // Set through the field so the setter neither saves the current fields into the old list
        // nor loads from it.
        _businessIncomeSelectedIndex = 0;
        
        BusinessIncomes = declaration.Business.BusinessIncomeList;
        // These assignments run with _isInLoad false, so each setter also writes its value into
        // the service's current declaration.
        IsDifferentOKTMO = declaration.Business.IsDifferentOKTMO;
        AdjustedIncomeSum = declaration.Business.AdjustedIncomeSum;
        PatentPaymentSum = declaration.Business.PatentPaymentSum;
        ActualPayments = declaration.Business.ActualPayments;
        AdjustedTaxSum = declaration.Business.AdjustedTaxSum;
        TradeTaxSum = declaration.Business.TradeTaxSum;
        OKTMO1 = declaration.Business.OKTMO1;
        OKTMO2 = declaration.Business.OKTMO2;
        OKTMO3 = declaration.Business.OKTMO3;
        // YearKFHBegin is set before IsKFH so the IsKFH setter sees the loaded year: it fills in
        // 2010 only when KFH is on and the year is null, and clears the year when KFH is off.
        YearKFHBegin = declaration.Business.YearKFHBegin;
        IsKFH = declaration.Business.IsKFH;
        
        // Rebuilds the labels from the activity types so both lists line up again.
        AddToListStringItems(BusinessIncomes);
        // The index field was changed without notification above, so the view is told here.
        this.RaisePropertyChanged(nameof(BusinessIncomeSelectedIndex));
        // Loads record 0 directly, without a save; with an empty list this does nothing.
        LoadBusinessIncome(0);
        EnableControls = BusinessIncomes.Count > 0;
    }
        
    /// <summary>
    /// Appends one label per record, in list order, chosen by the record's activity type.
    /// </summary>
    private void AddToListStringItems(ObservableCollection<BusinessIncome> businessIncomes)
    {
        // Declared outside the loop, so a type with no matching case reuses the label of the
        // previous item.
        var currentView = string.Empty;
        
        foreach (var item in businessIncomes)
        {
            
            switch (item.ActivityType)
            {
                case ActivityTypeEnum.Predp:
                    currentView = "Предпринимательская деятельность";
                    break;
                case ActivityTypeEnum.Notarius:
                    currentView = "Нотариальная деятельность";
                    break;
                
                case ActivityTypeEnum.Advokat:
                    currentView = "Адвокатская деятельность";
                    break;
                
                case ActivityTypeEnum.Arbitr:
                    currentView = "Деятельность арбитражного управляющего";
                    break;
                
                case ActivityTypeEnum.Fermer:
                    currentView = "Деятельность главы КФХ";
                    break;
                
                case ActivityTypeEnum.Valuer:
                    currentView = "Деятельность оценщика";
                    break;
                
                case ActivityTypeEnum.PatentAgent:
                    currentView = "Деятельность патентного поверенного";
                    break;
                
                case ActivityTypeEnum.Mediator:
                    currentView = "Деятельность медиатора";
                    break;
                
                case ActivityTypeEnum.Other:
                    currentView = "Иная деятельность";
                    break;
                
                case ActivityTypeEnum.Mining:
                    currentView = "Деятельность по майнингу цифровой валюты";
                    break;
                
                case ActivityTypeEnum.ValuteTrade:
                    currentView = "Деятельность по приобретению/продаже цифровой валюты";
                    break;                
                
                case ActivityTypeEnum.NoFrac:
                    currentView = "Предпринимательская деятельность при отказе от дробления бизнеса";
                    break;       
            }
            
            BusinessIncomesStringItems.Add(currentView);
        }
    }
    
    /// <summary>
    /// Sums January to March with nulls counted as 0, only in IsStandart mode and outside
    /// ClearByMounth; e.g. 100, null and 50.5 give 150.5, and three nulls give 0, not null.
    /// </summary>
    private void CalculateIncomeSumKv1()
    {
        if(!_blok && IsStandart)
            IncomeSumKv1 = (IncomeSumJan ?? 0) + (IncomeSumFeb ?? 0) + (IncomeSumMar ?? 0);
    }
    private void CalculateIncomeSumKv2()
    {
        if(!_blok && IsStandart)
            IncomeSumKv2 = (IncomeSumApr ?? 0) + (IncomeSumMay ?? 0) + (IncomeSumJun ?? 0);
    }
    private void CalculateIncomeSumKv3()
    {
        if(!_blok && IsStandart)
            IncomeSumKv3 = (IncomeSumJul ?? 0) + (IncomeSumAug ?? 0) + (IncomeSumSep ?? 0);
    }
    private void CalculateIncomeSumKv4()
    {
        if (!_blok && IsStandart)
            IncomeSumKv4 = (IncomeSumOct ?? 0) + (IncomeSumNov ?? 0) + (IncomeSumDec ?? 0);
    }
    
    /// <summary>
    /// Same rule for expenses: January to March, summed only in IsStandart mode and outside
    /// ClearByMounth.
    /// </summary>
    private void CalculateExpenseSumKv1()
    {
        if (!_blok && IsStandart)
            ExpenseSumKv1 = (ExpenseSumJan ?? 0) + (ExpenseSumFeb ?? 0) + (ExpenseSumMar ?? 0);
    }
    private void CalculateExpenseSumKv2()
    {
        if (!_blok && IsStandart)
            ExpenseSumKv2 = (ExpenseSumApr ?? 0) + (ExpenseSumMay ?? 0) + (ExpenseSumJun ?? 0);
    }
    private void CalculateExpenseSumKv3()
    {
        if (!_blok && IsStandart)
            ExpenseSumKv3 = (ExpenseSumJul ?? 0) + (ExpenseSumAug ?? 0) + (ExpenseSumSep ?? 0);
    }
    private void CalculateExpenseSumKv4()
    {
        if (!_blok && IsStandart)
            ExpenseSumKv4 = (ExpenseSumOct ?? 0) + (ExpenseSumNov ?? 0) + (ExpenseSumDec ?? 0);
    }

    /// <summary>
    /// Has no mode or _blok check: the quarters are summed with nulls as 0, e.g. 100 + null + 200 +
    /// 50 = 350.
    /// </summary>
    private void CalculateIncomeSum()
    {
        IncomeSum = (IncomeSumKv1 ?? 0) + (IncomeSumKv2 ?? 0) + (IncomeSumKv3 ?? 0) + (IncomeSumKv4 ?? 0);
    }
    /// <summary>
    /// Same rule for expenses; the ExpenseSum setter then clears the expense highlight.
    /// </summary>
    private void CalculateExpenseSum()
    {
        ExpenseSum = (ExpenseSumKv1 ?? 0) + (ExpenseSumKv2 ?? 0) + (ExpenseSumKv3 ?? 0) + (ExpenseSumKv4 ?? 0);
    }

    /// <summary>
    /// Validates the business data when a selection change arrives; when a problem is found and the
    /// user does not skip it, selects the business tab again and marks the event handled.
    /// </summary>
    public async Task<bool> ValidateAndHandle(object sender, SelectionChangedEventArgs e)
    {
        // Saves the on-screen record first so validation sees the current values.
        SaveBusinessIncome(BusinessIncomeSelectedIndex);
        string validationMessage = ValidateBussinessFields(_service.GetCurrentDeclarationClass());
        if (!string.IsNullOrEmpty(validationMessage))
        {
            var dialog = new ValidateDialogWindow
            {
                ValidationMessage = validationMessage
            };
            
            // Waits for the dialog to close before reading IsSkipped.
            await dialog.ShowDialog(_windowService.GetMainWindow());
        
            if (!dialog.IsSkipped)
            {
                // The tab is found by its control name, which must match the main window's layout.
                _windowService.GetMainWindow()!.GetControl<TabItem>("TabItem_Enterprices").IsSelected = true;
                // Highlights are chosen by searching the message text, so they depend on the exact
                // wording in ValidateBussinessFields; the mixed-mode message matches no keyword
                // and highlights nothing.
                if (validationMessage.Contains("ОКТМО"))
                {
                    // Each code is highlighted when it is null or its length is neither 8 nor 11,
                    // the same rule validation applies.
                    if (_OKTMO1 == null || (_OKTMO1.Length != 8 && _OKTMO1.Length != 11))
                        ColorOKTMO1 = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    if (_OKTMO2 == null || (_OKTMO2.Length != 8 && _OKTMO2.Length != 11))
                        ColorOKTMO2 = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    if (_OKTMO3 == null || (_OKTMO3.Length != 8 && _OKTMO3.Length != 11))
                        ColorOKTMO3 = new SolidColorBrush(Color.Parse("#ffcbc8"));
                }
                // This keyword appears only in the expense-total message.
                if (validationMessage.Contains("материальных"))
                    ColorExpenseSum = new SolidColorBrush(Color.Parse("#ffcbc8"));
                if (validationMessage.Contains("КФХ"))
                    ColorKFH = new SolidColorBrush(Color.Parse("#ffcbc8"));
            
                // Handled is set and true returned only when a problem exists and the user did not
                // skip it.
                e.Handled = true;
                return true;
            }
        }

        // Reached when the data is valid or the user skipped the message.
        return false;
    }
    
    /// <summary>
    /// Returns the first failed check's message, or an empty string when all checks pass; the
    /// checks run only if the declaration's content set includes Business.
    /// </summary>
    public string ValidateBussinessFields(DeclarationClass decl)
    {
        if ((decl.ContentSet & ContentTypeEnum.Business) == ContentTypeEnum.Business)
        {
            bool hasNonNormIncome = false;
            bool hasNormIncome = false;
            // Iterates over BusinessIncomeList up to the count in BusinessQuantity, read from the
            // declaration.
            for (int i = 0; i < decl.Business.BusinessQuantity; i++)
            {
                // Example: ExpenseSum 1000 with material 600 and labour 500 gives 1100 > 1000 and
                // fails; an equal sum passes.
                if (decl.Business.BusinessIncomeList[i].ExpenseSum < 
                    decl.Business.BusinessIncomeList[i].MiscellaneousCost + 
                    decl.Business.BusinessIncomeList[i].Amortization + 
                    decl.Business.BusinessIncomeList[i].LabourPayments + 
                    decl.Business.BusinessIncomeList[i].MaterialExpenses + 
                    decl.Business.BusinessIncomeList[i].Insurance430)
                {
                    // Selecting the failing record saves the on-screen fields into the previously
                    // selected record and loads record i, so the user lands on it.
                    BusinessIncomeSelectedIndex = i;
                    return "Общие расходы меньше суммы расходов материальных, на оплату труда, прочих и амортизационных отчислений";
                }
                    
                // Only these five types are classified; records of any other type count toward
                // neither flag.
                if (decl.Business.BusinessIncomeList[i].ActivityType == ActivityTypeEnum.Predp 
                    || decl.Business.BusinessIncomeList[i].ActivityType == ActivityTypeEnum.Fermer
                    || decl.Business.BusinessIncomeList[i].ActivityType == ActivityTypeEnum.Mining
                    || decl.Business.BusinessIncomeList[i].ActivityType == ActivityTypeEnum.ValuteTrade
                    || decl.Business.BusinessIncomeList[i].ActivityType == ActivityTypeEnum.NoFrac) 
                {
                    if (decl.Business.BusinessIncomeList[i].IsNorm)
                        hasNormIncome = true;
                    else
                        hasNonNormIncome = true;
                }
            }

            // Records of the five types must either all use IsNorm or all not; one of each fails.
            // The & on two bools gives the same result as && here.
            if (hasNonNormIncome & hasNormIncome)
                return "Нельзя одновременно пользоваться и подтвержденными расходами и нормативом 20%";

            // Because && binds tighter than ||, each of the three codes must be 8 or 11 characters
            // long, and a single wrong code fails the check.
            if (decl.Business.IsDifferentOKTMO)
            {
                if (decl.Business.OKTMO1.Length != 8 && decl.Business.OKTMO1.Length != 11 
                    || decl.Business.OKTMO2.Length != 8 && decl.Business.OKTMO2.Length != 11 
                    || decl.Business.OKTMO3.Length != 8 && decl.Business.OKTMO3.Length != 11)
                    return "Код ОКТМО должен содержать 8 или 11 числовых символов (если выбрано, что код ОКТМО менялся, то нужно заполнить код ОКТМО на каждый квартал)";
            }
            // Reads the view model's IsKFH and YearKFHBegin rather than decl, so the check
            // reflects what the tab currently shows.
            if (IsKFH)
            {
                if (YearKFHBegin == null)
                    return "Укажите год образования КФХ, либо снимите соответствующую галочку";
            }
        }

        // An empty result means valid; ValidateAndHandle tests it with string.IsNullOrEmpty.
        return "";
    }
}
