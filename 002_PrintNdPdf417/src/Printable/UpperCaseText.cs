/*
 * Text item that prints Data in upper case using Russian culture rules but sends the original Data
 * to PDF417.
 */
using System.Globalization;

namespace PrintNdPdf417.Printable
{
    class UpperCaseText: Item
    {
        public override string TextToPrint() => Data.ToUpper(CultureInfo);
        public override string TextToPdf417() => Data;
        public string? Data { get; set; } = string.Empty;

        private static readonly CultureInfo CultureInfo = CultureInfo.GetCultureInfo("ru-RU");
    }
}
