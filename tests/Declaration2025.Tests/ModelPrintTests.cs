using Declaration2025.ViewModels;
using LogicClasses;
using PrintNdPdf417;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using ZXing;
using ZXing.Common;
using ZXing.PDF417;

namespace Declaration2025.Tests;

/// <summary>The XML that 003 exports is what 002 prints: its pages carry the values in PDF417 barcodes.</summary>
public class ModelPrintTests
{
    [Fact]
    public void ExportedDeclaration_IsRenderedIntoPagesWhoseBarcodesCarryItsValues()
    {
        var decl = ModelTests.Resident();
        var sv = new SvodSum();
        sv.MakeSvodSum(decl);
        var dir = Directory.CreateTempSubdirectory("model-print").FullName;
        string name = ExportXML.MakeXML_25_1(decl, sv, dir + Path.DirectorySeparatorChar);

        using var processor = new Processor(Directory.CreateDirectory(Path.Combine(dir, "work")).FullName, true);
        processor.Prepare(Path.Combine(dir, name + ".xml"), "3-НДФЛ");
        Assert.Equal("1151020", processor.Document.Knd);

        var data = new System.Text.StringBuilder();
        for (uint i = 1; i <= processor.Document.Pages; i++)
        {
            // A page's data runs on from one barcode into the next, split wherever a barcode is
            // full. Each prefix ends in "{place}{count}{page}*{pages}|", so the barcodes are put in
            // place order and joined, the later ones without their prefix.
            var parts = Decode(processor.GenerateImage(i)).Where(t => t.Contains('|'))
                .OrderBy(t => t[..t.IndexOf('*')][^(i.ToString().Length + 2)]).ToList();
            data.Append(parts[0]).AppendJoin("", parts.Skip(1).Select(t => t[(t.IndexOf('|') + 1)..])).Append('\n');
        }
        string all = data.ToString();
        Assert.Contains("|500100732259|", all);
        foreach (var value in new[] { "1000000.00", "600000.00", "400000.00", "52000", "130000", "78000" })
            Assert.Contains(value, all);
    }

    private static List<string> Decode(Image image)
    {
        using var grey = image.CloneAs<L8>();
        var pixels = new byte[grey.Width * grey.Height];
        grey.CopyPixelDataTo(pixels);
        var source = new RGBLuminanceSource(pixels, grey.Width, grey.Height, RGBLuminanceSource.BitmapFormat.Gray8);
        var results = new PDF417Reader().decodeMultiple(new BinaryBitmap(new HybridBinarizer(source)));
        return (results ?? Array.Empty<Result>()).Select(r => r.Text).ToList();
    }
}
