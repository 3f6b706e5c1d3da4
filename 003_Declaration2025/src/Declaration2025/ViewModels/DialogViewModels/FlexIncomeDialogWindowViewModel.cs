using Avalonia.Controls;
using Declaration2025.input_classes;
using Declaration2025.Views.Dialogs;
using InputClasses;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Declaration2025.ViewModels.DialogViewModels;

/// <summary>
/// One dialog for a row of every income tab: mode 13, 15 and 18 (18/20/22%) are the rate tabs, 0 and
/// 30 the "other rates" tab of a resident and of a non-resident, 1 a deduction of the deductions
/// sub-tab. OK closes with Income13, Income15, Income182022, IncomeOther or Deduct; Cancel with nothing.
/// </summary>
public class FlexIncomeDialogWindowViewModel : ReactiveObject
{
    /// <summary>
    /// Code and limit of the chosen deduction; the window's key and value handlers read them.
    /// </summary>
    public static string CodeDeduct;
    public static decimal? MaxSum;

    private readonly Window _window;
    private readonly int _mode;
    private readonly TypeDeclEnum _typeDecl;
    private readonly bool _isInvestTov;
    // Percent of the income taken as the deduction; set when the chosen deduction carries a rate.
    private decimal? _authStav;

    /// <summary>
    /// Add: mode is the tab (13, 15, 18, 0, 30 or 1).
    /// </summary>
    public FlexIncomeDialogWindowViewModel(Window window, int mode, TypeDeclEnum typeDecl, bool isInvestTov)
    {
        _window = window;
        _mode = mode;
        _typeDecl = typeDecl;
        _isInvestTov = isInvestTov;
        IsWithheldTaxVisible = mode == 0;
        IsDeductionCodeEnabled = mode == 1;
        CodeDeduct = null;
        MaxSum = null;
        _month = 1;
        OkCommand = ReactiveCommand.Create(ValidateAndClose);
        CancelCommand = ReactiveCommand.Create(() => _window.Close());
        SelectIncomeCodeCommand = ReactiveCommand.Create(SelectIncomeCode);
        SelectDeductionCodeCommand = ReactiveCommand.Create(SelectDeductionCode);
        SetVisibility();
    }

    /// <summary>
    /// Edit of a 13%, 15% or 18/20/22% row; the row's type gives the mode.
    /// </summary>
    public FlexIncomeDialogWindowViewModel(Window window, Income15 income, bool isInvestTov)
        : this(window, income is Income13 ? 13 : income is Income182022 ? 18 : 15, TypeDeclEnum.Simple, isInvestTov)
    {
        Load(income);
    }

    /// <summary>
    /// Edit of an "other rates" row; the withheld tax of the row is shown for residents only.
    /// </summary>
    public FlexIncomeDialogWindowViewModel(Window window, TypeDeclEnum typeDecl, IncomeOther income, bool isRez, bool isInvestTov)
        : this(window, isRez ? 0 : 30, typeDecl, isInvestTov)
    {
        Load(income);
    }

    /// <summary>
    /// Edit of a deduction row.
    /// </summary>
    public FlexIncomeDialogWindowViewModel(Window window, Deduct deduct)
        : this(window, 1, TypeDeclEnum.Simple, false)
    {
        LoadDeduct(deduct);
    }

    public ICommand OkCommand { get; }
    public ICommand CancelCommand { get; }
    public ICommand SelectIncomeCodeCommand { get; }
    public ICommand SelectDeductionCodeCommand { get; }

    /// <summary>
    /// Transport kinds in the order of TransportCodeEnum (index 0 is code 01).
    /// </summary>
    public List<string> TransportCodes { get; } =
    [
        "01 Автомобиль легковой", "02 Автомобиль грузовой", "03 Автобус", "04 Мотоцикл", "05 Мотороллер",
        "06 Снегоход", "07 Трактор", "08 Мотосани", "09 Вертолет", "10 Самолет", "11 Теплоход", "12 Яхта",
        "13 Катер", "14 Гидроцикл", "15 Моторная лодка", "16 Иное транспортное средство"
    ];

    #region Видимость и доступность
    private bool _isIncomeVisible, _isPropertySaleVisible, _isCadastralNumberVisible, _isMonthVisible, _isWithheldTaxVisible,
        _isSpecialRateVisible, _isAssignmentVisible, _isTransportVisible, _isIncomeSumEnabled, _isDeductionCodeEnabled,
        _isDeductionSumEnabled, _isEditable;
    public bool IsIncomeVisible { get => _isIncomeVisible; set => this.RaiseAndSetIfChanged(ref _isIncomeVisible, value); }
    public bool IsPropertySaleVisible { get => _isPropertySaleVisible; set => this.RaiseAndSetIfChanged(ref _isPropertySaleVisible, value); }
    public bool IsCadastralNumberVisible { get => _isCadastralNumberVisible; set => this.RaiseAndSetIfChanged(ref _isCadastralNumberVisible, value); }
    public bool IsMonthVisible { get => _isMonthVisible; set => this.RaiseAndSetIfChanged(ref _isMonthVisible, value); }
    public bool IsWithheldTaxVisible { get => _isWithheldTaxVisible; set => this.RaiseAndSetIfChanged(ref _isWithheldTaxVisible, value); }
    public bool IsSpecialRateVisible { get => _isSpecialRateVisible; set => this.RaiseAndSetIfChanged(ref _isSpecialRateVisible, value); }
    public bool IsAssignmentVisible { get => _isAssignmentVisible; set => this.RaiseAndSetIfChanged(ref _isAssignmentVisible, value); }
    public bool IsTransportVisible { get => _isTransportVisible; set => this.RaiseAndSetIfChanged(ref _isTransportVisible, value); }
    public bool IsIncomeSumEnabled { get => _isIncomeSumEnabled; set => this.RaiseAndSetIfChanged(ref _isIncomeSumEnabled, value); }
    public bool IsDeductionCodeEnabled { get => _isDeductionCodeEnabled; set => this.RaiseAndSetIfChanged(ref _isDeductionCodeEnabled, value); }
    public bool IsDeductionSumEnabled { get => _isDeductionSumEnabled; set => this.RaiseAndSetIfChanged(ref _isDeductionSumEnabled, value); }
    public bool IsEditable { get => _isEditable; set => this.RaiseAndSetIfChanged(ref _isEditable, value); }
    #endregion

    #region Поля
    private string _incomeCode = string.Empty, _cadastralNumber = string.Empty, _deductionCode = string.Empty,
        _agreementNumber = string.Empty, _transportBrand = string.Empty, _transportRegNumber = string.Empty;
    private decimal? _incomeSum, _agreementPrice, _cadastralPrice, _deductionSum, _month, _withheldTax, _specialRate;
    private bool _useCoefficientOne;
    private DateTime? _agreementDate = new DateTime(2025, 1, 1);
    private int _transportCodeIndex = -1;

    public string IncomeCode
    {
        get => _incomeCode;
        set { this.RaiseAndSetIfChanged(ref _incomeCode, value); SetVisibility(); }
    }
    public decimal? IncomeSum
    {
        get => _incomeSum;
        set
        {
            this.RaiseAndSetIfChanged(ref _incomeSum, value);
            // A deduction with a rate follows the income, e.g. 10 000 at 20 gives 2 000.00.
            if (_authStav != null)
                DeductionSum = value > 0 ? Math.Round((decimal)value * (decimal)_authStav * 0.01m, 2, MidpointRounding.AwayFromZero) : null;
        }
    }
    public decimal? AgreementPrice { get => _agreementPrice; set => this.RaiseAndSetIfChanged(ref _agreementPrice, value); }
    public string CadastralNumber { get => _cadastralNumber; set => this.RaiseAndSetIfChanged(ref _cadastralNumber, value); }
    public decimal? CadastralPrice { get => _cadastralPrice; set => this.RaiseAndSetIfChanged(ref _cadastralPrice, value); }
    public bool UseCoefficientOne { get => _useCoefficientOne; set => this.RaiseAndSetIfChanged(ref _useCoefficientOne, value); }
    public string DeductionCode { get => _deductionCode; set => this.RaiseAndSetIfChanged(ref _deductionCode, value); }
    public decimal? DeductionSum { get => _deductionSum; set => this.RaiseAndSetIfChanged(ref _deductionSum, value); }
    public decimal? Month { get => _month; set => this.RaiseAndSetIfChanged(ref _month, value); }
    public decimal? WithheldTax { get => _withheldTax; set => this.RaiseAndSetIfChanged(ref _withheldTax, value); }
    public decimal? SpecialRate { get => _specialRate; set => this.RaiseAndSetIfChanged(ref _specialRate, value); }
    public string AgreementNumber { get => _agreementNumber; set => this.RaiseAndSetIfChanged(ref _agreementNumber, value); }
    public DateTime? AgreementDate { get => _agreementDate; set => this.RaiseAndSetIfChanged(ref _agreementDate, value); }
    public int TransportCodeIndex { get => _transportCodeIndex; set => this.RaiseAndSetIfChanged(ref _transportCodeIndex, value); }
    public string TransportBrand { get => _transportBrand; set => this.RaiseAndSetIfChanged(ref _transportBrand, value); }
    public string TransportRegNumber { get => _transportRegNumber; set => this.RaiseAndSetIfChanged(ref _transportRegNumber, value); }
    #endregion

    /// <summary>
    /// Deductions offered for the income code (Res/V{code}.xml); the deductions sub-tab has its own list.
    /// </summary>
    private string DeductFile => "Declaration2025.Res.V" + (_mode == 1 ? "SSC" : IncomeCode) + ".xml";

    private bool IsSale13OrOther => _mode == 13 || _mode == 0 || _mode == 30;

    /// <summary>
    /// Which fields the mode and the income code need: the property sale (1510-1512) and rent (2722)
    /// fields and the transport fields (1521, 2723) exist only in the 13% and "other" rows, the
    /// assignment agreement goes with 1550, the special rate with 4800.
    /// </summary>
    private void SetVisibility()
    {
        IsIncomeVisible = _mode != 1;
        IsMonthVisible = _mode == 13 || _mode == 15 || _mode == 18;
        IsIncomeSumEnabled = IsEditable = !string.IsNullOrEmpty(IncomeCode);
        IsPropertySaleVisible = IsSale13OrOther && (IncomeCode == "1510" || IncomeCode == "1511" || IncomeCode == "1512");
        IsCadastralNumberVisible = IsPropertySaleVisible || (IsSale13OrOther && IncomeCode == "2722");
        IsTransportVisible = IsSale13OrOther && (IncomeCode == "1521" || IncomeCode == "2723");
        IsAssignmentVisible = _mode != 1 && IncomeCode == "1550";
        IsSpecialRateVisible = (_mode == 0 || _mode == 30) && IncomeCode == "4800";
    }

    private void Load(Income15 income)
    {
        IncomeCode = income.IncomeCod;
        IncomeSum = income.IncomeSum;
        Month = income.Month;
        AgreementNumber = income.AgrNumber;
        AgreementDate = income.AgrDate;
        if (income is Income13 i13)
        {
            AgreementPrice = i13.AgreementPrice;
            CadastralNumber = i13.CadastralNumber;
            CadastralPrice = i13.CadastralPrice;
            UseCoefficientOne = i13.CadastralMult;
            TransportCodeIndex = (int)i13.TransportCode - 1;
            TransportBrand = i13.TransportModel;
            TransportRegNumber = i13.TransportStateRegistrationNumber;
        }
        if (income is IncomeOther other)
        {
            WithheldTax = other.HoldSum;
            SpecialRate = other.TaxRate;
        }
        IsDeductionCodeEnabled = IncomeConst.HasDeductCodes.Contains(IncomeCode);
        LoadDeduct(income);
    }

    private void LoadDeduct(Deduct deduct)
    {
        DeductionCode = deduct.SubtractCod;
        DeductionSum = deduct.SubtractSum;
        (CodeDeduct, MaxSum) = XmlDataLoader.GetMaxSumAndCode(DeductFile, deduct.SubtractCod);
        IsDeductionSumEnabled = CodeDeduct != null;
    }

    /// <summary>
    /// The code list of the tab: its rate ("" for a resident's other rates), the residency and the
    /// investment-goods sign of the source. A new code clears the deduction.
    /// </summary>
    private async void SelectIncomeCode()
    {
        var dialog = new IncomeCodesWindow();
        dialog.DataContext = new IncomeCodesViewModel(new XmlDataLoader(), "Declaration2025.Res.Incomes.xml", dialog,
            _mode == 0 ? "" : _mode.ToString(), true, true, _typeDecl, _isInvestTov);
        var income = await dialog.ShowDialog<IncomeXML?>(_window);
        if (income == null || income.Code == IncomeCode)
            return;

        IncomeCode = income.Code;
        IsDeductionCodeEnabled = income.HasDeduct;
        _authStav = null;
        DeductionCode = string.Empty;
        DeductionSum = null;
        CodeDeduct = null;
        MaxSum = null;
        IsDeductionSumEnabled = false;
    }

    /// <summary>
    /// As on the foreign income tab: an equivalent deduction with a limit takes the income up to the
    /// limit, a deduction with a rate takes that percent of the income.
    /// </summary>
    private async void SelectDeductionCode()
    {
        try
        {
            var dialog = new DeductionDialogWindow();
            dialog.DataContext = new DeductionViewModel(new XmlDataLoader(), DeductFile, dialog);
            var deduction = await dialog.ShowDialog<DeductionXML?>(_window);
            if (deduction == null)
                return;

            _authStav = null;
            DeductionSum = null;
            DeductionCode = CodeDeduct = deduction.Code;
            MaxSum = deduction.MaxSum;
            IsDeductionSumEnabled = deduction.Enabled && deduction.Visible;

            if (deduction.Equivalent && MaxSum != 0 && IncomeSum > 0)
                DeductionSum = IncomeSum > MaxSum ? MaxSum : IncomeSum;
            else if (!string.IsNullOrWhiteSpace(deduction.Stav) && decimal.TryParse(deduction.Stav, out decimal authStav))
            {
                _authStav = authStav;
                IncomeSum = IncomeSum;
            }
        }
        catch (Exception ex)
        {
            var dialog = new ValidateDialogWindow { ValidationMessage = $"Произошла ошибка: {ex.Message}" };
            await dialog.ShowDialog(_window);
        }
    }

    /// <summary>
    /// Returns the first failed rule's message, or null. A zero income is allowed only for the codes
    /// of IncomeCodesViewModel.CheckCanBeZero.
    /// </summary>
    public string? ValidateFields()
    {
        if (_mode == 1)
        {
            if (string.IsNullOrEmpty(DeductionCode)) return "Вы не выбрали код вычета";
            if ((DeductionSum ?? 0) == 0) return "Вы не ввели сумму вычета";
            return null;
        }
        if (string.IsNullOrEmpty(IncomeCode)) return "Вы не выбрали код дохода";
        if ((IncomeSum ?? 0) == 0 && !IncomeCodesViewModel.CheckCanBeZero(IncomeCode)) return "Вы не ввели сумму дохода";
        if (IsMonthVisible && (Month == null || Month < 1 || Month > 12)) return "Вы не указали месяц получения дохода";
        return null;
    }

    private async void ValidateAndClose()
    {
        string? validationMessage = ValidateFields();
        if (validationMessage != null)
        {
            var dialog = new ValidateDialogWindow { ValidationMessage = validationMessage };
            await dialog.ShowDialog(_window);
            if (dialog.IsSkipped)
                return;
            if (validationMessage.Contains("сумму дохода"))
                _window.FindControl<Control>("NUD_IncomeSum")?.Focus();
            if (validationMessage.Contains("сумму вычета"))
                _window.FindControl<Control>("NUD_DeductionSum")?.Focus();
            return;
        }
        _window.Close(MakeResult());
    }

    /// <summary>
    /// The row of the mode's type; fields that the code does not show keep their defaults.
    /// </summary>
    public Deduct MakeResult()
    {
        Deduct result = _mode switch
        {
            1 => new Deduct(),
            13 => new Income13(),
            15 => new Income15(),
            18 => new Income182022(),
            _ => new IncomeOther()
        };
        result.SubtractCod = DeductionCode ?? string.Empty;
        result.SubtractSum = DeductionSum ?? 0;
        if (result is Income15 income)
        {
            income.IncomeCod = IncomeCode;
            income.IncomeSum = IncomeSum ?? 0;
            income.Month = (byte)(IsMonthVisible ? Month ?? 1 : 1);
            if (IsAssignmentVisible)
            {
                income.AgrNumber = AgreementNumber ?? string.Empty;
                income.AgrDate = AgreementDate ?? income.AgrDate;
            }
        }
        if (result is Income13 i13)
        {
            if (IsPropertySaleVisible)
            {
                i13.AgreementPrice = AgreementPrice ?? 0;
                i13.CadastralPrice = CadastralPrice ?? 0;
                i13.CadastralMult = UseCoefficientOne;
            }
            if (IsCadastralNumberVisible)
                i13.CadastralNumber = CadastralNumber ?? string.Empty;
            if (IsTransportVisible)
            {
                i13.TransportCode = (TransportCodeEnum)(TransportCodeIndex + 1);
                i13.TransportModel = TransportBrand ?? string.Empty;
                i13.TransportStateRegistrationNumber = TransportRegNumber ?? string.Empty;
            }
        }
        if (result is IncomeOther other)
        {
            other.HoldSum = IsWithheldTaxVisible ? WithheldTax ?? 0 : 0;
            other.TaxRate = (ushort)(IsSpecialRateVisible ? SpecialRate ?? 0 : 0);
        }
        return result;
    }
}
