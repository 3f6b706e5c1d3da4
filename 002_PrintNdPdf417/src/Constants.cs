using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Drawing.Processing;
using SixLabors.ImageSharp.PixelFormats;

// PDF417:

namespace PrintNdPdf417;

internal static partial class Pdf417 // Constants
{
    /// <summary>
    /// Constants shared by the PDF417 encoding and layout code.
    /// </summary>
    public static class Constants
    {
        // Сепаратор между элементами данных закодированных в PDF417.
        public const string DataDelimiter = "|";
    }
}
