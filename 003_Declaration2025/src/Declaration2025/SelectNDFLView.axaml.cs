/*
 * A dialog that closes as soon as the user picks one of three radio buttons, returning the
 * matching declaration type as its result.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Declaration2025.Services;
using InputClasses;

namespace Declaration2025;

public partial class SelectNDFLView : Window
{
    private IService _service;

    public SelectNDFLView()
    {
    }

    public SelectNDFLView(IService service)
    {
        InitializeComponent();
        _service = service;
    }

    private void RadioButton_IsCheckedChanged(object? sender, RoutedEventArgs e)
    {
        // Ignores changes raised before the window has loaded, so checked states set during setup
        // do not close it.
        if (IsLoaded)
        {
            // Stays Simple unless a button is both checked and focused.
            TypeDeclEnum choice = TypeDeclEnum.Simple;
            if (RB_Simple.IsChecked.Value && RB_Simple.IsFocused)
            {
                choice = TypeDeclEnum.Simple;
            }
            else if (RB_NeRez.IsChecked.Value && RB_NeRez.IsFocused)
            {
                choice = TypeDeclEnum.NeRez;
            }
            else if (RB_NextYear.IsChecked.Value && RB_NextYear.IsFocused)
            {
                choice = TypeDeclEnum.NextYear;
            }

            Close(choice);
        }
    }
}
