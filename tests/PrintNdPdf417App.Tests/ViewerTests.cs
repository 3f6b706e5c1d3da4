/*
 * Drives ViewPagesViewModel and ViewPagesWindow on the headless Avalonia platform. Page stepping
 * stays between 1 and the last page, and scale choices from the combo box or Ctrl keys size the
 * page from its original pixels. SavePdf writes one PDF page per document page, and printing to a
 * CUPS queue leaves a job file.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using PdfSharp.Pdf.IO;
using PrintNdPdf417;
using Xunit;

namespace PrintNdPdf417App.Tests;

// Over a real Processor and the print template of 002, for the declaration in Declaration.xml.
public class ViewerTests
{
    /// <summary>
    /// Each call prepares in a fresh temporary folder, so no two tests share a Processor or its
    /// files.
    /// </summary>
    private static ViewPagesViewModel Open()
    {
        var processor = new Processor(Directory.CreateTempSubdirectory().FullName, true);
        processor.Prepare(Path.Combine(AppContext.BaseDirectory, "Declaration.xml"), "Декларация");
        return new ViewPagesViewModel(new AppUIResource(), processor, "Декларация");
    }

    [AvaloniaFact]
    public void ViewerShowsPageOneAndStepsWithinThePages()
    {
        using var vm = Open();

        Assert.False(vm.Trouble, vm.Diagnose);
        Assert.Equal(1u, vm.CurrentPageNumber);
        Assert.NotNull(vm.CurrentPageImage);
        Assert.True(vm.LastPageNumber > 1);
        // Stepping back from page 1 or forward from the last page leaves the page unchanged, and
        // 999 is clamped to LastPageNumber.
        vm.MoveToPreviousPage();
        Assert.Equal(1u, vm.CurrentPageNumber);
        vm.MoveToNextPage();
        Assert.Equal(2u, vm.CurrentPageNumber);
        vm.CurrentPageNumber = 999;
        Assert.Equal(vm.LastPageNumber, vm.CurrentPageNumber);
        vm.MoveToNextPage();
        Assert.Equal(vm.LastPageNumber, vm.CurrentPageNumber);
    }

    [AvaloniaFact]
    public void ScaleComboAndControlKeysSizeThePageFromTheImage()
    {
        using var vm = Open();
        var window = new ViewPagesWindow { DataContext = vm };
        // The window is shown so that the ScrollViewer gets real bounds for fitting and key
        // presses reach the view.
        window.Show();

        window.FindControl<ComboBox>("ScalePage")!.SelectedItem = vm.ScaleListAllItems.OfType<NumericScale>().Single(s => s.Value == 200);
        Assert.Equal(200u, vm.ShowPageScale);
        Assert.Equal((int)(vm.OriginalPageWidth * 2), vm.ShowPageWidth);
        Assert.Equal((int)(vm.OriginalPageHeight * 2), vm.ShowPageHeight);

        // Ctrl+0 followed by one Ctrl+= step ends at 105%, which the list's first entry holds and
        // is named after.
        window.KeyPress(Key.D0, RawInputModifiers.Control, PhysicalKey.Digit0, "0");
        window.KeyPress(Key.OemPlus, RawInputModifiers.Control, PhysicalKey.Equal, "+");
        Assert.Equal(105u, vm.ShowPageScale);
        Assert.Same(vm.ScaleListAllItems[0], vm.ScaleListSelectedItem);
        Assert.Equal("105%", vm.ScaleListSelectedItem.ScaleName);

        window.FindControl<ComboBox>("ScalePage")!.SelectedItem = vm.ScaleListAllItems.OfType<FittingScale>().Single(s => s.Value == Fitting.FitWhole);
        // FitWhole keeps the page within the CurrentPageView viewport on both axes.
        Assert.True(vm.ShowPageWidth <= window.FindControl<ScrollViewer>("CurrentPageView")!.Bounds.Width && vm.ShowPageHeight <= window.FindControl<ScrollViewer>("CurrentPageView")!.Bounds.Height);

        window.FindControl<ComboBox>("ScalePage")!.SelectedItem = vm.ScaleListAllItems.OfType<NumericScale>().Single(s => s.Value == 10);
        // At 10%, three Ctrl+- presses change nothing, so 10 is the floor, and the width is the
        // original divided by 10, truncated.
        for (int i = 0; i < 3; i++)
            window.KeyPress(Key.OemMinus, RawInputModifiers.Control, PhysicalKey.Minus, "-");
        Assert.Equal(10u, vm.ShowPageScale);
        Assert.Equal((int)(vm.OriginalPageWidth / 10), vm.ShowPageWidth);
        window.Close();
    }

    [AvaloniaFact]
    public void SavePdfWritesOnePdfPagePerDocumentPage()
    {
        using var vm = Open();
        string pdf = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid():N}.pdf");

        vm.SavePdf(pdf, new ProgressViewModel(vm.UI));

        // PdfSharp opens the written file here only to count its pages.
        using var document = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
        Assert.Equal((int)vm.LastPageNumber, document.PageCount);
        File.Delete(pdf);
    }

    // Needs CUPS with the cups-pdf queue "PDF" as the default printer (.ci/run adds it); the job
    // lands as a PDF in ~/PDF.
    [AvaloniaFact]
    public void PrintToTheCupsPdfQueueWritesAJob()
    {
        using var vm = Open();
        string output = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
        string[] Jobs() => Directory.Exists(output) ? Directory.GetFiles(output, "*.pdf") : [];
        string[] before = Jobs();

        vm.Print("PDF", new ProgressViewModel(vm.UI));

        string? job = null;
        // Polls up to 120 times with 500 ms pauses, about a minute, for a PDF that was not in the
        // snapshot taken before printing.
        for (int i = 0; i < 120 && job is null; i++, Thread.Sleep(500))
            job = Jobs().Except(before).FirstOrDefault();
        Assert.NotNull(job);
        File.Delete(job);
    }
}
