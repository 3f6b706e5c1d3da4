using Avalonia.Threading;
using ReactiveUI;

namespace PrintNdPdf417App
{
	/// <summary>
	/// The model of ProgressWindow. Reports come from worker threads, so they are posted to the
	/// UI thread.
	/// </summary>
	public class ProgressViewModel : ReactiveObject
	{
		private string _titleText = string.Empty;
		private string _displayText = string.Empty;
		private string _buttonText;

		public ProgressViewModel(AppUIResource ui)
		{
			UI = ui;
			_buttonText = ui.Cancel;
		}
		public AppUIResource UI { get; }
		public string TitleText
		{
			get => _titleText;
			set => this.RaiseAndSetIfChanged(ref _titleText, value);
		}
		public string DisplayText
		{
			get => _displayText;
			set => this.RaiseAndSetIfChanged(ref _displayText, value);
		}
		/// <summary>
		/// "Cancel" while the operation runs, "Close" once a failure is reported.
		/// </summary>
		public string ButtonText
		{
			get => _buttonText;
			private set => this.RaiseAndSetIfChanged(ref _buttonText, value);
		}
		/// <summary>
		/// Called by the window's button; when null, the button closes the window.
		/// </summary>
		public Action? CancelOperation { get; set; }

		public void Report(string text)
		{
			Dispatcher.UIThread.Post(() => DisplayText = text);
		}
		public void Report(Exception exception)
		{
			string text = Program.Describe(exception, Environment.NewLine);
			Dispatcher.UIThread.Post(() => { DisplayText = text; ButtonText = UI.Close; });
		}
	}
}
