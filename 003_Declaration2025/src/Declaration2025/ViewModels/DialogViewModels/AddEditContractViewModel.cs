/*
 * Backs a dialog window that creates or edits a pension contribution contract record. Either
 * constructor fills the fields, blank for a new record or copied from a PensionPayment for
 * editing, limits the window's "ContractDate" picker and wires two commands. ValidateAndAddCommand
 * runs ValidateFields. On success AddItem closes the window with a new PensionPayment as the
 * dialog result; on failure a ValidateDialogWindow shows the message and focus moves to a matching
 * control. The flags IsDPS, IsDSZh and IsDV each push their enum value into ContractType, and
 * ContractType decides which checks ValidateFields runs.
 */
using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using InputClasses;
using ReactiveUI;

namespace Declaration2025.ViewModels.DialogViewModels
{
    public class AddEditContractViewModel : ReactiveObject
    {
        public ICommand ValidateAndAddCommand { get; }
        public ICommand CloseCommand { get; }
        /// <summary>
        /// The window this view model drives: used to find controls by name, to own the message
        /// dialog and to close with a result.
        /// </summary>
        private readonly Window _window;
        
        #region Свойства вьюмодели
        
        private string _inn;
        private string _kpp;
        private string _name;
        private string _contractNum;
        private DateTime _contractDate = new DateTime(2025, 1, 1);
        private TypePensionEnum _contractType;
        private decimal? _sum;
        private bool _isDPS;
        private bool _isDSZh;
        private bool _isDV;
        private decimal? _simplifiedReturnSum;
        private bool _isSimplified;
        /// <summary>
        /// Bounds that the ContractDate setter clamps to; they match the range set on the date
        /// picker.
        /// </summary>
        private DateTime maxd = new DateTime(2025, 12, 31, 23, 59, 59);
        private DateTime mind = new DateTime(1990, 1, 1);

        /// <summary>
        /// Edit constructor. Fields are assigned directly, so the item's date is not clamped and no
        /// change notifications fire. The switch then goes through the flag properties. An unknown
        /// type falls back to IsDPS, which overwrites ContractType with DPS_agreement.
        /// SVNP_additional sets IsDV, whose setter blanks the name, INN, KPP and number just copied
        /// and resets the date to 1 January 2025.
        /// </summary>
        public AddEditContractViewModel(Window window, PensionPayment item)
        {
            _window = window;
            // When the window holds no CalendarDatePicker named "ContractDate", the picker limits
            // are skipped.
            var control = _window.FindControl<CalendarDatePicker>("ContractDate");
            if (control != null)
            {
                control.DisplayDateStart = new DateTime(1990, 1, 1);
                control.DisplayDateEnd = new DateTime(2025, 12, 31, 23, 59, 59);
            }
            _inn = item.INN;
            _kpp = item.KPP;
            _name = item.Name;
            _contractNum = item.ContractNumber;
            _contractDate = item.ContractDate;
            _contractType = item.TypePension;
            _sum = item.PaymentsSum;
            _isSimplified = item.IsSimplified;
            _simplifiedReturnSum = item.SimplifiedReturnSum;
            switch (item.TypePension)
            {
                case TypePensionEnum.DPS_agreement:
                    IsDPS = true;
                    break;
                case TypePensionEnum.DSZh_agreement:
                    IsDSZh = true;
                    break;
                case TypePensionEnum.SVNP_additional:
                    IsDV = true;
                    break;
                default:
                    IsDPS = true;
                    break;
            }
            ValidateAndAddCommand = ReactiveCommand.Create(ValidateAndAddItem);
            CloseCommand = ReactiveCommand.Create(Close);
        }

        /// <summary>
        /// New-record constructor: text fields start empty rather than null, the date at 1 January
        /// 2025 and the type at DPS_agreement through IsDPS; Sum stays null until entered.
        /// </summary>
        public AddEditContractViewModel(Window window)
        {
            _window = window;
            _inn = string.Empty;
            _kpp = string.Empty;
            _contractNum = string.Empty;
            _name = string.Empty;
            var control = _window.FindControl<CalendarDatePicker>("ContractDate");
            if (control != null)
            {
                control.DisplayDateStart = new DateTime(1990, 1, 1);
                control.DisplayDateEnd = new DateTime(2025, 12, 31, 23, 59, 59);
            }
            ContractDate = new DateTime(2025, 1, 1);
            IsDPS = true;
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

        /// <summary>
        /// Turning simplified mode off also clears SimplifiedReturnSum, so AddItem then stores 0
        /// for it.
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

        public TypePensionEnum ContractType
        {
            get => _contractType;
            set => this.RaiseAndSetIfChanged(ref _contractType, value);
        }

        /// <summary>
        /// Setting this to true makes ContractType DPS_agreement, while setting it to false changes
        /// nothing else, so the type follows whichever flag was last set to true.
        /// </summary>
        public bool IsDPS
        {
            get => _isDPS;
            set
            {
                this.RaiseAndSetIfChanged(ref _isDPS, value);
                if (value) ContractType = TypePensionEnum.DPS_agreement;
            }
        }

        public bool IsDSZh
        {
            get => _isDSZh;
            set
            {
                this.RaiseAndSetIfChanged(ref _isDSZh, value);
                if (value) ContractType = TypePensionEnum.DSZh_agreement;
            }
        }

        /// <summary>
        /// Choosing this type also blanks the organisation fields and resets the date;
        /// ValidateFields does not check those fields for SVNP_additional.
        /// </summary>
        public bool IsDV
        {
            get => _isDV;
            set
            {
                this.RaiseAndSetIfChanged(ref _isDV, value);
                if (value) 
                {
                    ContractName = "";
                    INN = "";
                    KPP = "";
                    ContractNum = "";
                    ContractDate = new DateTime(2025, 1, 1);
                    ContractType = TypePensionEnum.SVNP_additional;
                }
            }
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

        public string ContractName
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
        /// Out-of-range values are clamped rather than rejected: 2030-05-01 is stored as 2025-12-31
        /// 23:59:59, and 1985-03-01 as 1990-01-01.
        /// </summary>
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

        #endregion
        
        /// <summary>
        /// Builds a fresh PensionPayment instead of changing the one given to the edit constructor,
        /// maps null sums to 0 and closes the window with it as the dialog result.
        /// </summary>
        private void AddItem()
        {
            var newItem = new PensionPayment
            {
                Name = ContractName,
                ContractNumber = ContractNum,
                INN = INN,
                KPP = KPP,
                ContractDate = ContractDate,
                PaymentsSum = Sum ?? 0,
                TypePension = ContractType,
                IsSimplified = IsSimplified,
                SimplifiedReturnSum = SimplifiedReturnSum ?? 0
            };
            _window.Close(newItem);
        }
        
        /// <summary>
        /// Returns the first failed check's message, or null when all pass. For every type except
        /// SVNP_additional it checks name, INN, KPP, number and, in simplified mode, the sum cap
        /// and the return range. The nonzero-sum check at the end runs for every type.
        /// </summary>
        public string ValidateFields()
        {
            int SimplifiedFixatedSum = 150000; // На большие фиксированные взносы не предоставляется налоговый вычет, он ограничен
            // Проверки
            if (ContractType != TypePensionEnum.SVNP_additional)
            {
                if (string.IsNullOrWhiteSpace(ContractName)) 
                    return "Введите наименование организации или фонда";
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
                // The simplified checks run only when a sum was entered; a null sum falls through
                // to the sum check below.
                if ((IsSimplified) && (Sum != null))
                { 
                    // The limit is strict: 150000 passes, 150000.01 fails.
                    if (Sum > SimplifiedFixatedSum)
                        return "Сумму взносов следует искусственно ограничить до 150 тысяч рублей, " +
                               "поскольку на большую сумму вычет в упрощенном порядке не мог быть предоставлен";
                    // Bounds are 13% and 22% of Sum, each rounded by decimal Math.Round's default
                    // to-even rule. Sum 100000 gives 13000 to 22000, and Sum 10 gives 1 to 2. A
                    // null return sum makes both comparisons false, so it fails this check too.
                    if (!((SimplifiedReturnSum >= Math.Round(0.13m * Sum!.Value)) &&
                          (SimplifiedReturnSum <= Math.Round(0.22m * Sum!.Value))))
                        return
                            "Сумма средств, возвращенных в упрощенном порядке, обязана находиться в " +
                            "диапазоне от 13% до 22% от предоставленного в упрощенном порядке вычета. В случае, " +
                            "если упрощенный вычет предоставлялся только на часть взносов, разделите взносы на две " +
                            "части и внесите данные по отдельности";
                }
            }
            if ((Sum==null) || (Sum == 0))
                return "Введите сумму взносов";
            return null;
        }
        
        /// <summary>
        /// Runs as the body of ValidateAndAddCommand and awaits the modal message dialog before
        /// deciding anything else.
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
                
                // When the dialog reports IsSkipped, the method stops without focusing or adding.
                // Otherwise the branches below pick a control by fixed substrings of the message.
                // The first match wins, and a message matching none leaves focus unchanged.
                if (dialog.IsSkipped) return;

                // Set focus to appropriate field
                if (validationMessage.Contains("или фонда"))
                {
                    var ContractNameBox = _window.FindControl<Control>("ContractName");
                    ContractNameBox?.Focus();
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
