/*
 * Contract that gives the number of pages in a sequence as an unsigned count.
 */
namespace PrintNdPdf417
{
    public interface IPageSequence
    {
        uint Length { get; }
    }
}
