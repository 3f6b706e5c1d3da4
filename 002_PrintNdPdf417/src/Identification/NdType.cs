using System.Xml.Xsl;

namespace PrintNdPdf417.Identification
{
    /// <summary>
    /// Создавать экземпляр класса, зная, что КНД и версия формата верные и совпадают с введёнными, иначе будут проблемы при сопоставлении с требованиями ИФНС, и этот же XSLT применится файлу с правильными КНД и версией.
    /// </summary>
    public class NdType
    {
        /// <summary>
        /// Stores the values as given with no validation, so the caller must pass a form code and
        /// version that match the template.
        /// </summary>
        public NdType(string knd, string version, XslCompiledTransform xslt)
        {
            Knd = knd;
            Version = version;
            XslTransform = xslt;
        }

        public string Knd { get; private set; }
        public string Version { get; private set; }
        public XslCompiledTransform XslTransform { get; private set; }
    }
}
