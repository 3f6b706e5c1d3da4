using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Media;

namespace Declaration2025;

public partial class XmlTab : UserControl
{
    /// <summary>
    /// Static, so one template builds a fresh TextBlock per item.
    /// </summary>
    private static readonly IDataTemplate TextItemTemplate = new FuncDataTemplate<object>((item, scope) =>
    {
        var textBlock = new TextBlock
        {
            Margin = new Thickness(2, 2, 2, 2),
            TextWrapping = TextWrapping.NoWrap
        };
        // An empty Binding has no path, so Text binds to the item itself, the DataContext the
        // template sets.
        textBlock.Bind(TextBlock.TextProperty, new Binding());
        return textBlock;
    });
}
