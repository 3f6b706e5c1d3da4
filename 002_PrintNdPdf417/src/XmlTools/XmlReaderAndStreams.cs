using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace PrintNdPdf417.XmlTools;

/// <summary>
/// An XmlReader over a file, decrypted on the way when a decryptor is given; it owns the file
/// stream, the crypto stream and the reader and closes them together.
/// </summary>
internal sealed class XmlReaderAndStreams : IDisposable
{
    // Declaration files come in windows-1251, which .NET knows only through this provider.
    static XmlReaderAndStreams() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

    private readonly FileStream _fileStream;
    private readonly CryptoStream? _cryptoStream;

    public XmlReaderAndStreams(string path) : this(path, null) { }

    public XmlReaderAndStreams(string path, ICryptoTransform? decryptor)
    {
        _fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        if (decryptor != null)
            _cryptoStream = new CryptoStream(_fileStream, decryptor, CryptoStreamMode.Read);
        XmlReader = XmlReader.Create((Stream?)_cryptoStream ?? _fileStream);
    }

    public XmlReader XmlReader { get; }

    public void Dispose()
    {
        XmlReader.Dispose();
        _cryptoStream?.Dispose();
        _fileStream.Dispose();
    }
}
