/*
 * Code-behind for a donation window that loads its XAML layout, then sets the window icon from the
 * avalonia-logo.ico asset.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using Avalonia.Platform;
using Avalonia.Platform.Storage;
using Declaration2025.ViewModels;

namespace Declaration2025.Views;

public partial class DonateWindow : Window
{
    public DonateWindow()
    {
        InitializeComponent();
        // Runs after InitializeComponent, so the icon set here replaces any icon the XAML assigns.
        InitializeWindow();
    }

    private void InitializeWindow()
    {
        // Установка иконки
        Icon = WindowIconHelper.CreateIconFromAsset("avalonia-logo.ico");
    }
}
