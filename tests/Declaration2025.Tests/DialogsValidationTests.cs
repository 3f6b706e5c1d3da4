/*
 * Each test creates a dialog window and its view model, binds and shows them through Open, and
 * first reads the message for the empty form through TestApp's OkMessage helper. It then fills the
 * fields through the window's named controls, so the values reach the view model by binding, and
 * reads the next missing field from ValidateFields or the command. The long-term test opens its
 * dialog modally over an owner window. It awaits the task from ShowDialog, which completes when
 * OkCommand accepts the form, and checks the returned agreement.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Declaration2025.ViewModels.DialogViewModels;
using Declaration2025.Views.Dialogs;
using InputClasses;

using static Declaration2025.Tests.TestApp;

namespace Declaration2025.Tests;

/// <summary>
/// The deduction and certificate dialogs refuse an empty required field with the message their
/// code gives; fields are filled through the windows' own controls, so the bindings take part.
/// </summary>
public class DialogsValidationTests
{
    /// <summary>
    /// The DataContext is set before Show, so the bindings of the named controls resolve against vm
    /// from the first layout. The window is returned for chaining, though the callers here ignore
    /// it.
    /// </summary>
    private static T Open<T>(T window, object vm) where T : Window
    {
        window.DataContext = vm;
        window.Show();
        return window;
    }

    [AvaloniaFact]
    public void Iis_refuses_empty_name_then_simplified_without_refund()
    {
        var w = new AddEditIISDialogWindow();
        var vm = new AddEditIISViewModel(w);
        Open(w, vm);
        // On an empty form the name is the first field reported.
        Assert.Equal("Введите наименование участника рынка ценных бумаг", OkMessage(w, vm.ValidateAndAddCommand));

        w.GetControl<TextBox>("Name").Text = "Брокер";
        w.GetControl<TextBox>("INN").Text = "7707083893";
        w.GetControl<TextBox>("KPP").Text = "773601001";
        w.GetControl<TextBox>("ContractNum").Text = "1";
        w.GetControl<NumericUpDown>("Sum").Value = 100000;
        w.GetControl<CheckBox>("IsSimplified").IsChecked = true;
        // Every other field is now filled and the simplified box is ticked, so the refunded sum is
        // the one field left. ValidateFields returns that message as a string without showing
        // anything.
        Assert.Equal("Не указана сумма средств, возвращенных в упрощенном порядке", vm.ValidateFields());
        // Closes the shown window.
        w.Close();
    }

    [AvaloniaFact]
    public void Contract_needs_the_fund_except_for_additional_pension_contributions()
    {
        var w = new AddEditContractDialogWindow();
        var vm = new AddEditContractViewModel(w);
        Open(w, vm);
        Assert.Equal("Введите наименование организации или фонда", OkMessage(w, vm.ValidateAndAddCommand));

        // Choosing this radio button alone moves the first missing field from the organisation
        // name to the sum. Per the test's name, this contract kind does not need the fund.
        w.GetControl<RadioButton>("RB_4").IsChecked = true;
        Assert.Equal("Введите сумму взносов", vm.ValidateFields());
        w.Close();
    }

    [AvaloniaFact]
    public void Construction_needs_the_object_and_for_a_house_the_purchase_method()
    {
        var w = new AddEditConstructionDialogWindow();
        var vm = new AddEditConstructionDialogModel(w, false);
        Open(w, vm);
        Assert.Equal("Введите наименование объекта", OkMessage(w, vm.ValidateAndAddCommand));

        // Index 1 of the object list, which the test's name takes to be a house, adds the purchase
        // method to the required fields.
        w.GetControl<ComboBox>("ObjectName").SelectedIndex = 1;
        Assert.Equal("Введите способ приобретения дома", vm.ValidateFields());
        w.Close();
    }

    [AvaloniaFact]
    public async Task LongTerm_refuses_empty_name_and_returns_the_agreement_of_the_chosen_type()
    {
        // ShowDialog needs a visible owner, so a bare window is shown first.
        var owner = new Window();
        owner.Show();
        var w = new AddEditLongTermDialogWindow();
        var vm = new AddEditLongTermViewModel(w);
        w.DataContext = vm;
        // The task is kept, not awaited here, because it completes only when the dialog closes
        // with its result.
        var result = w.ShowDialog<LongTermAgreement>(owner);
        Assert.Equal("Введите наименование организации или фонда", OkMessage(w, vm.OkCommand));

        w.GetControl<RadioButton>("RB_2").IsChecked = true;
        w.GetControl<TextBox>("Name").Text = "НПФ";
        w.GetControl<TextBox>("INN").Text = "7707083893";
        w.GetControl<TextBox>("KPP").Text = "773601001";
        w.GetControl<TextBox>("ContractNum").Text = "7";
        w.GetControl<NumericUpDown>("Sum").Value = 50000;
        // With every field filled, OkCommand passes validation and closes the dialog, which
        // completes the task awaited next.
        vm.OkCommand.Execute(null);
        var agreement = await result;
        // The choice of RB_2 comes back as the DS_agreement type, and the NumericUpDown value
        // comes back as InvestmentSum.
        Assert.Equal(TypeDSEnum.DS_agreement, agreement.TypeDS);
        Assert.Equal(50000m, agreement.InvestmentSum);
        // Closing the owner also takes down any window it still owns.
        owner.Close();
    }

    [AvaloniaFact]
    public void Beneficiary_needs_the_surname_and_without_INN_a_document()
    {
        var w = new AddEditBene();
        var vm = new AddEditBeneViewModel(w);
        Open(w, vm);
        Assert.Equal("Не введена Фамилия", OkMessage(w, vm.AddItemCommand));

        w.GetControl<TextBox>("Bene_SurName").Text = "Иванов";
        w.GetControl<TextBox>("Bene_Name").Text = "Иван";
        // With the surname and name filled but no INN, only the start of the message is compared.
        Assert.StartsWith("Если не указан ИНН", OkMessage(w, vm.AddItemCommand));
        w.Close();
    }
}
