using SixLabors.ImageSharp;

namespace PrintNdPdf417.Transformation;

/// <summary>Page blanks held in the resources under their 8-digit form codes.</summary>
internal static class PagesImages
{
    /// <summary>The blank of the form page <paramref name="code"/>, or null when there is none.</summary>
    public static Image? Get(string code)
        => Resources.ResourceManager.GetObject(code, Resources.Culture) is byte[] bytes ? Image.Load(bytes) : null;
}
