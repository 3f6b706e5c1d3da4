/*
 * Code-behind for a payment dialog window: it passes key, focus and value-change events to the
 * shared ControlHandlers helpers with fixed arguments, and puts back a default date whenever the
 * date picker is cleared.
 */
using System;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Platform.Storage;
using Avalonia.VisualTree;
using Declaration2025.Utilities;

namespace Declaration2025.Views.Dialogs;

public partial class AddEditPayment : Window
{
    /// <summary>
    /// Date written back into the picker when its selection is cleared.
    /// </summary>
    DateTime _mind = new DateTime(2025,1,1);
    public AddEditPayment()
    {
        InitializeComponent();
    }


    private void W_OnKeyDown_12_2(object? sender, KeyEventArgs e)
    {
        ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);
    }

    private void GotFocus_RK(object sender, GotFocusEventArgs e)
    {
        ControlHandlers.Got_Focus_RK(sender!, e);
    }

    private void RK_12_ValChange(object? sender, NumericUpDownValueChangedEventArgs e)
    {
        ControlHandlers.HandleRK_ValChange(sender, e, 12, null);
    }

    private void DatePicker_SelectedDateChanged(object? sender, SelectionChangedEventArgs e)
    {
        // Clearing the date sets it to 1 January 2025, so the picker never stays empty; any
        // re-entry caused by the assignment ends at once because the date is no longer null.
        if (sender is CalendarDatePicker picker && picker.SelectedDate == null)
        {
            picker.SelectedDate = _mind;
        }
    }
}
