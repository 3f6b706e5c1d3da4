/*
 * Draws one UpperCaseText field onto a white 300 dpi image through Drawing.ImageExt. It then
 * counts every pixel whose red channel is below 128, to show that ink falls inside the field's
 * millimetre box and nowhere else.
 */
using PrintNdPdf417.Printable;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;

namespace PrintNdPdf417.Tests;

public class ItemDrawTextTests
{
    [Fact]
    public void DrawText_PutsInkInsideTheFieldOnly()
    {
        // A 60 x 30 mm sheet at 300 dpi; the field is 3 cells of 5 x 6 mm at (10, 10) mm.
        using var image = new Image<Rgb24>(709, 354, Color.White.ToPixel<Rgb24>());
        image.Metadata.HorizontalResolution = image.Metadata.VerticalResolution = 300;
        image.Metadata.ResolutionUnits = SixLabors.ImageSharp.Metadata.PixelResolutionUnit.PixelsPerInch;
        var item = new UpperCaseText { Left = 10, Top = 10, Width = 17, Height = 8, Print = true, Regular = 3, Data = "жёд" };

        item.DrawText(new Drawing.ImageExt(image));

        int inside = 0, outside = 0;
        // At 300 dpi, 10 mm is 10 / 25.4 × 300 ≈ 118 px, 17 mm ≈ 201 px and 8 mm ≈ 95 px. The box
        // therefore spans x 118–318 and y 118–212, because Contains excludes the right and bottom
        // edges.
        var box = new Rectangle(118, 118, 201, 95); // (10, 10, 17, 8) mm in pixels
        for (var y = 0; y < image.Height; y++)
            for (var x = 0; x < image.Width; x++)
                if (image[x, y].R < 128)
                {
                    if (box.Contains(x, y)) inside++; else outside++;
                }
        Assert.True(inside > 300, $"{inside} dark pixels inside");
        Assert.Equal(0, outside);
    }
}
