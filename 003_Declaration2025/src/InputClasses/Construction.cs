/*
 * Models the input for construction deductions: a list of ConstructionObject records, carried-over
 * and simplified sums, and a pensioner flag. Fields marked NonSerialized hold intermediate totals
 * that start at zero and are not part of the stored input, while the properties are. The code
 * shown creates records through AddConstructionObject, which returns the new record's index so the
 * caller can fill it in place.
 */
using System;
using System.Collections.Generic;

namespace InputClasses
{
    public class ConstructionObject
    {
        /// <summary>
        /// NonSerialized applies to fields, so serializers that honor it skip these two; they start
        /// at zero and false on every new object.
        /// </summary>
        [NonSerialized()]
        public decimal PrintPriceSum;
        [NonSerialized()]
        public bool IsPrintDolya;

        public bool IsInvestment {get; set;}
        public TypeBuyObjectEnum ObjectName {get; set;}
        public TypeHousePurchaseEnum HousePurchase {get; set;}
        public RelationToOwnerTypeEnum RelationToOwner {get; set;}
        public string ObjectNumber {get; set;}
        public string ObjectPlace {get; set;}
        public DateTime RegRightDate {get; set;}
        public DateTime ActDate {get; set;}
        /// <summary>
        /// The share defaults to 1 over 1, so a new object counts as wholly owned until both parts
        /// are set.
        /// </summary>
        public int ShareNumerator {get; set;}
        public int ShareDenominator {get; set;}
        public decimal PriceSum {get; set;}
        public decimal CreditSum {get; set;}

        /// <summary>
        /// RegRightDate and ActDate are not assigned here, so they keep the default DateTime value.
        /// </summary>
        public ConstructionObject()
        {
            IsInvestment = false;
            ObjectName = TypeBuyObjectEnum.None;
            HousePurchase = TypeHousePurchaseEnum.None;
            RelationToOwner = RelationToOwnerTypeEnum.None;
            ObjectNumber = string.Empty;
            ObjectPlace = string.Empty;
            ShareNumerator = 1;
            ShareDenominator = 1;
            PriceSum = 0;
            CreditSum = 0;
            PrintPriceSum = default(decimal);
            IsPrintDolya =false;
        }
    }

    public class ConstructionDeduct
    {
        /// <summary>
        /// These totals are skipped by serializers that honor NonSerialized and read zero after
        /// construction, so they carry meaning only once calculation code has filled them.
        /// </summary>
        [NonSerialized()]
        public decimal TotalSum;
        [NonSerialized()]
        public decimal TotalCreditSum;
        [NonSerialized()]
        public decimal TaxAgentDeductSum;
        [NonSerialized()]
        public decimal TaxAgentDeductCreditSum;
        [NonSerialized()]
        public decimal ConfirmedSum;
        [NonSerialized()]
        public decimal ConfirmedCreditSum;
        [NonSerialized()]
        public decimal TransferringSum;
        [NonSerialized()]
        public decimal TransferringCreditSum;

        public decimal LastYearsSum {get; set;}
        public decimal LastYearsCreditSum {get; set;}

        public decimal SimplifiedDeductSum {get; set;}
        public decimal SimplifiedCreditDeductSum {get; set;}
        public decimal SimplifiedReturnSum {get; set;}
        public decimal SimplifiedCreditReturnSum {get; set;}

        public List<ConstructionObject> ConstructionObjectsList {get; set;}

        public bool IsPensioner { get; set;}

        /// <summary>
        /// Appends a default object and returns its zero-based index, which equals the count minus
        /// one after the add.
        /// </summary>
        public int AddConstructionObject() 
        {
            ConstructionObject xa = new ConstructionObject();
            ConstructionObjectsList.Add(xa);
            return ConstructionObjectsQuantity - 1;
        }
        public int ConstructionObjectsQuantity { get {return ConstructionObjectsList.Count;  }}

        public ConstructionDeduct() 
        {
            ConstructionObjectsList = new();

            LastYearsSum = 0;
            LastYearsCreditSum = 0;

            SimplifiedDeductSum = 0;
            SimplifiedCreditDeductSum = 0;
            SimplifiedReturnSum = 0;
            SimplifiedCreditReturnSum = 0;

            IsPensioner = false;

            TotalSum = default(decimal);
            TotalCreditSum = default(decimal);
            TaxAgentDeductSum = default(decimal);
            TaxAgentDeductCreditSum = default(decimal);
            ConfirmedSum = default(decimal);
            TransferringSum = default(decimal);
            ConfirmedCreditSum = default(decimal);
            TransferringCreditSum = default(decimal);
        }
    }
}
