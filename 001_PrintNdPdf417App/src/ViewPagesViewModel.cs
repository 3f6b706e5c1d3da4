using Avalonia.Media;
using Avalonia.Media.Imaging;
using ReactiveUI;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.Formats.Tiff;
using SixLabors.ImageSharp.Formats.Tiff.Constants;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing.Printing;
using PrintNdPdf417;
using Drawing = System.Drawing;
using SixLabors.ImageSharp.Formats.Webp;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using System.Text;
using PdfSharp.Pdf.IO;

namespace PrintNdPdf417App
{
	//
	// The bussiness logic for ViewPagesWindow :
	// This window file showing original sized image file of different scaling.
	//

	// The following short names are adopted :
	// inch = 25.4mm.

	/// <summary>
	/// This code part Scaling View Model where canvas can be displayed with scale based on image width or height
	/// </summary>
	public class ViewPagesViewModel : ReactiveObject, IDisposable
	{
		private const float mmPerInch = 25.4f;

		#region Aplication static image encoder settings

		// Static PNG encoding parameters for multi-page printing as multi-page TIFF
		private static readonly PngEncoder PagePngEncoder = GetPagePngEncoder();
		private static readonly TiffEncoder PageTiffEncoder = GetPageTiffEncoder();
		private class PageMargins
		{
			public double Bottom;
			public double Left;
			public double Right;
			public double Top;
		}
		/// <summary>
		/// Margins in millimetres for portrait pages; the wider right and bottom sides leave room
		/// at the paper edge.
		/// </summary>
		private static readonly PageMargins mmA4LGPageMargins = new() { Left = 1, Top = 1, Right = 7, Bottom = 6 };
		/// <summary>
		/// Margins in millimetres for landscape pages; the same sizes as the portrait set, turned a
		/// quarter.
		/// </summary>
		private static readonly PageMargins mmA4SGPageMargins = new() { Left = 6, Top = 1, Right = 1, Bottom = 7};

		// Static page settings for A4 printing (printer driver units)
		private static readonly Lazy<PageSettings> A4LGPageSettings = new(GetA4LGPageSettings);
		private static readonly Lazy<PageSettings> A4SGPageSettings = new(GetA4SGPageSettings);

		#endregion

		private Bitmap _currentPageImage;
		private uint _currentPageNumber;
		private uint _lastPageNumber;
		private PrintNdPdf417.Processor _processor;
		private Scale _scaleListSelected;

		// Private variables
		private bool _trouble;
		private string _diagnose = string.Empty;
		private string _documentTitle = string.Empty;
		private int _imageHeight = -1;
		private int _imageWidth = -1;
		private uint _scaleImage = 50;
		private string _xmlDocumentFilePath = string.Empty;

		/// <summary>
		/// This is a static binding for the scale ComboBox when designing UI. Although it seems it's isn't static :-)).
		/// </summary>
		public ObservableCollection<Scale> ScaleListAllItems { get; } =
			new(CreateScaleListItems());

		public ViewPagesViewModel()
		{
			// Method InitializeScalingProperties use the UI so UI need be defined before.
			UI = new AppUIResource();
			InitializeScalingProperties();
		}
		public ViewPagesViewModel(AppUIResource ui)
		{
			// Method InitializeScalingProperties use the UI so UI need be defined before.
			UI = ui;
			InitializeScalingProperties();
		}
		public ViewPagesViewModel(AppUIResource ui, Exception exception, string title)
		{
			// Method InitializeScalingProperties use the UI so UI need be defined before.
			UI = ui;
			InitializeScalingProperties();
			DocumentFilePath = string.Empty;
			DocumentTitle = title;
			Report(exception);
		}
		public ViewPagesViewModel(AppUIResource ui, PrintNdPdf417.Processor processor, string title)
		{
			// Method InitializeScalingProperties use the UI so UI need be defined before.
			UI = ui;
			InitializeScalingProperties();
			DocumentFilePath = string.Empty;
			DocumentTitle = title;
			Initialize(processor, title);
		}

		#region UI Resource

		public AppUIResource UI { get; init; }

		#endregion

		#region Report

		public void Report(Exception value)
		{
			if (value is UIPreparedException uIPrepared)
				ReportUIPreparedException(uIPrepared);
			else
				ReportException(value);
		}
		private void ReportUIPreparedException(UIPreparedException value)
		{
			UIPreparedException exception = value;

			var diag = new StringBuilder();
			diag.AppendLine(exception.Message).AppendLine();
			diag.AppendLine(exception.Details).AppendLine();
			diag.AppendLine(exception.Advice);
			this.RaiseAndSetIfChanged(ref _diagnose, diag.ToString(), nameof(Diagnose));
			this.RaiseAndSetIfChanged(ref _trouble, true, nameof(Trouble));
		}
		private void ReportException(Exception value)
		{
			Exception e = value;
			var diag = new StringBuilder();
			for (; e is not null; e = e.InnerException)
			{
				if (diag.Length > 0)
					diag.Append(" > ");
				diag.Append(e.Message);
			}
			this.RaiseAndSetIfChanged(ref _diagnose, diag.ToString(), nameof(Diagnose));
			this.RaiseAndSetIfChanged(ref _trouble, true, nameof(Trouble));
		}
		public bool Trouble => _trouble;
		public string Diagnose => _diagnose;

		#endregion

		#region Document

		public string DocumentFilePath
		{
			get => _xmlDocumentFilePath;
			private set => this.RaiseAndSetIfChanged(ref _xmlDocumentFilePath, value);
		}
		public string DocumentTitle
		{
			get => _documentTitle;
			private set => this.RaiseAndSetIfChanged(ref _documentTitle, value);
		}

		#endregion

		public Bitmap? CurrentPageImage
		{
			get => _currentPageImage;
			private set => this.RaiseAndSetIfChanged(ref _currentPageImage, value);
		}
		public uint ShowPageScale
		{
			// All 3 scalings (Scale.Value, ShowPageWidth, ShowPageHeight) are related so :
			// 1. If the scaling is changed explicitly, the code update both pixel image dimensions
			// 2. If _scaleImage raised with new value, both dimensions are changed by the code implicitly.
			get => _scaleImage;
			set
			{
				// Update the Special scale
				if (ScaleListAllItems[0] is SpecialScale specialscale)
					specialscale.Value = value;

				// Calculates 2 image dimensions for the WPF/XAML controller
				if (_currentPageImage is not null)
				{
					// Example: a 2480 px wide image at scale 50 gives 2480 * 50 / 100 = 1240
					// displayed pixels; the fraction is truncated by the int cast.
					ShowPageWidth = (int)((_currentPageImage.Size.Width) * value / 100);
					ShowPageHeight = (int)((_currentPageImage.Size.Height) * value / 100);
				}
				// The dimensions are set before the scale itself, so listeners of the scale change
				// already see matching width and height.
				this.RaiseAndSetIfChanged(ref _scaleImage, value);
			}
		}
		public Scale ScaleListSelectedItem
		{
			get => _scaleListSelected;
			set
			{
				// Only the selected item is visible among hidden ones, so the previous selection
				// is hidden before the new one is shown.
				if (_scaleListSelected is not null)
					_scaleListSelected.Hidden = true;
				if (value is not null)
					value.Hidden = false;
				this.RaiseAndSetIfChanged(ref _scaleListSelected, value);
			}
		}
		public double OriginalPageWidth => _currentPageImage?.Size.Width ?? 0;
		public double OriginalPageHeight => _currentPageImage?.Size.Height ?? 0;
		public int ShowPageWidth
		{
			get => _imageWidth;
			private set => this.RaiseAndSetIfChanged(ref _imageWidth, value);
		}
		public int ShowPageHeight
		{
			get => _imageHeight;
			private set => this.RaiseAndSetIfChanged(ref _imageHeight, value);
		}

		#region Page Numbering

		public uint CurrentPageNumber
		{
			get => _currentPageNumber;
			set
			{
				// Clamps into 1..LastPageNumber, so stepping past either end stays on the first or
				// last page. With LastPageNumber 0 the result is 1 (uint.Min gives 0, uint.Max
				// lifts it to 1), which is why LastPageNumber must be set before this setter is
				// used.
				value = uint.Max(uint.Min(value, _lastPageNumber), 1);
				// Returning early on an unchanged page keeps a clamped step at the first or last
				// page from reloading the same image.
				if (_currentPageNumber == value)
					return;
				this.RaiseAndSetIfChanged(ref _currentPageNumber, value);
				ShowCurrentPageImage();
			}
		}
		public uint LastPageNumber
		{
			get => _lastPageNumber;
			private set => this.RaiseAndSetIfChanged(ref _lastPageNumber, value);
		}

		public void Dispose()
		{
			_currentPageImage?.Dispose();
			_currentPageImage = null;

			_processor?.Dispose();
			_processor = null;
		}

		#endregion

		#region Image scaling

		private static IEnumerable<Scale> CreateScaleListItems()
		{
			return
			[
				new SpecialScale(),
				new NumericScale(10),
				new NumericScale(25),
				new NumericScale(50),
				new NumericScale(75),
				new NumericScale(100),
				new NumericScale(150),
				new NumericScale(200),
				new NumericScale(250),
				new NumericScale(300),
				new NumericScale(400),
				new NumericScale(500),
				new FittingScale(Fitting.FitHeight),
				new FittingScale(Fitting.FitWidth),
				new FittingScale(Fitting.FitWhole),
			];
		}
		private void InitializeScalingProperties()
		{
			// Find the corresponding Scale item
			var selectedScale = ScaleListAllItems.FirstOrDefault(s => s is NumericScale nums && nums.Value == _scaleImage);

			// Set hiding specials
			Scale specScale = ScaleListAllItems[0];
			// The special entry is shown only when the current scale matches no numeric item.
			specScale.Hidden = selectedScale is not null;

			// Assign it the selection
			ScaleListSelectedItem = selectedScale ?? specScale;
		}

		#endregion

		#region Document assignement with the Processor

		/// <summary>
		/// Assignes the document from the processor. It is the way how to initialize the PagesViewModel.
		/// </summary>
		/// <param name="p">Processor</param>
		private void Initialize(Processor p, string title)
		{
			void Process()
			{
				_processor = p!;

				DocumentFilePath = _processor.Document.FilePath;
				// CurrentPageNumber clamps against this value, so it has to be known first.
				LastPageNumber = _processor.Document.Pages; // This must be defined before the CurrentPageNumber
				DocumentTitle = _processor.Document.Title;

				// As far as we have document, we'll take care of images.
				if (_processor.Document.Pages > 0)
				{
					// If the page number was already 1 the setter returns early, hence the
					// explicit show on the next line.
					CurrentPageNumber = 1; // show first page of the flow
					ShowCurrentPageImage(); // show the page image immediately.
				}
			}
			try
			{
				Process();
			}
			catch (Exception e)
			{
				DocumentTitle = title;
				Report(e);
			}
		}
		private void ShowCurrentPageImage()
		{
			if (_currentPageNumber == 0 || _processor is null)
				return;
			CurrentPageImage = GetPageImageForView(_currentPageNumber);
			// Reassigning the scale recomputes ShowPageWidth and ShowPageHeight from the new image
			// size; the floor of 10 keeps a zero scale from collapsing the view.
			ShowPageScale = Math.Max(10, ShowPageScale);
		}
		private Bitmap? GetPageImageForView(uint pageNumber)
		{
			// A page image file present on disk is preferred; otherwise the processor renders the
			// page and it is passed through a PNG stream.
			Bitmap? png = LoadPageImage(pageNumber, filePath => new Bitmap(filePath));
			if (png is not null)
				return png;

			// Other file types than .PNG are generated from ImageSharp.Image into memory stream
			using Image? src = _processor?.GenerateImage(pageNumber);
			using MemoryStream ms = new();
			src?.Save(ms, PagePngEncoder);
			ms.Seek(0L, SeekOrigin.Begin);
			return new Bitmap(ms);
		}
		private Drawing.Image GetPageImageForPrint(uint pageNumber)
		{
			Drawing.Image? png = LoadPageImage(pageNumber, Drawing.Image.FromFile);
			if (png is not null)
				return png;

			// Other file types than .PNG are generated from ImageSharp.Image into memory stream
			using Image? src = _processor?.GenerateImage(pageNumber);
			using MemoryStream ms = new();
			src?.Save(ms, PagePngEncoder);
			ms.Seek(0L, SeekOrigin.Begin);
			using Drawing.Bitmap streamed = new(ms);
			return new Drawing.Bitmap(streamed);
		}
		private XImage GetPageImageForPdf(uint pageNumber)
		{
			XImage? png = LoadPageImage(pageNumber, XImage.FromFile);
			if (png is not null)
				return png;

			// Other file types than .PNG are generated from ImageSharp.Image into memory stream
			using Image? src = _processor?.GenerateImage(pageNumber);
			using MemoryStream ms = new();
			src?.Save(ms, PagePngEncoder);
			ms.Seek(0L, SeekOrigin.Begin);
			return XImage.FromStream(ms);
		}
		private T? LoadPageImage<T>(uint pageNumber, Func<string, T> loader) where T : class
		{
			if (_processor is null)
				return null;
			string filePath = _processor.ImagePath(pageNumber);
			// Missing files and loader failures both give null, so the caller falls back to
			// rendering the page.
			if (!File.Exists(filePath))
				return null;
			try
			{
				return loader(filePath);
			}
			catch
			{
				return null;
			}
		}

		#endregion

		#region Image encoders

		/// <summary>
		/// Static PNG encoding parameters (palette, 1 bit per pixel, compression level 9)
		/// </summary>
		private static PngEncoder GetPagePngEncoder()
		{
			// Palette with 1 bit per pixel keeps pages as pure black and white at the smallest PNG
			// size.
			return new()
			{
				IgnoreMetadata = false,
				ColorType = PngColorType.Palette,
				BitDepth = PngBitDepth.Bit1,
				CompressionLevel = PngCompressionLevel.BestCompression
			};
		}

		/// <summary>
		/// Static TIFF encoding parameters (black and white, 1 bit per pixel, CCITT Group 4 compression)
		/// </summary>
		private static TiffEncoder GetPageTiffEncoder()
		{
			return new()
			{
				CompressionLevel = SixLabors.ImageSharp.Compression.Zlib.DeflateCompressionLevel.BestCompression,
				BitsPerPixel = TiffBitsPerPixel.Bit1,
				Compression = TiffCompression.CcittGroup4Fax
			};
		}
		#endregion

		#region Moving between pages

		public void MoveToPreviousPage()
		{
			// At page 1 the uint decrement wraps to uint.MaxValue, which the clamp in
			// CurrentPageNumber turns into the last page number; the setter then ignores it if
			// unchanged.
			CurrentPageNumber--;
			// The setter already shows the new page when the number changes; this call reloads the
			// current page even when the clamp left it unchanged.
			ShowCurrentPageImage();
		}
		public void MoveToNextPage()
		{
			CurrentPageNumber++;
			ShowCurrentPageImage();
		}

		#endregion

		#region  Printing procedure

		public void Print(string printerName, ProgressViewModel progress)
		{
			PrintOnWindows(printerName, progress);
		}
		private void PrintOnWindows(string printerName, ProgressViewModel progress)
		{
			// Inicialization of process including, initial user report, preliminary cancellation setting
			// and fault preparation for exception.
			progress = progress!;
			// Cancellation only sets this flag; the print and PDF loops poll it between pages, and
			// the original cancel handler is restored at the end.
			bool cancelled = false;
			var cancel = progress.CancelOperation;
			progress.CancelOperation = () => cancelled = true;
			uint n = 0;
			PrintDocument? printDocument = null;
			try
			{
				// Preparing environment for printing
				var xmlFileName = Path.GetFileName(_xmlDocumentFilePath);
				progress.TitleText = $"{UI.Print} {xmlFileName}.";
				progress.Report($"{UI.Document} {xmlFileName}.");
				printDocument = new PrintDocument
				{
					DocumentName = xmlFileName,
					PrinterSettings = new PrinterSettings
					{
						PrinterName = printerName
					}
				};
				// Shared between the two print events: QueryPageSettings loads page n and chooses
				// paper from its shape, then PrintPage draws and disposes it.
				Drawing.Image pageImage = null;
				printDocument.QueryPageSettings += (_, q) =>
				{
					if (cancelled)
					{
						CancelPrintOnWindows(q);
						return;
					}
					try
					{
						// The page counter advances here, before PrintPage, so both events work on
						// the same page n.
						pageImage = GetPageImageForPrint(++n);
						q.PageSettings = GetPageSettings(pageImage);
					}
					catch
					{
						CancelPrintOnWindows(q);
						throw;
					}
				};
				printDocument.PrintPage += (_, e) =>
				{
					if (cancelled)
					{
						CancelPrintOnWindows(e);
						return;
					}
					try
					{
						// Asking for more pages while n is below the last page makes the print
						// engine raise QueryPageSettings for the next page.
						e.HasMorePages = n < _lastPageNumber;
						progress.Report($"{UI.PageNumber} {n} {UI.PageCurrFromMaximum} {_lastPageNumber}.");
						// The image is stretched to the margin bounds, so the margins chosen in
						// GetPageSettings decide the printed area.
						e.Graphics.DrawImage(pageImage, e.MarginBounds);
						pageImage.Dispose();
					}
					catch
					{
						CancelPrintOnWindows(e);
						throw;
					}

				};

			}
			catch (Exception e)
			{
				// Preparation fault is signalized with an exception. Releaseing resources before.
				try { printDocument?.Dispose(); } catch { }
				try { progress.CancelOperation = cancel; } catch { }
				// Any failure while preparing is wrapped with advice to export a PDF instead.
				throw new UIPreparedException(UIResource.PrintIsImpossible, UIResource.ExportPDFInsteadPrint, e);
			}

			// Printing - the most important part.
			try
			{
				printDocument?.Print();
			}
			catch (Exception e)
			{
				// Printing fault
				throw new UIPreparedException(UIResource.PrintIsImpossible, UIResource.ExportPDFInsteadPrint, e);
			}
			finally
			{
				// Last resource release
				try { printDocument?.Dispose(); } catch { }
				try { progress.CancelOperation = cancel; } catch { }
			}

			// End. Note to user it's not guaranted the success.
			// The printing is a middleware process and it's not possible to watch the end.
			if (cancelled) throw new OperationCanceledException();
		}
		private static PageSettings GetPageSettings(Drawing.Image image)
		{
			// PageSettings must have assigned the same orientation as the bitmap.
			return (image.Width < image.Height) ? A4LGPageSettings.Value : A4SGPageSettings.Value;
		}
		private static PageSettings GetA4LGPageSettings()
		{
			// Note: it's no bug that these PaperKind choices do not include the letter designations, but are the same as A-choices.
			PaperSize a4lgp = GetPaperSize(PaperKind.A4, PaperKind.A4Transverse, PaperKind.A4Rotated, PaperKind.A4Small)
				?? throw new NullReferenceException(UIResource.FailGetA4LGPageSettings); // No handler here, but will be handled by preparation caller.

			PageMargins mmA4LGPageMargins = ViewPagesViewModel.mmA4LGPageMargins;
			// Prototype paper margins
			return new()
			{
				PaperSize = a4lgp,
				Landscape = a4lgp.Kind == PaperKind.A4Rotated,
				Margins = new Margins()
				{
					// Note: Margins are in hundredths of an inch
					Left = Convert.ToInt32(mmA4LGPageMargins.Left * 100 / mmPerInch),
					Top = Convert.ToInt32(mmA4LGPageMargins.Top * 100 / mmPerInch),
					Right = Convert.ToInt32(mmA4LGPageMargins.Right * 100 / mmPerInch),
					Bottom = Convert.ToInt32(mmA4LGPageMargins.Bottom * 100 / mmPerInch)
				}
			};
		}
		private static PageSettings GetA4SGPageSettings()
		{
			// Note: it's no bug that these PaperKind choices do not include the letter designations, but are the same as A-choices.
			PaperSize a4sgp = GetPaperSize(PaperKind.A4Rotated, PaperKind.A4, PaperKind.A4Transverse, PaperKind.A4Small)
				?? throw new NullReferenceException(UIResource.FailGetA4SGPageSettings); // No handler here, but will be handled by preparation caller.

			PageMargins mmA4SGPageMargins = ViewPagesViewModel.mmA4SGPageMargins;
			// Prototype paper margins
			return new()
			{
				PaperSize = a4sgp,
				Landscape = a4sgp.Kind != PaperKind.A4Rotated,
				Margins = new Margins()
				{
					// Note: Margins are in hundredths of an inch
					Left = Convert.ToInt32(mmA4SGPageMargins.Left * 100 / mmPerInch),
					Top = Convert.ToInt32(mmA4SGPageMargins.Top * 100 / mmPerInch),
					Right = Convert.ToInt32(mmA4SGPageMargins.Right * 100 / mmPerInch),
					Bottom = Convert.ToInt32(mmA4SGPageMargins.Bottom * 100 / mmPerInch)
				}
			};
		}
		/// <summary>
		/// Returns the first paper size of the default printer matching kind[0] right away;
		/// otherwise the match found for the earliest fallback kind, or null.
		/// </summary>
		private static PaperSize GetPaperSize(params PaperKind[] kind)
		{
			if (kind.Length == 0)
				return null;
			PaperSize[] a = new PaperSize[kind.Length];
			var printerSettings = new PrinterSettings();
			foreach (PaperSize ps in printerSettings.PaperSizes)
			{
				// CUPS gives A4 as a Custom paper named "A4".
				var psKind = ps.Kind == PaperKind.Custom && ps.PaperName == "A4" ? PaperKind.A4 : ps.Kind;
				if (psKind == kind[0])
					return ps;
				else
					for (int i = 1; i < kind.Length; i++)
					{
						if (psKind == kind[i])
						{
							// Each fallback is stored at its own index, so the earliest preferred
							// kind wins over the order in which the printer lists its paper sizes.
							a[i] = ps;
							break;
						}
					}
			}
			return a.FirstOrDefault(s => s is not null);
		}

		private static void CancelPrintOnWindows(PrintPageEventArgs e)
		{
			e.HasMorePages = false;
			e.Cancel = true;
		}
		private static void CancelPrintOnWindows(QueryPageSettingsEventArgs e)
		{
			e.Cancel = true;
		}
		#endregion

		#region PDF

		public void SavePdf(string filePath, ProgressViewModel progress)
		{
			bool cancelled = false;
			var cancel = progress.CancelOperation;
			progress.CancelOperation = () => cancelled = true;

			try
			{

				void removeexistingfile(Action fileAction)
				{
					try
					{
						fileAction();
					}
					catch (IOException)
					{
						throw new IOException(UI.TheFileIsInUseAndCannotBeOverwritten +
							"\r\n" + filePath);
					}
					catch (UnauthorizedAccessException)
					{
						throw new UnauthorizedAccessException(UI.AccessViolationWhileWritingFile + "\r\n" + filePath + ".");
					}
				}

				// Processor AND Document are not valid => exit.
				if (_processor is null)
					return;

				// Remove existing file
				removeexistingfile(() => { if (File.Exists(filePath)) File.Delete(filePath); });

				if (cancelled) throw new OperationCanceledException();

				// Creates PDF document.
				using (PdfDocument document = new PdfDocument())
				{
					for (uint n = 1; n <= _lastPageNumber; n++)
					{
						if (cancelled) throw new OperationCanceledException();
						progress.Report($"{UI.PageNumber} {n} {UI.PageCurrFromMaximum} {_lastPageNumber}.");
						using (XImage image = GetPageImageForPdf(n))
						{
							// Creates new page in the PDF
							PdfPage page = document.AddPage();
							page.Size = PdfSharp.PageSize.A4;
							// The same rule as printing: a taller than wide image gives a portrait
							// page, anything else a landscape page.
							page.Orientation = image.Width < image.Height ?
								PdfSharp.PageOrientation.Portrait : PdfSharp.PageOrientation.Landscape;

							// Select margins by texts orientation:
							// - for portrait text orientation use portrait paper orientation with wider right margins
							// - for landscape text use landscape paper orientation with wider bottom margins.
							var mmPageMargins = image.Width < image.Height ? mmA4LGPageMargins : mmA4SGPageMargins;
							var pdfPageMargins = new PageMargins()
							{
								Left = (double)XUnit.FromMillimeter(mmPageMargins.Left),
								Top = (double)XUnit.FromMillimeter(mmPageMargins.Top),
								Right = (double)XUnit.FromMillimeter(mmPageMargins.Right),
								Bottom = (double)XUnit.FromMillimeter(mmPageMargins.Bottom)
							};

							var gfx = XGraphics.FromPdfPage(page);
							// The image fills the page less its margins, stretched without keeping
							// its aspect ratio; A4 portrait is 210 mm wide, so it gets 210 - 1 - 7
							// = 202 mm of width.
							gfx.DrawImage(image, pdfPageMargins.Left, pdfPageMargins.Top,
								(double)(page.Width - (XUnit)(pdfPageMargins.Left + pdfPageMargins.Right)),
								(double)(page.Height - (XUnit)(pdfPageMargins.Top + pdfPageMargins.Bottom))
							);
						}

					}

					// A cancel during the last page stops before anything is written, so no
					// partial PDF is left.
					if (cancelled) throw new OperationCanceledException();

					// Save the document...
					removeexistingfile(() => document.Save(filePath));

				}
			}
			finally
			{
				try
				{ progress.CancelOperation = cancel; } catch { }
			}
			// Also covers a cancel that came while saving, after the last check.
			if (cancelled) throw new OperationCanceledException();
		}

		#endregion
	}
}
