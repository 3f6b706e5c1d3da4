/*
 * Builds the header controls for the window's steps. Each header is a horizontal row holding a 40
 * by 40 icon, loaded from an application asset, and a vertically centred caption, all wrapped in a
 * Border. The five step builders differ only in asset URI, caption and the transparency flag.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Declaration2025.ViewModels;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;
using CodePagesEncodingProvider = System.Text.CodePagesEncodingProvider;

namespace Declaration2025.Views
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// When transparentBackground is true, both the panel and the caption get
        /// Brushes.Transparent; otherwise neither background is set here.
        /// </summary>
        private static Border BuildStepHeader(string imageUri, string caption, bool transparentBackground)
        {
            var panel = new StackPanel
            {
                Orientation = Orientation.Horizontal
            };
            if (transparentBackground)
                panel.Background = Brushes.Transparent;

            var icon = new Image
            {
                Source = new Bitmap(AssetLoader.Open(new Uri(imageUri))),
                Width = 40,
                Height = 40,
                Margin = new Thickness(5)
            };
            panel.Children.Add(icon);

            var text = new TextBlock
            {
                Text = caption,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(5)
            };
            if (transparentBackground)
                text.Background = Brushes.Transparent;
            panel.Children.Add(text);

            // No border brush or thickness is set, so the Border only wraps the panel.
            return new Border { Child = panel };
        }

        private static Control BuildConditionsHeader()
        {
            // Only this header passes true for the transparent background.
            return BuildStepHeader("avares://Declaration2025/Assets/Frame 28.png", "Задание условий", true);
        }

        private static Control BuildDeclarantHeader()
        {
            return BuildStepHeader("avares://Declaration2025/Assets/Frame 38.png", "Сведения о декларанте", false);
        }

        private static Control BuildDomesticIncomeHeader()
        {
            return BuildStepHeader("avares://Declaration2025/Assets/Frame 62.png", "Доходы, полученные в РФ", false);
        }

        private static Control BuildForeignIncomeHeader()
        {
            return BuildStepHeader("avares://Declaration2025/Assets/Frame 278.png", "Доходы за пределами РФ", false);
        }

        private static Control BuildEntrepreneursHeader()
        {
            return BuildStepHeader("avares://Declaration2025/Assets/Frame 65.png", "Предприниматели", false);
        }
    }
}
