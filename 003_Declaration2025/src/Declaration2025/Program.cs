/*
 * Entry point that configures Avalonia with platform detection, the Inter font, trace logging and
 * ReactiveUI, then runs it.
 */
using Avalonia;
using Avalonia.ReactiveUI;

namespace Declaration2025;

internal static class Program
{
    [STAThread]
    public static void Main(string[] args) => BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);

    public static AppBuilder BuildAvaloniaApp()
        => AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .WithInterFont()
            .LogToTrace()
            .UseReactiveUI();
}
