/*
 * Date text item that passes Data unchanged to both the printed page and the PDF417 payload.
 */
using System.Text.RegularExpressions;

namespace PrintNdPdf417.Printable
{
    class Date : Item
    {
        /// <summary>
        /// The pattern accepts an empty string, or two groups of one or two digits each followed by
        /// a dot, then four digits.
        /// </summary>
        protected readonly Regex Test = new Regex("^(|([0-9]{1,2}\\.){2}[0-9]{4})$", RegexOptions.Compiled | RegexOptions.Singleline);
        private string _data = string.Empty;

        public string Data
        {
            get => _data;
            set
            {
                Test.IsMatch(value);
                _data = value;
            }
        }

        public override string TextToPrint()
        {
            return Data;
        }

        public override string TextToPdf417()
        {
            return Data;
        }
    }
}
