/*
 * XmlDataLoader is checked against the data the program ships. Most tests read embedded resources
 * named Declaration2025.Res.*, and the others read files from the xml folder beside the test
 * binaries, built by Xml. The tests cover lookups by code, including what a missing code gives,
 * the filtering and replacing options of the list loaders, and the text format of each list entry.
 */
using InputClasses;

namespace Declaration2025.Tests;

/// <summary>
/// XmlDataLoader reads each kind of data file that ships with the program: xml/ beside it, Res/
/// embedded.
/// </summary>
public class ModelDataTests
{
    /// <summary>
    /// The path is built by plain concatenation, which relies on BaseDirectory ending in a
    /// separator. The forward slash is accepted on both Windows and Unix.
    /// </summary>
    private static string Xml(string name) => AppContext.BaseDirectory + "xml/" + name;

    [Fact]
    public void Deduction_MaxSumIsReadWithRuRules_AndAMissingCodeGivesNothing()
    {
        // The result is a (code, max sum) tuple.
        Assert.Equal(("501", 4000m), XmlDataLoader.GetMaxSumAndCode("Declaration2025.Res.V2720.xml", "501"));
        // An unknown code yields a pair of nulls rather than an exception.
        Assert.Equal((null, null), XmlDataLoader.GetMaxSumAndCode("Declaration2025.Res.V2720.xml", "999"));
        var norm = XmlDataLoader.GetOneDeduct("Declaration2025.Res.V2201.xml", "405");
        Assert.Equal("20", norm.Stav);
        Assert.False(norm.Enabled);
    }

    [Fact]
    public void EveryIncomeCodeWithDeductions_HasItsDeductionList()
    {
        var loader = new XmlDataLoader();
        // Distinct keeps a repeated code from loading the same resource twice. Each code maps to
        // the resource Declaration2025.Res.V{code}.xml.
        foreach (var code in IncomeConst.HasDeductCodes.Distinct())
            Assert.NotEmpty(loader.LoadDeductionsFromXml("Declaration2025.Res.V" + code + ".xml"));
    }

    [Fact]
    public void Inspections_AreCodeAndName()
    {
        var list = new XmlDataLoader().LoadInspectionNumbersFromXML(Xml("InspectionNumbers.xml"));
        Assert.Contains("7701 Инспекция ФНС России № 1 по г. Москве", list);
        // Every entry has the form of four digits, a space, then the name.
        Assert.All(list, s => Assert.Matches(@"^\d{4} \S", s));
    }

    [Fact]
    public void Oksm_Last999IsReplacedOrDropped_AndACodeFindsItsName()
    {
        var loader = new XmlDataLoader();
        var path = Xml("OKSM.xml");
        // By default the 999 entry stays last with its own text. Change replaces that text, and
        // Del removes the entry, so the entry before it becomes last.
        Assert.Equal("999 ЛИЦО БЕЗ ГРАЖДАНСТВА", loader.LoadOKSMFromXml(path).Last());
        Assert.Equal("999 ВЫПЛАТА ПРОИЗВОДИЛАСЬ В НАТУРАЛЬНОЙ ФОРМЕ", loader.LoadOKSMFromXml(path, XmlDataLoader.WhatDoWith999Type.Change).Last());
        Assert.Equal("896 ЮЖНАЯ ОСЕТИЯ", loader.LoadOKSMFromXml(path, XmlDataLoader.WhatDoWith999Type.Del).Last());
        // The lookup returns the name alone, without the code.
        Assert.Equal("РОССИЯ", loader.FindOKSMFromXml(path, "643"));
    }

    [Fact]
    public void CurrencyRate_ExactDateOrTheLatestEarlierOne()
    {
        var loader = new XmlDataLoader();
        var path = Xml("CurrencyRates.xml");
        // Each result is the quantity and the rate joined by a space. A date before every rate in
        // the file gives just that space, as the third call shows.
        Assert.Equal("1 101,6797", loader.LoadRateAndQuantityIncomeFromXML(path, new DateTime(2025, 1, 1), "840"));
        // On a date with no rate of its own, the latest earlier rate is used. Only the start is
        // compared because more text follows.
        Assert.StartsWith("100 19,3800 ", loader.LoadRateAndQuantityIncomeFromXML(path, new DateTime(2025, 3, 15), "398"));
        Assert.Equal(" ", loader.LoadRateAndQuantityIncomeFromXML(path, new DateTime(2024, 12, 1), "840"));
        Assert.Contains("978 Евро", loader.LoadCountryCodesFromXML(path));
    }

    [Fact]
    public void IdentityDocuments_CarryTheirMask()
    {
        // A document entry is its code and name, then a dollar sign, then the input mask for its
        // number.
        Assert.Contains("21 Паспорт гражданина Российской Федерации$99 99 999999",
            new XmlDataLoader().LoadDULFromXML("Declaration2025.Res.SpDUL.xml"));
    }

    [Fact]
    public void IncomeCodes_ForeignListAndTheResidentListOfARate()
    {
        var loader = new XmlDataLoader();
        var foreign = loader.LoadIncomesFromXml("Declaration2025.Res.Incomes.xml", 1);
        Assert.Contains(foreign, i => i.Code == "1010");
        Assert.Contains(foreign, i => i.Code == "2790" && i.Free);
        // Blank row rather than a missing one, so Last() is compared against an empty code.
        Assert.Equal("", foreign.Last().Code);   // more than 12 codes: a blank row closes the list
        var at18 = loader.LoadIncomesFromXml("Declaration2025.Res.Incomes.xml", "18", true, true, TypeDeclEnum.Simple, false);
        Assert.Contains(at18, i => i.Code == "2000");
        Assert.DoesNotContain(at18, i => i.Code == "1530");
        var other = loader.LoadIncomesFromXml("Declaration2025.Res.Incomes.xml", "", true, true, TypeDeclEnum.Simple, false);
        // An empty rate string selects a fixed group of four codes; blank rows are dropped before
        // the ordered comparison.
        Assert.Equal(new[] { "2610", "2740", "1110", "1120" }.OrderBy(c => c), other.Where(i => i.Code != "").Select(i => i.Code).OrderBy(c => c));
    }
}
