/*
 * Code-behind for a contract add/edit dialog that forwards XAML events to shared ControlHandlers
 * helpers, each with fixed per-field arguments. It also keeps two pieces of local logic: a date
 * picker that cannot stay empty, and a radio-button handler that enables or disables the contract
 * detail fields. The handlers share only the _mind fallback date, hold no other state and can fire
 * in any order.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Declaration2025.Utilities;
using Avalonia.Layout;
using System;

namespace Declaration2025.Views.Dialogs;

public partial class AddEditContractDialogWindow : Window
{
  /// <summary>
  /// Fallback date written back into any CalendarDatePicker whose selection is cleared.
  /// </summary>
  private DateTime _mind = new DateTime(2025, 1, 1);
  public AddEditContractDialogWindow()
  {
    InitializeComponent();
  }

  private void W_OnKeyDown_12_2(object? sender, KeyEventArgs e) => 
    Utilities.ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);

  private void INNUL_Pasting(object? sender, RoutedEventArgs e) => 
    Utilities.ControlHandlers.HandlePasting(sender, e, Utilities.ControlHandlers.TypeField.INNUL);

  private void KPP_Pasting(object? sender, RoutedEventArgs e) => 
    Utilities.ControlHandlers.HandlePasting(sender, e, Utilities.ControlHandlers.TypeField.KPP);

  private void W_OnKeyDown_10(object? sender, KeyEventArgs e) => 
    Utilities.ControlHandlers.HandleNumericKeyDown(sender, e, 10);

  private void W_OnKeyDown_9(object? sender, KeyEventArgs e) => 
    Utilities.ControlHandlers.HandleNumericKeyDown(sender, e, 9);

  /// <summary>
  /// Passes the same 5 and 33000 arguments as R_33000_ValChange, so the two should stay in step.
  /// </summary>
  private void W_OnKeyDown_5(object? sender, KeyEventArgs e)
  {
    int newvalue = 33000;
    Utilities.ControlHandlers.HandleNumericKeyDown(sender, e, 5, newvalue);
  }

  private void DatePicker_SelectedDateChanged(object? sender, SelectionChangedEventArgs e)
  {
    // A cleared picker is reset to _mind, so the date never stays empty. A picker that already has
    // a date is left unchanged.
    if ((sender is CalendarDatePicker picker) && (!picker.SelectedDate.HasValue))
      picker.SelectedDate = _mind;
  }

  private void RK_12_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) => 
    Utilities.ControlHandlers.HandleRK_ValChange(sender, e, 12);

  private void GotFocus_RK(object? sender, GotFocusEventArgs e) => 
    Utilities.ControlHandlers.Got_Focus_RK(sender, e);

  private void R_33000_ValChange(object? sender, NumericUpDownValueChangedEventArgs e)
  {
    int newvalue = 33000;
    Utilities.ControlHandlers.HandleRub_ValChange(sender, e, 5, newvalue);
  }

  private void GotFocus_Rub(object? sender, GotFocusEventArgs e) => 
    Utilities.ControlHandlers.Got_Focus_Rub(sender, e);

  /// <summary>
  /// Controls are looked up by name on every call, so renaming them in the XAML makes this fail at
  /// runtime. Any radio button other than RB_4 takes the enabling branch.
  /// </summary>
  private void RB_Checked(object? sender, RoutedEventArgs e)
  {
    if (sender is RadioButton rb)
    {
      if (rb.Name == "RB_4")
      {
        this.GetControl<CalendarDatePicker>("ContractDate").IsEnabled = false;
        this.GetControl<TextBox>("INN").IsEnabled = false;
        this.GetControl<TextBox>("KPP").IsEnabled = false;
        this.GetControl<TextBox>("ContractName").IsEnabled = false;
        this.GetControl<TextBox>("ContractNum").IsEnabled = false;
        // IsSimplified is unchecked before it is disabled. The else branch re-enables it but does
        // not restore the tick, so the user must check it again.
        this.GetControl<CheckBox>("IsSimplified").IsChecked = false;
        this.GetControl<CheckBox>("IsSimplified").IsEnabled = false;
      }
      else
      {
        this.GetControl<CalendarDatePicker>("ContractDate").IsEnabled = true;
        this.GetControl<TextBox>("INN").IsEnabled = true;
        this.GetControl<TextBox>("KPP").IsEnabled = true;
        this.GetControl<TextBox>("ContractName").IsEnabled = true;
        this.GetControl<TextBox>("ContractNum").IsEnabled = true;
        this.GetControl<CheckBox>("IsSimplified").IsEnabled = true;
      }
    }
  }
}
