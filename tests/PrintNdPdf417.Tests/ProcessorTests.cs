/*
 * Runs a small windows-1251 declaration through Processor end to end and reads its PDF417 barcodes
 * back with ZXing, checking their prefixes and data. xUnit builds a new instance per test, so each
 * test gets its own temporary folder and prepared Processor, which Dispose releases and deletes.
 * The last test draws a hand-built page directly to see data split over two barcodes.
 */
using System.Text;
using PrintNdPdf417;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.PDF417;

namespace PrintNdPdf417.Tests;

public sealed class ProcessorTests : IDisposable
{
    // A small declaration as 003's ExportXML.MakeXML_25_1 writes it: title data, sections 1 and 2, appendix 1.
    private const string Declaration = """
        <?xml version="1.0" encoding="windows-1251"?>
        <Файл ИдФайл="NO_NDFL3_7701_7701_770123456789_20260115_5F1C2A3B-4D5E-6F70-8192-A3B4C5D6E7F8" ВерсПрог="Decl2025_2.1.0013" ВерсФорм="5.21">
        <Документ КНД="1151020" ДатаДок="15.01.2026" Период="34" ОтчетГод="2025" КодНО="7701" НомКорр="0">
        <СвНП><НПФЛ3 ДокПредст="760" Статус="1"><ФИОФЛ Фамилия="ИВАНОВ" Имя="ИВАН"/><ИННФЛ>770123456789</ИННФЛ></НПФЛ3></СвНП>
        <Подписант ПрПодп="1"/>
        <НДФЛ3><СумНалПу><СумНалПуИскл227 КБК="18210102010011000110" ОКТМО="45382000" ПодлУпл="0" ПодлВозв="15600"/></СумНалПу>
        <НалБаза ГрупДоход="01"><РасчНалБаза СумДох="1200000.00" НалБаза="1080000.00"/><РасчНалПУ Исчисл="140400" Удерж="156000"/></НалБаза>
        <ДоходИстРФ ВидДоход="07" Ставка="13" Доход="1200000.00" НалУдерж="156000"><ИстЮЛ Наим="ООО РОМАШКА" ИННЮЛ="7701234567" КПП="770101001"/></ДоходИстРФ>
        </НДФЛ3></Документ></Файл>
        """;

    private static readonly string[] Codes = { "03323014", "03323021", "03323038", "03323045" };

    private readonly string _dir = Directory.CreateTempSubdirectory().FullName;
    private readonly string _xml;
    private readonly Processor _processor;

    public ProcessorTests()
    {
        // Without the code-pages provider, .NET cannot supply encoding 1251, which the file is
        // written in to match its XML declaration.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        _xml = Path.Combine(_dir, "NO_NDFL3_test.xml");
        File.WriteAllText(_xml, Declaration, Encoding.GetEncoding(1251));
        var work = Directory.CreateDirectory(Path.Combine(_dir, "work")).FullName;
        _processor = new Processor(work, true);
        _processor.Prepare(_xml, "3-НДФЛ");
    }

    public void Dispose()
    {
        _processor.Dispose();
        Directory.Delete(_dir, true);
    }

    [Fact]
    public void Prepare_ThenGenerateImage_EveryPageCarriesDecodableBarcodes()
    {
        var document = _processor.Document;
        Assert.Equal("1151020", document.Knd);
        Assert.Equal("5.21000_01", document.Version);
        Assert.Equal(4u, document.Pages);

        var data = new StringBuilder();
        for (uint i = 1; i <= document.Pages; i++)
        {
            var texts = Decode(_processor.GenerateImage(i));
            // Exactly one text per page is 32 characters long, and it is taken as the GUID that
            // the main barcode's prefix must contain.
            var guid = Assert.Single(texts, t => t.Length == 32);
            // The main barcode starts with KND, the derived version 5.21000_01, that GUID, the
            // page's sheet code from Codes and 1. It carries "i*4" before the ИННФЛ value.
            var first = Assert.Single(texts, t => t.StartsWith($"11510205.21000_01{guid}{Codes[i - 1]}1"));
            Assert.Contains($"{i}*4|770123456789|", first);
            texts.ForEach(t => data.Append(t));
        }
        // An amount from the declaration must appear somewhere in the joined barcode texts of all
        // pages.
        Assert.Contains("1200000.00", data.ToString());
    }

    [Fact]
    public void PageIndex_OutsideTheDocument_IsRefused()
    {
        // Pages run from 1 to Pages, so 0 and 5 are both out of range for this four-page document.
        Assert.Throws<ArgumentOutOfRangeException>(() => _processor.ImagePath(0));
        Assert.Throws<ArgumentOutOfRangeException>(() => _processor.SaveImage(5));
    }

    [Fact]
    public void Cleanup_DeletesTheWorkingFolder()
    {
        var path = _processor.SaveImage(2);
        Assert.True(File.Exists(path));

        _processor.Cleanup();

        // The saved image's whole folder is gone after Cleanup, and Dispose still deletes _dir,
        // its parent, afterwards.
        Assert.False(Directory.Exists(Path.GetDirectoryName(path)));
    }

    [Fact]
    public void PageDataSplitOverTwoBarcodes_OnPageTenOfTwelve_ReadsBackWhole()
    {
        // Page 10 of 12 gives a two-digit page number. Fourteen 12-letter items joined by | make
        // 14 × 12 + 13 = 181 characters, which the drawing must spread over two barcodes.
        var page = new Printable.Page(10, Codes[0], "5F1C2A3B4D5E6F708192A3B4C5D6E7F8", new Document("", "", "1151020", "5.21000_01", true, 12));
        var items = Enumerable.Repeat("ABCDEFGHJKLM", 14).ToList();
        items.ForEach(text => page.Add(new Printable.Number { FormPdf417 = true, Text = text }));

        using var image = Drawing.GenerateImage(page);

        var parts = Decode(image).Where(t => t.Contains('|')).ToList();
        var first = Assert.Single(parts, t => t.StartsWith("11510205.21000_01"));
        var second = Assert.Single(parts, t => t != first);
        Assert.Contains("1210*12|", first);
        // The second text begins with the GUID's last eight hex digits in lower case and has 2
        // where the first has 1, before "210*12|".
        Assert.StartsWith("c5d6e7f82210*12|", second);
        // Joining what follows each text's first | restores the full item list, so nothing is lost
        // at the split.
        Assert.Equal(string.Join("|", items), first[(first.IndexOf('|') + 1)..] + second[(second.IndexOf('|') + 1)..]);
    }

    private static List<string> Decode(Image image)
    {
        // Grey 8-bit pixels give one byte each, which is the layout RGBLuminanceSource expects for
        // Gray8. A null result from decodeMultiple becomes an empty list.
        using var grey = image.CloneAs<L8>();
        var pixels = new byte[grey.Width * grey.Height];
        grey.CopyPixelDataTo(pixels);
        var source = new RGBLuminanceSource(pixels, grey.Width, grey.Height, RGBLuminanceSource.BitmapFormat.Gray8);
        var results = new PDF417Reader().decodeMultiple(new BinaryBitmap(new HybridBinarizer(source)));
        return (results ?? Array.Empty<Result>()).Select(r => r.Text).ToList();
    }
}
