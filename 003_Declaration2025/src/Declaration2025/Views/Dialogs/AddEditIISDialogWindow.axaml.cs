/*
 * Event handlers named in the dialog's AXAML, each passing the sender and the event arguments to a
 * static ControlHandlers method together with a fixed argument, either a number or a
 * ControlHandlers.TypeField for pastes. The other dialogs call the same methods.
 * InitializeComponent loads the AXAML that attaches these handlers, so it has to run in the
 * constructor.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Declaration2025.Utilities;

namespace Declaration2025.Views.Dialogs;

/// <summary>
/// Dialog for one individual investment account (AddEditIISViewModel); the view model finds the
/// pickers ContractDate and IISDate and the focus targets by name.
/// </summary>
public partial class AddEditIISDialogWindow : Window
{
    /// <summary>
    /// This date is put back whenever a date picker is cleared.
    /// </summary>
    private DateTime _mind = new DateTime(2025, 1, 1);
    public AddEditIISDialogWindow()
    {
        InitializeComponent();
    }

    private void W_OnKeyDown_12_2(object? sender, KeyEventArgs e) =>
        ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);

    private void W_OnKeyDown_12(object? sender, KeyEventArgs e) =>
        ControlHandlers.HandleNumericKeyDown(sender, e, 12);

    private void W_OnKeyDown_10(object? sender, KeyEventArgs e) =>
        ControlHandlers.HandleNumericKeyDown(sender, e, 10);

    private void W_OnKeyDown_9(object? sender, KeyEventArgs e) =>
        ControlHandlers.HandleNumericKeyDown(sender, e, 9);

    private void INNUL_Pasting(object? sender, RoutedEventArgs e) =>
        ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.INNUL);

    private void KPP_Pasting(object? sender, RoutedEventArgs e) =>
        ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.KPP);

    private void DatePicker_SelectedDateChanged(object? sender, SelectionChangedEventArgs e)
    {
        // Clearing a picker makes SelectedDate null, and the handler puts back _mind. That raises
        // this event again, but with a non-null date, so the second call does nothing and the
        // picker never stays empty.
        if (sender is CalendarDatePicker picker && picker.SelectedDate == null)
            picker.SelectedDate = _mind;
    }

    private void RK_12_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) =>
        ControlHandlers.HandleRK_ValChange(sender, e, 12);

    private void R_12_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) =>
        ControlHandlers.HandleRub_ValChange(sender, e, 12);

    private void GotFocus_RK(object? sender, GotFocusEventArgs e) =>
        ControlHandlers.Got_Focus_RK(sender, e);

    private void GotFocus_Rub(object? sender, GotFocusEventArgs e) =>
        ControlHandlers.Got_Focus_Rub(sender, e);
}
