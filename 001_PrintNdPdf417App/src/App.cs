/*
 * Hosts the Avalonia side of the program. Program builds it with either a prepared Processor or
 * the error from preparing one, and on framework start it wraps that in a ViewPagesViewModel. In
 * view mode the model backs the main window. In print mode no main window is set: a printer window
 * is shown, the job runs on a worker thread behind a progress window, and the app shuts itself
 * down with exit code 0 or 1. Error and ViewModel stay readable after the lifetime ends.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Themes.Fluent;
using PrintNdPdf417;

namespace PrintNdPdf417App
{
	/// <summary>
	/// /view opens ViewPagesWindow; /print asks for the printer, prints with the progress window
	/// and shuts down.
	/// </summary>
	public class App : Application
	{
		private readonly Processor? _processor;
		private readonly Exception? _prepareError;
		private readonly string _title = string.Empty;
		private readonly bool _print;

		public App()
		{
		}
		public App(Processor? processor, Exception? prepareError, string title, bool print)
		{
			_processor = processor;
			_prepareError = prepareError;
			_title = title;
			_print = print;
		}
		public ViewPagesViewModel? ViewModel { get; private set; }
		/// <summary>
		/// The failure of /print, reported by Program to the caller.
		/// </summary>
		public Exception? Error { get; private set; }

		public override void Initialize()
		{
			Styles.Add(new FluentTheme());
		}
		public override void OnFrameworkInitializationCompleted()
		{
			// With neither a processor nor an error, as after the parameterless constructor, no
			// window is made.
			if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop && (_processor is not null || _prepareError is not null))
			{
				var ui = new AppUIResource();
				ViewModel = _prepareError is not null
					? new ViewPagesViewModel(ui, _prepareError, _title)
					: new ViewPagesViewModel(ui, _processor!, _title);
				if (_print)
				{
					// Otherwise closing the printers or progress window, the only one open, could
					// end the lifetime before printing and disposal finish.
					desktop.ShutdownMode = ShutdownMode.OnExplicitShutdown;
					PrintDocument(desktop, ViewModel);
				}
				else
					desktop.MainWindow = new ViewPagesWindow { DataContext = ViewModel };
			}
			base.OnFrameworkInitializationCompleted();
		}
		private async void PrintDocument(IClassicDesktopStyleApplicationLifetime desktop, ViewPagesViewModel vm)
		{
			try
			{
				if (vm.Trouble)
					throw new InvalidOperationException(vm.Diagnose);
				var printers = new PrintersWindow { DataContext = new PrintersViewModel() };
				var closed = new TaskCompletionSource();
				// Show is not modal, so the close is awaited through this task; PrinterName stays
				// null after Cancel.
				printers.Closed += (_, _) => closed.SetResult();
				printers.Show();
				await closed.Task;
				if (printers.PrinterName is { } printerName)
				{
					var progress = new ProgressViewModel(vm.UI) { TitleText = vm.DocumentTitle, DisplayText = vm.UI.Print };
					var progressWindow = new ProgressWindow { DataContext = progress };
					progressWindow.Show();
					try
					{
						await Task.Run(() => vm.Print(printerName, progress));
					}
					finally
					{
						progressWindow.Close();
					}
				}
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception e)
			{
				Error = e;
			}
			// Reached on success, cancel and failure alike; a cancellation leaves Error null, so
			// the exit code is 0.
			vm.Dispose();
			desktop.Shutdown(Error is null ? 0 : 1);
		}
	}
}
