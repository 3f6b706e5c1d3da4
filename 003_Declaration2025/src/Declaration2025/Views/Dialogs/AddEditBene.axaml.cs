using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Declaration2025.Utilities;
using Declaration2025.ViewModels.DialogViewModels;

namespace Declaration2025.Views.Dialogs;

/// <summary>
/// Dialog for one beneficiary of a certificate (AddEditBeneViewModel) with the payments made for
/// them; the view model focuses Bene_INN, Bene_SurName, Bene_Name and Bene_SerNumDoc by name.
/// </summary>
public partial class AddEditBene : Window
{
    /// <summary>
    /// This date is put back whenever a date picker is cleared.
    /// </summary>
    private DateTime _mind = new DateTime(2025, 1, 1);
    public AddEditBene()
    {
        InitializeComponent();
    }

    private void W_OnKeyDown_12(object? sender, KeyEventArgs e) =>
        ControlHandlers.HandleNumericKeyDown(sender, e, 12);

    private void INN_Pasting(object? sender, RoutedEventArgs e) =>
        ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.INN);

    /// <summary>
    /// The series and number follow the mask of the chosen document type (BeneWater).
    /// </summary>
    private void W_OnKeyDown_Mask(object? sender, KeyEventArgs e) =>
        ControlHandlers.HandleMaskKeyDown(sender, e, (DataContext as AddEditBeneViewModel)?.BeneWater);

    private void DatePicker_SelectedDateChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (sender is CalendarDatePicker picker && picker.SelectedDate == null)
            picker.SelectedDate = _mind;
    }
}
