/*
 * Backs the refund bank-details tab. Each of the BIK, card, account-number and sum setters stores
 * the value in its own field and also in the held DeclarationClass, so the declaration tracks what
 * was last typed. The declaration is taken from the service in the constructor and later replaced
 * by LoadToView. ValidateAndHandle runs the shared field validation on the service's current
 * declaration and shows a dialog. Unless the user skips, it returns to the refund tab and tints
 * one input field, and editing that field afterward resets its brush to white.
 */
using Avalonia.Controls;
using Avalonia.Media;
using Declaration2025.Services;
using Declaration2025.Utilities;
using System.Threading.Tasks;
using ReactiveUI;
using InputClasses;

namespace Declaration2025.ViewModels;

// Вкладка "С какого счета вернуть"
public class BankTabViewModel : ReactiveObject
{
    private readonly IService _service;
    private readonly IWindowService _windowService;

    private string _bIK;
    private string _card;

    private int _selectedAccountType;
    private string _accountNumber;
    
    private decimal? _sum;
    private bool _visibleSum;

    private DeclarationClass _declaration;

    /// <summary>
    /// Starts with the same full-sum hint that VisibleSum restores when set to false.
    /// </summary>
    private string _infoText = "Заявление на возврат cформируется на всю сумму к возврату, полученную по результатам расчета";
    /// <summary>
    /// Background brushes bound to the three inputs: white means no error, and ValidateAndHandle
    /// swaps in a highlight brush.
    /// </summary>
    private IBrush _colorBIK = Brushes.White;
    private IBrush _colorCard = Brushes.White;
    private IBrush _colorAccNum = Brushes.White;


    public BankTabViewModel(IService service, IWindowService windowService)
    {
        _service = service;
        // The service's current declaration is captured once here, and the setters write into this
        // instance until LoadToView swaps it.
        _declaration = _service.GetCurrentDeclarationClass();
        _windowService = windowService;
        
        // Инициализация свойств
        _bIK = string.Empty;
        _card = string.Empty;
        _accountNumber = string.Empty;
    }
    
    public IBrush ColorBIK
    {
        get => _colorBIK;
        set => this.RaiseAndSetIfChanged(ref _colorBIK, value);
    }
    
    public IBrush ColorCard
    {
        get => _colorCard;
        set => this.RaiseAndSetIfChanged(ref _colorCard, value);
    }
    
    public IBrush ColorAccNum
    {
        get => _colorAccNum;
        set => this.RaiseAndSetIfChanged(ref _colorAccNum, value);
    }
    public string BIK
    {
        get => _bIK;
        set
        {
            this.RaiseAndSetIfChanged(ref _bIK, value);
            _declaration.BIK = value;
            // Any edit clears a validation highlight left on this field by ValidateAndHandle.
            ColorBIK = Brushes.White;
        }
    }
    
    public string Card
    {
        get => _card;
        set
        {
            this.RaiseAndSetIfChanged(ref _card, value);
            _declaration.Card = value;
            ColorCard = Brushes.White;
        }
    }
    
    public decimal? Sum
    {
        get => _sum;
        set
        {
            this.RaiseAndSetIfChanged(ref _sum, value);
            // A cleared (null) sum is stored in the declaration as 0.
            _declaration.ReturnSum = value ?? 0;
        }
    }
    
    public bool VisibleSum
    {
        get => _visibleSum;
        set
        {
            this.RaiseAndSetIfChanged(ref _visibleSum, value);
            // True switches the hint to the corrected-declaration text, which asks for only the
            // difference from amounts already returned. False restores the default full-sum text.
            if (value)
            {
                InfoText = "При заполнении раздела Задание условий вы указали номер корректировки, из чего следует, что вы подаете уточненную декларацию. Если сумма возврата по уточненной декларации превышает суммы возвратов по ранее поданным декларациям за 2025 год, то в заявлении на возврат нужно указать разницу между суммой к возврату по данной декларации и теми суммами, которые вам уже вернули. В противном случае данный раздел заполнять не нужно (для этого разделе Задание условий снимите галочку Сформировать заявление о возврате налога в рамках декларации)";
            }
            else
            {
                InfoText = "Заявление на возврат cформируется на всю сумму к возврату, полученную по результатам расчета";
            }
        }
    }
    
    public string AccountNumber
    {
        get => _accountNumber;
        set
        {
            this.RaiseAndSetIfChanged(ref _accountNumber, value);
            _declaration.AccountNumber = value;
            ColorAccNum = Brushes.White;
        }
    }

    public string InfoText
    {
        get => _infoText;
        set => this.RaiseAndSetIfChanged(ref _infoText, value);
    }

    /// <summary>
    /// Заполнение данными вкладки Банковского счета для возврата
    /// </summary>
    /// <param name="declarationClass"></param>
    public void LoadToView(DeclarationClass declarationClass)
    {
        // These setters run before _declaration is reassigned, so each value is also copied into
        // the declaration held until now, and all three highlights reset to white.
        BIK = declarationClass.BIK;
        AccountNumber = declarationClass.AccountNumber;
        Card = declarationClass.Card;
        Sum = declarationClass.ReturnSum;
        _declaration = declarationClass;
    }

    /// <summary>
    /// Подсвечивает свечкой, если есть ошибка в условиях расчета или в заполнении
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public async Task<bool> ValidateAndHandle(object sender, SelectionChangedEventArgs e)
    {
        // Validates the service's current declaration, which need not be the instance held in
        // _declaration.
        var declarationClass = _service.GetCurrentDeclarationClass();
        var validationMessage = WindowValidations.ValidateFields(declarationClass); // отдаст ошибку для подсветки, затем вернуться назад

        if (validationMessage is not null)
        {
            var dialog = new ValidateDialogWindow
            {
                ValidationMessage = validationMessage
            };
    
            // Awaits the modal dialog, so IsSkipped is read only after it closes.
            await dialog.ShowDialog(_windowService.GetMainWindow());

            if (!dialog.IsSkipped)
            {
                // Reselects the refund tab by its control name so the user lands back on these
                // fields.
                _windowService.GetMainWindow().GetControl<TabItem>("TabItem_ReturnPayment").IsSelected = true;
                
                // Only the first matching keyword is highlighted, checked in the order БИК, карты,
                // банковского. A message matching none of them still returns true with no field
                // tinted.
                if (validationMessage.Contains("БИК"))
                {
                    ColorBIK = new SolidColorBrush(Color.Parse("#ffcbc8"));
                }
                else if (validationMessage.Contains("карты"))
                {
                    ColorCard = new SolidColorBrush(Color.Parse("#ffcbc8"));
                }
                else if (validationMessage.Contains("банковского"))
                {
                    ColorAccNum = new SolidColorBrush(Color.Parse("#ffcbc8"));
                }
                
                // Marking the selection change handled and returning true tells the caller to
                // stop; returning false lets the tab switch go on.
                e.Handled = true;
                return true; // Остановить дальнейшие действия
            }
        }

        return false; // Продолжить обработку
    }
}
