// Stand-in for SixLabors.ImageSharp.Drawing (the package is not served here): only what 002 uses.
using SixLabors.Fonts;

namespace SixLabors.ImageSharp.Drawing.Processing;

/// <summary>Text options for DrawText: the TextOptions of SixLabors.Fonts 1.0.1 as they are.</summary>
public class RichTextOptions : TextOptions
{
    public RichTextOptions(Font font) : base(font) { }

    public RichTextOptions(TextOptions options) : base(options) { }
}
