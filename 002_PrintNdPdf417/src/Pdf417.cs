/*
 * Turns a printed page into PDF417 barcode images, and maps the text stored in them back to the
 * original characters. GeneratePageInformationPdf417 joins the page items flagged FormPdf417 into
 * one string, with text items passed through TextEncoder. It then tries error-correction levels
 * from L5 downwards until the text, split by the binary search in GetDataPortion, fits into at
 * most InformationPdf417MaxCount barcodes, each led by a page-identifying prefix. The column and
 * row counts of each barcode come from the Pdf417 entries of imageGen.Data, whose Dimensions
 * ImageExt.Initiate derives from each entry's Rectangle and a fixed module size. TextDecoder reads
 * the same switch characters and $hh escapes that TextEncoder writes.
 */
using System.Text;
using SixLabors.Fonts;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using ZXing;
using ZXing.PDF417;
using ZXing.PDF417.Internal;
using ZXing.Rendering;

using PrintNdPdf417.Printable;

namespace PrintNdPdf417;

internal static partial class Pdf417
{
    /// <summary>
    /// Upper bound on information barcodes per page. It sizes the cross and Parameters lists of
    /// ImageExt and ends the split loop of GeneratePageInformationPdf417, where n reaching this
    /// value plus one means the text does not fit. imageGen.Data.Pdf417 is indexed up to this count
    /// minus one, so it needs at least this many entries.
    /// </summary>
    public const int InformationPdf417MaxCount = 4;
    
    /// <summary>
    /// Clamps to the range 1..4 that PDF417AspectRatio A1..A4 covers: 0 or a negative value gives
    /// 1, 7 gives 4, and 3 stays 3. Initiate divides the module width by the normalized value of
    /// the same 3 that GeneratePageInformationPdf417 passes to ToPdf417AspectRatio.
    /// </summary>
    public static int NormalizeModuleAspectRatio(int moduleAspectRatio)
    {
        return Math.Max(
            1,
            Math.Min(
                4,
                moduleAspectRatio));
    }
    
    /// <summary>
    /// Maps the normalized ratio 1, 2, 3 or 4 to A1, A2, A3 or A4 of the ZXing enum; an input
    /// outside 1..4 is clamped first, so 9 ends as A4.
    /// </summary>
    private static PDF417AspectRatio ToPdf417AspectRatio(
        int moduleAspectRatio)
    {
        var ratio = NormalizeModuleAspectRatio(moduleAspectRatio);
        return ratio switch
        {
            1 =>
                PDF417AspectRatio.A1,
            2 =>
                PDF417AspectRatio.A2,
            3 =>
                PDF417AspectRatio.A3,
            4 =>
                PDF417AspectRatio.A4,
            _ =>
                PDF417AspectRatio.A4,
        };
    }
    
    /// <summary>
    /// Builds a PDF417 pixel writer with no margin, no padding, pure barcode output, TEXT
    /// compaction and error level L3, limited to 2..17 columns and 2..17 rows, drawing in the page
    /// image's draw and back colors. Callers cast and change this same Options object, so setting
    /// ErrorCorrection or Dimensions on it afterwards changes what the next Encode or Write
    /// produces.
    /// </summary>
    private static BarcodeWriterPixelData CreatePdf417Writer(
        PDF417AspectRatio moduleAspectRatio)
    {
        return new BarcodeWriterPixelData()
        {
            Format = BarcodeFormat.PDF_417,
            Options = new PDF417EncodingOptions()
            {
                AspectRatio = moduleAspectRatio,
                ErrorCorrection =
                    PDF417ErrorCorrectionLevel.L3,
                Margin = 0,
                Height = 0,
                Width = 0,
                NoPadding = true,
                PureBarcode = true,
                GS1Format = false,
                Compaction = Compaction.TEXT,
                Dimensions = new Dimensions(2, 17, 2, 17),
            },
            Renderer = new PixelDataRenderer()
            {
                Background =
                    RendererColor(Drawing.Constants.PageImage.BackColor),
                Foreground =
                    RendererColor(Drawing.Constants.PageImage.DrawColor),
            },
        };
    }

    /// <summary>
    /// Reads the color as 8-bit RGBA and copies each channel into the ZXing renderer color.
    /// </summary>
    private static PixelDataRenderer.Color RendererColor(Color color)
    {
        Rgba32 c = color.ToPixel<Rgba32>();
        return new PixelDataRenderer.Color()
        {
            A = c.A, R = c.R, G = c.G, B = c.B,
        };
    }
    
    /// <summary>
    /// Trial encode that asks whether a string fits the writer's current options. Any exception
    /// from Encode becomes false with a null matrix; GetDataPortion uses only the bool.
    /// </summary>
    private static bool TryEncode(
        this BarcodeWriterPixelData writer,
        string contents,
        out ZXing.Common.BitMatrix matrix)
    {
        try
        {
            matrix = writer.Encode(contents);
            return true;
        }
        catch
        {
            matrix = null;
            return false;
        }
    }
    
    /// <summary>
    /// Concatenates the PDF417 text of the items flagged FormPdf417 in page order, with
    /// DataDelimiter between consecutive flagged items; unflagged items add nothing.
    /// CaseSensitiveText goes through TextEncoder.Encode2, UpperCaseText through Encode1, and any
    /// other item is appended unchanged. Example: flagged A, unflagged B and flagged C give "A|C".
    /// A page with no flagged item gives an empty string, for which GeneratePageInformationPdf417
    /// returns no images.
    /// </summary>
    private static string TextForPdf417(this Page page)
    {
        var pdf417Text = new StringBuilder();
        var appended   = false;
        
        foreach (var item in page.Items)
        {
            if (item.FormPdf417)
            {
                // The delimiter goes before each flagged item except the first, so none trails at
                // the end. A flagged item with empty text still adds one: items "A" and "" give
                // "A|".
                if (appended)
                {
                    pdf417Text = pdf417Text.Append(Constants.DataDelimiter);
                }
                
                appended = true;
                
                // The type checks run in this order, so an item that is both kinds gets Encode2.
                if (item is CaseSensitiveText)
                {
                    pdf417Text = pdf417Text.Append(
                        TextEncoder.Encode2(item.TextToPdf417()));
                    
                    continue;
                }
                
                if (item is UpperCaseText)
                {
                    pdf417Text = pdf417Text.Append(
                        TextEncoder.Encode1(item.TextToPdf417()));
                    
                    continue;
                }
                
                pdf417Text = pdf417Text.Append(item.TextToPdf417());
            }
        }
        
        return pdf417Text.ToString();
    }
    
    /// <summary>
    /// Builds the identification prefix placed before the data of barcode i of n. For i = 1 it
    /// holds Knd, Version, the 32 hex digits of the page Guid and the page Code; later barcodes
    /// carry only the last 8 hex digits of the Guid. Both forms end with i, n, the page Index, '*',
    /// the document page count and DataDelimiter. Example: i = 2, n = 3, Index 1 and 4 pages give
    /// the tail "231*4|".
    /// </summary>
    private static string Pdf417Prefix(
        this Page page,
        int i,
        int n)
    {
        if (i == 1)
        {
            var guid = page.Guid.ToString("N");
            
            // Для распознавания и связывания печатных страниц.
            
            return $"{page.Document.Knd}{page.Document.Version}{guid}{page.Code}" +
                $"{i}{n}{page.Index}*{page.Document.Pages}" + Constants.DataDelimiter;
        }
        
        // Guid format N has 32 characters, so Substring(24) keeps the last 8.
        var guidString = page.Guid.ToString("N");
        
        // Для распознавания и связывания печатных страниц.
        
        return guidString.Substring(24) +
            $"{i}{n}{page.Index}*{page.Document.Pages}" + Constants.DataDelimiter;
    }
    
    /// <summary>
    /// Renders the caption with the page Code and Index into a new image four times as wide and
    /// twice as high as the given rectangle, filled with the page back color. Resolution units and
    /// both resolutions are copied from the page image, and the text is drawn with that image's
    /// PixelsPerMillimeter.
    /// </summary>
    public static Image GeneratePageIdentifierText(
        this Page page,
        Drawing.ImageExt imageExt,
        Rectangle rectangle)
    {
        // Only the size of bounds is used; a 100x40 rectangle, for example, gives a 400x80 image.
        var bounds = new Rectangle(0, 0, rectangle.Width * 4, rectangle.Height * 2);
        
        // Для распознавания и связывания печатных страниц.
        var image = new Image<Rgb24>(
            bounds.Width,
            bounds.Height,
            Drawing.Constants.PageImage.BackColor.ToPixel<Rgb24>());

        var metadata = image.Metadata; var metadataExt = imageExt.Image.Metadata;
        metadata.ResolutionUnits = metadataExt.ResolutionUnits;
        metadata.HorizontalResolution = metadataExt.HorizontalResolution;
        metadata.VerticalResolution = metadataExt.VerticalResolution;
        
        // Mutate runs the local function bl declared below on this image; C# allows calling a
        // local function before its declaration.
        image.Mutate(bl);
        
        void bl(IImageProcessingContext context)
        {
            var option = new StringFormatOption()
            {
                Font = Drawing.Constants.Font.OrientationIndexTextSized,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };

            var textOptions = option.TextOption;
            // Text wraps at the full image width, and the anchor (Width * 2, Height) is the image
            // center, so with both alignments centered the caption sits in the middle.
            textOptions.WrappingLength = rectangle.Width * 4;
            
            context
                .DrawText(
                    textOptions,
                    imageExt.Convert.PixelsPerMillimeter,
                    $"ПЕЧАТНАЯ СТРАНИЦА {page.Code}-{page.Index}.",
                    option.Font,
                    option.BrushDraw,
                    option.DotsDraw,
                    new Point(rectangle.Width * 2, rectangle.Height));
        }
        
        return image;
    }

    /// <summary>
    /// Encodes only the 32 hex digits of the page Guid, as an A2 barcode with error level L3. The
    /// pixel data returned by Write is loaded into an image of the same width and height.
    /// </summary>
    public static Image GeneratePageIdentifierPdf417(
        this Page page)
    {
        var writer = CreatePdf417Writer(PDF417AspectRatio.A2);
        // CreatePdf417Writer assigns a PDF417EncodingOptions, so the cast yields the writer's own
        // options object and the assignments below change the writer.
        if (writer.Options is not PDF417EncodingOptions options)
            throw new NullReferenceException("Не удалось получить свойства создания PDF417.");
        
        options.AspectRatio =
            PDF417AspectRatio.A2;
        options.ErrorCorrection =
            PDF417ErrorCorrectionLevel.L3;
        // Minimum and maximum are equal, so every identifier barcode has exactly 4 columns and 12
        // rows.
        options.Dimensions =
            new Dimensions(4, 4, 12, 12);

        var pixelData = writer.Write(page.Guid.ToString("N"));
        return Image.LoadPixelData<Bgra32>(
            pixelData.Pixels,
            pixelData.Width,
            pixelData.Height);
    }
    
    /// <summary>
    /// Produces 1 to InformationPdf417MaxCount barcode images holding the page text. It returns an
    /// empty list when the text is empty or fits at no error-correction level. For each level from
    /// L5 down, it first splits the text into parts, with barcode n using the Dimensions of
    /// imageGen.Data.Pdf417[n - 1], and renders the parts only when all of them fit. A weaker level
    /// leaves more room for data, so going down can reduce the number of barcodes or make the text
    /// fit at all.
    /// </summary>
    public static IReadOnlyList<Image> GeneratePageInformationPdf417(
        this Page page,
        Drawing.ImageGen imageGen)
    {
        var writer = CreatePdf417Writer(
            ToPdf417AspectRatio(3));
        
        if (writer.Options is not PDF417EncodingOptions options)
            throw new NullReferenceException("Не удалось получить свойства создания PDF417.");
        
        var text = TextForPdf417(page);
        var images = new List<Image>();
        // Empty text returns before any encoding, since GetDataPortion throws on empty data.
        if (string.IsNullOrEmpty(text)) return images;
        
        for (var e = PDF417ErrorCorrectionLevel.L5;
             (int)e >= 0;
             e -= 1)
        { // Попытка сократить количество страниц лучшим исправлением ошибок.
            options.ErrorCorrection = e;
            var data = text;
            var parts = new List<string>();
            var n = 1;
            
            // After this loop, n is the number of parts when the rest ran out. It is
            // InformationPdf417MaxCount + 1 when some barcode could not take even one character,
            // or when four barcodes were not enough. Example: at L5 a fifth part would be needed,
            // so the loop ends with n = 5 and L4 is tried; if there the second barcode takes the
            // whole rest, n = 2.
            for (n = 1; n <= InformationPdf417MaxCount; n++)
            {
                var parameters = imageGen.Data.Pdf417[n - 1];
                options.Dimensions = parameters.Dimensions;
                
                // The split is measured with Pdf417Prefix(n, n). Both counters are single digits,
                // so this prefix has the same length as the Pdf417Prefix(i, total) used when
                // rendering.
                var part = GetDataPortion(writer, page.Pdf417Prefix(n, n), data);
                // A null DataPart means the prefix plus one character does not fit; setting n = 5
                // marks this level as failed.
                if (string.IsNullOrEmpty(part.DataPart))
                {
                    n = 5;
                    break;
                }
                
                parts.Add(part.DataPart);
                if (string.IsNullOrEmpty(part.Rest)) break;
                data = part.Rest;
            }
            
            // This level failed, so the next weaker one gets a fresh split of the whole text.
            if (n > InformationPdf417MaxCount)
            {
                continue;
            }
            
            // Each barcode is rendered with the same Dimensions it was measured with, so its part
            // fits the size found during the split.
            for (var i = 1; i <= n; i++)
            {
                var parameters = imageGen.Data.Pdf417[i - 1];
                options.Dimensions = parameters.Dimensions;

                var pixelData = writer.Write(page.Pdf417Prefix(i, n) + parts[i - 1]);
                images.Add(Image.LoadPixelData<Bgra32>(
                    pixelData.Pixels,
                    pixelData.Width,
                    pixelData.Height));
            }
            
            break;
        }
        
        return images;
    }

    /// <summary>
    /// Finds the longest leading slice of data that still encodes after prefix with the writer's
    /// current options. It returns that slice as DataPart and the remainder as Rest. If the whole
    /// data fits, Rest is empty; if not even one character fits, DataPart is null and Rest equals
    /// data. An empty prefix or empty data throws ArgumentNullException.
    /// </summary>
    private static Pdf417Data GetDataPortion(
        BarcodeWriterPixelData writer,
        string prefix,
        string data)
    {
        if (writer == null)
            throw new ArgumentNullException(nameof(writer));
        if (string.IsNullOrEmpty(prefix))
            throw new ArgumentNullException(nameof(prefix));
        if (string.IsNullOrEmpty(data))
            throw new ArgumentNullException(nameof(data));

        var len = data.Length;
        
        if (writer.TryEncode(prefix + data, out _))
        {
            return new Pdf417Data()
            {
                Prefix = prefix, DataPart = data, Rest = string.Empty
            };
        }
        
        var i = 1;

        if (!writer.TryEncode(prefix + data[..i], out _))
        {
            // Префикс и первый символ не помещаются в один штрихкод, значит разделять по символам нельзя.
            return new Pdf417Data() { Prefix = prefix, DataPart = null, Rest = data };
        }
        
        // The binary search relies on a shorter slice fitting whenever a longer one does. Each
        // fitting j moves i to j + 1 and each failing j moves len to j - 1, so the loop ends with
        // i = len + 1, where len is the longest length found to fit. Example with 10 characters of
        // which 6 fit: j = 5 fits (i = 6), j = 8 fails (len = 7), j = 6 fits (i = 7), j = 7 fails
        // (len = 6), and the loop stops.
        for (;;)
        {
            var j = (i + len) / 2;
            var datum = data[..j];
            if (writer.TryEncode(prefix + datum, out _))
            {
                i = j + 1;
            }
            else
            {
                len = j - 1;
            }
            if (i > len)
            {
                break;
            }
        }

        // With i = len + 1, (i + len) / 2 rounds down to len, so k = 6 in the example: DataPart is
        // data[..6] and Rest is data[6..]. Rest is never empty here, because the whole data failed
        // above.
        var k = (i + len) / 2;
        return new Pdf417Data()
        {
            Prefix   = prefix,
            DataPart = data[..k],
            Rest     = data[k..],
        };
    }

    /// <summary>
    /// Page image extension that lays out four registration crosses and four barcode areas, then
    /// computes barcode Dimensions from the areas. Orientation is fixed in the constructor from the
    /// image shape.
    /// </summary>
    public class ImageExt : Drawing.ImageExt
    {
        private enum Orientation
        {
            A4LG = 0, A4SG = 1
        }
        
        private readonly Orientation _orientation;
        
        /// <summary>
        /// Both lists get InformationPdf417MaxCount placeholder entries in the constructor, so
        /// InitiateA4LG can assign them by index 0..3.
        /// </summary>
        private readonly List<Rectangle> _cross = new(capacity: InformationPdf417MaxCount);
        private readonly List<Parameters> _pdf417 = new(capacity: InformationPdf417MaxCount);

        public ImageExt(Image image)
            : base(image)
        {
            // An image taller than wide gets A4LG; a square or wider image gets A4SG.
            _orientation = image.Width < image.Height
                ? Orientation.A4LG
                : Orientation.A4SG;
            
            for (var i = 0; i < InformationPdf417MaxCount; i++)
            {
                _pdf417.Add(new Parameters());
                _cross.Add(new Rectangle());
            }
        }
        
        public IReadOnlyList<Rectangle> Cross
            => _cross;

        public IReadOnlyList<Parameters> Pdf417
            => _pdf417;

        /// <summary>
        /// Requires imageGen.Form.Image and imageGen.Data.Image, and throws NullReferenceException
        /// naming the one that is missing. It converts sizes from millimeters to pixels with the
        /// data image's converter and lays out crosses and barcode areas for the orientation. Then
        /// every Pdf417 entry of imageGen.Data gets Dimensions fitted to its Rectangle.
        /// </summary>
        public void Initiate(Drawing.ImageGen imageGen)
        {
            var imageGenFormImage = imageGen.Form?.Image;
            
            if (imageGenFormImage is null)
                throw new NullReferenceException("imageGenFormImage");
            
            var formImage = imageGenFormImage;

            var imageGenDataImage = imageGen.Data?.Image;
            
            if (imageGenDataImage is null)
                throw new NullReferenceException("imageGenDataImage");
            
            var dataImage = imageGenDataImage;

            var dataImageGen = imageGen.Data;
            
            {
                var converted = dataImageGen.Convert;

                // Border and cross sizes are millimeter constants, turned into pixel sizes at the
                // data image's resolution.
                var borderSize = Drawing.Convert.ToSize(
                    converted.MillimetersToPixels(
                        Drawing.Constants.PageImage.BorderSize));
            
                var crossSize = Drawing.Convert.ToSize(
                    converted.MillimetersToPixels(
                        Drawing.Constants.PageImage.CrossSize));
                
                // The module is 1.5 mm high and 1.5 / 3 = 0.5 mm wide, three times as high as
                // wide, matching the ratio 3 passed to ToPdf417AspectRatio for the information
                // barcodes.
                const float marginSize = 1.5f;
                const int ratio = 3;
            
                var marginSizeF = new SizeF(
                    width: marginSize / NormalizeModuleAspectRatio(ratio),
                    height: marginSize);

                if (_orientation == Orientation.A4LG)
                {
                    InitiateA4LG(
                        formImage.Size(),
                        dataImage.Size(),
                        borderSize,
                        crossSize);
                }
                
                if (_orientation == Orientation.A4SG)
                {
                    InitiateA4SG(
                        formImage.Size(),
                        dataImage.Size(),
                        borderSize,
                        crossSize);
                }

                foreach (var parameters in dataImageGen.Pdf417)
                {
                    var modulSize = dataImageGen.Convert.MillimetersToPixels(marginSizeF);
                    var s0 = parameters.Rectangle.Size;
                    
                    // An area taller than wide is measured as if turned a quarter turn and marked
                    // UpToDown, so codeword columns are always counted along the longer side.
                    if (s0.Width < s0.Height)
                    {
                        s0 = new Size(s0.Height, s0.Width);
                        
                        parameters.Direction = Direction.UpToDown;
                    }
                    
                    // Rows are the area height divided by the module height, rounded up. Columns
                    // are the width in modules divided by 17, the module width of one PDF417
                    // codeword, rounded up, less 5 codeword widths for the start and stop patterns
                    // and the two row indicators in every row. Example: a 2040x306 px area with
                    // 6x18 px modules gives 17 rows and 20 - 5 = 15 columns, so Dimensions(15, 15,
                    // 17, 17) fixes both counts exactly.
                    var y = (int)Math.Ceiling(s0.Height / modulSize.Height);
                    var x = (int)Math.Ceiling(s0.Width / modulSize.Width / 17) - 5;
                    parameters.Dimensions = new Dimensions(x, x, y, y);
                }
            }
        }

        /// <summary>
        /// Lays out a portrait page. bounds1 is the strip below the form image; bounds2 is the
        /// strip to the left of the form image, spanning its height. Each strip holds one cross
        /// near its edge, one cross in its middle and one barcode area on each side of the middle
        /// cross, with a border gap between each cross and area.
        /// </summary>
        private void InitiateA4LG(
            Size formImage,
            Size dataImage,
            Size border,
            Size cross)
        {
            // Narrowing bounds1 keeps its left edge and moves its right edge left by the cross
            // width plus four borders; cross A goes into that room, one border right of the new
            // edge.
            var bounds1 =
                Drawing.CreateRectangle(
                    new Point(2 * border.Width, formImage.Height),
                    new Point(dataImage.Width - border.Width,
                        dataImage.Height - border.Height));
            
            // Запретная зона для левого кода под крестик.
            var width = cross.Width + 4 * border.Width;
            // Область кода уменьшается вправо на половину зоны.
            bounds1.Width -= width;
            
            // bounds2 is moved down and shortened by the same cross-plus-four-borders amount,
            // which keeps its bottom edge and frees room above it for cross C.
            var bounds2 =
                Drawing.CreateRectangle(
                    new Point(border.Width, border.Height),
                    new Point(dataImage.Width - formImage.Width,
                        formImage.Height - border.Height));

            // Запретная зона для верхнего кода под крестик и идентификатор.
            var height = cross.Height + 4 * border.Height;
            // Область кода уменьшается вниз на половину зоны.
            bounds2.Height -= height;
            // Смещение верхней области кода вниз на зону.
            bounds2.Y += height;

            // centerY1 is the top of a cross centered vertically in bounds1, and centerX2 the left
            // of a cross centered horizontally in bounds2. Example: Top 2000, Bottom 2790 and
            // cross height 40 give (2000 + 2790 - 40) / 2 = 2375, leaving 375 pixels above and
            // below the cross.
            var centerY1 = (bounds1.Top + bounds1.Bottom - cross.Height) / 2;
            var centerX2 = (bounds2.Left + bounds2.Right - cross.Width) / 2;
            var rectangles = new[]
            {
                new Rectangle( // Крестик A
                    bounds1.Right + border.Width,
                    centerY1,
                    cross.Width,
                    cross.Height),
                new Rectangle( // Крестик B
                    bounds1.Left + (bounds1.Width - cross.Width) / 2,
                    centerY1,
                    cross.Width,
                    cross.Height),
                new Rectangle( // Крестик C
                    centerX2,
                    bounds2.Top - border.Height - cross.Height,
                    cross.Width,
                    cross.Height),
                new Rectangle( // Крестик D
                    centerX2,
                    bounds2.Top + (bounds2.Height - cross.Height) / 2,
                    cross.Width,
                    cross.Height),
                
                // Штрихкоды с данными страницы.
                
                Drawing.CreateRectangle( // Область данных страницы 1
                    new Point(bounds1.Left + (bounds1.Width - cross.Width) / 2 + cross.Width + border.Width,
                        bounds1.Top),
                    new Point(bounds1.Right,
                        bounds1.Bottom)),
                Drawing.CreateRectangle( // Область данных страницы 2
                    new Point(bounds1.Left,
                        bounds1.Top),
                    new Point(bounds1.Left + (bounds1.Width - cross.Width) / 2 - border.Width,
                        bounds1.Bottom)),
                Drawing.CreateRectangle( // Область данных страницы 3
                    new Point(bounds2.Left,
                        bounds2.Top + (bounds2.Height - cross.Height) / 2 + cross.Height + border.Height),
                    new Point(bounds2.Right,
                        bounds2.Bottom)),
                Drawing.CreateRectangle( // Область данных страницы 4
                    new Point(bounds2.Left,
                        bounds2.Top),
                    new Point(bounds2.Right,
                        bounds2.Top + (bounds2.Height - cross.Height) / 2 - border.Height)),
            };
            
            // Crosses are stored in the order A, B, D, C, so the middle crosses sit at indices 1
            // and 2 and the edge crosses at 0 and 3.
            _cross[0] = rectangles[0];
            _cross[1] = rectangles[1];
            _cross[2] = rectangles[3];
            _cross[3] = rectangles[2];

            // Barcode areas 1 to 4 go to entries 0 to 3: right and left of cross B, then below and
            // above cross D.
            _pdf417[0].Rectangle = rectangles[4];
            _pdf417[1].Rectangle = rectangles[5];
            _pdf417[2].Rectangle = rectangles[6];
            _pdf417[3].Rectangle = rectangles[7];
        }
        
        private void InitiateA4SG(
            Size formImage,
            Size dataImage,
            Size border,
            Size cross)
        {
            throw new NotImplementedException(
                $"Обработка страниц альбомной ориентации не реализована.");
        }
    }

    /// <summary>
    /// Result of GetDataPortion: DataPart null means nothing fits, and Rest empty means everything
    /// fit.
    /// </summary>
    private class Pdf417Data
    {
        public string? Prefix;
        public string? DataPart;
        public string? Rest;
    }

    /// <summary>
    /// Layout and encoding settings of one barcode area. Dimensions stays null until Initiate
    /// derives it from Rectangle, which also sets Direction to UpToDown for areas taller than wide.
    /// </summary>
    public class Parameters
    {
        public Direction Direction;
        
        public Rectangle Rectangle;
        public Dimensions? Dimensions;
        
        public PDF417ErrorCorrectionLevel ErrorCorrection =
            PDF417ErrorCorrectionLevel.L5;

        public PDF417AspectRatio AspectRatio =
            PDF417AspectRatio.A3;
    }
    
    /// <summary>
    /// Turns text written by TextEncoder back into the original characters. Characters are read
    /// through table U (upper case) or L (lower case), and "$" plus two hex digits selects a
    /// character from table C. In Decode2, '`' and '@' switch tables, '`' for the rest of the text
    /// and '@' for one character, while a doubled switch character stands for itself.
    /// </summary>
    public class TextDecoder
    {
        private const char switchAllSymbols     = '`';
        private const char switchOneSymbol      = '@';
        private const char readSymbolCode       = '$';

        private class ULS
        {
            public Dictionary<char, char>? U; // Латинские символы.
            public Dictionary<char, char>? L;
            
            public Dictionary<byte, char>? C; // Расширеннная кодовая таблица
            // для символов с кодами более 127.
        }
        
        private enum Mode
        {
            LowerCaseSymbols, UpperCaseSymbols,
            LowerCaseNextOne, UpperCaseNextOne,
        }
        
        /// <summary>
        /// Built once, when the class is first used.
        /// </summary>
        private static readonly ULS Substitute = FillSubstitute();
        
        /// <summary>
        /// Encoded characters 0x00 to 0x40 read as themselves in both tables. Latin capitals read
        /// as capitals in U and as small letters in L, and the 32 characters 0x5C to 0x7B read as
        /// Cyrillic capitals in U and small letters in L. '$', '`' and '@' are removed last, after
        /// every loop has inserted them, so lookups miss them and the escape and switch handling of
        /// Decode1 and Decode2 takes over.
        /// </summary>
        private static ULS FillSubstitute()
        {
            var uSubstitute = new Dictionary<char, char>();
            var lSubstitute = new Dictionary<char, char>();
            Dictionary<byte, char>? cSubstitute;
            
            // Латинские символы.
            
            for (int i = 0x00; i <= 0x40; i++)
            { // Заменяет себя.
                var s = char.ConvertFromUtf32(i);
                uSubstitute[s[0]] = s[0]; lSubstitute[s[0]] = s[0];
            }

            // Example: 'B' reads as 'B' in U and as 'b' in L.
            for (int i = 0x41; i <= 0x5A; i++)
            { // Верхний регистр заменяется на нижний.
                var s = char.ConvertFromUtf32(i) + char.ConvertFromUtf32(i + 0x20);
                uSubstitute[s[0]] = s[0]; lSubstitute[s[0]] = s[1];
            }
            
            // Русские символы в кодировки Windows-1251.
            
            var sItem = 0x0410;
            // tItem walks 0x5C..0x7B alongside the 32 letters U+0410..U+042F, so '\' reads as А/а
            // and '{' as Я/я, and Latin small letters in encoded text always stand for Cyrillic.
            // The fifth letter, Д, lands on 0x60 '`', which is reset below and then removed as the
            // switch character, so Д is read from '}' instead.
            var tItem = 0x5C;
            while (sItem <= 0x042F)
            {
                var s = char.ConvertFromUtf32(sItem) +
                    char.ConvertFromUtf32(sItem + 0x20) +
                    char.ConvertFromUtf32(tItem);
                
                uSubstitute[s[2]] = s[0];
                lSubstitute[s[2]] = s[1];
                
                sItem++;
                tItem++;
            }
            
            // Особые символы:
            
            // ` заменяет себя.
            uSubstitute[(char)0x60] = lSubstitute[(char)0x60] = (char)0x0060;
            
            // | заменяет себя.
            uSubstitute[(char)0x7C] = lSubstitute[(char)0x7C] = (char)0x007C;
            
            // ~ заменяет себя.
            uSubstitute[(char)0x7E] = lSubstitute[(char)0x7E] = (char)0x007E;
            
            // [Delete] заменяет себя.
            uSubstitute[(char)0x7F] = lSubstitute[(char)0x7F] = (char)0x007F;
            
            // #  Обозначает знак номера №.
            uSubstitute[(char)0x23] = lSubstitute[(char)0x23] = (char)0x2116;
            
            // [ обозначает букву Ё, ё.
            {
                // '[' is free for Ё because TextEncoder writes a literal '[' as $5b.
                uSubstitute[(char)0x5B] = (char)0x0401;
                lSubstitute[(char)0x5B] = (char)0x0451;
                
                // } обозначает букву Д, д.
                uSubstitute[(char)0x7D] = (char)0x0414;
                lSubstitute[(char)0x7D] = (char)0x0434;
            }
            
            // Удаление «служебных» символов:
            
            // $ + 00-FF, где 00-FF - код символа расширенной кодовой таблицы.
            lSubstitute.Remove(readSymbolCode);
            uSubstitute.Remove(readSymbolCode);
            
            // ` = ``, где ` - переключатель между таблицами замены.
            lSubstitute.Remove(switchAllSymbols);
            uSubstitute.Remove(switchAllSymbols);
            
            // @ = @@, где @ - переключатель между таблицами замены.
            lSubstitute.Remove(switchOneSymbol);
            uSubstitute.Remove(switchOneSymbol);
            
            // Расширенная кодовая таблица.

            cSubstitute = new Dictionary<byte, char>();
            // C covers every byte: 0x00..0x7F map to the same code point and 0x80..0xFF to the
            // listed characters, which includes every $hh code TextEncoder writes.
            for (byte i = 0x00; i < 0x80; i++)
            { // Коды символов меньше 0x80 не меняются.
                var s = char.ConvertFromUtf32(i);
                cSubstitute[i] = s[0];
            }
            
            cSubstitute[0x80] = 'Ђ';
            cSubstitute[0x81] = 'Ѓ';
            cSubstitute[0x82] = '‚';
            cSubstitute[0x83] = 'ѓ';
            cSubstitute[0x84] = '„';
            cSubstitute[0x85] = '…';
            cSubstitute[0x86] = '†';
            cSubstitute[0x87] = '‡';
            cSubstitute[0x88] = '€';
            cSubstitute[0x89] = '‰';
            cSubstitute[0x8A] = 'Љ';
            cSubstitute[0x8B] = '‹';
            cSubstitute[0x8C] = 'Њ';
            cSubstitute[0x8D] = 'Ќ';
            cSubstitute[0x8E] = 'Ћ';
            cSubstitute[0x8F] = 'Џ';

            cSubstitute[0x90] = 'ђ';
            cSubstitute[0x91] = '‘';
            cSubstitute[0x92] = '’';
            cSubstitute[0x93] = '“';
            cSubstitute[0x94] = '”';
            cSubstitute[0x95] = '•';
            cSubstitute[0x96] = '–';
            cSubstitute[0x97] = '—';
            cSubstitute[0x98] = '\u0098';
            cSubstitute[0x99] = '™';
            cSubstitute[0x9A] = 'љ';
            cSubstitute[0x9B] = '›';
            cSubstitute[0x9C] = 'њ';
            cSubstitute[0x9D] = 'ќ';
            cSubstitute[0x9E] = 'ћ';
            cSubstitute[0x9F] = 'џ';

            cSubstitute[0xA0] = '\u00a0'; // NO-BREAK SPACE
            cSubstitute[0xA1] = 'Ў';
            cSubstitute[0xA2] = 'ў';
            cSubstitute[0xA3] = 'Ј';
            cSubstitute[0xA4] = '¤';
            cSubstitute[0xA5] = 'Ґ';
            cSubstitute[0xA6] = '¦';
            cSubstitute[0xA7] = '§';
            cSubstitute[0xA8] = 'Ё';
            cSubstitute[0xA9] = '©';
            cSubstitute[0xAA] = 'Є';
            cSubstitute[0xAB] = '«';
            cSubstitute[0xAC] = '¬';
            cSubstitute[0xAD] = '\u00ad'; // SOFT HYPHEN
            cSubstitute[0xAE] = '®';
            cSubstitute[0xAF] = 'Ї';

            cSubstitute[0xB0] = '°';
            cSubstitute[0xB1] = '±';
            cSubstitute[0xB2] = 'І';
            cSubstitute[0xB3] = 'і';
            cSubstitute[0xB4] = 'ґ';
            cSubstitute[0xB5] = 'µ';
            cSubstitute[0xB6] = '¶';
            cSubstitute[0xB7] = '·';
            cSubstitute[0xB8] = 'ё';
            cSubstitute[0xB9] = '№';
            cSubstitute[0xBA] = 'є';
            cSubstitute[0xBB] = '»';
            cSubstitute[0xBC] = 'ј';
            cSubstitute[0xBD] = 'Ѕ';
            cSubstitute[0xBE] = 'ѕ';
            cSubstitute[0xBF] = 'ї';

            cSubstitute[0xC0] = 'А';
            cSubstitute[0xC1] = 'Б';
            cSubstitute[0xC2] = 'В';
            cSubstitute[0xC3] = 'Г';
            cSubstitute[0xC4] = 'Д';
            cSubstitute[0xC5] = 'Е';
            cSubstitute[0xC6] = 'Ж';
            cSubstitute[0xC7] = 'З';
            cSubstitute[0xC8] = 'И';
            cSubstitute[0xC9] = 'Й';
            cSubstitute[0xCA] = 'К';
            cSubstitute[0xCB] = 'Л';
            cSubstitute[0xCC] = 'М';
            cSubstitute[0xCD] = 'Н';
            cSubstitute[0xCE] = 'О';
            cSubstitute[0xCF] = 'П';

            cSubstitute[0xD0] = 'Р';
            cSubstitute[0xD1] = 'С';
            cSubstitute[0xD2] = 'Т';
            cSubstitute[0xD3] = 'У';
            cSubstitute[0xD4] = 'Ф';
            cSubstitute[0xD5] = 'Х';
            cSubstitute[0xD6] = 'Ц';
            cSubstitute[0xD7] = 'Ч';
            cSubstitute[0xD8] = 'Ш';
            cSubstitute[0xD9] = 'Щ';
            cSubstitute[0xDA] = 'Ъ';
            cSubstitute[0xDB] = 'Ы';
            cSubstitute[0xDC] = 'Ь';
            cSubstitute[0xDD] = 'Э';
            cSubstitute[0xDE] = 'Ю';
            cSubstitute[0xDF] = 'Я';
            
            cSubstitute[0xE0] = 'а';
            cSubstitute[0xE1] = 'б';
            cSubstitute[0xE2] = 'в';
            cSubstitute[0xE3] = 'г';
            cSubstitute[0xE4] = 'д';
            cSubstitute[0xE5] = 'е';
            cSubstitute[0xE6] = 'ж';
            cSubstitute[0xE7] = 'з';
            cSubstitute[0xE8] = 'и';
            cSubstitute[0xE9] = 'й';
            cSubstitute[0xEA] = 'к';
            cSubstitute[0xEB] = 'л';
            cSubstitute[0xEC] = 'м';
            cSubstitute[0xED] = 'н';
            cSubstitute[0xEE] = 'о';
            cSubstitute[0xEF] = 'п';

            cSubstitute[0xF0] = 'р';
            cSubstitute[0xF1] = 'с';
            cSubstitute[0xF2] = 'т';
            cSubstitute[0xF3] = 'у';
            cSubstitute[0xF4] = 'ф';
            cSubstitute[0xF5] = 'х';
            cSubstitute[0xF6] = 'ц';
            cSubstitute[0xF7] = 'ч';
            cSubstitute[0xF8] = 'ш';
            cSubstitute[0xF9] = 'щ';
            cSubstitute[0xFA] = 'ъ';
            cSubstitute[0xFB] = 'ы';
            cSubstitute[0xFC] = 'ь';
            cSubstitute[0xFD] = 'э';
            cSubstitute[0xFE] = 'ю';
            cSubstitute[0xFF] = 'я';
            
            return new ULS() { U = uSubstitute, L = lSubstitute, C = cSubstitute, };
        }

        private static Dictionary<char, byte> HexDigVal = FillHexDigVal();
        
        /// <summary>
        /// Maps '0'..'9' to 0..9 and both 'A'..'F' and 'a'..'f' to 10..15: 0x37 + 10 is 'A' and
        /// 0x57 + 10 is 'a'.
        /// </summary>
        private static Dictionary<char, byte> FillHexDigVal()
        {
            var hexDigVal = new Dictionary<char, byte>();
            
            for (byte i = 0x00; i <= 0x09; i++)
            {
                var s = char.ConvertFromUtf32((0x30 + i));
                hexDigVal[s[0]] = i;
            }

            for (byte s = 0x0A; s <= 0x0F; s++) // A..F
            {
                var s0 = char.ConvertFromUtf32((0x37 + s)) +
                    char.ConvertFromUtf32(0x57 + s);
                
                hexDigVal[s0[0]] = hexDigVal[s0[1]] = s;
            }
            
            return hexDigVal;
        }
        
        /// <summary>
        /// Decodes Encode1 output through the upper-case table only. Each hit is copied, "$hh"
        /// becomes C[hh] and skips its two digits, '`' and '@' are kept as they are, and any other
        /// character throws ArgumentException. Null text gives an empty string, since the loop
        /// condition compares with a null length and is false. Example: "N$23" gives "N#".
        /// </summary>
        public static string Decode1(string? text)
        {
            var builder = new StringBuilder();
            
            // last is the highest index at which a '$' still has two characters after it; length 5
            // gives 2.
            var last    = text?.Length - 3;
            
            for (var i = 0; i < text?.Length; i++)
            {
                var s = text[i];
            
                if (Substitute.U.TryGetValue(s, out var g))
                {
                    builder.Append(g);
                    continue;
                }
            
                if (s == readSymbolCode)
                {
                    if (i > last) throw new ArgumentException(
                        "Ожидается два 16-ричных разряда.");

                    var dh = HexDigitValue(text[i + 1]);
                    var dl = HexDigitValue(text[i + 2]);
                    var ds = Convert.ToByte((dh << 4) | dl);
                    
                    builder.Append(Substitute.C[ds]);
                    i += 2;
                    
                    continue;
                }
                
                if (s is switchAllSymbols or switchOneSymbol)
                {
                    builder.Append(s);
                    continue;
                }
                
                throw new ArgumentException("Не поддерживаемый символ.");
            }
            
            return builder.ToString();
        }
        
        public static string Decode2(string? text)
        {
            var builder = new StringBuilder();

            var mode = Mode.LowerCaseSymbols;
            var substitute = Substitute.L;

            var last1    = text?.Length - 1;
            var last3    = text?.Length - 3;
            
            for (var i = 0; i < text?.Length; i++)
            {
                var s = text[i];
            
                if (substitute.TryGetValue(s, out var g))
                {
                    builder.Append(g);
                    
                    // Only the one-character modes change here: after one hit they fall back to
                    // the table that was active before the '@'.
                    switch (mode)
                    {
                    case Mode.LowerCaseNextOne:
                        substitute = Substitute.U;
                        mode = Mode.UpperCaseSymbols;
                        break;
                    case Mode.UpperCaseNextOne:
                        substitute = Substitute.L;
                        mode = Mode.LowerCaseSymbols;
                        break;
                    }
                    
                    continue;
                }
            
                // A $hh escape is read from C in every mode and leaves the mode unchanged.
                if (s == readSymbolCode)
                {
                    if (i > last3) throw new ArgumentException(
                        "Ожидается два 16-ричных разряда.");

                    var dh = HexDigitValue(text[i + 1]);
                    var dl = HexDigitValue(text[i + 2]);
                    var ds = Convert.ToByte((dh << 4) | dl);
                    
                    builder.Append(Substitute.C[ds]);
                    i += 2;

                    continue;
                }

                switch (s)
                {
                // Doubled switch characters are tested first: last1 ensures a next character
                // exists, and i += 1 consumes the second one.
                case switchAllSymbols when i < last1 && text[i + 1] == s:
                    builder.Append(s);
                    i += 1;
                    break;
                case switchAllSymbols:
                {
                    switch (mode)
                    {
                    case Mode.LowerCaseSymbols:
                        mode = Mode.UpperCaseSymbols;
                        substitute = Substitute.U;
                        break;
                    case Mode.UpperCaseSymbols:
                        mode = Mode.LowerCaseSymbols;
                        substitute = Substitute.L;
                        break;
                    }

                    break;
                }
                case switchOneSymbol when i < last1 && text[i + 1] == s:
                    builder.Append(s);
                    i += 1;
                    break;
                // A single '@' in lower mode reads the next character from U, in upper mode from
                // L.
                case switchOneSymbol:
                {
                    switch (mode)
                    {
                    case Mode.LowerCaseSymbols:
                        mode = Mode.UpperCaseNextOne;
                        substitute = Substitute.U;
                        break;
                    case Mode.UpperCaseSymbols:
                        mode = Mode.LowerCaseNextOne;
                        substitute = Substitute.L;
                        break;
                    }

                    break;
                }
                default:
                    throw new ArgumentException(
                        "Не поддерживаемый символ (" + s + ").");
                }
            }
            
            return builder.ToString();
        }

        /// <summary>
        /// Throws ArgumentException for anything that is not a hex digit of either case.
        /// </summary>
        private static byte HexDigitValue(char symbol)
        {
            if (HexDigVal.TryGetValue(symbol, out var value))
            {
                return value;
            }
            
            throw new ArgumentException(
                "Ожидается 16-ричный разряд.");
        }
    }
    
    /// <summary>
    /// Rewrites text into a reduced alphabet for the barcode. Latin letters become capitals, and
    /// Cyrillic letters become single characters from 0x5C..0x7B, with '}' for Д and '[' for Ё.
    /// Many spaces and dashes become plain ones, other table characters become "$" plus two hex
    /// digits, and anything without a table entry becomes '~'. Encode1 drops letter case; Encode2
    /// keeps it with the switch characters that TextDecoder.Decode2 reads.
    /// </summary>
    public class TextEncoder
    {
        private const char switchAllSymbols     = '`';
        private const char switchOneSymbol      = '@';

        private static readonly Dictionary<char, string> Substitute = FillSubstitute();

        private enum Mode
        {
            LowerCaseSymbols, UpperCaseSymbols,
        }
        
        /// <summary>
        /// The decoder reads '~' back as '~', so the character it replaced cannot be recovered.
        /// </summary>
        private static readonly string nonSupportedSymbolSubstitute = "~";

        /// <summary>
        /// Later assignments overwrite earlier ones. NO-BREAK SPACE, SOFT HYPHEN and the en and em
        /// dashes start in the initializer but end with the $a0, $ad, $96 and $97 codes set further
        /// down. 'Д' and 'д' end as '}' after the Cyrillic loop.
        /// </summary>
        private static Dictionary<char, string> FillSubstitute()
        {
            var substitute = new Dictionary<char, string>()
            {
                // U+00A0 NO-BREAK SPACE,
                // U+2002-2006 EN SPACE, EM SPACE, ONE-THIRD EM SPACE,
                //             TWO-THIRDS EM SPACE, THREE-PER-EM SPACE
                { '\u00a0', " " },
                { '\u2002', " " }, { '\u2003', " " }, { '\u2004', " " },
                { '\u2005', " " }, { '\u2006', " " },
                
                // U+2007 FIGURE SPACE
                { '\u2007', " " },
                
                // U+2009-200A, например THIN SPACE
                { '\u2009', " " }, { '\u200A', " " },
                
                // U+202F NARROW NO-BREAK SPACE
                { '\u202f', " " },
                
                // U+205f MEDIUM MATHEMATICAL SPACE
                { '\u205f', " " },
                
                // Замена дефисов на ASCII-дефис-минус.
                { '\u2010', "-" },
                { '\u2011', "-" },
                { '\u2012', "-" },
                { '\u2013', "-" },
                { '\u2014', "-" },
                { '\u2015', "-" },
                { '\u2212', "-" },
                { '\u23af', "-" },
                
                // U+00AD Мягкий перенос SOFT HYPHEN.
                { '\u00ad', "" },

                // U+200B ZERO WIDTH SPACE
                { '\u200b', "" },
            };
            
            // Characters 0x00..0x40 map to themselves, '@' included. '#' and '$' are overwritten
            // right after, because the decoder reserves '$' for escapes and reads '#' as №.
            for (int i = 0x00; i <= 0x40; i++)
            { // Заменяет себя.
                var s = char.ConvertFromUtf32(i);
                substitute[s[0]] = s;
            }

            // # = $23, где 23 код символа расширенной кодовой таблицы.
            substitute['#'] = "$23";
            
            // $ = $24, где 24 код символа расширенной кодовой таблицы.
            substitute['$'] = "$24";

            // Both 'x' and 'X' map to "X", so Latin case is lost unless Encode2 adds switches.
            for (int i = 0x41; i <= 0x5A; i++)
            { // Нижний регистр заменяется на верхний.
                var s = char.ConvertFromUtf32(i) +
                    char.ConvertFromUtf32(i + 0x20);
                
                substitute[s[0]] = substitute[s[1]] = s[0].ToString();
            }

            // '[', '\', ']', '^' and '_' are escaped as $5b..$5f because the decoder reads them as
            // Ё, А, Б, В and Г.
            for (int i = 0x5B; i <= 0x5F; i++)
            {
                var s = char.ConvertFromUtf32(i);
                substitute[s[0]] = $"$" + i.ToString("x2");
            }
            
            // ` = `, где ` - переключатель между таблицами замены.
            substitute['`'] = "`";
            
            // '{' and '}' are escaped for the same reason: the decoder reads '{' as Я and '}' as
            // Д.
            substitute['{'] = "$7b";
            substitute['|'] = "|";
            substitute['}'] = "$7d";
            substitute['~'] = "~";
            
            substitute['\u007F'] = "\u007F"; // DEL, DELETE
            
            substitute['Ђ'] = "$80";
            substitute['Ѓ'] = "$81";
            substitute['‚'] = "$82";
            substitute['ѓ'] = "$83";
            substitute['„'] = "$84";
            substitute['…'] = "$85";
            substitute['†'] = "$86";
            substitute['‡'] = "$87";
            substitute['€'] = "$88";
            substitute['‰'] = "$89";
            substitute['Љ'] = "$8a";
            substitute['‹'] = "$8b";
            substitute['Њ'] = "$8c";
            substitute['Ќ'] = "$8d";
            substitute['Ћ'] = "$8e";
            substitute['Џ'] = "$8f";

            substitute['ђ'] = "$90";
            substitute['‘'] = "$91";
            substitute['’'] = "$92";
            substitute['“'] = "$93";
            substitute['”'] = "$94";
            substitute['•'] = "$95";
            substitute['–'] = "$96";
            substitute['—'] = "$97";
            substitute['\u0098'] = "$98";
            substitute['™'] = "$99";
            substitute['љ'] = "$9a";
            substitute['›'] = "$9b";
            substitute['њ'] = "$9c";
            substitute['ќ'] = "$9d";
            substitute['ћ'] = "$9e";
            substitute['џ'] = "$9f";

            // U+00a0 NO-BREAK SPACE
            substitute['\u00a0'] = "$a0";
            substitute['Ў'] = "$a1";
            substitute['ў'] = "$a2";
            substitute['Ј'] = "$a3";
            substitute['¤'] = "$a4";
            substitute['Ґ'] = "$a5";
            substitute['¦'] = "$a6";
            substitute['§'] = "$a7";
            // U+0401 CYRILLIC CAPITAL LETTER IO, U+0451 CYRILLIC SMALL LETTER IO
            // генерирует '?' при кодировании в PDF417 в обоих случаях.
            substitute['Ё'] = "[";
            substitute['©'] = "$a9";
            substitute['Є'] = "$aa";
            substitute['«'] = "$ab";
            substitute['¬'] = "$ac";
            // U+00ad - Мягкий перенос SOFT HYPHEN.
            substitute['\u00ad'] = "$ad";
            substitute['®'] = "$ae";
            substitute['Ї'] = "$af";

            substitute['°'] = "$b0";
            substitute['±'] = "$b1";
            substitute['І'] = "$b2";
            substitute['і'] = "$b3";
            substitute['ґ'] = "$b4";
            substitute['µ'] = "$b5";
            substitute['¶'] = "$b6";
            substitute['·'] = "$b7";
            // U+0401 CYRILLIC CAPITAL LETTER IO, U+0451 CYRILLIC SMALL LETTER IO
            // генерирует '?' при кодировании в PDF417 в обоих случаях.
            substitute['ё'] = "[";
            // № is written as '#', which the decoder reads back as №; a literal '#' already became
            // $23.
            substitute['№'] = "#";
            substitute['є'] = "$ba";
            substitute['»'] = "$bb";
            substitute['ј'] = "$bc";
            substitute['Ѕ'] = "$bd";
            substitute['ѕ'] = "$be";
            substitute['ї'] = "$bf";
            
            {
                // A capital and a small Cyrillic letter map to the same character from 0x5C on (А
                // and а both to '\'), so case has to come from Encode2's switches. Д/д land on '`'
                // here and are moved to '}' below, because '`' is the switch character.
                var sItem = 0x0410;
                var tItem = 0x5C;
                while (sItem <= 0x042F)
                {
                    var s = char.ConvertFromUtf32(sItem) +
                        char.ConvertFromUtf32(sItem + 0x20) +
                        char.ConvertFromUtf32(tItem);
                    
                    substitute[s[0]] = substitute[s[1]] =
                        s[2].ToString();
                    
                    sItem++;
                    tItem++;
                }
            }

            // Д, д обозначаются символом }.
            substitute['Д'] = substitute['д'] = "}";

            return substitute;
        }
        
        /// <summary>
        /// Maps each character through the table, writing '~' for unknown ones. No case switches
        /// are written, so Decode1 returns letters as capitals. Example: "No#" gives "NO$23".
        /// </summary>
        public static string Encode1(string text)
        {
            var builder = new StringBuilder();

            foreach (var s in text)
            {
                var g = Substitute.TryGetValue(s, out var sg)
                    ? sg
                    : nonSupportedSymbolSubstitute;
                
                builder.Append(g);
            }
            
            return builder.ToString();
        }

        /// <summary>
        /// Capitals are A..Z, А..Я (U+0410..U+042F) and Ё, which lies outside that range; the
        /// small-letter check mirrors it with ё.
        /// </summary>
        private static bool UpperCaseSymbol(char s)
        {
            return (s is >= 'A' and <= 'Z') ||
                (s is >= 'А' and <= 'Я') || s == 'Ё';
        }
        
        private static bool LowerCaseSymbol(char s)
        {
            return (s is >= 'a' and <= 'z') ||
                (s is >= 'а' and <= 'я') || s == 'ё';
        }
        
        public static string Encode2(string text)
        {
            var builder = new StringBuilder();
            
            // Начало строки считается английскими строчными.
            var mode = Mode.LowerCaseSymbols;

            for (var i = 0; i < text.Length; i++)
            {
                var s = text[i];
                
                // Unknown characters become '~' and leave the mode as it is.
                if (!Substitute.TryGetValue(s, out var g))
                {
                    builder.Append(nonSupportedSymbolSubstitute);
                    continue;
                }

                // '@' and '`' are doubled so that Decode2 reads them as literal characters, not
                // switches.
                if (s is switchOneSymbol or switchAllSymbols)
                {
                    builder.Append(s).Append(s);
                    continue;
                }
                
                if (UpperCaseSymbol(s))
                {
                    if (mode == Mode.UpperCaseSymbols)
                    {
                        builder.Append(g);
                        continue;
                    }
                    
                    // A capital at the end switches for the rest of the text, which costs the same
                    // one extra character as '@'.
                    if (i + 1 == text.Length)
                    {
                        mode = Mode.UpperCaseSymbols;
                        builder.Append(switchAllSymbols).Append(g);
                        continue;
                    }
                    
                    if (UpperCaseSymbol(text[i + 1]))
                    {
                        mode = Mode.UpperCaseSymbols;
                        builder.Append(switchAllSymbols).Append(g);
                        continue;
                    }
                    
                    builder.Append(switchOneSymbol).Append(g);
                    continue;
                }
                
                if (LowerCaseSymbol(s))
                {
                    if (mode == Mode.LowerCaseSymbols)
                    {
                        builder.Append(g);
                        continue;
                    }
                    
                    if (i + 1 == text.Length)
                    {
                        mode = Mode.LowerCaseSymbols;
                        builder.Append(switchAllSymbols).Append(g);
                        continue;
                    }
                    
                    if (LowerCaseSymbol(text[i + 1]))
                    {
                        mode = Mode.LowerCaseSymbols;
                        builder.Append(switchAllSymbols).Append(g);
                        continue;
                    }
                    
                    builder.Append(switchOneSymbol).Append(g);
                    continue;
                }
                
                // Non-letters are written without touching the mode.
                builder.Append(g);
            }
            
            return builder.ToString();
        }
    }
}
