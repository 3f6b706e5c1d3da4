/*
 * Code-behind whose three AXAML-bound handlers pass key presses, value changes and focus of the
 * window's numeric fields to the shared ControlHandlers, with the fixed arguments 12 and 2.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Declaration2025.Utilities;

namespace Declaration2025.Views.Dialogs;

public partial class AddEditIncomeOutTabView : Window
{
    public AddEditIncomeOutTabView()
    {
        InitializeComponent();
    }

    private void W_KeyDown_12_2(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);
    private void RK_12_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) => ControlHandlers.HandleRK_ValChange(sender, e, 12);
    private void GotFocus_RK(object? sender, GotFocusEventArgs e) => ControlHandlers.Got_Focus_RK(sender, e);
}
