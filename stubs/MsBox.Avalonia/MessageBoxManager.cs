// Stand-in for MessageBoxManager of the package MessageBox.Avalonia (not served here): a plain Avalonia
// window with the text and the buttons asked for; ShowAsync returns the button pressed.
using Avalonia.Controls;
using Avalonia.Layout;
using MsBox.Avalonia.Enums;

namespace MsBox.Avalonia;

public static class MessageBoxManager
{
    /// <summary>
    /// The icon argument is ignored here, unlike MessageBox.Avalonia, which shows the chosen icon
    /// beside the text.
    /// </summary>
    public static MessageBoxStandard GetMessageBoxStandard(string title, string text,
        ButtonEnum @enum = ButtonEnum.Ok, Icon icon = Icon.None,
        WindowStartupLocation windowStartupLocation = WindowStartupLocation.CenterScreen)
        => new(title, text, @enum, windowStartupLocation);
}

/// <summary>A message box window; each ShowAsync opens a new one.</summary>
public class MessageBoxStandard
{
    private readonly string _title, _text;
    private readonly ButtonEnum _buttons;
    private readonly WindowStartupLocation _location;

    internal MessageBoxStandard(string title, string text, ButtonEnum buttons, WindowStartupLocation location)
    {
        _title = title; _text = text; _buttons = buttons; _location = location;
    }

    /// <summary>Shows the box and completes with the button pressed (None if closed otherwise).</summary>
    public Task<ButtonResult> ShowAsync()
    {
        var done = new TaskCompletionSource<ButtonResult>();
        var result = ButtonResult.None;
        var window = new Window
        {
            Title = _title, SizeToContent = SizeToContent.WidthAndHeight, CanResize = false,
            WindowStartupLocation = _location, MinWidth = 300
        };
        var buttons = new StackPanel
        {
            Orientation = Orientation.Horizontal, Spacing = 8, HorizontalAlignment = HorizontalAlignment.Right
        };
        foreach (var (caption, value) in Captions(_buttons))
        {
            var button = new Button { Content = caption, MinWidth = 80, HorizontalContentAlignment = HorizontalAlignment.Center };
            button.Click += (_, _) => { result = value; window.Close(); };
            buttons.Children.Add(button);
        }
        var panel = new StackPanel { Margin = new global::Avalonia.Thickness(20), Spacing = 20 };
        panel.Children.Add(new TextBlock { Text = _text, TextWrapping = global::Avalonia.Media.TextWrapping.Wrap, MaxWidth = 500 });
        panel.Children.Add(buttons);
        window.Content = panel;
        window.Closed += (_, _) => done.TrySetResult(result);
        window.Show();
        return done.Task;
    }

    private static (string, ButtonResult)[] Captions(ButtonEnum buttons) => buttons switch
    {
        ButtonEnum.YesNo => [("Yes", ButtonResult.Yes), ("No", ButtonResult.No)],
        ButtonEnum.OkCancel => [("Ok", ButtonResult.Ok), ("Cancel", ButtonResult.Cancel)],
        ButtonEnum.YesNoCancel => [("Yes", ButtonResult.Yes), ("No", ButtonResult.No), ("Cancel", ButtonResult.Cancel)],
        _ => [("Ok", ButtonResult.Ok)]
    };
}
