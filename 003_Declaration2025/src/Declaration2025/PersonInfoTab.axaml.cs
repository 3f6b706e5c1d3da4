/*
 * Code-behind of a user control whose input fields pass their key-down and paste events to shared
 * ControlHandlers routines. The routines get a fixed length of 12, a TypeField of INN or ERN, or
 * the mask taken from the Water property of the view model.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Declaration2025.Utilities;
using Declaration2025.ViewModels;

namespace Declaration2025;

public partial class PersonInfoTab : UserControl
{
    public PersonInfoTab()
    {
        InitializeComponent();
    }

    private void W_OnKeyDown_12(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 12);
    private void INN_Pasting(object? sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.INN);
    /// <summary>
    /// ERN keys go to a routine of their own, not to the numeric one.
    /// </summary>
    private void ERN_KeyDown(object? sender, KeyEventArgs e) => ControlHandlers.HandleERNKeyDown(sender, e);
    private void ERN_Pasting(object? sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.ERN);

    // The series and number follow the mask of the chosen document type (Water).
    private void DocNum_KeyDown(object? sender, KeyEventArgs e) =>
        ControlHandlers.HandleMaskKeyDown(sender, e, (DataContext as PersonInfoTabViewModel)?.Water);
}
