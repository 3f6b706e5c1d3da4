/*
 * Code-behind for an Avalonia dialog whose two click handlers each open a fixed web page in the
 * system's default browser.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using System.Diagnostics;

namespace Declaration2025.Views.Dialogs;

public partial class AboutWindow : Window
{
    public AboutWindow()
    {
        InitializeComponent();
    }

	private void ButtonHyperlink1_Click(object sender, RoutedEventArgs e)
	{
        // UseShellExecute is set so the operating system hands the URL to its registered browser,
        // instead of .NET trying to run it as an executable.
        Process.Start(new ProcessStartInfo
        {
            FileName = "https://software-vendor.example/technical-support/fns-software/?software=2576",
            UseShellExecute = true
        });
    }

    private void ButtonHyperlink2_Click(object sender, RoutedEventArgs e)
    {
        Process.Start(new ProcessStartInfo
        {
            FileName = "https://software-vendor.example/software-and-services/288/",
            UseShellExecute = true
        });
    }
}
