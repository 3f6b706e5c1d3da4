/*
 * Element and attribute names that Classifier matches against the input XML, case-sensitively and
 * culture-invariantly.
 */
namespace PrintNdPdf417.Identification
{
    static class Constants
    {
        public const string FileElementName = "Файл";
        public const string VersionAttributeName = "ВерсФорм";
        public const string DocumentElementName = "Документ";
        public const string KndAttributeName = "КНД";
    }
}
