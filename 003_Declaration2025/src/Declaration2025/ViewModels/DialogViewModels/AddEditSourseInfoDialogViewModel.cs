/*
 * Backs a modal dialog that creates or edits a payment source record. One constructor starts with
 * empty text fields, and the other copies an existing SourseInfo into the bindable properties. OK
 * runs ValidateFields. The first failing rule's message is shown in a ValidateDialogWindow and
 * then decides which text box gets focus. When every rule passes, the window closes with a new
 * SourseInfo as its result, while Cancel closes it with none.
 */
using Avalonia.Controls;
using InputClasses;
using ReactiveUI;
using System;
using System.Windows.Input;

namespace Declaration2025.ViewModels.DialogViewModels;

public class AddEditSourseInfoDialogViewModel : ReactiveObject
{
    private Window _window;
    /// <summary>
    /// Text fields start as empty strings so validation and bindings never see null; IsPrimaryWork
    /// and IsInvestTov stay false.
    /// </summary>
    public AddEditSourseInfoDialogViewModel(Window window, bool _r)
    {
        _window = window;
        _isRes = _r;

        _sourseName = string.Empty;
        _INN = string.Empty;
        _KPP = string.Empty;
        _OKTMO = string.Empty;

        OkCommand = ReactiveCommand.Create(ValidateAndAddItem);
        CancelCommand = ReactiveCommand.Create(Close);
    }
    /// <summary>
    /// Prefills every editable property from the given record, but OK still returns a new
    /// SourseInfo built from the current values, not the passed instance.
    /// </summary>
    public AddEditSourseInfoDialogViewModel(Window window, SourseInfo sourseInfo, bool _r)
    {
        _window = window;
        OkCommand = ReactiveCommand.Create(ValidateAndAddItem);
        CancelCommand = ReactiveCommand.Create(Close);
        _sourseName = sourseInfo.SourseName;
        _INN = sourseInfo.INN;
        _KPP = sourseInfo.KPP;
        _OKTMO = sourseInfo.OKTMO;
        _isRes = _r;
        _isPrimaryWork = sourseInfo.IsPrimaryWork;
        _isInvestTov = sourseInfo.IsInvestTov;
    }
    private string _sourseName;
    public string SourseName
    {
        get => _sourseName;
        set => this.RaiseAndSetIfChanged(ref _sourseName, value);
    }
    private string _INN;
    public string INN
    {
        get => _INN;
        set => this.RaiseAndSetIfChanged(ref _INN, value);
    }
    private string _KPP;
    public string KPP
    {
        get => _KPP;
        set => this.RaiseAndSetIfChanged(ref _KPP, value);
    }
    private string _OKTMO;
    public string OKTMO
    {
        get => _OKTMO;
        set => this.RaiseAndSetIfChanged(ref _OKTMO, value);
    }
    private bool _isPrimaryWork;
    public bool IsPrimaryWork
    {
        get => _isPrimaryWork;
        set => this.RaiseAndSetIfChanged(ref _isPrimaryWork, value);
    }
    private bool _isRes;
    public bool IsRes
    {
        get => _isRes;
        set => this.RaiseAndSetIfChanged(ref _isRes, value);
    }
    private bool _isInvestTov;
    public bool IsInvestTov
    {
        get => _isInvestTov;
        set => this.RaiseAndSetIfChanged(ref _isInvestTov,   value);
    }
    public ICommand OkCommand { get; }
    public ICommand CancelCommand { get; }
    /// <summary>
    /// Awaits the modal message dialog, so focus changes happen only after the user closes it; if
    /// it reports IsSkipped, nothing is focused and the editor stays open.
    /// </summary>
    private async void ValidateAndAddItem()
    {
        string? validationMessage = ValidateFields();
        if (validationMessage != null)
        {
            ValidateDialogWindow dialog = new ValidateDialogWindow() { ValidationMessage = validationMessage };

            await dialog.ShowDialog(_window);
            if (dialog.IsSkipped)
                return;

            if (validationMessage.Contains("название"))
            {
                _window.FindControl<Control>("TB_SourseName")?.Focus();
            }
            // The checks are independent, so a message naming both КПП and ИНН, such as the one
            // for a KPP entered with a 12-character INN, focuses TB_INN and then TB_KPP, leaving
            // focus on the KPP box.
            if (validationMessage.Contains("ИНН"))
            {
                _window.FindControl<Control>("TB_INN")?.Focus();
            }
            if (validationMessage.Contains("КПП"))
            {
                _window.FindControl<Control>("TB_KPP")?.Focus();
            }
            if (validationMessage.Contains("ОКТМО"))
            {
                _window.FindControl<Control>("TB_OKTMO")?.Focus();
            }
            // Returning here keeps the window open so the user can correct the value.
            return;
        }
        AddItem();
    }
    private void AddItem()
    {
        SourseInfo item = new SourseInfo
        {
            SourseName = SourseName,
            INN = INN,
            KPP = KPP,
            OKTMO = OKTMO,
            IsPrimaryWork = IsPrimaryWork,
            IsInvestTov = IsInvestTov
        };
        // Close(item) passes the record to whoever awaited ShowDialog on this window.
        _window.Close(item);
    }
    private void Close()
    {
        _window.Close();
    }
    /// <summary>
    /// Returns the first failing rule's message, or null when all pass; only one message is
    /// reported per OK press, so the order of the checks decides which one the user sees.
    /// </summary>
    public string? ValidateFields()
    {
        if (string.IsNullOrWhiteSpace(SourseName))
            return "Вы не заполнили наименование источника выплаты";

        // Проверка ИНН
        int innValidationResult = MathFunc.BasicChecks.CheckINN(INN, MathFunc.CheckInnTypeEnum.Both);
        // Only codes 2 and 5 from CheckINN produce a message; any other result lets validation
        // continue.
        switch (innValidationResult)
        {
            case 2:
                return "Длина ИНН должна быть равна 10 или 12 символам";
            case 5:
                return "ИНН введен неверно";
        }

        // Проверка КПП и ОКТМО
        if (INN?.Length == 10)
        {
            // With a 10-character INN, KPP is required and must have at least 9 characters; for a
            // 12-character INN, any non-blank KPP is rejected below.
            if (string.IsNullOrWhiteSpace(KPP)) return "Вы не заполнили КПП";
            if (KPP.Length < 9) return "Длина КПП должна быть равна 9 символам";
        }
        else if (!string.IsNullOrWhiteSpace(KPP))
        {
            return "КПП заполняется только для ЮЛ (в поле ИНН 10 символов)";
        }

        // OKTMO may be blank only when KPP is blank too; a filled OKTMO must be exactly 8 or 11
        // characters, so a 9-character code is rejected.
        if (string.IsNullOrWhiteSpace(OKTMO))
        {
            if (!string.IsNullOrWhiteSpace(KPP))
                return "Вы не заполнили ОКТМО";
        }
        else if (OKTMO.Length != 8 && OKTMO.Length != 11)
        {
            return "Код ОКТМО введен некорректно (должно быть 8 или 11 символов)";
        }

        return null; // Все проверки пройдены
    }
}
