/*
 * Numeric item whose printed text and PDF417 text are the same: Data formatted with a dot
 * separator and no grouping, otherwise Text, otherwise an empty string.
 */
using System.Globalization;

namespace PrintNdPdf417.Printable
{
    class Number : Item
    {
        public static readonly NumberFormatInfo FormatInfo = new NumberFormatInfo
        {
            NumberDecimalSeparator = ".",
            NumberGroupSeparator = "",
            NegativeSign = "-",
            PositiveSign = "",
            NaNSymbol = "",
            PositiveInfinitySymbol = "",
            NegativeInfinitySymbol = "",
        };
        public string? Text { get; set; }
        public decimal? Data { get; set; }
        /// <summary>
        /// The G format keeps the decimal's stored scale, so 1.50 prints as 1.50, not 1.5.
        /// </summary>
        public override string TextToPrint() => Data?.ToString("G", FormatInfo) ?? Text ?? "";
        public override string TextToPdf417() => TextToPrint();
    }
}
