/*
 * Shows a ProgressViewModel; its button calls the model's cancel action when one is set, and
 * otherwise closes the window.
 */
using Avalonia.Controls;

namespace PrintNdPdf417App
{
	public partial class ProgressWindow : Window
	{
		public ProgressWindow()
		{
			InitializeComponent(true);
		}
		void Button_OnClick(object? sender, global::Avalonia.Interactivity.RoutedEventArgs e)
		{
			if (DataContext is ProgressViewModel { CancelOperation: { } cancel })
				cancel();
			else
				Close();
		}
	}
}
