using System.Text;
using Avalonia;
using Avalonia.ReactiveUI;
using PrintNdPdf417;

namespace PrintNdPdf417App
{
	/// <summary>
	/// Start: PrintNdPdf417App &lt;file.xml&gt; /view|/print [/output-encoding:&lt;name&gt;].
	/// Errors reach the caller as exit code 1 and two lines of standard error in the named encoding:
	/// a header, then the message. Nothing is written to standard output.
	/// </summary>
	public static class Program
	{
		private const string EncodingOption = "/output-encoding:";

		[STAThread]
		public static int Main(string[] args)
		{
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			Encoding output = Encoding.UTF8;
			Processor? processor = null;
			try
			{
				string? encodingName = args.FirstOrDefault(a => a.StartsWith(EncodingOption, StringComparison.OrdinalIgnoreCase))?[EncodingOption.Length..];
				if (encodingName is not null)
					output = Encoding.GetEncoding(encodingName);
				// The file comes first and the mode second; a Linux path starts with '/' too.
				if (args.Length < 2 || !(IsMode(args[1], "/view") || IsMode(args[1], "/print")))
					throw new ArgumentException(UIResource.Launch);
				bool print = IsMode(args[1], "/print");
				string xmlFilePath = Path.GetFullPath(args[0]);
				string title = Path.GetFileName(xmlFilePath);

				string workingDirectoryPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				Directory.CreateDirectory(workingDirectoryPath);
				processor = new Processor(workingDirectoryPath, true);
				Exception? prepareError = null;
				try
				{
					processor.Prepare(xmlFilePath, title);
				}
				catch (Exception e) when (!print)
				{
					// The viewer shows the failure in its Trouble panel.
					prepareError = e;
					processor.Dispose();
					processor = null;
				}

				// The App is made inside Avalonia's setup: an AvaloniaObject made earlier would bind
				// the dispatcher before the platform is there.
				App app = null!;
				BuildAvaloniaApp(() => app = new App(processor, prepareError, title, print)).StartWithClassicDesktopLifetime(args);
				if (app.Error is not null)
					throw app.Error;
				if (app.ViewModel is { Trouble: true } vm)
					throw new InvalidOperationException(vm.Diagnose);
				return 0;
			}
			catch (Exception e)
			{
				try { processor?.Dispose(); } catch { }
				using Stream stderr = Console.OpenStandardError();
				string message = Describe(e, " ").ReplaceLineEndings(" ");
				stderr.Write(output.GetBytes($"{UIResource.Application}{Environment.NewLine}{message}{Environment.NewLine}"));
				return 1;
			}
		}

		private static bool IsMode(string arg, string mode) => string.Equals(arg, mode, StringComparison.OrdinalIgnoreCase);

		public static AppBuilder BuildAvaloniaApp() => BuildAvaloniaApp(() => new App());

		private static AppBuilder BuildAvaloniaApp(Func<App> app)
			=> AppBuilder.Configure(app)
				.UsePlatformDetect()
				.WithInterFont()
				.LogToTrace()
				.UseReactiveUI();

		/// <summary>
		/// The text of a failure for the user: message, details and advice of a UIPreparedException,
		/// or else the messages of the exception and its inner ones.
		/// </summary>
		internal static string Describe(Exception exception, string separator)
		{
			if (exception is UIPreparedException prepared)
				return string.Join(separator, prepared.Message, prepared.Details, prepared.Advice);
			var messages = new List<string>();
			for (Exception? e = exception; e is not null; e = e.InnerException)
				messages.Add(e.Message);
			return string.Join(" > ", messages);
		}
	}
}
