namespace PrintNdPdf417.XmlTools;

/// <summary>
/// A place in an XML document, kept while reading so that error messages can name it, for
/// example "/DOCUMENT/SHEET/DOCFIELD/@left".
/// </summary>
internal abstract class XmlLocation
{
    /// <summary>Depth of the place: 0 for the document, 1 for its root element, and so on.</summary>
    public abstract uint Level { get; }

    public XmlElementLocation ChildElementLocation(string elementName) => new(this, elementName);

    public abstract XmlLocation ParentElementLocation();
}

/// <summary>The document itself, above its root element; its parent is itself.</summary>
internal class XmlDocumentLocation : XmlElementLocation
{
    public XmlDocumentLocation() : base(null, string.Empty) { }

    public override uint Level => 0;

    public override XmlElementLocation ParentElementLocation() => this;

    public override string ToString() => string.Empty;
}

internal class XmlElementLocation : XmlLocation
{
    private readonly XmlLocation? _parent;

    public XmlElementLocation(XmlLocation? parent, string elementName)
    {
        _parent = parent;
        ElementName = elementName;
    }

    public string ElementName { get; }

    public override uint Level => _parent!.Level + 1;

    public override XmlElementLocation ParentElementLocation() => (XmlElementLocation)_parent!;

    public string AttributeLocation(string attributeName) => $"{this}/@{attributeName}";

    public override string ToString() => $"{_parent}/{ElementName}";
}
