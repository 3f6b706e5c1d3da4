/*
 * Backs a modal Avalonia dialog that creates or edits one ConstructionObject. The constructors
 * fill reactive properties either from an existing item or from defaults, XAML bindings read and
 * write those properties, and the Add command validates them and closes the window with a new item
 * as its result. The param mode decides which sum fields are editable and sets the date bounds.
 * Those bounds go to two date pickers found by name and also to the clamping in the RegRightDate
 * and ActDate setters. The investment flag drives most other state: which date is editable, which
 * list feeds the ObjectName combo box, and whether the share fields are active. Setters chain into
 * each other (dates into EnableDol, object name into EnableHouse), so the order of assignments in
 * the constructors matters.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using DynamicData;
using InputClasses;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ReactiveUI;

namespace Declaration2025.ViewModels.DialogViewModels
{
    /// <summary>
    /// The window passed in must contain a ComboBox named ObjectName, because the IsInvest setter
    /// uses it without a null check and both constructors set IsInvest. The date pickers
    /// RegRightDate and ActDate are optional; without them the calendar bounds and the
    /// mode-specific clamp bounds are not applied.
    /// </summary>
    public class AddEditConstructionDialogModel : ReactiveObject
    {
        /// <summary>
        /// The dialog itself. It is used to look up controls by name, to own the validation popup,
        /// and to be closed with or without a result.
        /// </summary>
        private readonly Window _window;
        /// <summary>
        /// Null means the box is blank. The edit constructor turns a stored 0 into null, and
        /// AddItem turns null back into 0.
        /// </summary>
        private decimal? _priceSum;
        private decimal? _creditSum;
        /// <summary>
        /// Index into whichever object-name list is currently bound, not the stored code.
        /// SelectedObjectInOutName converts between the two.
        /// </summary>
        private int _selectedObjectName;
        private int _selectedHousePurchase;
        private int _selectedRelationToOwner;
        private int _selectedObjectCodeType;
        /// <summary>
        /// Nullable so that an emptied numeric box can be told apart from 0. AddItem stores null as
        /// 0.
        /// </summary>
        private int? _shareNumerator;
        private int? _shareDenominator;
        private bool _isInvestment;
        private string _objectNumber;
        private string _objectPlace;
        private bool _enableDol;
        private bool _enableAct;
        private bool _enableHouse;
        private bool _enableNumber;
        private bool _enablePlace;
        private bool _enablePrice;
        private bool _enableCreditSum;
        /// <summary>
        /// Starts true to match the non-investment default. The IsInvest setter rewrites it in both
        /// constructors anyway.
        /// </summary>
        private bool _enableReg = true;
        /// <summary>
        /// Both dates default to 1 January 2025, the same value that EnableAct and EnableReg reset
        /// them to when turned off.
        /// </summary>
        private DateTime _regRightDate = new DateTime(2025, 01, 01);
        private DateTime _actDate = new DateTime(2025, 01, 01);
        /// <summary>
        /// maxd and mind are the clamp bounds shared by both date setters. Constructor modes 1, 3
        /// and default overwrite them when the pickers are found, while modes 2 and 4 keep these
        /// initial values.
        /// </summary>
        private DateTime maxd = new DateTime(2025, 12, 31, 23, 59, 59);
        private DateTime mind = new DateTime(1990, 1, 1);

        /// <summary>
        /// Receives a copy of the currently bound object-name list every time IsInvest is set.
        /// AddRange appends, so the copies accumulate.
        /// </summary>
        public ObservableCollection<string> ComboBoxObjectNameItems3 { get; set; } = new ObservableCollection<string> { };

        /// <summary>
        /// List for the non-investment case. Positions are the ObjectName combo indexes: index 0 is
        /// the blank that ValidateFields rejects, and indexes 4 to 7 map to stored codes 5 to 8.
        /// </summary>
        public ObservableCollection<string> ComboBoxObjectNameItems1 { get; set; } = new ObservableCollection<string>
        {
            "",
            "Жилой дом",
            "Квартира",
            "Комната",
            "Земельный участок под строительство",
            "Земельный участок, на котором расположен приобретенный дом",
            "Доля в жилом доме",
            "Доля в квартире, комнате, земельном участке"
        };


        /// <summary>
        /// List for the investment case. It lacks the two land entries, so its indexes 4 and 5 line
        /// up with indexes 6 and 7 of the first list and map to stored codes 7 and 8.
        /// </summary>
        public ObservableCollection<string> ComboBoxObjectNameItems2 { get; set; } = new ObservableCollection<string>
        {
            "",
            "Жилой дом",
            "Квартира",
            "Комната",
            "Доля в жилом доме",
            "Доля в квартире, комнате",
        };

        /// <summary>
        /// Index 0 is the blank. ValidateFields demands a choice here only for object indexes 1 and
        /// 6, and EnableHouse resets it to 0 when turned off.
        /// </summary>
        public ObservableCollection<string> ComboBoxHousePurchaseItems { get; set; } = new ObservableCollection<string>
        {
            "",
            "Новое строительство жилого дома",
            "Приобретение жилого дома"
        };


        /// <summary>
        /// Index 0 is the blank that ValidateFields rejects. The index is cast straight to the
        /// stored enum, so the list order must match it.
        /// </summary>
        public ObservableCollection<string> ComboBoxRelationToOwnerItems { get; set; } = new ObservableCollection<string>
        {
            "",
            "Собственник объекта",
            "Супруг(а) собственника объекта",
            "Родитель несовершеннолетнего собственника объекта",
            "Объект в общей долевой собственности заявителя и несовершеннолетнего ребенка",
            "Объект в общей долевой собственности супруга(и) заявителя и несовершеннолетнего ребенка"
        };

        /// <summary>
        /// Edit constructor: it sets the mode first, then copies the item in. IsInvest goes before
        /// the object name so that the right list is bound and the stored code is decoded against
        /// the right flag.
        /// </summary>
        public AddEditConstructionDialogModel(Window window, ConstructionObject item, bool isPens, int param = 0)
        {
            _window = window;
            CalendarDatePicker? a = null;
            // param picks the form variant. Modes 1 and default enable both sums, 2 and 3 enable
            // only the price, and 4 only the credit sum. Modes 1 and 3 also raise the earliest
            // date to 2014, default keeps 1990, and 2 and 4 leave the pickers and bounds
            // untouched.
            switch (param)
            {
                case 1: //КП доереквизиты
                    EnablePrice = true;
                    EnableCreditSum = true;
                    // Bounds change only when the picker is found. mind and maxd then feed both
                    // the calendar's display range and the setter clamp.
                    a = window.FindControl<CalendarDatePicker>("RegRightDate");
                    if (a != null)
                    {
                        mind = new DateTime(2014, 1, 1);
                        a.DisplayDateStart = mind;
                        // isPens extends the upper bound from the end of 2025 to the end of 2028.
                        if (!isPens)
                        {
                            maxd = new DateTime(2025, 12, 31, 23, 59, 59);
                        }
                        else
                        {
                            maxd = new DateTime(2028, 12, 31, 23, 59, 59);
                        }
                        a.DisplayDateEnd = maxd;
                    }
                    a = window.FindControl<CalendarDatePicker>("ActDate");
                    if (a != null)
                    {
                        mind = new DateTime(2014, 1, 1);
                        a.DisplayDateStart = mind;
                        if (!isPens)
                        {
                            maxd = new DateTime(2025, 12, 31, 23, 59, 59);
                        }
                        else
                        {
                            maxd = new DateTime(2028, 12, 31, 23, 59, 59);
                        }
                        a.DisplayDateEnd = maxd;
                    }
                    break;
                case 2: // КП послереквизитов
                    EnablePrice = true;
                    EnableCreditSum = false;
                    break;
                case 3: // Инв до реквизитов
                    EnablePrice = true;
                    EnableCreditSum = false;
                    a = window.FindControl<CalendarDatePicker>("RegRightDate");
                    if (a != null)
                    {
                        mind = new DateTime(2014, 1, 1);
                        a.DisplayDateStart = mind;
                        if (!isPens)
                        {
                            maxd = new DateTime(2025, 12, 31, 23, 59, 59);
                        }
                        else
                        {
                            maxd = new DateTime(2028, 12, 31, 23, 59, 59);
                        }
                        a.DisplayDateEnd = maxd;
                    }
                    a = window.FindControl<CalendarDatePicker>("ActDate");
                    if (a != null)
                    {
                        mind = new DateTime(2014, 1, 1);
                        a.DisplayDateStart = mind;
                        if (!isPens)
                        {
                            maxd = new DateTime(2025, 12, 31, 23, 59, 59);
                        }
                        else
                        {
                            maxd = new DateTime(2028, 12, 31, 23, 59, 59);
                        }
                        a.DisplayDateEnd = maxd;
                    }
                    break;
                case 4: // Инв после реквизитов
                    EnablePrice = false;
                    EnableCreditSum = true;
                    break;
                default:
                    EnablePrice = true;
                    EnableCreditSum = true;
                    a = window.FindControl<CalendarDatePicker>("RegRightDate");
                    if (a != null)
                    {
                        mind = new DateTime(1990, 1, 1);
                        a.DisplayDateStart = mind;
                        if (!isPens)
                        {
                            maxd = new DateTime(2025, 12, 31, 23, 59, 59);
                        }
                        else
                        {
                            maxd = new DateTime(2028, 12, 31, 23, 59, 59);
                        }
                        a.DisplayDateEnd = maxd;
                    }
                    a = window.FindControl<CalendarDatePicker>("ActDate");
                    if (a != null)
                    {
                        mind = new DateTime(1990, 1, 1);
                        a.DisplayDateStart = mind;
                        if (!isPens)
                        {
                            maxd = new DateTime(2025, 12, 31, 23, 59, 59);
                        }
                        else
                        {
                            maxd = new DateTime(2028, 12, 31, 23, 59, 59);
                        }
                        a.DisplayDateEnd = maxd;
                    }
                    break;
            }
            // The setter body runs even when RaiseAndSetIfChanged finds no change, so the list
            // swap and date switches happen here even for a non-investment item.
            IsInvest = item.IsInvestment;
            // Converts the stored code into a combo index. For example, code 7 gives index 4 when
            // IsInvest is true and index 6 when it is false.
            SelectedObjectInOutName = (int)item.ObjectName;
            SelectedRelationToOwner = (int)item.RelationToOwner;
            SelectedHousePurchase = (int)item.HousePurchase;
            // Goes through the clamp, so a stored date outside mind..maxd is pulled to the nearest
            // bound. It also recomputes EnableDol for non-investment items; ActDate below does the
            // same for investment ones.
            RegRightDate = item.RegRightDate;
            ActDate = item.ActDate;
            // A stored 0 shows as an empty box.
            _priceSum = (item.PriceSum == 0) ? null : item.PriceSum;
            _creditSum = (item.CreditSum == 0) ? null : item.CreditSum;
            _objectPlace = item.ObjectPlace;
            ObjectNumber = item.ObjectNumber;
            // The dates above may have turned EnableDol off and reset the shares to 1/1. Writing
            // the loaded shares last, straight into the fields, keeps the item's values.
            _shareNumerator = item.ShareNumerator;
            _shareDenominator = item.ShareDenominator;
            ValidateAndAddCommand = ReactiveCommand.Create(ValidateAndAddItem);
            CloseCommand = ReactiveCommand.Create(Close);
        }

        /// <summary>
        /// Add constructor: the same mode setup, then blank text fields, a 1/1 share and the
        /// non-investment state.
        /// </summary>
        public AddEditConstructionDialogModel(Window window, bool isPens, int param = 0)
        {
            _window = window;
            CalendarDatePicker? a = null;
            switch (param)
            {
                case 1: //КП доереквизиты
                    EnablePrice = true;
                    EnableCreditSum = true;
                    a = window.FindControl<CalendarDatePicker>("RegRightDate");
                    if (a != null)
                    {
                        mind = new DateTime(2014, 1, 1);
                        a.DisplayDateStart = mind;
                        if (!isPens)
                        {
                            maxd = new DateTime(2025, 12, 31, 23, 59, 59);
                        }
                        else
                        {
                            maxd = new DateTime(2028, 12, 31, 23, 59, 59);
                        }
                        a.DisplayDateEnd = maxd;
                    }
                    a = window.FindControl<CalendarDatePicker>("ActDate");
                    if (a != null)
                    {
                        mind = new DateTime(2014, 1, 1);
                        a.DisplayDateStart = mind;
                        if (!isPens)
                        {
                            maxd = new DateTime(2025, 12, 31, 23, 59, 59);
                        }
                        else
                        {
                            maxd = new DateTime(2028, 12, 31, 23, 59, 59);
                        }
                        a.DisplayDateEnd = maxd;
                    }
                    break;
                case 2: // КП послереквизитов
                    EnablePrice = true;
                    EnableCreditSum = false;
                    break;
                case 3: // Инв до реквизитов
                    EnablePrice = true;
                    EnableCreditSum = false;
                    a = window.FindControl<CalendarDatePicker>("RegRightDate");
                    if (a != null)
                    {
                        mind = new DateTime(2014, 1, 1);
                        a.DisplayDateStart = mind;
                        if (!isPens)
                        {
                            maxd = new DateTime(2025, 12, 31, 23, 59, 59);
                        }
                        else
                        {
                            maxd = new DateTime(2028, 12, 31, 23, 59, 59);
                        }
                        a.DisplayDateEnd = maxd;
                    }
                    a = window.FindControl<CalendarDatePicker>("ActDate");
                    if (a != null)
                    {
                        mind = new DateTime(2014, 1, 1);
                        a.DisplayDateStart = mind;
                        if (!isPens)
                        {
                            maxd = new DateTime(2025, 12, 31, 23, 59, 59);
                        }
                        else
                        {
                            maxd = new DateTime(2028, 12, 31, 23, 59, 59);
                        }
                        a.DisplayDateEnd = maxd;
                    }
                    break;
                case 4: // Инв после реквизитов
                    EnablePrice = false;
                    EnableCreditSum = true;
                    break;
                default:
                    EnablePrice = true;
                    EnableCreditSum = true;
                    a = window.FindControl<CalendarDatePicker>("RegRightDate");
                    if (a != null)
                    {
                        mind = new DateTime(1990, 1, 1);
                        a.DisplayDateStart = mind;
                        if (!isPens)
                        {
                            maxd = new DateTime(2025, 12, 31, 23, 59, 59);
                        }
                        else
                        {
                            maxd = new DateTime(2028, 12, 31, 23, 59, 59);
                        }
                        a.DisplayDateEnd = maxd;
                    }
                    a = window.FindControl<CalendarDatePicker>("ActDate");
                    if (a != null)
                    {
                        mind = new DateTime(1990, 1, 1);
                        a.DisplayDateStart = mind;
                        if (!isPens)
                        {
                            maxd = new DateTime(2025, 12, 31, 23, 59, 59);
                        }
                        else
                        {
                            maxd = new DateTime(2028, 12, 31, 23, 59, 59);
                        }
                        a.DisplayDateEnd = maxd;
                    }
                    break;
            }

            // Runs the full IsInvest setter, which binds the first object-name list and makes the
            // registration date the editable one.
            IsInvest = false;
            ShareNumerator = 1;
            ShareDenominator = 1;
            ObjectNumber = String.Empty;
            ObjectPlace = String.Empty;
            ValidateAndAddCommand = ReactiveCommand.Create(ValidateAndAddItem);
            CloseCommand = ReactiveCommand.Create(Close);
        }

        /// <summary>
        /// Turning shares off resets them to 1/1 through their setters, so the bound boxes show the
        /// reset.
        /// </summary>
        public bool EnableDol
        {
            get { return _enableDol; }
            set
            {
                this.RaiseAndSetIfChanged(ref _enableDol, value);
                if (!value)
                {
                    ShareDenominator = 1;
                    ShareNumerator = 1;
                }
            }
        }

        public bool EnablePrice
        {
            get { return _enablePrice; }
            set { this.RaiseAndSetIfChanged(ref _enablePrice, value); }
        }

        public bool EnableCreditSum
        {
            get { return _enableCreditSum; }
            set { this.RaiseAndSetIfChanged(ref _enableCreditSum, value); }
        }

        /// <summary>
        /// Turning it off resets ActDate to 1 January 2025 through the setter, so the clamp and the
        /// EnableDol check run on that value too.
        /// </summary>
        public bool EnableAct
        {
            get { return _enableAct; }
            set
            {
                this.RaiseAndSetIfChanged(ref _enableAct, value);
                if (!value)
                {
                    ActDate = new DateTime(2025, 1, 1, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Turning it off resets RegRightDate to 1 January 2025 through the setter, with the same
        /// clamp and EnableDol check as ActDate.
        /// </summary>
        public bool EnableReg
        {
            get { return _enableReg; }
            set
            {
                this.RaiseAndSetIfChanged(ref _enableReg, value);
                if (!value)
                {
                    RegRightDate = new DateTime(2025, 1, 1, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// When disabled, the house-purchase choice is cleared before the flag is stored.
        /// </summary>
        public bool EnableHouse
        {
            get { return _enableHouse; }
            set
            {
                if (!value)
                {
                    SelectedHousePurchase = 0;
                }
                this.RaiseAndSetIfChanged(ref _enableHouse, value);
            }
        }

        /// <summary>
        /// The inverse view of the same field. Setting it only flips the flag and raises IsKP's
        /// change; it does not do the list swap or date switches that IsInvest does.
        /// </summary>
        public bool IsKP
        {
            get { return !_isInvestment; }
            set { this.RaiseAndSetIfChanged(ref _isInvestment, !value); }
        }
        /// <summary>
        /// Investment items edit ActDate, and the others edit RegRightDate. The disabled date is
        /// reset to 1 January 2025.
        /// </summary>
        public bool IsInvest
        {
            get { return _isInvestment; }
            set
            {
                this.RaiseAndSetIfChanged(ref _isInvestment, value);
                EnableAct = value;
                EnableReg = !value;
                if (value)
                {
                    // Shares are active only when the relevant date is before 2014. For example,
                    // an ActDate in 2012 on an investment item enables them, while a 2015 date
                    // disables them and resets them to 1/1.
                    EnableDol = ActDate.Year < 2014;
                }
                else
                    EnableDol = RegRightDate.Year < 2014;
                // Reads the index before the list is swapped, because the remap below is computed
                // from the old position.
                var a = SelectedObjectName;
                // No null check here, so the window must contain this combo box.
                var objectNameBox = _window.FindControl<ComboBox>("ObjectName");
                if (value)
                {
                    objectNameBox.Clear();
                    objectNameBox.ItemsSource = ComboBoxObjectNameItems2;
                    ComboBoxObjectNameItems3.AddRange(ComboBoxObjectNameItems2);
                    // Mapping onto the shorter list: indexes 0 to 3 stay, the land entries 4 and 5
                    // have no counterpart and fall back to the blank, and 6 and 7 become 4 and 5.
                    if (a < 4)
                        objectNameBox.SelectedIndex = a;
                    else if (a < 6)
                        objectNameBox.SelectedIndex = 0;
                    else
                        objectNameBox.SelectedIndex = a - 2;
                }
                else
                {
                    // Going back to the first list, indexes 4 and 5 are remapped (to 6 and 7). Any
                    // other index is kept as it is.
                    objectNameBox.ItemsSource = ComboBoxObjectNameItems1;
                    ComboBoxObjectNameItems3.AddRange(ComboBoxObjectNameItems1);
                    if (a == 5)
                        objectNameBox.SelectedIndex = 7;
                    else if (a == 4)
                        objectNameBox.SelectedIndex = 6;
                }
            }
        }


        public decimal? PriceSum
        {
            get { return _priceSum; }
            set { this.RaiseAndSetIfChanged(ref _priceSum, value); }
        }

        public decimal? CreditSum
        {
            get { return _creditSum; }
            set { this.RaiseAndSetIfChanged(ref _creditSum, value); }
        }

        /// <summary>
        /// Setting it recomputes EnableHouse, which is true only for index 1 or 6, whichever list
        /// is bound.
        /// </summary>
        public int SelectedObjectName
        {
            get { return _selectedObjectName; }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedObjectName, value);
                EnableHouse = value == 1 | value == 6;
            }
        }

        /// <summary>
        /// Translates between the combo index and the stored object code. The getter passes indexes
        /// 0 to 3 through and adds 1 for non-investment or 3 for investment; for example, index 5
        /// gives code 6 or code 8. The setter is the inverse: codes 5 and 6 have no investment
        /// entry and become 0, and an unlisted code such as 4 leaves the index unchanged.
        /// </summary>
        public int SelectedObjectInOutName
        {
            get
            {
                if (_selectedObjectName < 4)
                    return _selectedObjectName;
                if (!_isInvestment)
                    return _selectedObjectName + 1;
                return _selectedObjectName + 3;
            }
            set
            {
                // Writes the field directly, so no change for SelectedObjectName is raised, and
                // EnableHouse is recomputed by hand below.
                switch (value)
                {
                    case 0: _selectedObjectName = 0; break;
                    case 1: _selectedObjectName = 1; break;
                    case 2: _selectedObjectName = 2; break;
                    case 3: _selectedObjectName = 3; break;

                    case 5: if (!_isInvestment) _selectedObjectName = 4; else _selectedObjectName = 0; break;
                    case 6: if (!_isInvestment) _selectedObjectName = 5; else _selectedObjectName = 0; break;
                    case 7: if (!_isInvestment) _selectedObjectName = 6; else _selectedObjectName = 4; break;
                    case 8: if (!_isInvestment) _selectedObjectName = 7; else _selectedObjectName = 5; break;
                }
                EnableHouse = _selectedObjectName == 1 | _selectedObjectName == 6;
            }
        }

        public int SelectedHousePurchase
        {
            get { return _selectedHousePurchase; }
            set { this.RaiseAndSetIfChanged(ref _selectedHousePurchase, value); }
        }

        public int SelectedRelationToOwner
        {
            get { return _selectedRelationToOwner; }
            set { this.RaiseAndSetIfChanged(ref _selectedRelationToOwner, value); }
        }

        public string ObjectNumber
        {
            get { return _objectNumber; }
            set
            {
                this.RaiseAndSetIfChanged(ref _objectNumber, value);
            }
        }

        public string ObjectPlace
        {
            get { return _objectPlace; }
            set
            {
                this.RaiseAndSetIfChanged(ref _objectPlace, value);
            }
        }

        /// <summary>
        /// Clamped to [mind, maxd]. With the default bounds, 1985-06-01 becomes 1990-01-01 and any
        /// 2026 date becomes 2025-12-31 23:59:59. It drives EnableDol only for non-investment
        /// items.
        /// </summary>
        public DateTime RegRightDate
        {
            get { return _regRightDate; }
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
                this.RaiseAndSetIfChanged(ref _regRightDate, value);
                if (IsKP)
                {
                    EnableDol = value.Year < 2014;
                }
            }
        }

        /// <summary>
        /// Uses the same clamp and bounds as RegRightDate, but drives EnableDol only for investment
        /// items.
        /// </summary>
        public DateTime ActDate
        {
            get { return _actDate; }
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
                this.RaiseAndSetIfChanged(ref _actDate, value);
                if (IsInvest)
                {
                    EnableDol = value.Year < 2014;
                }
            }
        }

        public int? ShareNumerator
        {
            get { return _shareNumerator; }
            set { this.RaiseAndSetIfChanged(ref _shareNumerator, value); }
        }

        public int? ShareDenominator
        {
            get { return _shareDenominator; }
            set { this.RaiseAndSetIfChanged(ref _shareDenominator, value); }
        }

        public ICommand ValidateAndAddCommand { get; }

        /// <summary>
        /// async void because it serves as a command handler. A validation message is shown in a
        /// modal popup and the dialog stays open either way. Only a clean validation reaches
        /// AddItem.
        /// </summary>
        private async void ValidateAndAddItem()
        {
            var validationMessage = ValidateFields();

            if (validationMessage != null)
            {
                var dialog = new ValidateDialogWindow
                {
                    ValidationMessage = validationMessage
                };
                await dialog.ShowDialog(_window);
                if (dialog.IsSkipped)
                    return;
                // Finds the field to focus by substring, so these texts must stay in step with
                // what ValidateFields returns. A message that matches none returns without moving
                // focus.
                if (validationMessage.Contains("Введите наименование объекта"))
                    _window.FindControl<Control>("ObjectName")?.Focus();
                else if (validationMessage.Contains("Введите способ приобретения дома"))
                    _window.FindControl<Control>("HousePurchase")?.Focus();
                else if (validationMessage.Contains("Введите признак налогоплательщика"))
                    _window.FindControl<Control>("RelationToOwner")?.Focus();
                else if (validationMessage.Contains("Введите код номера объекта"))
                    _window.FindControl<Control>("SelectedObjectCodeType")?.Focus();
                else if (validationMessage.Contains("Введите номер объекта"))
                    _window.FindControl<Control>("ObjectNumber")?.Focus();
                else if (validationMessage.Contains("Укажите место нахождения объекта"))
                    _window.FindControl<Control>("ObjectPlace")?.Focus();
                else if (validationMessage.Contains("Укажите значение знаменателя в поле Доля"))
                    _window.FindControl<Control>("ShareDenominator")?.Focus();
                else if (validationMessage.Contains("Укажите значение числителя в поле Доля"))
                    _window.FindControl<Control>("ShareNumerator")?.Focus();
                else if (validationMessage.Contains("В поле Доля числитель больше"))
                    _window.FindControl<Control>("ShareNumerator")?.Focus();
                return;
            }

            AddItem();
        }

        /// <summary>
        /// Returns the first failed check in form order, or null when every check passes. That
        /// order decides which field gets focus.
        /// </summary>
        public string? ValidateFields()
        {
            if (SelectedObjectName == 0)
                return "Введите наименование объекта";
            // House purchase is required only for object indexes 1 and 6, the same ones that turn
            // on EnableHouse.
            if (SelectedHousePurchase == 0)
                if (SelectedObjectName == 1 || SelectedObjectName == 6)
                    return "Введите способ приобретения дома";
            if (SelectedRelationToOwner == 0)
                return "Введите признак налогоплательщика";
            // A number made only of whitespace counts as empty.
            if (ObjectNumber.Trim() == String.Empty)
                return "Введите номер объекта";
            // Share checks apply only while shares are active. For example, 2/3 passes, 3/2 fails
            // the last check, and a 0 or blank in either part fails earlier.
            if (EnableDol)
                if (ShareDenominator == null || ShareDenominator == 0)
                    return "Укажите значение знаменателя в поле Доля";
            if (EnableDol)
                if (ShareNumerator == null || ShareNumerator == 0)
                    return "Укажите значение числителя в поле Доля";
            if (EnableDol)
                if (ShareDenominator < ShareNumerator)
                    return "В поле Доля числитель больше знаменателя. Это недопустимо";
            return null;
        }

        public ICommand CloseCommand { get; }
        /// <summary>
        /// Builds the result item. Blank sums and shares become 0, the combo index is converted
        /// back into a stored code, and dates are cut to midnight so that the 23:59:59 upper bound
        /// is stored as a plain date.
        /// </summary>
        void AddItem()
        {
            var item = new ConstructionObject
            {
                IsInvestment = IsInvest,
                PriceSum = PriceSum ?? 0,
                CreditSum = CreditSum ?? 0,
                ObjectName = (TypeBuyObjectEnum)(SelectedObjectInOutName),
                HousePurchase = (TypeHousePurchaseEnum)SelectedHousePurchase,
                RelationToOwner = (RelationToOwnerTypeEnum)SelectedRelationToOwner,
                ActDate = ActDate.Date,
                RegRightDate = RegRightDate.Date,
                ObjectNumber = ObjectNumber,
                ObjectPlace = ObjectPlace,
                ShareDenominator = ShareDenominator ?? 0,
                ShareNumerator = ShareNumerator ?? 0
            };
            // Closing with the item hands it to whoever awaits this window's ShowDialog.
            _window.Close(item);
           
        }

        /// <summary>
        /// Closes the window with no result value.
        /// </summary>
        void Close()
        {
            _window.Close();
        }
    }
}
