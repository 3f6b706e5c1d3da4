/*
 * Holds the business-activity input of a declaration: payment and tax totals, up to three OKTMO
 * codes, the KFH flag with its start year, and a growing list of BusinessIncome entries.
 * SvodSumR1_P2.MakeList reads PatentPaymentSum, TradeTaxSum and the OKTMO fields from here.
 */
using System;
using System.Collections.ObjectModel;
 
namespace InputClasses 
{
    public class Business 
    {
        public decimal PatentPaymentSum { get; set; }
        public decimal TradeTaxSum { get; set; }
        public decimal AdjustedIncomeSum { get; set; }
        public decimal AdjustedTaxSum { get; set; }
        public decimal ActualPayments { get; set; }
        public bool IsDifferentOKTMO { get; set; }
        /// <summary>
        /// OKTMO1 to OKTMO3 are used by SvodSumR1_P2.MakeList only when IsDifferentOKTMO is true;
        /// otherwise the person's own OKTMO is taken for all three.
        /// </summary>
        public string OKTMO1 { get; set; }
        public string OKTMO2 { get; set; }
        public string OKTMO3 { get; set; }
        public bool IsKFH { get; set; }
        public UInt16 YearKFHBegin { get; set; }

        public ObservableCollection<BusinessIncome> BusinessIncomeList {get; set;}
        /// <summary>
        /// Appends a default entry and returns its zero-based index, e.g. 2 when the list held two
        /// entries before the call.
        /// </summary>
        public int AddBusiness() 
        {
            BusinessIncome bi = new BusinessIncome();
            BusinessIncomeList.Add(bi);
            return BusinessQuantity - 1;
        }
        public int BusinessQuantity { get {return BusinessIncomeList.Count;  }}
        public Business ()
        {
            PatentPaymentSum = 0;
            TradeTaxSum = 0;
            AdjustedIncomeSum = 0;
            AdjustedTaxSum = 0;
            ActualPayments = 0;
            IsDifferentOKTMO = false;
            OKTMO1 = string.Empty;
            OKTMO2 = string.Empty;
            OKTMO3 = string.Empty;
            IsKFH = false;

            BusinessIncomeList = new ObservableCollection<BusinessIncome>();
            YearKFHBegin = 2010;
        }
    }
}
