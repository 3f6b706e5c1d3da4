/*
 * Root input object of a declaration: header data, representative details, refund bank details,
 * lists of income sources and currency incomes, flags choosing which deduction sections apply, and
 * one object per section. The constructor creates every section and list, so code such as
 * SvodSumR1_P2.MakeList can read decl.Business and decl.PersonInfo on a freshly built instance
 * without null checks. ContentSet is tested as bit flags by SvodSumR1_Bank, and a
 * NumberDeclVersion above zero makes that class cap the refund at ReturnSum.
 */
using System;
using System.Collections.ObjectModel;

namespace InputClasses 
{
    public class DeclarationClass  
    {
        /// <summary>
        /// Each section object exists whether or not its matching Is... flag below is set; the
        /// flags and the objects are stored independently.
        /// </summary>
        public PersonInfo PersonInfo;
        public Business Business;
        public ConstructionDeduct ConstructionDeduct;
        public SocialDeduct SocialDeduct;
        public StandartDeduct StandartDeduct;
        public PastYearSecurities PastYearSecurities;
        public InvestmentDeduct InvestmentDeduct;
        public LongTermDeduct LongTermDeduct;

        
        public string InspectionNumber { get; set; }
        public UInt16 NumberDeclVersion { get; set; }
        public PersKindEnum PersonKind { get; set; }
        public TypeDeclEnum DeclType { get; set; }

        /// <summary>
        /// Treated as bit flags elsewhere: SvodSumR1_Bank fills its bank details only when the
        /// Account flag is set in this value.
        /// </summary>
        public ContentTypeEnum ContentSet { get; set; }

        public DeclGrantingTypeEnum DeclGrantingType { get; set; }
        public string RepresentativeName { get; set; }
        public string RepresentativeSurName { get; set; }
        public string RepresentativePatronymic { get; set; }
        public string RepresentativeDoc { get; set; }

        public ObservableCollection<SourseInfo> SourseInfoList {get; set;}
        public ObservableCollection<CurrencyIncome> CurrencyIncomeList {get; set;}

        public bool IsFixKIKUsage { get; set; }
        public bool IsSocialDeducts { get; set; }
        public bool IsInvestmentDeducts { get; set; }
        public bool IsLongTermDeducts { get; set; }
        public bool IsPastYearSecurities { get; set; }
        public bool IsConstructionDeducts { get; set; }


        public bool IsStandartDeducts { get; set; }

        public decimal FixedPaymentSum { get; set; }

        public string BIK { get; set; }
        public string AccountNumber { get; set;}
        /// <summary>
        /// When NumberDeclVersion is above zero, SvodSumR1_Bank limits its refund total to this
        /// amount.
        /// </summary>
        public decimal ReturnSum { get; set; }
        public string Card { get; set;}

        /// <summary>
        /// Appends a default item and returns its zero-based index; AddSourseInfo below works the
        /// same way on its own list.
        /// </summary>
        public int AddCurrency()
        {
            CurrencyIncome dh = new CurrencyIncome();
            CurrencyIncomeList.Add(dh);
            return CurrencyQuantity - 1;
        }
        public int AddSourseInfo()
        {
            SourseInfo si = new SourseInfo();
            SourseInfoList.Add(si);
            return SourseInfoQuantity - 1;
        }

        public int SourseInfoQuantity { get {return SourseInfoList.Count;  }}
        public int CurrencyQuantity { get {return CurrencyIncomeList.Count;  }}

        /// <summary>
        /// Resets only the refund bank details and amount; ContentSet and the other header fields
        /// are left as they are.
        /// </summary>
        public void ClearAcc ()
        {
            BIK = string.Empty;
            AccountNumber = string.Empty;
            Card = string.Empty;
            ReturnSum = 0;
        }

        public DeclarationClass ()
        {
            InspectionNumber =  string.Empty;  
            NumberDeclVersion = 0;
            PersonKind = PersKindEnum.FLProch;
            DeclType = TypeDeclEnum.Simple;
            ContentSet = ContentTypeEnum.Start_Simple;
            DeclGrantingType = DeclGrantingTypeEnum.Personal;
            RepresentativeName = string.Empty;
            RepresentativeSurName = string.Empty; 
            RepresentativePatronymic = string.Empty; 
            RepresentativeDoc = string.Empty;
            IsFixKIKUsage = false;
            FixedPaymentSum = 0;
            BIK = string.Empty;
            Card = string.Empty;
            AccountNumber = string.Empty;
            ReturnSum = 0;

            PersonInfo = new PersonInfo();
            PersonKind = PersKindEnum.FLProch;
            DeclGrantingType = DeclGrantingTypeEnum.Personal;

            SourseInfoList = new ObservableCollection<SourseInfo>();
            CurrencyIncomeList = new ObservableCollection<CurrencyIncome>();
            Business = new Business();
            StandartDeduct = new StandartDeduct();
            SocialDeduct = new SocialDeduct();
            ConstructionDeduct = new ConstructionDeduct();
            PastYearSecurities = new PastYearSecurities();
            InvestmentDeduct = new InvestmentDeduct();
            LongTermDeduct = new LongTermDeduct();
        }

        /// <summary>
        /// Overwrites header and representative fields with fixed sample values, then fills
        /// PersonInfo the same way; the lists and the other sections keep their current content.
        /// </summary>
        public void Fake()
        {
            InspectionNumber = "7777";
            NumberDeclVersion = 0;
            PersonKind = PersKindEnum.FLProch;
            DeclType = TypeDeclEnum.Simple;
            ContentSet = ContentTypeEnum.Start_Simple;
            DeclGrantingType = DeclGrantingTypeEnum.TrustFace;
            RepresentativeName = "Версия"; 
            RepresentativeSurName = "Для";
            RepresentativePatronymic = "Тестирования";
            RepresentativeDoc = "Доверенность";
            IsFixKIKUsage = false;
            FixedPaymentSum = 0;

            PersonInfo.Fake();
        }
    }
}
