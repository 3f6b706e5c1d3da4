using System.Text;
using System.Xml.Linq;
using Declaration2025.ViewModels;
using InputClasses;
using LogicClasses;
using MathFunc;
using Newtonsoft.Json;

namespace Declaration2025.Tests;

/// <summary>
/// The declaration model: SvodSum and the 3-NDFL XML export, the .de5 file, the data files and the
/// INN check.
/// </summary>
public class ModelTests
{
    /// <summary>
    /// A resident with wages (code 2000) from two employers, medical costs of 100 000 (social) and a
    /// flat bought in 2025 for 500 000 (property).
    /// </summary>
    internal static DeclarationClass Resident()
    {
        var d = new DeclarationClass { InspectionNumber = "7701" };
        d.PersonInfo.SurName = "Иванов";
        d.PersonInfo.Name = "Иван";
        d.PersonInfo.INN = "500100732259";
        d.PersonInfo.OKTMO = "45382000";
        AddSource(d, "7707083893", "ПАО СБЕРБАНК", "45397000", 600000m, 78000m);
        AddSource(d, "7702070139", "БАНК ВТБ (ПАО)", "45318000", 400000m, 52000m);
        d.IsSocialDeducts = true;
        d.SocialDeduct.MedicalSum = 100000m;
        d.IsConstructionDeducts = true;
        var flat = d.ConstructionDeduct.ConstructionObjectsList[d.ConstructionDeduct.AddConstructionObject()];
        flat.ObjectName = TypeBuyObjectEnum.Flat;
        flat.HousePurchase = TypeHousePurchaseEnum.Buy;
        flat.RegRightDate = flat.ActDate = new DateTime(2025, 3, 1);
        flat.PriceSum = 500000m;
        return d;
    }

    private static void AddSource(DeclarationClass d, string inn, string name, string oktmo, decimal income, decimal held)
    {
        var s = d.SourseInfoList[d.AddSourseInfo()];
        s.INN = inn;
        s.KPP = "773601001";
        s.OKTMO = oktmo;
        s.SourseName = name;
        s.Income13List.Add(new Income13 { IncomeCod = "2000", IncomeSum = income, Month = 1 });
        s.IncomeSum13 = income;
        s.HoldSum13 = held;
    }

    /// <summary>
    /// By the code's rules: incomes 600 000 + 400 000 = 1 000 000 of kind 010 (group 01); the social
    /// deduction 100 000 (within 150 000) and the property deduction 500 000 (within 2 000 000 and
    /// within the 900 000 left) give deductions of 600 000, a base of 400 000 and a tax of 13 % =
    /// 52 000; withheld 78 000 + 52 000 = 130 000, so 130 000 - 52 000 = 78 000 is refunded.
    /// </summary>
    [Fact]
    public void ResidentDeclaration_IsExportedAsXmlWithTheComputedSums()
    {
        var decl = Resident();
        var sv = new SvodSum();
        Assert.True(sv.MakeSvodSum(decl));

        var dir = Directory.CreateTempSubdirectory("model").FullName + Path.DirectorySeparatorChar;
        string name = ExportXML.MakeXML_25_1(decl, sv, dir);

        Assert.StartsWith("NO_NDFL3_7701_7701_500100732259_" + DateTime.Now.ToString("yyyyMMdd") + "_", name);
        byte[] bytes = File.ReadAllBytes(dir + name + ".xml");
        Assert.Contains("encoding=\"windows-1251\"", Encoding.ASCII.GetString(bytes, 0, 60));
        var doc = XDocument.Parse(Encoding.GetEncoding("windows-1251").GetString(bytes));
        var file = doc.Root!;
        Assert.Equal(name, (string?)file.Attribute("ИдФайл"));
        Assert.Equal("1151020", (string?)file.Element("Документ")!.Attribute("КНД"));

        var baseCalc = doc.Descendants("НалБаза").Single(e => (string?)e.Attribute("ГрупДоход") == "01");
        var b = baseCalc.Element("РасчНалБаза")!;
        Assert.Equal("1000000.00", (string?)b.Attribute("СумДох"));
        Assert.Equal("600000.00", (string?)b.Attribute("СумНалВыч"));
        Assert.Equal("400000.00", (string?)b.Attribute("НалБаза"));
        var t = baseCalc.Element("РасчНалПУ")!;
        Assert.Equal("52000", (string?)t.Attribute("Исчисл"));
        Assert.Equal("130000", (string?)t.Attribute("Удерж"));
        Assert.Equal("0", (string?)t.Attribute("ПодлУпл"));
        Assert.Equal("78000", (string?)t.Attribute("ПодлВозв"));

        // The refund is taken from the tax the first source withheld, at that source's OKTMO.
        var total = Assert.Single(doc.Descendants("СумНалПуИскл227"));
        Assert.Equal("18210102010011000110", (string?)total.Attribute("КБК"));
        Assert.Equal("45397000", (string?)total.Attribute("ОКТМО"));
        Assert.Equal("78000", (string?)total.Attribute("ПодлВозв"));

        var sources = doc.Descendants("ДоходИстРФ").ToList();
        Assert.Equal(new[] { "600000.00", "400000.00" }, sources.Select(e => (string?)e.Attribute("Доход")));
        Assert.Equal(new[] { "78000", "52000" }, sources.Select(e => (string?)e.Attribute("НалУдерж")));
        Assert.Equal("ПАО СБЕРБАНК", (string?)sources[0].Element("ИстЮЛ")!.Attribute("Наим"));

        Assert.Equal("100000.00", (string?)doc.Descendants("РасчВычСоц219.2").Single().Attribute("ОбщВычСоциал"));
        var property = doc.Descendants("РасчИмущВыч").Single();
        Assert.Equal("900000.00", (string?)property.Attribute("НалБаз13БезВыч"));
        Assert.Equal("500000.00", (string?)property.Attribute("РасхНовВычНД"));
        Assert.Equal("0.00", (string?)property.Attribute("ОстИВБезПроц"));
    }

    /// <summary>
    /// Deductions above the income: the base goes to zero, all the withheld tax comes back, each
    /// source's part at its own OKTMO, and the unused property deduction is carried over
    /// (2 000 000 - 900 000 = 1 100 000).
    /// </summary>
    [Fact]
    public void PropertyDeductionAboveTheIncome_RefundsAllWithheldTaxAndCarriesTheRestOver()
    {
        var decl = Resident();
        decl.ConstructionDeduct.ConstructionObjectsList[0].PriceSum = 3000000m;
        var sv = new SvodSum();
        Assert.True(sv.MakeSvodSum(decl));

        Assert.Equal(900000m, sv.svodSumPril7.S150);
        Assert.Equal(1100000m, sv.svodSumPril7.S170);
        Assert.Equal(0m, sv.Group01.N6);
        Assert.Equal(130000m, sv.Group01.N16);
        Assert.Equal(new[] { ("45397000", 78000m), ("45318000", 52000m) },
            sv.svodSumR1.ListP1.Select(r => (r.OKTMO, r.Vozvrat)));
    }

    /// <summary>
    /// Dividends of 100 000 with 13 000 withheld at one source, and a sale of 1 000 000 (code 2792,
    /// no deduction) with nothing withheld at the other: the sale's 13 % is the whole sum to pay,
    /// under the KBK of kind 032, the dividends' own tax being fully withheld.
    /// </summary>
    [Fact]
    public void UnwithheldSaleBesideWithheldDividends_IsPaidInFullUnderTheSaleKbk()
    {
        var decl = new DeclarationClass { InspectionNumber = "7701" };
        AddSource(decl, "7707083893", "ПАО СБЕРБАНК", "45397000", 100000m, 13000m);
        decl.SourseInfoList[0].Income13List[0].IncomeCod = "1010";
        AddSource(decl, "7702070139", "БАНК ВТБ (ПАО)", "45318000", 1000000m, 0m);
        var sale = decl.SourseInfoList[1].Income13List[0];
        sale.IncomeCod = "2792";
        sale.SubtractCod = "999";

        var row = Assert.Single(TestApp.Svod(decl).svodSumR1.ListP1);
        Assert.Equal(("18210102240011000110", 130000m, 0m), (row.KBK, row.Uplata, row.Vozvrat));
    }

    /// <summary>
    /// The resident with a foreign income row and an income 1542 with deduction code 905 (row 120 of
    /// appendix 6) on the second source: a second MakeSvodSum on the same SvodSum gives what the
    /// first gave.
    /// </summary>
    [Fact]
    public void MakeSvodSumTwice_GivesTheSameSums()
    {
        var decl = Resident();
        decl.SourseInfoList[1].Income13List.Add(new Income13 { IncomeCod = "1542", IncomeSum = 200000m, SubtractCod = "905", SubtractSum = 100000m, Month = 1 });
        decl.CurrencyIncomeList.Add(new CurrencyIncome
        {
            IncomeCod = "1010", SourseName = "Apple Inc.", CountryCode1 = "840", CountryCode2 = "840", CurrencyCode = "840",
            IncomeSum = 1000m, IncomeRoubleSum = 90000m, TaxRate = 10, TaxCurrencySum = 100m, TaxRoubleSum = 9000m
        });
        var sv = TestApp.Svod(decl);
        var once = sv.svodSumR1.ListP1.Select(r => (r.KBK, r.OKTMO, r.Uplata, r.Vozvrat)).ToList();

        Assert.True(sv.MakeSvodSum(decl));
        Assert.Equal(once, sv.svodSumR1.ListP1.Select(r => (r.KBK, r.OKTMO, r.Uplata, r.Vozvrat)));
        Assert.Single(sv.svodSumPril2.SpisDoh);
        Assert.Equal(100000m, sv.svodSumPril6.N120);
    }

    /// <summary>The .de5 file: indented Newtonsoft JSON of the declaration, as MainWindowViewModel saves and loads it.</summary>
    [Fact]
    public void De5RoundTrip_KeepsTheDeclaration()
    {
        var decl = Resident();
        string json = JsonConvert.SerializeObject(decl, Formatting.Indented);
        var back = JsonConvert.DeserializeObject<DeclarationClass>(json)!;

        Assert.Equal(json, JsonConvert.SerializeObject(back, Formatting.Indented));
        Assert.Equal(2, back.SourseInfoList.Count);
        Assert.Equal(400000m, back.SourseInfoList[1].Income13List.Single().IncomeSum);
        Assert.Equal(100000m, back.SocialDeduct.MedicalSum);
        Assert.Equal(500000m, back.ConstructionDeduct.ConstructionObjectsList.Single().PriceSum);
    }

    [Fact]
    public void BasicChecks_AcceptsValidInnAndRefusesWrongCheckDigit()
    {
        Assert.Equal(0, BasicChecks.CheckINN("500100732259", CheckInnTypeEnum.FInn));
        Assert.Equal(0, BasicChecks.CheckINN("7707083893", CheckInnTypeEnum.Both));
        Assert.Equal(5, BasicChecks.CheckINN("500100732258", CheckInnTypeEnum.Both));
        Assert.Equal(4, BasicChecks.CheckINN("7707083893", CheckInnTypeEnum.FInn));
    }
}
