/*
 * Code-behind for a dialog window that passes key, paste, focus and value-change events to shared
 * ControlHandlers routines, giving each a per-field numeric argument or field type. It also puts a
 * fixed default back into a date picker whose selection is cleared.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Declaration2025.Utilities;

namespace Declaration2025.Views.Dialogs;

public partial class AddEditConstructionDialogWindow : Window
{
    /// <summary>
    /// Default date written back into the date picker whenever its selection becomes empty.
    /// </summary>
    private DateTime _mind = new DateTime(2025, 01, 01);
    public AddEditConstructionDialogWindow()
    {
        // Loads the window's XAML-defined layout; controls exist only after this call.
        InitializeComponent();
    }

    private void RB_Checked(object? sender, RoutedEventArgs e)
    {
    }
    
   
    private void W_OnKeyDown_6(object? sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericKeyDown(sender, e, 6);
    }

    private void W_OnKeyDown_8_2(object? sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 8, 2);
    }
    private void W_OnKeyDown_Kadastr(object? sender, KeyEventArgs e)
    {
        ControlHandlers.HandleKadastrKeyDown(sender, e, full: 100);
    }

    private void Cadastral_Pasting(object? sender, RoutedEventArgs e)
    {
        ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.Cadastral);
    }

    private void DatePicker_SelectedDateChanged(object? sender, SelectionChangedEventArgs e)
    {
        var datePicker = sender as CalendarDatePicker;
        // A cleared selection is replaced with the default, so the picker shows a date again.
        if (datePicker == null || datePicker.SelectedDate == null)
        {
            datePicker.SelectedDate = _mind;
        }
    }
    private void GotFocus_RK(object? sender, GotFocusEventArgs e)
    {
        ControlHandlers.Got_Focus_RK(sender, e);
    }

    private void RK_8_ValChange(object? sender, NumericUpDownValueChangedEventArgs e)
    {
        // Passes 8, the same first limit that W_OnKeyDown_8_2 gives its key handler.
        ControlHandlers.HandleRK_ValChange(sender, e, 8);
    }
}
