/*
 * Contracts that map an unsigned index to a file name or a file path.
 */
namespace PrintNdPdf417
{
    interface IFileNameSequenceGenerator
    {
        string GetFileName(uint index);
    }
    interface IFilePathSequenceGenerator
    {
        string GetFilePath(uint index);
    }
}
