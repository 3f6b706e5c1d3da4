/*
 * Builds the header controls for a deductions screen: one top-level header and four category
 * headers. Each header is a horizontal row holding an icon loaded from the app's embedded assets,
 * followed by a label. The category headers are wrapped in white rounded cards, while the
 * top-level header sits in a plain Border without that styling. All the builders are static and
 * share no state.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Media.Immutable;
using Avalonia.Platform;
using Avalonia.Input;

namespace Declaration2025.Views;

public partial class MainWindow : Window
{
    private static Border CreateDeductionsHeader()
    {
        return new Border
        {
            Child = CreateHeaderContent("avares://Declaration2025/Assets/Frame 86.png", 40d, new Thickness(5d), "Вычеты")
        };
    }

    private static Border CreatePropertyDeductionHeader()
    {
        // Only this card has a left margin of 15, compared with 5 on the other category cards.
        return CreateCard(new Thickness(15d, 15d, 5d, 15d),
            CreateHeaderContent("avares://Declaration2025/Assets/Component 1.png", 30d, new Thickness(5d), "Имущественный"));
    }

    private static Border CreateSocialDeductionHeader()
    {
        return CreateCard(new Thickness(5d, 15d, 5d, 15d),
            CreateHeaderContent("avares://Declaration2025/Assets/4.png", 34d, new Thickness(5d), "Социальные"));
    }

    private static Border CreateStandardDeductionHeader()
    {
        return CreateCard(new Thickness(5d, 15d, 5d, 15d),
            CreateHeaderContent("avares://Declaration2025/Assets/Frame 159.png", 28d, new Thickness(5d, 5d, 0d, 5d), "Стандартные"));
    }

    private static Border CreateInvestmentDeductionHeader()
    {
        return CreateCard(new Thickness(5d, 15d, 5d, 15d),
            CreateHeaderContent("avares://Declaration2025/Assets/3.png", 25d, new Thickness(5d), "Инвестиционные"));
    }

    /// <summary>
    /// Wraps content in a white Border with 20-unit rounded corners and applies the caller's
    /// margin, so each card can set its own spacing.
    /// </summary>
    private static Border CreateCard(Thickness margin, Control content)
    {
        return new Border
        {
            CornerRadius = new CornerRadius(20d),
            Margin = margin,
            Background = new ImmutableSolidColorBrush(Colors.White),
            Child = content
        };
    }

    /// <summary>
    /// The icon is square at imageSize, and the label is vertically centred so it lines up with
    /// icons from 25 to 40 units.
    /// </summary>
    private static StackPanel CreateHeaderContent(string imagePath, double imageSize, Thickness imageMargin, string text)
    {
        var panel = new StackPanel
        {
            Orientation = Orientation.Horizontal
        };

        panel.Children.Add(new Image
        {
            Source = new Bitmap(AssetLoader.Open(new Uri(imagePath))),
            Width = imageSize,
            Height = imageSize,
            Margin = imageMargin
        });

        panel.Children.Add(new TextBlock
        {
            Text = text,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(5d)
        });

        return panel;
    }
}
