/*
 * Round-trips two strings through the paired PDF417 text codecs: Encode1/Decode1 for an upper-case
 * line and Encode2/Decode2 for mixed case. Both strings include Ё, № and the | delimiter.
 */
using Xunit;

namespace PrintNdPdf417.Tests;

public class Pdf417TextCodecTests
{
    [Fact]
    public void EncodeThenDecode_CyrillicWithDelimiter_GivesTextBack()
    {
        const string upper = "ИВАНОВ ЁЖИК|ДОМ № 5";
        const string mixed = "Иванов Иван|ул. Ёлочная, д. 7, кв. 12";

        Assert.Equal(upper, Pdf417.TextDecoder.Decode1(Pdf417.TextEncoder.Encode1(upper)));
        Assert.Equal(mixed, Pdf417.TextDecoder.Decode2(Pdf417.TextEncoder.Encode2(mixed)));
    }
}
