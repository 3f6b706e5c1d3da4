/*
 * Backs the tab with the declarant's personal details. Each bound property keeps its own backing
 * value and, when set, writes the same value into the PersonInfo part of the current declaration,
 * so that declaration object is the shared state the rest of the program reads. Setting a name,
 * INN, ERN or phone value also turns that field's highlight brush back to white. ValidateAndHandle
 * runs the tab's validation when the selected tab changes; unless the user skips, it reselects
 * this tab and tints the field the message names. Two commands open lookup dialogs for the country
 * and the identity document type, and LoadToView refills every property from a given declaration.
 */
using System;
using System.Reactive;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Declaration2025.Services;
using System.Linq;
using System.Threading.Tasks;
using Declaration2025.Utilities;
using System.Windows.Input;
using Declaration2025.ViewModels.DialogViewModels;
using Declaration2025.Views;
using Declaration2025.Views.Dialogs;
using ReactiveUI;
using Color = Avalonia.Media.Color;

namespace Declaration2025.ViewModels;

public class PersonInfoTabViewModel : ReactiveObject
{
    #region Свойства окна

    /// <summary>
    /// Background brushes for the input fields. Each starts white, is set to pale red by
    /// ValidateAndHandle, and goes back to white when its field's property is next set.
    /// </summary>
    public IBrush ColorPhoneNumber
    {
        get => _colorPhoneNumber;
        set => this.RaiseAndSetIfChanged(ref _colorPhoneNumber, value);
    }

    public IBrush ColorPatronymic
    {
        get => _colorPatronymic;
        set => this.RaiseAndSetIfChanged(ref _colorPatronymic, value);
    }

    public IBrush ColorFirstName
    {
        get => _colorFirstName;
        set => this.RaiseAndSetIfChanged(ref _colorFirstName, value);
    }

    public IBrush ColorLastName
    {
        get => _colorLastName;
        set => this.RaiseAndSetIfChanged(ref _colorLastName, value);
    }

    public IBrush ColorERN
    {
        get => _colorERN;
        set => this.RaiseAndSetIfChanged(ref _colorERN, value);
    }

    public IBrush ColorINN
    {
        get => _colorINN;
        set => this.RaiseAndSetIfChanged(ref _colorINN, value);
    }

    private readonly IService _service;
    private readonly IWindowService _windowService;

    /// <summary>
    /// The setter clamps the value into the range mind to maxd before storing it, so 1850-05-05 is
    /// stored as 1900-01-01. Only the date part reaches the declaration, so the time of day is
    /// dropped there.
    /// </summary>
    public DateTime DateOfBirth // Дата рождения
    {
        get
        {
            _ = this._dateOfBirth;
            return this._dateOfBirth;
        }
        set
        {
            if (value > maxd)
            {
                value = maxd;
            }
            if (value < mind)
            {
                value = mind;
            }

            this.RaiseAndSetIfChanged(ref _dateOfBirth, value);
            this._declaration.PersonInfo.BirthDate = value.Date;
        }
    }

    public string DeclarantName // Имя
    {
        get => this._declarantName;
        set
        {
            // The lines after RaiseAndSetIfChanged run even when the value is unchanged, so the
            // declaration is rewritten and the highlight cleared on every set.
            this.RaiseAndSetIfChanged(ref _declarantName, value);
            this._declaration.PersonInfo.Name = value;
            ColorFirstName = Brushes.White;
        }
    }

    public string DeclarantSurName // Фамилия
    {
        get => this._declarantSurName;
        set
        {
            this.RaiseAndSetIfChanged(ref _declarantSurName, value);
            this._declaration.PersonInfo.SurName = value;
            ColorLastName = Brushes.White;
        }
    }

    public string DeclarantPatronymic // Отчество
    {
        get => this._declarantPatronymic;
        set
        {
            this.RaiseAndSetIfChanged(ref _declarantPatronymic, value);
            this._declaration.PersonInfo.Patronymic = value;
            ColorPatronymic = Brushes.White;
        }
    }

    public string DeclarantINN // ИНН
    {
        get => this._declarantINN;
        set
        {
            this.RaiseAndSetIfChanged(ref _declarantINN, value);
            this._declaration.PersonInfo.INN = value;
            ColorINN = Brushes.White;
        }
    }

    public string DeclarantERN // ЕРН
    {
        get => this._declarantERN;
        set
        {
            this.RaiseAndSetIfChanged(ref _declarantERN, value);
            this._declaration.PersonInfo.ERN = value;
            ColorERN = Brushes.White;
        }
    }

    public string CountryCode // Код страны
    {
        get => this._countryCode;
        set
        {
            this.RaiseAndSetIfChanged(ref _countryCode, value);
            this._declaration.PersonInfo.CountryCodId = value;
        }
    }

    /// <summary>
    /// Display text only: unlike CountryCode, this value is not written into the declaration.
    /// </summary>
    public string CountryName // Название страны
    {
        get => this._countryName;
        set { this.RaiseAndSetIfChanged(ref _countryName, value); }
    }

    public string DocType // Тип документа
    {
        get => this._docType;
        set
        {
            this.RaiseAndSetIfChanged(ref _docType, value);
            this._declaration.PersonInfo.DocType = value;
            // A non-empty type enables the series and number input; a null or empty type leaves
            // SerNumEnabled as it was.
            if (value != null && value != string.Empty)
            {
                SerNumEnabled = true;
            }
        }
    }

    public bool SerNumEnabled
    {
        get => this._serNumEnabled;
        set => this.RaiseAndSetIfChanged(ref _serNumEnabled, value);
    }

    public string Water // Вода
    {
        get => this._water;
        set
        {
            SetDocWater(value);

            this.RaiseAndSetIfChanged(ref _water, value);
        }
    }

    public string DocNumbers // Номер документа
    {
        get => this._docNumbers;
        set
        {
            this.RaiseAndSetIfChanged(ref _docNumbers, value);
            this._declaration.PersonInfo.SerialNum = value;
        }
    }

    public string PhoneNumber // Номер телефона
    {
        get => this._phoneNumber;
        set
        {
            this.RaiseAndSetIfChanged(ref _phoneNumber, value);
            this._declaration.PersonInfo.Phone = value;
            ColorPhoneNumber = Brushes.White;
        }
    }

    #endregion

    #region Приватные поля

    private string _declarantName;
    private string _declarantSurName;
    private string _declarantPatronymic;
    private string _declarantINN;
    private string _declarantERN;
    private string _water;
    private string _docType;
    private string _docNumbers;
    private bool _serNumEnabled;
    private string _phoneNumber;

    /// <summary>
    /// The declaration every property setter writes into. It is taken from the service at
    /// construction and replaced by LoadToView.
    /// </summary>
    private InputClasses.DeclarationClass _declaration;
    /// <summary>
    /// Upper and lower bounds the DateOfBirth setter clamps to.
    /// </summary>
    DateTime maxd = new DateTime(2013, 12, 31, 23, 59, 59);
    DateTime mind = new DateTime(1900, 1, 1);

    /// <summary>
    /// Defaults shown until a country is chosen or loaded. Because the field is set directly, the
    /// default code is not copied into the declaration until the CountryCode setter runs.
    /// </summary>
    private string _countryCode = "643";
    private string _countryName = "РОССИЯ";

    private DateTime _dateOfBirth = new DateTime(1977, 1, 1);
    private IBrush _colorINN = Brushes.White;
    private IBrush _colorERN = Brushes.White;
    private IBrush _colorLastName = Brushes.White;
    private IBrush _colorFirstName = Brushes.White;
    private IBrush _colorPatronymic = Brushes.White;
    private IBrush _colorPhoneNumber = Brushes.White;
    #endregion

    public ICommand OpenOksm { get; }
    public ICommand OpenDUL { get; }

    public PersonInfoTabViewModel(IService service, IWindowService windowService)
    {
        _service = service;
        _declaration = _service.GetCurrentDeclarationClass();
        _windowService = windowService;
        // ReactiveCommand.Create wraps these async void methods, so each command finishes as soon
        // as its dialog is opened, not when the dialog closes.
        OpenOksm = ReactiveCommand.Create(SelectOKSM);
        OpenDUL = ReactiveCommand.Create(SelectDUL);
    }


    #region Валидация вкладки "Сведения о лице, представившем декларацию"

    /// <summary>
    /// Returns true when validation failed and the user did not skip; e is then marked handled so
    /// the caller can keep the user on this tab. Returns false when the fields pass, when the user
    /// skips, or when any exception is thrown.
    /// </summary>
    public async Task<bool> ValidateAndHandle(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            string? validationMessage = WindowValidations.ValidatePersonInfoTabFields(_declaration);
            if (validationMessage != null)
            {
                _windowService.GetPersonInfoTab();
                var dialog = new ValidateDialogWindow
                {
                    ValidationMessage = validationMessage
                };
                await dialog.ShowDialog(_windowService.GetMainWindow());
                if (!dialog.IsSkipped)
                {
                    // The tab is found on the main window by the control name PersonInfoTab and
                    // selected again.
                    var tab = _windowService.GetMainWindow().GetControl<TabItem>("PersonInfoTab");
                    tab.IsSelected = true;
                    // Only the first matching phrase is acted on, tested in this order. A message
                    // about the country code reopens the country dialog instead of tinting a
                    // field.
                    if (validationMessage.Contains("код страны"))
                    {
                        SelectOKSM();
                    }
                    else if (validationMessage.Contains("ИНН"))
                    {
                        // The tint stays until the user edits this field, because the field's
                        // setter resets it to white.
                        ColorINN = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("Фамилия"))
                    {
                        ColorLastName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("Имя"))
                    {
                        ColorFirstName = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("Отчество"))
                    {
                        ColorPatronymic = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("ЕРН"))
                    {
                        ColorERN = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }
                    else if (validationMessage.Contains("контактный номер"))
                    {
                        ColorPhoneNumber = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    }

                    e.Handled = true;
                    return true;
                }
            }

            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    #endregion

    #region Логика кнопки выбора ОКСМ

    private async void SelectOKSM()
    {
        XmlDataLoader xdl = new XmlDataLoader();
        var oksmWindow = new OKSMDialogWindow();
        oksmWindow.DataContext = new OKSMViewModel(xdl,
            AppDomain.CurrentDomain.BaseDirectory + "xml/OKSM.xml",
            oksmWindow, XmlDataLoader.WhatDoWith999Type.Add);
       
        // The dialog result is null when nothing was chosen. Otherwise the first space separates
        // code from name: "643 РОССИЯ" gives code 643 and name РОССИЯ.
        string result = await oksmWindow.ShowDialog<string>(_windowService.GetMainWindow());
        if (result != null)
        {
            CountryCode = result.Split(' ')[0];
            CountryName = result.Substring(CountryCode.Length + 1);
        }
    }

    #endregion

    #region Логика кнопки выбора типа удостоверения личности

    private async void SelectDUL()
    {
        // The previous type is remembered so the document number is cleared only when the type
        // actually changes. A cancelled dialog leaves the type, and the number, untouched.
        string sel = DocType;
        XmlDataLoader xdl = new XmlDataLoader();
        var dUlWindow = new DULDialogWindow();
        // This loader is given a dotted name, not a file path under the base directory like the
        // one used for the country list.
        dUlWindow.DataContext = new DULViewModel(xdl,
            "Declaration2025.Res.SpDUL.xml",
            dUlWindow);
        
        string result = await dUlWindow.ShowDialog<string>(_windowService.GetMainWindow());
        if (result != null)
        {
            // The result carries two parts separated by '$'. For "A$B", DocType becomes A and
            // Water becomes B.
            DocType = result.Split('$')[0];
            Water = result.Split('$')[1];
        }

        if (sel != DocType)
        {
            DocNumbers = string.Empty;
        }
    }

    private void SetDocWater(string val)
    {
        if (!string.IsNullOrEmpty(val))
        {
        }
    }

    #endregion

    #region Загрузка модели в окно

    /// <summary>
    /// _declaration is switched to the passed object first, so each setter below writes through to
    /// it and the previous declaration is left as it was.
    /// </summary>
    public void LoadToView(InputClasses.DeclarationClass declaration)
    {
        _declaration = declaration;
        // Each assignment goes through the public setter, so it also resets the matching highlight
        // brush to white.
        DeclarantINN = declaration.PersonInfo.INN;
        DeclarantERN = declaration.PersonInfo.ERN;
        DeclarantSurName = declaration.PersonInfo.SurName;
        DeclarantName = declaration.PersonInfo.Name;
        DeclarantPatronymic = declaration.PersonInfo.Patronymic;
        CountryCode = declaration.PersonInfo.CountryCodId;
        XmlDataLoader xdl = new XmlDataLoader();
        // The country name is not kept in the declaration, so it is looked up again from the code
        // in the OKSM file.
        CountryName = xdl.FindOKSMFromXml(AppDomain.CurrentDomain.BaseDirectory + "xml/OKSM.xml", CountryCode);
        // A non-empty loaded document type also enables the series and number input through the
        // DocType setter.
        DocType = declaration.PersonInfo.DocType;
        DocNumbers = declaration.PersonInfo.SerialNum;
        PhoneNumber = declaration.PersonInfo.Phone;
        // The birth date goes through the same clamping as user input, so a stored date outside
        // the range is changed in the declaration as well.
        DateOfBirth = declaration.PersonInfo.BirthDate;
    }

    #endregion
}
