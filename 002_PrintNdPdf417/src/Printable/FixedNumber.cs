/*
 * Number item printed with a fixed count of decimal places. Because Number.TextToPdf417 calls
 * TextToPrint, the PDF417 text uses the same format.
 */
using System.Globalization;

namespace PrintNdPdf417.Printable
{
    class FixedNumber : Number
    {
        public byte DecimalDigits { get; set; }

        /// <summary>
        /// With DecimalDigits 2, the value 3.5 prints as 3.50, and a null Data prints as an empty
        /// string.
        /// </summary>
        public override string TextToPrint() => Data?.ToString("F", DecimalFormatInfo()) ?? "";
        private NumberFormatInfo DecimalFormatInfo() => new NumberFormatInfo
        {
            NumberDecimalSeparator = ".",
            NumberGroupSeparator = "",
            NegativeSign = "-",
            PositiveSign = "",
            NaNSymbol = "",
            PositiveInfinitySymbol = "",
            NegativeInfinitySymbol = "",
            NumberDecimalDigits = DecimalDigits,
        };
    }
}
