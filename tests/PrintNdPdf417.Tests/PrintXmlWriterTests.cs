/*
 * Tests both directions of the print XML. PrintXmlWriter splits a DOCUMENT into numbered
 * AES-encrypted files, which are read back through XmlReaderAndStreams with a decryptor from the
 * same Aes instance. Reading.ProcessPrintDocumentXml turns each SHEET into a Printable.Page of
 * typed items and hands it to a callback.
 */
using System.Security.Cryptography;
using System.Xml;
using PrintNdPdf417.XmlTools;
using Xunit;

namespace PrintNdPdf417.Tests;

public class PrintXmlWriterTests
{
    [Fact]
    public void Writer_SplitsSheetsIntoEncryptedPageFiles()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            using var aes = Aes.Create();
            var paths = new FilesPathsSequenceGenerator(dir, "decl", ".tmp");
            const string xml = "<DOCUMENT version=\"5.00001_01\"><SHEET code=\"1\"><DOCFIELD>А</DOCFIELD></SHEET><SHEET code=\"2\"/></DOCUMENT>";

            var writer = new PrintXmlWriter(paths, aes.CreateEncryptor());
            // Page files are read back only after this using block has disposed the writer.
            using (writer)
                writer.WriteNode(XmlReader.Create(new StringReader(xml)), true);

            // Index 0 holds the DOCUMENT root with its sheets cut out, and indexes 1 and 2 hold
            // one SHEET each. So the last index equals the sheet count.
            Assert.Equal(2u, writer.LastWrittenPageIndex);
            Assert.Equal("<DOCUMENT version=\"5.00001_01\"></DOCUMENT>", ReadBack(paths.GetFilePath(0), aes));
            Assert.Equal("<SHEET code=\"1\"><DOCFIELD>А</DOCFIELD></SHEET>", ReadBack(paths.GetFilePath(1), aes));
            Assert.Equal("<SHEET code=\"2\" />", ReadBack(paths.GetFilePath(2), aes));
            // The raw bytes of page 1 contain no readable tag name, which shows that what lands on
            // disk is encrypted.
            Assert.DoesNotContain("SHEET", File.ReadAllText(paths.GetFilePath(1)));
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void Reading_SkipsEmptyElementsAndKeepsCheckAndDigitsOfFilledFields()
    {
        const string xml = """
            <DOCUMENT version="5.21000_01"><TITLE/><SHEET code="03323014" guid="5F1C2A3B4D5E6F708192A3B4C5D6E7F8"><LINE/>
            <DOCFIELD left="1" top="1" width="5" height="5" dataType="3" check="1">1</DOCFIELD>
            <DOCFIELD left="9" top="1" width="30" height="5" dataType="10" digits="2">12.5</DOCFIELD>
            </SHEET></DOCUMENT>
            """;
        var doc = new Document("", "", "1151020", "5.21000_01", true, 1);
        var pages = new List<Printable.Page>();

        Reading.ProcessPrintDocumentXml(new XmlElementLocation(new XmlDocumentLocation(), "DOCUMENT"), XmlReader.Create(new StringReader(xml)), new() { PageNumber = 1, NumberOfPages = 1, Document = doc }, pages.Add);

        var items = Assert.Single(pages).Items.ToList();
        // items[0] is the check field, so the empty LINE ahead of it produced no item, and
        // check="1" makes the mark checked.
        Assert.True(Assert.IsType<Printable.CheckMark>(items[0]).Checked);
        Assert.Equal((byte)2, Assert.IsType<Printable.FixedNumber>(items[1]).DecimalDigits);
        // digits="2" pads the value 12.5 to two decimals when it is printed.
        Assert.Equal("12.50", items[1].TextToPrint());
    }

    private static string ReadBack(string path, SymmetricAlgorithm aes)
    {
        using var reading = new XmlReaderAndStreams(path, aes.CreateDecryptor());
        reading.XmlReader.MoveToContent();
        return reading.XmlReader.ReadOuterXml();
    }
}
