using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

namespace Declaration2025.Views.Dialogs;

public partial class AddEditChildInfo : Window
{
    public AddEditChildInfo()
    {
        // Builds the layout in code (AddEditChildInfo.Layout.cs), so named controls can't be used before this call.
        BuildLayout();
    }

    
    private void RB_Checked(object? sender, RoutedEventArgs e)
    {
    }
    
    private void RB2_Checked(object? sender, RoutedEventArgs e)
    {
    }
      
    private void RB4_Checked(object? sender, RoutedEventArgs e)
    {
    }
}
