using System.Collections.ObjectModel;
using System.Linq.Expressions;
using Newtonsoft.Json;

#region Общее
namespace InputClasses
{
    /// <summary>
    /// This is the base of the income hierarchy. Every income row also carries a deduction code and
    /// sum, so an income and the deduction applied to it sit in one object.
    /// </summary>
    public class Deduct
    {
        public string SubtractCod { get; set; }        //Код Вычета
        public decimal SubtractSum { get; set; }       //Сумма Вычета
        /// <summary>
        /// The formatted string is left out of JSON because it is derived from SubtractSum. Format
        /// "N2" uses the current culture, so group and decimal separators vary by machine.
        /// </summary>
        [JsonIgnore]
        public string SubtractSumStr => SubtractSum.ToString("N2");

        public Deduct()
        {
            SubtractCod = string.Empty;
            SubtractSum = 0;
        }
    }
    /// <summary>
    /// The Str property below is left out of the file in the same way, and only the decimal sum is
    /// saved.
    /// </summary>
    public class Income : Deduct
    {
        public string IncomeCod { get; set; }          //Код дохода
        public decimal IncomeSum { get; set; }         //Сумма дохода
        [JsonIgnore]
        public string IncomeSumStr => IncomeSum.ToString("N2");
        
        public Income()
        {
            IncomeCod = string.Empty;
            IncomeSum = 0;
        }
    }
    /// <summary>
    /// Month is a byte that starts at 1. Nothing here holds it to the range 1 to 12.
    /// </summary>
    public class Income15 : Income
    {
        public DateTime AgrDate { get; set; }
        public string AgrNumber { get; set; }          //Номер выплаты в размере 1400/2800
        public byte Month { get; set; }                //за какой месяц оплата
        public Income15()
        {
            AgrDate = new DateTime(2025, 1, 1);
            AgrNumber = string.Empty;
            Month = 1;
        }
    }
    /// <summary>
    /// This class adds no fields of its own. It exists as its own type so that its list in
    /// SourseInfo stays apart from Income15List. Setting Month again repeats the base class
    /// default.
    /// </summary>
    public class Income182022 : Income15
    {
        public Income182022()
        {
            Month = 1;
        }
    }
    /// <summary>
    /// Income13 inherits from Income15, so property-sale rows also carry AgrDate, AgrNumber and
    /// Month. TransportCode starts as NotUse, which marks a row with no vehicle.
    /// </summary>
    public class Income13 : Income15
    {
        public decimal AgreementPrice { get; set; }    //Начальная (выкупная) стоимость
        public string CadastralNumber { get; set; }    //Кодастровый номер объекта
        public decimal CadastralPrice { get; set; }    //Кадастровая стоимость объекта
        public bool CadastralMult { get; set; }        //Кадастровая стоимость умножается на Кадастровый Коэффициент из ФНС
        public TransportCodeEnum TransportCode { get; set; }     //Код транспортного средства
        public string TransportModel { get; set; }     //Марка транспортного средства
        public string TransportStateRegistrationNumber { get; set; }    //Гос номер транспортного средства

        public Income13()
        {
            TransportCode = TransportCodeEnum.NotUse;
            TransportModel = string.Empty;
            TransportStateRegistrationNumber = string.Empty;
            AgreementPrice = 0;
            CadastralNumber = string.Empty;
            CadastralPrice = 0;
            CadastralMult = false;
        }
    }
    /// <summary>
    /// IncomeOther sits at the end of the chain and so carries every field above it. TaxRate is a
    /// whole-number ushort and starts at 0.
    /// </summary>
    public class IncomeOther : Income13
    {
        public ushort TaxRate { get; set; }                 //Удержанная ставка
        public decimal HoldSum { get; set; }        //Сумма удержанного НДФЛ
        [JsonIgnore]
        public string HoldSumStr => HoldSum.ToString("N2");
        public IncomeOther()
        {
            TaxRate = 0;
            HoldSum = 0;
        }
    }
    #endregion
    #region По видам источников
    /// <summary>
    /// This class holds one payment source. IsUL starts true, so a new source counts as a legal
    /// entity until it is changed.
    /// </summary>
    public class SourseInfo
    {
        public bool IsUL { get; set; }                      //Источник выплат - ЮЛ
        public string INN { get; set; }                     //Инн Источника выплат
        public string KPP { get; set; }                     //КПП Источника выплат
        public string OKTMO { get; set; }                   //ОКТМО источника выплат
        public string SourseName { get; set; }              //Наименование источника выплат полное
        public bool IsPrimaryWork { get; set; }             //ПризнНалоговогоАгента работа по основному месту
        public bool IsInvestTov { get; set; }               //ПризнВыплат Признак выплат за инвестиционные товары
        public ObservableCollection<Income13> Income13List { get; set; }     //Доходы при продаже имущества
        public ObservableCollection<Income15> Income15List { get; set; }     //Выплаты по ст.213.5
        public ObservableCollection<Income182022> Income182022List { get; set; }     //Выплаты по ст.218.2.2
        public ObservableCollection<IncomeOther> IncomeOtherList { get; set; }//Другие доходы
        public ObservableCollection<Deduct> SSCDeductList { get; set; }       //Примененные вычеты
        /// <summary>
        /// These per-rate totals are plain stored values. Nothing here works them out from the
        /// income lists, so whatever code edits the lists must keep the totals in step.
        /// </summary>
        public decimal IncomeSum13 { get; set; }            //Доходы Доходы при продаже имущества. Доходы
        public decimal IncomeSum15 { get; set; }            //Доходы Выплаты по ст.213.5. Доходы
        public decimal IncomeSum182022 { get; set; }           //Доходы Выплаты по ст.218.2.2. Доходы
        public decimal IncomeSumOther { get; set; }         //Доходы Другие доходы. Доходы
        public decimal HoldSum13 { get; set; }              //Удержано НДФЛ по основной ставке Доходы при продаже имущества. Удержанная сумма налога
        public decimal HoldSum15 { get; set; }              //Удержано НДФЛ по ставке 15% Выплаты по ст.213.5. Удержанная сумма налога
        public decimal HoldSum18 { get; set; }              //Удержано НДФЛ по ставке 18% Выплаты по ст.218.2.2. Удержанная сумма налога
        public decimal HoldSum20 { get; set; }              //Удержано НДФЛ по ставке 20% Выплаты по ст.218.2.2. Удержанная сумма налога
        public decimal HoldSum22 { get; set; }              //Удержано НДФЛ по ставке 22% Выплаты по ст.218.2.2. Удержанная сумма налога
        public decimal HoldSumOther { get; set; }           //Удержано НДФЛ по другим ставкам Другие доходы. Удержанная сумма налога
        /// <summary>
        /// All these sums start at zero. HoldSum18, HoldSum20 and HoldSum22 all describe the same
        /// article's payments, split by rate.
        /// </summary>
        public decimal FixPaymentSum { get; set; }          //Сумма выплат по ставке 13% Основной раздел 1. Сумма фиксированных авансовых платежей
        public decimal CorpIncomeTaxSum { get; set; }       //Сумма выплаты по ставке 15% Вычета Прибыль фонда Расчет сумм налога с доходов застроечных фондов по ставке 15% Исчислено с учётом ст.385.1.1, НК РФ
        public decimal CorpIncomeTaxSum15 { get; set; }           //Сумма выплат пенсионерам Сводные данные о выплатах (учетах) доходов. Из них по ставке 15% Выплат пенсий по договору долгосрочного инвестирования

        public SourseInfo()
        {
            IncomeOtherList = new ObservableCollection<IncomeOther>();
            SSCDeductList = new ObservableCollection<Deduct>();
            Income13List = new ObservableCollection<Income13>();
            Income15List = new ObservableCollection<Income15>();
            Income182022List = new ObservableCollection<Income182022>();

            IsUL = true;
            SourseName = string.Empty;
            INN = string.Empty;
            OKTMO = string.Empty;
            KPP = string.Empty;

            IncomeSum13 = 0;
            IncomeSum15 = 0;
            IncomeSum182022 = 0;
            IncomeSumOther = 0;

            HoldSum13 = 0;
            HoldSum15 = 0;
            HoldSum18 = 0;
            HoldSum20 = 0;
            HoldSum22 = 0;
            HoldSumOther = 0;

            FixPaymentSum = 0;
            CorpIncomeTaxSum = 0;
            CorpIncomeTaxSum15 = 0;
        }
    }
    #endregion
    #region ИНОСТРАННЫЙ
    /// <summary>
    /// This class holds one foreign-currency income. Both exchange rates start at 0 and both unit
    /// counts start at 0, so any rouble sum worked out as amount × rate / units must check units
    /// first or divide by zero.
    /// </summary>
    public class CurrencyIncome : Income
    {
        public string SourseName { get; set; }              //Наименование источника выплат полное
        public string CountryCode1 { get; set; }            //Код страны, в которой был зарегистрирован получатель дохода на дату получения дохода
        public string CountryCode2 { get; set; }            //Код страны, в которой был зарегистрирован получатель дохода на дату получения дохода (текущий)
        public DateTime IncomeGetDate { get; set; }         //Фактическая дата получения дохода
        public DateTime HoldDate { get; set; }              //Дата удержания НДФЛ налоговым агентом 
        public string CurrencyCode { get; set; }            //Код валюты
        public string CurrencyName { get; set; }            //Название валюты
        /// <summary>
        /// The rate is quoted per CurrencyUnits units. For example, a rate of 25.50 for 10 units
        /// and an income of 100 gives 100 × 25.50 / 10 = 255 roubles.
        /// </summary>
        public decimal CurrencyExchange { get; set; }       //Курс валюты дохода
        public int CurrencyUnits { get; set; }              //Количество единиц иностранной валюты, за которую устанавливается ее курс
        public decimal CurrencyExchangeHoldDate { get; set; } //Курс валюты дохода на дату удержания
        public int CurrencyUnitsHoldDate { get; set; }      //Количество единиц иностранной валюты, за которую устанавливается ее курс на дату удержания
        public decimal IncomeRoubleSum { get; set; }        //Сумма дохода в рублях
        public decimal TaxCurrencySum { get; set; }         //Сумма исчисленного налога
        public decimal TaxRoubleSum { get; set; }           //Сумма исчисленного налога в рублях
        /// <summary>
        /// When IsAutoExchange is true, the rate on the date tax is withheld is meant to be worked
        /// out and not typed in. Both dates start at 1 January 2025.
        /// </summary>
        public bool IsAutoExchange { get; set; }            //Автоматически высчитать курс на дату удержания
        public ushort TaxRate { get; set; }                 //Удержанная ставка
        public KIKIncomeTypeEnum KIKIncomeType { get; set; } //Признак КИК получения выплат
        public string KIKNum { get; set; }                  //Полное наименование НО(КИК)
        public decimal TaxKIKHoldRF { get; set; }           //Сумма НДФЛ от КИК, не подлежащий уменьшению на суммы налога на прибыль иностранной организации к вычету в РФ

        /// <summary>
        /// These are public fields, not properties, and Newtonsoft.Json does not honour
        /// [NonSerialized] by default. To keep them out of the file, use [JsonIgnore] as on the Str
        /// properties.
        /// </summary>
        [NonSerialized]
        public decimal SumNalIschislRf;        //Сумма налога, исчисленная с учетом положений международных налоговых договоров (руб.)
        [NonSerialized]
        public decimal SumNalPodlZach;         //Сумма налога, подлежащая зачету (руб.)
        [NonSerialized]
        public decimal SumUsedSubtract;        //Сумма расхода, уменьшающая доход
        public CurrencyIncome()
        {
            SourseName = string.Empty;
            CountryCode1 = string.Empty;
            CountryCode2 = string.Empty;
            CurrencyCode = string.Empty;
            CurrencyName = string.Empty;
            CurrencyExchange = 0;
            CurrencyUnits = 0;
            CurrencyExchangeHoldDate = 0;
            CurrencyUnitsHoldDate = 0;
            IncomeGetDate = new DateTime(2025, 1, 1);
            HoldDate = new DateTime(2025, 1, 1);

            IncomeRoubleSum = 0;
            TaxCurrencySum = 0;
            TaxRoubleSum = 0;
            IsAutoExchange = false;
            TaxRate = 0;
            KIKIncomeType = KIKIncomeTypeEnum.NotUse;
            KIKNum = string.Empty;
            TaxKIKHoldRF = 0;
            SumNalIschislRf = 0;
            SumNalPodlZach = 0;
            SumUsedSubtract = 0;
        }
    }
    #endregion

    #region Сведения о получателе дохода
    /// <summary>
    /// This class holds the taxpayer's identity. CountryCodId starts as "643", and the other text
    /// fields start empty, never null.
    /// </summary>
    public class PersonInfo
    {
        public string SurName { get; set; }                     //Фамилия
        public string Name { get; set; }                        //Имя
        public string Patronymic { get; set; }                  //Отчество
        public string INN { get; set; }                         //ИНН в РФ
        public string DocType { get; set; }                     //Код вида документа, удостоверяющего личность
        public string SerialNum { get; set; }                   //Серия и номер
        public DateTime BirthDate { get; set; }                 //Дата рождения
        public string CountryCodId { get; set; }                //Код страны, гражданином (подданным) которой является физическое лицо.
        public string Phone { get; set; }                       //Телефон в формате +7 (999) 999-99-99
        public string OKTMO { get; set; }                       //Код ОКТМО
        public string ERN { get; set; }                         //Единый регистрационный номер Гражданина РФ

        public PersonInfo()
        {
            SurName = string.Empty;
            Name = string.Empty;
            Patronymic = string.Empty;
            INN = string.Empty;
            ERN = string.Empty;
            DocType = string.Empty;
            SerialNum = string.Empty;
            BirthDate = new DateTime(1977, 1, 1);
            CountryCodId = "643";
            Phone = string.Empty;
            OKTMO = string.Empty;
        }

        /// <summary>
        /// Fake fills every field with fixed sample values. It replaces all current data and sets
        /// CountryCodId to a value other than the constructor's default.
        /// </summary>
        public void Fake()
        {
            SurName = "ИВАНОВ";
            Name = "ИВАН";
            Patronymic = "ИВАНОВИЧ";
            INN = "123456789047";
            ERN = "111-222-333-444";
            DocType = "21";
            SerialNum = "22 22 222222";
            BirthDate = new DateTime(1977, 1, 1);
            CountryCodId = "111";
            Phone = "+7 999 000 00 00";
            OKTMO = "12345678901";
        }
    }
    #endregion
}
