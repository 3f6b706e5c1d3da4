/*
 * Drives the modal dialog that adds or edits one beneficiary: names, tax number, birth date,
 * identity document and a list of payments. The edit constructor fills fields from an existing
 * BeneObject and the add constructor starts them empty; both wire the same six commands. Payments
 * are kept twice, as objects in Payments and as display strings in PaymentItems, and every add,
 * edit and delete changes both at the same index. On confirm, ValidateFields gates AddItem, which
 * closes the window with a new BeneObject as the dialog result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Input;
using Declaration2025.input_classes;
using Declaration2025.Views.Dialogs;
using ReactiveUI;
using MathFunc;

namespace Declaration2025.ViewModels.DialogViewModels
{
    /// <summary>
    /// Класс ViewModel для Добавления и Редактирования Выгодоприобретателя
    /// </summary>
    public class AddEditBeneViewModel : ReactiveObject
    {
        #region Поля класса
        /// <summary>
        /// The dialog window this model controls; it owns every nested dialog opened here and is
        /// closed with the result.
        /// </summary>
        private readonly Window _window;
        /// <summary>
        /// Lower bounds for the two date properties: birthdays before 1900-01-01 and document dates
        /// before 1990-01-01 are raised to these values.
        /// </summary>
        private readonly DateTime minBirth = new(1900, 1, 1);
        private readonly DateTime minDoc = new(1990, 1, 1);
        /// <summary>
        /// Shared upper bound for both dates; any later value is lowered to the last second of
        /// 2029.
        /// </summary>
        private readonly DateTime maxd = new(2029, 12, 31, 23, 59, 59);
        /// <summary>
        /// Display rows for the payment list, one per entry in Payments at the same index.
        /// </summary>
        private ObservableCollection<string> _paymentItems;
        /// <summary>
        /// Row selected in the payment list; DeletePayment and EditPayment act on this index.
        /// </summary>
        private int _selectedPaymentIndex;
        private string _beneName;
        private string _beneSurName;
        private string _benePatronymic;
        private string _beneINN;
        private string _beneSerNumDoc;
        private string _beneCodeDoc;
        private string _beneWater;
        /// <summary>
        /// True only while a document code is entered; series and number input depends on it.
        /// </summary>
        private bool _beneSerNumEnabled;
        private DateTime _beneDateOfBirthday = new(1984, 1, 1);
        private DateTime _beneDateDoc = new(2010, 1, 1);
        /// <summary>
        /// Starts true and is set to false after any change to payments, which hides the Cancel
        /// button.
        /// </summary>
        private bool _visibleClose = true;
        #endregion

        #region "Команды"
        public ICommand AddItemCommand { get; }
        public ICommand CloseCommand { get; }
        public ICommand OpenDUL { get; }
        public ICommand EditPaymentCommand { get; }
        public ICommand AddPaymentCommand { get; }
        public ICommand DeletePaymentCommand { get; }
        #endregion

        /// <summary>
        /// Payment objects edited in this dialog; AddItem hands this same list to the result.
        /// </summary>
        List<PaymentObject> Payments { get; set; }

        /// <summary>
        /// Конструктор для редактирования
        /// </summary>
        /// <param name="window">Родительское окно</param>
        /// <param name="bene">Выгодоприобретатель</param>
        public AddEditBeneViewModel(Window window, BeneObject bene)
        {
            _window = window;
            // Fields are set directly rather than through the properties, so the date clamps and
            // the clearing of series and number in the setters do not run while loading.
            _beneName = bene.Beneficiary.Name;
            _beneSurName = bene.Beneficiary.SurName;
            _benePatronymic = bene.Beneficiary.Patronymic;
            _beneINN = bene.Beneficiary.INN;
            _beneDateOfBirthday = bene.Beneficiary.DateOfBirthday;
            _beneCodeDoc = bene.Beneficiary.CodeDoc;
            // Series and number stay editable only when the stored record has a non-blank document
            // code.
            _beneSerNumEnabled = !string.IsNullOrWhiteSpace(_beneCodeDoc);
            _beneDateDoc = bene.Beneficiary.DateDoc;
            _beneSerNumDoc = bene.Beneficiary.SerNumDoc;
            // The series and number mask of the stored document code, as SelectDUL sets it.
            _beneWater = new XmlDataLoader().LoadDULFromXML("Declaration2025.Res.SpDUL.xml")
                .FirstOrDefault(l => l.StartsWith(_beneCodeDoc + " "))?.Split('$')[1] ?? "";
            _paymentItems = [];
            Payments = [];
            // Payments now refers to the same list object as the passed bene, not a copy, so
            // adding, replacing or deleting payments here changes that list directly.
            Payments = bene.PaymentObjectsList;
            // Builds one display row per payment: a payment dated 5 March 2024 gives "05.03.2024",
            // two spaces, then the sum with two decimals in the current culture's number format.
            for (int i = 0; i < bene.PaymentObjectsQuantity; i++)
                PaymentItems.Add(bene.PaymentObjectsList[i].PaymentDate.ToString("dd.MM.yyyy") + "  " + bene.PaymentObjectsList[i].PaymentSum.ToString("N2"));
            // Заполняем команды
            AddItemCommand = ReactiveCommand.Create(ValidateAndAddItem);
            CloseCommand = ReactiveCommand.Create(Close);
            OpenDUL = ReactiveCommand.Create(SelectDUL);
            AddPaymentCommand = ReactiveCommand.Create(AddPayment);
            EditPaymentCommand = ReactiveCommand.Create(EditPayment);
            DeletePaymentCommand = ReactiveCommand.Create(DeletePayment);
        }
        /// <summary>
        /// Конструктор для добавления
        /// </summary>
        /// <param name="window">Родительское окно</param>
        public AddEditBeneViewModel(Window window)
        {
            // Add mode: text fields start as empty strings rather than null, dates keep their
            // field defaults of 1984-01-01 for birth and 2010-01-01 for the document, and series
            // entry stays disabled.
            _window = window;
            _beneName = "";
            _beneSurName = "";
            _paymentItems = [];
            Payments = [];
            _benePatronymic = "";
            _beneINN = "";
            _beneCodeDoc = "";
            _beneSerNumDoc = "";
            _beneWater = "";
            // Заполняем команды
            AddItemCommand = ReactiveCommand.Create(ValidateAndAddItem);
            CloseCommand = ReactiveCommand.Create(Close);
            OpenDUL = ReactiveCommand.Create(SelectDUL);
            AddPaymentCommand = ReactiveCommand.Create(AddPayment);
            EditPaymentCommand = ReactiveCommand.Create(EditPayment);
            DeletePaymentCommand = ReactiveCommand.Create(DeletePayment);
        }

        /// <summary>
        /// Removes the selected payment from both lists at the same index so rows and objects stay
        /// aligned; with an empty list it does nothing.
        /// </summary>
        private void DeletePayment()
        {
            if (PaymentItems.Count > 0)
            {
                int ind = SelectedPaymentIndex;
                Payments.RemoveAt(ind);
                PaymentItems.RemoveAt(ind);
                // Moves the selection up one row unless the first row was deleted: deleting row 2
                // of 3 leaves row 1 selected, while deleting row 0 keeps index 0, which now holds
                // the next payment.
                if (ind != 0) SelectedPaymentIndex--;
                VisibleClose = false;
            }
        }
        /// <summary>
        /// Добавление нового взноса
        /// </summary>
        private async void AddPayment()
        {
            // Opens the payment dialog modally over this window; a null result means it was closed
            // without a payment, and nothing changes.
            AddEditPayment paymentWindow = new();
            paymentWindow.DataContext = new AddEditPaymentViewModel(paymentWindow);
            var result = await paymentWindow.ShowDialog<PaymentObject>(_window);
            if (result != null)
            {
                PaymentItems.Add(result.PaymentDate.ToString("dd.MM.yyyy") + "  " + result.PaymentSum.ToString("N2"));
                Payments.Add(result);
                // Selects the newly appended payment, which is always the last row.
                SelectedPaymentIndex = Payments.Count - 1;
                VisibleClose = false;
            }
        }
        /// <summary>
        /// Редактирование взноса
        /// </summary>
        private async void EditPayment()
        {
            if (PaymentItems.Count > 0)
            {
                AddEditPayment paymentWindow = new();
                // The index is read before the dialog is awaited, and the result is written back
                // to that row.
                int ind = _selectedPaymentIndex;
                paymentWindow.DataContext = new AddEditPaymentViewModel(paymentWindow, Payments[SelectedPaymentIndex]);
                var result = await paymentWindow.ShowDialog<PaymentObject>(_window);
                // A null result means the edit was cancelled, and both lists are left untouched.
                if (result != null && ind >= 0)
                {
                    PaymentItems[ind] = result.PaymentDate.ToString("dd.MM.yyyy") + "  " + result.PaymentSum.ToString("N2");
                    Payments[ind] = result;
                    VisibleClose = false;
                }
            }
        }

        #region "Public"
        public int SelectedPaymentIndex
        {
            get => _selectedPaymentIndex;
            // An incoming -1, the no-selection index, is stored as 0, so later RemoveAt and
            // indexing calls get the first row when the list is not empty.
            set =>
                // Проверка для перестраховки
                this.RaiseAndSetIfChanged(ref _selectedPaymentIndex, (value == -1) ?  0 : value);
        }
        public ObservableCollection<string> PaymentItems
        {
            get => _paymentItems;
            set => this.RaiseAndSetIfChanged(ref _paymentItems, value);
        }
        public bool BeneSerNumEnabled
        {
            get => _beneSerNumEnabled;
            set
            {
                // Turning entry off also clears the series and number, so a value typed for an
                // earlier document cannot remain without a code.
                this.RaiseAndSetIfChanged(ref _beneSerNumEnabled, value);
                if (value == false) BeneSerNumDoc = string.Empty;
            }
        }
        public string BeneWater
        { 
            get => _beneWater;
            set
            {
                SetBeneDocWater(value);
                this.RaiseAndSetIfChanged(ref _beneWater, value);
            }
        }
        public string BeneName
        {
            get => _beneName;
            set => this.RaiseAndSetIfChanged(ref _beneName, value);
        }
        public string BeneSurName
        {
            get => _beneSurName;
            set => this.RaiseAndSetIfChanged(ref _beneSurName, value);
        }
        public string BenePatronymic
        {
            get => _benePatronymic;
            set => this.RaiseAndSetIfChanged(ref _benePatronymic, value);
        }
        public string BeneINN
        {
            get => _beneINN;
                set => this.RaiseAndSetIfChanged(ref _beneINN, value);
            }
        public DateTime BeneDateOfBirthday
        {
            get => _beneDateOfBirthday;
            set
            {
                // Clamps into range: 1850-06-01 becomes 1900-01-01 and 2035-01-01 becomes
                // 2029-12-31 23:59:59.
                if (value > maxd) value = maxd;
                if (value < minBirth) value = minBirth;
                this.RaiseAndSetIfChanged(ref _beneDateOfBirthday, value);
            }
        }
        public DateTime BeneDateDoc
        {
            get => _beneDateDoc;
            set
            {
                // Same clamp with a 1990-01-01 floor, so 1985-07-10 becomes 1990-01-01.
                if (value > maxd) value = maxd;
                if (value < minDoc) value = minDoc;
                this.RaiseAndSetIfChanged(ref _beneDateDoc, value);
            }
        }
        public string BeneSerNumDoc
        {
            get => _beneSerNumDoc;
            set => this.RaiseAndSetIfChanged(ref _beneSerNumDoc, value);
        }
  
        public string BeneCodeDoc
        {
            get => _beneCodeDoc;
            set
            {
                // A non-blank code enables series and number; a blank code disables it, which
                // through BeneSerNumEnabled also empties BeneSerNumDoc.
                this.RaiseAndSetIfChanged(ref _beneCodeDoc, value);
                if (string.IsNullOrWhiteSpace(value)) BeneSerNumEnabled = false;
                else BeneSerNumEnabled = true; // Серию и Номер можно ввести только после ввода кода документа
            }
        }
        /// <summary>
        /// Видимость кнопки "Отмена"
        /// </summary>
        public bool VisibleClose
        {
            get => _visibleClose;
            set => this.RaiseAndSetIfChanged(ref _visibleClose, value);
        }

        #endregion
        #region "Открытие выбора из справочников"
        /// <summary>
        /// Вызов справочника кодов документов
        /// </summary>
        private async void SelectDUL()
        {
            // Remembers the code before the dialog so that a change of document type can be
            // detected afterwards.
            string selCode = BeneCodeDoc;
            var filePath = "Declaration2025.Res.SpDUL.xml";
            DULDialogWindow dulWindow = new DULDialogWindow();
            var loader = new XmlDataLoader();
            // The reference dialog loads its entries from the embedded SpDUL resource and returns
            // the chosen line, or null when closed without a choice.
            dulWindow.DataContext = new DULViewModel(loader, filePath, dulWindow);
            var result = await dulWindow.ShowDialog<string?>(_window);
            if (result != null)
            {
                // The chosen line is split at '$': the first two characters of the left part
                // become the code and the right part becomes the mask, so "AB name$M" gives code
                // "AB" and mask "M". A line without '$', or with fewer than two leading
                // characters, would throw here.
                BeneCodeDoc = result.Split('$')[0][..2];
                BeneWater = result.Split('$')[1];
            }
            // Clears series and number when the code differs from the one before; they are kept
            // only when the same type was chosen again or nothing was chosen.
            if (selCode != BeneCodeDoc) BeneSerNumDoc = string.Empty;
        }
        /// <summary>
        /// Задание значения документа --> Водяные знаки
        /// </summary>
        private void SetBeneDocWater(string? val)
        {
            if (string.IsNullOrEmpty(val)) return;
        }

        #endregion
        #region Валидация данных и добавление BeneObject в список
        /// <summary>
        /// Проверка введенных данных - минимальные условия для закрытия формы
        /// </summary>
        /// <returns>Текст некорректного поля ИЛИ null</returns>
        private string? ValidateFields()
        {
            // Checks run in a fixed order and only the first failure is reported, so a form
            // missing both surname and name shows only the surname message.
            if (string.IsNullOrWhiteSpace(BeneSurName)) return "Не введена Фамилия";
            if (string.IsNullOrWhiteSpace(BeneName)) return "Не введено Имя";
            // Only return codes 4 and 5 of the INN check stop validation; any other code lets it
            // continue.
            switch (BasicChecks.CheckINN(BeneINN, CheckInnTypeEnum.FInn))
            {
                case 4:
                    return "Длина ИНН должна быть равна 12 символам";
                case 5:
                    return "ИНН введен неверно";
            }
            // At least one way to identify the person is required: a tax number or a document
            // code.
            if ((string.IsNullOrWhiteSpace(BeneINN)) && (string.IsNullOrWhiteSpace(BeneCodeDoc)))
                return "Если не указан ИНН, то необходимо ввести сведения о документе, удостоверяющем личность";
            if (!string.IsNullOrWhiteSpace(BeneCodeDoc) && string.IsNullOrWhiteSpace(BeneSerNumDoc)) // Если коду ДУЛ не указан, сер и ном не нужны
                return "Если указан код документа, то необходимо ввести и его Серию и Номер";
            // At least one payment is required before the dialog can close with a result.
            if (Payments.Count <= 0)
                return "Необходимо ввести информацию как минимум по одному взносу. Если в вашем Документа по вводимому ФЛ, в пользу которого заключен договор страхования, взносов нет, то Документ оформлен некорректно.";
            return null;
        }
        /// <summary>
        /// Проверка полей и добавление BeneObject в список
        /// </summary>
        private async void ValidateAndAddItem()
        {
            string? validationMessage = ValidateFields();
            if (validationMessage != null)
            {
                // Создаем и показываем диалоговое окно с сообщением об ошибке
                ValidateDialogWindow dialog = new ValidateDialogWindow { ValidationMessage = validationMessage };
                await dialog.ShowDialog(_window);

                // If the user chose to skip in the message dialog, focus is left where it is.
                if (dialog.IsSkipped)
                {
                    return;
                }
                // Если нужно перевести фокус, то переводим
                if (validationMessage.Contains("ИНН"))
                    _window.FindControl<Control>("Bene_INN")?.Focus();
                else
                {
                    // The INN test above comes first, so the message about a missing INN and
                    // document also focuses the INN box; the payments message matches none of
                    // these words and leaves focus unchanged.
                    if (validationMessage.Contains("Фамилия"))
                        _window.FindControl<Control>("Bene_SurName")?.Focus();
                    else
                    {
                        if (validationMessage.Contains("Имя"))
                            _window.FindControl<Control>("Bene_Name")?.Focus();
                        else
                        {
                            if (validationMessage.Contains("Серию и Номер"))
                                _window.FindControl<Control>("Bene_SerNumDoc")?.Focus();
                        }
                    }
                }
            }
            else // Иначе - просто добавляем элемент
                AddItem();
        }
        /// <summary>
        /// Вызов функции добавления BeneObject в список
        /// </summary>
        private void AddItem()
        {
            // Builds a new BeneObject from the current fields rather than changing the one passed
            // in for editing, and closes the dialog with it as the result; the payments list is
            // handed over by reference.
            BeneObject beneobj = new();
            beneobj.Beneficiary.Name = BeneName!;
            beneobj.Beneficiary.SurName = BeneSurName!;
            beneobj.Beneficiary.Patronymic = BenePatronymic!;
            beneobj.Beneficiary.INN = BeneINN!;
            beneobj.Beneficiary.DateOfBirthday = BeneDateOfBirthday;
            beneobj.Beneficiary.CodeDoc = BeneCodeDoc;
            beneobj.Beneficiary.DateDoc = BeneDateDoc;
            beneobj.Beneficiary.SerNumDoc = BeneSerNumDoc;
            beneobj.PaymentObjectsList = Payments;
            _window.Close(beneobj);
        }
        /// <summary>
        /// Отмена / закрытие диалога
        /// </summary>
        private void Close()
        {
            // Closes without a result, so the caller receives no beneficiary.
            _window.Close();
        }
        #endregion
    }
}
