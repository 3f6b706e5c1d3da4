/*
 * Lists the installed printers for the printer window and picks the first choice: the system
 * default printer when it is in the list, else the first printer. The constructor throws when
 * there are none, and App's print path reports that as the error.
 */
using System.Drawing.Printing;
using ReactiveUI;

namespace PrintNdPdf417App
{
	/// <summary>
	/// The installed printers, the default one selected.
	/// </summary>
	public class PrintersViewModel : ReactiveObject
	{
		private string? _selectedPrinter;

		/// <exception cref="InvalidOperationException">No printer is installed.</exception>
		public PrintersViewModel()
		{
			Printers = PrinterSettings.InstalledPrinters.Cast<string>().ToList();
			if (Printers.Count == 0)
				throw new InvalidOperationException(UIResource.NoPrinters);
			// A fresh PrinterSettings carries the name of the default printer.
			string defaultPrinter = new PrinterSettings().PrinterName;
			_selectedPrinter = Printers.Contains(defaultPrinter) ? defaultPrinter : Printers[0];
		}
		public AppUIResource UI { get; } = new();
		public IReadOnlyList<string> Printers { get; }
		public string? SelectedPrinter
		{
			get => _selectedPrinter;
			set => this.RaiseAndSetIfChanged(ref _selectedPrinter, value);
		}
	}
}
