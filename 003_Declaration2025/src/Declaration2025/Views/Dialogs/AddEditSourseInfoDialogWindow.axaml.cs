/*
 * Code-behind that routes the window's key presses and pastes to ControlHandlers. The three
 * key-down handlers differ only in the number they pass. The three paste handlers differ only in
 * the ControlHandlers.TypeField (INN, KPP or OKTMO) they give HandlePasting.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Declaration2025.Utilities;

namespace Declaration2025.Views.Dialogs;

public partial class AddEditSourseInfoDialogWindow : Window
{
    public AddEditSourseInfoDialogWindow()
    {
        InitializeComponent();
    }

    private void W_OnKeyDown_12(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 12);
    private void W_OnKeyDown_11(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 11);
    private void W_OnKeyDown_9(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 9);
    private void INN_Pasting(object? sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.INN);
    private void KPP_Pasting(object? sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.KPP);
    private void OKTMO_Pasting(object? sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.OKTMO);
}
