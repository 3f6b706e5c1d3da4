/*
 * Dialog window whose tap handler runs the OK button's bound command, so tapping a deduction acts
 * like pressing OK.
 */
using Avalonia.Controls;
using Avalonia.Data.Core;
using Avalonia.Data.Core.Plugins;
using Avalonia.Input;
using Avalonia.Markup.Xaml;

namespace Declaration2025.Views.Dialogs;

public partial class DeductionDialogWindow : Window
{
    public DeductionDialogWindow()
    {
        InitializeComponent();
    }

    public void TappedDeduction(object? sender,TappedEventArgs e)
    {
        // If the OK button or its command is missing, the tap does nothing.
        this.FindControl<Button>(nameof(OK))?.Command?.Execute(null);
    }
}
