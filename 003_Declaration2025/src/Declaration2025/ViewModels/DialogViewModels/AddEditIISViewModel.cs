/*
 * Backs a dialog window that creates or edits an individual investment account record. Either
 * constructor fills the fields, blank for a new record or copied from an
 * IndividualInvestmentAccount for editing, limits the "ContractDate" and "IISDate" pickers to 1990
 * through 2025 and wires two commands. ValidateAndAddCommand runs ValidateFields. On success
 * AddItem closes the window with a new IndividualInvestmentAccount as the dialog result; on
 * failure a ValidateDialogWindow shows the message and focus moves to a matching control. There is
 * no contract type here, so no check depends on one.
 */
using System;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Input;
using InputClasses;
using ReactiveUI;

namespace Declaration2025.ViewModels.DialogViewModels
{
    public class AddEditIISViewModel : ReactiveObject
    {
        private readonly Window _window;
        public ICommand ValidateAndAddCommand { get; }
        public ICommand CloseCommand { get; }

        #region Свойства вьюмодели
        private string _inn;
        private string _kpp;
        private string _name;  
        private string _contractNum;
        private DateTime _contractDate = new DateTime(2025, 1, 1);
        private DateTime _iISDate = new DateTime(2025, 1, 1);
        private decimal? _sum;
        private decimal? _simplifiedReturnSum;
        private bool _isSimplified;
        /// <summary>
        /// Clamp bounds shared by the ContractDate and IISDate setters; they match the picker
        /// limits.
        /// </summary>
        private DateTime maxd = new DateTime(2025, 12, 31, 23, 59, 59);
        private DateTime mind = new DateTime(1990, 1, 1);

        /// <summary>
        /// Edit constructor. Values are copied straight into fields, so dates from the item are not
        /// clamped and no change notifications fire.
        /// </summary>
        public AddEditIISViewModel(Window window, IndividualInvestmentAccount item)
        {
            _window = window;
            var contractDatePicker = _window.FindControl<CalendarDatePicker>("ContractDate");
            if (contractDatePicker != null)
            {
                contractDatePicker.DisplayDateStart = new DateTime(1990, 1, 1);
                contractDatePicker.DisplayDateEnd = new DateTime(2025, 12, 31, 23, 59, 59);
            }
            var iISDatePicker = _window.FindControl<CalendarDatePicker>("IISDate");
            if (iISDatePicker != null)
            {
                iISDatePicker.DisplayDateStart = new DateTime(1990, 1, 1);
                iISDatePicker.DisplayDateEnd = new DateTime(2025, 12, 31, 23, 59, 59);
            }
            _inn = item.INN;
            _kpp = item.KPP;
            _name = item.Name;
            _contractNum = item.ContractNumber;
            _contractDate = item.ContractDate;
            _iISDate = item.AccountOpenDate;
            _sum = item.InvestmentSum;
            _isSimplified = item.IsSimplified;
            _simplifiedReturnSum = item.SimplifiedReturnSum;
            ValidateAndAddCommand = ReactiveCommand.Create(ValidateAndAddItem);
            CloseCommand = ReactiveCommand.Create(Close);
        }

        /// <summary>
        /// New-record constructor: text fields start empty rather than null, both dates at 1
        /// January 2025, and Sum and SimplifiedReturnSum stay null.
        /// </summary>
        public AddEditIISViewModel(Window window)
        {
            _inn = string.Empty;
            _kpp = string.Empty;
            _contractNum = string.Empty;
            _name = string.Empty;
            _window = window;
            var contractDatePicker = _window.FindControl<CalendarDatePicker>("ContractDate");
            if (contractDatePicker != null)
            {
                contractDatePicker.DisplayDateStart = new DateTime(1990, 1, 1);
                contractDatePicker.DisplayDateEnd = new DateTime(2025, 12, 31, 23, 59, 59);
            }
            var iISDatePicker = _window.FindControl<CalendarDatePicker>("IISDate");
            if (iISDatePicker != null)
            {
                iISDatePicker.DisplayDateStart = new DateTime(1990, 1, 1);
                iISDatePicker.DisplayDateEnd = new DateTime(2025, 12, 31, 23, 59, 59);
            }
            _contractDate = new DateTime(2025, 1, 1);
            _iISDate = new DateTime(2025, 1, 1);
            ValidateAndAddCommand = ReactiveCommand.Create(ValidateAndAddItem);
            CloseCommand = ReactiveCommand.Create(Close);
        }

        public decimal? Sum
        {
            get => _sum;
            set => this.RaiseAndSetIfChanged(ref _sum, value);
        }
        
        public decimal? SimplifiedReturnSum
        {
            get => _simplifiedReturnSum;
            set => this.RaiseAndSetIfChanged(ref _simplifiedReturnSum, value);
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

        public string Name
        {
            get => _name;
            set => this.RaiseAndSetIfChanged(ref _name, value);
        }

        public string ContractNum
        {
            get => _contractNum;
            set => this.RaiseAndSetIfChanged(ref _contractNum, value);
        }

        /// <summary>
        /// Turning simplified mode off clears SimplifiedReturnSum, so ValidateFields skips the
        /// return checks and AddItem stores 0.
        /// </summary>
        public bool IsSimplified
        {
            get => _isSimplified;
            set
            {
                this.RaiseAndSetIfChanged(ref _isSimplified, value);
                if (!value)
                {
                    SimplifiedReturnSum = null;
                }
            }
        }

        public DateTime ContractDate
        {
            get => _contractDate;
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
                this.RaiseAndSetIfChanged(ref _contractDate, value);
            }
        }

        /// <summary>
        /// Clamps like ContractDate: 2030-05-01 becomes 2025-12-31 23:59:59. The two dates are not
        /// checked against each other.
        /// </summary>
        public DateTime IISDate
        {
            get => _iISDate;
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
                this.RaiseAndSetIfChanged(ref _iISDate, value);
            }
        }

        #endregion
        
        /// <summary>
        /// Builds a new IndividualInvestmentAccount rather than changing the edited one, maps null
        /// sums to 0 and hands it back as the window's dialog result.
        /// </summary>
        private void AddItem()
        {
            var newItem = new IndividualInvestmentAccount()
            {
                Name = Name,
                ContractNumber = ContractNum,
                INN = INN,
                KPP = KPP,
                ContractDate = ContractDate,
                AccountOpenDate = IISDate,
                InvestmentSum = Sum ?? 0,
                IsSimplified = IsSimplified,
                SimplifiedReturnSum = SimplifiedReturnSum ?? 0
            };
            _window.Close(newItem);
        }
        
        /// <summary>
        /// Returns the message of the first failing check, in the order name, INN, KPP, number,
        /// sum, simplified return; null means every check passed.
        /// </summary>
        public string ValidateFields()
        {
            if (string.IsNullOrWhiteSpace(Name)) 
                return "Введите наименование участника рынка ценных бумаг";
            // Only result codes 1, 3 and 5 produce a message; any other code lets validation
            // continue.
            switch (MathFunc.BasicChecks.CheckINN(INN, MathFunc.CheckInnTypeEnum.UInn))
            {
                case 1:
                    return "Введите ИНН";
                case 3:
                    return "Длина ИНН должна быть равна 10";
                case 5:
                    return "ИНН введен неверно";
            }

            switch (MathFunc.BasicChecks.CheckKPP(KPP))
            {
                case 1:
                    return "Введите КПП";
                case 2:
                    return "Длина КПП должна быть равна 9";
            }
            if (string.IsNullOrWhiteSpace(ContractNum)) 
                return "Введите номер договора";
            // A null or zero sum returns here, so Sum has a nonzero value inside the simplified
            // block below.
            if ((Sum==null) || (Sum == 0)) 
                return "Введите сумму взносов";
            if ((IsSimplified) && (Sum != 0))
            {
                // A missing return sum gets its own message here. Otherwise the bounds are 13% and
                // 22% of Sum, rounded by decimal Math.Round's default to-even rule. Sum 50000
                // gives 6500 to 11000, and Sum 10 gives 1 to 2.
                switch (SimplifiedReturnSum)
                {
                    case null:
                        return "Не указана сумма средств, возвращенных в упрощенном порядке";
                    default:
                        if ((SimplifiedReturnSum < Math.Round((Sum!.Value * 0.13m))) ||
                            (SimplifiedReturnSum > Math.Round((Sum!.Value * 0.22m))))
                            return "Сумма средств, возвращенных в упрощенном порядке обязана находиться в " +
                                   "диапазоне от 13% до 22% от предоставленного в упрощенном порядке вычета (суммы внесенных средств)";
                        break;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Runs as the body of ValidateAndAddCommand and awaits the modal dialog. If the dialog
        /// reports IsSkipped, the method returns without focusing or adding.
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
                
                if (dialog.IsSkipped) return;
                
                // Controls are picked by fixed substrings of the message, and the first match
                // wins. "упрощенном" is tested before "сумм" because the missing-return message
                // contains both, so that message focuses the "Return" box rather than "Sum". A
                // message matching none leaves focus unchanged.
                if (validationMessage.Contains("рынка"))
                {
                    var nameBox = _window.FindControl<Control>("Name");
                    nameBox?.Focus();
                }
                else if (validationMessage.Contains("ИНН"))
                {
                    var innBox = _window.FindControl<Control>("INN");
                    innBox?.Focus();
                }
                else if (validationMessage.Contains("КПП"))
                {
                    var kppBox = _window.FindControl<Control>("KPP");
                    kppBox?.Focus();
                }
                else if (validationMessage.Contains("номер"))
                {
                    var contractNumBox = _window.FindControl<Control>("ContractNum");
                    contractNumBox?.Focus();
                }
                else if (validationMessage.Contains("упрощенном"))
                {
                    var simplifiedReturnSumBox = _window.FindControl<Control>("Return");
                    simplifiedReturnSumBox?.Focus();
                }
                else if (validationMessage.Contains("сумм"))
                {
                    var sumBox = _window.FindControl<Control>("Sum");
                    sumBox?.Focus();
                }
                return;
            }
            AddItem();
        }
        
        /// <summary>
        /// Closes without a result, so the caller receives no item.
        /// </summary>
        private void Close()
        {
            _window.Close();
        }
    }
}
