/*
 * Code-behind for the income tab: it loads the XAML view, then replaces the headers of the first
 * four tabs in "IncomesTabControl" with rounded badge borders built in code. Each badge pairs a
 * Border from CreateIncomeBadge with a styled TextBlock from CreateBadgeText; three show fixed
 * rate text and the fourth binds its text to a data-context property. The key and value-change
 * handlers forward to ControlHandlers with fixed numeric arguments.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Declaration2025.Utilities;

namespace Declaration2025;

public partial class IncomeTab : UserControl
{
    /// <summary>
    /// Base URI against which the "Roboto" font family in CreateBadgeText is resolved.
    /// </summary>
    private static readonly Uri IncomeTabUri = new Uri("avares://Declaration2025/Views/IncomeTab.axaml");
    /// <summary>
    /// Immutable brushes, so every badge can share one instance.
    /// </summary>
    private static readonly IBrush BadgeBackground = new ImmutableSolidColorBrush(0xFFD3D3D3);
    private static readonly IBrush BadgeForeground = new ImmutableSolidColorBrush(0xFF303236);

    public IncomeTab()
    {
        // Must run first: the XAML load creates the TabControl and its items that the lines below
        // index into.
        InitializeComponent();
        // Заголовки вкладок ставок: 13, 15, 18/20/22 и иные ставки
        var tabs = this.GetControl<TabControl>("IncomesTabControl");
        ((TabItem)tabs.Items[0]!).Header = BuildIncome13Badge(null);
        ((TabItem)tabs.Items[1]!).Header = BuildIncome15Badge(null);
        ((TabItem)tabs.Items[2]!).Header = BuildIncome182022Badge(null);
        ((TabItem)tabs.Items[3]!).Header = BuildIncomeOtherBadge(null, "TabItem3Text");
    }

    /// <summary>
    /// Thin wrappers: the XAML wires events to these names, and each one passes its fixed arguments
    /// to the shared handler.
    /// </summary>
    private void W_OnKeyDown_12_2(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);
    private void W_OnKeyDown_12(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 12);
    private void RK_12_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) => ControlHandlers.HandleRK_ValChange(sender, e, 12);
    private void R_12_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) => ControlHandlers.HandleRub_ValChange(sender, e, 12);
    private void GotFocus_RK(object? sender, GotFocusEventArgs e) => ControlHandlers.Got_Focus_RK(sender, e);
    private void GotFocus_Rub(object? sender, GotFocusEventArgs e) => ControlHandlers.Got_Focus_Rub(sender, e);

    private void InitializeComponent()
    {
        Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
    }

    private static TextBlock BuildEditableIncomeText(string bindingPath)
    {
        var text = new TextBlock();
        // With a two-way binding, assigning Text in code writes the value back to the source
        // property at bindingPath.
        text.Bind(TextBlock.TextProperty, new Binding(bindingPath) { Mode = BindingMode.TwoWay });
        return text;
    }

    private static Border BuildIncome13Badge(INameScope? scope)
    {
        var text = CreateBadgeText(false);
        // Template priority lets local values and triggered style setters override these defaults.
        text.SetValue(TextBlock.TextProperty, "13", BindingPriority.Template);
        return CreateIncomeBadge("Income13", text, scope);
    }

    private static Border BuildIncome15Badge(INameScope? scope)
    {
        var text = CreateBadgeText(true);
        text.SetValue(TextBlock.TextProperty, "15", BindingPriority.Template);
        return CreateIncomeBadge("Income15", text, scope);
    }

    private static Border BuildIncome182022Badge(INameScope? scope)
    {
        var text = CreateBadgeText(true);
        text.SetValue(TextBlock.TextProperty, "18,20,22", BindingPriority.Template);
        return CreateIncomeBadge("Income182022", text, scope);
    }

    private static Border BuildIncomeOtherBadge(INameScope? scope, string bindingPath)
    {
        var text = CreateBadgeText(true);
        // One-way binding, so the header text follows the data context property named by
        // bindingPath, e.g. "TabItem3Text".
        text.Bind(TextBlock.TextProperty, new Binding(bindingPath));
        return CreateIncomeBadge("IncomeOther", text, scope);
    }

    private static IBrush CreateHighlightBrush()
    {
        // Each call returns a new mutable brush, unlike the shared static ones.
        return new SolidColorBrush { Color = Color.FromUInt32(0xFFEBF1FF) };
    }

    private static IBrush CreatePressedBrush()
    {
        return new SolidColorBrush { Color = Color.FromUInt32(0xFFCCDDFF) };
    }

    private static Border CreateIncomeBadge(string name, TextBlock text, INameScope? scope)
    {
        var border = new Border { Name = name };
        // Name is always set, but the border is only registered when a scope is supplied.
        scope?.Register(name, border);
        border.SetValue(WidthProperty, 120d, BindingPriority.Template);
        border.SetValue(Border.CornerRadiusProperty, new CornerRadius(8), BindingPriority.Template);
        border.SetValue(MarginProperty, new Thickness(15), BindingPriority.Template);
        border.SetValue(Border.BackgroundProperty, BadgeBackground, BindingPriority.Template);
        border.Child = text;
        return border;
    }

    private static TextBlock CreateBadgeText(bool darkForeground)
    {
        var text = new TextBlock();
        text.SetValue(MarginProperty, new Thickness(5), BindingPriority.Template);
        text.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
        text.SetValue(TextBlock.FontSizeProperty, 25d, BindingPriority.Template);
        text.SetValue(TextBlock.FontFamilyProperty, new FontFamily(IncomeTabUri, "Roboto"), BindingPriority.Template);
        text.SetValue(TextBlock.FontWeightProperty, FontWeight.Medium, BindingPriority.Template);
        // When the flag is false, as for the 13 badge, no foreground is set, so the text keeps its
        // inherited colour.
        if (darkForeground)
        {
            text.SetValue(TextBlock.ForegroundProperty, BadgeForeground, BindingPriority.Template);
        }
        return text;
    }
}
