using Avalonia.Controls;
using Declaration2025.Services;
using Declaration2025.Views.Dialogs;
using InputClasses;
using ReactiveUI;
using System;
using System.Windows.Input;

namespace Declaration2025.ViewModels.DialogViewModels;

/// <summary>
/// Source of a foreign income: its name and the two OKSM country codes (of the source, and of the
/// crediting, where 999 means a payment in kind). With "fixed profit of a CFC" the income is code 1003
/// in roubles at rate 1, and the sum is entered here, since the tab keeps a 1003 row read-only.
/// OK closes with a CurrencyIncome; the tab takes the rest of an ordinary income from its own fields.
/// </summary>
public class AddEditIncomeOutTabViewModel : ReactiveObject
{
    private readonly Window _window;
    private readonly IWindowService _windowService;

    public AddEditIncomeOutTabViewModel(Window window, bool hasFixedRate, IWindowService windowService)
    {
        _window = window;
        _windowService = windowService;
        // Only one fixed-profit row may exist in a declaration.
        _isFixedProfitEnabled = !hasFixedRate;
        OkCommand = ReactiveCommand.Create(ValidateAndClose);
        CancelCommand = ReactiveCommand.Create(() => _window.Close());
        SelectCountry1Command = ReactiveCommand.Create(() => SelectCountry(1));
        SelectCountry2Command = ReactiveCommand.Create(() => SelectCountry(2));
    }

    public AddEditIncomeOutTabViewModel(Window window, CurrencyIncome income, bool hasFixedRate, IWindowService windowService)
        : this(window, hasFixedRate, windowService)
    {
        _sourseName = income.SourseName;
        _countryCode1 = income.CountryCode1;
        _countryCode2 = income.CountryCode2;
        _isFixedProfit = income.IncomeCod == "1003";
        _fixedProfitSum = _isFixedProfit ? income.IncomeSum : null;
        var loader = new XmlDataLoader();
        _countryName1 = string.IsNullOrEmpty(_countryCode1) ? "" : loader.FindOKSMFromXml(OksmFile, _countryCode1);
        _countryName2 = string.IsNullOrEmpty(_countryCode2) ? "" : loader.FindOKSMFromXml(OksmFile, _countryCode2);
    }

    private static string OksmFile => AppDomain.CurrentDomain.BaseDirectory + "xml/OKSM.xml";

    public ICommand OkCommand { get; }
    public ICommand CancelCommand { get; }
    public ICommand SelectCountry1Command { get; }
    public ICommand SelectCountry2Command { get; }

    private string _sourseName = string.Empty, _countryCode1 = string.Empty, _countryName1 = string.Empty,
        _countryCode2 = string.Empty, _countryName2 = string.Empty;
    private bool _isFixedProfit, _isFixedProfitEnabled;
    private decimal? _fixedProfitSum;

    public string SourseName { get => _sourseName; set => this.RaiseAndSetIfChanged(ref _sourseName, value); }
    public string CountryCode1 { get => _countryCode1; set => this.RaiseAndSetIfChanged(ref _countryCode1, value); }
    public string CountryName1 { get => _countryName1; set => this.RaiseAndSetIfChanged(ref _countryName1, value); }
    public string CountryCode2 { get => _countryCode2; set => this.RaiseAndSetIfChanged(ref _countryCode2, value); }
    public string CountryName2 { get => _countryName2; set => this.RaiseAndSetIfChanged(ref _countryName2, value); }
    public bool IsFixedProfit { get => _isFixedProfit; set => this.RaiseAndSetIfChanged(ref _isFixedProfit, value); }
    public bool IsFixedProfitEnabled { get => _isFixedProfitEnabled; set => this.RaiseAndSetIfChanged(ref _isFixedProfitEnabled, value); }
    public decimal? FixedProfitSum { get => _fixedProfitSum; set => this.RaiseAndSetIfChanged(ref _fixedProfitSum, value); }

    /// <summary>
    /// The picker returns "code name"; the source country has no 999, the crediting country has 999
    /// as a payment in kind.
    /// </summary>
    private async void SelectCountry(int which)
    {
        var dialog = new OKSMDialogWindow();
        dialog.DataContext = new OKSMViewModel(new XmlDataLoader(), OksmFile, dialog,
            which == 1 ? XmlDataLoader.WhatDoWith999Type.Del : XmlDataLoader.WhatDoWith999Type.Change);
        string result = await dialog.ShowDialog<string>(_window);
        if (result == null)
            return;
        var code = result.Split(' ')[0];
        var name = result.Substring(code.Length + 1);
        if (which == 1) { CountryCode1 = code; CountryName1 = name; }
        else { CountryCode2 = code; CountryName2 = name; }
    }

    /// <summary>
    /// Empty fields are allowed after the user confirms "Не все поля заполнены! Продолжить?".
    /// </summary>
    private async void ValidateAndClose()
    {
        if (string.IsNullOrWhiteSpace(SourseName) || string.IsNullOrEmpty(CountryCode1) || string.IsNullOrEmpty(CountryCode2)
            || (IsFixedProfit && (FixedProfitSum ?? 0) == 0))
        {
            if (!await _windowService.ShowMessageBox())
                return;
        }
        _window.Close(MakeResult());
    }

    public CurrencyIncome MakeResult()
    {
        var income = new CurrencyIncome
        {
            SourseName = SourseName ?? string.Empty,
            CountryCode1 = CountryCode1 ?? string.Empty,
            CountryCode2 = CountryCode2 ?? string.Empty
        };
        if (IsFixedProfit)
        {
            income.IncomeCod = "1003";
            income.IncomeSum = income.IncomeRoubleSum = FixedProfitSum ?? 0;
            income.CurrencyCode = "643";
            income.CurrencyName = "Российский рубль";
            income.CurrencyUnits = income.CurrencyUnitsHoldDate = 1;
            income.CurrencyExchange = income.CurrencyExchangeHoldDate = 1;
        }
        return income;
    }
}
