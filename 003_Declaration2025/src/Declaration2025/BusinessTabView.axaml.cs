/*
 * Forwards the business tab's input events to the shared ControlHandlers helpers. The key handlers
 * pass on the numbers in their names. OKTMO pasting uses the same field kind as the condition tab.
 * The RK and Rub fields each have their own value-change and focus handler, with 12 passed to both
 * value-change handlers.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Declaration2025.Utilities;

namespace Declaration2025;

public partial class BusinessTabView : UserControl
{
    public BusinessTabView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// This variant targets a NumericUpDown and passes two numbers, 12 and 2, as its name shows.
    /// </summary>
    private void W_OnKeyDown_12_2(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);
    private void W_OnKeyDown_12(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 12);
    private void W_OnKeyDown_11(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 11);
    private void W_OnKeyDown_4(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 4);
    private void OKTMO_Pasting(object? sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.OKTMO);
    /// <summary>
    /// RK and Rub values go to separate helpers, both given 12.
    /// </summary>
    private void RK_12_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) => ControlHandlers.HandleRK_ValChange(sender, e, 12);
    private void R_12_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) => ControlHandlers.HandleRub_ValChange(sender, e, 12);
    private void GotFocus_RK(object? sender, GotFocusEventArgs e) => ControlHandlers.Got_Focus_RK(sender, e);
    private void GotFocus_Rub(object? sender, GotFocusEventArgs e) => ControlHandlers.Got_Focus_Rub(sender, e);
}
