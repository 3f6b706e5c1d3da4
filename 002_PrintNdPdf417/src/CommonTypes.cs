/*
 * Shared enums and contracts: Alignment picks a horizontal anchor, Direction gives rotations in
 * degrees, IRunTimeError pairs a number with a message, and IProcessor takes a document XML path
 * and reports progress as strings.
 */
using System;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using PrintNdPdf417.Printable;
using PrintNdPdf417.Identification;
using System.Diagnostics.CodeAnalysis;

namespace PrintNdPdf417
{
    public enum Alignment
    {
        Left, Center, Right,
    }
    /// <summary>
    /// Members reference each other, so LeftToRight and Normal are both 0, RightToLeft and
    /// Upsidedown are both 180, and DownToUp is 270.
    /// </summary>
    public enum Direction
    {
        LeftToRight = Normal,
        Normal = 0,
        UpToDown = 90,
        RightToLeft = Upsidedown,
        Upsidedown = 180,
        DownToUp = 360 - 90,
    }
    public interface IRunTimeError
    {
        int Number { get; }
        string Message { get; }
    }
    public interface IProcessor
    {
        IProgress<string>? Progress { get; set; }
        void Prepare(string documentXmlFilePath);
        void GenerateImages();
    }
}
