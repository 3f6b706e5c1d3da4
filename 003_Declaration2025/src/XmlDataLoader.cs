/*
 * Reads reference lists from XML with LINQ to XML: inspections, deduction and income codes,
 * countries, currency rates and identity document types. Some methods load from a file path after
 * checking that the file exists. Others load a manifest resource stream of the executing assembly,
 * so their path argument is a resource name. Results are either "code name" strings or
 * DeductionXML/IncomeXML objects filled from attributes, with booleans read from "True"/"False"
 * text and sums parsed in ru-RU culture, where the decimal separator is a comma. No state is kept,
 * so each call reloads its document.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using Declaration2025.input_classes;
using System.Reflection;
using System.Globalization;
using InputClasses;

public class XmlDataLoader
{
    /// <summary>
    /// Produces one "Code text" string per Inspection element. A missing Code attribute leaves a
    /// leading space.
    /// </summary>
    public List<string> LoadInspectionNumbersFromXML(string filePath)
    {
        if (!File.Exists(filePath))
            throw new FileNotFoundException($"The file {filePath} does not exist.");

        List<string> result = new List<string>();

        // Загружаем XML-документ
        XDocument doc = XDocument.Load(filePath);

        var inspections = doc.Descendants("Inspection").Select(x => x.Attribute("Code")?.Value + " " + x.Value ).ToList();

        return inspections;
    }
    /// <summary>
    /// Finds the first Deduction with the given Code in an embedded resource and returns its code
    /// and MaxSum, with a missing MaxSum read as 0. Returns (null, null) when nothing matches. It
    /// also returns (null, null) on any exception, including a missing resource, an element without
    /// a Code attribute, or an unparsable sum.
    /// </summary>
    public static (string Code, decimal? MaxSum) GetMaxSumAndCode(string filepath, string code)
    {
        try
        {
           
            XDocument doc = XDocument.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream(filepath));

            var result = doc.Descendants("Deduction")
                .FirstOrDefault(x => x.Attribute("Code").Value == code);

            if (result != null)
            {
                var maxsum = result.Attribute("MaxSum")?.Value;
                return (result.Attribute("Code").Value, Convert.ToDecimal(result.Attribute("MaxSum")?.Value ?? "0", CultureInfo.GetCultureInfo("ru-RU")));
            }
            else
            {
                return (null, null);
            }
        }
        catch (Exception ex)
        {
            return (null,null);
        }
    }
    /// <summary>
    /// Returns the first matching Deduction as a DeductionXML, or null. There is no catch here, so
    /// load and parse errors reach the caller. A missing boolean attribute becomes false, but other
    /// text besides true/false in any case makes bool.Parse throw.
    /// </summary>
    public static DeductionXML GetOneDeduct(string filepath, string code)
    {
        XDocument doc = XDocument.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream(filepath));

        var result1 = doc.Descendants("Deduction")
            .FirstOrDefault(x => x.Attribute("Code")?.Value == code);
        if (result1 != null)
        {
            return new Declaration2025.input_classes.DeductionXML
            {
                Code = result1.Attribute("Code")?.Value,
                Name = result1.Attribute("Name")?.Value,
                Stav = result1.Attribute("Stav")?.Value,
                Visible = bool.Parse(result1.Attribute("Visible")?.Value ?? "false"),
                Enabled = bool.Parse(result1.Attribute("Enabled")?.Value ?? "false"),
                Equivalent = bool.Parse(result1.Attribute("Equivalent")?.Value ?? "false"),
                MaxSum = Convert.ToDecimal(result1.Attribute("MaxSum")?.Value ?? "0", CultureInfo.GetCultureInfo("ru-RU"))
            };
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Only type 1 selects anything: incomes whose Foreign attribute is exactly "True". Any other
    /// type returns an empty list. The list is sorted by AdditionalPriority as text.
    /// </summary>
    public List<IncomeXML> LoadIncomesFromXml(string filePath, int type)
    {
        List<IncomeXML> result = new List<IncomeXML>();

        XDocument doc = XDocument.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream(filePath));
        if (type == 1)
        {
            result = doc.Descendants("Income")
                        .Where(x => x.Attribute("Foreign")?.Value == "True")
                        .Select(x => new IncomeXML
                        {

                            Stav = x.Attribute("Stav")?.Value,
                            Code = x.Attribute("Code")?.Value,
                            RF = bool.Parse(x.Attribute("RF")?.Value ?? "false"),
                            Foreign = bool.Parse(x.Attribute("Foreign")?.Value ?? "false"),
                            NRez = bool.Parse(x.Attribute("NRez")?.Value ?? "false"),
                            Name = x.Attribute("Name")?.Value,
                            BasicPriority = x.Attribute("BasicPriority")?.Value,
                            AdditionalPriority = x.Attribute("AdditionalPriority")?.Value,
                            HasDeduct = bool.Parse(x.Attribute("HasDeduct")?.Value ?? "false"),
                            Free = bool.Parse(x.Attribute("Free")?.Value ?? "false")

                        })
                        .OrderBy(x => x.AdditionalPriority).ToList();
        }
        // A list longer than 12 gets one empty IncomeXML appended at the end, so 13 items become
        // 14. Shorter lists are returned unchanged.
        if (result.Count > 12)
        {
            IncomeXML new_code = new IncomeXML();
            result.Add(new_code);
        }
        return result;
    }
    /// <summary>
    /// Filters Income elements by declaration type, rate text and flags. Unlike the other overload,
    /// booleans use TryParse, so bad text becomes false, and Free is never set.
    /// </summary>
    public List<IncomeXML> LoadIncomesFromXml(string filePath, string stav, bool? RF, bool? NRez, TypeDeclEnum typeDeclEnum, bool isIT)
    {
        List<IncomeXML> result = new List<IncomeXML>();
        result = XDocument.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream(filePath)).Descendants("Income").Where(x =>
        {
            var stav2 = x.Attribute("Stav")?.Value;
            var RF2 = x.Attribute("RF")?.Value;
            var NRez2 = x.Attribute("NRez")?.Value;
            var NRez13 = x.Attribute("NRez13")?.Value;
            // A missing IT attribute counts as "False", so it can be compared with
            // isIT.ToString().
            var IT = x.Attribute("IT")?.Value == null ? "False" : x.Attribute("IT")?.Value;
            // For NeRez with isIT, only IT="True" incomes match, and only when stav is "30".
            // Without isIT, stav "30" matches on the NRez attribute text. Any other stav needs its
            // text inside Stav, NRez13="True" and a matching IT flag.
            if (typeDeclEnum == TypeDeclEnum.NeRez)
            {

                if (isIT)
                {
                    return IT == "True" && stav == "30";
                }
                else
                {
                    if (stav == "30")
                    {
                        // NRez.ToString() gives "True" or "False", or an empty string when NRez is
                        // null.
                        return NRez2 == NRez.ToString();
                    }
                    else
                    {
                        return stav2.Contains(stav) && NRez13 == "True" && IT.ToString() == isIT.ToString();
                    }
                }
            }
            else
            {
                // An empty stav selects rates exactly equal to 9, 35 or 77 whose IT flag matches
                // isIT.
                if (stav == "")
                {
                    return new string[] { "9", "35", "77" }.Contains(stav2) && IT.ToString() == isIT.ToString();
                }
                else
                {
                    if (isIT)
                    {
                        // Contains is a substring test, so stav "3" also matches Stav values "30",
                        // "35" and "13".
                        return stav2.Contains(stav) && IT == "True";
                    }
                    else
                    {
                        // A null RF becomes an empty string, so it only matches an RF attribute
                        // whose value is empty.
                        return stav2.Contains(stav) && RF2 == RF.ToString();
                    }
                }
            }


        }).Select(x =>
        {
            bool typ1;
            bool typ2;
            bool typ3;
            bool typ4;
            // After sorting by AdditionalPriority as text, DistinctBy keeps the first element for
            // each Code. The survivor is the one with the lowest priority text, where "10" sorts
            // before "9".
            return new IncomeXML
            {
                Stav = x.Attribute("Stav")?.Value,
                Code = x.Attribute("Code")?.Value,
                RF = bool.TryParse(x.Attribute("RF")?.Value, out typ1) ? typ1 : false,
                Foreign = bool.TryParse(x.Attribute("Foreign")?.Value, out typ2) ? typ2 : false,
                NRez = bool.TryParse(x.Attribute("NRez")?.Value, out typ3) ? typ3 : false,
                Name = x.Attribute("Name")?.Value,
                BasicPriority = x.Attribute("BasicPriority")?.Value,
                AdditionalPriority = x.Attribute("AdditionalPriority")?.Value,
                HasDeduct = bool.TryParse(x.Attribute("HasDeduct")?.Value, out typ4) ? typ4 : false
            };
        }).OrderBy(x => x.AdditionalPriority).DistinctBy(x => x.Code).ToList();

        if (result.Count > 12)
        {
            IncomeXML new_code = new IncomeXML();
            result.Add(new_code);
        }
        return result;
    }
      
    /// <summary>
    /// Maps every Deduction element in the resource with no filtering, using the same attribute
    /// defaults as GetOneDeduct.
    /// </summary>
    public List<DeductionXML> LoadDeductionsFromXml(string filePath)
    {
        List<DeductionXML> result = new List<DeductionXML>();
        XDocument doc = XDocument.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream(filePath));
        return doc.Descendants("Deduction")
                            .Select(x => new DeductionXML
                            {   
                                Code = x.Attribute("Code")?.Value,
                                Name = x.Attribute("Name")?.Value,
                                Stav = x.Attribute("Stav")?.Value,
                                Visible = bool.Parse(x.Attribute("Visible")?.Value ?? "false"),
                                Enabled = bool.Parse(x.Attribute("Enabled")?.Value ?? "false"),
                                Equivalent = bool.Parse(x.Attribute("Equivalent")?.Value ?? "false"),
                                MaxSum = Convert.ToDecimal(x.Attribute("MaxSum") ?.Value ?? "0",CultureInfo.GetCultureInfo("ru-RU"))
                            }).ToList();

    }
  
    /// <summary>
    /// Builds "Code name" strings for every Country. The last entry of the list is then kept (Add),
    /// replaced with a fixed 999 entry (Change), or removed (Del).
    /// </summary>
    public List<string> LoadOKSMFromXml(string filePath, WhatDoWith999Type No999 = WhatDoWith999Type.Add)
    {
        if (!File.Exists(filePath))
            throw new FileNotFoundException($"The file {filePath} does not exist.");

        List<string> result = new List<string>();


        result = XDocument.Load(filePath).Descendants("Country").Select(x => x.Attribute("Code")?.Value + " " + x.Value).ToList();

        // The count test keeps RemoveAt from running on an empty list.
        if (result.Count > 0)
        {
            switch (No999)
            {
                case WhatDoWith999Type.Add:
                    break;
                case WhatDoWith999Type.Change:
                    result.RemoveAt(result.Count - 1);
                    result.Add($"999 ВЫПЛАТА ПРОИЗВОДИЛАСЬ В НАТУРАЛЬНОЙ ФОРМЕ");
                    break;
                case WhatDoWith999Type.Del:
                    result.RemoveAt(result.Count - 1);
                    break;
                default:
                    break;
            }
        }
        return result;


    }
    public string FindOKSMFromXml(string filePath, string val)
    {
        if (!File.Exists(filePath))
            throw new FileNotFoundException($"The file {filePath} does not exist.");

        List<string> result = new List<string>();


        // Only the attribute value is trimmed, so a val with surrounding spaces finds nothing and
        // the method returns an empty string.
        var result1 = XDocument.Load(filePath).Descendants("Country").Where(x => x.Attribute("Code")?.Value.Trim() == val).FirstOrDefault();

        if (result1 != null)
        {
            return result1.Value;
        }
        else
        {
            return "";
        }


    }
    /// <summary>
    /// Looks up the Currency whose Code equals countryCode. An exact date match returns "Quantity
    /// Rate". Otherwise the method falls back to the nearest earlier date and returns "Quantity
    /// Rate Date", where Date is DateTime.ToString in the current culture. If there is no match at
    /// all, it returns a single space.
    /// </summary>
    public string LoadRateAndQuantityIncomeFromXML(string filePath, DateTime date, string countryCode)
    {
        if (!File.Exists(filePath))
            throw new FileNotFoundException($"The file {filePath} does not exist.");

        var result1 = XDocument.Load(filePath)
                               .Descendants("Currency")
                               .FirstOrDefault(c => c.Attribute("Code").Value == countryCode);
        if (result1 != null)
        {
            var findTender = result1.Descendants("TendersDateRate")
                          .FirstOrDefault(t => t.Attribute("Date").Value == date.ToString("dd.MM.yyyy"));
            if (findTender != null)
            {
                string t = findTender.Attribute("Rate").Value;
                return $"{findTender.Attribute("Quantity").Value} {t}";
            }
            else
            {
                // Among dates on or before the requested one, the smallest absolute distance is
                // the latest date. For a request of 15.03 with entries 10.03, 14.03 and 20.03, it
                // picks 14.03, because 20.03 is filtered out.
                var closestTender = result1.Descendants("TendersDateRate")
                       .Select(t => new
                       {
                           Date = DateTime.ParseExact(t.Attribute("Date").Value, "dd.MM.yyyy", null),
                           Rate = t.Attribute("Rate").Value,
                           Quantity = t.Attribute("Quantity").Value
                       })
                       .ToList()
                       .Where(r => r.Date <= date)
                       .OrderBy(t => Math.Abs((t.Date - date).Ticks))
                       .FirstOrDefault();

                if (closestTender != null)
                {
                    return $"{closestTender.Quantity} {closestTender.Rate} {closestTender.Date}";
                }
            }
        }




        return " ";
    }
    public List<string> LoadCountryCodesFromXML(string filePath)
    {
        if (!File.Exists(filePath))
            throw new FileNotFoundException($"The file {filePath} does not exist.");



        // Загружаем XML-документ
        XDocument doc = XDocument.Load(filePath);

        // Every Currency element must have Code and Name attributes, or Value throws.
        var countryCodes = doc.Descendants("Currency").Select(c => c.Attribute("Code").Value + " " + c.Attribute("Name").Value).ToList();

        return countryCodes;
    }



    /// <summary>
    /// Returns "Kod Name$Mask" per SpDUL element from an embedded resource, so the mask text comes
    /// after a "$".
    /// </summary>
    public List<string> LoadDULFromXML(string filePath)
    {
        
        List<string> result = new List<string>();

       

        // Загружаем XML-документ
        XDocument doc = XDocument.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream(filePath));

        var result1 = doc.Descendants("SpDUL")
                .Select(x => x.Attribute("Kod")?.Value + " " + x.Attribute("Name")?.Value + "$" + x.Attribute("Mask")?.Value).ToList();

        return result1;



    }
   
    /// <summary>
    /// Members start at 1, so default(WhatDoWith999Type) matches no case in LoadOKSMFromXml and
    /// leaves the list untouched.
    /// </summary>
    public enum WhatDoWith999Type { Add = 1, Change, Del }
}
