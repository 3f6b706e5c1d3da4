/*
 * Text item that sends its Data unchanged both to the printed page and to the PDF417 payload.
 */
namespace PrintNdPdf417.Printable
{
    class CaseSensitiveText: Item
    {
        public override string TextToPrint()
        {
            return Data;
        }

        public override string TextToPdf417()
        {
            return Data;
        }

        public string Data { get; set; } = string.Empty;
    }
}
