/*
 * Holds input for social deductions: sums by expense kind, a list of per-child education amounts
 * and a list of pension payment contracts. SocialDeduct creates both lists empty in its
 * constructor. Pension entries are added through AddPensionPayment, which returns the new entry's
 * index, while ChildEducation has no add method here and is filled directly through its list.
 */
using System;
using System.Collections.Generic;

namespace InputClasses 
{
    /// <summary>
    /// RFSum and ForeignSum are not assigned in the constructor and start at zero as decimal
    /// defaults; only Name is set, to an empty string.
    /// </summary>
    public class ChildEducationInfo
    {
        public string Name {get; set;}
        public decimal RFSum {get; set;}
        public decimal ForeignSum {get; set;}
        public ChildEducationInfo()
        {
            Name = string.Empty;
        }
    }

    public class PensionPayment
    {
        public TypePensionEnum TypePension {get; set;}
        public string Name {get; set;}
        public string INN {get; set;}
        public string KPP {get; set;}
        public string ContractNumber {get; set;}
        public DateTime ContractDate {get; set;}
        public decimal PaymentsSum {get; set;}

        public bool IsSimplified {get; set;}
        public decimal SimplifiedReturnSum {get; set;}

        /// <summary>
        /// Defaults to the DPS_agreement type with empty identifiers and a fixed contract date;
        /// IsSimplified stays false.
        /// </summary>
        public PensionPayment()
        {
            TypePension = TypePensionEnum.DPS_agreement;
            Name = string.Empty;
            INN = string.Empty;
            KPP = string.Empty;
            ContractNumber = string.Empty;
            ContractDate = new DateTime(2025,01,01);
            PaymentsSum = 0;
            SimplifiedReturnSum = 0;
        }
    }

    public class SocialDeduct
    {
        public decimal CharitySum {get; set;}
        public decimal Charity30Sum {get; set;}

        public decimal SelfEducationSum {get; set;}
        public decimal SelfEducationForeignSum {get; set;}

        public  List<ChildEducationInfo> ChildEducation {get; set;}

        public decimal MedicalSum {get; set;}
        public decimal ExpensiveMedicalSum {get; set;}
        public decimal MedicamentSum {get; set;}

        public decimal QualificationSum {get; set;}
        public decimal PhysicalAndWellnessSum {get; set;}
        public decimal SimplePensionSum {get; set;}
        public decimal SimplifiedDeductSum {get; set;}

        public decimal SimplifiedReturnSum {get; set;}

        public decimal SimplifiedOver150DeductSum {get; set;}

        public decimal SimplifiedOver150ReturnSum {get; set;}

        public List<PensionPayment> PensionPaymentsList {get; set;}

        public SocialDeduct () 
        {
            ChildEducation = new List<ChildEducationInfo>();
            PensionPaymentsList = new List<PensionPayment>();

            CharitySum = 0;
            Charity30Sum = 0;

            SelfEducationSum = 0;
            SelfEducationForeignSum = 0;

            MedicalSum = 0;
            ExpensiveMedicalSum = 0;
            MedicamentSum =0;

            QualificationSum=0;
            PhysicalAndWellnessSum = 0;
            SimplePensionSum = 0;
            SimplifiedDeductSum = 0;
            SimplifiedReturnSum = 0;

            SimplifiedOver150DeductSum = 0;
            SimplifiedOver150ReturnSum = 0;
            
        }

        /// <summary>
        /// Appends a default contract and returns its zero-based index, so the caller can fill it
        /// through PensionPaymentsList at that position.
        /// </summary>
        public int AddPensionPayment() 
        {
            PensionPayment xa = new PensionPayment();
            PensionPaymentsList.Add(xa);
            return PensionPaymentsQuantity - 1;
        }
        public int PensionPaymentsQuantity { get {return PensionPaymentsList.Count;  }}
        /// <summary>
        /// Reads the list's Count directly, so it throws a NullReferenceException if a caller has
        /// set ChildEducation to null.
        /// </summary>
        public int ChildEducationQuantity { get {return ChildEducation.Count;  }}
    }
}
