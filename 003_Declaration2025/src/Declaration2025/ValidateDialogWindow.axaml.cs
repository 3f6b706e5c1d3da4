using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Declaration2025;

/// <summary>
/// Message shown by the validations and by the questions of the main window. In the validation
/// layout (SP_Validate) Button1 goes back to fix the field and the second button skips the check
/// (IsSkipped); in the question layout (SP_Message) the answer is left in Result. Closing the
/// window otherwise neither skips nor answers yes or no.
/// </summary>
public partial class ValidateDialogWindow : Window
{
    public enum ResultEnum { Yes, No, Cancel }

    public ResultEnum Result { get; private set; } = ResultEnum.Cancel;

    public bool IsSkipped { get; private set; }

    public string ValidationMessage
    {
        get => TB_Message.Text;
        set => TB_Message.Text = value;
    }

    /// <summary>
    /// A warning only informs: one button closes it and there is nothing to skip.
    /// </summary>
    public bool IsWarning
    {
        get => _isWarning;
        set
        {
            _isWarning = value;
            Button1.Content = value ? "ОК" : "Исправить";
            Title = value ? "Предупреждение" : "Проверка данных";
        }
    }
    private bool _isWarning;

    public ValidateDialogWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Callers that turn Button1 into "Закрыть" show a plain message, so skipping is not offered.
    /// </summary>
    protected override void OnOpened(EventArgs e)
    {
        base.OnOpened(e);
        Button2.IsVisible = Equals(Button1.Content, "Исправить");
    }

    private void Fix_Click(object sender, RoutedEventArgs e) => Close();

    private void Skip_Click(object sender, RoutedEventArgs e)
    {
        IsSkipped = true;
        Close();
    }

    private void Yes_Click(object sender, RoutedEventArgs e) => Answer(ResultEnum.Yes);
    private void No_Click(object sender, RoutedEventArgs e) => Answer(ResultEnum.No);
    private void Cancel_Click(object sender, RoutedEventArgs e) => Answer(ResultEnum.Cancel);

    private void Answer(ResultEnum result)
    {
        Result = result;
        Close();
    }
}
