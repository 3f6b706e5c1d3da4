/*
 * Exposes each text of the static UIResource class as a read-only instance property with the same
 * name. App creates one instance and hands it to ViewPagesViewModel, which passes it on to
 * ProgressViewModel; PrintersViewModel creates its own. Each getter forwards to UIResource on
 * every read and caches nothing. A text added to UIResource is therefore reachable from markup
 * only after a matching property is added here. The property names must stay equal to the binding
 * paths in the views, such as UI.Print.
 */
namespace PrintNdPdf417App
{
	/// <summary>
	/// The texts of UIResource as instance properties, so that compiled bindings (UI.Print etc.)
	/// can reach them.
	/// </summary>
	public class AppUIResource
	{
		public string AccessViolationWhileWritingFile => UIResource.AccessViolationWhileWritingFile;
		public string Application => UIResource.Application;
		public string Cancel => UIResource.Cancel;
		public string Close => UIResource.Close;
		public string CopyDiagnose => UIResource.CopyDiagnose;
		public string DiagnoseTitle => UIResource.DiagnoseTitle;
		public string Document => UIResource.Document;
		public string ExportPDFInsteadPrint => UIResource.ExportPDFInsteadPrint;
		public string FailGetA4LGPageSettings => UIResource.FailGetA4LGPageSettings;
		public string FailGetA4SGPageSettings => UIResource.FailGetA4SGPageSettings;
		public string FitHeight => UIResource.FitHeight;
		public string FitWhole => UIResource.FitWhole;
		public string FitWidth => UIResource.FitWidth;
		public string GettingPrinters => UIResource.GettingPrinters;
		public string Launch => UIResource.Launch;
		public string MakePDF => UIResource.MakePDF;
		public string NamePDF => UIResource.NamePDF;
		public string NoPrinters => UIResource.NoPrinters;
		public string OK => UIResource.OK;
		public string OperationTimeout => UIResource.OperationTimeout;
		public string PageCurrFromMaximum => UIResource.PageCurrFromMaximum;
		public string PageNumber => UIResource.PageNumber;
		public string PageScale => UIResource.PageScale;
		public string Prepare => UIResource.Prepare;
		public string Print => UIResource.Print;
		public string Printer => UIResource.Printer;
		public string PrintingError => UIResource.PrintingError;
		public string PrintIsImpossible => UIResource.PrintIsImpossible;
		public string SelectPrinter => UIResource.SelectPrinter;
		public string TheFileIsInUseAndCannotBeOverwritten => UIResource.TheFileIsInUseAndCannotBeOverwritten;
		public string View => UIResource.View;
	}
}
