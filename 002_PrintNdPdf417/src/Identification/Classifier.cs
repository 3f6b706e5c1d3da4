/*
 * Identifies a document type from its XML and loads the matching print template. Identify scans
 * the top levels of the document for a form version and a KND code. If both are well formed,
 * CreateNdType looks up an XSLT resource under two candidate names and compiles it. It then
 * rereads the same bytes so that ClarifyVersion can take the version declared inside the template.
 */
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
using System.Xml.Xsl;
using PrintNdPdf417.Transformation;
using System.Collections.Generic;
using System;

namespace PrintNdPdf417.Identification
{
    public static class Classifier
    {
        /// <summary>
        /// A KND must be exactly seven digits, and a version must be one digit, a dot and two
        /// digits.
        /// </summary>
        private static readonly Regex testKnd = new Regex(@"^[0-9]{7}$");
        private static readonly Regex testVersion = new Regex(@"^[0-9]\.[0-9]{2}$");
        public static NdType? Identify(XmlReader reader)
        {
            var version = default(string);
            var knd = default(string);

            bool IsIdentificationDone()
            {
                if (testKnd.IsMatch(knd ?? "")) 
                    return testVersion.IsMatch(version ?? "");
                return false;
            }

            var done = false;
            while (done == false && reader.Read())
            {
                // Only elements at depth 0 to 2 are examined. Reaching anything deeper ends the
                // scan, and the result is null unless identification has already succeeded.
                if (reader.Depth > 2)
                    break;

                if (reader.NodeType != XmlNodeType.Element)
                    continue;

                if (Identification.Constants.FileElementName.Equals(reader.Name, StringComparison.InvariantCulture))
                    version = reader.GetAttribute(Identification.Constants.VersionAttributeName);

                // The check runs only when the document element is met, so the version must
                // already have been read from an earlier file element. If the check fails, the
                // scan goes on to any later document element.
                if (Identification.Constants.DocumentElementName.Equals(reader.Name, StringComparison.InvariantCulture))
                {
                    knd = reader.GetAttribute(Identification.Constants.KndAttributeName);
                    done = IsIdentificationDone();
                }
            }

            return done ? CreateNdType(knd!, version!) : null;
        }

        private static NdType? CreateNdType(string knd, string version)
        {
            // Example: KND 1234567 and version 5.01 give 1234567_5.01 and then _1234567_5_01. The
            // first name found in the resources wins.
            IEnumerable<string> Names()
            {
                var v1 = version;
                var v2 = version.Replace(".", "_");
                yield return knd + "_" + v1;
                yield return "_" + knd + "_" + v2;
            }

            var resource = default(object);
            foreach (var fileName in Names())
            {
                resource = Resources.ResourceManager.GetObject(fileName);
                if (resource != null) break;
            }
            if (resource == null)
                throw new NotSupportedException($"В системе нет шаблона печати для документа с КНД {knd} и версией {version}.");

            var xslt = new XslCompiledTransform();
            try
            {
                using var memoryStream = new MemoryStream((byte[])resource);
                using (var reader = XmlReader.Create(memoryStream))
                    xslt.Load(reader);

                // Rewinding lets the same template bytes be read a second time after Load has
                // consumed them.
                memoryStream.Position = 0;
                using var xmlReader = XmlReader.Create(memoryStream);
                // The returned NdType carries this version from the template, not the one read
                // from the input.
                version = ClarifyVersion(xmlReader);
            }
            catch (SystemException e)
            {
                throw new InvalidDataException($"В системе повреждён шаблон печати документа с КНД {knd} и версией {version}.", e);
            }
            return new NdType(knd, version, xslt);
        }

        private static string ClarifyVersion(XmlReader reader)
        {
            while (reader.Read())
                if (reader.NodeType == XmlNodeType.Element && Reading.Constants.DocumentElementName.Equals(reader.Name, StringComparison.InvariantCulture))
                    return reader.GetAttribute("version")!;

            throw new InvalidDataException();
        }
    }
}
