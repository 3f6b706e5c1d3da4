/*
 * Code-behind for a dialog window that sends the key, paste, focus and value-change events of its
 * input controls to shared ControlHandlers routines, each with fixed numeric arguments for its
 * field. The deduction-sum handlers read the static CodeDeduct and MaxSum of
 * FlexIncomeDialogWindowViewModel when each event fires, so they follow whatever the view model
 * holds at that moment. A cleared date picker is reset to a fixed default date.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Declaration2025.Utilities;
using Declaration2025.ViewModels.DialogViewModels;

namespace Declaration2025;

public partial class FlexIncomeDialogWindow : Window
{

    /// <summary>
    /// Fallback date of 1 January 2024, put back whenever the picker's selection becomes empty.
    /// </summary>
    private DateTime _mind = new DateTime(2024, 1, 1);
    public FlexIncomeDialogWindow()
    {
        InitializeComponent();
    }
    private void W_KeyDown_12(object? sender, KeyEventArgs e) =>
    ControlHandlers.HandleNumericKeyDown(sender, e, 12);
    private void W_KeyDown_12_2(object? sender, KeyEventArgs e) =>
     ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);
    private void W_KeyDown_2(object? sender, KeyEventArgs e) =>
        ControlHandlers.HandleNumericKeyDown(sender, e, 2, 12);
    private void W_KeyDown_99(object? sender, KeyEventArgs e) =>
        ControlHandlers.HandleNumericKeyDown(sender, e, 2, 99);
    private void Cadastral_Pasting(object? sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.Cadastral);
    private void W_OnKeyDown(object? sender, KeyEventArgs e)
    {
        // A deduction code of "0" uses the plain key handler with 12 and 0 and skips the cap logic
        // below.
        if (FlexIncomeDialogWindowViewModel.CodeDeduct == "0")
        {
            ControlHandlers.HandleNumericKeyDown(sender, e, 12, 0);
            return;
        }
        // A MaxSum of 0 or 999999999999.99 passes null instead of a cap, while a value such as
        // 5000 is passed unchanged.
        var maxSum = FlexIncomeDialogWindowViewModel.MaxSum;
        ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2, maxSum == 0 || maxSum == 999999999999.99m ? null : maxSum);
    }
    private void W_OnKeyDown_Kadastr(object? sender, KeyEventArgs e) => ControlHandlers.HandleKadastrKeyDown(sender, e, 100);
    private void DatePicker_SelectedDateChanged(object? sender, SelectionChangedEventArgs e)
    {
        var datePicker = sender as CalendarDatePicker;
        if (datePicker?.SelectedDate == null)
        {
            // Если дата не выбрана, устанавливаем _mind
            datePicker.SelectedDate = _mind;
        }
    }
    /// <summary>
    /// Unlike W_OnKeyDown, this treats a null code like "0" and passes 0. Otherwise it passes
    /// MaxSum, or null when MaxSum is 0, so code "1" with MaxSum 5000 passes 5000.
    /// </summary>
    private void SumCodV_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) => ControlHandlers.HandleRK_ValChange(sender, e, 12, FlexIncomeDialogWindowViewModel.CodeDeduct == null || FlexIncomeDialogWindowViewModel.CodeDeduct == "0" ? 0 : (FlexIncomeDialogWindowViewModel.MaxSum == 0 ? null : FlexIncomeDialogWindowViewModel.MaxSum));
    private void GotFocus_RK(object? sender, GotFocusEventArgs e) => ControlHandlers.Got_Focus_RK(sender, e);
    private void RK_12_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) => ControlHandlers.HandleRK_ValChange(sender, e, 12);
    private void R_2_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) => ControlHandlers.HandleRub_ValChange(sender, e, 2);
    private void R_12_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) => ControlHandlers.HandleRub_ValChange(sender, e, 12);
    private void GotFocus_Rub(object? sender, GotFocusEventArgs e) => ControlHandlers.Got_Focus_Rub(sender, e);


 

}
