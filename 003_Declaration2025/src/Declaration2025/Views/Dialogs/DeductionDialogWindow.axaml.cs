using Declaration2025.Resources.Convertors;
using Declaration2025.ViewModels.Dialogs;
using Avalonia.Controls;
using Avalonia.Data.Core;
using Avalonia.Data.Core.Plugins;
using Avalonia.Input;
using Avalonia.Markup.Xaml;

namespace Declaration2025.Views.Dialogs;

public class DeductionDialogWindow : Window
{
    internal Button OK;

    public DeductionDialogWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Double-tapping a list entry confirms through the OK button's bound command, so it follows
    /// the same path as clicking "Выбрать".
    /// </summary>
    public void TappedDeduction(object? sender,TappedEventArgs e)
    {
        // Passes null as the parameter; nothing happens if the button or its command is not found.
        FindControl<Button>(nameof(OK))?.Command?.Execute(null);
    }

    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }

        OK = this.FindNameScope()?.Find<global::Avalonia.Controls.Button>("OK");
    }
}
