/*
 * Backs a dialog that closes with a new LongTermAgreement or with no result. Both constructors
 * store the window, set the date picker bounds, fill or default the fields and create the two
 * commands. Setting any of the three type flags to true writes TypeDS. OK runs ValidateFields,
 * which returns the first failing message. That message is shown in a ValidateDialogWindow and,
 * unless IsSkipped is set, focus moves to the control the message names. When all checks pass,
 * AddItem closes the window with the record.
 */
using System;
using System.Windows.Input;
using Avalonia.Controls;
using InputClasses;
using ReactiveUI;

namespace Declaration2025.ViewModels.DialogViewModels
{
    /// <summary>
    /// Dialog view model for adding or editing a long-term savings agreement. It works like the
    /// IIS and contract dialogs; the three radio flags pick TypeDS, and the window is closed with
    /// the LongTermAgreement as the result.
    /// </summary>
    public class AddEditLongTermViewModel : ReactiveObject
    {
        /// <summary>
        /// Used to find the date picker and the focus targets by name, and closed with the result.
        /// </summary>
        private readonly Window _window;
        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }

        #region Свойства вьюмодели
        private string _inn;
        private string _kpp;
        private string _name;
        private string _contractNum;
        private DateTime _contractDate = new DateTime(2025, 1, 1);
        /// <summary>
        /// Keeps the enum default until a flag setter runs; both constructors set one of the flags.
        /// </summary>
        private TypeDSEnum _typeDS;
        private bool _isNonStatePension;
        private bool _isLongTermSavings;
        private bool _isLifeInsurance;
        private bool _isChild;
        private decimal? _sum;
        private decimal? _simplifiedReturnSum;
        private bool _isSimplified;
        /// <summary>
        /// Bounds for ContractDate, matching the picker's DisplayDateStart and DisplayDateEnd.
        /// </summary>
        private DateTime maxd = new DateTime(2025, 12, 31, 23, 59, 59);
        /// <summary>
        /// Together with maxd, the ContractDate setter keeps dates between 1 January 1990 and 31
        /// December 2025 23:59:59.
        /// </summary>
        private DateTime mind = new DateTime(1990, 1, 1);

        /// <summary>
        /// Edit constructor. Fields are filled directly; the type flag goes through its property,
        /// which also sets TypeDS.
        /// </summary>
        public AddEditLongTermViewModel(Window window, LongTermAgreement item)
        {
            _window = window;
            SetDateBounds();
            _inn = item.INN;
            _kpp = item.KPP;
            _name = item.Name;
            _contractNum = item.ContractNumber;
            // Assigned to the field, so a stored date outside the bounds stays as it is instead of
            // being clamped by the setter.
            _contractDate = item.ContractDate;
            _isChild = item.IsChild;
            _sum = item.InvestmentSum;
            _isSimplified = item.IsSimplified;
            _simplifiedReturnSum = item.SimplifiedReturnSum;
            // Every TypeDS other than DS_agreement and DSZh_agreement, NPO_agreement included,
            // falls to the default and turns on the pension flag.
            switch (item.TypeDS)
            {
                case TypeDSEnum.DS_agreement:
                    IsLongTermSavings = true;
                    break;
                case TypeDSEnum.DSZh_agreement:
                    IsLifeInsurance = true;
                    break;
                default:
                    IsNonStatePension = true;
                    break;
            }
            OkCommand = ReactiveCommand.Create(ValidateAndAddItem);
            CancelCommand = ReactiveCommand.Create(Close);
        }

        /// <summary>
        /// New-record constructor. Strings start empty, the date at 1 January 2025, the type at
        /// the non-state pension agreement.
        /// </summary>
        public AddEditLongTermViewModel(Window window)
        {
            _window = window;
            _inn = string.Empty;
            _kpp = string.Empty;
            _name = string.Empty;
            _contractNum = string.Empty;
            SetDateBounds();
            IsNonStatePension = true;
            OkCommand = ReactiveCommand.Create(ValidateAndAddItem);
            CancelCommand = ReactiveCommand.Create(Close);
        }

        /// <summary>
        /// If the window has no CalendarDatePicker named ContractDate, nothing happens and only the
        /// clamping in the ContractDate setter limits the date.
        /// </summary>
        private void SetDateBounds()
        {
            var control = _window.FindControl<CalendarDatePicker>("ContractDate");
            if (control != null)
            {
                control.DisplayDateStart = mind;
                control.DisplayDateEnd = maxd;
            }
        }

        public TypeDSEnum TypeDS
        {
            get => _typeDS;
            set => this.RaiseAndSetIfChanged(ref _typeDS, value);
        }

        public bool IsNonStatePension
        {
            get => _isNonStatePension;
            // A false value never changes TypeDS, and this setter does not clear the other two
            // flags.
            set
            {
                this.RaiseAndSetIfChanged(ref _isNonStatePension, value);
                if (value) TypeDS = TypeDSEnum.NPO_agreement;
            }
        }

        public bool IsLongTermSavings
        {
            get => _isLongTermSavings;
            set
            {
                this.RaiseAndSetIfChanged(ref _isLongTermSavings, value);
                if (value) TypeDS = TypeDSEnum.DS_agreement;
            }
        }

        public bool IsLifeInsurance
        {
            get => _isLifeInsurance;
            set
            {
                this.RaiseAndSetIfChanged(ref _isLifeInsurance, value);
                if (value) TypeDS = TypeDSEnum.DSZh_agreement;
            }
        }

        public string Name
        {
            get => _name;
            set => this.RaiseAndSetIfChanged(ref _name, value);
        }

        public string INN
        {
            get => _inn;
            set => this.RaiseAndSetIfChanged(ref _inn, value);
        }

        public string KPP
        {
            get => _kpp;
            set => this.RaiseAndSetIfChanged(ref _kpp, value);
        }

        public string ContractNum
        {
            get => _contractNum;
            set => this.RaiseAndSetIfChanged(ref _contractNum, value);
        }

        public DateTime ContractDate
        {
            get => _contractDate;
            // Clamped to the range mind to maxd, like the other contract dialogs.
            set
            {
                // Example: 1 March 2026 becomes 31 December 2025 23:59:59, and 1 June 1985 becomes
                // 1 January 1990.
                if (value > maxd) value = maxd;
                if (value < mind) value = mind;
                this.RaiseAndSetIfChanged(ref _contractDate, value);
            }
        }

        public bool IsChild
        {
            get => _isChild;
            set => this.RaiseAndSetIfChanged(ref _isChild, value);
        }

        public decimal? Sum
        {
            get => _sum;
            set => this.RaiseAndSetIfChanged(ref _sum, value);
        }

        public bool IsSimplified
        {
            get => _isSimplified;
            set
            {
                this.RaiseAndSetIfChanged(ref _isSimplified, value);
                // Unticking clears the refund sum, so AddItem then stores 0 for it.
                if (!value) SimplifiedReturnSum = null;
            }
        }

        public decimal? SimplifiedReturnSum
        {
            get => _simplifiedReturnSum;
            set => this.RaiseAndSetIfChanged(ref _simplifiedReturnSum, value);
        }
        #endregion

        /// <summary>
        /// Only ValidateAndAddItem calls this, after ValidateFields returns null. A null Sum or
        /// SimplifiedReturnSum is stored as 0.
        /// </summary>
        private void AddItem()
        {
            var newItem = new LongTermAgreement
            {
                TypeDS = TypeDS,
                Name = Name,
                INN = INN,
                KPP = KPP,
                ContractNumber = ContractNum,
                ContractDate = ContractDate,
                IsChild = IsChild,
                InvestmentSum = Sum ?? 0,
                IsSimplified = IsSimplified,
                SimplifiedReturnSum = SimplifiedReturnSum ?? 0
            };
            // Closing with newItem makes it the dialog's result.
            _window.Close(newItem);
        }

        /// <summary>
        /// Checks run in field order and the first failure is returned, as in the IIS dialog.
        /// </summary>
        public string ValidateFields()
        {
            if (string.IsNullOrWhiteSpace(Name))
                return "Введите наименование организации или фонда";
            // Only results 1, 3 and 5 produce a message; any other value from CheckINN counts as
            // passing.
            switch (MathFunc.BasicChecks.CheckINN(INN, MathFunc.CheckInnTypeEnum.UInn))
            {
                case 1:
                    return "Введите ИНН";
                case 3:
                    return "Длина ИНН должна быть равна 10";
                case 5:
                    return "ИНН введен неверно";
            }
            // Only results 1 and 2 fail; any other value from CheckKPP counts as passing.
            switch (MathFunc.BasicChecks.CheckKPP(KPP))
            {
                case 1:
                    return "Введите КПП";
                case 2:
                    return "Длина КПП должна быть равна 9";
            }
            if (string.IsNullOrWhiteSpace(ContractNum))
                return "Введите номер договора";
            // A zero sum counts as missing, the same as an empty one.
            if ((Sum == null) || (Sum == 0))
                return "Введите сумму взносов";
            if (IsSimplified)
            {
                if (SimplifiedReturnSum == null)
                    return "Не указана сумма средств, возвращенных в упрощенном порядке";
                // Sum is non-null at this point, because the check above already returned.
                // Math.Round on a decimal rounds to whole units. For example, Sum 10 000 allows 1
                // 300 to 2 200, and Sum 105 gives 13.65 → 14 and 23.1 → 23, so 14 to 23 is
                // allowed.
                if ((SimplifiedReturnSum < Math.Round(Sum!.Value * 0.13m)) ||
                    (SimplifiedReturnSum > Math.Round(Sum!.Value * 0.22m)))
                    return "Сумма средств, возвращенных в упрощенном порядке обязана находиться в " +
                           "диапазоне от 13% до 22% от предоставленного в упрощенном порядке вычета (суммы внесенных средств)";
            }
            // Null means every check passed.
            return null;
        }

        private async void ValidateAndAddItem()
        {
            var validationMessage = ValidateFields();
            if (validationMessage != null)
            {
                var dialog = new ValidateDialogWindow
                {
                    ValidationMessage = validationMessage
                };
                // Waits until the message window closes before deciding what to do next.
                await dialog.ShowDialog(_window);
                if (dialog.IsSkipped) return;
                // "упрощенном" comes before "сумм": the refund messages contain both.
                string target = null;
                // Message substrings are mapped back to control names, so any change to a message
                // in ValidateFields must keep its substring here. A message with no match leaves
                // focus where it is.
                if (validationMessage.Contains("или фонда")) target = "Name";
                else if (validationMessage.Contains("ИНН")) target = "INN";
                else if (validationMessage.Contains("КПП")) target = "KPP";
                else if (validationMessage.Contains("номер")) target = "ContractNum";
                else if (validationMessage.Contains("упрощенном")) target = "SimplifiedReturnSum";
                else if (validationMessage.Contains("сумм")) target = "Sum";
                // A missing control is skipped through the null-conditional call.
                if (target != null) _window.FindControl<Control>(target)?.Focus();
                // The dialog stays open so the user can correct the field.
                return;
            }
            AddItem();
        }

        /// <summary>
        /// Closes with no result, so no record is returned to the caller.
        /// </summary>
        private void Close()
        {
            _window.Close();
        }
    }
}
