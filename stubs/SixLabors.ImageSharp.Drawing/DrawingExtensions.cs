// Stand-in for SixLabors.ImageSharp.Drawing (the package is not served here): only what 002 uses.
using System.Numerics;
using SixLabors.Fonts;
using SixLabors.ImageSharp.Processing;

namespace SixLabors.ImageSharp.Drawing.Processing;

/// <summary>Fill, DrawLine and DrawText on an ImageSharp 2 image, all through <see cref="PolygonFiller"/>.</summary>
public static class DrawingExtensions
{
    public static IImageProcessingContext Fill(this IImageProcessingContext source, Color color, RectangleF rectangle)
        => source.FillPolygons(color, new List<Vector2[]>
        {
            new[]
            {
                new Vector2(rectangle.Left, rectangle.Top), new Vector2(rectangle.Right, rectangle.Top),
                new Vector2(rectangle.Right, rectangle.Bottom), new Vector2(rectangle.Left, rectangle.Bottom),
            },
        });

    /// <summary>Each segment becomes a quadrilateral <paramref name="thickness"/> wide around it.</summary>
    public static IImageProcessingContext DrawLine(this IImageProcessingContext source, Color color, float thickness, params PointF[] points)
    {
        // Segments are filled as separate rectangles without joins or caps, whereas the package
        // strokes the points as one joined path.
        var polygons = new List<Vector2[]>();
        for (var i = 1; i < points.Length; i++)
        {
            Vector2 a = points[i - 1], b = points[i];
            var d = b - a;
            if (d == Vector2.Zero)
                continue;
            var n = Vector2.Normalize(new Vector2(-d.Y, d.X)) * (thickness / 2f);
            polygons.Add(new[] { a + n, b + n, b - n, a - n });
        }
        return source.FillPolygons(color, polygons);
    }

    /// <summary>The glyph outlines that SixLabors.Fonts lays out for the options are filled with the colour.</summary>
    public static IImageProcessingContext DrawText(this IImageProcessingContext source, RichTextOptions textOptions, string text, Color color)
    {
        var outlines = new GlyphOutlines();
        TextRenderer.RenderTextTo(outlines, text, textOptions);
        return source.FillPolygons(color, outlines.Polygons);
    }

    private static IImageProcessingContext FillPolygons(this IImageProcessingContext source, Color color, List<Vector2[]> polygons)
    {
        var coverage = PolygonFiller.Coverage(polygons, source.GetCurrentSize(), out var area);
        if (area.Width <= 0 || area.Height <= 0)
            return source;
        // A plain lerp by coverage times alpha; the package would apply the context's
        // GraphicsOptions here.
        var ink = color.ToPixel<PixelFormats.RgbaVector>().ToVector4();
        return source.ProcessPixelRowsAsVector4((span, start) =>
        {
            var row = (start.Y - area.Y) * area.Width + (start.X - area.X);
            for (var x = 0; x < span.Length; x++)
            {
                var a = coverage[row + x] * ink.W;
                if (a > 0f)
                    span[x] = Vector4.Lerp(span[x], new Vector4(ink.X, ink.Y, ink.Z, 1f), a);
            }
        }, area);
    }
}
