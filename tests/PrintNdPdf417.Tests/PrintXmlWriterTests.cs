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
            using (writer)
                writer.WriteNode(XmlReader.Create(new StringReader(xml)), true);

            Assert.Equal(2u, writer.LastWrittenPageIndex);
            Assert.Equal("<DOCUMENT version=\"5.00001_01\"></DOCUMENT>", ReadBack(paths.GetFilePath(0), aes));
            Assert.Equal("<SHEET code=\"1\"><DOCFIELD>А</DOCFIELD></SHEET>", ReadBack(paths.GetFilePath(1), aes));
            Assert.Equal("<SHEET code=\"2\" />", ReadBack(paths.GetFilePath(2), aes));
            Assert.DoesNotContain("SHEET", File.ReadAllText(paths.GetFilePath(1)));
        }
        finally { Directory.Delete(dir, true); }
    }

    private static string ReadBack(string path, SymmetricAlgorithm aes)
    {
        using var reading = new XmlReaderAndStreams(path, aes.CreateDecryptor());
        reading.XmlReader.MoveToContent();
        return reading.XmlReader.ReadOuterXml();
    }
}
