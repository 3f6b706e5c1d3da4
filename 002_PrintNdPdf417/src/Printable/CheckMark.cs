/*
 * Check box item that prints V when Checked and nothing otherwise. The empty case is drawn as a
 * strike line, and PDF417 always takes Data, whatever Checked is.
 */
namespace PrintNdPdf417.Printable
{
    class CheckMark: Item
    {
        public bool Checked { get; set; }

        public override string TextToPrint()
        {
            return Checked ? "V" : "" ;
        }

        public override string TextToPdf417()
        {
            return Data;
        }

        public string Data { get; set; } = string.Empty;
    }
}
