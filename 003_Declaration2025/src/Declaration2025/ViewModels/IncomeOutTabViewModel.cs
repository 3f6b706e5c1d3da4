/*
 * Backs the foreign-income tab. It edits one CurrencyIncome at a time from the list that the
 * service returns for the current declaration. LoadIncome copies the selected entry into bindable
 * fields, and SaveIncome writes them back whenever the selection moves or an item is added,
 * edited, copied or validated. Property setters form recalculation chains: foreign sums, rates and
 * unit counts produce rouble amounts, rouble income feeds the deduction sum, and the chosen codes
 * decide which inputs are enabled. Rates can be read from an XML file by income date and hold
 * date, and dialogs pick the currency, income code and deduction. The _isInEdit and _isInDelete
 * flags and the main window's IsLoaded stop the selection setter from saving stale fields over the
 * wrong entry.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using Declaration2025.Services;
using Declaration2025.Utilities;
using Declaration2025.ViewModels.DialogViewModels;
using Declaration2025.Views.Dialogs;
using Declaration2025.input_classes;
using InputClasses;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Declaration2025.ViewModels;

/// <summary>
/// Derives from ReactiveObject, so each RaiseAndSetIfChanged notifies the bindings. Setters that
/// assign other properties run their whole cascade inside a single assignment.
/// </summary>
public class IncomeOutTabViewModel : ReactiveObject
{
    /// <summary>
    /// Owner window for every modal dialog opened here, and the place where ValidateAndHandle looks
    /// up the income tab by name.
    /// </summary>
    private readonly Window _mainWindow;
    /// <summary>
    /// Only its IsLoaded flag is read here; while it is true, SelectedIndex does not save the
    /// fields back into the list.
    /// </summary>
    private readonly MainWindowViewModel _mainWindowViewModel;
    private readonly IService _service;
    /// <summary>
    /// Passed on to the add and edit dialog view models, and called before a validation message is
    /// shown.
    /// </summary>
    private readonly IWindowService _windowService;

    /// <summary>
    /// Every command wraps a private method with ReactiveCommand.Create and has no can-execute
    /// condition.
    /// </summary>
    public IncomeOutTabViewModel(IService service, MainWindowViewModel mainWindowViewModel, Window window, IWindowService WindowService)
    {
        _windowService = WindowService;
        _service = service;
        _mainWindow = window;
        _mainWindowViewModel = mainWindowViewModel;
        _currencyIncomes = new ObservableCollection<CurrencyIncome>();
        // Binds to the list the service returns for the current declaration; the empty collection
        // created on the line above is replaced at once.
        CurrencyIncomes = _service.GetCurrentDeclarationClass().CurrencyIncomeList;
        OpenAddItemWindowCommand = ReactiveCommand.Create(OpenAddItemWindow);
        EditItemCommand = ReactiveCommand.Create(EditItem);
        DeleteItemCommand = ReactiveCommand.Create(DeleteItem);
        OpenDialogCommand = ReactiveCommand.Create(SelectIncomeCode);
        OpenDeductionDialogCommand = ReactiveCommand.Create(SelectDeduction);
        OpenCountryCodesDialogCommand = ReactiveCommand.Create(SelectCountryCode);
        CopyItemCommand = ReactiveCommand.Create(CopyItem);
        // Copies the income date into the hold date. The HoldDate setter then clamps it to its own
        // range and, with auto rates on, reloads both rates.
        CopyDateCommand = ReactiveCommand.Create(() => HoldDate = IncomeGetDate);
        // Text fields start as empty strings rather than null, so bindings and string comparisons
        // have a value before the first entry is loaded.
        _currencyCode = string.Empty;
        _numberKIK = string.Empty;
        _selectedCode = string.Empty;
        _selectedDeduction = string.Empty;
        _currencyName = string.Empty;
    }

    /// <summary>
    /// Clamp bounds. The hold date may lie between mindhold and maxdhold, the income date only
    /// between mindinc and maxdinc. Each upper bound includes the last second of its final day.
    /// </summary>
    private DateTime maxdhold = new DateTime(2026, 12, 31, 23, 59, 59);
    private DateTime mindhold = new DateTime(2024, 1, 1);
    private DateTime maxdinc = new DateTime(2025, 12, 31, 23, 59, 59);
    private DateTime mindinc = new DateTime(2025, 1, 1);

    /// <summary>
    /// Both dates start at the lower income bound, so they fall inside both ranges before any entry
    /// is loaded.
    /// </summary>
    private DateTime _incomeGetDate = new DateTime(2025, 1, 1);
    private DateTime _holdDate = new DateTime(2025, 1, 1);
    /// <summary>
    /// White is the neutral background. ValidateAndHandle swaps in a highlight brush for the
    /// failing field, and the matching setters put white back as soon as the user edits that value.
    /// </summary>
    private IBrush _colorSumForeign = Brushes.White;
    private IBrush _colorNumberKIK = Brushes.White;
    private IBrush _colorCurrencyRate = Brushes.White;

    // Свойства для работы с привязкой к UI
    public IBrush ColorNumberKIK
    {
        get =>  _colorNumberKIK;
        set => this.RaiseAndSetIfChanged(ref _colorNumberKIK, value);
    }
    public IBrush ColorSumForeign
    {
        get => _colorSumForeign;
        set => this.RaiseAndSetIfChanged(ref _colorSumForeign, value);
    }
    public IBrush ColorCurrencyRate
    {
        get => _colorCurrencyRate;
        set => this.RaiseAndSetIfChanged(ref _colorCurrencyRate, value);
    }

    private ObservableCollection<CurrencyIncome> _currencyIncomes;

    public ObservableCollection<CurrencyIncome> CurrencyIncomes
    {
        get => _currencyIncomes;
        set => this.RaiseAndSetIfChanged(ref _currencyIncomes, value);
    }

    // Признак резидента РФ в отношении иностранной организации, соответствующий все условиям, предусмотренным пунктом 1, подпунктом 2 пункта 1 или подпунктом 3 пункта 1.1 статьи 311.1 Налогового кодекса Российской Федерации
    private bool _rfOrgRules;
    /// <summary>
    /// SaveIncome stores this flag and FinReport as one KIKIncomeTypeEnum value, and LoadIncome
    /// turns that value back into the two flags.
    /// </summary>
    public bool RFOrgRules
    {
        get => _rfOrgRules;
        set => this.RaiseAndSetIfChanged(ref _rfOrgRules, value);
    }
    // Ставка налога на прибыль организаций, подлежащего уплате в РФ(процент)
    private decimal? _authStav;
    public decimal? AuthStav
    {
        get => _authStav;
        set => this.RaiseAndSetIfChanged(ref _authStav, value);
    }
    // Признак резидента РФ в отношении иностранной организации, соответствующий условиям, предусмотренным абзацами 4 и 5 пункта 3 статьи 284 Налогового кодекса Российской Федерации
    private bool _finReport;
    public bool FinReport
    {
        get => _finReport;
        set => this.RaiseAndSetIfChanged(ref _finReport, value);
    }
    // Сумма налога, уплаченного в Российской Федерации (для КИК или 1012)
    private decimal? _taxKIK;
    public decimal? TaxKIK
    {
        get => _taxKIK;
        set => this.RaiseAndSetIfChanged(ref _taxKIK, value);
    }

    // Регистрационный номер КИК в стране регистрации (для КИК или 1012)
    private string _numberKIK;
    public string NumberKIK
    {
        get => _numberKIK;
        set
        {
            this.RaiseAndSetIfChanged(ref _numberKIK, value);
            // Any edit of the number removes the highlight that validation set for a bad KIK
            // number.
            ColorNumberKIK = Brushes.White;
        }
    }

    // Сумма налога, уплаченного за пределами РФ, в рублях
    private decimal? _currentTaxRU;
    public decimal? CurrentTaxRU
    {
        get => _currentTaxRU;
        set { this.RaiseAndSetIfChanged(ref _currentTaxRU, value); }
    }

    // Ставка налога (для кодов 4800)
    private ushort? _taxRate;
    public ushort? TaxRate
    {
        get => _taxRate;
        set => this.RaiseAndSetIfChanged(ref _taxRate, value);
    }

    // Ставка налога?
    private bool _isTaxRate;
    /// <summary>
    /// True only for income code 4800; LoadIncome and SelectIncomeCode set it to show the tax-rate
    /// input.
    /// </summary>
    public bool IsTaxRate
    {
        get => _isTaxRate;
        set => this.RaiseAndSetIfChanged(ref _isTaxRate, value);
    }

    // Сумма налога, уплаченного за пределами РФ (выборка) - обновленное значение (5)
    private decimal? _currentTaxForeign;
    public decimal? CurrentTaxForeign
    {
        get => _currentTaxForeign;
        set
        {
            this.RaiseAndSetIfChanged(ref _currentTaxForeign, value);
            // A missing or zero foreign tax leaves the rouble tax blank (null) rather than zero.
            if (value == null || value == 0) { CurrentTaxRU = null; }

            else if(CurrencyExchangeHoldDate != null && CurrencyExchangeHoldDate != 0 && CurrencyUnitsHoldDate != null && CurrencyUnitsHoldDate != 0)
            { 
                // Rouble tax = foreign tax / units * hold-date rate, rounded to two places with
                // halves away from zero. For example, 250 at 100 units and a rate of 12.3456 gives
                // 2.5 * 12.3456 = 30.864, stored as 30.86.
                CurrentTaxRU = Math.Round(value / CurrencyUnitsHoldDate * CurrencyExchangeHoldDate ?? 0, 2, MidpointRounding.AwayFromZero);
            }
            else { CurrentTaxRU = null; }
        }
    }

    // Вычет  сумма (для 599)
    private decimal? _deductionSum;
    public decimal? DeductionSum
    {
        get => _deductionSum;
        set => this.RaiseAndSetIfChanged(ref _deductionSum, value);
    }

    // сумма дохода в рублях (в иностранной валюте добавили)
    private decimal? _currentSumRU;
    public decimal? CurrentSumRU
    {
        get => _currentSumRU;
        set
        {
            this.RaiseAndSetIfChanged(ref _currentSumRU, value);

            // For _free codes the whole rouble income is the deduction, so the deduction follows
            // every change of the rouble sum.
            if (_free) 
            { 
                DeductionSum = value;
            }

            // When a deduction rate percentage is set, the deduction is recalculated from the
            // rouble sum and overrides the _free copy above if both apply. For example, 50000 at a
            // rate of 13 gives 50000 * 13 * 0.01 = 6500.00; an empty or zero sum clears the
            // deduction.
            if(AuthStav != null) 
            { 
                if(value == null || value == 0) 
                { 
                    DeductionSum = null; 
                }
                else
                { 
                    DeductionSum = Math.Round((decimal)value * ((decimal)AuthStav) * (decimal)0.01, 2, MidpointRounding.AwayFromZero);
                }
            }
        }
    }

    // Сумма дохода в валюте
    private decimal? _currentSumForeign;
    public decimal? CurrentSumForeign
    {
        get => _currentSumForeign;
        set
        {
            this.RaiseAndSetIfChanged(ref _currentSumForeign, value);

            // An empty or zero foreign sum sets the rouble sum to 0, not null. Through
            // CurrentSumRU this also clears a rate-based deduction.
            if(value == null || value == 0) 
            { 
                CurrentSumRU = 0;
            }
            else if (CurrencyExchange != null && CurrencyExchange != 0 && CurrencyUnits != null && CurrencyUnits != 0)
            {
                // Rouble income = foreign sum / units * rate, rounded to two places with halves
                // away from zero. For example, 1000 at 100 units and a rate of 12.3456 gives 10 *
                // 12.3456 = 123.456, stored as 123.46.
                CurrentSumRU = Math.Round((decimal)value / (decimal)CurrencyUnits * (decimal)CurrencyExchange, 2, MidpointRounding.AwayFromZero);
            }
            else 
            { 
                CurrentSumRU = 0;
            }

            // Editing the amount removes the validation highlight from the foreign-sum field.
            ColorSumForeign = Brushes.White;
        }
    }

    // Курс валюты за 1 календарный день - обновленное значение (10)
    private decimal? _currencyExchange;
    public decimal? CurrencyExchange
    {
        get => _currencyExchange;
        set
        {
            this.RaiseAndSetIfChanged(ref _currencyExchange, value);

            // A rate change recomputes the rouble income from the current foreign sum with the
            // same formula as CurrentSumForeign. Without a foreign sum or a usable rate and unit
            // count, the result is 0.
            if(value == null || value == 0 || CurrentSumForeign == null)
            { 
                CurrentSumRU = 0;
            }
            else if (CurrencyExchange != null && CurrencyExchange != 0 && CurrencyUnits != null && CurrencyUnits != 0)
            {
                CurrentSumRU = Math.Round((decimal)CurrentSumForeign / (decimal)CurrencyUnits * (decimal)CurrencyExchange, 2, MidpointRounding.AwayFromZero);
            }
            else
            {
                CurrentSumRU = 0;
            }

            // Rate and units share one highlight brush, so editing either of them clears it.
            ColorCurrencyRate = Brushes.White;
        }
    }

    // Количество единиц иностранной валюты - обновленное значение 10 (обновленное значение)
    private int? _currencyUnits;
    public int? CurrencyUnits
    {
        get => _currencyUnits;
        set
        {
            this.RaiseAndSetIfChanged(ref _currencyUnits, value);
            // Same recomputation as the rate setter, triggered here by a change in the unit count.
            if (value == null || value == 0 || CurrentSumForeign == null)
            {
                CurrentSumRU = 0;
            }
            else if (CurrencyExchange != null && CurrencyExchange != 0 && CurrencyUnits != null && CurrencyUnits != 0)
            {
                CurrentSumRU = Math.Round((decimal)CurrentSumForeign / (decimal)CurrencyUnits * (decimal)CurrencyExchange, 2, MidpointRounding.AwayFromZero);
            }
            else
            {
                CurrentSumRU = 0;
            }
            ColorCurrencyRate = Brushes.White;
        }
    }

    // Курс валюты за 1 календарный день - обновленное значение (6)
    private decimal? _currencyExchangeHoldDate;
    public decimal? CurrencyExchangeHoldDate
    {
        get => _currencyExchangeHoldDate;
        set
        {
            // The hold-date rate and units convert the tax, not the income. An empty value or a
            // missing foreign tax blanks the rouble tax and ends the setter early.
            this.RaiseAndSetIfChanged(ref _currencyExchangeHoldDate, value);
            ColorCurrencyRate = Brushes.White;

            if (value == null || value == 0 || CurrentTaxForeign == null)
            { 
                CurrentTaxRU = null; return;
            }

            if (CurrencyExchangeHoldDate != null && CurrencyExchangeHoldDate != 0 && CurrencyUnitsHoldDate != null && CurrencyUnitsHoldDate != 0)
            {
                CurrentTaxRU = Math.Round((decimal)CurrentTaxForeign / (decimal)CurrencyUnitsHoldDate * (decimal)CurrencyExchangeHoldDate, 2, MidpointRounding.AwayFromZero);
            }
            else { CurrentTaxRU = null; }
        }
    }

    // Количество единиц иностранной валюты - обновленное значение 6 (обновленное значение)
    private int? _currencyUnitsHoldDate;
    public int? CurrencyUnitsHoldDate
    {
        get => _currencyUnitsHoldDate;
        set
        {
            this.RaiseAndSetIfChanged(ref _currencyUnitsHoldDate, value);
            ColorCurrencyRate = Brushes.White;

            // Mirrors the hold-date rate setter, with the unit count as the changed input.
            if (value == null || value == 0 || CurrentTaxForeign == null)
            {
                CurrentTaxRU = null; return;
            }
            
            if(CurrencyExchangeHoldDate != null && CurrencyExchangeHoldDate != 0 && CurrencyUnitsHoldDate != null &&  CurrencyUnitsHoldDate != 0) 
            { 
                CurrentTaxRU = Math.Round((decimal)CurrentTaxForeign / (decimal)CurrencyUnitsHoldDate * (decimal)CurrencyExchangeHoldDate, 2, MidpointRounding.AwayFromZero);
            }
            else { CurrentTaxRU = null; }
        }
    }

    // Код валюты
    private string _currencyCode;
    public string CurrencyCode
    {
        get => _currencyCode;
        set => this.RaiseAndSetIfChanged(ref _currencyCode, value);
    }

    // Название валюты
    private string _currencyName;
    public string CurrencyName
    {
        get => _currencyName;
        set => this.RaiseAndSetIfChanged(ref _currencyName, value);
    }

    public DateTime IncomeGetDate
    {
        get => _incomeGetDate;
        set
        {
            // Out-of-range dates are clamped, not rejected: a date after maxdinc becomes maxdinc,
            // and one before mindinc becomes mindinc.
            value = value > maxdinc ? maxdinc : value;
            value = value < mindinc ? mindinc : value;
            this.RaiseAndSetIfChanged(ref _incomeGetDate, value);
            // Assigning true again re-runs the CheckAutoRate setter, which reloads both rates for
            // the new date. With auto rates off, nothing is fetched.
            if (CheckAutoRate) { CheckAutoRate = true; }
        }
    }

    public DateTime HoldDate
    {
        get => _holdDate;
        set
        {
            // Same clamping as IncomeGetDate, but with the wider hold-date range.
            value = value > maxdhold ? maxdhold : value;
            value = value < mindhold ? mindhold : value;
            this.RaiseAndSetIfChanged(ref _holdDate, value);
            if (CheckAutoRate) { CheckAutoRate = true; }
        }
    }

    /// <summary>
    /// True means rates come from the XML file. SaveIncome stores the opposite in IsAutoExchange,
    /// and LoadIncome reads it back inverted.
    /// </summary>
    private bool _checkAutoRate;
    public bool CheckAutoRate
    {
        get => _checkAutoRate;
        set
        {
            // The setter runs the lookup whatever value is assigned and stores the flag only at
            // the end, so reads of CheckAutoRate inside the try still see the old value.
            try
            {
                var loader = new XmlDataLoader();
                // The loader returns the unit count and the rate as one whitespace-separated
                // string for the given date and currency code. The rate is parsed with the ru-RU
                // culture, so its decimal separator is a comma.
                var rate = loader.LoadRateAndQuantityIncomeFromXML(AppDomain.CurrentDomain.BaseDirectory + "xml/CurrencyRates.xml", IncomeGetDate.Date, CurrencyCode);
                
                CurrencyUnits = Convert.ToInt32(rate.Split()[0]);
                CurrencyExchange = Convert.ToDecimal(rate.Split()[1],
                System.Globalization.CultureInfo.GetCultureInfo("ru-RU"));
                // Assigning the same value re-runs the setter, so the rouble income is recomputed
                // with the fresh units and rate.
                CurrentSumForeign = CurrentSumForeign;

                // A second lookup, for the hold date, feeds the conversion of the foreign tax.
                rate = loader.LoadRateAndQuantityIncomeFromXML(AppDomain.CurrentDomain.BaseDirectory + "xml/CurrencyRates.xml", HoldDate.Date, CurrencyCode);

                CurrencyUnitsHoldDate = Convert.ToInt32(rate.Split()[0]);
                CurrencyExchangeHoldDate = Convert.ToDecimal(rate.Split()[1],
                System.Globalization.CultureInfo.GetCultureInfo("ru-RU"));
                // Re-runs the tax setter so the rouble tax uses the hold-date units and rate just
                // loaded.
                CurrentTaxForeign = CurrentTaxForeign;

                // With auto rates on, the manual rate inputs are disabled. Assigning false enables
                // them, and AutoRateControlIsEnabled then runs ClearRate, which empties the rates
                // just loaded.
                AutoRateControlIsEnabled = !value;
            }
            catch
            {
                // Any exception from the lookup or the parsing turns auto rates off and zeroes
                // both foreign amounts. Their setters then set the rouble income to 0 and blank
                // the rouble tax.
                value = false;
                CurrentSumForeign = 0;
                CurrentTaxForeign = 0;
            }

            this.RaiseAndSetIfChanged(ref _checkAutoRate, value);
        }
    }
    
    // выбранный индекс
    private int _selectedIndex;
    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            // An index of -1, meaning no selection, is treated as the first entry.
            int newval = value==-1 ? 0 : value;
            // This check uses the old index, so the entry being left is saved before the new one
            // is loaded. This is where edits in the bound fields reach the list.
            if (SelectedIndex < CurrencyIncomes.Count && CurrencyIncomes.Count>0)
            {
                // Saving is skipped in three cases: during delete, because the old index now
                // points at the next entry; while the main window is loading; and during edit,
                // because the entry was just replaced from the dialog.
                if (!_isInDelete && !_mainWindowViewModel.IsLoaded && !_isInEdit) { SaveIncome(CurrencyIncomes[SelectedIndex]); }
                // An entry with code 1003 disables the controls, which runs ClearAll before
                // LoadIncome refills the fields.
                EnableControls = !(CurrencyIncomes[newval].IncomeCod == "1003");
                LoadIncome(CurrencyIncomes[newval]);
            }
            // newval is stored rather than value, so the property never reads as -1.
            this.RaiseAndSetIfChanged(ref _selectedIndex, newval);
        }
    }

    // Включить или выключить список элементов
    private bool _enableControls;
    public bool EnableControls
    {
        get => _enableControls;
        set
        {
            this.RaiseAndSetIfChanged(ref _enableControls, value);

            // Disabling wipes every field through ClearAll, so nothing from the previous entry
            // stays visible.
            if(!value)
            {
                ClearAll();
            }
        }
    }

    private bool _autoRateControlIsEnabled;
    public bool AutoRateControlIsEnabled
    { 
        get => _autoRateControlIsEnabled;
        set 
        {
            this.RaiseAndSetIfChanged(ref _autoRateControlIsEnabled, value);
            // Enabling manual rate input clears all four rate fields, and their setters then
            // recompute the rouble sums.
            if (value) 
            { 
                ClearRate();
            }
        }
    }

    // Включить контроллы для полей
    private bool _enableDeduction;
    /// <summary>
    /// LoadIncome sets this from IncomeConst.HasDeductCodes and SelectIncomeCode from the dialog's
    /// HasDeduct flag; _free codes turn it off on both paths.
    /// </summary>
    public bool EnableDeduction
    {
        get => _enableDeduction;
        set => this.RaiseAndSetIfChanged(ref _enableDeduction, value);
    }
    private bool _enableControlIncomeSum;
    public bool EnableControlIncomeSum
    {
        get => _enableControlIncomeSum;
        set => this.RaiseAndSetIfChanged(ref _enableControlIncomeSum, value);
    }
    private bool _enableControlNumberKIK;
    public bool EnableControlNumberKIK
    {
        get => _enableControlNumberKIK;
        set => this.RaiseAndSetIfChanged(ref _enableControlNumberKIK, value);
    }
    private bool _enableControlTaxKIK;
    public bool EnableControlTaxKIK
    {
        get => _enableControlTaxKIK;
        set => this.RaiseAndSetIfChanged(ref _enableControlTaxKIK, value);
    }
    private bool _enableRB;
    public bool EnableRB
    {
        get => _enableRB;
        set => this.RaiseAndSetIfChanged(ref _enableRB, value);
    }
    private bool _enableControlDeductSum;
    public bool EnableControlDeductSum
    {
        get => _enableControlDeductSum;
        set => this.RaiseAndSetIfChanged(ref _enableControlDeductSum, value);
    }

    // Вычет код
    private bool _free;
    /// <summary>
    /// _free is true for income codes whose deduction is the whole rouble income. _maxSum and
    /// _codeDeduct are static, so the last deduction loaded or chosen in any instance of this class
    /// is shared by all of them.
    /// </summary>
    public static decimal? _maxSum;
    public static string _codeDeduct;
    private string _selectedDeduction;
    public string SelectedDeduction
    {
        get => _selectedDeduction;
        set => this.RaiseAndSetIfChanged(ref _selectedDeduction, value);
    }

    // Вид дохода
    private string _selectedCode;
    public string SelectedCode
    {
        get => _selectedCode;
        set
        { 
            this.RaiseAndSetIfChanged(ref _selectedCode, value);
            // Income codes map onto the KIK layout. Code 1000 enables every KIK input; 1001, 1002,
            // 1012 and 1014 keep only the registration number editable; any other code clears and
            // disables the KIK fields.
            switch (value)
            {
                case "1000":
                    SetKIK(1);
                    break;
                case "1001":
                case "1002":
                case "1012":
                case "1014":
                    SetKIK(2);
                    break;
                default:
                    SetKIK(0);
                    break;
            }
        }
    }

    // Команды
    public ICommand OpenAddItemWindowCommand { get; }
    public ICommand EditItemCommand { get; }
    public ICommand DeleteItemCommand { get; }
    public ICommand OpenDialogCommand { get; }
    public ICommand OpenDeductionDialogCommand { get; }
    public ICommand OpenCountryCodesDialogCommand { get; }
    public ICommand CopyItemCommand { get; }
    public ICommand CopyDateCommand { get; }

    /// <summary>
    /// Takes a selection-change event. Returns true, after marking the event handled, when the user
    /// chooses to fix an entry. Returns false when all entries pass, every message is skipped, the
    /// list is empty or an exception occurs.
    /// </summary>
    public async Task<bool> ValidateAndHandle(object? sender, SelectionChangedEventArgs? e)
    {
        try
        {
            // These flags record whether an earlier entry had code 1003, 1000 or 1012. They are
            // set only after entry i is validated, so each entry is checked against the entries
            // before it.
            bool _fixKIKBefore = false;
            bool _KIKBefore = false;
            bool _divKIKBefore = false;

            if (CurrencyIncomes.Count > 0)
            {
                // Сохраняем данные текущего дохода
                SaveIncome(CurrencyIncomes[SelectedIndex]);

                for (int i = 0; i < CurrencyIncomes.Count; i++)
                {
                    string validationMessage = WindowValidations.ValidateIncomeFields(CurrencyIncomes[i], _fixKIKBefore, _KIKBefore, _divKIKBefore, EnableDeduction);

                    if (CurrencyIncomes[i].IncomeCod == "1003")
                    {
                        _fixKIKBefore = true;
                    }

                    if (CurrencyIncomes[i].IncomeCod == "1000")
                    {
                        _KIKBefore = true;
                    }

                    if (CurrencyIncomes[i].IncomeCod == "1012")
                    {
                        _divKIKBefore = true;
                    }

                    if (validationMessage != null)
                    {
                        _windowService.GetIncomeOutTab();
                        // The message comes from WindowValidations and is shown modally over the
                        // main window.
                        var dialog = new ValidateDialogWindow { ValidationMessage = validationMessage };
                        await dialog.ShowDialog(_mainWindow);

                        // A skipped message moves on to the next entry. Otherwise the tab and the
                        // failing entry are selected, and the message text decides the remedy.
                        if (!dialog.IsSkipped)
                        {
                            _mainWindow.GetControl<TabItem>("TabItem_IncomeOut").IsSelected = true;
                            SelectedIndex = i;

                            // The remedy is chosen by matching fragments of the Russian validation
                            // texts. These fragments must keep matching the texts
                            // WindowValidations returns, or no highlight or picker follows.
                            if (validationMessage.Contains("код валюты"))
                            {
                                SelectCountryCode();
                            }
                            else if (validationMessage.Contains("Некорректно заведен курс валюты"))
                            {
                                ColorCurrencyRate = new SolidColorBrush(Color.Parse("#ffcbc8"));
                            }
                            else if (validationMessage.Contains("код дохода"))
                            {
                                SelectIncomeCode();
                            }
                            else if (validationMessage.Contains("Сумма в иностранной валюте должна быть больше нуля."))
                            {
                                ColorSumForeign = new SolidColorBrush(Color.Parse("#ffcbc8"));
                            }
                            else if (validationMessage.Contains("омер КИК"))
                            {
                                ColorNumberKIK = new SolidColorBrush(Color.Parse("#ffcbc8"));
                            }
                            // Marking the event handled and returning true stops at the first
                            // entry the user chose to fix.
                            e.Handled = true;
                            return true;
                        }
                    }
                }
                return false;
            }
            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Copies one entry into the bound fields. The order of the assignments matters, because many
    /// setters recalculate or clear other fields.
    /// </summary>
    public void LoadIncome(CurrencyIncome income)
    {
        // KIK values loaded here can be reset further down, when assigning SelectedCode runs
        // SetKIK for a code other than 1000.
        NumberKIK = income.KIKNum;

        // Zero amounts are shown as empty fields throughout; SaveIncome turns empty fields back
        // into zero.
        TaxKIK = income.TaxKIKHoldRF == decimal.Zero ? null : income.TaxKIKHoldRF;

        switch (income.KIKIncomeType)
        {
            case KIKIncomeTypeEnum.NotUse:    // Для КИК не выбран способ уменьшения налоговой базы
                RFOrgRules = false;
                FinReport = false;
                break;
            case KIKIncomeTypeEnum.FinReport: // Для КИК уменьшена налоговая база на сумму убытка финансового результата
                RFOrgRules = false;
                FinReport = true;
                break;
            case KIKIncomeTypeEnum.RFOrgRules:// Для КИК уменьшена налоговая база на сумму отрицательного финансового результата
                FinReport = false;
                RFOrgRules = true;
                break;
        }

        // Dates and currency are set before CheckAutoRate, because its setter looks up rates by
        // these values.
        IncomeGetDate = income.IncomeGetDate;
        HoldDate = income.HoldDate;
        CurrencyCode = income.CurrencyCode;
        CurrencyName = income.CurrencyName;

        // This assignment runs the rate lookup, and the stored units and rates below then
        // overwrite whatever it loaded.
        CheckAutoRate = !income.IsAutoExchange;
        CurrencyUnits = income.CurrencyUnits == 0 ? null : income.CurrencyUnits;
        CurrencyUnitsHoldDate = income.CurrencyUnitsHoldDate == 0 ? null : income.CurrencyUnitsHoldDate;
        CurrencyExchange = income.CurrencyExchange == decimal.Zero ? null : income.CurrencyExchange;
        CurrencyExchangeHoldDate = income.CurrencyExchangeHoldDate == decimal.Zero ? null : income.CurrencyExchangeHoldDate;

        // Выбранный код дохода
        SelectedCode = income.IncomeCod;
        // Setting the foreign sum recomputes the rouble income, but the stored rouble sum two
        // lines down replaces that result.
        CurrentSumForeign = income.IncomeSum == decimal.Zero ? null : income.IncomeSum;  // Сумма дохода в валюте
        TaxRate = income.TaxRate == 0 ? null : income.TaxRate;
        CurrentSumRU = income.IncomeRoubleSum == decimal.Zero ? null : income.IncomeRoubleSum;

        // Вычет
        SelectedDeduction = income.SubtractCod;
        // For these four codes the whole rouble sum is the deduction.
        _free = SelectedCode == "2790" || SelectedCode == "2799" || SelectedCode == "2650" || SelectedCode == "2651";
        
        if(SelectedDeduction != string.Empty && SelectedCode != string.Empty)
        {
            // Deduction details come from a per-income-code resource whose name is built from
            // SelectedCode.
            DeductionXML deduction = XmlDataLoader.GetOneDeduct("Declaration2025.Res.V" + SelectedCode + ".xml", SelectedDeduction);
       
            _codeDeduct = deduction.Code;
            SelectedDeduction = deduction.Code; // загружаем код по ресурсу если есть например ставка 3, есть вычет по материальной выгоде 501, а по мат выгоде авторизация по ставке 3
            _maxSum = deduction.MaxSum;

            EnableControlDeductSum = deduction.Enabled && deduction.Visible;
            EnableDeduction = income.IncomeCod != null && income.IncomeCod != string.Empty && IncomeConst.HasDeductCodes.Contains(income.IncomeCod) && !_free;


            AuthStav = null;

            // The rate percentage is kept only when the resource gives one that parses and the
            // rouble income is positive.
            if (!string.IsNullOrWhiteSpace(deduction.Stav) && CurrentSumRU != null && CurrentSumRU > 0 && decimal.TryParse(deduction.Stav, out decimal authStav))
            {
                AuthStav = authStav;
            }
        }
        else
        {
            EnableControlDeductSum = false;
            AuthStav = null;
            _maxSum = null;
            EnableDeduction = income.IncomeCod != null && income.IncomeCod != string.Empty && IncomeConst.HasDeductCodes.Contains(income.IncomeCod) && !_free;
        }

        // Loaded after AuthStav and _free are settled, so the stored deduction sum wins over
        // anything the setters above computed.
        DeductionSum = income.SubtractSum == decimal.Zero ? null : income.SubtractSum;

        // Same pattern as for income: the foreign tax recomputes the rouble tax, and the stored
        // rouble tax then replaces it.
        CurrentTaxForeign = income.TaxCurrencySum == decimal.Zero ? null : income.TaxCurrencySum;
        CurrentTaxRU = income.TaxRoubleSum == decimal.Zero ? null : income.TaxRoubleSum;

        // An empty or one-character code, or code 1003, keeps the income sum locked; only code
        // 4800 shows the tax-rate input.
        EnableControlIncomeSum = SelectedCode.Length > 1 && SelectedCode != "1003";
        IsTaxRate = income.IncomeCod == "4800";
    }

    /// <summary>
    /// Writes the bound fields into the given entry, turning empty numbers into 0 and dropping the
    /// time part of both dates. The caller must pass the entry whose values are shown, or that
    /// entry gets another entry's data.
    /// </summary>
    public void SaveIncome(CurrencyIncome income)
    {        
        income.IsAutoExchange = !CheckAutoRate;
        income.IncomeGetDate = IncomeGetDate.Date;
        income.HoldDate = HoldDate.Date;
        income.CurrencyCode = CurrencyCode;
        income.CurrencyName = CurrencyName;
        income.CurrencyUnits = CurrencyUnits ?? 0;
        income.CurrencyUnitsHoldDate = CurrencyUnitsHoldDate ?? 0;
        income.CurrencyExchange = CurrencyExchange ?? 0;
        income.CurrencyExchangeHoldDate = CurrencyExchangeHoldDate ?? 0;
        income.IncomeCod = SelectedCode;
        income.IncomeSum = CurrentSumForeign ?? 0;
        income.TaxRate = TaxRate ?? 0;
        income.IncomeRoubleSum = CurrentSumRU ?? 0;
        income.SubtractCod = SelectedDeduction;
        income.SubtractSum = DeductionSum ?? 0;
        income.TaxCurrencySum = CurrentTaxForeign ?? 0;
        income.TaxRoubleSum = CurrentTaxRU ?? 0;
        income.KIKNum = NumberKIK;
        income.TaxKIKHoldRF = TaxKIK ?? 0;


        // RFOrgRules takes precedence when both options are set.
        if (RFOrgRules)
        {
            income.KIKIncomeType = KIKIncomeTypeEnum.RFOrgRules;    // Для КИК уменьшена налоговая база на сумму отрицательного финансового результата
        }
        else if(FinReport)
        {
            income.KIKIncomeType = KIKIncomeTypeEnum.FinReport;     // Для КИК уменьшена налоговая база на сумму убытка финансового результата
        }
        else
        {
            income.KIKIncomeType = KIKIncomeTypeEnum.NotUse;        // Не выбран способ уменьшения налоговой базы
        }
    }
    
    // Вызов запросов из других окон

    private async void SelectDeduction()
    {
        // Lists the deductions for the current income code. Choosing one resets the deduction sum
        // and rate before the new rules are applied.
        try
        {
            XmlDataLoader loader = new XmlDataLoader();
            DeductionDialogWindow dialog = new DeductionDialogWindow();
            dialog.DataContext = new DeductionViewModel(loader, "Declaration2025.Res.V" + SelectedCode + ".xml", dialog);

            DeductionXML deduction = await dialog.ShowDialog<DeductionXML?>(_mainWindow);

            if (deduction != null)
            {
                DeductionSum = null;
                SelectedDeduction = deduction.Code;
                _codeDeduct = deduction.Code;
                AuthStav = null;

                _maxSum = deduction.MaxSum;

                EnableControlDeductSum = deduction.Enabled && deduction.Visible;
                // A deduction marked Equivalent with a non-zero cap takes the rouble income up to
                // that cap. For example, 150000 of income with a 100000 cap gives 100000, and
                // 80000 of income gives 80000.
                bool isNotAuthOffsetAvailable = deduction.Equivalent && (_maxSum != null) && (_maxSum != 0) && (CurrentSumRU != null && CurrentSumRU > 0);

                if (isNotAuthOffsetAvailable)
                {
                    DeductionSum = CurrentSumRU > _maxSum ? _maxSum : CurrentSumRU;
                    return;
                }

                // Otherwise a parsable rate percentage makes the deduction a share of the rouble
                // income. Storing AuthStav afterwards makes later changes to the rouble sum
                // recompute it.
                if (!string.IsNullOrWhiteSpace(deduction.Stav) && CurrentSumRU != null && CurrentSumRU > 0 && decimal.TryParse(deduction.Stav, out decimal authStav))
                {
                    DeductionSum = Math.Round((decimal)CurrentSumRU * authStav * (decimal)0.01, 2, MidpointRounding.AwayFromZero);
                    AuthStav = authStav;
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception from loading or showing the dialog is reported in the validation
            // dialog rather than escaping this async void method.
            var dialog = new ValidateDialogWindow { ValidationMessage = ($"Произошла ошибка: {ex.Message}") };
            await dialog.ShowDialog(_mainWindow);
        }
    }
    private async void SelectCountryCode()
    {
        XmlDataLoader loader = new XmlDataLoader();
        CountryCodesDialogWindow dialog = new CountryCodesDialogWindow();
        // Currencies are offered from the same rate file that CheckAutoRate reads.
        dialog.DataContext = new CountryCodesDialogViewModel(loader, AppDomain.CurrentDomain.BaseDirectory + "xml/CurrencyRates.xml", dialog);

        string? comboBoxItemStr = await dialog.ShowDialog<string?>(_mainWindow);

        if (comboBoxItemStr != null)
        {
            // The picked text is split at its first space: the first token is the code and the
            // rest is the name, so "ABC Some name" gives code ABC and name "Some name". Turning
            // auto rates on then loads both rates for that currency.
            CurrencyCode = comboBoxItemStr.Split()[0];
            CurrencyName = comboBoxItemStr.Substring(comboBoxItemStr.IndexOf(' ') + 1);
            CheckAutoRate = true;
        }
    }
    private async void SelectIncomeCode()
    {
        XmlDataLoader loader = new XmlDataLoader();

        IncomeCodesWindow dialog2 = new IncomeCodesWindow();
        // Income codes come from an embedded resource. Choosing one re-runs SetKIK through
        // SelectedCode and resets the foreign sum and the rate percentage.
        dialog2.DataContext = new IncomeCodesViewModel(loader, "Declaration2025.Res.Incomes.xml", dialog2);

        IncomeXML income = await dialog2.ShowDialog<IncomeXML?>(_mainWindow);

        if (income != null)
        {
            SelectedCode = income.Code;
            CurrentSumForeign = null;
            AuthStav = null;
            EnableDeduction = income.HasDeduct ? true : false;
            EnableControlIncomeSum = income.Code.Length > 1;
            IsTaxRate = income.Code == "4800";

            // Codes marked Free get deduction 599 and a disabled deduction picker; the rouble
            // income then becomes the deduction sum through CurrentSumRU.
            if (income.Free)
            {
                SelectedDeduction = "599";
                _free = true;
                EnableDeduction = false;
            }
            else
            {
                SelectedDeduction = "";
                _free = false;
            }
        }
        else
        {
            // Cancelling the dialog also clears the deduction code.
            SelectedDeduction = "";
        }
    }
    private async void OpenAddItemWindow()
    {
        var LoadProjectDialog = new AddEditIncomeOutTabView();

        // The add dialog is told whether an entry with code 1003 already exists.
        var hasFixedRate = CurrencyIncomes.Any(x => x.IncomeCod == "1003");

        LoadProjectDialog.DataContext = new AddEditIncomeOutTabViewModel(LoadProjectDialog, hasFixedRate, _windowService);

        CurrencyIncome newItem = await LoadProjectDialog.ShowDialog<CurrencyIncome>(_mainWindow);

        // The shown fields are saved into the selected entry before the list grows.
        if (newItem != null && CurrencyIncomes.Count > 0)
        {
            SaveIncome(CurrencyIncomes[SelectedIndex]);
        }

        if (newItem != null)
        {
            CurrencyIncomes.Add(newItem);
            // This reloads the still-selected entry, so the save that SelectedIndex performs next
            // writes back the same values before moving to the new item.
            LoadIncome(CurrencyIncomes[SelectedIndex]);
            SelectedIndex = CurrencyIncomes.Count - 1;
            
        }
        // Runs whether or not the dialog returned an item, so the manual rate controls end up
        // disabled either way.
        AutoRateControlIsEnabled = false;
    }
    /// <summary>
    /// Set while the edited entry is replaced, so that SelectedIndex does not save the old fields
    /// over the replacement.
    /// </summary>
    private bool _isInEdit;
    private async void EditItem()
    {
        if (CurrencyIncomes.Count > 0)
        {
            SaveIncome(CurrencyIncomes[SelectedIndex]);

            var editDialog = new AddEditIncomeOutTabView();

            // The index is captured before the dialog is awaited and used for every later access
            // to the entry.
            int index = SelectedIndex;

            // Only other entries count here, so the edited entry's own code 1003 is not reported
            // to the dialog.
            var hasFixedRate = CurrencyIncomes.Any(x => x.IncomeCod == "1003" && x != CurrencyIncomes[index]);

            editDialog.DataContext = new AddEditIncomeOutTabViewModel(editDialog, CurrencyIncomes[index], hasFixedRate, _windowService);
            CurrencyIncome editItem = await editDialog.ShowDialog<CurrencyIncome>(_mainWindow);

            if (editItem != null && index >= 0)
            {
                _isInEdit = true;

                // When the edit moves the entry into or out of code 1003, a fresh entry is built
                // from the dialog's values, and its tax, KIK and auto-rate data keep their
                // defaults.
                if ((editItem.IncomeCod == "1003" && CurrencyIncomes[index].IncomeCod != "1003") ||
                    (editItem.IncomeCod != "1003" && CurrencyIncomes[index].IncomeCod == "1003"))
                {
                    CurrencyIncomes[index] = new CurrencyIncome
                    {
                        IncomeCod = editItem.IncomeCod,
                        IncomeSum = editItem.IncomeSum,
                        SubtractSum = editItem.SubtractSum,
                        SubtractCod = editItem.SubtractCod,
                        TaxRate = editItem.TaxRate,
                        SourseName = editItem.SourseName,
                        CountryCode1 = editItem.CountryCode1,
                        CountryCode2 = editItem.CountryCode2,
                        IncomeGetDate = editItem.IncomeGetDate.Date,
                        HoldDate = editItem.HoldDate.Date,
                        CurrencyCode = editItem.CurrencyCode,
                        CurrencyName = editItem.CurrencyName,
                        CurrencyUnits = editItem.CurrencyUnits,
                        CurrencyUnitsHoldDate = editItem.CurrencyUnitsHoldDate,
                        CurrencyExchange = editItem.CurrencyExchange,
                        CurrencyExchangeHoldDate = editItem.CurrencyExchangeHoldDate
                    };
                }
                else
                {
                    // For any other edit the entry keeps its own amounts, dates, currency, tax and
                    // KIK data, and takes only the source name and country codes from the dialog.
                    CurrencyIncome newCurrencyIncome = new CurrencyIncome
                    {
                        IncomeCod = CurrencyIncomes[index].IncomeCod,
                        IncomeSum = CurrencyIncomes[index].IncomeSum,
                        SubtractSum = CurrencyIncomes[index].SubtractSum,
                        SubtractCod = CurrencyIncomes[index].SubtractCod,
                        TaxRate = CurrencyIncomes[index].TaxRate,
                        SourseName = editItem.SourseName,
                        CountryCode1 = editItem.CountryCode1,
                        CountryCode2 = editItem.CountryCode2,
                        IncomeGetDate = CurrencyIncomes[index].IncomeGetDate.Date,
                        HoldDate = CurrencyIncomes[index].HoldDate.Date,
                        CurrencyCode = CurrencyIncomes[index].CurrencyCode,
                        CurrencyName = CurrencyIncomes[index].CurrencyName,
                        CurrencyUnits = CurrencyIncomes[index].CurrencyUnits,
                        CurrencyUnitsHoldDate = CurrencyIncomes[index].CurrencyUnitsHoldDate,
                        CurrencyExchange = CurrencyIncomes[index].CurrencyExchange,
                        CurrencyExchangeHoldDate = CurrencyIncomes[index].CurrencyExchangeHoldDate,
                        TaxCurrencySum = CurrencyIncomes[index].TaxCurrencySum,
                        TaxRoubleSum = CurrencyIncomes[index].TaxRoubleSum,
                        KIKIncomeType = CurrencyIncomes[index].KIKIncomeType,
                        TaxKIKHoldRF = CurrencyIncomes[index].TaxKIKHoldRF,
                        KIKNum = CurrencyIncomes[index].KIKNum,
                        IsAutoExchange = CurrencyIncomes[index].IsAutoExchange,

                    };
                    CurrencyIncomes[index] = newCurrencyIncome;
                }
                // Reselecting loads the replacement into the fields. Assigning CurrentSumForeign
                // again then recomputes the rouble income from the loaded rate.
                SelectedIndex = index;
                CurrentSumForeign = CurrentSumForeign;                
            }
            // Cleared even when the dialog returned nothing.
            _isInEdit = false;
        }
    }
    /// <summary>
    /// Set during removal, because the old index then refers to the next entry and the save in
    /// SelectedIndex must be skipped.
    /// </summary>
    private bool _isInDelete;
    private void DeleteItem()
    {
        if (CurrencyIncomes.Count > 0)
        {
            _isInDelete = true;
            int saveIndex = SelectedIndex;
            CurrencyIncomes.Remove(CurrencyIncomes[saveIndex]);
            // An empty list disables and clears all fields.
            EnableControls = CurrencyIncomes.Count != 0;
            AutoRateControlIsEnabled = false;
            // Selection moves to the previous entry. When the first entry is removed, this method
            // leaves the index at 0.
            if (saveIndex != 0)
            {
                SelectedIndex = saveIndex-1;
            }     
        }
        _isInDelete =false;
    }

    // Заполняем поля в зависимости от выбора кода

    private void SetKIK(int val)
    {
        // Case 0 clears and disables all KIK inputs. Case 1 enables them all and keeps their
        // values. Case 2 clears the tax and the reduction options and leaves only the number
        // editable.
        switch (val)
        {
            case 0:
                NumberKIK = "";
                RFOrgRules = false;
                FinReport = false;
                TaxKIK = null;
                EnableControlNumberKIK = false;
                EnableControlTaxKIK = false;
                EnableRB = false;
                break;
            case 1:
                EnableControlNumberKIK = true;
                EnableControlTaxKIK = true;
                EnableRB = true;
                break;
            case 2:
                RFOrgRules = false;
                FinReport = false;
                TaxKIK = null;
                EnableControlNumberKIK = true;
                EnableControlTaxKIK = false;
                EnableRB = false;
                break;
        }
    }

    // Копия итоговой строки

    private void CopyItem()
    {
        // No copy is made for an entry with code 1003 or with an empty source name.
        if (CurrencyIncomes.Count > 0)
        {
            // Проверка для авторизации 1003

            if (CurrencyIncomes[SelectedIndex].IncomeCod != "1003" && CurrencyIncomes[SelectedIndex].SourseName != string.Empty)
            {
                // Saved first, so the copy is taken from the values on screen.
                SaveIncome(CurrencyIncomes[SelectedIndex]);

                // The copy keeps the source, dates, currency, rates, income code and deduction
                // code; its amounts, taxes and KIK data start at the class defaults.
                CurrencyIncome newIncome = new CurrencyIncome()
                {
                    SourseName = CurrencyIncomes[SelectedIndex].SourseName,
                    CountryCode1 = CurrencyIncomes[SelectedIndex].CountryCode1,
                    CountryCode2 = CurrencyIncomes[SelectedIndex].CountryCode2,
                    IncomeGetDate = CurrencyIncomes[SelectedIndex].IncomeGetDate.Date,
                    HoldDate = CurrencyIncomes[SelectedIndex].HoldDate.Date,
                    CurrencyCode = CurrencyIncomes[SelectedIndex].CurrencyCode,
                    CurrencyName = CurrencyIncomes[SelectedIndex].CurrencyName,
                    CurrencyUnits = CurrencyIncomes[SelectedIndex].CurrencyUnits,
                    CurrencyUnitsHoldDate = CurrencyIncomes[SelectedIndex].CurrencyUnitsHoldDate,
                    CurrencyExchange = CurrencyIncomes[SelectedIndex].CurrencyExchange,
                    CurrencyExchangeHoldDate = CurrencyIncomes[SelectedIndex].CurrencyExchangeHoldDate,
                    IncomeCod = CurrencyIncomes[SelectedIndex].IncomeCod,
                    SubtractCod = CurrencyIncomes[SelectedIndex].SubtractCod,
                    IsAutoExchange = CurrencyIncomes[SelectedIndex].IsAutoExchange 
                };
                CurrencyIncomes.Add(newIncome);
                // Selecting the copy saves the original once more and then loads the copy.
                SelectedIndex = CurrencyIncomes.Count - 1;
            }
        }
    }

    // Обнуление полей курса
    private void ClearRate()
    {
        // Clearing the units together with the rates makes the setters set the rouble income to 0
        // and blank the rouble tax.
        CurrencyUnits = null;
        CurrencyUnitsHoldDate = null;
        CurrencyExchange = null;
        CurrencyExchangeHoldDate = null;
    }
    // Обнуление всех полей
    private void ClearAll()
    {
        CurrencyCode = "";
        CurrencyName = "";
        CurrencyUnits = null;
        CurrencyUnitsHoldDate = null;
        CurrencyExchange = null;
        CurrencyExchangeHoldDate = null;
        // An empty code runs SetKIK(0), which already clears and disables the KIK inputs; the KIK
        // resets further down repeat that.
        SelectedCode = "";
        SelectedDeduction = "";

        EnableDeduction = false;
        DeductionSum = null;
        EnableControlIncomeSum = false;
        EnableControlDeductSum = false;
        // The foreign amounts are cleared after the rates, so their setters see the cleared rates.
        CurrentSumForeign = null;
        CurrentTaxForeign = null;
        TaxRate = null;
        NumberKIK = "";
        RFOrgRules = false;
        FinReport = false;
        TaxKIK = null;
    }

    public void LoadToView(DeclarationClass declaration)
    {
        // Replaces the whole list; the index is set back to the first entry, which is loaded
        // directly without going through SelectedIndex, so nothing is saved over it.
        _selectedIndex = 0;
        CurrencyIncomes = declaration.CurrencyIncomeList;
        this.RaisePropertyChanged(nameof(SelectedIndex));
        // With no incomes in the loaded declaration, EnableControls becomes false and ClearAll
        // empties the fields.
        EnableControls = CurrencyIncomes.Count != 0;
        if (CurrencyIncomes.Count > 0)
        {
            LoadIncome(declaration.CurrencyIncomeList[0]);
        }
    }
}
