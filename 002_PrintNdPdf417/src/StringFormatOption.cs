using System.Numerics;
using SixLabors.Fonts;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Drawing.Processing;
using SixLabors.ImageSharp.Processing;

namespace PrintNdPdf417;

/// <summary>
/// Font, alignment and colours of a caption: the brush inks the glyphs, the dots colour is laid
/// under the text's bounds first.
/// </summary>
internal class StringFormatOption
{
    public Font Font { get; set; } = Drawing.Constants.Font.OrientationIndexTextSized;
    public HorizontalAlignment HorizontalAlignment { get; set; }
    public VerticalAlignment VerticalAlignment { get; set; }
    public Color BrushDraw { get; set; } = Drawing.Constants.PageImage.DrawColor;
    public Color DotsDraw { get; set; } = Drawing.Constants.PageImage.BackColor;

    public RichTextOptions TextOption => new(Font)
    {
        HorizontalAlignment = HorizontalAlignment,
        VerticalAlignment = VerticalAlignment,
    };
}

internal static class StringFormatOptionExtensions
{
    /// <summary>
    /// Draws <paramref name="text"/> at <paramref name="origin"/> in <paramref name="font"/>, sized
    /// for the image's resolution given in pixels per millimetre.
    /// </summary>
    public static IImageProcessingContext DrawText(this IImageProcessingContext context, RichTextOptions textOptions,
        Vector2 pixelsPerMillimeter, string text, Font font, Color brush, Color dots, Point origin)
    {
        var options = new RichTextOptions(textOptions)
        {
            Font = font,
            Dpi = pixelsPerMillimeter.X * Drawing.Convert.MillimetersPerInch,
            Origin = new Vector2(origin.X, origin.Y),
        };
        var bounds = TextMeasurer.MeasureBounds(text, options);
        context.Fill(dots, new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
        return context.DrawText(options, text, brush);
    }
}
