/*
 * Code-behind for a page preview window. It maps the mouse wheel, keyboard shortcuts and the scale
 * list onto the view model's ShowPageScale, and moves to a typed page number. It also starts
 * printing or PDF export. Each handler acts only when DataContext is a ViewPagesViewModel. Print
 * and export run the model's work on a background task while a modal progress window is shown. On
 * success the task closes that window; on failure it reports the exception and leaves the window
 * open until the user cancels.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace PrintNdPdf417App
{
	public partial class ViewPagesWindow : Window
	{
		public ViewPagesWindow()
		{
			InitializeComponent(true);
		}
		void CopyDiagnose_OnClick(object sender, global::Avalonia.Interactivity.RoutedEventArgs e)
		{
			// The copy task is not awaited, so the window closes as soon as the copy has started.
			Clipboard?.SetTextAsync((DataContext as ViewPagesViewModel)?.Diagnose);
			Close();
		}
		void InputElement_OnPointerWheelChanged(object? sender, PointerWheelEventArgs e)
		{
			if (!(DataContext is ViewPagesViewModel m)) return;
			if (e.KeyModifiers == KeyModifiers.Control)
			{
				// Setting the first scale list entry happens before the wheel value is written, so
				// the wheel value is the scale that remains.
				m.ScaleListSelectedItem = m.ScaleListAllItems[0];
				// Signed arithmetic keeps the uint from wrapping below zero, and the result is
				// clamped to 10–500. For example, 10 with a Delta.Y of -1 gives 9, which clamps
				// back to 10.
				m.ShowPageScale = (uint)Math.Min(Math.Max(10, (int)m.ShowPageScale + (int)e.Delta.Y), 500);
				e.Handled = true;
			}
		}
		void InputPageNumber_OnKeyDown(object? sender, KeyEventArgs e)
		{
			if (e.Key != Key.Enter) return;
			var m = sender as TextBox;
			// Parsing uses the current UI culture. On text that does not parse, the text is
			// selected so it can be retyped.
			if (!uint.TryParse(m.Text, NumberStyles.Integer, CultureInfo.CurrentUICulture, out uint n)) { m.SelectAll(); return; }
			if (!(DataContext is ViewPagesViewModel vm)) return;
			vm.CurrentPageNumber = n;
			// If the model stored a different number than the one typed, the box is reset to show
			// the stored value.
			if (vm.CurrentPageNumber != n) { m.Text = vm.CurrentPageNumber.ToString(); m.SelectAll(); }
		}
		void SelectingItemsControl_OnSelectionChanged(object? sender, SelectionChangedEventArgs e)
		{
			UpdateViewScale();
		}
		void CurrentPageView_OnSizeChanged(object? sender, SizeChangedEventArgs e)
		{
			UpdateViewScale();
		}
		/// <summary>
		/// A numeric entry sets the scale directly. A fitting entry computes a percentage from the
		/// view's bounds against the original page size, such as a width of 800 over a page width
		/// of 400, giving 200.
		/// </summary>
		void UpdateViewScale()
		{
			if (!(DataContext is ViewPagesViewModel m)) return;
			if (ScalePage?.SelectedItem is NumericScale ns)
			{
				m.ShowPageScale = ns.Value;
				return;
			}
			if (ScalePage?.SelectedItem is FittingScale fs)
			{
				switch (fs.Value)
				{
				case Fitting.FitHeight:
					m.ShowPageScale = (uint)(CurrentPageView.Bounds.Height * 100 / m.OriginalPageHeight);
					break;
				case Fitting.FitWidth:
					m.ShowPageScale = (uint)(CurrentPageView.Bounds.Width * 100 / m.OriginalPageWidth);
					break;
				// FitWhole takes the smaller of the two ratios. With a view of 800x600 and a page
				// of 400x600, the width gives 200 and the height gives 100, so the scale is 100.
				case Fitting.FitWhole:
					var sw = (uint)(CurrentPageView.Bounds.Width * 100 / m.OriginalPageWidth);
					var sh = (uint)(CurrentPageView.Bounds.Height * 100 / m.OriginalPageHeight);
					m.ShowPageScale = Math.Min(sw, sh);
					break;
				}
			}
		}
		async void Print_OnClick(object? sender, global::Avalonia.Interactivity.RoutedEventArgs e)
		{
			if (!(DataContext is ViewPagesViewModel m)) return;
			PrintersViewModel p;
			try
			{
				p = new PrintersViewModel();
			}
			catch (Exception ex)
			{
				// If the printer list cannot be built, the error is shown in a progress window
				// instead of the printer picker.
				var progress = new ProgressViewModel(m.UI) { TitleText = m.UI.GettingPrinters, DisplayText = m.UI.GettingPrinters };
				progress.Report(ex);
				new ProgressWindow() { DataContext = progress }.ShowDialog(this);
				return;
			}
			var printerName = await new PrintersWindow() { DataContext = p }.ShowDialog<string?>(this);
			// A null name means the picker closed without a printer being chosen.
			if (!(printerName is null))
			{
				var progress = new ProgressViewModel(m.UI) { TitleText = Title ?? string.Empty, DisplayText = m.UI.Print };
				var progressWindow = new ProgressWindow() { DataContext = progress };
				Task.Run(() =>
				{
					try
					{
						m.Print(printerName, progress);
						Dispatcher.UIThread.Post(() => { progressWindow?.Close(); });
					}
					catch (Exception ex)
					{
						// On failure the window stays open, and cancelling it is what closes it.
						progress.CancelOperation = () => { Dispatcher.UIThread.Post(() => { progressWindow?.Close(); }); };
						progress.Report(ex);
					}
				});
				// Awaiting the dialog keeps this handler waiting until the background task or the
				// user closes the window.
				await progressWindow.ShowDialog(this);
			}
		}
		async void Pdf_OnClick(object? sender, global::Avalonia.Interactivity.RoutedEventArgs e)
		{
			if (!(DataContext is ViewPagesViewModel m)) return;
			var file = await (
				TopLevel.GetTopLevel(this) ?? throw new InvalidOperationException()
				).StorageProvider.SaveFilePickerAsync(new FilePickerSaveOptions()
				{
					Title = m.UI.NamePDF,
					FileTypeChoices = new[] { FilePickerFileTypes.Pdf },
					ShowOverwritePrompt = true
				});
			if (file is null) return;
			var path = file.Path.LocalPath;
			var progress = new ProgressViewModel(m.UI) { TitleText = m.UI.MakePDF, DisplayText = m.UI.MakePDF };
			var progressWindow = new ProgressWindow() { DataContext = progress };
			Task.Run(() =>
			{
				try
				{
					m.SavePdf(path, progress);
					Dispatcher.UIThread.Post(() => { progressWindow?.Close(); });
				}
				catch (Exception ex)
				{
					progress.CancelOperation = () => { Dispatcher.UIThread.Post(() => { progressWindow?.Close(); }); };
					progress.Report(ex);
				}
			});
			await progressWindow.ShowDialog(this);
		}
		void Window_OnKeyDown(object? sender, KeyEventArgs e)
		{
			if (!(DataContext is ViewPagesViewModel m)) return;
			if (e.KeyModifiers == KeyModifiers.Control)
			{
				switch (e.Key)
				{
				case Key.D0:
				case Key.NumPad0:
					m.ScaleListSelectedItem = m.ScaleListAllItems[0];
					m.ShowPageScale = 100;
					break;
				case Key.Add:
				case Key.OemPlus:
					m.ScaleListSelectedItem = m.ScaleListAllItems[0];
					// Rounds up to the next multiple of 5. For example, 103 becomes 105 and 100
					// becomes 105.
					m.ShowPageScale += 5 - m.ShowPageScale % 5;
					break;
				case Key.Subtract:
				case Key.OemMinus:
					m.ScaleListSelectedItem = m.ScaleListAllItems[0];
					var mod = m.ShowPageScale % 5;
					// Rounds down to the previous multiple of 5. For example, 103 becomes 100 and
					// 100 becomes 95. The result is clamped to at least 10, as with the wheel.
					m.ShowPageScale = (uint)Math.Max(10, (int)m.ShowPageScale - (int)(mod > 0 ? mod : 5));
					break;
				}
				e.Handled = true;
			}
		}
		void Window_OnClosed(object? sender, EventArgs e)
		{
			if (!(DataContext is ViewPagesViewModel m)) return;
			// The view model is disposed when its window closes.
			m.Dispose();
		}
	}
}
