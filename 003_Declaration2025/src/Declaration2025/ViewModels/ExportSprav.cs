/*
 * Writes one XML certificate file per call for seven certificate kinds, chosen in MakeXML by
 * SpravXML.SelectedType. Each kind-specific method builds a unique file name with MakeFileName and
 * opens a windows-1251 XmlTextWriter at path plus that name. It then writes the Файл and Документ
 * envelope, the shared issuer (MakeNP) and signer (MakeDL) blocks, and its own body element.
 * Person data goes through MakeFL for the first four kinds and through MakeFL_DSG for the three
 * contribution kinds, which place INN and identity documents differently. Sums pass through
 * CTS_RK15 for a capped, dot-separated two-decimal form, and the returned name lets the caller
 * find the file.
 */
using Declaration2025.input_classes;
using Declaration2025.Utilities;
using System;
using System.Text;
using System.Xml;

namespace Declaration2025.ViewModels
{
    public static class ExportSprav
    {
        /// <summary>
        /// Форматирование суммы с ограничением максимального значения
        /// </summary>
        /// <param name="sum"></param>
        /// <returns></returns>
        private static string CTS_RK15(decimal sum)
        {
            // Values above the cap are clamped to it; negative values pass through unchanged.
            if (sum > 9999999999999.99m) sum = 9999999999999.99m;
            // F2 rounds to two decimals using the current culture's separator and no digit
            // grouping. Replacing a comma forces a dot, so 1234.5 gives 1234.50 and 12345678901234
            // gives 9999999999999.99.
            return sum.ToString("F2").Replace(",", ".");
        }

        /// <summary>
        /// Создание файла XML по типу справки из справочника
        /// </summary>
        /// <param name="sprav">Справка с зап. данными</param>
        /// <param name="path">Путь к папке записи</param>
        /// <returns>Название файла</returns>
        public static string MakeXML(SpravXML sprav, string path)
        {
            // Stays empty for a SelectedType outside 1 to 7, in which case no file is written and
            // the caller gets an empty string.
            string filename = string.Empty;
            switch (sprav.SelectedType)
            {
                case 1:
                    filename = MakeMed(sprav, path);
                    break;
                case 2:
                    filename = MakeEdu(sprav, path);
                    break;
                case 3:
                    filename = MakeIns(sprav, path);
                    break;
                case 4:
                    filename = MakeLFK(sprav, path);
                    break;
                case 5:
                    filename = MakeNPO_DSG(sprav, path);
                    break;
                case 6:
                    filename = MakeDS_DSG(sprav, path);
                    break;
                case 7:
                    filename = MakeDSZh_DSG(sprav, path);
                    break;
                default:
                    break;
            }
            return filename;
        }

        /// <summary>
        /// Создание названия файла
        /// </summary>
        /// <param name="sprav">Справка с зап. данными</param>
        /// <param name="prefix">префикс к файлу по типу справки</param>
        /// <returns></returns>
        private static string MakeFileName(SpravXML sprav, string prefix)
        {
            string name = string.Empty;
            // The name starts with the kind's prefix, then Soun twice, separated by underscores.
            name = prefix + sprav.Soun + "_" + sprav.Soun;
            // Organizations get INN and KPP joined with no separator, individuals INN alone. For
            // example, prefix P_, Soun 0001, INN 123 and KPP 456 give P_0001_0001_123456_ before
            // the stamp.
            if (sprav.IsUL)
            {
                name += "_" + sprav.INN + sprav.KPP + "_";
            }
            else
            {
                name += "_" + sprav.INN + "_";
            }
            // A fresh GUID per call makes every name distinct, even for identical data on the same
            // day.
            Guid ps_guid = Guid.NewGuid();
            // Appends the local date as eight digits (year, month, day), then the GUID in
            // hyphenated form.
            name = name + DateTime.Now.ToString("yyyyMMdd") + "_" + ps_guid.ToString("D");

            // Upper-casing turns the GUID's hex letters to capitals. The result is used both as
            // the file name and as the ИдФайл attribute.
            return name.ToUpper();
        }

        /// <summary>
        /// Сведения об НП
        /// </summary>
        /// <param name="sprav"></param>
        /// <param name="isUL"></param>
        /// <param name="wr"></param>
        private static void MakeNP(SpravXML sprav, bool isUL, XmlTextWriter wr)
        {
            wr.WriteStartElement("СвНП");
            // isUL picks either the organization block (name, INN and KPP as attributes) or the
            // individual block (INN plus a nested ФИО). The insurance and three contribution
            // writers pass true regardless of sprav.IsUL.
            if (isUL)
            {
                wr.WriteStartElement("НПЮЛ");
                wr.WriteAttributeString("НаимОрг", sprav.ULName.Trim());
                wr.WriteAttributeString("ИННЮЛ", sprav.INN);
                wr.WriteAttributeString("КПП", sprav.KPP);
                wr.WriteEndElement();
            }
            else
            {
                wr.WriteStartElement("НПИП");
                wr.WriteAttributeString("ИННФЛ", sprav.INN);
                wr.WriteStartElement("ФИО");
                wr.WriteAttributeString("Фамилия", sprav.IPSurName.Trim());
                wr.WriteAttributeString("Имя", sprav.IPName.Trim());
                // A blank patronymic is left out entirely rather than written empty.
                if (!string.IsNullOrWhiteSpace(sprav.IPPatronymic))
                {
                    wr.WriteAttributeString("Отчество", sprav.IPPatronymic.Trim());
                }
                wr.WriteEndElement();
                wr.WriteEndElement();
            }
            // Closes СвНП so the writer is back at Документ level for the signer block.
            wr.WriteEndElement();
        }

        /// <summary>
        /// Сведения о руководителе
        /// </summary>
        /// <param name="sprav"></param>
        /// <param name="wr"></param>
        private static void MakeDL(SpravXML sprav, XmlTextWriter wr)
        {
            // The signer block is written for every kind. Its surname and name are trimmed, so
            // they must not be null.
            wr.WriteStartElement("Подписант");
            wr.WriteStartElement("ФИО");
            wr.WriteAttributeString("Фамилия", sprav.DLSurName.Trim());
            wr.WriteAttributeString("Имя", sprav.DLName.Trim());
            if (!string.IsNullOrWhiteSpace(sprav.DLPatronymic))
            {
                wr.WriteAttributeString("Отчество", sprav.DLPatronymic.Trim());
            }
            wr.WriteEndElement();
            wr.WriteEndElement();
        }

        /// <summary>
        /// Данные по типу физика ФЛ
        /// </summary>
        /// <param name="fl"></param>
        /// <param name="wr"></param>
        private static void MakeFL(FL fl, XmlTextWriter wr)
        {
            // Writes attributes onto whatever element the caller has just opened, so it must run
            // before anything else is written inside it. ИНН and ДатаРожд come first because
            // attributes cannot follow the ФИО child.
            if (!string.IsNullOrWhiteSpace(fl.INN))
            {
                wr.WriteAttributeString("ИНН", fl.INN);
            }
            wr.WriteAttributeString("ДатаРожд", fl.DateOfBirthday.ToString("dd.MM.yyyy"));
            wr.WriteStartElement("ФИО");
            wr.WriteAttributeString("Фамилия", fl.SurName.Trim());
            wr.WriteAttributeString("Имя", fl.Name.Trim());
            if (!string.IsNullOrWhiteSpace(fl.Patronymic))
            {
                wr.WriteAttributeString("Отчество", fl.Patronymic.Trim());
            }
            wr.WriteEndElement();
            // The document block is written only when CodeDoc is non-blank, and then SerNumDoc is
            // trimmed too, so it must be set.
            if (!string.IsNullOrWhiteSpace(fl.CodeDoc))
            {
                wr.WriteStartElement("СведДок");
                wr.WriteAttributeString("КодВидДок", fl.CodeDoc.Trim());
                wr.WriteAttributeString("СерНомДок", fl.SerNumDoc.Trim());
                wr.WriteAttributeString("ДатаДок", fl.DateDoc.ToString("dd.MM.yyyy"));
                wr.WriteEndElement();
            }
        }

        private static void MakeFL_DSG(FL fl, XmlTextWriter wr)
        {
            // Same start-tag precondition as MakeFL, but here only the birth date is written as an
            // attribute.
            wr.WriteAttributeString("ДатаРожд", fl.DateOfBirthday.ToString("dd.MM.yyyy"));
            wr.WriteStartElement("ФИО");
            wr.WriteAttributeString("Фамилия", fl.SurName.Trim());
            wr.WriteAttributeString("Имя", fl.Name.Trim());
            if (!string.IsNullOrWhiteSpace(fl.Patronymic))
            {
                wr.WriteAttributeString("Отчество", fl.Patronymic.Trim());
            }
            wr.WriteEndElement();
            // Here INN becomes an ИННФЛ child element with text content. Without INN, the identity
            // document is written instead under УдЛичн with ДатаВыдач, so exactly one of the two
            // appears. CodeDoc is not checked first, so CodeDoc and SerNumDoc must both be set.
            if (!string.IsNullOrWhiteSpace(fl.INN))
            {
                wr.WriteStartElement("ИННФЛ");
                wr.WriteString(fl.INN);
                wr.WriteEndElement();
            }
            else
            {
                wr.WriteStartElement("УдЛичн");
                wr.WriteAttributeString("КодВидДок", fl.CodeDoc.Trim());
                wr.WriteAttributeString("СерНомДок", fl.SerNumDoc.Trim());
                wr.WriteAttributeString("ДатаВыдач", fl.DateDoc.ToString("dd.MM.yyyy"));
                wr.WriteEndElement();
            }
        }

        /// <summary>
        /// Создание XML Медицина
        /// </summary>
        /// <param name="sprav"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string MakeMed(SpravXML sprav, string path)
        {
            // The returned name is reused as ИдФайл and as the file name on disk.
            string file = MakeFileName(sprav, "UT_SPROPLMEDUSL_");

            // windows-1251 is not among the encodings built into .NET Core, so the code-pages
            // provider is registered before GetEncoding.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // path is concatenated directly, so it must end with a directory separator. An
            // existing file of the same name would be overwritten.
            XmlTextWriter wr = new XmlTextWriter(path + file + ".xml", Encoding.GetEncoding("windows-1251"));
            // No indentation or line breaks are added between elements.
            wr.Formatting = Formatting.None;

            wr.WriteStartDocument();
            wr.WriteStartElement("Файл");
            wr.WriteAttributeString("ИдФайл", file);
            wr.WriteAttributeString("ВерсПрог", "Decl_2.1.0013");
            wr.WriteAttributeString("ВерсФорм", "5.01");
            wr.WriteStartElement("Документ");
            wr.WriteAttributeString("КНД", "1151156");
            wr.WriteAttributeString("ДатаДок", sprav.DateSprav.ToString("dd.MM.yyyy"));
            wr.WriteAttributeString("ОтчГод", "2025");

            // The medical kind follows sprav.IsUL for the issuer block.
            MakeNP(sprav, sprav.IsUL, wr);
            MakeDL(sprav, wr);

            wr.WriteStartElement("СпрОплМедУсл");
            wr.WriteAttributeString("НомерСправ", sprav.Num.Trim());
            wr.WriteAttributeString("НомКорр", sprav.NumberCorr.ToString());
            // IsSelf becomes the flag 1 or 0, and the same value decides below whether a separate
            // Пациент block is written.
            string pr = sprav.IsSelf ? "1" : "0";
            wr.WriteAttributeString("ПрПациент", pr);
            // Each of the two sums is written only when positive, so a zero or negative sum leaves
            // its attribute out.
            if (sprav.Sum1 > 0)
            {
                wr.WriteAttributeString("СуммаКод1", CTS_RK15(sprav.Sum1));
            }
            if (sprav.Sum2 > 0)
            {
                wr.WriteAttributeString("СуммаКод2", CTS_RK15(sprav.Sum2));
            }
            wr.WriteStartElement("НППлатМедУсл");
            // NP supplies the attributes and children of the payer element just opened.
            MakeFL(sprav.NP, wr);
            wr.WriteEndElement();
            if (!sprav.IsSelf)
            {
                wr.WriteStartElement("Пациент");
                MakeFL(sprav.Client, wr);
                wr.WriteEndElement();
            }
            // These three calls close СпрОплМедУсл, Документ and Файл, in that order.
            wr.WriteEndElement();
            wr.WriteEndElement();
            wr.WriteEndElement();
            // Flush then Close pushes buffered output to disk and releases the file before its
            // name is returned.
            wr.Flush();
            wr.Close();

            // Returns the bare name, without the path or the .xml extension.
            return file;
        }

        /// <summary>
        /// Создание XML Образование
        /// </summary>
        /// <param name="sprav"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string MakeEdu(SpravXML sprav, string path)
        {
            string file = MakeFileName(sprav, "UT_SPROPLOBUCH_");

            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            XmlTextWriter wr = new XmlTextWriter(path + file + ".xml", Encoding.GetEncoding("windows-1251"));
            wr.Formatting = Formatting.None;

            wr.WriteStartDocument();
            wr.WriteStartElement("Файл");
            wr.WriteAttributeString("ИдФайл", file);
            wr.WriteAttributeString("ВерсПрог", "Decl_2.1.0013");
            wr.WriteAttributeString("ВерсФорм", "5.01");
            wr.WriteStartElement("Документ");
            wr.WriteAttributeString("КНД", "1151158");
            wr.WriteAttributeString("ДатаДок", sprav.DateSprav.ToString("dd.MM.yyyy"));
            wr.WriteAttributeString("ОтчГод", "2025");

            MakeNP(sprav, sprav.IsUL, wr);
            MakeDL(sprav, wr);

            wr.WriteStartElement("СпрОплОбрУсл");
            wr.WriteAttributeString("НомерСправ", sprav.Num.Trim());
            wr.WriteAttributeString("НомКорр", sprav.NumberCorr.ToString());
            // Two flags are written here: IsFullTime for ПрФормОбуч, and IsSelf for ПрОбуч. IsSelf
            // also decides whether an Обучаемый block follows.
            string pr = sprav.IsFullTime ? "1" : "0";
            wr.WriteAttributeString("ПрФормОбуч", pr);
            pr = sprav.IsSelf ? "1" : "0";
            wr.WriteAttributeString("ПрОбуч", pr);
            // Unlike the medical kind, the sum is written even when it is zero.
            wr.WriteAttributeString("СуммаРасх", CTS_RK15(sprav.Sum1));
            wr.WriteStartElement("НППлатОбрУсл");
            MakeFL(sprav.NP, wr);
            wr.WriteEndElement();
            if (!sprav.IsSelf)
            {
                wr.WriteStartElement("Обучаемый");
                MakeFL(sprav.Client, wr);
                wr.WriteEndElement();
            }
            wr.WriteEndElement();
            wr.WriteEndElement();
            wr.WriteEndElement();
            wr.Flush();
            wr.Close();

            return file;
        }

        /// <summary>
        /// Создание XML страхование
        /// </summary>
        /// <param name="sprav"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string MakeIns(SpravXML sprav, string path)
        {
            string file = MakeFileName(sprav, "UT_SPROPLSTRVZN_");

            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            XmlTextWriter wr = new XmlTextWriter(path + file + ".xml", Encoding.GetEncoding("windows-1251"));
            wr.Formatting = Formatting.None;

            wr.WriteStartDocument();
            wr.WriteStartElement("Файл");
            wr.WriteAttributeString("ИдФайл", file);
            wr.WriteAttributeString("ВерсПрог", "Decl_2.1.0013");
            wr.WriteAttributeString("ВерсФорм", "5.01");
            wr.WriteStartElement("Документ");
            wr.WriteAttributeString("КНД", "1151159");
            wr.WriteAttributeString("ДатаДок", sprav.DateSprav.ToString("dd.MM.yyyy"));
            wr.WriteAttributeString("ОтчГод", "2025");

            // Insurance always writes the organization issuer block, even though MakeFileName
            // still follows IsUL when building the name.
            MakeNP(sprav, true, wr);
            MakeDL(sprav, wr);
            
            wr.WriteStartElement("СпрОплСтрВзн");
            wr.WriteAttributeString("НомерСправ", sprav.Num.Trim());
            wr.WriteAttributeString("НомКорр", sprav.NumberCorr.ToString());
            string pr = sprav.IsSelf ? "1" : "0";
            wr.WriteAttributeString("ПрЗастрах", pr);
            // Contract type, date and number are written as given. AgrType uses its default
            // ToString form, and AgrName must be non-null because it is trimmed.
            wr.WriteAttributeString("ТипДоговор", sprav.AgrType.ToString());
            wr.WriteAttributeString("ДатаДоговор", sprav.AgrDate.ToString("dd.MM.yyyy"));
            wr.WriteAttributeString("НомерДоговор", sprav.AgrName.Trim());
            wr.WriteAttributeString("СуммаРасх", CTS_RK15(sprav.Sum1));
            wr.WriteStartElement("НППлатСтрахВзн");
            MakeFL(sprav.NP, wr);
            wr.WriteEndElement();
            if (!sprav.IsSelf)
            {
                wr.WriteStartElement("ЗастрЛицо");
                MakeFL(sprav.Client, wr);
                wr.WriteEndElement();
            }
            wr.WriteEndElement();
            wr.WriteEndElement();
            wr.WriteEndElement();
            wr.Flush();
            wr.Close();

            return file;
        }

        /// <summary>
        /// Создание XML ЛФК
        /// </summary>
        /// <param name="sprav"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string MakeLFK(SpravXML sprav, string path)
        {
            string file = MakeFileName(sprav, "UT_SPROPLFITNES_");

            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            XmlTextWriter wr = new XmlTextWriter(path + file + ".xml", Encoding.GetEncoding("windows-1251"));
            wr.Formatting = Formatting.None;

            wr.WriteStartDocument();
            wr.WriteStartElement("Файл");
            wr.WriteAttributeString("ИдФайл", file);
            wr.WriteAttributeString("ВерсПрог", "Decl_2.1.0013");
            wr.WriteAttributeString("ВерсФорм", "5.01");
            wr.WriteStartElement("Документ");
            wr.WriteAttributeString("КНД", "1151160");
            wr.WriteAttributeString("ДатаДок", sprav.DateSprav.ToString("dd.MM.yyyy"));
            wr.WriteAttributeString("ОтчГод", "2025");

            // Same shape as the medical kind, but with a single sum that is always written and
            // Клиент as the second person.
            MakeNP(sprav, sprav.IsUL, wr);
            MakeDL(sprav, wr);

            wr.WriteStartElement("СпрОплФизУсл");
            wr.WriteAttributeString("НомерСправ", sprav.Num.Trim());
            wr.WriteAttributeString("НомКорр", sprav.NumberCorr.ToString());
            string pr = sprav.IsSelf ? "1" : "0";
            wr.WriteAttributeString("ПрКлиент", pr);
            wr.WriteAttributeString("СуммаРасх", CTS_RK15(sprav.Sum1));
            wr.WriteStartElement("НППлатФизУсл");
            MakeFL(sprav.NP, wr);
            wr.WriteEndElement();
            if (!sprav.IsSelf)
            {
                wr.WriteStartElement("Клиент");
                MakeFL(sprav.Client, wr);
                wr.WriteEndElement();
            }
            wr.WriteEndElement();
            wr.WriteEndElement();
            wr.WriteEndElement();
            wr.Flush();
            wr.Close();

            return file;
        }

        /// <summary>
        /// Создание XML взносы НПО
        /// </summary>
        /// <param name="sprav"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string MakeNPO_DSG(SpravXML sprav, string path)
        {
            string file = MakeFileName(sprav, "UT_SPRUPLVZNSBER_");

            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            XmlTextWriter wr = new XmlTextWriter(path + file + ".xml", Encoding.GetEncoding("windows-1251"));
            wr.Formatting = Formatting.None;

            wr.WriteStartDocument();
            wr.WriteStartElement("Файл");
            wr.WriteAttributeString("ИдФайл", file);
            wr.WriteAttributeString("ВерсПрог", "Decl_2.1.0013");
            wr.WriteAttributeString("ВерсФорм", "5.01");
            wr.WriteStartElement("Документ");
            wr.WriteAttributeString("КНД", "1151166");
            wr.WriteAttributeString("ДатаДок", sprav.DateSprav.ToString("dd.MM.yyyy"));
            wr.WriteAttributeString("ОтчГод", "2025");

            // The contribution kinds always use the organization issuer block.
            MakeNP(sprav, true, wr);
            MakeDL(sprav, wr);

            wr.WriteStartElement("ДокВзнПенсОб");
            // The number goes into НомерДок rather than НомерСправ, here and in the other two
            // contribution kinds.
            wr.WriteAttributeString("НомерДок", sprav.Num.Trim());
            wr.WriteAttributeString("НомКорр", sprav.NumberCorr.ToString());
            string pr = sprav.IsSelf ? "1" : "0";
            wr.WriteAttributeString("ПрВыгодопр", pr);
            wr.WriteAttributeString("ДатаДоговор", sprav.AgrDate.ToString("dd.MM.yyyy"));
            wr.WriteAttributeString("НомерДоговор", sprav.AgrName.Trim());
            wr.WriteAttributeString("СуммаРасх", CTS_RK15(sprav.Sum1));
            wr.WriteStartElement("НППлатПенсВзн");
            FL fl = sprav.NP;
            // Uses MakeFL_DSG rather than MakeFL, so INN goes into a child element or is replaced
            // by the identity document.
            MakeFL_DSG(fl, wr);
            wr.WriteEndElement();
            if (!sprav.IsSelf)
            {
                wr.WriteStartElement("Выгодопр");
                fl = sprav.Client;
                MakeFL_DSG(fl, wr);
                wr.WriteEndElement();
            }
            wr.WriteEndElement();
            wr.WriteEndElement();
            wr.WriteEndElement();
            wr.Flush();
            wr.Close();

            return file;
        }

        /// <summary>
        /// Создание XML взносы ДС
        /// </summary>
        /// <param name="sprav"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string MakeDS_DSG(SpravXML sprav, string path)
        {
            // Identical in structure to MakeNPO_DSG; only the prefix, the КНД value and the
            // element names differ.
            string file = MakeFileName(sprav, "UT_SPRUPLVZNDOLG_");

            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            XmlTextWriter wr = new XmlTextWriter(path + file + ".xml", Encoding.GetEncoding("windows-1251"));
            wr.Formatting = Formatting.None;

            wr.WriteStartDocument();
            wr.WriteStartElement("Файл");
            wr.WriteAttributeString("ИдФайл", file);
            wr.WriteAttributeString("ВерсПрог", "Decl_2.1.0013");
            wr.WriteAttributeString("ВерсФорм", "5.01");
            wr.WriteStartElement("Документ");
            wr.WriteAttributeString("КНД", "1151167");
            wr.WriteAttributeString("ДатаДок", sprav.DateSprav.ToString("dd.MM.yyyy"));
            wr.WriteAttributeString("ОтчГод", "2025");

            MakeNP(sprav, true, wr);
            MakeDL(sprav, wr);

            wr.WriteStartElement("ДокВзнДолгСб");
            wr.WriteAttributeString("НомерДок", sprav.Num.Trim());
            wr.WriteAttributeString("НомКорр", sprav.NumberCorr.ToString());
            string pr = sprav.IsSelf ? "1" : "0";
            wr.WriteAttributeString("ПрВыгодопр", pr);
            wr.WriteAttributeString("ДатаДоговор", sprav.AgrDate.ToString("dd.MM.yyyy"));
            wr.WriteAttributeString("НомерДоговор", sprav.AgrName.Trim());
            wr.WriteAttributeString("СуммаРасх", CTS_RK15(sprav.Sum1));
            wr.WriteStartElement("НППлатСберВзн");
            FL fl = sprav.NP;
            MakeFL_DSG(fl, wr);
            wr.WriteEndElement();
            if (!sprav.IsSelf)
            {
                wr.WriteStartElement("Выгодопр");
                fl = sprav.Client;
                MakeFL_DSG(fl, wr);
                wr.WriteEndElement();
            }
            wr.WriteEndElement();
            wr.WriteEndElement();
            wr.WriteEndElement();
            wr.Flush();
            wr.Close();

            return file;
        }
        
        /// <summary>
        /// Создание XML взносы ДСЖ
        /// </summary>
        /// <param name="sprav"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string MakeDSZh_DSG(SpravXML sprav, string path)
        {
            string file = MakeFileName(sprav, "UT_SPRVZNSTRZHIZN_");

            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            XmlTextWriter wr = new XmlTextWriter(path + file + ".xml", Encoding.GetEncoding("windows-1251"));
            wr.Formatting = Formatting.None;

            wr.WriteStartDocument();
            wr.WriteStartElement("Файл");
            wr.WriteAttributeString("ИдФайл", file);
            wr.WriteAttributeString("ВерсПрог", "Decl_2.1.0013");
            wr.WriteAttributeString("ВерсФорм", "5.01");
            wr.WriteStartElement("Документ");
            wr.WriteAttributeString("КНД", "1151169");
            wr.WriteAttributeString("ДатаДок", sprav.DateSprav.ToString("dd.MM.yyyy"));
            wr.WriteAttributeString("ОтчГод", "2025");

            MakeNP(sprav, true, wr);
            MakeDL(sprav, wr);

            // The life-insurance kind writes no IsSelf flag; insured persons are listed after the
            // payer instead.
            wr.WriteStartElement("ДокВзнСтрЖизн");
            wr.WriteAttributeString("НомерДок", sprav.Num.Trim());
            wr.WriteAttributeString("НомКорр", sprav.NumberCorr.ToString());
            wr.WriteAttributeString("ДатаДоговор", sprav.AgrDate.ToString("dd.MM.yyyy"));
            wr.WriteAttributeString("НомерДоговор", sprav.AgrName.Trim());
            wr.WriteAttributeString("СуммаРасх", CTS_RK15(sprav.Sum1));
            wr.WriteStartElement("НППлатСтрВзн");
            FL fl = sprav.NP;
            MakeFL_DSG(fl, wr);
            wr.WriteEndElement();

            // One ИнфЗастрахВзнос is written per beneficiary, read from BeneObjectsList by index
            // below BeneObjectsQuantity, so the list must hold at least that many entries. With a
            // quantity of 0, only the payer is written.
            for (int j = 0; j < sprav.BeneObjectsQuantity; j++)
            {
                wr.WriteStartElement("ИнфЗастрахВзнос");
                wr.WriteStartElement("ДанЗастрЛицо");
                fl = sprav.BeneObjectsList[j].Beneficiary;
                MakeFL_DSG(fl, wr);
                wr.WriteEndElement();
                // Each beneficiary's payments follow its ДанЗастрЛицо block, one ИнфСтрВзн per
                // payment with its date and capped sum. For example, two beneficiaries with 3 and
                // 1 payments yield two wrappers holding 3 and 1 payment elements.
                for (int i = 0; i < sprav.BeneObjectsList[j].PaymentObjectsQuantity; i++)
                {
                    wr.WriteStartElement("ИнфСтрВзн");
                    wr.WriteAttributeString("Дата", sprav.BeneObjectsList[j].PaymentObjectsList[i].PaymentDate.ToString("dd.MM.yyyy"));
                    wr.WriteAttributeString("Сумма", CTS_RK15(sprav.BeneObjectsList[j].PaymentObjectsList[i].PaymentSum));
                    wr.WriteEndElement();
                }
                wr.WriteEndElement();
            }
            // These two calls close ДокВзнСтрЖизн and then Документ.
            wr.WriteEndElement();
            wr.WriteEndElement();
            wr.Flush();
            wr.Close();

            return file;
        }
    }
}
