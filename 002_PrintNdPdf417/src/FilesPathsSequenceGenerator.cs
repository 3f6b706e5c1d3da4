/*
 * Builds numbered file names and paths from a fixed directory, prefix and extension, checking all
 * three once in the constructor so the two getters need no validation.
 */
namespace PrintNdPdf417
{
    using System;
    using System.IO;

    internal class FilesPathsSequenceGenerator : IFilePathSequenceGenerator, IFileNameSequenceGenerator
    {
        public readonly string DirectoryPath;
        public readonly string FilesExtension;
        public readonly string FilesNamesPrefix;

        public FilesPathsSequenceGenerator(
            string directoryPath,
            string filesNamesPrefix,
            string filesExtension)
        {
            DirectoryPath =
                directoryPath ??
                throw new ArgumentNullException(
                    nameof(directoryPath));

            // The directory must exist when the generator is created; the getters do not check it
            // again later.
            if (!Directory.Exists(directoryPath))
                throw new ArgumentException(nameof(directoryPath),
                    new DirectoryNotFoundException(directoryPath));

            FilesNamesPrefix =
                filesNamesPrefix ??
                throw new ArgumentNullException(
                    nameof(filesNamesPrefix));

            try
            {
                // A prefix passes only if it has no directory part, e.g. "scan" passes but
                // "out/scan" yields "scan" and fails; any ArgumentException from the path call is
                // rewrapped below.
                if (!filesNamesPrefix.Equals(
                    Path.GetFileName(filesNamesPrefix),
                    StringComparison.InvariantCulture))
                    throw new ArgumentException();
            }
            catch (ArgumentException)
            {
                throw new ArgumentException(nameof(filesNamesPrefix),
                    new InvalidDataException(filesNamesPrefix));
            }

            FilesExtension =
                filesExtension ??
                throw new ArgumentNullException(
                    nameof(filesExtension));

            try
            {
                // The extension must be exactly its own extension, so ".pdf" passes while "pdf" or
                // "a.pdf" fail.
                if (!filesExtension.Equals(
                    Path.GetExtension(filesExtension),
                    StringComparison.InvariantCulture))
                    throw new ArgumentException();
            }
            catch (ArgumentException)
            {
                throw new ArgumentException(nameof(filesExtension),
                    new InvalidDataException(filesExtension));
            }
        }

        public string GetFileName(uint index)
        {
            // The index is written as eight zero-padded uppercase hex digits, so prefix "scan",
            // extension ".pdf" and index 26 give "scan.0000001A.pdf", and names sort in index
            // order.
            return
                FilesNamesPrefix +
                '.' +
                index.ToString("X8") +
                FilesExtension;
        }

        public string GetFilePath(uint index)
        {
            return Path.Combine(DirectoryPath, GetFileName(index));
        }
    }
}
