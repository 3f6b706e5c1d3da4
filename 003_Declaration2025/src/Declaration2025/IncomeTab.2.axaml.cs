/*
 * Code-behind for the income tab control: the constructor loads its paired XAML layout, and static
 * helpers build styled pieces in code. Two helpers return solid brushes, and a third assembles a
 * grey, rounded card holding an icon and a caption in a horizontal row.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using System;
using Avalonia.Collections;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Selection;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Platform.Storage;
using Declaration2025.Views;
using Declaration2025.ViewModels;
using Avalonia.Threading;
using Window = Avalonia.Controls.Window;
using MsBox.Avalonia.Models;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;
using Avalonia.Data.Converters;
using Avalonia.Rendering;
using ReactiveUI;
using System.Reactive.Disposables;
using Avalonia.Media.Imaging;
using Avalonia.Layout;
using Avalonia.Styling;
using Avalonia.VisualTree;


namespace Declaration2025
{
    public partial class IncomeTab : UserControl
    {
        /// <summary>
        /// Serves as the base URI when resolving the "Roboto" font family for the card caption, so
        /// the font name is looked up relative to the tab's layout resource.
        /// </summary>
        private static readonly Uri LayoutUri = new Uri("avares://Declaration2025/Views/IncomeTab.axaml");

        public IncomeTab()
        {
            // Loads the XAML markup paired with this partial class; named controls from that
            // markup are not available before this runs.
            InitializeComponent();
        }

        /// <summary>
        /// Each call creates a new brush instance, so a caller can change one without affecting
        /// brushes handed out elsewhere.
        /// </summary>
        private static IBrush CreatePanelBackgroundBrush()
        {
            return new SolidColorBrush { Color = Color.FromUInt32(0xFFEBF1FF) };
        }

        private static IBrush CreateHighlightBrush()
        {
            return new SolidColorBrush { Color = Color.FromUInt32(0xFFCCDDFF) };
        }

        private static Border CreateIncomeOtherCard()
        {
            // The bitmap is read from an embedded application asset each time a card is built.
            var icon = new Image
            {
                Source = new Bitmap(AssetLoader.Open(new Uri("avares://Declaration2025/Assets/Frame 307.png"))),
                Width = 30,
                Height = 30,
                Margin = new Thickness(5),
                HorizontalAlignment = HorizontalAlignment.Center
            };

            var caption = new TextBlock
            {
                Text = "Вычеты",
                Margin = new Thickness(5, 6, 0, 0),
                Height = 30,
                HorizontalAlignment = HorizontalAlignment.Center,
                FontSize = 18,
                FontFamily = new FontFamily(LayoutUri, "Roboto"),
                FontWeight = FontWeight.Medium,
                Foreground = new SolidColorBrush(Color.FromUInt32(0xFF303236))
            };

            var content = new StackPanel
            {
                Orientation = Orientation.Horizontal
            };
            // Adding the icon before the caption puts the icon on the left of the horizontal row.
            content.Children.Add(icon);
            content.Children.Add(caption);

            // The fixed width of 120 must fit the 40-pixel icon slot (30 plus 5 margin per side)
            // and the caption beside it.
            return new Border
            {
                Name = "IncomeOther",
                Width = 120,
                CornerRadius = new CornerRadius(8),
                Margin = new Thickness(15),
                Background = new SolidColorBrush(Color.FromUInt32(0xFFD3D3D3)),
                Child = content
            };
        }
    }
}
