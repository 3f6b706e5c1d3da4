/*
 * Splits the output of one XML write into numbered files given by a path generator. Content
 * outside page elements goes to a buffered document writer. Each page element met at top level
 * opens a writer on the next numbered file and receives everything until its matching end tag.
 * Current chooses the target of every forwarded call, and _sheetDepth counts nesting inside the
 * open page so that only the page's own end tag closes its file. Close ends any open writer and
 * only then writes the buffer out as file 0, once.
 */
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace PrintNdPdf417.XmlTools;

/// <summary>
/// The result writer of the print transform. Everything at the DOCUMENT level goes into file 0;
/// each SHEET element with its content goes into its own file 1, 2, ... as it is written. Every
/// file is encrypted when an encryptor is given. File 0 is kept in memory and written on
/// Dispose, because one encryptor can serve only one stream at a time.
/// </summary>
internal class PrintXmlWriter : XmlWriter
{
    /// <summary>
    /// UTF-8 without a byte order mark; CloseOutput lets disposing a page writer also close its
    /// file and crypto stream.
    /// </summary>
    private static readonly XmlWriterSettings Settings0 = new() { Encoding = new UTF8Encoding(false), CloseOutput = true };

    private readonly IFilePathSequenceGenerator _paths;
    private readonly ICryptoTransform? _encryptor;
    private readonly MemoryStream _documentStream = new();
    private readonly XmlWriter _document;
    private XmlWriter? _sheet;
    private int _sheetDepth;
    private bool _closed;

    public PrintXmlWriter(IFilePathSequenceGenerator filesPaths, ICryptoTransform? encryptor)
    {
        _paths = filesPaths;
        _encryptor = encryptor;
        // CloseOutput false keeps the memory stream open after _document is disposed, so Close can
        // still copy its buffer.
        _document = Create(_documentStream, new XmlWriterSettings { Encoding = Settings0.Encoding, CloseOutput = false });
    }

    /// <summary>Index of the last page file written, which is the number of pages.</summary>
    public uint LastWrittenPageIndex { get; private set; }

    /// <summary>
    /// Routes every forwarded call to the open page writer, or to the document buffer between
    /// pages.
    /// </summary>
    private XmlWriter Current => _sheet ?? _document;

    private Stream CreateFile(uint index)
    {
        var file = new FileStream(_paths.GetFilePath(index), FileMode.Create, FileAccess.Write, FileShare.None);
        return _encryptor == null ? file : new CryptoStream(file, _encryptor, CryptoStreamMode.Write);
    }

    public override void WriteStartElement(string? prefix, string localName, string? ns)
    {
        // Only when no page is open does a page element start a file; a page element nested inside
        // a page only deepens it.
        if (_sheet == null && Reading.Constants.PageElementName.Equals(localName, StringComparison.InvariantCulture) && string.IsNullOrEmpty(ns))
        {
            // The pre-increment numbers pages from 1, leaving 0 to the document, e.g. the third
            // page element writes file 3 and leaves LastWrittenPageIndex at 3.
            _sheet = Create(CreateFile(++LastWrittenPageIndex), Settings0);
            _sheetDepth = 0;
        }
        else if (_sheet != null)
            _sheetDepth++;
        Current.WriteStartElement(prefix, localName, ns);
    }

    public override void WriteEndElement() => EndElement(false);

    public override void WriteFullEndElement() => EndElement(true);

    private void EndElement(bool full)
    {
        // The end tag is written before the check, so the page's closing tag lands in its own
        // file.
        if (full) Current.WriteFullEndElement(); else Current.WriteEndElement();
        // Post-decrement: depth 0 means this end tag closes the page element itself, e.g. start
        // SHEET (0), start A (1), end A (1, becomes 0), end SHEET (0, the file is closed).
        if (_sheet != null && _sheetDepth-- == 0)
        {
            _sheet.Dispose();
            _sheet = null;
        }
    }

    public override void Close()
    {
        // Close runs directly and again from Dispose; the flag turns the second call into a no-op.
        if (_closed)
            return;
        _closed = true;
        // A page still open at close is disposed, which finishes its file.
        _sheet?.Dispose();
        _document.Dispose();
        using var file0 = CreateFile(0);
        // GetBuffer can be longer than the data, so only Length bytes are written.
        file0.Write(_documentStream.GetBuffer(), 0, (int)_documentStream.Length);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
            Close();
        base.Dispose(disposing);
    }

    /// <summary>
    /// After Close the state reports Closed, because Current would be the disposed document writer.
    /// </summary>
    public override WriteState WriteState => _closed ? WriteState.Closed : Current.WriteState;
    public override void Flush() => Current.Flush();
    public override string? LookupPrefix(string ns) => Current.LookupPrefix(ns);
    public override void WriteBase64(byte[] buffer, int index, int count) => Current.WriteBase64(buffer, index, count);
    public override void WriteCData(string? text) => Current.WriteCData(text);
    public override void WriteCharEntity(char ch) => Current.WriteCharEntity(ch);
    public override void WriteChars(char[] buffer, int index, int count) => Current.WriteChars(buffer, index, count);
    public override void WriteComment(string? text) => Current.WriteComment(text);
    public override void WriteDocType(string name, string? pubid, string? sysid, string? subset) => Current.WriteDocType(name, pubid, sysid, subset);
    public override void WriteEndAttribute() => Current.WriteEndAttribute();
    public override void WriteEndDocument() => Current.WriteEndDocument();
    public override void WriteEntityRef(string name) => Current.WriteEntityRef(name);
    public override void WriteProcessingInstruction(string name, string? text) => Current.WriteProcessingInstruction(name, text);
    public override void WriteRaw(char[] buffer, int index, int count) => Current.WriteRaw(buffer, index, count);
    public override void WriteRaw(string data) => Current.WriteRaw(data);
    public override void WriteStartAttribute(string? prefix, string localName, string? ns) => Current.WriteStartAttribute(prefix, localName, ns);
    public override void WriteStartDocument() => Current.WriteStartDocument();
    public override void WriteStartDocument(bool standalone) => Current.WriteStartDocument(standalone);
    public override void WriteString(string? text) => Current.WriteString(text);
    public override void WriteSurrogateCharEntity(char lowChar, char highChar) => Current.WriteSurrogateCharEntity(lowChar, highChar);
    public override void WriteWhitespace(string? ws) => Current.WriteWhitespace(ws);
}
