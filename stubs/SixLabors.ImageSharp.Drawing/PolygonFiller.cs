// Stand-in for SixLabors.ImageSharp.Drawing (the package is not served here): only what 002 uses.
using System.Numerics;
using SixLabors.Fonts;

namespace SixLabors.ImageSharp.Drawing;

/// <summary>A small scanline filler: non-zero winding, 4 sub-rows per pixel, exact coverage across a row.</summary>
public static class PolygonFiller
{
    /// <summary>
    /// Fixed at four here, whereas the package takes its vertical subsampling from
    /// GraphicsOptions.AntialiasSubsampling.
    /// </summary>
    private const int SubRows = 4;

    /// <summary>Coverage 0..1 of every pixel of <paramref name="area"/> (the polygons' bounds within the image).</summary>
    public static float[] Coverage(IReadOnlyList<Vector2[]> polygons, Size imageSize, out Rectangle area)
    {
        float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
        foreach (var p in polygons)
            foreach (var v in p)
            {
                minX = Math.Min(minX, v.X); minY = Math.Min(minY, v.Y);
                maxX = Math.Max(maxX, v.X); maxY = Math.Max(maxY, v.Y);
            }
        area = Rectangle.Intersect(
            Rectangle.FromLTRB((int)Math.Floor(minX), (int)Math.Floor(minY), (int)Math.Ceiling(maxX), (int)Math.Ceiling(maxY)),
            new Rectangle(0, 0, imageSize.Width, imageSize.Height));
        if (area.Width <= 0 || area.Height <= 0)
            return Array.Empty<float>();

        var coverage = new float[area.Width * area.Height];
        var crossings = new List<(float X, int Winding)>();
        for (var py = area.Top; py < area.Bottom; py++)
            for (var s = 0; s < SubRows; s++)
            {
                var y = py + (s + 0.5f) / SubRows;
                crossings.Clear();
                foreach (var p in polygons)
                    for (var i = 0; i < p.Length; i++)
                    {
                        Vector2 a = p[i], b = p[(i + 1) % p.Length];
                        if ((a.Y <= y) == (b.Y <= y))
                            continue;
                        crossings.Add((a.X + (y - a.Y) / (b.Y - a.Y) * (b.X - a.X), a.Y < b.Y ? 1 : -1));
                    }
                crossings.Sort((c1, c2) => c1.X.CompareTo(c2.X));
                var winding = 0;
                for (var i = 0; i + 1 < crossings.Count; i++)
                {
                    winding += crossings[i].Winding;
                    if (winding != 0)
                        AddSpan(coverage, area, py, crossings[i].X, crossings[i + 1].X);
                }
            }
        return coverage;
    }

    private static void AddSpan(float[] coverage, Rectangle area, int py, float x0, float x1)
    {
        x0 = Math.Max(x0, area.Left);
        x1 = Math.Min(x1, area.Right);
        var row = (py - area.Top) * area.Width - area.Left;
        for (var px = (int)Math.Floor(x0); px < x1; px++)
        {
            var part = Math.Min(x1, px + 1) - Math.Max(x0, px);
            if (part > 0f)
                coverage[row + px] = Math.Min(1f, coverage[row + px] + part / SubRows);
        }
    }
}

/// <summary>Collects the glyph outlines that SixLabors.Fonts renders, with curves flattened to polygons.</summary>
internal class GlyphOutlines : IGlyphRenderer
{
    private const int CurveSteps = 8;
    private List<Vector2> _figure = new();
    private Vector2 _current;

    public List<Vector2[]> Polygons { get; } = new();

    public void BeginText(in FontRectangle bounds) { }
    public void EndText() { }
    public bool BeginGlyph(in FontRectangle bounds, in GlyphRendererParameters parameters) => true;
    public void EndGlyph() { }
    public void BeginFigure() => _figure = new List<Vector2>();
    public void MoveTo(Vector2 point) { EndFigure(); _figure.Add(_current = point); }
    public void LineTo(Vector2 point) => _figure.Add(_current = point);

    public void QuadraticBezierTo(Vector2 secondControlPoint, Vector2 point)
    {
        var p0 = _current;
        for (var i = 1; i <= CurveSteps; i++)
        {
            float t = (float)i / CurveSteps, u = 1 - t;
            _figure.Add(u * u * p0 + 2 * u * t * secondControlPoint + t * t * point);
        }
        _current = point;
    }

    public void CubicBezierTo(Vector2 secondControlPoint, Vector2 thirdControlPoint, Vector2 point)
    {
        var p0 = _current;
        for (var i = 1; i <= CurveSteps; i++)
        {
            float t = (float)i / CurveSteps, u = 1 - t;
            _figure.Add(u * u * u * p0 + 3 * u * u * t * secondControlPoint + 3 * u * t * t * thirdControlPoint + t * t * t * point);
        }
        _current = point;
    }

    public void EndFigure()
    {
        if (_figure.Count > 2)
            Polygons.Add(_figure.ToArray());
        _figure = new List<Vector2>();
    }

    /// <summary>
    /// No decorations are asked for, so an underline, strikeout or overline that the package's
    /// DrawText would render is never drawn.
    /// </summary>
    public TextDecorations EnabledDecorations() => TextDecorations.None;
    public void SetDecoration(TextDecorations textDecorations, Vector2 start, Vector2 end, float thickness) { }
}
