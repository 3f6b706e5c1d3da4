/*
 * Writes one declaration as a windows-1251 XML file and returns the generated file identifier. It
 * combines the user's declaration data with precomputed summary sums. MakeXML_25_1 does everything
 * in one pass over a single XmlTextWriter, writing elements in a fixed order. Because the writer
 * is forward-only, each element's attributes must be written before any of its children are
 * opened. The private CTS_ helpers turn decimals into dot-separated strings, each clamping to its
 * own upper limit; CTS_R rounds tax amounts to whole units and CTS_Stand drops decimals as the
 * value grows. Most blocks are written only when a governing sum, list count or content flag says
 * they have data.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using InputClasses;
using LogicClasses;

namespace Declaration2025.ViewModels
{
    /// <summary>
    /// Holds no fields: the writer and every intermediate string live inside one MakeXML_25_1 call,
    /// so each call produces its own independent file and nothing carries over between calls.
    /// </summary>
    public static class ExportXML
    {
        /// <summary>
        /// Replaces each comma with a dot so a number formatted under a culture whose decimal
        /// separator is a comma still reads with a dot; for example "92,123456789" becomes
        /// "92.123456789". It is applied to exchange rates, which are formatted with the
        /// parameterless ToString rather than through a CTS_ helper. A string with no comma comes
        /// back unchanged.
        /// </summary>
        public static string SemToDot(string str1) => str1.Replace(",", ".");

        /// <summary>
        /// Pads a value below 10 with one leading zero so codes come out two characters wide: 7
        /// becomes "07", while 12 stays "12". It is used here for enum-based codes such as the
        /// activity type and the vehicle type.
        /// </summary>
        private static string MonthToString(int month) => month < 10 ? "0" + month : month.ToString();

        /// <summary>
        /// Clamps the sum to 9999999999.99, that is at most ten integer digits, and prints it with
        /// exactly two decimals and a dot. Example: 12345.6 gives "12345.60" and 20000000000 gives
        /// "9999999999.99". Only the upper limit is applied, so a negative sum keeps its minus
        /// sign. Used for the business totals, the ПрофНалВыч amounts and the larger exempt-income
        /// figures.
        /// </summary>
        private static string CTS_RK12(decimal sum)
        {
            // The cap is applied before formatting, so an oversized value is written as the
            // largest allowed amount instead of with extra digits.
            var sm = sum; if (sm > 9999999999.99M) sm = 9999999999.99M;
            // F2 rounds to two fractional digits using the current culture's decimal separator and
            // adds no group separators. The only comma it can produce is therefore the decimal
            // one, which Replace turns into a dot: "1234,50" becomes "1234.50". Every CTS_RK
            // variant below ends with this same step.
            return sm.ToString("F2").Replace(",", ".");
        }
        /// <summary>
        /// Same formatting with an upper limit of 99999999.99 (eight integer digits); used for the
        /// construction deduction summary and per-object amounts, so 150000000 is written as
        /// "99999999.99".
        /// </summary>
        private static string CTS_RK10(decimal sum)
        {
            var sm = sum; if (sm > 99999999.99M) sm = 99999999.99M;
            return sm.ToString("F2").Replace(",", ".");
        }
        /// <summary>
        /// Upper limit 9999999.99 (seven integer digits); used for the first exempt-income amount
        /// and for two of the property sale deductions. Example: 12000000 gives "9999999.99".
        /// </summary>
        private static string CTS_RK9(decimal sum)
        {
            var sm = sum; if (sm > 9999999.99M) sm = 9999999.99M;
            return sm.ToString("F2").Replace(",", ".");
        }
        /// <summary>
        /// Upper limit 999999.99 (six integer digits); used for the sale deductions in
        /// ВычПродНедвИн and ВычПродИмущИн, so 1000000 becomes "999999.99".
        /// </summary>
        private static string CTS_RK8(decimal sum)
        {
            var sm = sum; if (sm > 999999.99M) sm = 999999.99M;
            return sm.ToString("F2").Replace(",", ".");
        }
        /// <summary>
        /// Upper limit 99999.99 (five integer digits); used only for the ДопСВПенс amount.
        /// </summary>
        private static string CTS_RK7(decimal sum)
        {
            var sm = sum; if (sm > 99999.99M) sm = 99999.99M;
            return sm.ToString("F2").Replace(",", ".");
        }
        /// <summary>
        /// Upper limit 9999.99 (four integer digits); used for most of the exempt-income items. A
        /// 15000 value is written as "9999.99", while 4000 gives "4000.00".
        /// </summary>
        private static string CTS_RK6(decimal sum)
        {
            var sm = sum; if (sm > 9999.99M) sm = 9999.99M;
            return sm.ToString("F2").Replace(",", ".");
        }
        /// <summary>
        /// Upper limit 9999999999999.99 (thirteen integer digits), the widest of the family. Used
        /// for the ДоходИстРФ income and for the sale amounts in the ДохПродОНИ records.
        /// </summary>
        private static string CTS_RK15(decimal sum)
        {
            var sm = sum; if (sm > 9999999999999.99M) sm = 9999999999999.99M;
            return sm.ToString("F2").Replace(",", ".");
        }
        /// <summary>
        /// Upper limit 999999999999.99 (twelve integer digits). This is the general-purpose
        /// formatter, used for group amounts, the bank refund sum, foreign income, most deductions
        /// and securities operations.
        /// </summary>
        private static string CTS_RK(decimal sum)
        {
            var sm = sum; if (sm > 999999999999.99M) sm = 999999999999.99M;
            return sm.ToString("F2").Replace(",", ".");
        }
        /// <summary>
        /// Keeps the printed number short by dropping decimals as the integer part grows. Below
        /// 1000000 it prints two decimals, from 1000000 one decimal, from 10000000 none, and
        /// anything above 99999999 is capped at 99999999. Examples: 1400 gives "1400.00",
        /// 1234567.84 gives "1234567.8", 12345678.4 gives "12345678". Used for the standard
        /// deduction amounts.
        /// </summary>
        private static string CTS_Stand(decimal sum)
        {
            var sm = sum;
            // Above the cap the value is replaced and printed as a whole number at once. F0 output
            // contains no decimal separator, so no Replace is needed on this path or the next one.
            if (sm > 99999999)
            {
                sm = 99999999;
                return sm.ToString("F0");
            }
            // Values from 10000000 up to the cap lose their fractional part entirely.
            if (sm >= 10000000)
                return sm.ToString("F0");
            // One fractional digit for values from 1000000 upward; F1 can produce a comma under
            // some cultures, hence the Replace.
            if (sm >= 1000000)
                return sm.ToString("F1").Replace(",", ".");
            // Values under 1000000, including zero and negatives, keep two decimals, so 0 gives
            // "0.00".
            return sm.ToString("F2").Replace(",", ".");
        }
        /// <summary>
        /// Rounds to whole units, caps at 999999999999 (twelve digits) and prints with no decimals.
        /// Used for tax amounts and payable or refundable figures, while income and deduction sums
        /// keep two decimals through the CTS_RK family. There is no lower bound, so negatives print
        /// with a minus sign.
        /// </summary>
        private static string CTS_R(decimal sum)
        {
            // AwayFromZero sends halves outward: 10.5 gives 11, 10.4 gives 10 and -10.5 gives -11.
            // The default banker's rounding would instead turn 10.5 into 10.
            decimal ct = Math.Round(sum, 0, MidpointRounding.AwayFromZero);
            // Rounding happens first, so 999999999999.6 rounds to 1000000000000 and is then
            // brought back down by this cap.
            if (ct > 999999999999M) ct = 999999999999M;
            return ct.ToString("F0");
        }
        /// <summary>
        /// Writes the value upper-cased and trimmed of surrounding whitespace; a null value throws
        /// before anything is written.
        /// </summary>
        private static void PutAttrAsAttr(XmlTextWriter xml, string att, string value)
        {
            xml.WriteAttributeString(att, value.ToUpper().Trim());
        }
        /// <summary>
        /// Upper-cases, trims, then cuts the result to at most len characters. With len 255, a
        /// 300-character name keeps its first 255 characters and a 40-character name is written
        /// whole.
        /// </summary>
        private static void PutAttrAsAttr(XmlTextWriter xml, string att, string value, int len)
        {
            string st1 = value.ToUpper().Trim();
            // Math.Min keeps Substring from throwing when the trimmed text is shorter than len.
            int ln = Math.Min(len, st1.Length);
            xml.WriteAttributeString(att, st1.Substring(0, ln));
        }

        /// <summary>
        /// Writes the complete declaration file into the folder given by path and returns its
        /// identifier. decl supplies personal data, the signer, content flags and the business and
        /// construction lists; sv supplies every computed total. path is joined to the file name by
        /// plain concatenation, so it must already end with a directory separator. Sections go out
        /// in a fixed order: header and taxpayer, signer, section 1 payable sums, bank account,
        /// income groups, then the appendix blocks.
        /// </summary>
        public static string MakeXML_25_1(DeclarationClass decl, SvodSum sv, string path)
        {
            // The identifier has the shape
            // NO_NDFL3_<inspection>_<inspection>_<INN>_<yyyyMMdd>_<GUID>, with the inspection
            // number appearing twice. Example: inspection "7700" and INN "123456789012" start it
            // as "NO_NDFL3_7700_7700_123456789012_".
            string s1 = "NO_NDFL3_" + decl.InspectionNumber + "_" + decl.InspectionNumber;
            // Without an INN, a run of twelve zeros takes its place, so the identifier keeps the
            // same number of underscore-separated parts either way.
            if (string.IsNullOrWhiteSpace(decl.PersonInfo.INN))
                s1 += "_000000000000_";
            else
                s1 += "_" + decl.PersonInfo.INN + "_";

            // A fresh GUID per call gives each export a distinct name, even for the same person on
            // the same day.
            Guid guid = Guid.NewGuid();
            // The date uses the local clock, and "D" formats the GUID as 32 hex digits in
            // hyphen-separated groups.
            s1 += DateTime.Now.ToString("yyyyMMdd") + "_" + guid.ToString("D");
            // Upper-casing turns the GUID's hex letters, and any letters in the inspection number
            // or INN, into capitals. From here s1 is reused unchanged as the file name, the ИдФайл
            // attribute and the return value, so all three match.
            s1 = s1.ToUpper();

            // возможно, потребуется регистрация кодировки, если в .Net Core
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            // On .NET Core the windows-1251 code page exists only after the
            // CodePagesEncodingProvider registration just above; without it GetEncoding throws.
            // The writer creates the file at path + s1 + ".xml", replacing any file of that name,
            // and encodes the Cyrillic element and attribute names in that code page.
            // WriteStartDocument then puts the matching encoding into the XML declaration.
            XmlTextWriter xml = new XmlTextWriter(path + s1 + ".xml", Encoding.GetEncoding("windows-1251"));
            // No indentation or line breaks are added, so the whole document is written as one
            // line.
            xml.Formatting = Formatting.None;

            // объявление начала файла
            xml.WriteStartDocument();

            // Root element. Its attributes must all be written before Документ is opened, because
            // the forward-only writer cannot go back to an element once a child has started.
            xml.WriteStartElement("Файл");
            // Repeats the identifier without the .xml extension.
            xml.WriteAttributeString("ИдФайл", s1);
            // The program and format versions are fixed literals written into every file.
            xml.WriteAttributeString("ВерсПрог", "Decl2025_2.1.0013");
            xml.WriteAttributeString("ВерсФорм", "5.21");

            xml.WriteStartElement("Документ");
            xml.WriteAttributeString("КНД", "1151020");
            // The document date comes from the same local clock as the identifier's date, but in
            // dd.MM.yyyy form.
            xml.WriteAttributeString("ДатаДок", DateTime.Now.ToString("dd.MM.yyyy"));
            // Period and reporting year are chosen as a pair. The NextYear declaration type gets
            // "86" with 2026, and every other type, including NeRez, gets "34" with 2025.
            if (decl.DeclType != TypeDeclEnum.NextYear)
            {
                xml.WriteAttributeString("Период", "34");
                xml.WriteAttributeString("ОтчетГод", "2025");
            }
            else
            {
                xml.WriteAttributeString("Период", "86");
                xml.WriteAttributeString("ОтчетГод", "2026");
            }
            // КодНО carries the same inspection number that appears twice in the identifier.
            xml.WriteAttributeString("КодНО", decl.InspectionNumber);
            // The correction number is the plain integer text of NumberDeclVersion: 0 gives "0"
            // and 2 gives "2".
            xml.WriteAttributeString("НомКорр", decl.NumberDeclVersion.ToString());

            // СвНП wraps НПФЛ3. Both stay open through the name and identification blocks and are
            // closed together further down.
            xml.WriteStartElement("СвНП");
            xml.WriteStartElement("НПФЛ3");

            // The enum's numeric value is written, so reordering or renumbering PersonKind members
            // changes the output code.
            xml.WriteAttributeString("ДокПредст", ((int)decl.PersonKind).ToString());
            // Only the NeRez declaration type writes Статус "2"; Simple, NextYear and any other
            // type write "1".
            if (decl.DeclType == TypeDeclEnum.NeRez)
                xml.WriteAttributeString("Статус", "2");
            else
                xml.WriteAttributeString("Статус", "1");
            // The phone is optional. It is written upper-cased, without trimming, and only when it
            // has non-whitespace characters.
            if (!string.IsNullOrWhiteSpace(decl.PersonInfo.Phone))
                xml.WriteAttributeString("Тлф", decl.PersonInfo.Phone.ToUpper());

            // Surname and first name are required, since ToUpper on a null value throws. The
            // patronymic is written only when it has non-whitespace text, so a person without one
            // gets no Отчество attribute.
            xml.WriteStartElement("ФИОФЛ");
            xml.WriteAttributeString("Фамилия", decl.PersonInfo.SurName.ToUpper().Trim());
            xml.WriteAttributeString("Имя", decl.PersonInfo.Name.ToUpper().Trim());
            if (!string.IsNullOrWhiteSpace(decl.PersonInfo.Patronymic))
                xml.WriteAttributeString("Отчество", decl.PersonInfo.Patronymic.ToUpper().Trim());
            // Closes ФИОФЛ before the identification element, so that element follows the name as
            // a sibling inside НПФЛ3.
            xml.WriteEndElement();

            // индивидуальный номер налогоплательщика
            if (!string.IsNullOrWhiteSpace(decl.PersonInfo.INN))
            {
                // Exactly one identification form is written, in order of precedence: the INN if
                // present, otherwise the ERN, otherwise the birth date plus an identity document.
                xml.WriteElementString("ИННФЛ", decl.PersonInfo.INN);
            }
            else if (!string.IsNullOrWhiteSpace(decl.PersonInfo.ERN))
            {
                // Hyphens are removed from the ERN, so "12-34-56" is written as "123456".
                xml.WriteElementString("ИдЕРН", decl.PersonInfo.ERN.Replace("-", ""));
            }
            else
            {
                // Fallback when both INN and ERN are blank: СведФЛ holds the birth date and
                // country code, with УдЛичн nested inside for the identity document.
                xml.WriteStartElement("СведФЛ");
                xml.WriteAttributeString("ДатаРожд", decl.PersonInfo.BirthDate.ToString("dd.MM.yyyy"));
                // A blank country code defaults to "643"; any other value is written as entered.
                string str1 = string.IsNullOrWhiteSpace(decl.PersonInfo.CountryCodId) ? "643" : decl.PersonInfo.CountryCodId;
                xml.WriteAttributeString("ОКСМ", str1);
                xml.WriteStartElement("УдЛичн");
                // Only the first two characters of DocType are written, and only when it has at
                // least two. A one-character or empty value writes no КодВидДок, and a null
                // DocType throws. Example: "21 text" gives "21".
                if (decl.PersonInfo.DocType.Length > 1)
                    xml.WriteAttributeString("КодВидДок", decl.PersonInfo.DocType.Substring(0, 2));
                // The series and number are required here. They are upper-cased and trimmed but
                // otherwise written as entered.
                xml.WriteAttributeString("СерНомДок", decl.PersonInfo.SerialNum.ToUpper().Trim());
                // Closes УдЛичн, and the next call closes СведФЛ, in nesting order.
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            // Closes НПФЛ3 and then СвНП, ending the taxpayer part after whichever identification
            // branch ran.
            xml.WriteEndElement();
            xml.WriteEndElement();

            // сведения о представителе
            xml.WriteStartElement("Подписант");
            // ПрПодп is "1" only for the Personal granting type; every other granting type writes
            // "2".
            string str2 = decl.DeclGrantingType == DeclGrantingTypeEnum.Personal ? "1" : "2";
            xml.WriteAttributeString("ПрПодп", str2);
            // Representative details are written only in the "2" case. Surname, name and document
            // name must then be non-null, while the patronymic is optional, as it is for the
            // taxpayer.
            if (str2 == "2")
            {
                xml.WriteStartElement("ФИО");
                xml.WriteAttributeString("Фамилия", decl.RepresentativeSurName.ToUpper().Trim());
                xml.WriteAttributeString("Имя", decl.RepresentativeName.ToUpper().Trim());
                if (!string.IsNullOrWhiteSpace(decl.RepresentativePatronymic))
                    xml.WriteAttributeString("Отчество", decl.RepresentativePatronymic.ToUpper().Trim());
                xml.WriteEndElement();

                // The representative's document is written as a single upper-cased, trimmed name
                // inside its own element.
                xml.WriteStartElement("СвПред");
                xml.WriteAttributeString("НаимДок", decl.RepresentativeDoc.ToUpper().Trim());
                xml.WriteEndElement();
            }
            // Closes Подписант. НДФЛ3, opened next, stays open through all the remaining sections.
            xml.WriteEndElement();

            // начало раздела 1
            xml.WriteStartElement("НДФЛ3");
            // СумНалПу collects one СумНалПуИскл227 per ListP1 entry, in list order, plus the
            // business blocks below. With an empty list and no business it is still written, just
            // empty.
            xml.WriteStartElement("СумНалПу");
            for (int i = 0; i < sv.svodSumR1.ListP1.Count; i++)
            {
                xml.WriteStartElement("СумНалПуИскл227");
                // KBK and OKTMO are copied verbatim from the summary; only the two money amounts
                // are formatted.
                xml.WriteAttributeString("КБК", sv.svodSumR1.ListP1[i].KBK);
                xml.WriteAttributeString("ОКТМО", sv.svodSumR1.ListP1[i].OKTMO);
                // Both amounts are rounded to whole units by CTS_R, so 1234.5 is written as
                // "1235".
                xml.WriteAttributeString("ПодлУпл", CTS_R(sv.svodSumR1.ListP1[i].Uplata));
                xml.WriteAttributeString("ПодлВозв", CTS_R(sv.svodSumR1.ListP1[i].Vozvrat));
                xml.WriteEndElement();
            }
            // предприниматели
            if (decl.Business.BusinessQuantity > 0)
            {
                // The first СумНалПу227 uses the base KBK. Each rate-specific KBK below gets its
                // own sibling element built the same way, and all of them share the base OKTMO
                // codes.
                xml.WriteStartElement("СумНалПу227");
                xml.WriteAttributeString("КБК", sv.svodSumR1_P2.KBK);

                // первый квартал
                if (sv.svodSumR1_P2.A80 > 0)
                {
                    // The first-quarter amount appears only when it is positive. Its OKTMO is
                    // written only alongside it, and only when that code is non-empty; with A80 at
                    // zero neither is written.
                    xml.WriteAttributeString("АвПУКв", CTS_R(sv.svodSumR1_P2.A80));
                    if (sv.svodSumR1_P2.OKTMO_70 != string.Empty)
                        xml.WriteAttributeString("ОКТМО_Кв", sv.svodSumR1_P2.OKTMO_70);
                }
                // полугодие
                if (sv.svodSumR1_P2.OKTMO_90 != string.Empty)
                {
                    // For the half year, an OKTMO and an amount are written together, and only
                    // when OKTMO_90 is non-empty and either A100 or V110 is positive. A positive
                    // A100 wins; otherwise V110 is written as a negative number, so A100 = 0 and
                    // V110 = 1500.4 gives "-1500".
                    if (sv.svodSumR1_P2.A100 > 0 || sv.svodSumR1_P2.V110 > 0)
                    {
                        xml.WriteAttributeString("ОКТМО_Пг", sv.svodSumR1_P2.OKTMO_90);
                        if (sv.svodSumR1_P2.A100 > 0)
                            xml.WriteAttributeString("АвПУУменПг", CTS_R(sv.svodSumR1_P2.A100));
                        else
                            xml.WriteAttributeString("АвПУУменПг", "-" + CTS_R(sv.svodSumR1_P2.V110));
                    }
                }
                // 9 месяцев
                if (sv.svodSumR1_P2.OKTMO_120 != string.Empty)
                {
                    // The nine-month pair follows the same rule, using OKTMO_120, A130 and V140.
                    if (sv.svodSumR1_P2.A130 > 0 || sv.svodSumR1_P2.V140 > 0)
                    {
                        xml.WriteAttributeString("ОКТМО_9м", sv.svodSumR1_P2.OKTMO_120);
                        if (sv.svodSumR1_P2.A130 > 0)
                            xml.WriteAttributeString("АвПУУмен9м", CTS_R(sv.svodSumR1_P2.A130));
                        else
                            xml.WriteAttributeString("АвПУУмен9м", "-" + CTS_R(sv.svodSumR1_P2.V140));
                    }
                }
                // декабрь
                xml.WriteAttributeString("ОКТМО_Пер", sv.svodSumR1_P2.OKTMO_150);
                // The December values are written unconditionally, OKTMO included. The amount is
                // A160 when positive; otherwise it is V170 with a minus sign placed before its
                // rounded text.
                if (sv.svodSumR1_P2.A160 > 0)
                    xml.WriteAttributeString("НалПУУменПер", CTS_R(sv.svodSumR1_P2.A160));
                else
                    xml.WriteAttributeString("НалПУУменПер", "-" + CTS_R(sv.svodSumR1_P2.V170));
                // Closes the base-rate СумНалПу227.
                xml.WriteEndElement();

                // дополнительный КБК по ставке 15%
                if (sv.svodSumR1_P2.Has_15)
                {
                    // Rate-specific copy of the block above, driven by Has_15. KBK_15 and the _15
                    // amounts replace the base ones, while the OKTMO fields and the
                    // positive/negative rules stay the same.
                    xml.WriteStartElement("СумНалПу227");
                    xml.WriteAttributeString("КБК", sv.svodSumR1_P2.KBK_15);

                    // первый квартал
                    if (sv.svodSumR1_P2.A80_15 > 0)
                    {
                        xml.WriteAttributeString("АвПУКв", CTS_R(sv.svodSumR1_P2.A80_15));
                        if (sv.svodSumR1_P2.OKTMO_70 != string.Empty)
                            xml.WriteAttributeString("ОКТМО_Кв", sv.svodSumR1_P2.OKTMO_70);
                    }
                    // полугодие
                    if (sv.svodSumR1_P2.OKTMO_90 != string.Empty)
                    {
                        if (sv.svodSumR1_P2.A100_15 > 0 || sv.svodSumR1_P2.V110_15 > 0)
                        {
                            xml.WriteAttributeString("ОКТМО_Пг", sv.svodSumR1_P2.OKTMO_90);
                            if (sv.svodSumR1_P2.A100_15 > 0)
                                xml.WriteAttributeString("АвПУУменПг", CTS_R(sv.svodSumR1_P2.A100_15));
                            else
                                xml.WriteAttributeString("АвПУУменПг", "-" + CTS_R(sv.svodSumR1_P2.V110_15));
                        }
                    }
                    // 9 месяцев
                    if (sv.svodSumR1_P2.OKTMO_120 != string.Empty)
                    {
                        if (sv.svodSumR1_P2.A130_15 > 0 || sv.svodSumR1_P2.V140_15 > 0)
                        {
                            xml.WriteAttributeString("ОКТМО_9м", sv.svodSumR1_P2.OKTMO_120);
                            if (sv.svodSumR1_P2.A130_15 > 0)
                                xml.WriteAttributeString("АвПУУмен9м", CTS_R(sv.svodSumR1_P2.A130_15));
                            else
                                xml.WriteAttributeString("АвПУУмен9м", "-" + CTS_R(sv.svodSumR1_P2.V140_15));
                        }
                    }
                    // декабрь
                    xml.WriteAttributeString("ОКТМО_Пер", sv.svodSumR1_P2.OKTMO_150);
                    if (sv.svodSumR1_P2.A160_15 > 0)
                        xml.WriteAttributeString("НалПУУменПер", CTS_R(sv.svodSumR1_P2.A160_15));
                    else
                        xml.WriteAttributeString("НалПУУменПер", "-" + CTS_R(sv.svodSumR1_P2.V170_15));
                    xml.WriteEndElement();
                }

                // дополнительный КБК по ставке 18%
                if (sv.svodSumR1_P2.Has_18)
                {
                    // Same layout again for the _18 amounts when Has_18 is set. These blocks are
                    // written in the fixed order 15, 18, 20, 22, after the base one.
                    xml.WriteStartElement("СумНалПу227");
                    xml.WriteAttributeString("КБК", sv.svodSumR1_P2.KBK_18);

                    // первый квартал
                    if (sv.svodSumR1_P2.A80_18 > 0)
                    {
                        xml.WriteAttributeString("АвПУКв", CTS_R(sv.svodSumR1_P2.A80_18));
                        if (sv.svodSumR1_P2.OKTMO_70 != string.Empty)
                            xml.WriteAttributeString("ОКТМО_Кв", sv.svodSumR1_P2.OKTMO_70);
                    }
                    // полугодие
                    if (sv.svodSumR1_P2.OKTMO_90 != string.Empty)
                    {
                        if (sv.svodSumR1_P2.A100_18 > 0 || sv.svodSumR1_P2.V110_18 > 0)
                        {
                            xml.WriteAttributeString("ОКТМО_Пг", sv.svodSumR1_P2.OKTMO_90);
                            if (sv.svodSumR1_P2.A100_18 > 0)
                                xml.WriteAttributeString("АвПУУменПг", CTS_R(sv.svodSumR1_P2.A100_18));
                            else
                                xml.WriteAttributeString("АвПУУменПг", "-" + CTS_R(sv.svodSumR1_P2.V110_18));
                        }
                    }
                    // 9 месяцев
                    if (sv.svodSumR1_P2.OKTMO_120 != string.Empty)
                    {
                        if (sv.svodSumR1_P2.A130_18 > 0 || sv.svodSumR1_P2.V140_18 > 0)
                        {
                            xml.WriteAttributeString("ОКТМО_9м", sv.svodSumR1_P2.OKTMO_120);
                            if (sv.svodSumR1_P2.A130_18 > 0)
                                xml.WriteAttributeString("АвПУУмен9м", CTS_R(sv.svodSumR1_P2.A130_18));
                            else
                                xml.WriteAttributeString("АвПУУмен9м", "-" + CTS_R(sv.svodSumR1_P2.V140_18));
                        }
                    }
                    // декабрь
                    xml.WriteAttributeString("ОКТМО_Пер", sv.svodSumR1_P2.OKTMO_150);
                    if (sv.svodSumR1_P2.A160_18 > 0)
                        xml.WriteAttributeString("НалПУУменПер", CTS_R(sv.svodSumR1_P2.A160_18));
                    else
                        xml.WriteAttributeString("НалПУУменПер", "-" + CTS_R(sv.svodSumR1_P2.V170_18));
                    xml.WriteEndElement();
                }

                // дополнительный КБК по ставке 20%
                if (sv.svodSumR1_P2.Has_20)
                {
                    // Same layout for the _20 amounts, gated by Has_20.
                    xml.WriteStartElement("СумНалПу227");
                    xml.WriteAttributeString("КБК", sv.svodSumR1_P2.KBK_20);

                    // первый квартал
                    if (sv.svodSumR1_P2.A80_20 > 0)
                    {
                        xml.WriteAttributeString("АвПУКв", CTS_R(sv.svodSumR1_P2.A80_20));
                        if (sv.svodSumR1_P2.OKTMO_70 != string.Empty)
                            xml.WriteAttributeString("ОКТМО_Кв", sv.svodSumR1_P2.OKTMO_70);
                    }
                    // полугодие
                    if (sv.svodSumR1_P2.OKTMO_90 != string.Empty)
                    {
                        if (sv.svodSumR1_P2.A100_20 > 0 || sv.svodSumR1_P2.V110_20 > 0)
                        {
                            xml.WriteAttributeString("ОКТМО_Пг", sv.svodSumR1_P2.OKTMO_90);
                            if (sv.svodSumR1_P2.A100_20 > 0)
                                xml.WriteAttributeString("АвПУУменПг", CTS_R(sv.svodSumR1_P2.A100_20));
                            else
                                xml.WriteAttributeString("АвПУУменПг", "-" + CTS_R(sv.svodSumR1_P2.V110_20));
                        }
                    }
                    // 9 месяцев
                    if (sv.svodSumR1_P2.OKTMO_120 != string.Empty)
                    {
                        if (sv.svodSumR1_P2.A130_20 > 0 || sv.svodSumR1_P2.V140_20 > 0)
                        {
                            xml.WriteAttributeString("ОКТМО_9м", sv.svodSumR1_P2.OKTMO_120);
                            if (sv.svodSumR1_P2.A130_20 > 0)
                                xml.WriteAttributeString("АвПУУмен9м", CTS_R(sv.svodSumR1_P2.A130_20));
                            else
                                xml.WriteAttributeString("АвПУУмен9м", "-" + CTS_R(sv.svodSumR1_P2.V140_20));
                        }
                    }
                    // декабрь
                    xml.WriteAttributeString("ОКТМО_Пер", sv.svodSumR1_P2.OKTMO_150);
                    if (sv.svodSumR1_P2.A160_20 > 0)
                        xml.WriteAttributeString("НалПУУменПер", CTS_R(sv.svodSumR1_P2.A160_20));
                    else
                        xml.WriteAttributeString("НалПУУменПер", "-" + CTS_R(sv.svodSumR1_P2.V170_20));
                    xml.WriteEndElement();
                }

                // дополнительный КБК по ставке 22%
                if (sv.svodSumR1_P2.Has_22)
                {
                    // Same layout for the _22 amounts, gated by Has_22.
                    xml.WriteStartElement("СумНалПу227");
                    xml.WriteAttributeString("КБК", sv.svodSumR1_P2.KBK_22);

                    // первый квартал
                    if (sv.svodSumR1_P2.A80_22 > 0)
                    {
                        xml.WriteAttributeString("АвПУКв", CTS_R(sv.svodSumR1_P2.A80_22));
                        if (sv.svodSumR1_P2.OKTMO_70 != string.Empty)
                            xml.WriteAttributeString("ОКТМО_Кв", sv.svodSumR1_P2.OKTMO_70);
                    }
                    // полугодие
                    if (sv.svodSumR1_P2.OKTMO_90 != string.Empty)
                    {
                        if (sv.svodSumR1_P2.A100_22 > 0 || sv.svodSumR1_P2.V110_22 > 0)
                        {
                            xml.WriteAttributeString("ОКТМО_Пг", sv.svodSumR1_P2.OKTMO_90);
                            if (sv.svodSumR1_P2.A100_22 > 0)
                                xml.WriteAttributeString("АвПУУменПг", CTS_R(sv.svodSumR1_P2.A100_22));
                            else
                                xml.WriteAttributeString("АвПУУменПг", "-" + CTS_R(sv.svodSumR1_P2.V110_22));
                        }
                    }
                    // 9 месяцев
                    if (sv.svodSumR1_P2.OKTMO_120 != string.Empty)
                    {
                        if (sv.svodSumR1_P2.A130_22 > 0 || sv.svodSumR1_P2.V140_22 > 0)
                        {
                            xml.WriteAttributeString("ОКТМО_9м", sv.svodSumR1_P2.OKTMO_120);
                            if (sv.svodSumR1_P2.A130_22 > 0)
                                xml.WriteAttributeString("АвПУУмен9м", CTS_R(sv.svodSumR1_P2.A130_22));
                            else
                                xml.WriteAttributeString("АвПУУмен9м", "-" + CTS_R(sv.svodSumR1_P2.V140_22));
                        }
                    }
                    // декабрь
                    xml.WriteAttributeString("ОКТМО_Пер", sv.svodSumR1_P2.OKTMO_150);
                    if (sv.svodSumR1_P2.A160_22 > 0)
                        xml.WriteAttributeString("НалПУУменПер", CTS_R(sv.svodSumR1_P2.A160_22));
                    else
                        xml.WriteAttributeString("НалПУУменПер", "-" + CTS_R(sv.svodSumR1_P2.V170_22));
                    xml.WriteEndElement();
                }
            }
            // Closes СумНалПу. What follows is a direct child of НДФЛ3 unless it opens its own
            // wrapper.
            xml.WriteEndElement();
            // конец раздела 1

            // сведения о банковском счете
            if (sv.bank.Sum > 0 && (decl.ContentSet & ContentTypeEnum.Account) == ContentTypeEnum.Account)
            {
                // Refund account details need both a positive sum and the Account bit in
                // ContentSet. The mask test passes whenever that bit is set, whatever other
                // content flags are combined with it.
                xml.WriteStartElement("ЗаявРаспДС");
                // The requested amount keeps two decimals and is capped at twelve integer digits.
                xml.WriteAttributeString("Сумма", CTS_RK(sv.bank.Sum));
                xml.WriteStartElement("СвСчБанк");
                xml.WriteAttributeString("БИК", sv.bank.BIK);
                xml.WriteAttributeString("НомСч", sv.bank.AccountNumber);
                // The card number is optional and written only when non-empty.
                if (sv.bank.Card.Length > 0)
                    xml.WriteAttributeString("НомПлатКарт", sv.bank.Card);
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            // начало раздела 2
            int n_gr = 0;
            // The eleven income groups are tested in fixed order, Group01 to Group11, and each
            // with a positive N1 gets its own НалБаза. The order of these checks is the order in
            // the file. n_gr counts how many were written, so the fallback after the last group
            // can tell that none were.
            if (sv.Group01.N1 > 0)
            {
                n_gr += 1;
                // i1 is a local alias, which lets each group block use the same attribute-writing
                // lines.
                SvodSumR2 i1 = sv.Group01;

                xml.WriteStartElement("НалБаза");
                // The group code comes from the summary object here, unlike the fallback, which
                // picks it from the declaration type.
                xml.WriteAttributeString("ГрупДоход", i1.GroupDoh);
                xml.WriteStartElement("РасчНалБаза");
                // Income, exclusions, deductions, expenses and the tax base (N1 to N6) keep two
                // decimals through CTS_RK.
                xml.WriteAttributeString("СумДох", CTS_RK(i1.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(i1.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(i1.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(i1.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(i1.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(i1.N6));
                xml.WriteEndElement();
                // The computed, withheld and credited tax amounts are rounded to whole units by
                // CTS_R.
                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(i1.N7));
                xml.WriteAttributeString("Удерж", CTS_R(i1.N8));
                xml.WriteAttributeString("СумУдержМат", CTS_R(i1.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(i1.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(i1.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(i1.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(i1.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(i1.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(i1.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(i1.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            // Identical to the Group01 block, with Group02 as the source. A change to the
            // attribute list has to be repeated in all eleven blocks and in the fallback.
            if (sv.Group02.N1 > 0)
            {
                n_gr += 1;
                SvodSumR2 i1 = sv.Group02;

                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ГрупДоход", i1.GroupDoh);
                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(i1.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(i1.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(i1.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(i1.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(i1.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(i1.N6));
                xml.WriteEndElement();
                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(i1.N7));
                xml.WriteAttributeString("Удерж", CTS_R(i1.N8));
                xml.WriteAttributeString("СумУдержМат", CTS_R(i1.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(i1.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(i1.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(i1.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(i1.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(i1.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(i1.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(i1.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            if (sv.Group03.N1 > 0)
            {
                n_gr += 1;
                SvodSumR2 i1 = sv.Group03;

                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ГрупДоход", i1.GroupDoh);
                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(i1.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(i1.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(i1.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(i1.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(i1.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(i1.N6));
                xml.WriteEndElement();
                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(i1.N7));
                xml.WriteAttributeString("Удерж", CTS_R(i1.N8));
                xml.WriteAttributeString("СумУдержМат", CTS_R(i1.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(i1.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(i1.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(i1.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(i1.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(i1.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(i1.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(i1.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            if (sv.Group04.N1 > 0)
            {
                n_gr += 1;
                SvodSumR2 i1 = sv.Group04;

                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ГрупДоход", i1.GroupDoh);
                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(i1.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(i1.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(i1.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(i1.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(i1.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(i1.N6));
                xml.WriteEndElement();
                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(i1.N7));
                xml.WriteAttributeString("Удерж", CTS_R(i1.N8));
                xml.WriteAttributeString("СумУдержМат", CTS_R(i1.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(i1.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(i1.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(i1.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(i1.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(i1.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(i1.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(i1.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            if (sv.Group05.N1 > 0)
            {
                n_gr += 1;
                SvodSumR2 i1 = sv.Group05;

                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ГрупДоход", i1.GroupDoh);
                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(i1.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(i1.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(i1.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(i1.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(i1.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(i1.N6));
                xml.WriteEndElement();
                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(i1.N7));
                xml.WriteAttributeString("Удерж", CTS_R(i1.N8));
                xml.WriteAttributeString("СумУдержМат", CTS_R(i1.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(i1.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(i1.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(i1.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(i1.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(i1.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(i1.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(i1.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            if (sv.Group06.N1 > 0)
            {
                n_gr += 1;
                SvodSumR2 i1 = sv.Group06;

                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ГрупДоход", i1.GroupDoh);
                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(i1.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(i1.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(i1.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(i1.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(i1.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(i1.N6));
                xml.WriteEndElement();
                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(i1.N7));
                xml.WriteAttributeString("Удерж", CTS_R(i1.N8));
                xml.WriteAttributeString("СумУдержМат", CTS_R(i1.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(i1.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(i1.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(i1.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(i1.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(i1.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(i1.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(i1.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            if (sv.Group07.N1 > 0)
            {
                n_gr += 1;
                SvodSumR2 i1 = sv.Group07;

                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ГрупДоход", i1.GroupDoh);
                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(i1.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(i1.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(i1.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(i1.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(i1.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(i1.N6));
                xml.WriteEndElement();
                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(i1.N7));
                xml.WriteAttributeString("Удерж", CTS_R(i1.N8));
                xml.WriteAttributeString("СумУдержМат", CTS_R(i1.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(i1.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(i1.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(i1.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(i1.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(i1.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(i1.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(i1.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            if (sv.Group08.N1 > 0)
            {
                n_gr += 1;
                SvodSumR2 i1 = sv.Group08;

                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ГрупДоход", i1.GroupDoh);
                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(i1.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(i1.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(i1.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(i1.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(i1.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(i1.N6));
                xml.WriteEndElement();
                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(i1.N7));
                xml.WriteAttributeString("Удерж", CTS_R(i1.N8));
                xml.WriteAttributeString("СумУдержМат", CTS_R(i1.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(i1.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(i1.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(i1.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(i1.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(i1.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(i1.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(i1.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            if (sv.Group09.N1 > 0)
            {
                n_gr += 1;
                SvodSumR2 i1 = sv.Group09;

                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ГрупДоход", i1.GroupDoh);
                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(i1.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(i1.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(i1.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(i1.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(i1.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(i1.N6));
                xml.WriteEndElement();
                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(i1.N7));
                xml.WriteAttributeString("Удерж", CTS_R(i1.N8));
                xml.WriteAttributeString("СумУдержМат", CTS_R(i1.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(i1.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(i1.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(i1.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(i1.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(i1.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(i1.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(i1.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            if (sv.Group10.N1 > 0)
            {
                n_gr += 1;
                SvodSumR2 i1 = sv.Group10;

                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ГрупДоход", i1.GroupDoh);
                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(i1.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(i1.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(i1.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(i1.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(i1.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(i1.N6));
                xml.WriteEndElement();
                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(i1.N7));
                xml.WriteAttributeString("Удерж", CTS_R(i1.N8));
                xml.WriteAttributeString("СумУдержМат", CTS_R(i1.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(i1.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(i1.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(i1.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(i1.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(i1.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(i1.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(i1.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            // Group11 is the last group checked; after it, n_gr holds a count between 0 and 11.
            if (sv.Group11.N1 > 0)
            {
                n_gr += 1;
                SvodSumR2 i1 = sv.Group11;

                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ГрупДоход", i1.GroupDoh);
                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(i1.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(i1.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(i1.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(i1.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(i1.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(i1.N6));
                xml.WriteEndElement();
                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(i1.N7));
                xml.WriteAttributeString("Удерж", CTS_R(i1.N8));
                xml.WriteAttributeString("СумУдержМат", CTS_R(i1.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(i1.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(i1.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(i1.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(i1.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(i1.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(i1.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(i1.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            // When no group had positive income, one НалБаза is still written, so this part of the
            // file is never absent. Its amounts come from Group01 and can be zero or negative,
            // since its N1 was not positive.
            if (n_gr == 0)
            {
                string groupDoh;
                // NeRez is the only type mapped to "06". Simple, NextYear and any other value
                // share "01", so the explicit Simple and NextYear cases give the same result as
                // the default.
                switch (decl.DeclType)
                {
                    case TypeDeclEnum.Simple: groupDoh = "01"; break;
                    case TypeDeclEnum.NeRez: groupDoh = "06"; break;
                    case TypeDeclEnum.NextYear: groupDoh = "01"; break;
                    default: groupDoh = "01"; break;
                }

                // Group01 supplies the numbers even when the code is "06".
                SvodSumR2 i1 = sv.Group01;
                xml.WriteStartElement("НалБаза");
                xml.WriteAttributeString("ГрупДоход", groupDoh);
                xml.WriteStartElement("РасчНалБаза");
                xml.WriteAttributeString("СумДох", CTS_RK(i1.N1));
                xml.WriteAttributeString("СумДохНеНал", CTS_RK(i1.N2));
                xml.WriteAttributeString("СумДохНал", CTS_RK(i1.N3));
                xml.WriteAttributeString("СумНалВыч", CTS_RK(i1.N4));
                xml.WriteAttributeString("СумРасх", CTS_RK(i1.N5));
                xml.WriteAttributeString("НалБаза", CTS_RK(i1.N6));
                xml.WriteEndElement();
                xml.WriteStartElement("РасчНалПУ");
                xml.WriteAttributeString("Исчисл", CTS_R(i1.N7));
                xml.WriteAttributeString("Удерж", CTS_R(i1.N8));
                xml.WriteAttributeString("СумУдержМат", CTS_R(i1.N9));
                xml.WriteAttributeString("ТСУплПерЗач", CTS_R(i1.N10));
                xml.WriteAttributeString("СумФиксАван", CTS_R(i1.N12));
                xml.WriteAttributeString("УплИнПодлЗач", CTS_R(i1.N13));
                xml.WriteAttributeString("УплПатентЗач", CTS_R(i1.N14));
                xml.WriteAttributeString("ПодлУпл", CTS_R(i1.N15));
                xml.WriteAttributeString("ПодлВозв", CTS_R(i1.N16));
                xml.WriteAttributeString("СумВозвУпр", CTS_R(i1.N17));
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            // раздел 3
            if (sv.svodSumPril1.Arr.Count > 0)
            {
                // One ДоходИстРФ is written per record, in list order.
                foreach (bmPril1Rec ss in sv.svodSumPril1.Arr)
                {
                    xml.WriteStartElement("ДоходИстРФ");
                    xml.WriteAttributeString("ВидДоход", ss.S10);
                    // Rate and OKTMO are optional: a null or empty value drops the attribute.
                    if (!string.IsNullOrEmpty(ss.S20)) xml.WriteAttributeString("Ставка", ss.S20);
                    if (!string.IsNullOrEmpty(ss.S50)) xml.WriteAttributeString("ОКТМО", ss.S50);
                    // Income allows up to thirteen integer digits with two decimals, while
                    // withheld tax is rounded to whole units.
                    xml.WriteAttributeString("Доход", CTS_RK15(ss.N70));
                    xml.WriteAttributeString("НалУдерж", CTS_R(ss.N80));

                    // A non-empty S40 selects ИстЮЛ, written with S60 as the name, S30 as ИННЮЛ
                    // and S40 as КПП. Otherwise ИстФЛИн gets the name and, when present, S30 as
                    // ИННФЛ.
                    if (!string.IsNullOrEmpty(ss.S40))
                    {
                        xml.WriteStartElement("ИстЮЛ");
                        xml.WriteAttributeString("Наим", ss.S60.ToUpper());
                        xml.WriteAttributeString("ИННЮЛ", ss.S30);
                        xml.WriteAttributeString("КПП", ss.S40);
                    }
                    else
                    {
                        xml.WriteStartElement("ИстФЛИн");
                        // The name goes through PutAttrAsAttr, so it is also trimmed and cut to
                        // 255 characters, unlike the ИстЮЛ name.
                        PutAttrAsAttr(xml, "ФИОИн", ss.S60.ToUpper(), 255);
                        if (!string.IsNullOrEmpty(ss.S30))
                            xml.WriteAttributeString("ИННФЛ", ss.S30);
                    }
                    // Closes the payer element, then the income record itself.
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
            }
            // (P4) ДоходИстИно

            if (sv.svodSumPril2.SpisDoh.Count > 0)
            {
                // A single ДоходИстИно wraps all the foreign-income records and is omitted when
                // the list is empty.
                xml.WriteStartElement("ДоходИстИно");
                foreach (bmPril2Rec rec in sv.svodSumPril2.SpisDoh)
                {
                    xml.WriteStartElement("РасчДохНалИно");
                    // Both country codes, the payer name, currency, income type and date are
                    // written for every record; the remaining fields below are conditional.
                    xml.WriteAttributeString("ОКСМИст", rec.S10_OKSM);
                    xml.WriteAttributeString("ОКСМЗач", rec.S11_OKSM);
                    xml.WriteAttributeString("НаимИстДох", rec.S20_NaimIstVypl.ToUpper());
                    xml.WriteAttributeString("КодВалют", rec.S30_KodCur);
                    xml.WriteAttributeString("ВидДоход", rec.S31_VidDoh);
                    // Optional text fields are skipped only when they equal the empty string.
                    if (rec.S32_KIKNum != "") xml.WriteAttributeString("НомерКИК", rec.S32_KIKNum);
                    xml.WriteAttributeString("ДатаДох", rec.D40_DatePoluch.ToString("dd.MM.yyyy"));
                    if (rec.S41_Stavka != "") xml.WriteAttributeString("Ставка", rec.S41_Stavka);
                    // The exchange rate is rounded to nine decimal places, halves away from zero,
                    // and then given a dot by SemToDot; for example 92.1234567894 becomes
                    // "92.123456789".
                    xml.WriteAttributeString("КурсВалютДох", SemToDot(Math.Round(rec.N50_Kurs1, 9, MidpointRounding.AwayFromZero).ToString()));
                    // The currency and rouble income amounts keep two decimals with up to twelve
                    // integer digits.
                    xml.WriteAttributeString("ДоходИноВал", CTS_RK(rec.N60_SumDohCur));
                    xml.WriteAttributeString("ДоходИноРуб", CTS_RK(rec.N70_SumDohRubl));
                    // The exempt amount is written only when positive, and its exemption code only
                    // when non-empty.
                    if (rec.N80_DohOsvob > 0) xml.WriteAttributeString("ДоходОсв", CTS_RK(rec.N80_DohOsvob));
                    if (rec.S90_VidOsvob != "") xml.WriteAttributeString("КодВидОсв", rec.S90_VidOsvob);
                    if (rec.S100_KIKIncomeType != "") xml.WriteAttributeString("ПорядПрибКИК", rec.S100_KIKIncomeType);
                    // The tax-payment date, the second rate and both tax amounts go together, and
                    // only when the currency tax is positive. The second rate gets the same
                    // nine-place rounding as the first.
                    if (rec.N130_SumNalCur > 0)
                    {
                        xml.WriteAttributeString("ДатаУплНал", rec.D110_DateUplNal.ToString("dd.MM.yyyy"));
                        xml.WriteAttributeString("КурсВалютНал", SemToDot(Math.Round(rec.N120_Kurs2, 9, MidpointRounding.AwayFromZero).ToString()));
                        xml.WriteAttributeString("НалУплИноВал", CTS_RK(rec.N130_SumNalCur));
                        xml.WriteAttributeString("НалУплИноРуб", CTS_RK(rec.N140_SumNalRubl));
                    }
                    // Each of these three tax amounts is rounded to whole units and omitted when
                    // not positive.
                    if (rec.N150_SumNalIschislKIKRF > 0) xml.WriteAttributeString("НалИсчКИК", CTS_R(rec.N150_SumNalIschislKIKRF));
                    if (rec.N160_SumNalIschislRF > 0) xml.WriteAttributeString("НалЗачРФОбщ", CTS_R(rec.N160_SumNalIschislRF));
                    if (rec.N170_SumNalPodlZach > 0) xml.WriteAttributeString("НалогЗачРФОбщ", CTS_R(rec.N170_SumNalPodlZach));
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();
            }
            // (П3) ОтчетПредпр
            if (decl.Business.BusinessQuantity > 0)
            {
                // Business activity block, written when at least one business exists. The totals
                // keep two decimals with up to ten integer digits.
                xml.WriteStartElement("ДоходПредпр");
                xml.WriteAttributeString("ДоходИт", CTS_RK12(sv.svodSumPril3.SumDohItogo));
                xml.WriteAttributeString("ВычПрофИт", CTS_RK12(sv.svodSumPril3.SumRashItogo));
                // The actual advance total is optional and rounded to whole units.
                if (sv.svodSumPril3.SumFakUlpAvans > 0)
                    xml.WriteAttributeString("УплФактАвИт", CTS_R(sv.svodSumPril3.SumFakUlpAvans));

                // One РасчВидДеят is written per business income entry, in list order. The list is
                // read from decl, while the totals above come from sv.
                foreach (BusinessIncome bi in decl.Business.BusinessIncomeList)
                {
                    xml.WriteStartElement("РасчВидДеят");
                    // The numeric value of the activity type enum is padded to two digits, so
                    // value 3 is written as "03".
                    xml.WriteAttributeString("ВидДеят", MonthToString((int)bi.ActivityType));
                    xml.WriteAttributeString("Доход", CTS_RK12(bi.IncomeSum));
                    // Expense details are written only for entries with IsNorm false, and each
                    // item only when positive. For norm-based entries, just the income appears.
                    if (!bi.IsNorm)
                    {
                        if (bi.ExpenseSum > 0) xml.WriteAttributeString("РасхФакт", CTS_RK12(bi.ExpenseSum));
                        if (bi.MaterialExpenses > 0) xml.WriteAttributeString("РасхФМат", CTS_RK12(bi.MaterialExpenses));
                        if (bi.Amortization > 0) xml.WriteAttributeString("РасхФАмНач", CTS_RK12(bi.Amortization));
                        if (bi.LabourPayments > 0) xml.WriteAttributeString("РасхФОплТруд", CTS_RK12(bi.LabourPayments));
                        if (bi.Insurance430 > 0) xml.WriteAttributeString("РасхФСВ430", CTS_RK12(bi.Insurance430));
                        if (bi.MiscellaneousCost > 0) xml.WriteAttributeString("РасхФПроч", CTS_RK12(bi.MiscellaneousCost));
                    }
                    xml.WriteEndElement();
                }

                // The registration year is written only when IsKFH is set, formatted as a whole
                // number.
                if (decl.Business.IsKFH)
                {
                    xml.WriteStartElement("СведКФХ");
                    xml.WriteAttributeString("ГодРегКФХ", decl.Business.YearKFHBegin.ToString("F0"));
                    xml.WriteEndElement();
                }

                // НБКор105.3 appears when the adjusted income and adjusted tax together exceed
                // zero. The income keeps two decimals and the tax is rounded to whole units.
                if (decl.Business.AdjustedIncomeSum + decl.Business.AdjustedTaxSum > 0)
                {
                    xml.WriteStartElement("НБКор105.3");
                    xml.WriteAttributeString("НБКорСам", CTS_RK12(decl.Business.AdjustedIncomeSum));
                    xml.WriteAttributeString("НалКорСам", CTS_R(decl.Business.AdjustedTaxSum));
                    xml.WriteEndElement();
                }

                // The advance payment calculation opens when the three income and three
                // professional-deduction period sums add up to more than zero. The
                // standard-deduction sums alone do not open it.
                if (sv.svodSumPril3_Dop.N11 + sv.svodSumPril3_Dop.N12 + sv.svodSumPril3_Dop.N13 +
                    sv.svodSumPril3_Dop.N21 + sv.svodSumPril3_Dop.N22 + sv.svodSumPril3_Dop.N23 > 0)
                {
                    xml.WriteStartElement("РасчАвансПлат");
                    xml.WriteStartElement("СумПолДох");
                    // СумПолДох, НалБазаИсч and СумИсчАванс are always written inside this block,
                    // each with quarter, half-year and nine-month values rounded to whole units.
                    xml.WriteAttributeString("ЗаКв", CTS_R(sv.svodSumPril3_Dop.N11));
                    xml.WriteAttributeString("ЗаПг", CTS_R(sv.svodSumPril3_Dop.N12));
                    xml.WriteAttributeString("За9м", CTS_R(sv.svodSumPril3_Dop.N13));
                    xml.WriteEndElement();
                    // СумПрофВыч is added only when its three period values sum to more than zero.
                    if (sv.svodSumPril3_Dop.N21 + sv.svodSumPril3_Dop.N22 + sv.svodSumPril3_Dop.N23 > 0)
                    {
                        xml.WriteStartElement("СумПрофВыч");
                        xml.WriteAttributeString("ЗаКв", CTS_R(sv.svodSumPril3_Dop.N21));
                        xml.WriteAttributeString("ЗаПг", CTS_R(sv.svodSumPril3_Dop.N22));
                        xml.WriteAttributeString("За9м", CTS_R(sv.svodSumPril3_Dop.N23));
                        xml.WriteEndElement();
                    }
                    // СумСтандВыч follows the same rule for N31 to N33. The children keep the
                    // order income, professional deduction, standard deduction, base, advance.
                    if (sv.svodSumPril3_Dop.N31 + sv.svodSumPril3_Dop.N32 + sv.svodSumPril3_Dop.N33 > 0)
                    {
                        xml.WriteStartElement("СумСтандВыч");
                        xml.WriteAttributeString("ЗаКв", CTS_R(sv.svodSumPril3_Dop.N31));
                        xml.WriteAttributeString("ЗаПг", CTS_R(sv.svodSumPril3_Dop.N32));
                        xml.WriteAttributeString("За9м", CTS_R(sv.svodSumPril3_Dop.N33));
                        xml.WriteEndElement();
                    }
                    xml.WriteStartElement("НалБазаИсч");
                    xml.WriteAttributeString("ЗаКв", CTS_R(sv.svodSumPril3_Dop.N41));
                    xml.WriteAttributeString("ЗаПг", CTS_R(sv.svodSumPril3_Dop.N42));
                    xml.WriteAttributeString("За9м", CTS_R(sv.svodSumPril3_Dop.N43));
                    xml.WriteEndElement();
                    xml.WriteStartElement("СумИсчАванс");
                    xml.WriteAttributeString("ЗаКв", CTS_R(sv.svodSumPril3_Dop.N51));
                    xml.WriteAttributeString("ЗаПг", CTS_R(sv.svodSumPril3_Dop.N52));
                    xml.WriteAttributeString("За9м", CTS_R(sv.svodSumPril3_Dop.N53));
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
                // Closes ДоходПредпр.
                xml.WriteEndElement();
            }

            // (П6) ДоходГПХ
            if (sv.svodSumGPH.N150 > 0 || sv.svodSumGPH_In.N150 > 0)
            {
                // Up to two ПрофНалВыч elements can be written: ИстДоход "1" from svodSumGPH and
                // "2" from svodSumGPH_In, each only when its N150 total is positive. Component
                // amounts appear only when positive, while the total is always present in a
                // written element.
                if (sv.svodSumGPH.N150 > 0)
                {
                    xml.WriteStartElement("ПрофНалВыч");
                    xml.WriteAttributeString("ИстДоход", "1");
                    if (sv.svodSumGPH.N120 > 0) xml.WriteAttributeString("РасхФактДогГПХ", CTS_RK12(sv.svodSumGPH.N120));
                    if (sv.svodSumGPH.N130 > 0) xml.WriteAttributeString("РасхФактАвтВозн", CTS_RK12(sv.svodSumGPH.N130));
                    if (sv.svodSumGPH.N140 > 0) xml.WriteAttributeString("РасхНормАвтВозн", CTS_RK12(sv.svodSumGPH.N140));
                    xml.WriteAttributeString("ОбщРасхВыч", CTS_RK12(sv.svodSumGPH.N150));
                    xml.WriteEndElement();
                }
                if (sv.svodSumGPH_In.N150 > 0)
                {
                    xml.WriteStartElement("ПрофНалВыч");
                    xml.WriteAttributeString("ИстДоход", "2");
                    if (sv.svodSumGPH_In.N120 > 0) xml.WriteAttributeString("РасхФактДогГПХ", CTS_RK12(sv.svodSumGPH_In.N120));
                    if (sv.svodSumGPH_In.N130 > 0) xml.WriteAttributeString("РасхФактАвтВозн", CTS_RK12(sv.svodSumGPH_In.N130));
                    if (sv.svodSumGPH_In.N140 > 0) xml.WriteAttributeString("РасхНормАвтВозн", CTS_RK12(sv.svodSumGPH_In.N140));
                    xml.WriteAttributeString("ОбщРасхВыч", CTS_RK12(sv.svodSumGPH_In.N150));
                    xml.WriteEndElement();
                }
            }

            // (П10) ДоходВыигрышПриз
            if (sv.svodSumPril4.S120 > 0)
            {
                // The exempt-income block is written when the overall total S120 is positive. Each
                // component appears only when positive and uses its own cap, most of them four
                // integer digits through CTS_RK6.
                xml.WriteStartElement("ДоходОсвПрев");
                if (sv.svodSumPril4.S10 > 0) xml.WriteAttributeString("МатПомРожд", CTS_RK9(sv.svodSumPril4.S10));
                if (sv.svodSumPril4.S20 > 0) xml.WriteAttributeString("СтоимПодар", CTS_RK6(sv.svodSumPril4.S20));
                if (sv.svodSumPril4.S30 > 0) xml.WriteAttributeString("СтоимПриз", CTS_RK6(sv.svodSumPril4.S30));
                if (sv.svodSumPril4.S40 > 0) xml.WriteAttributeString("МатПомРаб", CTS_RK6(sv.svodSumPril4.S40));
                if (sv.svodSumPril4.S50 > 0) xml.WriteAttributeString("ВозмМед", CTS_RK6(sv.svodSumPril4.S50));
                if (sv.svodSumPril4.S60 > 0) xml.WriteAttributeString("ПризРекл", CTS_RK6(sv.svodSumPril4.S60));
                if (sv.svodSumPril4.S70 > 0) xml.WriteAttributeString("МатПомИнв", CTS_RK6(sv.svodSumPril4.S70));
                if (sv.svodSumPril4.S80 > 0) xml.WriteAttributeString("ВыигрЛотер", CTS_RK6(sv.svodSumPril4.S80));
                if (sv.svodSumPril4.S90 > 0) xml.WriteAttributeString("МатПомОбр", CTS_RK6(sv.svodSumPril4.S90));
                if (sv.svodSumPril4.S100 > 0) xml.WriteAttributeString("ДопСВПенс", CTS_RK7(sv.svodSumPril4.S100));
                if (sv.svodSumPril4.S105 > 0) xml.WriteAttributeString("СумДохРеал", CTS_RK12(sv.svodSumPril4.S105));
                if (sv.svodSumPril4.S110 > 0) xml.WriteAttributeString("ДоходИн", CTS_RK12(sv.svodSumPril4.S110));

                // The total is always present once the block is written, capped at ten integer
                // digits.
                xml.WriteAttributeString("ДохНеНалОбщ", CTS_RK12(sv.svodSumPril4.S120));
                xml.WriteEndElement();
            }

            // (П11) ДоходДисквОсвобИн
            if (decl.DeclType != TypeDeclEnum.NeRez &&
                sv.svodSumPril5.S70 + sv.svodSumPril5.S181 + sv.svodSumPril5.S182 + sv.svodSumPril5.S200 +
                sv.svodSumPril5.S210 + sv.svodSumPril5.S220 + sv.svodSumPril5.S230 +
                sv.svodSumPril5.S235 + sv.svodSumPril5.S240 + sv.svodSumPril5.S250 + sv.svodSumPril5.S255 + sv.svodSumPril5.S270 > 0)
            {
                // The deduction block needs three things: a declaration type other than NeRez, a
                // positive sum of the listed totals, and at least one of the Inquiry, Foreign or
                // Business content flags. If any of them is missing, the whole block is dropped.
                if (decl.ContentSet.HasFlag(ContentTypeEnum.Inquiry) || decl.ContentSet.HasFlag(ContentTypeEnum.Foreign) || decl.ContentSet.HasFlag(ContentTypeEnum.Business))
                {
                    xml.WriteStartElement("ВычСтандСоц");
                    // The outer attribute carries S200 and is written even when zero, since the
                    // block may have opened on the other totals.
                    xml.WriteAttributeString("ВычСтандСоц", CTS_RK(sv.svodSumPril5.S200));
                    // Standard deductions appear when S70, S71 and S80 together exceed zero. The
                    // first four amounts keep two decimals, while the child-related and total
                    // amounts go through CTS_Stand, which drops decimals for large values.
                    if (sv.svodSumPril5.S70 + sv.svodSumPril5.S71 + sv.svodSumPril5.S80 > 0)
                    {
                        xml.WriteStartElement("РасчВычСтанд");
                        if (sv.svodSumPril5.S10 > 0) xml.WriteAttributeString("ВычСт218.1.1", CTS_RK(sv.svodSumPril5.S10));
                        if (sv.svodSumPril5.S20 > 0) xml.WriteAttributeString("ВычСт218.1.2", CTS_RK(sv.svodSumPril5.S20));
                        if (sv.svodSumPril5.S25 > 0) xml.WriteAttributeString("ВычСт218.1.2.1", CTS_RK(sv.svodSumPril5.S25));
                        if (sv.svodSumPril5.S30 > 0) xml.WriteAttributeString("ВычСтРеб", CTS_RK(sv.svodSumPril5.S30));
                        if (sv.svodSumPril5.S40 > 0) xml.WriteAttributeString("ВычСтРебЕд", CTS_Stand(sv.svodSumPril5.S40));
                        if (sv.svodSumPril5.S50 > 0) xml.WriteAttributeString("ВычСтРебИнв", CTS_Stand(sv.svodSumPril5.S50));
                        if (sv.svodSumPril5.S60 > 0) xml.WriteAttributeString("ВычСтРебИнвЕд", CTS_Stand(sv.svodSumPril5.S60));
                        if (sv.svodSumPril5.S70 > 0) xml.WriteAttributeString("ОбщВычСтандПер", CTS_Stand(sv.svodSumPril5.S70));
                        if (sv.svodSumPril5.S71 > 0) xml.WriteAttributeString("ОбщВычИзл", CTS_Stand(sv.svodSumPril5.S71));
                        // The declared total is written unconditionally inside this element; the
                        // other items appear only when positive.
                        xml.WriteAttributeString("ОбщВычСтандДекл", CTS_Stand(sv.svodSumPril5.S80));
                        xml.WriteEndElement();
                    }
                    // Deductions in РасчВычСоцБез219.2 are written when their total S120 is
                    // positive, and that total is always included.
                    if (sv.svodSumPril5.S120 > 0)
                    {
                        xml.WriteStartElement("РасчВычСоцБез219.2");
                        if (sv.svodSumPril5.S90 > 0) xml.WriteAttributeString("СумБлагЦел", CTS_RK(sv.svodSumPril5.S90));
                        if (sv.svodSumPril5.S100 > 0) xml.WriteAttributeString("СумОбуч", CTS_RK(sv.svodSumPril5.S100));
                        if (sv.svodSumPril5.S105 > 0) xml.WriteAttributeString("СумОбучИн", CTS_RK(sv.svodSumPril5.S105));
                        if (sv.svodSumPril5.S110 > 0) xml.WriteAttributeString("СумЛечен", CTS_RK(sv.svodSumPril5.S110));
                        xml.WriteAttributeString("ИтогВычСоциал", CTS_RK(sv.svodSumPril5.S120));
                        xml.WriteEndElement();
                    }
                    // РасчВычСоц219.2 appears when S181, S182 and S190 together exceed zero. S190
                    // is the one amount in it written regardless of sign.
                    if (sv.svodSumPril5.S181 + sv.svodSumPril5.S182 + sv.svodSumPril5.S190 > 0)
                    {
                        xml.WriteStartElement("РасчВычСоц219.2");
                        if (sv.svodSumPril5.S130 > 0) xml.WriteAttributeString("СумОбуч", CTS_RK(sv.svodSumPril5.S130));
                        if (sv.svodSumPril5.S135 > 0) xml.WriteAttributeString("СумОбучИн", CTS_RK(sv.svodSumPril5.S135));
                        if (sv.svodSumPril5.S140 > 0) xml.WriteAttributeString("СумМедУсл", CTS_RK(sv.svodSumPril5.S140));
                        if (sv.svodSumPril5.S141 > 0) xml.WriteAttributeString("СумЛекПреп", CTS_RK(sv.svodSumPril5.S141));
                        if (sv.svodSumPril5.S150 > 0) xml.WriteAttributeString("СумЛичСтрах", CTS_RK(sv.svodSumPril5.S150));
                        if (sv.svodSumPril5.S160 > 0) xml.WriteAttributeString("СумПенсСтрах", CTS_RK(sv.svodSumPril5.S160));
                        if (sv.svodSumPril5.S161 > 0) xml.WriteAttributeString("СумНакПенс", CTS_RK(sv.svodSumPril5.S161));
                        if (sv.svodSumPril5.S170 > 0) xml.WriteAttributeString("СумОценКвалиф", CTS_RK(sv.svodSumPril5.S170));
                        if (sv.svodSumPril5.S171 > 0) xml.WriteAttributeString("СумФиз", CTS_RK(sv.svodSumPril5.S171));
                        if (sv.svodSumPril5.S180 > 0) xml.WriteAttributeString("ОбщСумРасх", CTS_RK(sv.svodSumPril5.S180));
                        if (sv.svodSumPril5.S181 > 0) xml.WriteAttributeString("ОбщСНВОтчПерНА", CTS_RK(sv.svodSumPril5.S181));
                        if (sv.svodSumPril5.S182 > 0) xml.WriteAttributeString("ОбщСНВУпр", CTS_RK(sv.svodSumPril5.S182));
                        xml.WriteAttributeString("ОбщВычСоциал", CTS_RK(sv.svodSumPril5.S190));
                        xml.WriteEndElement();
                    }
                    // Investment deductions are written when S210, S220 and S230 add up to more
                    // than zero, each amount then appearing only if positive.
                    if (sv.svodSumPril5.S210 + sv.svodSumPril5.S220 + sv.svodSumPril5.S230 > 0)
                    {
                        xml.WriteStartElement("РасчИнвВыч");
                        if (sv.svodSumPril5.S210 > 0) xml.WriteAttributeString("СумИнвВыч219", CTS_RK(sv.svodSumPril5.S210));
                        if (sv.svodSumPril5.S220 > 0) xml.WriteAttributeString("ИнвВычПредВосст", CTS_RK(sv.svodSumPril5.S220));
                        if (sv.svodSumPril5.S230 > 0) xml.WriteAttributeString("ИнвВычУпр", CTS_RK(sv.svodSumPril5.S230));
                        xml.WriteEndElement();
                    }
                    // The savings element uses six values in its condition: S235, S240, S250,
                    // S255, S270 and S260. It writes each of them, plus S280, only when positive.
                    if (sv.svodSumPril5.S240 + sv.svodSumPril5.S235 + sv.svodSumPril5.S250 + sv.svodSumPril5.S255 + sv.svodSumPril5.S270 + sv.svodSumPril5.S260 > 0)
                    {
                        xml.WriteStartElement("РасчВычСбер");
                        if (sv.svodSumPril5.S235 > 0) xml.WriteAttributeString("ВычСбер1.1.219.2", CTS_RK(sv.svodSumPril5.S235));
                        if (sv.svodSumPril5.S240 > 0) xml.WriteAttributeString("ВычСбер2.1.219.2", CTS_RK(sv.svodSumPril5.S240));
                        if (sv.svodSumPril5.S250 > 0) xml.WriteAttributeString("ВычСбер3.1.219.2", CTS_RK(sv.svodSumPril5.S250));
                        if (sv.svodSumPril5.S255 > 0) xml.WriteAttributeString("ВычСбер5.1.219.2", CTS_RK(sv.svodSumPril5.S255));
                        if (sv.svodSumPril5.S260 > 0) xml.WriteAttributeString("ВычНалПер", CTS_RK(sv.svodSumPril5.S260));
                        if (sv.svodSumPril5.S270 > 0) xml.WriteAttributeString("ВычУпрОбщ", CTS_RK(sv.svodSumPril5.S270));
                        if (sv.svodSumPril5.S280 > 0) xml.WriteAttributeString("ВычДекл", CTS_RK(sv.svodSumPril5.S280));
                        xml.WriteEndElement();
                    }
                    // Closes ВычСтандСоц.
                    xml.WriteEndElement();
                }
            }

            // (П12) ИмуществоВычеты
            if (sv.svodSumPril6.N160 > 0)
            {
                // The property deduction block is keyed on the overall total N160, which is always
                // written. Each sub-element below appears only when its own amounts add up to more
                // than zero.
                xml.WriteStartElement("ИмущНалВычПр");
                xml.WriteAttributeString("ОбщИмущВыч", CTS_RK(sv.svodSumPril6.N160));

                if (sv.svodSumPril6.N010 + sv.svodSumPril6.N020 + sv.svodSumPril6.N030 + sv.svodSumPril6.N040 > 0)
                {
                    xml.WriteStartElement("ВычДохНедвЖил");
                    // Sale deductions use tighter caps than the acquisition expenses: seven
                    // integer digits here and six in the next two elements, against twelve through
                    // CTS_RK for the expenses.
                    if (sv.svodSumPril6.N010 > 0) xml.WriteAttributeString("ВычПродИмущ", CTS_RK9(sv.svodSumPril6.N010));
                    if (sv.svodSumPril6.N020 > 0) xml.WriteAttributeString("РасхПриобИмущ", CTS_RK(sv.svodSumPril6.N020));
                    if (sv.svodSumPril6.N030 > 0) xml.WriteAttributeString("ВычПродИмущДол", CTS_RK9(sv.svodSumPril6.N030));
                    if (sv.svodSumPril6.N040 > 0) xml.WriteAttributeString("РасхПриобИмущДол", CTS_RK(sv.svodSumPril6.N040));
                    xml.WriteEndElement();
                }

                if (sv.svodSumPril6.N050 + sv.svodSumPril6.N060 > 0)
                {
                    xml.WriteStartElement("ВычПродНедвИн");
                    if (sv.svodSumPril6.N050 > 0) xml.WriteAttributeString("ВычДохПродИмущ", CTS_RK8(sv.svodSumPril6.N050));
                    if (sv.svodSumPril6.N060 > 0) xml.WriteAttributeString("РасхПриобрИмущ", CTS_RK(sv.svodSumPril6.N060));
                    xml.WriteEndElement();
                }

                if (sv.svodSumPril6.N070 + sv.svodSumPril6.N080 > 0)
                {
                    xml.WriteStartElement("ВычПродИмущИн");
                    if (sv.svodSumPril6.N070 > 0) xml.WriteAttributeString("ВычДохПродИмущ", CTS_RK8(sv.svodSumPril6.N070));
                    if (sv.svodSumPril6.N080 > 0) xml.WriteAttributeString("РасхПриобрИмущ", CTS_RK(sv.svodSumPril6.N080));
                    xml.WriteEndElement();
                }

                if (sv.svodSumPril6.N090 > 0)
                {
                    xml.WriteStartElement("ВычИзъятИмущГМН");
                    xml.WriteAttributeString("ВычДохИзъятИмущ", CTS_RK(sv.svodSumPril6.N090));
                    xml.WriteEndElement();
                }

                if (sv.svodSumPril6.N100_10 + sv.svodSumPril6.N100_18 + sv.svodSumPril6.N110 + sv.svodSumPril6.N115 > 0)
                {
                    xml.WriteStartElement("ВычЛиквИОиКИК");
                    // The two N100 values are added and written as one attribute, so 1000 and 500
                    // give "1500.00".
                    if (sv.svodSumPril6.N100_10 + sv.svodSumPril6.N100_18 > 0)
                        xml.WriteAttributeString("ВычДохЛиквИО", CTS_RK(sv.svodSumPril6.N100_10 + sv.svodSumPril6.N100_18));
                    if (sv.svodSumPril6.N110 > 0) xml.WriteAttributeString("ВычДохПравКИК", CTS_RK(sv.svodSumPril6.N110));
                    if (sv.svodSumPril6.N115 > 0) xml.WriteAttributeString("ВычДохИООсв", CTS_RK(sv.svodSumPril6.N115));
                    xml.WriteEndElement();
                }

                // Each of these five expense confirmations is a separate single-attribute element,
                // written only when its value is positive.
                if (sv.svodSumPril6.N120 > 0)
                {
                    xml.WriteStartElement("РасхВычПродУК");
                    xml.WriteAttributeString("ВычПдтвРасхПродУК", CTS_RK(sv.svodSumPril6.N120));
                    xml.WriteEndElement();
                }
                if (sv.svodSumPril6.N130 > 0)
                {
                    xml.WriteStartElement("РасхВычПрдСр");
                    xml.WriteAttributeString("ВычПдтвРасхПрдСр", CTS_RK(sv.svodSumPril6.N130));
                    xml.WriteEndElement();
                }
                if (sv.svodSumPril6.N140 > 0)
                {
                    xml.WriteStartElement("РасхВычУмСтУК");
                    xml.WriteAttributeString("ВычПдтвРасхУмСтУК", CTS_RK(sv.svodSumPril6.N140));
                    xml.WriteEndElement();
                }
                if (sv.svodSumPril6.N150 > 0)
                {
                    xml.WriteStartElement("РасхВычУстПрав");
                    xml.WriteAttributeString("ВычПдтвРасхУстПрав", CTS_RK(sv.svodSumPril6.N150));
                    xml.WriteEndElement();
                }
                if (sv.svodSumPril6.N155 > 0)
                {
                    xml.WriteStartElement("РасхВычПродИм");
                    xml.WriteAttributeString("ВычПдтвРасхПродИм", CTS_RK(sv.svodSumPril6.N155));
                    xml.WriteEndElement();
                }

                // Closes ИмущНалВычПр.
                xml.WriteEndElement();
            }

            // (П13) НовостройкиВычеты
            if (decl.ContentSet.HasFlag(ContentTypeEnum.Inquiry) ||
                decl.ContentSet.HasFlag(ContentTypeEnum.Foreign) || decl.ContentSet.HasFlag(ContentTypeEnum.Business))
            {
                // The new-construction block requires one of the same three content flags as the
                // deduction block and a positive ConstructionObjectsQuantity. The objects
                // themselves are then read from ConstructionObjectsList; the count decides whether
                // the block is written but does not limit how many objects are.
                int n_b = decl.ConstructionDeduct.ConstructionObjectsQuantity;
                if (n_b > 0)
                {
                    xml.WriteStartElement("ИмущНалВычНов");
                    xml.WriteStartElement("РасчИмущВыч");
                    // The summary amounts are written unconditionally, zeros included, and all but
                    // one are capped at eight integer digits. The tax base S140 uses the
                    // twelve-digit CTS_RK.
                    xml.WriteAttributeString("ВычНовЗачПред", CTS_RK10(sv.svodSumPril7.S100));
                    xml.WriteAttributeString("ВычПроцЗачПред", CTS_RK10(sv.svodSumPril7.S110));
                    xml.WriteAttributeString("ВычНАУвед", CTS_RK10(sv.svodSumPril7.S120));
                    xml.WriteAttributeString("ВычНАУпр", CTS_RK10(sv.svodSumPril7.S121));
                    xml.WriteAttributeString("ПроцНАУвед", CTS_RK10(sv.svodSumPril7.S130));
                    xml.WriteAttributeString("ПроцНАУпр", CTS_RK10(sv.svodSumPril7.S131));
                    xml.WriteAttributeString("НалБаз13БезВыч", CTS_RK(sv.svodSumPril7.S140));
                    xml.WriteAttributeString("РасхНовВычНД", CTS_RK10(sv.svodSumPril7.S150));
                    xml.WriteAttributeString("ПроцВычНД", CTS_RK10(sv.svodSumPril7.S160));
                    xml.WriteAttributeString("ОстИВБезПроц", CTS_RK10(sv.svodSumPril7.S170));
                    xml.WriteAttributeString("ОстИВУплПроц", CTS_RK10(sv.svodSumPril7.S180));

                    // One СвОбъектРасх is written per construction object, in list order, each
                    // with a nested СведОбъект.
                    foreach (ConstructionObject cn in decl.ConstructionDeduct.ConstructionObjectsList)
                    {
                        xml.WriteStartElement("СвОбъектРасх");
                        xml.WriteAttributeString("КодНаимОб", ((int)cn.ObjectName).ToString());
                        // ПризнакНП depends on the relation to the owner and, except for None, on
                        // IsPensioner, with the pensioner value first: None gives "01"; User "11"
                        // or "01"; Spouse "12" or "02"; ParentUnderageUser "04" or "03";
                        // UserAndUnderageUser "14" or "13"; SpouseAndUnderageUser "24" or "23". A
                        // relation not listed writes no ПризнакНП.
                        switch (cn.RelationToOwner)
                        {
                            case RelationToOwnerTypeEnum.None: xml.WriteAttributeString("ПризнакНП", "01"); break;
                            case RelationToOwnerTypeEnum.User:
                                if (decl.ConstructionDeduct.IsPensioner)
                                    xml.WriteAttributeString("ПризнакНП", "11");
                                else
                                    xml.WriteAttributeString("ПризнакНП", "01");
                                break;
                            case RelationToOwnerTypeEnum.Spouse:
                                if (decl.ConstructionDeduct.IsPensioner)
                                    xml.WriteAttributeString("ПризнакНП", "12");
                                else
                                    xml.WriteAttributeString("ПризнакНП", "02");
                                break;
                            case RelationToOwnerTypeEnum.ParentUnderageUser:
                                if (decl.ConstructionDeduct.IsPensioner)
                                    xml.WriteAttributeString("ПризнакНП", "04");
                                else
                                    xml.WriteAttributeString("ПризнакНП", "03");
                                break;
                            case RelationToOwnerTypeEnum.UserAndUnderageUser:
                                if (decl.ConstructionDeduct.IsPensioner)
                                    xml.WriteAttributeString("ПризнакНП", "14");
                                else
                                    xml.WriteAttributeString("ПризнакНП", "13");
                                break;
                            case RelationToOwnerTypeEnum.SpouseAndUnderageUser:
                                if (decl.ConstructionDeduct.IsPensioner)
                                    xml.WriteAttributeString("ПризнакНП", "24");
                                else
                                    xml.WriteAttributeString("ПризнакНП", "23");
                                break;
                        }
                        // Investment objects carry the act date and all others the ownership
                        // registration date; exactly one of the two is written.
                        if (cn.IsInvestment)
                            xml.WriteAttributeString("ДатаАкт", cn.ActDate.ToString("dd.MM.yyyy"));
                        else
                            xml.WriteAttributeString("ДатаРегОб", cn.RegRightDate.ToString("dd.MM.yyyy"));
                        // Both amounts are written even when zero, capped at eight integer digits.
                        xml.WriteAttributeString("СумРасхФакт", CTS_RK10(cn.PrintPriceSum));
                        xml.WriteAttributeString("СумФактУплПроц", CTS_RK10(cn.CreditSum));
                        xml.WriteStartElement("СведОбъект");
                        // The acquisition method is written only for House and PartOfHouse
                        // objects, as the numeric value of HousePurchase.
                        if (cn.ObjectName == TypeBuyObjectEnum.House || cn.ObjectName == TypeBuyObjectEnum.PartOfHouse)
                            xml.WriteAttributeString("СпособПриобр", ((int)cn.HousePurchase).ToString());
                        xml.WriteAttributeString("НомерОб", cn.ObjectNumber);
                        // The location is optional: an empty string skips it, and other text is
                        // upper-cased.
                        if (cn.ObjectPlace != string.Empty)
                            xml.WriteAttributeString("СведМНОб", cn.ObjectPlace.ToUpper());
                        // Closes СведОбъект; the next call closes СвОбъектРасх.
                        xml.WriteEndElement();
                        xml.WriteEndElement();
                    }
                    // Closes РасчИмущВыч and then ИмущНалВычНов.
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
            }

            // (П14) ДоходОпрЦБ
            int n_r = sv.svodSumPril8.Spis.Count;
            // Each securities operation becomes its own ДохОперЦБ directly under НДФЛ3, with no
            // wrapper; an empty list writes nothing.
            for (int i = 0; i < n_r; i++)
            {
                xml.WriteStartElement("ДохОперЦБ");
                xml.WriteAttributeString("ВидОпер", sv.svodSumPril8.Spis[i].N10);
                // The income is always written; the two expense amounts only when positive.
                xml.WriteAttributeString("ДохСовОпер", CTS_RK(sv.svodSumPril8.Spis[i].N20));
                if (sv.svodSumPril8.Spis[i].N30 > 0)
                    xml.WriteAttributeString("РасхРеалЦБ", CTS_RK(sv.svodSumPril8.Spis[i].N30));
                if (sv.svodSumPril8.Spis[i].N40 > 0)
                    xml.WriteAttributeString("РасхУмДохОпер", CTS_RK(sv.svodSumPril8.Spis[i].N40));
                // When N50 is set, ПризУчетУбыт is "1" and up to three УчетУбыт children follow.
                // The optional deduction attributes are written in both branches before any child,
                // because once УчетУбыт is opened the writer can no longer add attributes to
                // ДохОперЦБ.
                if (sv.svodSumPril8.Spis[i].N50)
                {
                    xml.WriteAttributeString("ПризУчетУбыт", "1");
                    if (sv.svodSumPril8.Spis[i].N60 > 0)
                        xml.WriteAttributeString("ИнвВыч219.1Опер", CTS_RK(sv.svodSumPril8.Spis[i].N60));
                    if (sv.svodSumPril8.Spis[i].N70 > 0)
                        xml.WriteAttributeString("ИнвВыч219.3Опер", CTS_RK(sv.svodSumPril8.Spis[i].N70));
                    if (sv.svodSumPril8.Spis[i].N80 > 0)
                        xml.WriteAttributeString("НалВычСбер219.2", CTS_RK(sv.svodSumPril8.Spis[i].N80));
                    if (sv.svodSumPril8.Spis[i].N90 > 0)
                        xml.WriteAttributeString("ОбщСумИнвНалВыч", CTS_RK(sv.svodSumPril8.Spis[i].N90));

                    // The first loss record is always written in this branch. The second needs a
                    // non-empty N51_2, and the third also needs a non-empty N51_3, so a third
                    // record is never written without a second.
                    xml.WriteStartElement("УчетУбыт");
                    xml.WriteAttributeString("ВидОперУбыт", sv.svodSumPril8.Spis[i].N51_1);
                    xml.WriteAttributeString("УбытУмДохОпер", CTS_RK(sv.svodSumPril8.Spis[i].N52_1));
                    xml.WriteEndElement();
                    if (sv.svodSumPril8.Spis[i].N51_2 != string.Empty)
                    {
                        xml.WriteStartElement("УчетУбыт");
                        xml.WriteAttributeString("ВидОперУбыт", sv.svodSumPril8.Spis[i].N51_2);
                        xml.WriteAttributeString("УбытУмДохОпер", CTS_RK(sv.svodSumPril8.Spis[i].N52_2));
                        xml.WriteEndElement();
                        if (sv.svodSumPril8.Spis[i].N51_3 != string.Empty)
                        {
                            xml.WriteStartElement("УчетУбыт");
                            xml.WriteAttributeString("ВидОперУбыт", sv.svodSumPril8.Spis[i].N51_3);
                            xml.WriteAttributeString("УбытУмДохОпер", CTS_RK(sv.svodSumPril8.Spis[i].N52_3));
                            xml.WriteEndElement();
                        }
                    }
                }
                else
                {
                    // Without loss accounting the flag is "0" and only the optional deduction
                    // attributes are written, with no children.
                    xml.WriteAttributeString("ПризУчетУбыт", "0");
                    if (sv.svodSumPril8.Spis[i].N60 > 0)
                        xml.WriteAttributeString("ИнвВыч219.1Опер", CTS_RK(sv.svodSumPril8.Spis[i].N60));
                    if (sv.svodSumPril8.Spis[i].N70 > 0)
                        xml.WriteAttributeString("ИнвВыч219.3Опер", CTS_RK(sv.svodSumPril8.Spis[i].N70));
                    if (sv.svodSumPril8.Spis[i].N80 > 0)
                        xml.WriteAttributeString("НалВычСбер219.2", CTS_RK(sv.svodSumPril8.Spis[i].N80));
                    if (sv.svodSumPril8.Spis[i].N90 > 0)
                        xml.WriteAttributeString("ОбщСумИнвНалВыч", CTS_RK(sv.svodSumPril8.Spis[i].N90));
                }
                xml.WriteEndElement();
            }

            // (П15) ОтчетОНИ_П15
            int n2 = sv.svodSumPril1_Dop.Spis1.Count + sv.svodSumPril1_Dop.Spis2.Count + sv.svodSumPril1_Dop.Spis3.Count +
                sv.svodSumPril1_Dop.Spis4.Count + sv.svodSumPril1_Dop.Spis5.Count;
            // n2 totals the five lists, so the ДохПродОНИ wrapper appears only if at least one of
            // them has records. Inside it, records go out list by list, Spis1 through Spis5.
            if (n2 > 0)
            {
                xml.WriteStartElement("ДохПродОНИ");
                if (sv.svodSumPril1_Dop.Spis1.Count > 0)
                {
                    foreach (mbPrilAp1 rec in sv.svodSumPril1_Dop.Spis1)
                    {
                        xml.WriteStartElement("ДохОНИ");
                        // Spis1 records are written as ДохОНИ with ВидДох "1" and four amounts.
                        // Spis2 uses ВидДох "2" and writes only the contract price and the taxable
                        // income.
                        xml.WriteAttributeString("ВидДох", "1");
                        xml.WriteAttributeString("НомКадОтчуждОНИ", rec.KNum);
                        xml.WriteAttributeString("КадСтоимГодРег", CTS_RK15(rec.S30));
                        xml.WriteAttributeString("ДохПродЦенаДог", CTS_RK15(rec.S40));
                        xml.WriteAttributeString("КадСтоимКоэф", CTS_RK15(rec.S50));
                        xml.WriteAttributeString("ДохПродНалОбл", CTS_RK15(rec.S60));
                        xml.WriteEndElement();
                    }
                }
                if (sv.svodSumPril1_Dop.Spis2.Count > 0)
                {
                    foreach (mbPrilAp1 rec in sv.svodSumPril1_Dop.Spis2)
                    {
                        xml.WriteStartElement("ДохОНИ");
                        xml.WriteAttributeString("ВидДох", "2");
                        xml.WriteAttributeString("НомКадОтчуждОНИ", rec.KNum);
                        xml.WriteAttributeString("ДохПродЦенаДог", CTS_RK15(rec.S40));
                        xml.WriteAttributeString("ДохПродНалОбл", CTS_RK15(rec.S60));
                        xml.WriteEndElement();
                    }
                }
                if (sv.svodSumPril1_Dop.Spis3.Count > 0)
                {
                    foreach (mbPrilAp2 rec in sv.svodSumPril1_Dop.Spis3)
                    {
                        // Spis3 and Spis4 both become ДохТС, told apart by ВидДох "1" and "2". The
                        // vehicle type enum is padded to two digits and the make is optional.
                        xml.WriteStartElement("ДохТС");
                        xml.WriteAttributeString("ВидДох", "1");
                        xml.WriteAttributeString("ВидТС", MonthToString((int)rec.Str80));
                        if (!string.IsNullOrWhiteSpace(rec.Str90))
                            xml.WriteAttributeString("МаркаТС", rec.Str90);
                        xml.WriteAttributeString("РегЗнакТС", rec.Str100);
                        xml.WriteAttributeString("ДохПродНалОбл", CTS_RK15(rec.S110));
                        xml.WriteEndElement();
                    }
                }
                if (sv.svodSumPril1_Dop.Spis4.Count > 0)
                {
                    foreach (mbPrilAp2 rec in sv.svodSumPril1_Dop.Spis4)
                    {
                        xml.WriteStartElement("ДохТС");
                        xml.WriteAttributeString("ВидДох", "2");
                        xml.WriteAttributeString("ВидТС", MonthToString((int)rec.Str80));
                        if (!string.IsNullOrWhiteSpace(rec.Str90))
                            xml.WriteAttributeString("МаркаТС", rec.Str90);
                        xml.WriteAttributeString("РегЗнакТС", rec.Str100);
                        xml.WriteAttributeString("ДохПродНалОбл", CTS_RK15(rec.S110));
                        xml.WriteEndElement();
                    }
                }
                if (sv.svodSumPril1_Dop.Spis5.Count > 0)
                {
                    foreach (mbPrilAp3 rec in sv.svodSumPril1_Dop.Spis5)
                    {
                        // Spis5 records become ДохУстДог with the contract number, date and
                        // taxable income.
                        xml.WriteStartElement("ДохУстДог");
                        xml.WriteAttributeString("НомДог", rec.Str120);
                        xml.WriteAttributeString("ДатаДог", rec.D130.ToString("dd.MM.yyyy"));
                        xml.WriteAttributeString("ДохПродНалОбл", CTS_RK15(rec.S140));
                        xml.WriteEndElement();
                    }
                }
                xml.WriteEndElement();
            }

            // (П16) СоцИнвВычНПО
            if (sv.svodSumPril5_Dop.UniList.Count > 0)
            {
                // Written when UniList is non-empty. РасчПенсВзнос is opened unconditionally
                // inside, so it is present even if no entry has a TypePension between 1 and 5 and
                // N70 is not positive.
                xml.WriteStartElement("ВычСоцИнв219");
                xml.WriteStartElement("РасчПенсВзнос");
                // Entries with TypePension 1 to 5 become pension contribution records, and the
                // type value itself becomes ВидДоговор.
                foreach (Uni un in sv.svodSumPril5_Dop.UniList.Where(r => r.TypePension > 0 && r.TypePension <= 5))
                {
                    xml.WriteStartElement("РасчПСВВыч");
                    xml.WriteAttributeString("СумВзносУпл", CTS_RK(un.DeductSum));
                    // Convert.ToInt32 on a bool yields 1 for true and 0 for false, so ПрВыч is "1"
                    // or "0".
                    xml.WriteAttributeString("ПрВыч", Convert.ToInt32(un.IsSimplified).ToString());
                    xml.WriteStartElement("СведДогНПО");
                    xml.WriteAttributeString("ВидДоговор", un.TypePension.ToString());
                    xml.WriteAttributeString("ДатаДогНПО", un.ContractDate.ToString("dd.MM.yyyy"));
                    xml.WriteAttributeString("НомДогНПО", un.ContractNumber.ToUpper());
                    xml.WriteStartElement("СведИст");
                    xml.WriteAttributeString("Наим", un.Name.ToUpper());
                    xml.WriteAttributeString("ИННЮЛ", un.INN);
                    xml.WriteAttributeString("КПП", un.KPP);
                    // Closes СведИст, СведДогНПО and РасчПСВВыч, innermost first.
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
                // The additional contribution record is written once, from the summary's N70, and
                // only when it is positive.
                if (sv.svodSumPril5_Dop.N70 > 0)
                {
                    xml.WriteStartElement("РасчДопСВВыч");
                    xml.WriteAttributeString("СумВзносУпл", CTS_RK(sv.svodSumPril5_Dop.N70));
                    xml.WriteEndElement();
                }
                // Closes РасчПенсВзнос before the investment records, which are its siblings.
                xml.WriteEndElement();
                // Entries with TypePension above 10 become investment deduction records. Values 6
                // to 10, zero and negatives match neither filter and are not written.
                foreach (Uni un in sv.svodSumPril5_Dop.UniList.Where(r => r.TypePension > 10))
                {
                    xml.WriteStartElement("РасчСумИнвВыч");
                    // ПрОснВыч is the type minus ten, so TypePension 12 is written as "2".
                    xml.WriteAttributeString("ПрОснВыч", (un.TypePension - 10).ToString());
                    xml.WriteAttributeString("ИННЮЛ", un.INN);
                    xml.WriteAttributeString("КПП", un.KPP);
                    xml.WriteAttributeString("НаимУч", un.Name.ToUpper());
                    xml.WriteAttributeString("ДатаДог", un.ContractDate.ToString("dd.MM.yyyy"));
                    xml.WriteAttributeString("НомДог", un.ContractNumber.ToUpper());
                    xml.WriteAttributeString("ДатаОткр", un.AccountOpenDate.ToString("dd.MM.yyyy"));
                    // The total uses un.Sum, whereas the pension records use un.DeductSum.
                    xml.WriteAttributeString("ОбщСумВыч", CTS_RK(un.Sum));
                    xml.WriteAttributeString("ПрВыч", Convert.ToInt32(un.IsSimplified).ToString());
                    xml.WriteEndElement();
                }
                // Closes ВычСоцИнв219.
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            // завершение документа
            xml.WriteEndElement();
            xml.WriteEndElement();

            // Flush pushes buffered output to the file and Close releases it. The returned s1,
            // combined with the same path and ".xml", locates the written file.
            xml.Flush();
            xml.Close();
            return s1;
        }
    }
}
