/*
 * Code-behind that wires the tab's XAML controls to shared input logic. The constructor builds the
 * XAML tree, then gives a combo box and a list box one static text template. Each event handler
 * passes its arguments to ControlHandlers with a fixed setting. The two mask handlers read their
 * mask from the current XmlTabModel data context.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Declaration2025.Utilities;
using Declaration2025.ViewModels;

namespace Declaration2025;

public partial class XmlTab : UserControl
{
    public XmlTab()
    {
        // This must run before the GetControl calls, because it creates the named controls they
        // look up.
        InitializeComponent();
        // Строковые списки вкладки (виды справок, получатели) выводятся общим шаблоном
        this.GetControl<ComboBox>("CB_Type").ItemTemplate = TextItemTemplate;
        this.GetControl<ListBox>("LB_Bene").ItemTemplate = TextItemTemplate;
    }

    /// <summary>
    /// Because this is static, it is built before the first constructor runs, and both lists share
    /// it.
    /// </summary>
    private static readonly IDataTemplate TextItemTemplate = new FuncDataTemplate<object>((item, scope) =>
    {
        var textBlock = new TextBlock
        {
            Margin = new Thickness(2, 2, 2, 2),
            TextWrapping = TextWrapping.NoWrap
        };
        // A Binding with no path targets the data context, which the template sets to the item, so
        // the item itself becomes the text.
        textBlock.Bind(TextBlock.TextProperty, new Binding());
        return textBlock;
    });

    /// <summary>
    /// These handlers differ only in the numbers they pass on.
    /// </summary>
    private void W_OnKeyDown_3(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 3);
    private void W_OnKeyDown_4(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 4);
    private void W_OnKeyDown_9(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 9);
    private void W_OnKeyDown_12(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 12);
    private void W_OnKeyDown_12_2(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);
    private void INN_Pasting(object? sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.INN);
    private void KPP_Pasting(object? sender, RoutedEventArgs e) => ControlHandlers.HandlePasting(sender, e, ControlHandlers.TypeField.KPP);
    private void RK_12_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) => ControlHandlers.HandleRK_ValChange(sender, e, 12);
    private void GotFocus_RK(object? sender, GotFocusEventArgs e) => ControlHandlers.Got_Focus_RK(sender, e);

    // Серия и номер документа вводятся по маске выбранного вида документа
    private void NPDoc_KeyDown(object? sender, KeyEventArgs e) => ControlHandlers.HandleMaskKeyDown(sender, e, (DataContext as XmlTabModel)?.NPWater);
    /// <summary>
    /// When the data context is not an XmlTabModel, null is passed as the mask.
    /// </summary>
    private void ClientDoc_KeyDown(object? sender, KeyEventArgs e) => ControlHandlers.HandleMaskKeyDown(sender, e, (DataContext as XmlTabModel)?.ClientWater);
}
