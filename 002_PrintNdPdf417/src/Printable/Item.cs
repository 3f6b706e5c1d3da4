/*
 * Base for form fields that are positioned in millimetres and drawn onto a page image. Subclasses
 * supply the printed text and the PDF417 text. GetGridSize works out how many character cells fit
 * on each line, and TextToPrintParts splits the printed text across those lines. DrawText clears
 * the field's box, then draws each part as one character per cell, as fitted text, or as a strike
 * line.
 */
using static PrintNdPdf417.Drawing;
using SixLabors.Fonts;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Drawing.Processing;
using SixLabors.ImageSharp.Processing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using static PrintNdPdf417.Drawing.Constants.mm;
using static System.Math;

namespace PrintNdPdf417.Printable
{
    abstract class Item
    {
        /// <summary>
        /// One line of the cell grid: its share of the text, the number of cells it offers, and its
        /// box in millimetres.
        /// </summary>
        public class GridLineProperties
        {
            public string Text = default!;
            public uint Length;
            public RectangleF RectangleF;
        }

        public Alignment Alignment { get; set; }
        public Direction Direction { get; set; }
        public bool FormPdf417 { get; set; }
        public float Height { get; set; }
        public float Left { get; set; }
        public bool Print { get; set; }
        public uint Regular { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        /// <summary>
        /// X comes from the alignment (left edge, right edge or midpoint), and Y is the top edge of
        /// the rectangle.
        /// </summary>
        public static Vector2 NewOrigin(RectangleF rectangle, Alignment alignment, Direction direction)
        {
            var x = alignment switch
            {
                Alignment.Right => rectangle.Right,
                Alignment.Left => rectangle.Left,
                _ => (rectangle.Left + rectangle.Right) / 2,
            };
            return new Vector2(x, rectangle.Top);
        }

        public void DrawText(ImageExt imageExt)
        {
            TextToPrint();
            // Boxes are computed in millimetres and converted to pixels with the image's converter
            // before drawing.
            var backRectangle = imageExt.Convert.MillimetersToPixels(ClearBox());
            var textRectangle = imageExt.Convert.MillimetersToPixels(PrintBox());
            var font = imageExt.Font;
            imageExt.Image.Mutate(o =>
            {
                // The whole field box is filled with the background colour first, so whatever lies
                // under the field is covered before any text is drawn.
                o.Fill(Constants.PageImage.BackColor, backRectangle);
                var options = new RichTextOptions(font)
                {
                    Dpi = imageExt.Dpi,
                    HorizontalAlignment = Drawing.Convert.ToHorizontalAlignment(Alignment),
                    VerticalAlignment = VerticalAlignment.Top,
                    WrappingLength = textRectangle.Width,
                    WordBreaking = WordBreaking.BreakAll,
                    LineSpacing = 1f,
                    LayoutMode = LayoutMode.HorizontalTopBottom,
                    TextJustification = TextJustification.None,
                    TextDirection = TextDirection.Auto,
                    TextAlignment = TextAlignment.Start,
                    ColorFontSupport = ColorFontSupport.None,
                    HintingMode = HintingMode.None,
                    Origin = NewOrigin(textRectangle, Alignment, Direction),
                };
                foreach (var gridLineProperties in TextToPrintParts())
                {
                    var rectangle = gridLineProperties.RectangleF;
                    var length = gridLineProperties.Text.Length;
                    // A part with no text, such as a grid line past the end of the text or an
                    // unchecked mark, gets a thin horizontal line through its middle.
                    if (length == 0)
                    {
                        var strikeLineRectangle = StrikeLine(rectangle);
                        strikeLineRectangle = imageExt.Convert.MillimetersToPixels(strikeLineRectangle);
                        o.Fill(Constants.PageImage.DrawColor, strikeLineRectangle);
                        continue;
                    }
                    // Text longer than the available cells is not spread over cells but fitted
                    // into the part's rectangle as a whole.
                    if (length > gridLineProperties.Length)
                    {
                        var rect = imageExt.Convert.MillimetersToPixels(rectangle);
                        options.WrappingLength = rect.Width;
                        Drawing.DrawTextFit(o, rect, options, gridLineProperties.Text, Constants.PageImage.DrawColor);
                        continue;
                    }
                    // The options object is shared by all parts, so this centring and the wrapping
                    // length set above carry into later parts.
                    options.HorizontalAlignment = HorizontalAlignment.Center;
                    var last = gridLineProperties.Length;
                    // The offset is in whole cells. With 5 cells and 2 characters, Right skips 3
                    // cells and Center skips 1, because (5 - 2) / 2 rounds down.
                    int offset = Alignment switch
                    {
                        Alignment.Left => 0,
                        Alignment.Right => (int)(last - length),
                        Alignment.Center => (int)(last - length) / 2,
                        _ => 0,
                    };
                    var size = Constants.mm.GridCellSize;
                    rectangle.X += offset * size.Width;
                    rectangle.Width = size.Width;
                    for (var i = 0; i < length; i++)
                    {
                        var symbol = gridLineProperties.Text[i].ToString();
                        var rect = imageExt.Convert.MillimetersToPixels(rectangle);
                        options.Origin = NewOrigin(rect, Alignment.Center, Direction);
                        o.DrawText(options, symbol, Constants.PageImage.DrawColor);
                        rectangle.X += size.Width;
                    }
                }
            });
        }

        /// <summary>
        /// If Regular is set, the field is one line of Regular cells. Otherwise width counts the
        /// cells that fit inside the side borders, and height counts lines of bordered cells. For
        /// example, Width 21, border 0.5 and cell width 5 give floor((21 - 1 + 0.001) / 5) = 4
        /// cells per line.
        /// </summary>
        public virtual List<uint> GetGridSize()
        {
            if (Regular > 0)
                return new List<uint> { Regular };
            var size = Constants.mm.GridCellSize;
            var borders = Constants.mm.GridBordersSize;
            var cell = new SizeF
            {
                Width = size.Width + (2 * borders.Width),
                Height = size.Height + (2 * borders.Height),
            };
            // The small tolerance stops an exact fit from losing a cell to float rounding.
            const float e = 0.001f;
            var width = (uint)Floor((Width - (2 * borders.Width) + e) / size.Width);
            var height = (uint)Floor((Height + e) / cell.Height);
            var result = new List<uint>((int)height);
            for (var i = 0; i < height; i++)
                result.Add(width);
            return result;
        }

        /// <summary>
        /// Gives one part per grid line, each taking the next chunk of the text, and lines past the
        /// end get empty text. With line lengths 4, 4, 4 and text ABCDEF, the parts are ABCD, EF
        /// and an empty string.
        /// </summary>
        public virtual List<GridLineProperties> TextToPrintParts()
        {
            var text = TextToPrint();
            var length = text.Length;
            var gridLengths = GetGridSize();
            var gridLength = (int)gridLengths.Sum(v => v);
            var gridLineQuantity = gridLengths.Count;
            // A single-line grid, or text too long for all the cells together, gives one part that
            // spans the whole print box with the total cell count.
            if (gridLineQuantity <= 1 || gridLength < length)
            {
                var property = new GridLineProperties
                {
                    Text = text,
                    Length = (uint)gridLength,
                    RectangleF = PrintBox(),
                };
                return new List<GridLineProperties> { property };
            }
            var size = Constants.mm.GridCellSize;
            var borders = Constants.mm.GridBordersSize;
            // Lines are spaced evenly over the field height, but each rectangle is only one cell
            // tall.
            var gridLineHeight = Height / gridLineQuantity;
            var rectangle = new RectangleF
            {
                X = Left + borders.Width,
                Y = Top + borders.Height,
                Width = Width - (2 * borders.Width),
                Height = size.Height,
            };
            var properties = new List<GridLineProperties>();
            var skip = 0;
            for (var i = 0; i < gridLineQuantity; i++)
            {
                var l = gridLengths[i];
                // Max keeps take at zero once skip has passed the text length, so Substring is
                // never called with a negative count.
                var take = Min((int)l, Max(0, length - skip));
                var t = take > 0 ? text.Substring(skip, take) : string.Empty;
                var property = new GridLineProperties
                {
                    Text = t,
                    Length = l,
                    RectangleF = rectangle,
                };
                properties.Add(property);
                skip += (int)l;
                rectangle.Y += gridLineHeight;
            }
            return properties;
        }

        public virtual RectangleF ClearBox() => new RectangleF(Left, Top, Width, Height);
        public virtual RectangleF PrintBox()
        {
            var borders = Constants.mm.GridBordersSize;
            return new RectangleF(Left + borders.Width, Top + borders.Height,
                Width - (2 * borders.Width), Height - (2 * borders.Height));
        }
        /// <summary>
        /// Returns a 0.3 mm band centred vertically in the given rectangle, or in the print box
        /// when none is given.
        /// </summary>
        public virtual RectangleF StrikeLine(RectangleF? rectangle = default)
        {
            var rect = rectangle ?? PrintBox();
            return new RectangleF(rect.Left, (rect.Top + rect.Bottom - 0.3f) / 2, rect.Width, 0.3f);
        }

        public abstract string TextToPrint();
        public abstract string TextToPdf417();
    }
}
