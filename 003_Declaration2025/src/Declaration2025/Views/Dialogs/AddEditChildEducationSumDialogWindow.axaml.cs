/*
 * Code-behind for an Avalonia dialog whose handlers pass key-down, focus and value-change events
 * from its inputs to the shared ControlHandlers helpers.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Declaration2025.Utilities;

namespace Declaration2025.Views.Dialogs;

public partial class AddEditChildEducationSumDialogWindow : Window
{
     public AddEditChildEducationSumDialogWindow()
    {
        // Loads the window's XAML markup, so it must run before any named control is used.
        InitializeComponent();
    }

    private void W_OnKeyDown_12_2(object? sender, KeyEventArgs e)
    {
        // The same helper is used with 12, 2 and null as its extra arguments.
        ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2, null);
    }

    private void GotFocus_RK(object? sender, GotFocusEventArgs e)
    {
        ControlHandlers.Got_Focus_RK(sender, e);
    }
    
    private void RK_12_ValChange(object? sender, NumericUpDownValueChangedEventArgs e)
    {
        ControlHandlers.HandleRK_ValChange(sender, e, 12, null);
    }
}
