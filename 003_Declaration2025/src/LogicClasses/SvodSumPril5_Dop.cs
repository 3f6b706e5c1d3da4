/*
 * Builds the list of pension, contribution and investment contract rows that SvodSumPril5.MakeList
 * later spreads over its totals, plus a few limited sums it reads directly. MakeList clears the
 * previous rows and totals, then walks four input lists in a fixed order: pension payments,
 * investment accounts, new investment accounts and long-term agreements. Each entry becomes a Uni
 * with a numeric TypePension code that the consumer switches on. Only pension payments share a
 * running limit; long-term agreements keep their full amount as DeductSum, and investment accounts
 * get none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LogicClasses
{
    /// <summary>
    /// One contract or account row: Sum is the full amount, DeductSum the amount MakeList allows
    /// for deduction, and SimplifiedReturnSum is carried over from the input unchanged.
    /// </summary>
    public class Uni
    {
        /// <summary>
        /// Codes set by MakeList: 2 for DPS_agreement, 3 for DSZh_agreement, 0 for SVNP_additional
        /// or an unmatched pension kind, 11 and 12 for the two account lists, and 1, 4 and 5 for
        /// the long-term kinds, with 0 when none matches.
        /// </summary>
        public int TypePension { get; set; }

        public string Name { get; set; }

        public string INN { get; set; }

        public string KPP { get; set; }

        public string ContractNumber { get; set; }

        public DateTime ContractDate { get; set; }

        public DateTime AccountOpenDate { get; set; }

        public bool IsSimplified { get; set; }

        public decimal Sum { get; set; }

        public decimal DeductSum { get; set; }

        public decimal SimplifiedReturnSum { get; set; }

        /// <summary>
        /// Every row starts with empty strings, zero sums, type 0 and a fixed default for both
        /// dates, so rows from lists that set no AccountOpenDate keep that default.
        /// </summary>
        public Uni()
        {
            this.TypePension = 0;
            this.Name = string.Empty;
            this.INN = string.Empty;
            this.KPP = string.Empty;
            this.ContractNumber = string.Empty;
            this.ContractDate = new DateTime(2025, 1, 1);
            this.AccountOpenDate = new DateTime(2025, 1, 1);
            this.IsSimplified = false;
            this.Sum = decimal.Zero;
            this.DeductSum = decimal.Zero;
            this.SimplifiedReturnSum = decimal.Zero;
        }
    }
    public class SvodSumPril5_Dop
    {
        public List<Uni> UniList { get; set; }

        /// <summary>
        /// Limited amounts of all type 2 and 3 rows, simplified or not; copied to N80 at the end of
        /// the pension block.
        /// </summary>
        public decimal N60 { get; set; }

        /// <summary>
        /// Limited amounts of SVNP_additional rows; these rows keep type 0 and so add nothing in
        /// the consumer's row switch.
        /// </summary>
        public decimal N70 { get; set; }

        public decimal N80 { get; set; }

        /// <summary>
        /// Full amounts of non-simplified long-term rows of type 1 (N515) and type 4 (N516); type 5
        /// goes to neither.
        /// </summary>
        public decimal N515 { get; set; }

        public decimal N516 { get; set; }

        /// <summary>
        /// Limited amounts of non-simplified DPS_agreement rows (N331) and DSZh_agreement rows
        /// (N332).
        /// </summary>
        public decimal N331 { get; set; }

        public decimal N332 { get; set; }

        public SvodSumPril5_Dop()
        {
            this.UniList = new List<Uni>();
        }

        /// <summary>
        /// Reset comes first, so each call rebuilds the list rather than appending to it.
        /// </summary>
        public void MakeList(InputClasses.InvestmentDeduct inv,
                             InputClasses.SocialDeduct soc,
                             InputClasses.LongTermDeduct lt)
        {
            this.Reset();

            if (soc.PensionPaymentsQuantity > 0)
            {
                // The shared pension limit starts at 150000 less SimplifiedDeductSum, never below
                // zero. Example: SimplifiedDeductSum 50000 leaves 100000; a first payment of 70000
                // gets DeductSum 70000 and leaves 30000, and a second of 50000 gets only 30000 and
                // leaves 0.
                decimal sumDeduct = Math.Max(0, 150000 - soc.SimplifiedDeductSum);

                foreach (var item in soc.PensionPaymentsList)
                {
                    Uni uni = new Uni()
                    {
                        KPP = item.KPP,
                        Name = item.Name,
                        ContractDate = item.ContractDate,
                        Sum = item.PaymentsSum,
                        ContractNumber = item.ContractNumber,
                        INN = item.INN,
                        DeductSum = Math.Min(item.PaymentsSum, sumDeduct),
                        IsSimplified = item.IsSimplified,
                        SimplifiedReturnSum = item.SimplifiedReturnSum,
                    };

                    // Simplified rows still consume the limit and count in N60; they are only kept
                    // out of N331 and N332. A TypePensionEnum value outside these three cases
                    // keeps type 0, adds to no total and does not reduce the limit, even though
                    // its DeductSum was computed from it.
                    switch (item.TypePension)
                    {
                        case InputClasses.TypePensionEnum.DPS_agreement:
                            uni.TypePension = 2;
                            this.N60 += uni.DeductSum;
                            if (!uni.IsSimplified)
                            {
                                this.N331 += uni.DeductSum;
                            }
                            sumDeduct = Math.Max(0, sumDeduct - uni.DeductSum);
                            break;
                        case InputClasses.TypePensionEnum.DSZh_agreement:
                            uni.TypePension = 3;
                            this.N60 += uni.DeductSum;
                            if (!uni.IsSimplified)
                            {
                                this.N332 += uni.DeductSum;
                            }
                            sumDeduct = Math.Max(0, sumDeduct - uni.DeductSum);
                            break;
                        case InputClasses.TypePensionEnum.SVNP_additional:
                            uni.TypePension = 0;
                            this.N70 += uni.DeductSum;
                            sumDeduct = Math.Max(0, sumDeduct - uni.DeductSum);
                            break;
                    }
                    this.UniList.Add(uni);
                }
                N80 = N60;
            }

            // Investment account rows carry no DeductSum; the consumer reads only Sum for types 11
            // and 12.
            if (inv.IndividualInvestmentAccountQuantity > 0)
            {
                foreach(var item in inv.IndividualInvestmentAccountsList)
                {
                    Uni uni = new Uni()
                    {
                        KPP = item.KPP,
                        Name = item.Name,
                        ContractDate = item.ContractDate,
                        AccountOpenDate = item.AccountOpenDate,
                        TypePension = 11,
                        Sum = item.InvestmentSum,
                        ContractNumber = item.ContractNumber,
                        INN = item.INN,
                        IsSimplified = item.IsSimplified,
                        SimplifiedReturnSum = item.SimplifiedReturnSum
                    };

                    this.UniList.Add(uni);
                }
            }

            if (lt.IndividualInvestmentAccountQuantity > 0)
            {
                foreach(var item in lt.NewIndividualInvestmentAccountsList)
                {
                    Uni uni = new Uni()
                    {
                        KPP = item.KPP,
                        Name = item.Name,
                        ContractDate = item.ContractDate,
                        AccountOpenDate = item.AccountOpenDate,
                        TypePension = 12,
                        Sum = item.InvestmentSum,
                        ContractNumber = item.ContractNumber,
                        INN = item.INN,
                        IsSimplified = item.IsSimplified,
                        SimplifiedReturnSum = item.SimplifiedReturnSum
                    };

                    this.UniList.Add(uni);
                }
            }

            // DeductSum is the full InvestmentSum with no limit here; the 400000 caps are applied
            // in SvodSumPril5.MakeList.
            if(lt.LongTermAgreementsQuantity > 0)
            {
                foreach(var item in lt.LongTermAgreementsList)
                {
                    Uni uni = new Uni()
                    {
                        KPP = item.KPP,
                        Name = item.Name,
                        ContractDate = item.ContractDate,
                        Sum = item.InvestmentSum,
                        DeductSum = item.InvestmentSum,
                        ContractNumber = item.ContractNumber,
                        INN = item.INN,
                        IsSimplified = item.IsSimplified,
                        SimplifiedReturnSum = item.SimplifiedReturnSum
                    };
                    switch(item.TypeDS)
                    {
                        case InputClasses.TypeDSEnum.NPO_agreement:
                            uni.TypePension = 1;
                            break;
                        case InputClasses.TypeDSEnum.DS_agreement:
                            uni.TypePension = 4;
                            break;
                        case InputClasses.TypeDSEnum.DSZh_agreement:
                            uni.TypePension = 5;
                            break;
                    }

                    if(!uni.IsSimplified)
                    {
                        if(uni.TypePension == 1)
                        {
                            this.N515 += uni.DeductSum;
                        }
                        else if (uni.TypePension == 4)
                        {
                            this.N516 += uni.DeductSum;
                        }
                    }
                    

                    this.UniList.Add(uni);

                }
            }
        }

        /// <summary>
        /// Appends two fixed sample rows without calling Reset, so repeated calls keep adding. It
        /// sets five of the N totals and leaves N515 and N516 as they are, and its first row keeps
        /// type 0, so SvodSumPril5.MakeList adds nothing for it.
        /// </summary>
        public void FakeList()
        {
            Uni uni = new Uni()
            {
                KPP = "111111111",
                Name = "ИИС",
                ContractDate = System.DateTime.Now,
                AccountOpenDate = System.DateTime.Now,
                Sum = 1000,
                ContractNumber = "item.ContractNumber",
                INN = "1234567894",
                IsSimplified = false,
            };


            UniList.Add(uni);
            uni = new Uni()
            {
                KPP = "111111111",
                Name = "Strah",
                ContractDate = System.DateTime.Now,
                TypePension = 1,
                Sum = 1000,
                ContractNumber = "item.ContractNumber",
                INN = "1234567894",
                DeductSum = 500
            };
            UniList.Add(uni);

            this.N331 = 20;
            this.N332 = 30;
            this.N60 = 40;
            this.N70 = 50;
            this.N80 = 60;
        }

        /// <summary>
        /// Clears the rows and all N totals; MakeList adds to them with +=, so this must run before
        /// each build.
        /// </summary>
        private void Reset()
        {
            this.UniList.Clear();
            this.N515 = decimal.Zero;
            this.N516 = decimal.Zero;
            this.N331 = decimal.Zero;
            this.N332 = decimal.Zero;
            this.N60 = decimal.Zero;
            this.N70 = decimal.Zero;
            this.N80 = decimal.Zero;
        }
    }
}
