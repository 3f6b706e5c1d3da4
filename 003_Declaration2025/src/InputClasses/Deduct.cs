namespace InputClasses
{
    /// <summary>
    /// Deduct218 holds the annual figure, and the twelve month properties hold one Deduct218 each.
    /// The constructor never sets these thirteen, so they stay null until something assigns them,
    /// and a reader must check for null.
    /// </summary>
    public class StandartDeduct
    {
        public List<ChildInfo> ChildInfoList { get; set; }      //Информация о детях
        public bool IsGTO { get; set; }                         //Медицинские расходы(ГТО)
        public int KvGTO { get; set; }                          //Медицинские расходы ГТО VNXXX кварталы
        public Deduct218 Deduct218 { get; set; }                //Ст.218
        public Deduct218 Jan { get; set; }                      //Ст.218 Январь
        public Deduct218 Feb { get; set; }                      //Ст.218 Февраль
        public Deduct218 Mar { get; set; }                      //Ст.218 Март
        public Deduct218 Apr { get; set; }                      //Ст.218 Апрель
        public Deduct218 May { get; set; }                      //Ст.218 Май
        public Deduct218 Jun { get; set; }                      //Ст.218 Июнь
        public Deduct218 Jul { get; set; }                      //Ст.218 Июль
        public Deduct218 Aug { get; set; }                      //Ст.218 Август
        public Deduct218 Sep { get; set; }                      //Ст.218 Сентябрь
        public Deduct218 Oct { get; set; }                      //Ст.218 Октябрь
        public Deduct218 Nov { get; set; }                      //Ст.218 Ноябрь
        public Deduct218 Dec { get; set; }                      //Ст.218 Декабрь

        /// <summary>
        /// Only the child list, the GTO flag and the quarter count get start values here. KvGTO
        /// starts at 0, and the constructor gives it no bounds.
        /// </summary>
        public StandartDeduct()
        {
            ChildInfoList = new List<ChildInfo>();
            IsGTO = false;
            KvGTO = 0;
        }
    }

    /// <summary>
    /// This class describes one individual investment account. The same type serves
    /// InvestmentDeduct's list of existing accounts and LongTermDeduct's list of newly opened ones.
    /// </summary>
    public class IndividualInvestmentAccount
    {
        public string Name { get; set; }                               //Наименование организации, в которой открыт ИИС
        public string INN { get; set; }                                //ИИС Номер Организации
        public string KPP { get; set; }                                //ИИС КПП
        public bool IsSimplified { get; set; }                        //ИИСРегвыч Признак упрощении
        public decimal SimplifiedReturnSum { get; set; }               //ИИСРегвычСумма Сумма вычета простой ИИС (для 2 вычета)
        public string ContractNumber { get; set; }                     //ИИС Номер договора на ведение ИИС
        public DateTime ContractDate { get; set; }                     //ИИС Дата заключения договора на ведение ИИС
        public DateTime AccountOpenDate { get; set; }                  //ИИС Дата открытия ИИС
        public decimal InvestmentSum { get; set; }                     //Сумма взносов, внесенных на ИИС в налоговом периоде

        public IndividualInvestmentAccount()
        {
            Name = string.Empty;
            INN = string.Empty;
            KPP = string.Empty;
            ContractNumber = string.Empty;
            // Both dates start at 1 January 2025, never at DateTime.MinValue, so an unfilled
            // account still carries a date in the tax year.
            ContractDate = new DateTime(2025, 1, 1);
            AccountOpenDate = new DateTime(2025, 1, 1);
            SimplifiedReturnSum = 0;
            InvestmentSum = 0;
        }
    }

    /// <summary>
    /// This class holds the investment deduction. The P1 fields are purchase sums, P2 is dividend
    /// and interest income, and IsP3 turns on the account deduction under point 3.
    /// </summary>
    public class InvestmentDeduct                                      //Вычет при инвестировании
    {
        public decimal P1SecuritiesSum { get; set; }                   //Приобретение ценных бумаг Сумма
        public decimal P1InvestmentPartnershipsSum { get; set; }       //ИП Сумма
        public decimal P2Return { get; set; }                          //Доходы в виде дивидендов и процентов
        public bool IsP3 { get; set; }                                 //Признак вычета по пункту 3
        public List<IndividualInvestmentAccount> IndividualInvestmentAccountsList { get; set; }          //На счетах ИИС
        /// <summary>
        /// This count is always worked out from the list and is never stored, so it cannot drift
        /// from the list. It has no setter, so Newtonsoft.Json writes it out but does not read it
        /// back.
        /// </summary>
        public int IndividualInvestmentAccountQuantity { get { return IndividualInvestmentAccountsList.Count; } }   //На счетах ИИС Количество ИИС

        public InvestmentDeduct()
        {
            IndividualInvestmentAccountsList = new List<IndividualInvestmentAccount>();
            IsP3 = false;
            P1SecuritiesSum = 0;
            P1InvestmentPartnershipsSum = 0;
            P2Return = 0;
        }
    }

    /// <summary>
    /// This class holds one long-term investment agreement. The INN and KPP fields here keep their
    /// own meaning as set out in the field comments, which differs from their meaning on an
    /// investment account.
    /// </summary>
    public class LongTermAgreement                                      //Договор долгосрочного инвестирования  
    {
        public TypeDSEnum TypeDS { get; set; }                          //Тип Решения по договору для прогрессивии
        public string Name { get; set; }                                //Наименование организации, с которой заключен договор
        public string INN { get; set; }                                 //Код/Номер организации по ОКСМ (для нерезидентов)
        public string KPP { get; set; }                                 //Код причины постановки ЮЛ на учет (для нерезидентов) (для нерезидентов)
        public bool IsSimplified { get; set; }                         //ИИСРегвыч Признак упрощении
        public decimal SimplifiedReturnSum { get; set; }                //ИИСРегвычСумма Сумма вычета простой ИИС
        public string ContractNumber { get; set; }                      //Номер договора
        public DateTime ContractDate { get; set; }                      //Дата заключения договора
        public decimal InvestmentSum { get; set; }                      //Сумма вычета

        /// <summary>
        /// IsChild marks an agreement for the extra per-child amount. Going by the field comment's
        /// formula, 50 × 12 × 20% gives 120.
        /// </summary>
        public bool IsChild { get; set; }                               //Для Доп вычета на одного Ребенка по формуле 50х12х20%



        /// <summary>
        /// TypeDS and IsChild are not set here, so they start at their defaults, zero and false.
        /// </summary>
        public LongTermAgreement()
        {
            Name = string.Empty;
            INN = string.Empty;
            KPP = string.Empty;
            ContractNumber = string.Empty;
            ContractDate = new DateTime(2025, 1, 1);
            SimplifiedReturnSum = 0;
            InvestmentSum = 0;
        }
    }

    /// <summary>
    /// Both lists are created empty, so the two counts start at 0 and never throw on a new object.
    /// </summary>
    public class LongTermDeduct
    {
        public List<IndividualInvestmentAccount> NewIndividualInvestmentAccountsList { get; set; }  //Создание нового ИИС
        public List<LongTermAgreement> LongTermAgreementsList { get; set; }                         //Договор долгосрочного инвестирования
        public LongTermDeduct()
        {
            NewIndividualInvestmentAccountsList = new List<IndividualInvestmentAccount>();
            LongTermAgreementsList = new List<LongTermAgreement>();

        }
        /// <summary>
        /// Both quantities are read-only and taken from the list counts, so adding or removing an
        /// item is the only way to change them.
        /// </summary>
        public int IndividualInvestmentAccountQuantity { get { return NewIndividualInvestmentAccountsList.Count; } }     // Существующие ИИС, открытые после 01.01.2015, но не позднее 31.12.2024
        public int LongTermAgreementsQuantity { get { return LongTermAgreementsList.Count; } }                           // Существующие Договоры долгосрочного инвестирования, заключенные после 01.01.2018)
    }

    /// <summary>
    /// This class holds loss amounts carried over from past years, split into securities,
    /// derivatives and investment partnership losses. Each starts at 0.
    /// </summary>
    public class PastYearSecurities                                    //Операции с ЦБ=1-ый период          
    {
        public decimal SecuritiesSum { get; set; }                     //Сумма убытка от реализации
        public decimal FissSum { get; set; }                           //Сумма убытка от операций с финансовыми инструментами срочных сделок
        public decimal InvestmentPartnershipSum { get; set; }          //Сумма убытка от ДУ

        public PastYearSecurities()
        {
            SecuritiesSum = 0;
            InvestmentPartnershipSum = 0;
            FissSum = 0;
        }
    }
}
