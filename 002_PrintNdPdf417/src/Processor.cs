using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;
using PrintNdPdf417.Printable;
using PrintNdPdf417.Identification;
using PrintNdPdf417.Transformation;
using PrintNdPdf417.XmlTools;

namespace PrintNdPdf417;

/// <summary>
/// Owns the working folder, the per-run AES key and the page file naming; Prepare must succeed
/// before any page or image method, and Dispose deletes the folder when asked to.
/// </summary>
public class Processor : IDisposable
{
    // Объект Progress для сообщения о ходе выполнения.
    private IProgress<string> _progress = null;
    public IProgress<string> Progress { get => _progress; set => _progress = value; }

    // Путь к рабочему каталогу, в который сохраняются страницы документа.
    private string _workingDirectoryPath = null;

    // Префикс для именования файлов, в которые сохраняются страницы документа.
    private string _prefix = null;

    // Токен отмены обработки документа.
    private readonly CancellationTokenSource _cancellationTokenSource = new();

    // Если истина, то страницы сохраняются на диск в зашифрованном виде.
    private readonly bool _encrypt = true;

    // Если истина, то рабочий каталог удаляется.
    private bool _cleanWorkingDirectory = true;

    // Если истина, то пустые поля проставляются прочерком.
    private bool _strikethroughEmpties = true;

    // Алгоритм шифрования страниц на диске.
    private SymmetricAlgorithm _cryptoAlgorithm = null;

    // Объект для преобразования номера страницы в путь временного файла страницы XML.
    private IFilePathSequenceGenerator _xmlFilesPathsGenerator = null;

    // Объект для преобразования номера страницы в путь файла страницы изображения.
    private IFilePathSequenceGenerator _imgFilesPathsGenerator = null;

    // Свойство Document.
    public Document Document { get; private set; } = null;

    // Номера страниц, с которых начинает новый документ
    // (отсчет страниц идет от единицы)
    private List<uint> _firstPageIndex = null;

    // Истина, если подготовлены исходные данные для обработки.
    private bool _prepared = false;

    // Количество страниц в документе.
    private uint _pagesAmount = 0;


    /// <param name="workingDirectoryPath">Путь существующего рабочего каталога,
    /// в который задача будет сохранять временные файлы.</param>
    /// <param name="cleanWorkingDirectory">В деструкторе рабочий каталог удаляется.</param>
    /// <exception cref="ArgumentException">Не существует каталог <paramref name="workingDirectoryPath"/>.</exception>
    public Processor(string workingDirectoryPath, bool cleanWorkingDirectory)
    {
        if (!Directory.Exists(workingDirectoryPath))
            throw new ArgumentException(nameof(workingDirectoryPath));
        _workingDirectoryPath = workingDirectoryPath;
        _cleanWorkingDirectory = cleanWorkingDirectory;
    }


    /// <summary>Приводится в порядок рабочий каталог.</summary>
    public void Cleanup()
    {
        // Cancel first so a background GenerateImages loop stops at its next check before the
        // folder it reads from is deleted.
        _cancellationTokenSource.Cancel();

        if (_cleanWorkingDirectory && !string.IsNullOrEmpty(_workingDirectoryPath))
        {
            // Up to three delete attempts with waits of 2, 5 and 10 seconds, for files still held
            // open by a background save or a reader; a failed last attempt is swallowed and the
            // folder stays.
            for (int i = 0; Directory.Exists(_workingDirectoryPath) && i < 3; i++)
            {
                try { Directory.Delete(_workingDirectoryPath, true); }
                catch { Thread.Sleep(TimeSpan.FromSeconds((i + 1) * (i + 1) + 1.0)); continue; }
                break;
            }
        }
        _prepared = false;
        // After cleanup the instance cannot be prepared again in a useful way, because the folder
        // path is gone.
        _workingDirectoryPath = string.Empty;
        Document = null;
    }


    /// <summary>Прочитывает файл данных в формате XML,
    /// определяет его вид и вызывает обработку файла, в результате которой
    /// страницы сохраняются в файлы в рабочем каталоге. Этот метод обязательно
    /// должен быть вызван перед любым другим методом класса <see cref="Processor"/>.</summary>
    /// <param name="documentXmlFilePath">Путь существующего XML-файла с данными
    /// документа в формате платежного поручения, справки, реестра, ведомости и т.п.</param>
    /// <param name="title">Заголовок документа.</param>
    /// <exception cref="InvalidOperationException">Вызов метода не в начале.</exception>
    /// <exception cref="ArgumentException">Не существует файл XML <paramref name="documentXmlFilePath"/>.</exception>
    /// <exception cref="NotSupportedException">Файл данных имеет неожиданный формат.</exception>
    public void Prepare(string documentXmlFilePath, string title)
    {
        if (_prepared)
            throw new InvalidOperationException("Метод Prepare вызывается только один раз в начале работы.");

        NdType ndType = null;
        // The file is opened twice: once for identification, then afresh for the transform, since
        // the first reader has already been consumed.
        using (XmlReaderAndStreams xmlReading = new(documentXmlFilePath))
        {
            ndType = Classifier.Identify(xmlReading.XmlReader);
            if (ndType == null)
                throw new NotSupportedException("Не удалось идентифицировать файл данных.");
        }

        _progress?.Report("Извлечение данных из файла.");

        // The data file name without extension is the prefix for every page file, both the XML
        // sheets and the PNG images.
        _prefix = Path.GetFileNameWithoutExtension(documentXmlFilePath);

        PrepareXmlFilesPathsGenerator(_prefix);
        // The key must exist before the writer is built, because every sheet file is encrypted
        // with it as it is written.
        PrepareCryptoAlgorithm();

        using (XmlReaderAndStreams xmlReading = new(documentXmlFilePath))
        {
            // Мы не сохраняем в индексированные файлы документ целиком, а разделяем
            // на листы для печати. Класс PrintXmlWriter отсекает элементы уровня <DOCUMENT/>,
            // которые он получает от преобразования XSLT, и сохраняет в файл элементы
            // уровня <SHEET/>.
            using (PrintXmlWriter xmlWriter = new(_xmlFilesPathsGenerator, _cryptoAlgorithm?.CreateEncryptor()))
            {
                var xslParams = new System.Xml.Xsl.XsltArgumentList();
                xslParams.AddParam(Reading.Constants.DocumentTitleParameterName, Reading.Constants.PrintNdPdf417NamespaceUri, title);
                xslParams.AddParam(Reading.Constants.RecipientNameParameterName, Reading.Constants.PrintNdPdf417NamespaceUri, string.Empty);
                ndType.XslTransform.Transform(xmlReading.XmlReader, xslParams, xmlWriter);
                // The last written index becomes the page count; page files are numbered from 1,
                // and index 0 is read later as the file with the document-level settings.
                _pagesAmount = xmlWriter.LastWrittenPageIndex;
            }
        }

        // Определение параметров документа: страницы, на которых начинаются новые
        // информационные документы, а также некоторые другие из настроек
        ReadFirstPageIndex();

        Document = new(documentXmlFilePath,
                       title,
                       ndType.Knd,
                       ndType.Version,
                       _strikethroughEmpties,
                       _pagesAmount);

        // The image generator is created after the sheets are written, so its names are chosen
        // only once the XML page files already exist.
        PrepareImagesFilesPathsGenerator(_prefix);

        _prepared = true;

    }


    /// <summary>Создаёт изображения всех страниц и сохраняет их
    /// в рабочем каталоге как файлы графического формата PNG, если ещё
    /// ни разу этот метод не вызывался с таким же префиксом для имён файлов страниц.</summary>
    /// <param name="asynchronously">Если истина, то наложение штрихового кода,
    /// кодирование в PNG и запись файла по возможности производится в отдельном потоке.</param>
    /// <exception cref="InvalidOperationException">Метод <see cref="Prepare(string, string)"/> не был вызван.</exception>
    public void GenerateImages(bool asynchronously)
    {
        if (!_prepared)
            throw new InvalidOperationException("Перед вызовом метода GenerateImages нужно вызвать метод Prepare.");

        // When run in the background, the call returns at once and errors inside the task are not
        // seen by the caller; Cleanup stops the loop through the cancellation token.
        if (asynchronously)
            Task.Run(() => GenerateImages());
        else
            GenerateImages();

        // Подготовка Bitmap всех страниц
        void GenerateImages()
        {
            if (_cancellationTokenSource.IsCancellationRequested)
                return;

            // Page information is carried from page to page and recomputed only when the running
            // number passes the size of the current document, which is where the next document
            // begins.
            var pi = GetPagesInformation(1);

            XmlElementLocation location = new(new XmlDocumentLocation(), Reading.Constants.DocumentElementName);

            // Each page is read from its own encrypted file with a new decryptor, because a crypto
            // transform is consumed by one stream.
            for (uint pageIndex = 1; pageIndex <= _pagesAmount; pageIndex++)
            {
                if (_cancellationTokenSource.IsCancellationRequested)
                    return;

                _progress?.Report($"Страница {pageIndex} из {_pagesAmount}.");

                if (pi.PageNumber > pi.NumberOfPages)
                    pi = GetPagesInformation(pageIndex);

                using XmlReaderAndStreams xmlReading = new(_xmlFilesPathsGenerator.GetFilePath(pageIndex),
                                                           _cryptoAlgorithm?.CreateDecryptor());

                // Images that already exist are loaded rather than redrawn, so a second call with
                // the same prefix writes no new files.
                Reading.ProcessPrintDocumentXml(location, xmlReading.XmlReader, pi, (page) => GenerateImageThenSaveToFile(page, false, asynchronously));
                // The number is advanced here, not inside GetPagesInformation, so it counts pages
                // within the current document.
                pi.PageNumber++;
            }
        }
    }


    /// <summary>Возвращает путь к существующему файлу PNG в рабочем каталоге
    /// для страницы <paramref name="index"/>.</summary>
    /// <param name="index">Страница, начиная с 1.</param>
    /// <exception cref="InvalidOperationException">Метод <see cref="Prepare(string, string)"/> не был вызван.</exception>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> должен \in [1, <see cref="_pagesAmount"/>]</exception>
    public string ImagePath(uint index)
    {
        if (!_prepared)
            throw new InvalidOperationException("Перед вызовом метода ImagePath нужно вызвать метод Prepare.");

        // Pages are numbered from 1; index 0 is the settings file and is not a page.
        if (index < 1 || index > _pagesAmount)
            throw new ArgumentOutOfRangeException(nameof(index));

        return _imgFilesPathsGenerator.GetFilePath(index);
    }


    /// <summary>Создает по файлу XML временный файл/файлы изображения PNG для страницы <paramref name="index"/>,
    /// если ещё ни разу этот метод не вызывался для страницы <paramref name="index"/>,
    /// и возвращает путь к существующему файлу PNG в рабочем каталоге.</summary>
    /// <param name="index">Страница, начиная с 1.</param>
    /// <exception cref="InvalidOperationException">Метод <see cref="Prepare(string, string)"/> не был вызван.</exception>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> должен \in [1, <see cref="_pagesAmount"/>]</exception>
    public string SaveImage(uint index)
    {
        if (!_prepared)
            throw new InvalidOperationException("Перед вызовом метода SaveImage нужно вызвать метод Prepare.");

        if (index < 1 || index > _pagesAmount)
            throw new ArgumentOutOfRangeException(nameof(index));

        var pi = GetPagesInformation(index);

        XmlElementLocation location = new(new XmlDocumentLocation(), Reading.Constants.DocumentElementName);

        using XmlReaderAndStreams xmlReading = new(_xmlFilesPathsGenerator.GetFilePath(index),
                                                   _cryptoAlgorithm?.CreateDecryptor());

        // Страница генерируется внутри обработчика прочтенной страницы.
        Reading.ProcessPrintDocumentXml(location, xmlReading.XmlReader, pi, (page) => GenerateImageThenSaveToFile(page, false, false));

        // The returned path may name a file still being written only if an earlier asynchronous
        // save is in progress; this call itself saves synchronously.
        return _imgFilesPathsGenerator.GetFilePath(index);
    }


    // Подготовка списка страниц, с которых начинается новый документ
    private void ReadFirstPageIndex()
    {
        // Document start pages come from file 0 as a space-separated list, for example "1 4 9";
        // entries that are not numbers are skipped, and the list must be ascending for the binary
        // search.
        _firstPageIndex = new List<uint>();

        using XmlReaderAndStreams xmlReading = new(_xmlFilesPathsGenerator.GetFilePath(0),
                                                   _cryptoAlgorithm?.CreateDecryptor());

        XmlReader xmlReader = xmlReading.XmlReader;
        while (xmlReader.Read()) if (xmlReader.NodeType == XmlNodeType.Element)
            {
                 if (Reading.Constants.DocumentElementName.Equals(xmlReader.LocalName, StringComparison.InvariantCulture) &&
                     string.IsNullOrEmpty(xmlReader.NamespaceURI))
                 {
                     // Only the presence of the no-line attribute matters; its value is ignored.
                     _strikethroughEmpties = !xmlReader.MoveToAttribute("no-line");
                 }

                if (Reading.Constants.PrintNdPdf417NamespaceUri.Equals(xmlReader.NamespaceURI, StringComparison.InvariantCulture) &&
                    Reading.Constants.FirstPageIndexElement.Equals(xmlReader.LocalName, StringComparison.InvariantCulture))
                {
                    string[] pageIndexes = xmlReader.ReadElementContentAsString().Split(" ", StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                    foreach (string p in pageIndexes)
                        if (uint.TryParse(p, out uint u))
                            _firstPageIndex.Add(u);
                }
            }
    }


    // <summary>Возвращает количество страниц документа с номером <paramref name="pageIndex"/>.
    // Для первой страницы <c>pageIndex</c> = 1.</summary>
    private Reading.PageNumberInfo GetPagesInformation(uint pageIndex)
    {
        if (pageIndex < 1 || pageIndex > _pagesAmount)
            throw new ArgumentOutOfRangeException(nameof(pageIndex));

        // A negative result is the complement of the insertion point. With starts [1,4,9] and 10
        // pages, page 6 gives front 4 and next 9, so it is page 3 of 5.
        int index = _firstPageIndex.BinarySearch(pageIndex);

        uint front, next;
        if (index >= 0)
        {
            front = pageIndex;
            next = index + 1 < _firstPageIndex.Count
                 ? _firstPageIndex[index + 1]
                 : _pagesAmount + 1;
        }
        else
        {
            index = ~index;
            front = index > 0
                  ? _firstPageIndex[index - 1]
                  : 1;
            // After the last listed start, the document runs to the final page, so next is one
            // past the page count.
            next = index < _firstPageIndex.Count
                 ? _firstPageIndex[index]
                 : _pagesAmount + 1;
        }

        var doc = Document;
        uint amount = next - front;
        return new()
        {
            Document = new Document(
                doc.FilePath, doc.Title, doc.Knd, doc.Version, doc.StrikethroughEmpties, amount),
            PageNumber = pageIndex - front + 1,
            NumberOfPages = amount
        };
    }


    // Создаёт изображение страницы с заданным индексом
    // в соответствии с файлом XML страницы.
    /// <summary>Читает из временного файла XML страницу с индексом <paramref name="index"/>
    /// и создает её изображение.</summary>
    /// <param name="index">Индекс страницы, начиная с 1.</param>
    public Image GenerateImage(uint index)
    {
        if (!_prepared)
            throw new InvalidOperationException("Перед вызовом метода GenerateImage нужно вызвать метод Prepare.");

        if (index < 1 || index > _pagesAmount)
            throw new ArgumentOutOfRangeException(nameof(index));

        Image image = null;

        var pi = GetPagesInformation(index);

        XmlElementLocation location = new(new XmlDocumentLocation(), Reading.Constants.DocumentElementName);

        using XmlReaderAndStreams xmlReading = new(_xmlFilesPathsGenerator.GetFilePath(index),
                                                   _cryptoAlgorithm?.CreateDecryptor());

        // The image is returned to the caller while its save may still be running in the
        // background, so it must not be disposed until the save has finished.
        Reading.ProcessPrintDocumentXml(location, xmlReading.XmlReader, pi, (page) => image = GenerateImageThenSaveToFile(page, false, true));
        return image;
    }


    /// <summary>Изображение страницы <paramref name="page"/> сохраняется в файл
    /// в рабочем каталоге. Если файл изображения страницы уже существует
    /// и <paramref name="overwriteExistingFile"/> = <c>false</c>,
    /// то изображение загружается из него, а новый файл не создаётся.</summary>
    private Image GenerateImageThenSaveToFile(Page page, bool overwriteExistingFile, bool saveAsynchronously)
    {
        string imageFilePath = _imgFilesPathsGenerator.GetFilePath(page.Index);
        // An unreadable or partly written PNG counts as missing and is drawn again.
        if (!overwriteExistingFile)
        {
            Image image = ImageFromFile(imageFilePath);
            if (image is not null)
                return image;
        }

        Image img = Drawing.GenerateImage(page);
        if (saveAsynchronously)
            img.SaveAsync(imageFilePath, Drawing.Constants.PageImage.PagePngEncoder, _cancellationTokenSource.Token);
        else
            img.Save(imageFilePath, Drawing.Constants.PageImage.PagePngEncoder);
        return img;
    }

    private static Image ImageFromFile(string filePath)
    {
        if (!File.Exists(filePath))
            return null;

        try { return Image.Load(filePath); } catch { return null; }
    }


    /// <summary>Назначает свойству <see cref="_xmlFilesPathsGenerator"/> объект,
    /// формирующий имена исходных файлов страниц.</summary>
    /// <param name="prefix">Префикс в имени файла страницы XML. Например,
    /// для XML-файла, который содержит "袁宏道 - 满井游记.xml"
    /// префиксом для имён файлов предшественников становится "袁宏道 - 满井游记".
    /// Этот префикс добавляется к префиксу имён выходных файлов, чтобы входные и выходные
    /// файлы назывались одинаково. В случае конфликта с другими выходными файлами
    /// имя выходного файла изменится.</param>
    private void PrepareXmlFilesPathsGenerator(string prefix)
    {
        // With encryption the sheet files get the tmp extension, because their content is not
        // readable XML.
        string extension = _encrypt ? ".tmp" : ".xml";
        _xmlFilesPathsGenerator = new FilesPathsSequenceGenerator(_workingDirectoryPath, prefix, extension);
    }


    /// <summary>Назначает свойству <see cref="_imgFilesPathsGenerator"/> объект,
    /// формирующий имена файлов изображений страниц.</summary>
    /// <param name="prefix">Префикс в имени файла страницы изображения. Например,
    /// для XML-файла, который содержит "袁宏道 - 满井游记.xml"
    /// префиксом для имён файлов предшественников становится "袁宏道 - 满井游记".
    /// Этот префикс добавляется к префиксу имён выходных файлов, чтобы входные и выходные
    /// файлы назывались одинаково. В случае конфликта с другими выходными файлами
    /// имя выходного файла изменится.</param>
    private void PrepareImagesFilesPathsGenerator(string prefix)
    {
        const string extension = ".png";
        _imgFilesPathsGenerator = new FilesPathsSequenceGenerator(_workingDirectoryPath, prefix, extension);
    }


    /// <summary>Если <see cref="_encrypt"/> = <c>true</c> и <see cref="_cryptoAlgorithm"/>
    /// = <c>null</c>, создаёт экземпляр <see cref="_cryptoAlgorithm"/> и инициализирует
    /// его случайными ключом и вектором инициализации.</summary>
    private void PrepareCryptoAlgorithm()
    {
        // The key and IV are random for each instance and kept only in memory, so the page files
        // cannot be read after the instance is gone.
        if (!_encrypt)
            _cryptoAlgorithm = null;

        else if (_cryptoAlgorithm == null)
        {
            byte[] Key = new byte[16];
            byte[] IV = new byte[16];
            RandomNumberGenerator.Fill(Key);
            RandomNumberGenerator.Fill(IV);
            var aes = Aes.Create();
            aes.BlockSize = 128;
            aes.KeySize = 128;
            aes.Key = Key;
            aes.IV = IV;
            _cryptoAlgorithm = aes;
        }
    }


    public void Dispose() => Cleanup();

}
