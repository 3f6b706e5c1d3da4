/*
 * Checks how failures reach the user. A non-declaration file makes Processor.Prepare throw, and a
 * view model built from that exception shows a diagnosis without any page. Printing to an absent
 * printer yields a prepared message plus PDF advice. The command-line app exits non-zero and
 * writes its message to stderr.
 */
using System.Diagnostics;
using System.Text;
using Avalonia.Headless.XUnit;
using PrintNdPdf417;
using Xunit;

namespace PrintNdPdf417App.Tests;

public class DiagnosisTests
{
    private static string NotADeclaration()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "not-a-declaration.xml");
        // The root holds a Справка element rather than Документ, which makes identification fail.
        // The file is rewritten in the output folder on each call.
        File.WriteAllText(path, "<?xml version=\"1.0\"?><Файл ВерсФорм=\"5.21\"><Справка КНД=\"1151078\"/></Файл>");
        return path;
    }

    [AvaloniaFact]
    public void NotADeclarationGivesTroubleDiagnosis()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        using var processor = new Processor(dir, true);
        var error = Record.Exception(() => processor.Prepare(NotADeclaration(), "t"));

        // This constructor takes the exception that Record.Exception caught and turns it into the
        // trouble state.
        var vm = new ViewPagesViewModel(new AppUIResource(), error!, "t");

        Assert.True(vm.Trouble);
        Assert.Contains("Не удалось идентифицировать", vm.Diagnose);
        Assert.Null(vm.CurrentPageImage);
    }

    [AvaloniaFact]
    public void PrintToAMissingPrinterAdvisesPdf()
    {
        var vm = new ViewPagesViewModel(new AppUIResource());
        var progress = new ProgressViewModel(vm.UI);

        var error = Assert.Throws<UIPreparedException>(() => vm.Print("no-such-printer", progress));
        vm.Report(error);

        Assert.Equal(vm.UI.PrintIsImpossible, error.Message);
        Assert.Contains(vm.UI.ExportPDFInsteadPrint, vm.Diagnose);
        Assert.Null(progress.CancelOperation); // the caller's cancel handler is given back
    }

    [Fact]
    public void CommandLineFailureExitsNonZeroWithMessageOnSecondStderrLine()
    {
        // Standard error is decoded as UTF-8 to match the /output-encoding:utf-8 switch passed to
        // the app.
        var start = new ProcessStartInfo("dotnet") { RedirectStandardError = true, RedirectStandardOutput = true, StandardErrorEncoding = Encoding.UTF8 };
        foreach (var arg in new[] { typeof(Program).Assembly.Location, NotADeclaration(), "/print", "/output-encoding:utf-8" })
            start.ArgumentList.Add(arg);
        using var process = Process.Start(start)!;
        string stdout = process.StandardOutput.ReadToEnd();
        string[] stderr = process.StandardError.ReadToEnd().Split(Environment.NewLine);
        process.WaitForExit();

        Assert.NotEqual(0, process.ExitCode);
        Assert.Equal("Не удалось идентифицировать файл данных.", stderr[1]);
        Assert.Equal(string.Empty, stdout);
    }
}
