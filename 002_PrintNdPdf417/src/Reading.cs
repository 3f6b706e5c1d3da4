/*
 * Turns the per-page print XML into Page objects made of positioned items. ProcessPrintDocumentXml
 * walks the reader while tracking an XmlLocation by hand, and for each SHEET hands a subtree
 * reader to PageReadFromXml, then passes the finished Page to the caller's delegate.
 * PageReadFromXml turns CONSTANT and DOCFIELD children of the sheet into items. It dispatches
 * DOCFIELD by dataType to typed ReadFromXml extension overloads, which first fill the shared
 * geometry, barcode, print, alignment and rotation attributes and then the element's text. That
 * text may contain placeholder elements in the program namespace, which are replaced by numbers
 * from PageNumberInfo. Malformed input surfaces as InvalidDataException whose message is the
 * offending location.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using PrintNdPdf417;
using PrintNdPdf417.Printable;
using PrintNdPdf417.XmlTools;

namespace PrintNdPdf417;

internal static class Reading
{
    /// <summary>
    /// Names matched against the XML that the XSLT step in Processor produces;
    /// DocumentTitleParameterName and RecipientNameParameterName are passed to that stylesheet as
    /// parameters in PrintNdPdf417NamespaceUri.
    /// </summary>
    internal static class Constants
    {
        public const string DocumentElementName = "DOCUMENT";
        public const string PageElementName = "SHEET";
        public const string ConstantElementName = "CONSTANT";
        public const string DocfieldElementName = "DOCFIELD";
        /// <summary>
        /// Elements in this namespace are program placeholders or metadata (page-number,
        /// number-of-pages, first-page-index); form elements such as DOCUMENT, SHEET, CONSTANT and
        /// DOCFIELD are matched by name alone.
        /// </summary>
        public const string PrintNdPdf417NamespaceUri = "urn:print-nd-pdf417";
        public const string PrintNdPdf417NamespacePrefix = "print-nd-pdf417";
        public const string FirstPageIndexAttributeName = "first-page-index";
        public const string FirstPageIndexElement = "first-page-index";
        public const string PageNumberElementName = "page-number";
        public const string NumberOfPagesElementName = "number-of-pages";
        public const string DocumentTitleParameterName = "document-title";
        public const string RecipientNameParameterName = "recipient-name";

        public const bool ProcessInvalidData = true;
        public const bool ProcessInvalidDates = true;
        public const bool ProcessInvalidNumbers = true;
    }

    /// <summary>
    /// Numbering of one page inside the sub-document it belongs to. Example from
    /// Processor.GetPagesInformation: with sub-documents starting at pages 1 and 4 of 6, page 5
    /// gets PageNumber 2, NumberOfPages 3, and a Document copy whose page amount is 3.
    /// </summary>
    public struct PageNumberInfo
    {
       public uint PageNumber;
       public uint NumberOfPages;
       public Document Document;
    }

    #region Methods for Documents and its Pages

    /// <summary>
    /// Called once per SHEET with the Page built from it; Processor renders and saves the image
    /// inside this callback.
    /// </summary>
    internal delegate void ProcessPage(Page page);

    // Обработка документа. Вызывает обработчик processPage для каждой страницы.
    internal static void ProcessPrintDocumentXml(XmlLocation location,
                                                 System.Xml.XmlReader reader,
                                                 PageNumberInfo pninfo,
                                                 ProcessPage processPage)
    {
        // Location is kept in step with the reader by hand: entering a non-empty element descends,
        // and each EndElement ascends.
        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                // A Element node is like <sample>. Use the XmlReader.Name property.
                // An empty element like <item/>.
                case System.Xml.XmlNodeType.Element:
                    XmlElementLocation newLocation = location.ChildElementLocation(reader.Name);

                    // A SHEET is not descended into here, because PageReadFromXml consumes its
                    // whole subtree through a subtree reader, which leaves the outer reader on the
                    // SHEET's end tag; that tag is then skipped by the next Read, so location
                    // stays on DOCUMENT.
                    if (Constants.PageElementName.Equals(reader.Name, StringComparison.InvariantCulture))
                    {
                        // SHEET must sit directly under DOCUMENT; Processor starts location at a
                        // DOCUMENT element, so a SHEET at the root of a page file passes this
                        // check.
                        if (!Constants.DocumentElementName.Equals((location as XmlElementLocation)?.ElementName, StringComparison.InvariantCulture))
                            throw new InvalidDataException($"{newLocation}. Элемент {reader.Name} должен быть вложен в элемент {Constants.DocumentElementName}.");

                        var subReader = reader.ReadSubtree();
                        // Moves the subtree reader onto the SHEET start tag so that its code and
                        // guid attributes can be read.
                        _ = subReader.Read();
                        var page = PageReadFromXml(newLocation, subReader, pninfo);
                        processPage(page);
                    }
                    else if (!reader.IsEmptyElement)
                        location = newLocation;
                    break;
                case System.Xml.XmlNodeType.EndElement:
                    // Self-closing elements produce no EndElement, which is why location descends
                    // only for non-empty ones above.
                    location = location.ParentElementLocation();
                    break;
            }
        }
    }


    private struct PositionedItemXmlParams
    {
        public System.Xml.XmlReader reader;
        public XmlElementLocation location;
    }

    /// <summary>
    /// An empty attribute value is accepted; only a missing attribute fails, as
    /// InvalidDataException whose message is the attribute's location and whose inner exception is
    /// a NullReferenceException.
    /// </summary>
    private static string GetRequiredAttribute(this System.Xml.XmlReader reader, XmlElementLocation location, string name)
    {
        return reader.GetAttribute(name) ??
               throw new InvalidDataException(location.AttributeLocation(name).ToString(), new NullReferenceException());
    }

    #endregion Methods for Documents and its Pages

    #region Methods for Pages and Items on it

    // pninfo.PageNumber - номер страницы в документе
    private static string ReadElementContent(this System.Xml.XmlReader reader, PageNumberInfo pninfo)
    {
        StringBuilder sb = new();
        var subReader = reader.ReadSubtree();

        // Walks every node inside the current element; placeholder elements in
        // PrintNdPdf417NamespaceUri are expanded into numbers taken from pninfo.
        while (subReader.Read())
        {
            if (subReader.NodeType == System.Xml.XmlNodeType.Element &&
                Constants.PrintNdPdf417NamespaceUri.Equals(subReader.NamespaceURI, StringComparison.InvariantCulture))
            {
                if (Constants.PageNumberElementName.Equals(subReader.LocalName, StringComparison.InvariantCulture))
                {
                    // Номер страницы в итоговом документе.
                    string pageNumberFormat = reader.GetAttribute("format") ?? string.Empty;
                    // Example: PageNumber 3 with format "00" appends "03"; a missing format
                    // becomes the empty string, which yields the plain number.
                    _ = sb.Append(pninfo.PageNumber.ToString(pageNumberFormat));
                    _ = subReader.ReadSubtree();
                }

                if (Constants.NumberOfPagesElementName.Equals(subReader.LocalName, StringComparison.InvariantCulture))
                {
                    string pageOfPagesFormat = reader.GetAttribute("format") ?? string.Empty;
                    // Same treatment for the sub-document's page count; for example, NumberOfPages
                    // 12 with no format appends "12".
                    _ = sb.Append(pninfo.NumberOfPages.ToString(pageOfPagesFormat));
                    _ = subReader.ReadSubtree();
                }
            }

            if (reader.NodeType == System.Xml.XmlNodeType.Text)
                _ = sb.Append(reader.Value);
        }
        // An empty result means the element had no content; the Number reader treats that as no
        // value.
        return sb.ToString();
    }

    // Обработка страницы. Информация о странице считана другим кодом.
    // location - Текущее положение в файле XML.
    // reader - Считыватель с адреса текущего положения.
    private static Page PageReadFromXml(XmlElementLocation location, System.Xml.XmlReader reader, PageNumberInfo pninfo)
    {
        // Fields count only as direct children of SHEET: their level must be exactly one deeper
        // than the sheet's, so a CONSTANT or DOCFIELD inside any other non-empty element is
        // rejected below.
        uint WinFormsLevel = location.Level + 1;

        // Both attributes are required; if either is missing, the page is abandoned with
        // InvalidDataException.
        string code = GetRequiredAttribute(reader, location, "code");
        string guid = GetRequiredAttribute(reader, location, "guid");
        Page page = new(pninfo.PageNumber, code, guid, pninfo.Document);

        // while (reader.Read()) - считывает XML узел-за-узлом,
        // до конца элемента страницы
        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                // A Element node is like <sample>. Use the XmlReader.Name property.
                // An empty element like <item/>.
                case System.Xml.XmlNodeType.Element:
                    XmlElementLocation newLocation = location.ChildElementLocation(reader.Name);
                    if (Constants.ConstantElementName.Equals(reader.Name, StringComparison.InvariantCulture))
                    {
                        // Если уровень элемента равняется проверочной переменной, то считывается поле
                        if (newLocation.Level == WinFormsLevel)
                        {
                            // subReader заворачивает выполнение читателя XML в нужный подуровень
                            var subReader = reader.ReadSubtree();
                            // ...и сразу считывает его начальный элемент
                            _ = subReader.Read();
                            Item item = ConstantReadFromXml(newLocation, subReader, pninfo);
                            page.Add(item);
                        }
                        else
                            throw new InvalidDataException($"{newLocation}. Элемент {reader.Name} должен быть вложен в элемент {Constants.PageElementName}.");
                    }
                    else if (Constants.DocfieldElementName.Equals(reader.Name, StringComparison.InvariantCulture))
                    {
                        // Если уровень элемента равняется проверочной переменной, то считывается поле
                        if (newLocation.Level == WinFormsLevel)
                        {
                            // subReader заворачивает выполнение читателя XML в нужный подуровень
                            var subReader = reader.ReadSubtree();
                            // ...и сразу считывает его начальный элемент
                            _ = subReader.Read();
                            Item item = DocfieldReadFromXml(newLocation, subReader, pninfo);
                            page.Add(item);
                        }
                        else
                            throw new InvalidDataException($"{newLocation}. Элемент {reader.Name} должен быть вложен в элемент {Constants.PageElementName}.");
                    }
                    else if (!reader.IsEmptyElement)
                    {
                        // Only non-empty elements are descended into, matching the EndElement that
                        // will later pop back out.
                        location = newLocation;
                    }
                    break;

                case System.Xml.XmlNodeType.EndElement:
                    location = location.ParentElementLocation();
                    break;
            }
        }
        // The loop ends when the sheet's subtree reader is exhausted, so the page holds the fields
        // in document order.
        return page;
    }

    #endregion Methods for Pages and Items on it

    #region Methods for Items

    // Заполняет свойства margin, position, size, width, height у new-поля
    // в соответствии с узлом xml и возвращает новое поле
    private static Item ReadFromXml(this Item item, XmlElementLocation location, System.Xml.XmlReader reader)
    {
        // Collect positions for left, top, width, height
        float GetPositiveValue(string name)
        {
            string s = GetRequiredAttribute(reader, location, name);
            // Only digits and a decimal point are allowed, so "-5" or "1e3" throws instead of
            // parsing; the separator comes from Number.FormatInfo.
            const NumberStyles style = NumberStyles.AllowDecimalPoint;

            return float.TryParse(s, style, Number.FormatInfo, out float result)
                ? result
                : throw new InvalidDataException(location.AttributeLocation(name).ToString());
        }

        item.Left = GetPositiveValue("left");
        item.Top = GetPositiveValue("top");
        item.Width = GetPositiveValue("width");
        item.Height = GetPositiveValue("height");

        // Only the exact value "1" puts the item into the barcode; a missing attribute or any
        // other value leaves it out.
        item.FormPdf417 = reader.GetAttribute("incBarCode")?.Equals("1") ?? false;

        const string regAttrName = "print";
        // Example: print="3" gives Regular 3 and Print true; "t" gives Regular 0 and Print true;
        // missing, "0" or other text gives Regular 0 and Print false.
        string regStr = reader.GetAttribute(regAttrName) ?? "0";
        item.Regular = uint.TryParse(regStr, out uint regular) ? regular : 0;
        item.Print = regStr.Equals("t") || item.Regular != 0;

        const string alignAttrName = "alignmentH";
        // A missing attribute means left alignment; digit and letter codes are interchangeable,
        // and any other value is an error.
        string aligment = reader.GetAttribute(alignAttrName) ?? "0";
        switch (aligment)
        {
            case "0": case "L": item.Alignment = Alignment.Left;    break;
            case "1": case "C": item.Alignment = Alignment.Center;  break;
            case "2": case "R": item.Alignment = Alignment.Right;   break;

            default: throw new InvalidDataException(location.AttributeLocation(alignAttrName).ToString());
        }

        const string orAttrName = "rotate";
        // Degrees of rotation; only the four right angles are accepted, so "45" throws, and a
        // missing attribute means LeftToRight.
        string orientation = reader.GetAttribute(orAttrName) ?? "0";
        switch (orientation)
        {
            case "0":   item.Direction = Direction.LeftToRight;   break;
            case "90":  item.Direction = Direction.UpToDown;      break;
            case "180": item.Direction = Direction.RightToLeft;   break;
            case "270": item.Direction = Direction.DownToUp;      break;

            default: throw new InvalidDataException(location.AttributeLocation(orAttrName).ToString());
        }
        return item;
    }


    private static Item DocfieldReadFromXml(XmlElementLocation location,
        System.Xml.XmlReader reader, PageNumberInfo pninfo)
    {
        string type = GetRequiredAttribute(reader, location, "dataType");
        // Codes: 0 upper-case text, 1 number, 2 date, 3 check mark, 4 case-sensitive text, 10
        // fixed-decimal number; any other code throws NotImplementedException carrying the field
        // location.
        return type switch
        {
            "0" => new UpperCaseText().ReadFromXml(location, reader, pninfo),
            "1" => new Number       ().ReadFromXml(location, reader, pninfo),
            "2" => new Date         ().ReadFromXml(location, reader, pninfo),
            "3" => new CheckMark    ().ReadFromXml(location, reader, pninfo),
            "4" => new CaseSensitiveText().ReadFromXml(location, reader, pninfo),
            "10"=> new FixedNumber  ().ReadFromXml(location, reader, pninfo),
            _   => throw new NotImplementedException(location.ToString())
        };
    }

    private static Item ConstantReadFromXml(XmlElementLocation location,
                                            System.Xml.XmlReader reader,
                                            PageNumberInfo pninfo)
    {
        // Constants are read like upper-case text fields and then kept out of the barcode,
        // whatever incBarCode says.
        UpperCaseText input = new UpperCaseText().ReadFromXml(location, reader, pninfo);
        input.FormPdf417 = false;
        return input;
    }


    private static Number ReadFromXml(this Number item, XmlElementLocation location, System.Xml.XmlReader reader, PageNumberInfo pninfo)
    {
        // Attributes are read before the content, because reading the content moves the reader off
        // the start tag that holds them.
        _ = item.ReadFromXml(location, reader);

        string data = ReadElementContent(reader, pninfo);

        // Empty content means no value, so both Text and Data are cleared.
        if (string.IsNullOrEmpty(data))
        {
            item.Text = null;
            item.Data = null;
            return item;
        }

        item.Text = data;
        const NumberStyles style = NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign;
        // Text keeps the raw string even when it is not a number; Data is assigned only on a
        // successful parse, e.g. "-12.50" gives -12.50m.
        if (decimal.TryParse(data, style, Number.FormatInfo, out decimal number))
            item.Data = number;

        return item;
    }

    private static FixedNumber ReadFromXml(this FixedNumber item, XmlElementLocation location, System.Xml.XmlReader reader, PageNumberInfo pninfo)
    {
        const string digAttrName = "digits";
        // digits is fetched before the base reader consumes the content, while the reader still
        // stands on the start tag; its validity is checked afterwards.
        string digStr = GetRequiredAttribute(reader, location, digAttrName);

        _ = ((Number)item).ReadFromXml(location, reader, pninfo);

        // digits must fit in a byte (0–255); anything else throws with the attribute's location
        // and the raw text as the inner cause.
        if (!byte.TryParse(digStr, out byte digits))
            throw new InvalidDataException(location.AttributeLocation(digAttrName).ToString(), new InvalidCastException(digStr));

        item.DecimalDigits = digits;
        return item;
    }


    private static Date ReadFromXml(this Date item, XmlElementLocation location, System.Xml.XmlReader reader, PageNumberInfo pninfo)
    {
        _ = item.ReadFromXml(location, reader);

        string data = ReadElementContent(reader, pninfo);
        try
        {
            // An InvalidCastException raised while assigning the raw text is rethrown as
            // InvalidDataException carrying the field's location.
            item.Data = data;
        }
        catch (InvalidCastException)
        {
            throw new InvalidDataException(location.ToString(), new InvalidCastException(data));
        }
        return item;
    }


    private static CaseSensitiveText ReadFromXml(this CaseSensitiveText item,
                                                 XmlElementLocation location,
                                                 System.Xml.XmlReader reader,
                                                 PageNumberInfo pninfo)
    {
        _ = item.ReadFromXml(location, reader);
        // Stores the content with page placeholders expanded; no further parsing is done.
        item.Data = ReadElementContent(reader, pninfo);
        return item;
    }

    private static CheckMark ReadFromXml(this CheckMark item,
                                         XmlElementLocation location,
                                         System.Xml.XmlReader reader,
                                         PageNumberInfo pninfo)
    {
        _ = item.ReadFromXml(location, reader);
        // Read before the content for the same reason as the other attributes; only "1" marks the
        // box, and a missing or other value leaves it unchecked.
        var checkAttr = reader.GetAttribute("check");
        item.Data = ReadElementContent(reader, pninfo);

        item.Checked = checkAttr is string check && check.Equals("1");
        return item;
    }

    private static UpperCaseText ReadFromXml(this UpperCaseText item,
                                                 XmlElementLocation location,
                                                 System.Xml.XmlReader reader,
                                                 PageNumberInfo pninfo)
    {
        _ = item.ReadFromXml(location, reader);
        item.Data = ReadElementContent(reader, pninfo);
        return item;
    }

    #endregion Methods for Items
}
