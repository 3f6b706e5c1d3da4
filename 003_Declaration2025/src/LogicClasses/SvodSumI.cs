/*
 * Totals income and deduction amounts from every source's three record lists into twelve groups
 * keyed by code, then derives the per-group figures that callers read from the public fields of
 * SvodSumI. FormSvodSum first clears all fields through Reset and accumulates the sums. It then
 * caps each group's deduction at its income and applies the optional InvestmentDeduct and
 * PastYearSecurities inputs: a capped amount from the first, and a carried balance from the second
 * that is spread over groups 1 to 5 in order. All results stay in fields, so they reflect only the
 * most recent call. bmPril1Rec is a separate record of string and decimal properties whose
 * constructor leaves strings empty and numbers zero.
 */
using InputClasses;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;

namespace LogicClasses
{
    /// <summary>
    /// Holds the aggregated figures as public fields. Nothing is computed until FormSvodSum runs,
    /// and every call overwrites the previous results.
    /// </summary>
    public class SvodSumI
    {
        /// <summary>
        /// For each plain group n, this is the smaller of Doh_n and Rash_n, so the deduction used
        /// never exceeds the income. With Doh_1 = 1000 and Rash_1 = 1200, R1_040 is 1000.
        /// </summary>
        public decimal R1_040; // Р2_040f_1
        public decimal R2_040; // Р2_040f_2
        public decimal R3_040; // Р2_040f_3
        public decimal R4_040; // Р2_040f_4
        public decimal R5_040; // Р2_040f_5
        public decimal R6_040; // Р2_040f_6

        /// <summary>
        /// The same cap applied to the "is" groups: each value is the smaller of Doh_nis and
        /// Rash_nis.
        /// </summary>
        public decimal R1is_040; // Р2_040_is_f_1
        public decimal R2is_040; // Р2_040_is_f_2
        public decimal R3is_040; // Р2_040_is_f_3
        public decimal R4is_040; // Р2_040_is_f_4
        public decimal R5is_040; // Р2_040_is_f_5
        public decimal R6is_040; // Р2_040_is_f_6

        /// <summary>
        /// Takes the amount from InvestmentDeduct.P1InvestmentPartnershipsSum, limited to the group
        /// 1 income left after R1_040. It stays zero when no InvestmentDeduct is given.
        /// </summary>
        public decimal InvOld;   // Р2_040_ZR_11
        /// <summary>
        /// Inv_1 to Inv_6 are set only when InvestmentDeduct is present and IsP3 is true. Each
        /// becomes the income of the matching "is" group left after its capped deduction; otherwise
        /// they stay zero.
        /// </summary>
        public decimal Inv_1;    // Р2_040_040_1
        public decimal Inv_2;    // Р2_040_040_2
        public decimal Inv_3;    // Р2_040_040_3
        public decimal Inv_4;    // Р2_040_040_4
        public decimal Inv_5;    // Р2_040_040_5
        public decimal Inv_6;    // Р2_040_040_6

        /// <summary>
        /// Running sums: Doh_n adds the IncomeSum and Rash_n adds the SubtractSum of every accepted
        /// record whose code maps to group n. The "is" pairs do the same for the second code set.
        /// </summary>
        public decimal Doh_1;
        public decimal Rash_1;
        public decimal Doh_1is;
        public decimal Rash_1is;
        public decimal Doh_2;
        public decimal Rash_2;
        public decimal Doh_2is;
        public decimal Rash_2is;
        public decimal Doh_3;
        public decimal Rash_3;
        public decimal Doh_3is;
        public decimal Rash_3is;
        public decimal Doh_4;
        public decimal Rash_4;
        public decimal Doh_4is;
        public decimal Rash_4is;
        public decimal Doh_5;
        public decimal Rash_5;
        public decimal Doh_5is;
        public decimal Rash_5is;
        public decimal Doh_6;
        public decimal Rash_6;
        public decimal Doh_6is;
        public decimal Rash_6is;

        /// <summary>
        /// The excess of Rash_6 over Doh_6, or zero when income covers it. For example, Doh_6 = 700
        /// and Rash_6 = 900 give 200.
        /// </summary>
        public decimal Ub_6;    // убыток доход 5013 Р2_040_040_6_Ub
        /// <summary>
        /// The same excess for the sixth "is" group, Rash_6is over Doh_6is.
        /// </summary>
        public decimal Ub_6is;  // убыток доход 5028 Р2_040_040_6_Ub

        /// <summary>
        /// Loaded from PastYearSecurities.InvestmentPartnershipSum. When positive, it is reduced
        /// after each of groups 1 to 4 takes its share, so afterwards it holds the balance left
        /// before group 5's share.
        /// </summary>
        public decimal UbProsh;  // остаток убытков прошлых лет
        /// <summary>
        /// UbProsh1 to UbProsh5 are the portions of the carried balance assigned to groups 1 to 5;
        /// group 6 receives none.
        /// </summary>
        public decimal UbProsh1;
        public decimal UbProsh2;
        public decimal UbProsh3;
        public decimal UbProsh4;
        public decimal UbProsh5;

        public SvodSumI()
        {

        }

        /// <summary>
        /// Builds every total from scratch: Reset, then one pass over all sources, then the derived
        /// values in a fixed order. The order matters: R1_040 must exist before InvOld is capped,
        /// and InvOld before UbProsh1, because each cap subtracts the earlier result. RFSourses is
        /// enumerated directly, so it must not be null. Either id or py may be null; the steps that
        /// use them are then skipped and their fields stay zero.
        /// </summary>
        public void FormSvodSum(
            ObservableCollection<SourseInfo> RFSourses,
            InvestmentDeduct id,
            PastYearSecurities py)
        {
            // Clearing first keeps the += accumulations below from adding onto totals left by an
            // earlier call.
            Reset();
            // Every source contributes through three lists that use the same code-to-group
            // mapping. Codes not listed in the switches are ignored.
            foreach (SourseInfo si in RFSourses)
            {
                // Codes 5002, 5005, 5009, 5011, 5014 and 5013 fill plain groups 1 to 6, in that
                // order. Codes 5017, 5020, 5024, 5026, 5029 and 5028 fill "is" groups 1 to 6.
                foreach (Income13 i13 in si.Income13List)
                {
                    switch (i13.IncomeCod)
                    {
                        case "5002":
                            // The continue leaves the switch and moves to the next record. A
                            // record with SubtractCod "0" therefore adds neither its income nor
                            // its deduction.
                            if (i13.SubtractCod == "0")
                                continue;
                            Doh_1 += i13.IncomeSum;
                            Rash_1 += i13.SubtractSum;
                            break;
                        case "5005":
                            if (i13.SubtractCod == "0")
                                continue;
                            Doh_2 += i13.IncomeSum;
                            Rash_2 += i13.SubtractSum;
                            break;
                        case "5009":
                            if (i13.SubtractCod == "0")
                                continue;
                            Doh_3 += i13.IncomeSum;
                            Rash_3 += i13.SubtractSum;
                            break;
                        case "5011":
                            if (i13.SubtractCod == "0")
                                continue;
                            Doh_4 += i13.IncomeSum;
                            Rash_4 += i13.SubtractSum;
                            break;
                        case "5014":
                            if (i13.SubtractCod == "0")
                                continue;
                            Doh_5 += i13.IncomeSum;
                            Rash_5 += i13.SubtractSum;
                            break;
                        case "5013":
                            if (i13.SubtractCod == "0")
                                continue;
                            Doh_6 += i13.IncomeSum;
                            Rash_6 += i13.SubtractSum;
                            break;
                        case "5017":
                            if (i13.SubtractCod == "0")
                                continue;
                            Doh_1is += i13.IncomeSum;
                            Rash_1is += i13.SubtractSum;
                            break;
                        case "5020":
                            if (i13.SubtractCod == "0")
                                continue;
                            Doh_2is += i13.IncomeSum;
                            Rash_2is += i13.SubtractSum;
                            break;
                        case "5024":
                            if (i13.SubtractCod == "0")
                                continue;
                            Doh_3is += i13.IncomeSum;
                            Rash_3is += i13.SubtractSum;
                            break;
                        case "5026":
                            if (i13.SubtractCod == "0")
                                continue;
                            Doh_4is += i13.IncomeSum;
                            Rash_4is += i13.SubtractSum;
                            break;
                        case "5029":
                            if (i13.SubtractCod == "0")
                                continue;
                            Doh_5is += i13.IncomeSum;
                            Rash_5is += i13.SubtractSum;
                            break;
                        case "5028":
                            if (i13.SubtractCod == "0")
                                continue;
                            Doh_6is += i13.IncomeSum;
                            Rash_6is += i13.SubtractSum;
                            break;
                    }
                }

                // Applies the same mapping and the same SubtractCod "0" skip as the Income13 loop,
                // this time to Income15 records.
                foreach (Income15 i15 in si.Income15List)
                {
                    switch (i15.IncomeCod)
                    {
                        case "5002":
                            if (i15.SubtractCod == "0")
                                continue;
                            Doh_1 += i15.IncomeSum;
                            Rash_1 += i15.SubtractSum;
                            break;
                        case "5005":
                            if (i15.SubtractCod == "0")
                                continue;
                            Doh_2 += i15.IncomeSum;
                            Rash_2 += i15.SubtractSum;
                            break;
                        case "5009":
                            if (i15.SubtractCod == "0")
                                continue;
                            Doh_3 += i15.IncomeSum;
                            Rash_3 += i15.SubtractSum;
                            break;
                        case "5011":
                            if (i15.SubtractCod == "0")
                                continue;
                            Doh_4 += i15.IncomeSum;
                            Rash_4 += i15.SubtractSum;
                            break;
                        case "5014":
                            if (i15.SubtractCod == "0")
                                continue;
                            Doh_5 += i15.IncomeSum;
                            Rash_5 += i15.SubtractSum;
                            break;
                        case "5013":
                            if (i15.SubtractCod == "0")
                                continue;
                            Doh_6 += i15.IncomeSum;
                            Rash_6 += i15.SubtractSum;
                            break;
                        case "5017":
                            if (i15.SubtractCod == "0")
                                continue;
                            Doh_1is += i15.IncomeSum;
                            Rash_1is += i15.SubtractSum;
                            break;
                        case "5020":
                            if (i15.SubtractCod == "0")
                                continue;
                            Doh_2is += i15.IncomeSum;
                            Rash_2is += i15.SubtractSum;
                            break;
                        case "5024":
                            if (i15.SubtractCod == "0")
                                continue;
                            Doh_3is += i15.IncomeSum;
                            Rash_3is += i15.SubtractSum;
                            break;
                        case "5026":
                            if (i15.SubtractCod == "0")
                                continue;
                            Doh_4is += i15.IncomeSum;
                            Rash_4is += i15.SubtractSum;
                            break;
                        case "5029":
                            if (i15.SubtractCod == "0")
                                continue;
                            Doh_5is += i15.IncomeSum;
                            Rash_5is += i15.SubtractSum;
                            break;
                        case "5028":
                            if (i15.SubtractCod == "0")
                                continue;
                            Doh_6is += i15.IncomeSum;
                            Rash_6is += i15.SubtractSum;
                            break;
                    }
                }

                // A third pass with the identical mapping, for IncomeOther records.
                foreach (IncomeOther ip in si.IncomeOtherList)
                {
                    switch (ip.IncomeCod)
                    {
                        case "5002":
                            if (ip.SubtractCod == "0")
                                continue;
                            Doh_1 += ip.IncomeSum;
                            Rash_1 += ip.SubtractSum;
                            break;
                        case "5005":
                            if (ip.SubtractCod == "0")
                                continue;
                            Doh_2 += ip.IncomeSum;
                            Rash_2 += ip.SubtractSum;
                            break;
                        case "5009":
                            if (ip.SubtractCod == "0")
                                continue;
                            Doh_3 += ip.IncomeSum;
                            Rash_3 += ip.SubtractSum;
                            break;
                        case "5011":
                            if (ip.SubtractCod == "0")
                                continue;
                            Doh_4 += ip.IncomeSum;
                            Rash_4 += ip.SubtractSum;
                            break;
                        case "5014":
                            if (ip.SubtractCod == "0")
                                continue;
                            Doh_5 += ip.IncomeSum;
                            Rash_5 += ip.SubtractSum;
                            break;
                        case "5013":
                            if (ip.SubtractCod == "0")
                                continue;
                            Doh_6 += ip.IncomeSum;
                            Rash_6 += ip.SubtractSum;
                            break;
                        case "5017":
                            if (ip.SubtractCod == "0")
                                continue;
                            Doh_1is += ip.IncomeSum;
                            Rash_1is += ip.SubtractSum;
                            break;
                        case "5020":
                            if (ip.SubtractCod == "0")
                                continue;
                            Doh_2is += ip.IncomeSum;
                            Rash_2is += ip.SubtractSum;
                            break;
                        case "5024":
                            if (ip.SubtractCod == "0")
                                continue;
                            Doh_3is += ip.IncomeSum;
                            Rash_3is += ip.SubtractSum;
                            break;
                        case "5026":
                            if (ip.SubtractCod == "0")
                                continue;
                            Doh_4is += ip.IncomeSum;
                            Rash_4is += ip.SubtractSum;
                            break;
                        case "5029":
                            if (ip.SubtractCod == "0")
                                continue;
                            Doh_5is += ip.IncomeSum;
                            Rash_5is += ip.SubtractSum;
                            break;
                        case "5028":
                            if (ip.SubtractCod == "0")
                                continue;
                            Doh_6is += ip.IncomeSum;
                            Rash_6is += ip.SubtractSum;
                            break;
                    }
                }
            }

            // Each R value is the minimum of income and deduction. The two ternary forms used for
            // plain and "is" groups give the same result, including when the two sums are equal.
            R1_040 = Doh_1 < Rash_1 ? Doh_1 : Rash_1;
            R2_040 = Doh_2 < Rash_2 ? Doh_2 : Rash_2;
            R3_040 = Doh_3 < Rash_3 ? Doh_3 : Rash_3;
            R4_040 = Doh_4 < Rash_4 ? Doh_4 : Rash_4;
            R5_040 = Doh_5 < Rash_5 ? Doh_5 : Rash_5;
            R6_040 = Doh_6 < Rash_6 ? Doh_6 : Rash_6;
            R1is_040 = Doh_1is > Rash_1is ? Rash_1is : Doh_1is;
            R2is_040 = Doh_2is > Rash_2is ? Rash_2is : Doh_2is;
            R3is_040 = Doh_3is > Rash_3is ? Rash_3is : Doh_3is;
            R4is_040 = Doh_4is > Rash_4is ? Rash_4is : Doh_4is;
            R5is_040 = Doh_5is > Rash_5is ? Rash_5is : Doh_5is;
            R6is_040 = Doh_6is > Rash_6is ? Rash_6is : Doh_6is;
            // Without InvestmentDeduct, InvOld keeps the zero set by Reset.
            if(id != null)
            {
                InvOld = id.P1InvestmentPartnershipsSum;
                // Keeps InvOld within the group 1 income left after R1_040. For example, a sum of
                // 500 with Doh_1 = 2000 and R1_040 = 1800 leaves room for 200, so InvOld becomes
                // 200.
                InvOld = InvOld > Doh_1 - R1_040 ? Doh_1 - R1_040 : InvOld;
            }
            if(py != null)
            {
                UbProsh = py.InvestmentPartnershipSum;
            }
            // Ub values come from the raw sums rather than the capped R values, so each holds
            // exactly the part of the deduction that the R cap left out.
            Ub_6 = Rash_6 > Doh_6 ? Rash_6 - Doh_6 : 0;
            Ub_6is = Rash_6is > Doh_6is ? Rash_6is - Doh_6is : 0;

            // Spreads the carried balance over groups 1 to 5 in order. Each group takes at most
            // its income left after its capped deduction, and group 1 also subtracts InvOld. What
            // a group takes is removed before the next group. Example: a balance of 300 with room
            // for 100 in group 1 and 50 in group 2 gives UbProsh1 = 100 and UbProsh2 = 50, and 150
            // goes on to group 3. A zero or negative balance skips the block, leaving UbProsh1 to
            // UbProsh5 at zero.
            if (UbProsh > 0)
            {
                UbProsh1 = UbProsh > Doh_1 - R1_040 - InvOld ? Doh_1 - R1_040 - InvOld : UbProsh;
                UbProsh -= UbProsh1;
                UbProsh2 = UbProsh > Doh_2 - R2_040 ? Doh_2 - R2_040 : UbProsh;
                UbProsh -= UbProsh2;
                UbProsh3 = UbProsh > Doh_3 - R3_040 ? Doh_3 - R3_040 : UbProsh;
                UbProsh -= UbProsh3;
                UbProsh4 = UbProsh > Doh_4 - R4_040 ? Doh_4 - R4_040 : UbProsh;
                UbProsh -= UbProsh4;
                UbProsh5 = UbProsh > Doh_5 - R5_040 ? Doh_5 - R5_040 : UbProsh;
            }

            // Inv_1 to Inv_6 need both a non-null id and IsP3. The null check comes first, so IsP3
            // is never read through a null reference.
            if(id != null)
                if (id.IsP3)
                {
                    Inv_1 = Doh_1is - R1is_040;
                    Inv_2 = Doh_2is - R2is_040;
                    Inv_3 = Doh_3is - R3is_040;
                    Inv_4 = Doh_4is - R4is_040;
                    Inv_5 = Doh_5is - R5is_040;
                    Inv_6 = Doh_6is - R6is_040;
                }
        }

        /// <summary>
        /// Zeroes every result and accumulator field so that FormSvodSum starts each run from empty
        /// totals.
        /// </summary>
        private void Reset()
        {
            Doh_1 = 0.0M;
            Rash_1 = 0.0M;
            Doh_2 = 0.0M;
            Rash_2 = 0.0M;
            Doh_3 = 0.0M;
            Rash_3 = 0.0M;
            Doh_4 = 0.0M;
            Rash_4 = 0.0M;
            Doh_5 = 0.0M;
            Rash_5 = 0.0M;
            Doh_6 = 0.0M;
            Rash_6 = 0.0M;
            R1_040 = 0.0M;
            R2_040 = 0.0M;
            R3_040 = 0.0M;
            R4_040 = 0.0M;
            R5_040 = 0.0M;
            R6_040 = 0.0M;
            R1is_040 = 0.0M;
            R2is_040 = 0.0M;
            R3is_040 = 0.0M;
            R4is_040 = 0.0M;
            R5is_040 = 0.0M;
            R6is_040 = 0.0M;
            InvOld = 0.0M;
            Inv_1 = 0.0M;
            Inv_2 = 0.0M;
            Inv_3 = 0.0M;
            Inv_4 = 0.0M;
            Inv_5 = 0.0M;
            Inv_6 = 0.0M;
            Doh_1is = 0.0M;
            Rash_1is = 0.0M;
            Doh_2is = 0.0M;
            Rash_2is = 0.0M;
            Doh_2is = 0.0M;
            Rash_2is = 0.0M;
            Doh_3is = 0.0M;
            Rash_3is = 0.0M;
            Doh_4is = 0.0M;
            Rash_4is = 0.0M;
            Doh_5is = 0.0M;
            Rash_5is = 0.0M;
            Doh_6is = 0.0M;
            Rash_6is = 0.0M;
            Ub_6 = 0.0M;
            Ub_6is = 0.0M;
            UbProsh = 0.0M;
            UbProsh1 = 0.0M;
            UbProsh2 = 0.0M;
            UbProsh3 = 0.0M;
            UbProsh4 = 0.0M;
            UbProsh5 = 0.0M;
        }
    }

    /// <summary>
    /// A plain data record of six text properties and seven decimal properties. SvodSumI neither
    /// reads nor writes it.
    /// </summary>
    public class bmPril1Rec
    {
        /// <summary>
        /// идентификатор услуги
        /// </summary>
        public string S10 { get; set; }

        /// <summary>
        /// наименование налогоплательщика
        /// </summary>
        public string S20 { get; set; }

        /// <summary>
        /// ИНН
        /// </summary>
        public string S30 { get; set; }

        /// <summary>
        /// КПП
        /// </summary>
        public string S40 { get; set; }

        /// <summary>
        /// класс категории
        /// </summary>
        public string S50 { get; set; }

        /// <summary>
        /// класс вида
        /// </summary>
        public string S60 { get; set; }

        /// <summary>
        /// номер строки
        /// </summary>
        public decimal N70 { get; set; }

        /// <summary>
        /// Значение для графы "Доход"
        /// </summary>
        public decimal N80 { get; set; }

        /// <summary>
        /// Значение для графы "Расход"
        /// </summary>
        public decimal N81 { get; set; }

        /// <summary>
        /// Значение для графы "Расход" при превышении расхода над доходом"
        /// </summary>
        public decimal N82 { get; set; }

        /// <summary>
        /// Прибыль по доходам от долевого участия в коммандитном товариществе
        /// </summary>
        public decimal N83 { get; set; }

        /// <summary>
        /// Убыток по доходам от долевого участия в коммандитном товариществе
        /// </summary>
        public decimal N84 { get; set; }

        /// <summary>
        /// Сумма убытка, уменьшающая прибыль по доходам от долевого участия в коммандитном товариществе
        /// </summary>
        public decimal N85 { get; set; }

        /// <summary>
        /// The strings are set to string.Empty so that a fresh record holds no null text values.
        /// </summary>
        public bmPril1Rec()
        {
            Reset();
            S10 = string.Empty;
            S20 = string.Empty;
            S30 = string.Empty;
            S40 = string.Empty;
            S50 = string.Empty;
            S60 = string.Empty;
        }

        /// <summary>
        /// Only N70, N80 and N81 are set here. N82 to N85 start at zero because decimal properties
        /// default to zero.
        /// </summary>
        private void Reset()
        {
            N70 = decimal.Zero;
            N80 = decimal.Zero;
            N81 = decimal.Zero;
        }
    }

}
