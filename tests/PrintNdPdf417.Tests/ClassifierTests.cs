/*
 * Checks Classifier.Identify on tiny XML read through an XmlReader. A Файл root without ВерсФорм
 * yields null. KND 1151020 with version 5.17, which has no template, throws NotSupportedException,
 * and its message must name both values.
 */
using System.Xml;
using PrintNdPdf417.Identification;
using Xunit;

namespace PrintNdPdf417.Tests;

public class ClassifierTests
{
    private static XmlReader Read(string xml) => XmlReader.Create(new StringReader(xml));

    [Fact]
    public void Identify_WithoutFormatVersion_ReturnsNull()
        => Assert.Null(Classifier.Identify(Read("<Файл ИдФайл=\"x\"><Документ КНД=\"1151020\"/></Файл>")));

    [Fact]
    public void Identify_WithoutTemplate_ThrowsNamingKndAndVersion()
    {
        var e = Assert.Throws<NotSupportedException>(
            () => Classifier.Identify(Read("<Файл ВерсФорм=\"5.17\"><Документ КНД=\"1151020\"/></Файл>")));
        Assert.Contains("1151020", e.Message);
        Assert.Contains("5.17", e.Message);
    }
}
