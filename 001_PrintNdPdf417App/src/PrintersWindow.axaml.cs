using Avalonia.Controls;

namespace PrintNdPdf417App
{
	/// <summary>
	/// Closes with the chosen printer name, or with null when cancelled; the name is also kept in
	/// PrinterName for a window shown without an owner.
	/// </summary>
	public partial class PrintersWindow : Window
	{
		public PrintersWindow()
		{
			InitializeComponent(true);
		}
		public string? PrinterName { get; private set; }
		void OK_OnClick(object? sender, global::Avalonia.Interactivity.RoutedEventArgs e)
		{
			PrinterName = (DataContext as PrintersViewModel)?.SelectedPrinter;
			Close(PrinterName);
		}
		void Cancel_OnClick(object? sender, global::Avalonia.Interactivity.RoutedEventArgs e)
		{
			Close(null);
		}
	}
}
