/*
 * Main window code-behind that enables or disables controls, records the first tab selection
 * change, shows warnings from two tab view models, runs validation across every tab view model,
 * and asks about saving before closing. View models and the main window are all reached through
 * the injected window service. Validation stops at the first tab that reports an error and leaves
 * the result in FindErr. Close_Accepted links the closing handler to its own Close() calls: once
 * it is set, the next close is let through.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading.Tasks;
using Declaration2025.Services;
using CheckBox = Avalonia.Controls.CheckBox;
using Window = Avalonia.Controls.Window;

namespace Declaration2025.Views;

public partial class MainWindow : Window
{
    public string PreviousTab = "ConditionTab";
    private readonly IWindowService _windowService;

    /// <summary>
    /// Sender and E hold the sender and arguments of the first tab selection change and are never
    /// reset in this class.
    /// </summary>
    public object Sender;
    public SelectionChangedEventArgs E;

    public List<CheckBox> CheckBoxes = [];
    public bool FindErr = false;

    public bool Close_Accepted = false;

    public MainWindow(IWindowService windowService)
    {
        _windowService = windowService;
        InitializeComponent();
    }

    /// <summary>
    /// Only CheckBox, RadioButton and TabItem are enabled; null or any other type is ignored.
    /// </summary>
    public void Enable(object item)
    {
        if (item != null && item is CheckBox checkBox) checkBox.IsEnabled = true;
        else if (item != null && item is RadioButton radioButton) radioButton.IsEnabled = true;
        else if (item != null && item is TabItem tabItem) tabItem.IsEnabled = true;
    }
    /// <summary>
    /// Mirror of Enable: it disables the same three control types and ignores anything else.
    /// </summary>
    public void NoEnable(object item)
    {
        if (item != null && item is CheckBox checkBox) checkBox.IsEnabled = false;
        else if (item != null && item is RadioButton radioButton) radioButton.IsEnabled = false;
        else if (item != null && item is TabItem tabItem) tabItem.IsEnabled = false;
    }

    /// <summary>
    /// Later selection changes are dropped because Sender is already set after the first one.
    /// </summary>
    private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
       if (Sender is null)
        {
            Sender = sender;
            E = e;
        }
    }

    /// <summary>
    /// Both warning dialogs are modal and awaited, so the construction-deduction warning appears
    /// only after the income warning is closed. A blank message skips its dialog, and the method
    /// returns true in every case.
    /// </summary>
    public async Task<bool> ShowWarning()
    {
        string message = _windowService.GetIncomeTabViewModel().ShowWarning();
        if (!string.IsNullOrWhiteSpace(message))
        {
            var dialog = new ValidateDialogWindow()
            {
                ValidationMessage = message,
                IsWarning = true
            };

            await dialog.ShowDialog(_windowService.GetMainWindow());
        }
        message = _windowService.GetConstructionDeductionsTabViewModel().ShowWarning();
        if (!string.IsNullOrWhiteSpace(message))
        {
            var dialog = new ValidateDialogWindow()
            {
                ValidationMessage = message,
                IsWarning = true
            };

            await dialog.ShowDialog(_windowService.GetMainWindow());
        }
        
        return true;
    }

    /// <summary>
    /// Each ValidateAndHandle returns true when its tab has an error. Tabs are checked in a fixed
    /// order and the method returns at the first error, so if the person-info tab fails, the income
    /// through bank tabs are not validated and true is returned.
    /// </summary>
    public async Task<bool> FullValidating(object sender, SelectionChangedEventArgs e)
    {
        FindErr = false;


        FindErr = await _windowService.GetConditionTabViewModel().ValidateAndHandle(sender, e);
        if (FindErr) return FindErr;

        FindErr = await _windowService.GetPersonInfoTabViewModel().ValidateAndHandle(sender, e);
        if (FindErr) return FindErr;

        FindErr = await _windowService.GetIncomeTabViewModel().ValidateAndHandle(sender, e);
        if (FindErr) return FindErr;

        FindErr = await _windowService.GetIncomeOutTabViewModel().ValidateAndHandle(sender, e);
        if (FindErr) return FindErr;

        FindErr = await _windowService.GetBusinessTabViewModel().ValidateAndHandle(sender, e);
        if (FindErr) return FindErr;

        FindErr = await _windowService.GetConstructionDeductionsTabViewModel().ValidateAndHandle(sender, e);
        if (FindErr) return FindErr;

        FindErr = await _windowService.GetSocialDeductionsTabViewModel().ValidateAndHandle(sender, e);
        if (FindErr) return FindErr;

        FindErr = await _windowService.GetStandartDeductionsTabViewModel().ValidateAndHandle(sender, e);
        if (FindErr) return FindErr;

        FindErr = await _windowService.GetInvestDeductionsTabViewModel().ValidateAndHandle(sender, e);
        if (FindErr) return FindErr;

        FindErr = await _windowService.GetCBDeductionsTabViewModel().ValidateAndHandle(sender, e);
        if (FindErr) return FindErr;

        FindErr = await _windowService.GetLongTermDeductionsTabViewModel().ValidateAndHandle(sender, e);
        if (FindErr) return FindErr;

        FindErr = await _windowService.GetBankTabViewModel().ValidateAndHandle(sender, e);
        if (FindErr) return FindErr;

        return FindErr;
    }

    /// <summary>
    /// The handler is async void, so e.Cancel is set before the first await, while the close can
    /// still be stopped. A later Close() with Close_Accepted set re-enters this handler and passes
    /// straight through.
    /// </summary>
    private async void Window_Closing(object sender, WindowClosingEventArgs e)
    {
        if (!Close_Accepted)
        {
            e.Cancel = true;
            var dialog = new ValidateDialogWindow
            {
                ValidationMessage = "Хотите сохранить данные перед выходом?",
                Title = "Предупреждение"
            };

            // Shows the message panel instead of the validation panel.
            dialog.SP_Validate.IsVisible = false;
            dialog.SP_Message.IsVisible = true;
            await dialog.ShowDialog<bool?>(this);
            // The choice is read from dialog.Result after the dialog closes, not from the
            // ShowDialog return value; any value not matched below leaves the close cancelled.
            switch (dialog.Result)
            {
                case ValidateDialogWindow.ResultEnum.Yes:
                    // Saving is awaited before Close(), so the window stays open until the file is
                    // written; if it was not saved (the dialog cancelled or the write failed),
                    // Close_Accepted stays false and the window stays open.
                    await _windowService.GetMainWindowViewModel().SaveFileAsync();
                    if (!_windowService.GetMainWindowViewModel().IsSaved) return;
                    Close_Accepted = true;
                    Close();
                    break;
                // Closes without saving.
                case ValidateDialogWindow.ResultEnum.No:
                    Close_Accepted = true;
                    Close();
                    break;
                // The close was already cancelled above, so the window stays open.
                case ValidateDialogWindow.ResultEnum.Cancel:
                    e.Cancel = true;
                    return;
            }
        }
    }
}
