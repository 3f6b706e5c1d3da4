/*
 * Forwards the bank tab's input events to the shared ControlHandlers helpers. The key handlers
 * pass on the number in their names (9, 20 or 12). The card and paste handlers pass the kind of
 * field, and the Rub handlers pass 12 or handle focus.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Declaration2025.Utilities;

namespace Declaration2025;

public partial class BankTabView : UserControl
{
    public BankTabView()
    {
        // Builds the controls from the XAML, whose event attributes name the handlers below.
        InitializeComponent();
    }

    /// <summary>
    /// The suffix matches the number passed on; the XAML refers to these methods by name, so a
    /// rename needs the markup changed too.
    /// </summary>
    private void W_OnKeyDown_9(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 9);
    private void W_OnKeyDown_20(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 20);
    private void W_OnKeyDown_12(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 12);
    private void Card_KeyDown(object? sender, KeyEventArgs e) => ControlHandlers.HandleCardKeyDown(sender, e);
    /// <summary>
    /// The field kind lets one paste helper serve the BIK, account number and card fields.
    /// </summary>
    private void BIK_Pasting(object? sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.BIK);
    private void AccNum_Pasting(object? sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.AccNum);
    private void Card_Pasting(object? sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.Card);
    private void R_12_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) => ControlHandlers.HandleRub_ValChange(sender, e, 12);
    private void GotFocus_Rub(object? sender, GotFocusEventArgs e) => ControlHandlers.Got_Focus_Rub(sender, e);
}
