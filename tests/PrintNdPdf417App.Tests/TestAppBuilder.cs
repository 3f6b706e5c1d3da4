using Avalonia;
using Avalonia.Headless;

[assembly: AvaloniaTestApplication(typeof(PrintNdPdf417App.Tests.TestAppBuilder))]

namespace PrintNdPdf417App.Tests;

public class TestAppBuilder
{
    // Skia drawing, so that page bitmaps keep their real pixel size.
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>()
        .UseSkia()
        .UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
}
