/*
 * Turns a page's blank form into a finished page image with a text fill, an identifier PDF417 and
 * information PDF417 symbols, and supplies the millimetre-to-pixel arithmetic, constants and
 * fitting helpers this needs. GenerateImage drives the pipeline. PrepareImageGeneration brings the
 * blank to 300 ppi and creates a larger white data canvas. PlaceText and PlaceIdentifierPdf417
 * then draw onto the form, and PlaceInformationPdf417 draws crosses and symbols onto the canvas.
 * GeneratedImage finally pastes the form into the canvas's top-right corner. Every size in
 * millimetres becomes pixels through the resolution stored in the target image's metadata, so that
 * metadata must be set before an ImageExt is built over the image.
 */
using System;
using System.IO;
using System.Numerics;
using PrintNdPdf417.Printable;
using SixLabors.Fonts;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Compression.Zlib;
using SixLabors.ImageSharp.Drawing;
using SixLabors.ImageSharp.Drawing.Processing;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.Formats.Tiff;
using SixLabors.ImageSharp.Formats.Tiff.Constants;
using SixLabors.ImageSharp.Metadata;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using SixLabors.ImageSharp.Processing.Processors.Transforms;
using CC = PrintNdPdf417.Drawing.Constants;
using static PrintNdPdf417.Transformation.Resources;
using RectangleF = SixLabors.ImageSharp.RectangleF;

namespace PrintNdPdf417
{
    internal static class Drawing
    {
        /// <summary>
        /// Gives the factor that turns millimetres into the image's resolution unit; multiplied by
        /// the resolution it yields pixels per millimetre. Units other than inch, centimetre or
        /// metre throw NotSupportedException.
        /// </summary>
        private static float MillimetersToResolutionUnitMultipiler(this ImageMetadata imd)
            => imd.ResolutionUnits switch
            {
                PixelResolutionUnit.PixelsPerInch => 1f / 25.4f,
                PixelResolutionUnit.PixelsPerCentimeter => 1f / 10f,
                PixelResolutionUnit.PixelsPerMeter => 1f / 1_000f,
                _ => throw new NotSupportedException("Неправильно выставлено значение ResolutionUnits.")
            };
        
        /// <summary>
        /// Pixels per millimetre on each axis, computed separately because horizontal and vertical
        /// resolution may differ; at 300 ppi both are 300 / 25.4 ≈ 11.811.
        /// </summary>
        private static Vector2 MillimetersToPixelsMultipliers(this ImageMetadata imd)
        {
            var mult = MillimetersToResolutionUnitMultipiler(imd);
            return new Vector2(mult * (float)imd.HorizontalResolution, mult * (float)imd.VerticalResolution);
        }
        
        public static class Constants
        {
            /// <summary>
            /// Loads the family from the COUR resource bytes into a new FontCollection; the stream
            /// is disposed once Add has read it.
            /// </summary>
            private static FontFamily GetPageImageFontFamily()
            {
                var fontCollection = new FontCollection();
                using var ms = new MemoryStream(COUR);
                return fontCollection.Add(ms);
            }
            
            private static FontFamily GetPageImageBoldFontFamily()
            {
                var fontCollection = new FontCollection();
                using var ms = new MemoryStream(COURBD);
                return fontCollection.Add(ms);
            }
            
            /// <summary>
            /// All generated pages are normalised to 300 pixels per inch on both axes.
            /// </summary>
            private static ImageMetadata GetPageImageMetadata()
                => new ImageMetadata
                {
                    ResolutionUnits = PixelResolutionUnit.PixelsPerInch, HorizontalResolution = 300,
                    VerticalResolution = 300
                };
            
            /// <summary>
            /// Palette PNG at one bit per pixel, so the saved page holds only two colours.
            /// </summary>
            private static PngEncoder GetPagePngEncoder()
                => new()
                {
                    IgnoreMetadata = false,
                    ColorType = PngColorType.Palette,
                    BitDepth = PngBitDepth.Bit1,
                    CompressionLevel = PngCompressionLevel.BestCompression
                };

            /// <summary>
            /// Bilevel TIFF with CCITT Group 4 compression, which requires one bit per pixel.
            /// </summary>
            private static TiffEncoder GetPageTiffEncoder()
                => new()
                {
                    CompressionLevel = DeflateCompressionLevel.BestCompression,
                    BitsPerPixel = TiffBitsPerPixel.Bit1,
                    Compression = TiffCompression.CcittGroup4Fax
                };
        
            /// <summary>
            /// Размеры в миллиметрах.
            /// </summary>
            public static class mm
            {
                /// <summary>
                /// One form grid cell is 5 mm wide and 6 mm tall; ImageExt fits its font to this
                /// box.
                /// </summary>
                public static SizeF GridCellSize = new(5f, 6f);
                public static SizeF GridBordersSize = new(1f, 1f);
            }
            
            /// <summary>
            /// Размеры в миллиметрах.
            /// </summary>
            public static class PageA4LGmm
            {
                private const float Width = 210f;
                private const float Height = 297f;

                /// <summary>
                /// Identifier boxes on a portrait A4 page, as left, top, width, height in
                /// millimetres.
                /// </summary>
                public static RectangleF IdentifierPdf417Rectangle = new(150f, 5f, 55f, 10f);
                public static RectangleF IdentifierTextRectangle = new(150f, 16f, 55f, 4f);
            }
            
            /// <summary>
            /// Размеры в миллиметрах.
            /// </summary>
            public static class PageA4SGmm
            {
                private const float Width = 297f;
                private const float Height = 210f;
            
                /// <summary>
                /// Maps a portrait box onto the landscape page turned a quarter turn, so distance
                /// from the portrait top becomes distance from the landscape right edge; (150, 5,
                /// 55, 10) becomes (297 - 10 - 5 = 282, 150, 10, 55).
                /// </summary>
                private static RectangleF GetA4SGRectangle(RectangleF r)
                    => new(Width - r.Height - r.Top, r.Left, r.Height, r.Width);
                
                public static RectangleF IdentifierPdf417Rectangle = GetA4SGRectangle(CC.PageA4LGmm.IdentifierPdf417Rectangle);
                public static RectangleF IdentifierTextRectangle = GetA4SGRectangle(CC.PageA4LGmm.IdentifierTextRectangle);
            }
            
            public static class PageImage
            {
                public const float StrikeLineThickness = 0.3f;
                /// <summary>
                /// The data canvas is the form size divided by this, so the form fills 88% of each
                /// canvas dimension and the remaining strips stay free.
                /// </summary>
                public const float ScaleToPlacePdf417 = 0.88f;
                
                public static readonly SizeF BorderSize = new(5f, 5f);
                public static readonly SizeF CrossSize = new(5f, 5f);
                
                public static Color BackColor = Color.White;
                public static Color DrawColor = Color.Black;

                /// <summary>
                /// Both families are loaded once, on the first use of PageImage, and shared
                /// afterwards.
                /// </summary>
                public static readonly FontFamily RegularFontFamily = GetPageImageFontFamily();
                public static readonly FontFamily BoldFontFamily = GetPageImageBoldFontFamily();

                public static readonly ImageMetadata Metadata = GetPageImageMetadata();
                
                public static readonly PngEncoder PagePngEncoder = GetPagePngEncoder();
                public static readonly TiffEncoder PageTiffEncoder = GetPageTiffEncoder();
            }
        
            public static class InformationPdf417
            {
                public const float ModuleHeightMin = 1.5f;
                public const int ModuleAspectRatio = 3;
            }

            /// <summary>
            /// Размеры текста в пикселей.
            /// </summary>
            public static class em
            {
                /// <summary>
                /// Upper and lower bounds for the font-size bisection in GetFont and DrawTextFit.
                /// </summary>
                public const float FontSizeMax = 18f;
                public const float FontSizeMin = 9f;
            }

            public static class Font
            {
                // The page caption, drawn on a canvas twice the caption box high and shrunk later.
                public static readonly SixLabors.Fonts.Font OrientationIndexTextSized = PageImage.BoldFontFamily.CreateFont(18f, FontStyle.Bold);
            }
        }

        public static class Convert
        {
            /// <summary>
            /// Banker's rounding: 2.5 rounds to 2 and 3.5 to 4.
            /// </summary>
            private const MidpointRounding RoundingMode = MidpointRounding.ToEven;
            
            public const float MillimetersPerInch = 25.4f;
            public const float InchesPerMillimeter = 1f / MillimetersPerInch;

            public const float CentimetersPerInch = 2.54f;
            public const float InchesPerCentimeter = 1f / CentimetersPerInch;

            public const float MetersPerInch = 0.0254f;
            public const float InchesPerMeter = 1f / MetersPerInch;


            public static float MillimetersToInches(float millimeters) => millimeters * InchesPerMillimeter;
            public static float CentimetersToInches(float centimeters) => centimeters * InchesPerCentimeter;
            public static float MetersToInches(float meters) => meters * InchesPerMeter;
            
            public static float InchesToMillimeters(float inches) => inches * MillimetersPerInch;
            public static float InchesToCentimeters(float inches) => inches * CentimetersPerInch;
            public static float InchesToMeters(float inches) => inches * MetersPerInch;


            /// <summary>
            /// Rounds each coordinate to the nearest integer with the mode above, so (2.5, 3.5)
            /// becomes (2, 4).
            /// </summary>
            public static Point ToPoint(PointF point)
                => new((int)Math.Round(point.X, 0, RoundingMode), (int)Math.Round(point.Y, 0, RoundingMode));
            
            public static PointF ToPointF(Point point)
                => new(point.X, point.Y);

            
            public static Size ToSize(SizeF size)
                => new((int)Math.Round(size.Width, 0, RoundingMode), (int)Math.Round(size.Height, 0, RoundingMode));
            
            public static SizeF ToSizeF(Size size)
                => new(size.Width, size.Height);

            
            /// <summary>
            /// Location and size are rounded separately, so the right edge can move: x 0.5 and
            /// width 0.5 both round to 0, giving an empty rectangle although the exact right edge
            /// is 1.
            /// </summary>
            public static Rectangle ToRectangle(RectangleF rectangle)
                => new(ToPoint(rectangle.Location), ToSize(rectangle.Size));
            
            public static RectangleF ToRectangleF(Rectangle rectangle)
                => new(ToPointF(rectangle.Location), ToSizeF(rectangle.Size));

            
            /// <summary>
            /// Any Alignment value without a case falls back to left alignment.
            /// </summary>
            public static HorizontalAlignment ToHorizontalAlignment(Alignment alignment)
                => alignment switch
                {
                    Alignment.Left => HorizontalAlignment.Left,
                    Alignment.Center => HorizontalAlignment.Center,
                    Alignment.Right => HorizontalAlignment.Right,
                    _ => HorizontalAlignment.Left
                };
        }

        /// <summary>
        /// Wraps an image with a converter built from its resolution metadata, its horizontal DPI
        /// and a font sized so one "Щ" fits a grid cell at that resolution.
        /// </summary>
        public class ImageExt
        {
            public readonly IImageMeasurementUnitsConversion Convert;
            public readonly float Dpi;
            public readonly Image Image;
            public readonly Font Font;



            /// <summary>
            /// Convert and Dpi must be assigned before GetFont, which reads both; unsupported
            /// resolution units throw here.
            /// </summary>
            public ImageExt(Image image)
            {
                var imm2pixmps = MillimetersToPixelsMultipliers(image.Metadata);

                Convert = new ImageMeasurementUnitsConversion(imm2pixmps);
                Image = image;
                
                Dpi = GetDpi(image.Metadata).X;
                
                Font = GetFont();
            }
            
            /// <summary>
            /// Converts the stored resolution to pixels per inch, e.g. 11811 pixels per metre ×
            /// 0.0254 ≈ 300.
            /// </summary>
            private static Vector2 GetDpi(ImageMetadata imd)
            {
                var res = new Vector2((float)imd.HorizontalResolution, (float)imd.VerticalResolution);

                return imd.ResolutionUnits switch
                {
                    PixelResolutionUnit.PixelsPerInch => res,
                    PixelResolutionUnit.PixelsPerCentimeter => res * 2.54f,
                    PixelResolutionUnit.PixelsPerMeter => res * 0.0254f,
                    _ => throw new NotSupportedException("Неправильно выставлено значение ResolutionUnits.")
                };
            }

            /// <summary>
            /// Searches for the largest regular font size between 9 and 18 at which "Щ", laid out
            /// at this image's DPI, fits inside one grid cell in pixels; at 300 ppi the cell is
            /// about 59 × 71 px.
            /// </summary>
            private Font GetFont()
            {
                var cellPx = Convert.MillimetersToPixels(CC.mm.GridCellSize);
                var bounds = new SizeF(cellPx.Width, cellPx.Height);
                var text = "Щ";
                var fontFamily = CC.PageImage.RegularFontFamily;
                var sizedFont = fontFamily.CreateFont(CC.em.FontSizeMax);
                
                // Keeps the starting font's bold and italic flags so every trial size uses the
                // same style.
                var fontStyle = (FontStyle)0 |
                        (sizedFont.IsBold ? FontStyle.Bold : 0) |
                        (sizedFont.IsItalic ? FontStyle.Italic : 0);

                // Setting Dpi makes the layout scale font sizes by the image resolution, so the
                // measured extents are in this image's pixels.
                var options = new RichTextOptions(sizedFont)
                {
                    Dpi = Dpi,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Top,
                    WrappingLength = -1,
                    WordBreaking = WordBreaking.KeepAll,
                    LineSpacing = 1f,
                    LayoutMode = LayoutMode.HorizontalTopBottom,
                    TextJustification = TextJustification.None,
                    TextDirection = TextDirection.Auto,
                    TextAlignment = TextAlignment.Start,
                    ColorFontSupport = ColorFontSupport.None,
                    HintingMode = HintingMode.None
                };
                // Trials change the copy's font, leaving options.Font as the fixed starting size
                // and family.
                var options2 = new RichTextOptions(options);

                // Returns the starting size if it fits; otherwise returns size 9 even when that
                // does not fit; otherwise bisects and keeps the largest fitting size found.
                Font GetFontSuitableSize()
                {
                    var maxFs = options.Font.Size;
                    var font = options.Font;

                    if (TextInsideRectangle(font))
                        return font;

                    var minFs = CC.em.FontSizeMin;
                    
                    var minFont = GetFontForSize(minFs);
                
                    if (!TextInsideRectangle(minFont))
                        return minFont;

                    var suitableFont = minFont;

                    // Stops once the interval is 0.1 or less; from 9–18 this takes seven
                    // measurements.
                    while (maxFs - minFs > 0.1f)
                    {
                        var middleFs = (minFs + maxFs) / 2;
                        var middleFont = GetFontForSize(middleFs);

                        if (TextInsideRectangle(middleFont))
                        {
                            minFs = middleFs;
                            suitableFont = middleFont;
                        }
                        else
                        {
                            maxFs = middleFs;
                        }
                    }

                    return suitableFont;
                }

                Font GetFontForSize(float size)
                    => options.Font.Family.CreateFont(size, fontStyle);

                bool TextInsideRectangle(Font font)
                {
                    options2.Font = font;
                    // Centre alignment lays the glyph out around the origin, so the origin sits at
                    // half the cell width to keep the text inside 0…width.
                    var o = new Vector2(bounds.Width / 2f, 0f);
                    options2.Origin = o;
                    options.Origin = o; // Для теста.
                    // Only the advance width and height are compared with the cell; the glyph's
                    // ink bounds are not checked.
                    var rectangleF = TextMeasurer.MeasureAdvance(text, options2);
                    return rectangleF.Width <= bounds.Width && rectangleF.Height <= bounds.Height;
                }

                return GetFontSuitableSize();
            }


            /// <summary>
            /// Scales each axis by its own pixels-per-millimetre factor: multiplies for millimetres
            /// to pixels, divides for the reverse.
            /// </summary>
            private class ImageMeasurementUnitsConversion : IImageMeasurementUnitsConversion
            {
                private readonly Vector2 _mm2px;


                public ImageMeasurementUnitsConversion(Vector2 mm2px) => _mm2px = mm2px;

                public Vector2 PixelsPerMillimeter => _mm2px;
            
                /// <summary>
                /// Returns a new array and leaves the input array unchanged.
                /// </summary>
                public PointF[] MillimetersToPixels(PointF[] points)
                {
                    var r = new PointF[points.Length];
                    for (var i = 0; i < points.Length; i++)
                        r[i] = MillimetersToPixels(points[i]);
                    return r;
                }
                public PointF MillimetersToPixels(PointF point)
                    => new(point.X * _mm2px.X, point.Y * _mm2px.Y);
                public SizeF MillimetersToPixels(SizeF size)
                    => new(size.Width * _mm2px.X, size.Height * _mm2px.Y);
                public RectangleF MillimetersToPixels(RectangleF rectangle)
                    => new(MillimetersToPixels(rectangle.Location), MillimetersToPixels(rectangle.Size));
                
                public PointF[] PixelsToMillimeters(PointF[] points)
                {
                    var r = new PointF[points.Length];
                    for (var i = 0; i < points.Length; i++)
                        r[i] = PixelsToMillimeters(points[i]);
                    return r;
                }
                /// <summary>
                /// With a zero resolution the float division yields infinity or NaN rather than
                /// throwing.
                /// </summary>
                public PointF PixelsToMillimeters(PointF point)
                    => new(point.X / _mm2px.X, point.Y / _mm2px.Y);
                public SizeF PixelsToMillimeters(SizeF size)
                    => new(size.Width / _mm2px.X, size.Height / _mm2px.Y);
                public RectangleF PixelsToMillimeters(RectangleF rectangle)
                    => new(PixelsToMillimeters(rectangle.Location), PixelsToMillimeters(rectangle.Size));
            }
        
            public interface IImageMeasurementUnitsConversion
            {
                Vector2 PixelsPerMillimeter { get; }

                PointF[] MillimetersToPixels(PointF[] points);
                PointF MillimetersToPixels(PointF point);
                SizeF MillimetersToPixels(SizeF size);
                RectangleF MillimetersToPixels(RectangleF rectangle);
            
                PointF[] PixelsToMillimeters(PointF[] points);
                PointF PixelsToMillimeters(PointF point);
                SizeF PixelsToMillimeters(SizeF size);
                RectangleF PixelsToMillimeters(RectangleF rectangle);
            }
        }
        
        /// <summary>
        /// Builds a full ImageExt, so each call also runs the font search; units other than inch,
        /// centimetre or metre throw.
        /// </summary>
        public static SizeF SizeInMillimeters(this Image image)
            => new ImageExt(image).Convert.PixelsToMillimeters(image.Size());
        
        /// <summary>
        /// Scales the image to fit the rectangle while keeping its aspect ratio and draws it at the
        /// rectangle's top-left corner; zero-sized inputs draw nothing.
        /// </summary>
        public static void DrawImageFit(this IImageProcessingContext iipc, Image image, Rectangle rectangle,
            IResampler resampler, float opacity = 1f)
        {
            if (image.Width == 0 || image.Height == 0)
                return;
            
            if (rectangle.Width == 0 || rectangle.Height == 0)
                return;

            var imageAspectRatio = System.Convert.ToDouble(image.Width) / image.Height;
            var rectangleAspectRatio = System.Convert.ToDouble(rectangle.Width) / rectangle.Height;

            // Zeroing one side makes Resize derive it from the aspect ratio; a 100×50 image in a
            // 300×100 box has ratio 2 ≤ 3, so width becomes 0 and the result is 200×100.
            if (imageAspectRatio <= rectangleAspectRatio)
                rectangle.Width = 0;
            else
                rectangle.Height = 0;

            // Resizes a clone, so the caller's image keeps its size; compand resamples in linear
            // light.
            var img = image.Clone(o => o.Resize(rectangle.Size, resampler, compand: true));
            iipc.DrawImage(img, rectangle.Location, opacity);
        }

        /// <summary>
        /// Converts the integer bounds to float and defers to the float overload.
        /// </summary>
        public static void DrawTextFit(this IImageProcessingContext iipc,
            Rectangle bounds, RichTextOptions options, string text, Color color)
            => iipc.DrawTextFit(Convert.ToRectangleF(bounds), options, text, color);
        
        /// <summary>
        /// Draws the text at options.Origin with the largest font size, down to 9, whose measured
        /// advance fits the size of bounds; bounds' position is not used, so the caller must set
        /// Origin.
        /// </summary>
        public static void DrawTextFit(this IImageProcessingContext iipc,
            RectangleF bounds, RichTextOptions options, string text, Color color)
        {
            var options2 = new RichTextOptions(options);
            var fontStyle = (FontStyle)0 |
                        (options.Font.IsBold ? FontStyle.Bold : 0) |
                        (options.Font.IsItalic ? FontStyle.Italic : 0);

            // Same search as in GetFont: return the starting size if it fits, return size 9 if
            // even that overflows, otherwise bisect down to a 0.1 interval keeping the last
            // fitting size.
            Font GetFontSuitableSize()
            {
                var maxFs = options.Font.Size;
                var font = options.Font;

                if (TextInsideRectangle(font))
                    return font;

                var minFs = CC.em.FontSizeMin;
                var minFont = GetFontForSize(minFs);
                
                if (!TextInsideRectangle(minFont))
                    return minFont;

                var suitableFont = minFont;

                while (maxFs - minFs > 0.1f)
                {
                    var middleFs = (minFs + maxFs) / 2;
                    var middleFont = GetFontForSize(middleFs);

                    if (TextInsideRectangle(middleFont))
                    {
                        minFs = middleFs;
                        suitableFont = middleFont;
                    }
                    else
                    {
                        maxFs = middleFs;
                    }
                }

                return suitableFont;
            }

            Font GetFontForSize(float size)
                => options.Font.Family.CreateFont(size, fontStyle);

            // Measures with the copied options, so alignment, origin and wrapping from the caller
            // affect the fit.
            bool TextInsideRectangle(Font font)
            {
                options2.Font = font;
                var rectangleF = TextMeasurer.MeasureAdvance(text, options2);
                return rectangleF.Width <= bounds.Width && rectangleF.Height <= bounds.Height;
            }

            // The chosen font goes into the copy, so the caller's options are not changed.
            options2.Font = GetFontSuitableSize();
            iipc.DrawText(options2, text, color);
        }
        
        public static Rectangle CreateRectangle(int x, int y, int width, int height) => new(x, y, width, height);

        public static Rectangle CreateRectangle(Point point, Size size) => new(point, size);

        /// <summary>
        /// Normalises two corners into a rectangle with non-negative size; (10, 20) and (4, 30)
        /// give X 4, Y 20, width 6, height 10.
        /// </summary>
        public static Rectangle CreateRectangle(Point point1, Point point2)
        {
            var size = new Size(point2.X - point1.X, point2.Y - point1.Y);

            if (size.Width < 0)
            {
                size.Width = -size.Width;
                point1.X = point2.X;
            }

            if (size.Height < 0)
            {
                size.Height = -size.Height;
                point1.Y = point2.Y;
            }

            return new Rectangle(point1, size);
        }
        
        /// <summary>
        /// Same units and each axis within one unit; 299.5 ppi equals 300 ppi, but 118.11 pixels
        /// per centimetre does not equal 300 ppi because the units differ.
        /// </summary>
        public static bool ResolutionEquals(ImageMetadata m1, ImageMetadata m2)
            => m1.ResolutionUnits == m2.ResolutionUnits &&
               Math.Abs(m1.HorizontalResolution - m2.HorizontalResolution) < 1d &&
               Math.Abs(m1.VerticalResolution - m2.VerticalResolution) < 1d;
        
        public static void SetSameResolutionAs(this Image target, Image source)
            => SetSameResolutionAs(target.Metadata, source.Metadata);
        public static void SetSameResolutionAs(this Image target, ImageMetadata source)
            => SetSameResolutionAs(target.Metadata, source);

        public static void SetSameResolutionAs(this ImageMetadata target, Image source)
            => SetSameResolutionAs(target, source.Metadata);
        /// <summary>
        /// Copies only the resolution units and both resolutions; the other metadata stays as it
        /// was.
        /// </summary>
        public static void SetSameResolutionAs(this ImageMetadata target, ImageMetadata source)
        {
            target.ResolutionUnits = source.ResolutionUnits;
            target.HorizontalResolution = source.HorizontalResolution;
            target.VerticalResolution = source.VerticalResolution;
        }

        /// <summary>
        /// The order matters: text and identifier go onto the form image, the information symbols
        /// go onto the data canvas, and only then is the form pasted into the canvas.
        /// </summary>
        public static Image GenerateImage(this Page page)
        {
            var imageGen = page.PrepareImageGeneration();
            page.PlaceText(imageGen);
            page.PlaceIdentifierPdf417(imageGen);
            page.PlaceInformationPdf417(imageGen);
            return GeneratedImage(imageGen);
        }

        /// <summary>
        /// Draws the filled form onto the data canvas and returns the canvas as the page image.
        /// </summary>
        private static Image GeneratedImage(ImageGen imageGen)
        {
            var form = imageGen.Form.Image;
            var fill = imageGen.Fill.Image;
            var data = imageGen.Data.Image;

            // Aligns the form's right edge with the canvas's right edge at the top, leaving the
            // extra width on the left and the extra height at the bottom.
            var point = new Point(data.Width - form.Width, 0);
            data.Mutate(o => o.DrawImage(form, point, 1f));

            return data;
        }
        
        /// <summary>
        /// Carries the three drawing surfaces of one page and the document's StrikethroughEmpties
        /// flag through the pipeline.
        /// </summary>
        public class ImageGen
        {
            public bool StrikethroughEmpties { get; } = true;
            
            public Pdf417.ImageExt Data;
            public ImageExt Form;
            public ImageExt Fill;
            
            public ImageGen(Page page) => StrikethroughEmpties = page.Document.StrikethroughEmpties;
        }

        /// <summary>
        /// Finds the page's blank by its form code, throwing FileNotFoundException if it is
        /// missing, and returns a 300 ppi form context and a larger white data canvas.
        /// </summary>
        private static ImageGen PrepareImageGeneration(this Page page)
        {
            var blankImage = Transformation.PagesImages.Get(page.Code)
                ?? throw new FileNotFoundException($"Отсутствует бланк страницы с кодом формы {page.Code}.");

            // Works on an Rgb24 copy, so the stored blank is never changed.
            var image = blankImage.CloneAs<Rgb24>();
            
            // Must run before formContext is built, so that its converter, DPI and font use 300
            // ppi.
            image.SetSameResolutionAs(CC.PageImage.Metadata); // Устанавливаем одинаковое разрешение.
            
            var formContext = new ImageExt(image);

            var size = image.Size();

            // Resizes only when the blank's resolution differs, keeping its physical size: a
            // 1654×2339 px blank at 200 ppi is about 210×297 mm and becomes about 2480×3508 px.
            // Mutate runs immediately, so the captured size holds the new size afterwards.
            if (!ResolutionEquals(blankImage.Metadata, CC.PageImage.Metadata))
                image.Mutate(o =>
                {
                    var toPixels = formContext.Convert;
                    size = Convert.ToSize(toPixels.MillimetersToPixels(blankImage.SizeInMillimeters()));
                    o.Resize(size, KnownResamplers.Bicubic, true);
                });

            // Enlarges the canvas by 1 / 0.88; 2480×3508 px becomes 2818×3986 px.
            size = Convert.ToSize(size / CC.PageImage.ScaleToPlacePdf417); // Задаём размер для data.

            var image2 = new Image<Rgb24>(size.Width, size.Height, CC.PageImage.BackColor.ToPixel<Rgb24>());
            image2.SetSameResolutionAs(image);
            
            var dataContext = new Pdf417.ImageExt(image2);
            
            // Fill is the same object as Form, so everything drawn on Fill ends up in the form
            // image that GeneratedImage pastes.
            var fillContext = formContext;

            return new ImageGen(page)
            {
                Data = dataContext,
                Form = formContext,
                Fill = fillContext
            };
        }

        /// <summary>
        /// Only items marked for printing draw, in list order, so a later item draws over an
        /// earlier one.
        /// </summary>
        private static void PlaceText(this Page page, ImageGen imageGen)
        {
            foreach (var item in page.Items)
                if (item.Print)
                    item.DrawText(imageGen.Fill);
        }

        /// <summary>
        /// Draws the page identifier symbol and its caption in the corner boxes, turning both a
        /// quarter turn on landscape pages.
        /// </summary>
        private static void PlaceIdentifierPdf417(this Page page, ImageGen imageGen)
        {
            var fillContext = imageGen.Fill;
            // A square image counts as portrait.
            var landscape = fillContext.Image.Width > fillContext.Image.Height;
            var pdf417Mm = landscape ? CC.PageA4SGmm.IdentifierPdf417Rectangle : CC.PageA4LGmm.IdentifierPdf417Rectangle;
            var textMm = landscape ? CC.PageA4SGmm.IdentifierTextRectangle : CC.PageA4LGmm.IdentifierTextRectangle;
            // The caption is always generated for the wide portrait box and rotated afterwards, so
            // its font does not depend on orientation.
            var textMmFont = CC.PageA4LGmm.IdentifierTextRectangle;

            // At 300 ppi the portrait symbol box (150, 5, 55, 10) mm becomes (1772, 59, 650, 118)
            // px.
            var pxPdf417 = Convert.ToRectangle(fillContext.Convert.MillimetersToPixels(pdf417Mm));
            var pxText = Convert.ToRectangle(fillContext.Convert.MillimetersToPixels(textMm));
            var textMmFontSizePx = Convert.ToRectangle(fillContext.Convert.MillimetersToPixels(textMmFont));

            var pdf417 = Pdf417.GeneratePageIdentifierPdf417(page);
            var text = Pdf417.GeneratePageIdentifierText(page, fillContext, textMmFontSizePx);

            // On landscape pages the target boxes are tall, so both generated images are rotated
            // 90° to match them.
            if (landscape)
            {
                var rotation = new AffineTransformBuilder();
                rotation.PrependRotationDegrees(90f);
                pdf417.Mutate(o => o.Transform(rotation));
                text.Mutate(o => o.Transform(rotation));
            }
            
            fillContext.Image.Mutate(o =>
            {
                // Nearest-neighbour scaling keeps module edges sharp and adds no intermediate
                // colours.
                o.Fill(CC.PageImage.BackColor, pxPdf417); // Закрашиваем, чтобы не было оранжевых ореолов.
                o.DrawImageFit(pdf417, pxPdf417, KnownResamplers.NearestNeighbor);
                o.DrawImageFit(text, pxText, KnownResamplers.NearestNeighbor);
            });
        }

        /// <summary>
        /// Draws registration crosses and the information symbols onto the data canvas, each symbol
        /// turned to its Direction.
        /// </summary>
        private static void PlaceInformationPdf417(this Page page, ImageGen imageGen)
        {
            // Initiate receives the whole ImageGen and runs before the Cross and Pdf417 lists are
            // read.
            imageGen.Data.Initiate(imageGen);

            // Line thickness is 0.5 mm converted with the horizontal factor, about 5.9 px at 300
            // ppi.
            var strikeLineThickness = imageGen.Data.Convert.MillimetersToPixels(new PointF(0.5f, 0.5f)).X;

            // Each cross is one horizontal and one vertical line through the rectangle's centre,
            // spanning its full width and height.
            foreach (var cross in imageGen.Data.Cross)
            {
                imageGen.Data.Image.Mutate(o =>
                {   
                    var point = Rectangle.Center(cross);
                    o.DrawLine(CC.PageImage.DrawColor, strikeLineThickness, new PointF(cross.Left, point.Y), new PointF(cross.Right, point.Y));
                    o.DrawLine(CC.PageImage.DrawColor, strikeLineThickness, new PointF(point.X, cross.Top), new PointF(point.X, cross.Bottom));
                });
            }
            
            var imagesPdf417 = Pdf417.GeneratePageInformationPdf417(page, imageGen);
            
            // Generated images and Data.Pdf417 placements are paired by index, and the number of
            // images sets the count.
            for (var i = 0; i < imagesPdf417.Count; i++)
            {
                var p = imageGen.Data.Pdf417[i];
                var img = imagesPdf417[i];

                // Rotations are in steps of 90°, so nearest neighbour moves modules without
                // blurring; any other direction keeps the image as generated.
                switch (p.Direction)
                {
                    case Direction.UpToDown:
                        img.Mutate(o => o.Rotate(90f, KnownResamplers.NearestNeighbor));
                        break;
                    case Direction.RightToLeft:
                        img.Mutate(o => o.Rotate(180f, KnownResamplers.NearestNeighbor));
                        break;
                    case Direction.DownToUp:
                        img.Mutate(o => o.Rotate(270f, KnownResamplers.NearestNeighbor));
                        break;
                }

                imageGen.Data.Image.Mutate(o =>
                {
                    var rect = p.Rectangle;
                    // The background fill first clears whatever lies under the placement box.
                    o.Fill(CC.PageImage.BackColor, rect); // Закрашиваем, чтобы не было оранжевых ореолов.
                    o.DrawImageFit(img, rect, KnownResamplers.NearestNeighbor);
                });
            }
        }
    }
}
