/*
 * Routes the condition tab's key and paste events to ControlHandlers. The key handlers pass the
 * numbers 4, 11 and 3 taken from their names. The paste handler passes the OKTMO field kind, the
 * same one the business tab uses.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Declaration2025.Utilities;

namespace Declaration2025;

public partial class ConditionTabView : UserControl
{
    public ConditionTabView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The suffix is the number passed on; the XAML names these methods, so both must change
    /// together.
    /// </summary>
    private void W_OnKeyDown_4(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 4);
    private void W_OnKeyDown_11(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 11);
    private void W_OnKeyDown_3(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 3);
    private void OKTMO_Pasting(object? sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.OKTMO);
}
