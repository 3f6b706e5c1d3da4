/*
 * Code-behind for a dialog window that passes key presses, pastes, value changes and focus events
 * to shared ControlHandlers routines. Several handlers read the "IsChild" checkbox when the event
 * fires and choose a higher cap if it is checked, so toggling it only affects later input. A date
 * picker whose selection is cleared is reset to a fixed start date.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Declaration2025.Utilities;
using System;

namespace Declaration2025;

public partial class AddEditLongTermDialogWindow : Window
{
    DateTime _mind = new DateTime(2025, 1, 1);
    public AddEditLongTermDialogWindow()
    {
        InitializeComponent();
    }
    /// <summary>
    /// Caps the field at 400000, or at 500000 when "IsChild" is checked. The checkbox is looked up
    /// by name on every key press, so it must exist in the XAML.
    /// </summary>
    void W_OnKeyDown_6_2(object? sender, KeyEventArgs e)
    {
        int limit = 400000;
        int limChild = 500000;
        if (this.GetControl<CheckBox>("IsChild").IsChecked != true)
        {
            ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 6, 2,
                (decimal)limit);
        }
        else
        { 
            ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 6, 2,
                (decimal)limChild);
        }
    }
    /// <summary>
    /// The digit count follows the cap: 88000 has five digits and 110000 has six, hence 5 here and
    /// 6 for the child branch.
    /// </summary>
    void W_OnKeyDown_5(object? sender, KeyEventArgs e)
    {
        int limit = 88000;
        int limChild = 110000;
        if (this.GetControl<CheckBox>("IsChild").IsChecked != true)
        {
            ControlHandlers.HandleNumericKeyDown(sender, e, 5,
                (decimal)limit);
        }
        else
        { 
            ControlHandlers.HandleNumericKeyDown(sender, e, 6,
                (decimal)limChild);
        }
    }
    /// <summary>
    /// INNUL and KPP pastes go through the same routine and differ only in the field type passed.
    /// </summary>
    private void INNUL_Pasting(object? sender, RoutedEventArgs e)
    {
        ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.INNUL);
    }
    private void KPP_Pasting(object? sender, RoutedEventArgs e)
    {
        ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.KPP);
    }
    void W_OnKeyDown_10(object? sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender, e, 10);
    }
    void W_OnKeyDown_9(object? sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender, e, 9);
    }
    private void DatePicker_SelectedDateChanged(object? sender, SelectionChangedEventArgs e)
    {
        // Устанавливаем минимальную дату
        var datePicker = sender as CalendarDatePicker;
        // A cleared selection becomes 1 January 2025 from _mind rather than staying empty.
        if (datePicker?.SelectedDate == null)
        {
            datePicker.SelectedDate = _mind;
        }
    }
    /// <summary>
    /// Uses the same 400000/500000 choice as the key handler, applied when the value changes, so
    /// typed and spun values share one cap.
    /// </summary>
    private void RK_400000_ValChange(object? sender, NumericUpDownValueChangedEventArgs e)
    {
        int limit = 400000;
        int limChild = 500000;
        if (this.GetControl<CheckBox>("IsChild").IsChecked != true)
        {
            ControlHandlers.HandleRK_ValChange(sender, e, 6, (decimal)limit);
        }
        else
        { 
            ControlHandlers.HandleRK_ValChange(sender, e, 6, (decimal)limChild);
        }
    }
    private void GotFocus_RK(object? sender, GotFocusEventArgs e)
    {
        ControlHandlers.Got_Focus_RK(sender, e);
    }
    /// <summary>
    /// Pairs with W_OnKeyDown_5 and uses the same 88000/110000 caps.
    /// </summary>
    private void R_88000_ValChange(object? sender, NumericUpDownValueChangedEventArgs e)
    {
        int limit = 88000;
        int limChild = 110000;
        if (this.GetControl<CheckBox>("IsChild").IsChecked != true)
        {
            ControlHandlers.HandleRub_ValChange(sender, e, 5, (decimal)limit);
        }
        else
        { 
            ControlHandlers.HandleRub_ValChange(sender, e, 5, (decimal)limChild);
        }
    }
    private void GotFocus_Rub(object? sender, GotFocusEventArgs e)
    {
        ControlHandlers.Got_Focus_Rub(sender, e);
    }
}
