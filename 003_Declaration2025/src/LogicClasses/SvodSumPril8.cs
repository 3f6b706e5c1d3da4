/*
 * Builds the rows of an appendix summary from three precomputed summaries and keeps running totals
 * beside them. MakeList first clears the previous result through Reset. It then walks fixed
 * sections in this order: svJ, its CFA and Cupon figures, svJiis, and finally svI. For each
 * section whose Doh plus Rash sum is positive it appends one bmPr8Rec, or two when the section
 * lists more deduction codes than one row holds. While appending it adds into the N_to_* totals,
 * so after a call the totals and Spis come from the same inputs. FakeList appends fixed sample
 * rows and leaves the totals alone.
 */
using LogicClasses;
using System.Collections.Generic;
using System.Linq;

namespace LogicClasses
{
    /// <summary>
    /// Holds the output of the last MakeList call: Spis in emission order plus the N_to_* totals
    /// built from the same inputs. An instance can be reused, because MakeList resets everything
    /// first.
    /// </summary>
    public class SvodSumPril8
    {
        /// <summary>
        /// MakeList adds svJ.InvV from svJ section "01" and svJiis.Inv_1 through Inv_8 from each
        /// svJiis section it emits. A skipped section contributes nothing.
        /// </summary>
        public decimal N_to_40 { get; set; }
        /// <summary>
        /// Sum of the deduction amounts (Ub_*, Rash_*_Dop, Ub_to*fromCFA) and the R*_040 values of
        /// each svJ and svJiis section that MakeList emits. The CFA and Cupon sections do not feed
        /// it.
        /// </summary>
        public decimal N_to_50 { get; set; }
        /// <summary>
        /// Fed only from svI: InvOld from its first section, plus Inv_1 through Inv_6 from the
        /// sections whose field names end in "is".
        /// </summary>
        public decimal N_to_40_026 { get; set; }
        /// <summary>
        /// Fed only from svI: the UbProsh amounts and each R*_040 or R*is_040 value of the svI
        /// sections that are emitted.
        /// </summary>
        public decimal N_to_50_026 { get; set; }
        /// <summary>
        /// Assigned, not accumulated, in the CFA section: the smaller of Doh_CFA and Rash_CFA plus
        /// Ub_toCFAfrom2 and Ub_toCFAfrom3. Stays zero when that section is skipped.
        /// </summary>
        public decimal N_to_CFA { get; set; }
        /// <summary>
        /// Together with N_to_CFA_045, it splits N_to_CFA into two parts that add up to it whenever
        /// N_to_CFA is positive. The CFA section of MakeList holds the rule and a worked example.
        /// </summary>
        public decimal N_to_CFA_021 { get; set; }
        /// <summary>
        /// The part of N_to_CFA above the smaller of Doh_CFA_21 and Rash_CFA_21, capped by how far
        /// Doh_CFA exceeds Doh_CFA_21.
        /// </summary>
        public decimal N_to_CFA_045 { get; set; }
        /// <summary>
        /// The smaller of Doh_Cupon and Rash_Cupon when the Cupon row is emitted, otherwise zero.
        /// </summary>
        public decimal N_to_Cupon { get; set; }
        /// <summary>
        /// Output rows. MakeList clears and refills the list; FakeList only appends to it.
        /// </summary>
        public List<bmPr8Rec> Spis { get; set; }

        public SvodSumPril8()
        {
            // Spis must exist before Reset runs, because Reset calls Clear on it. Swapping these
            // two lines would make the constructor fail with a null reference.
            Spis = new List<bmPr8Rec>();
            Reset();
        }
        /// <summary>
        /// Appends three sample rows for i = 1 to 3, with each numeric field a multiple of i; for i
        /// = 2, N10 is "02", N20 is 20 and N30 is 40. It neither clears Spis nor touches the
        /// totals, so two calls give six rows while the N_to_* values stay as they were.
        /// </summary>
        public void FakeList()
        {
            for (int i = 1; i < 4; i++)
            {
                bmPr8Rec x = new bmPr8Rec();
                // Prefixes a zero to get the codes "01" to "03". The result has two characters
                // only because i stays below 10.
                x.N10 = string.Concat("0",i.ToString());
                x.N51_1 = "10";
                x.N51_2 = "20";
                x.N51_3 = "30";
                x.N20 = 10M * i;
                x.N30 = 20M * i;
                x.N40 = 30M * i;
                x.N50 = true;
                x.N52_1 = 40M * i;
                x.N52_2 = 50M * i;
                x.N52_3 = 60M * i;
                x.N60 = 70M * i;
                x.N70 = 80M * i;
                x.N80 = 90M * i;
                x.N90 = 100M * i; 

                Spis.Add(x);
            }
        }

        /// <summary>
        /// Rebuilds Spis and the totals from scratch. A section is emitted only when its Doh plus
        /// Rash sum is greater than zero, so a section with both at zero adds no row and nothing to
        /// any total. Rows come out in code order, not sorted by N10: svJ sections, then CFA and
        /// Cupon, then svJiis, then svI. All three arguments are dereferenced without checks.
        /// </summary>
        public void MakeList(SvodSumI svI, SvodSumJ svJ, SvodSumJ svJiis)
        {
            // Reset runs first so a second call does not add onto the rows and totals left by the
            // previous one.
            Reset();
            // Slot counter for Rec. It restarts at 1 in each section that lists deductions, and
            // slot 0 is never used.
            int k;
            // With Doh_11 and Rash_12 both zero, the whole section is skipped, including its InvV
            // contribution to N_to_40.
            if (svJ.Doh_11 + svJ.Rash_12 > 0M)
            {
                bmPr8Rec sum1 = new bmPr8Rec();
                sum1.N10 = "01";
                sum1.N20 = svJ.Doh_11;
                sum1.N30 = svJ.Rash_12;
                sum1.N40 = svJ.R1_040;
                // The investment amount goes both into this row's N60 and into N_to_40.
                sum1.N60 = svJ.InvV;
                N_to_40 += svJ.InvV;
                // N_to_50 receives every deduction of this section plus R1_040, whether or not the
                // deductions are listed on the row.
                N_to_50 += svJ.Ub_13 + svJ.Ub_14 + svJ.Rash_15_Dop + svJ.Ub_110 + svJ.Ub_111 + svJ.R1_040;
                sum1.N70 = 0;
                sum1.N80 = 0;
                // N70 and N80 are zero on svJ rows, so N90 equals N60 here and N90 is zero on the
                // other svJ rows.
                sum1.N90 = sum1.N60 + sum1.N70 + sum1.N80;
                // Only positive amounts take a Rec slot, so the checks below pack codes from slot
                // 1 upward with no gaps. Example: Ub_13 = 0, Ub_14 = 5, Rash_15_Dop = 7 and the
                // rest zero give slot 1 = ("12", 5) and slot 2 = ("15", 7).
                if (svJ.Ub_13 + svJ.Ub_14 + svJ.Rash_15_Dop + svJ.Ub_110 + svJ.Ub_111 > 0M)
                {
                    // N50 marks that the row lists deduction codes in its N51/N52 pairs.
                    sum1.N50 = true;
                    k = 1;
                    if (svJ.Ub_13 > 0M)
                    {
                        sum1.Rec[k].P51 = "10";
                        sum1.Rec[k].P52 = svJ.Ub_13;
                        k += 1;
                    };
                    if (svJ.Ub_14 > 0M)
                    {
                        sum1.Rec[k].P51 = "12";
                        sum1.Rec[k].P52 = svJ.Ub_14;
                        k += 1;
                    };
                    if (svJ.Rash_15_Dop > 0M)
                    {
                        sum1.Rec[k].P51 = "15";
                        sum1.Rec[k].P52 = svJ.Rash_15_Dop;
                        k += 1;
                    };
                    if (svJ.Ub_111 > 0M)
                    {
                        sum1.Rec[k].P51 = "31";
                        sum1.Rec[k].P52 = svJ.Ub_111;
                        k += 1;
                    };
                    // Ub_110 is checked after Ub_111, so it takes the last filled slot. It needs
                    // no increment, and with all five amounts positive it lands in slot 5.
                    if (svJ.Ub_110 > 0M)
                    {
                        sum1.Rec[k].P51 = "06";
                        sum1.Rec[k].P52 = svJ.Ub_110;
                    };

                    // The row itself shows only three code/amount pairs, copied from slots 1 to 3.
                    // Slots left unfilled are copied as they are.
                    sum1.N51_1 = sum1.Rec[1].P51;
                    sum1.N52_1 = sum1.Rec[1].P52;
                    sum1.N51_2 = sum1.Rec[2].P51;
                    sum1.N52_2 = sum1.Rec[2].P52;
                    sum1.N51_3 = sum1.Rec[3].P51;
                    sum1.N52_3 = sum1.Rec[3].P52;

                    // A code in slot 4 means this section has more deductions than one row holds.
                    // An extra row with the same N10 then carries slots 4 and 5.
                    if (sum1.Rec[4].P51 != "")
                    {
                        bmPr8Rec sum1_1 = new bmPr8Rec();
                        sum1_1.N10 = "01";
                        // N20 is divided so the two rows still add up to Doh_11. The first row
                        // keeps R1_040, InvV and the first three deductions; the second gets the
                        // rest. Example: Doh_11 = 1000, R1_040 = 100, InvV = 50 and slots 1 to 3
                        // of 10, 20 and 30 give 210 on the first row and 790 on the second.
                        sum1_1.N20 = svJ.Doh_11 - svJ.R1_040 - svJ.InvV - sum1.Rec[1].P52 - sum1.Rec[2].P52 - sum1.Rec[3].P52;
                        sum1.N20 = svJ.R1_040 + svJ.InvV + sum1.Rec[1].P52 + sum1.Rec[2].P52 + sum1.Rec[3].P52;
                        // The continuation row carries only N20 and the extra codes. Its other
                        // amounts are zero, so N90 is zero too.
                        sum1_1.N30 = 0;
                        sum1_1.N40 = 0;
                        sum1_1.N60 = 0;
                        sum1_1.N70 = 0;
                        sum1_1.N80 = 0;
                        sum1_1.N90 = sum1_1.N60 + sum1_1.N70 + sum1_1.N80;
                        sum1_1.N50 = true;
                        sum1_1.N51_1 = sum1.Rec[4].P51;
                        sum1_1.N52_1 = sum1.Rec[4].P52;
                        sum1_1.N51_2 = sum1.Rec[5].P51;
                        sum1_1.N52_2 = sum1.Rec[5].P52;
                        // The main row is added before its continuation row, so the pair stays
                        // adjacent in Spis.
                        Spis.Add(sum1);
                        Spis.Add(sum1_1);
                    }
                    else
                    {
                        Spis.Add(sum1);
                    }
                }
                else
                {
                    // With no positive deductions the row is flagged false and its N51/N52 pairs
                    // are left unset.
                    sum1.N50 = false;
                    Spis.Add(sum1);
                }
            }
            // Section "03" has at most two deductions, so it never needs a continuation row.
            if (svJ.Doh_21 + svJ.Rash_22 > 0M)
            {
                bmPr8Rec sum2 = new bmPr8Rec();
                sum2.N10 = "03";
                sum2.N20 = svJ.Doh_21;
                sum2.N30 = svJ.Rash_22;
                sum2.N40 = svJ.R2_040;
                sum2.N60 = 0;
                // Ub_to2fromCFA is listed below under code "37" and counts toward N_to_50 like the
                // other deductions.
                N_to_50 += svJ.Ub_23 + svJ.Ub_to2fromCFA + svJ.R2_040;
                sum2.N70 = 0;
                sum2.N80 = 0;
                sum2.N90 = sum2.N60 + sum2.N70 + sum2.N80;
                if (svJ.Ub_23 + svJ.Ub_to2fromCFA > 0M)
                {
                    sum2.N50 = true;
                    k = 1;
                    if (svJ.Ub_23 > 0M)
                    {
                        sum2.Rec[k].P51 = "01";
                        sum2.Rec[k].P52 = svJ.Ub_23;
                        k += 1;
                    };
                    if (svJ.Ub_to2fromCFA > 0M)
                    {
                        sum2.Rec[k].P51 = "37";
                        sum2.Rec[k].P52 = svJ.Ub_to2fromCFA;
                    };

                    sum2.N51_1 = sum2.Rec[1].P51;
                    sum2.N52_1 = sum2.Rec[1].P52;
                    sum2.N51_2 = sum2.Rec[2].P51;
                    sum2.N52_2 = sum2.Rec[2].P52;
                }
                else
                {
                    sum2.N50 = false;
                }
                Spis.Add(sum2);
            }
            // Section "04" can have up to five deductions, so it repeats the split logic of
            // section "01" without an investment term.
            if (svJ.Doh_31 + svJ.Rash_32 > 0M)
            {
                bmPr8Rec sum3 = new bmPr8Rec();
                sum3.N10 = "04";
                sum3.N20 = svJ.Doh_31;
                sum3.N30 = svJ.Rash_32;
                sum3.N40 = svJ.R3_040;
                sum3.N60 = 0;
                N_to_50 += svJ.Ub_33 + svJ.Ub_34 + svJ.Ub_36 + svJ.Ub_to3fromCFA + svJ.Rash_35_Dop + svJ.R3_040;
                sum3.N70 = 0;
                sum3.N80 = 0;
                sum3.N90 = sum3.N60 + sum3.N70 + sum3.N80;
                // The order of the checks fixes the slot order: Ub_33, Ub_34, Rash_35_Dop, Ub_36,
                // Ub_to3fromCFA, under codes "10", "12", "15", "13" and "37".
                if (svJ.Ub_33 + svJ.Ub_34 + svJ.Ub_36 + svJ.Ub_to3fromCFA + svJ.Rash_35_Dop > 0M)
                {
                    sum3.N50 = true;
                    k = 1;
                    if (svJ.Ub_33 > 0M)
                    {
                        sum3.Rec[k].P51 = "10";
                        sum3.Rec[k].P52 = svJ.Ub_33;
                        k += 1;
                    };
                    if (svJ.Ub_34 > 0M)
                    {
                        sum3.Rec[k].P51 = "12";
                        sum3.Rec[k].P52 = svJ.Ub_34;
                        k += 1;
                    };
                    if (svJ.Rash_35_Dop > 0M)
                    {
                        sum3.Rec[k].P51 = "15";
                        sum3.Rec[k].P52 = svJ.Rash_35_Dop;
                        k += 1;
                    };
                    if (svJ.Ub_36 > 0M)
                    {
                        sum3.Rec[k].P51 = "13";
                        sum3.Rec[k].P52 = svJ.Ub_36;
                        k += 1;
                    };
                    if (svJ.Ub_to3fromCFA > 0M)
                    {
                        sum3.Rec[k].P51 = "37";
                        sum3.Rec[k].P52 = svJ.Ub_to3fromCFA;
                    };

                    sum3.N51_1 = sum3.Rec[1].P51;
                    sum3.N52_1 = sum3.Rec[1].P52;
                    sum3.N51_2 = sum3.Rec[2].P51;
                    sum3.N52_2 = sum3.Rec[2].P52;
                    sum3.N51_3 = sum3.Rec[3].P51;
                    sum3.N52_3 = sum3.Rec[3].P52;
                    if (sum3.Rec[4].P51 != "")
                    {
                        bmPr8Rec sum3_1 = new bmPr8Rec();
                        sum3_1.N10 = "04";
                        // This is the same split as in section "01" without InvV, so the two N20
                        // values add up to Doh_31. Example: Doh_31 = 600, R3_040 = 60 and slots 1
                        // to 3 of 5, 10 and 15 give 90 on the main row and 510 on the continuation
                        // row.
                        sum3_1.N20 = svJ.Doh_31 - svJ.R3_040 - sum3.Rec[1].P52 - sum3.Rec[2].P52 - sum3.Rec[3].P52;
                        sum3.N20 = svJ.R3_040 + sum3.Rec[1].P52 + sum3.Rec[2].P52 + sum3.Rec[3].P52;
                        sum3_1.N30 = 0;
                        sum3_1.N40 = 0;
                        sum3_1.N60 = 0;
                        sum3_1.N70 = 0;
                        sum3_1.N80 = 0;
                        sum3_1.N90 = sum3_1.N60 + sum3_1.N70 + sum3_1.N80;
                        sum3_1.N50 = true;
                        sum3_1.N51_1 = sum3.Rec[4].P51;
                        sum3_1.N52_1 = sum3.Rec[4].P52;
                        sum3_1.N51_2 = sum3.Rec[5].P51;
                        sum3_1.N52_2 = sum3.Rec[5].P52;
                        Spis.Add(sum3);
                        Spis.Add(sum3_1);
                    }
                    else
                    {
                        Spis.Add(sum3);
                    }
                }
                else
                {
                    sum3.N50 = false;
                    Spis.Add(sum3);
                }
            }
            // Section "06" has at most three deductions, so slots 1 to 3 cover it and no
            // continuation row is built.
            if (svJ.Doh_41 + svJ.Rash_42 > 0M)
            {
                bmPr8Rec sum4 = new bmPr8Rec();
                sum4.N10 = "06";
                sum4.N20 = svJ.Doh_41;
                sum4.N30 = svJ.Rash_42;
                sum4.N40 = svJ.R4_040;
                sum4.N60 = 0;
                N_to_50 += svJ.Ub_45 + svJ.Ub_46 + svJ.Ub_47 + svJ.R4_040;
                sum4.N70 = 0;
                sum4.N80 = 0;
                sum4.N90 = sum4.N60 + sum4.N70 + sum4.N80;
                if (svJ.Ub_45 + svJ.Ub_46 + svJ.Ub_47 > 0M)
                {
                    sum4.N50 = true;
                    k = 1;
                    if (svJ.Ub_45 > 0M)
                    {
                        sum4.Rec[k].P51 = "32";
                        sum4.Rec[k].P52 = svJ.Ub_45;
                        k += 1;
                    };
                    if (svJ.Ub_46 > 0M)
                    {
                        sum4.Rec[k].P51 = "01";
                        sum4.Rec[k].P52 = svJ.Ub_46;
                        k += 1;
                    };
                    if (svJ.Ub_47 > 0M)
                    {
                        sum4.Rec[k].P51 = "07";
                        sum4.Rec[k].P52 = svJ.Ub_47;
                    };

                    sum4.N51_1 = sum4.Rec[1].P51;
                    sum4.N52_1 = sum4.Rec[1].P52;
                    sum4.N51_2 = sum4.Rec[2].P51;
                    sum4.N52_2 = sum4.Rec[2].P52;
                    sum4.N51_3 = sum4.Rec[3].P51;
                    sum4.N52_3 = sum4.Rec[3].P52;
                }
                else
                {
                    sum4.N50 = false;
                }
                Spis.Add(sum4);
            }
            // Section "07" has at most two deductions, Ub_55 under "32" and Ub_56 under "06".
            if (svJ.Doh_51 + svJ.Rash_52 > 0M)
            {
                bmPr8Rec sum5 = new bmPr8Rec();
                sum5.N10 = "07";
                sum5.N20 = svJ.Doh_51;
                sum5.N30 = svJ.Rash_52;
                sum5.N40 = svJ.R5_040;
                sum5.N60 = 0;
                N_to_50 += svJ.Ub_55 + svJ.Ub_56 + svJ.R5_040;
                sum5.N70 = 0;
                sum5.N80 = 0;
                sum5.N90 = sum5.N60 + sum5.N70 + sum5.N80;
                if (svJ.Ub_55 + svJ.Ub_56 > 0M)
                {
                    sum5.N50 = true;
                    k = 1;
                    if (svJ.Ub_55 > 0M)
                    {
                        sum5.Rec[k].P51 = "32";
                        sum5.Rec[k].P52 = svJ.Ub_55;
                        k += 1;
                    };
                    if (svJ.Ub_56 > 0M)
                    {
                        sum5.Rec[k].P51 = "06";
                        sum5.Rec[k].P52 = svJ.Ub_56;
                    };

                    sum5.N51_1 = sum5.Rec[1].P51;
                    sum5.N52_1 = sum5.Rec[1].P52;
                    sum5.N51_2 = sum5.Rec[2].P51;
                    sum5.N52_2 = sum5.Rec[2].P52;
                }
                else
                {
                    sum5.N50 = false;
                }
                Spis.Add(sum5);
            }
            // Sections "08", "10" and "12" list no deductions. N50 is false, and only their R*_040
            // value reaches N_to_50.
            if (svJ.Doh_61 + svJ.Rash_62 > 0M)
            {
                bmPr8Rec sum6 = new bmPr8Rec();
                sum6.N10 = "08";
                sum6.N20 = svJ.Doh_61;
                sum6.N30 = svJ.Rash_62;
                sum6.N40 = svJ.R6_040;
                sum6.N60 = 0;
                N_to_50 += svJ.R6_040;
                sum6.N70 = 0;
                sum6.N80 = 0;
                sum6.N90 = sum6.N60 + sum6.N70 + sum6.N80;
                sum6.N50 = false;
                Spis.Add(sum6);
            }
            // The condition and N20/N30 come from the _itog fields, not from separate Doh/Rash
            // fields.
            if (svJ.Doh_71_itog + svJ.Rash_72_itog > 0M)
            {
                bmPr8Rec sum7 = new bmPr8Rec();
                sum7.N10 = "10";
                sum7.N20 = svJ.Doh_71_itog;
                sum7.N30 = svJ.Rash_72_itog;
                sum7.N40 = svJ.R7_040;
                sum7.N60 = 0;
                N_to_50 += svJ.R7_040;
                sum7.N70 = 0;
                sum7.N80 = 0;
                sum7.N90 = sum7.N60 + sum7.N70 + sum7.N80;
                sum7.N50 = false;
                Spis.Add(sum7);
            }
            if (svJ.Doh_81_itog + svJ.Rash_82_itog > 0M)
            {
                bmPr8Rec sum8 = new bmPr8Rec();
                sum8.N10 = "12";
                sum8.N20 = svJ.Doh_81_itog;
                sum8.N30 = svJ.Rash_82_itog;
                sum8.N40 = svJ.R8_040;
                sum8.N60 = 0;
                N_to_50 += svJ.R8_040;
                sum8.N70 = 0;
                sum8.N80 = 0;
                sum8.N90 = sum8.N60 + sum8.N70 + sum8.N80;
                sum8.N50 = false;
                Spis.Add(sum8);
            }


            // The CFA row "37" feeds N_to_CFA and its split rather than N_to_50.
            if (svJ.Doh_CFA + svJ.Rash_CFA > 0M)
            {

                bmPr8Rec cfa = new bmPr8Rec();
                cfa.N10 = "37";
                cfa.N20 = svJ.Doh_CFA;
                cfa.N30 = svJ.Rash_CFA;
                // N40 is the smaller of Doh_CFA and Rash_CFA; for example, 500 and 300 give 300.
                // Equal values give the same result from either branch.
                cfa.N40 = svJ.Doh_CFA > svJ.Rash_CFA ? svJ.Rash_CFA : svJ.Doh_CFA;
                cfa.N60 = 0;

                // Assigned rather than added, since this section appears once per call.
                N_to_CFA = cfa.N40 + svJ.Ub_toCFAfrom2 + svJ.Ub_toCFAfrom3;
                // When N_to_CFA is zero or below, N_to_CFA_045 and N_to_CFA_021 keep the zero that
                // Reset left.
                if (N_to_CFA > 0M)
                {
                    // cfa_21 is the smaller of Doh_CFA_21 and Rash_CFA_21. dohcfa21oth is how far
                    // Doh_CFA exceeds Doh_CFA_21, and never goes below zero.
                    decimal cfa_21 = svJ.Doh_CFA_21 > svJ.Rash_CFA_21 ? svJ.Rash_CFA_21 : svJ.Doh_CFA_21;
                    decimal dohcfa21oth = svJ.Doh_CFA > svJ.Doh_CFA_21 ? svJ.Doh_CFA - svJ.Doh_CFA_21 : 0M;
                    // N_to_CFA_045 is the part of N_to_CFA above cfa_21, capped at dohcfa21oth.
                    // Example: N40 = 300 and Ub_toCFAfrom2 = 50 give N_to_CFA = 350. Doh_CFA =
                    // 500, Doh_CFA_21 = 200 and Rash_CFA_21 = 100 give cfa_21 = 100 and
                    // dohcfa21oth = 300, so N_to_CFA_045 = 250.
                    N_to_CFA_045 = N_to_CFA > cfa_21 ? N_to_CFA - cfa_21 : 0M;
                    if (N_to_CFA_045 > dohcfa21oth) N_to_CFA_045 = dohcfa21oth;

                    // The remainder, so both parts add up to N_to_CFA. In the example above it is
                    // 100; if dohcfa21oth were 200, the parts would be 200 and 150.
                    N_to_CFA_021 = N_to_CFA - N_to_CFA_045;

                }

                cfa.N70 = 0;
                cfa.N80 = 0;
                cfa.N90 = cfa.N60 + cfa.N70 + cfa.N80;

                // Amounts carried into CFA from sections 2 and 3 are listed under codes "03" and
                // "04", the same codes as the N10 of those svJ rows.
                if (svJ.Ub_toCFAfrom2 + svJ.Ub_toCFAfrom3 > 0M)
                {
                    cfa.N50 = true;
                    k = 1;
                    if (svJ.Ub_toCFAfrom2 > 0M)
                    {
                        cfa.Rec[k].P51 = "03";
                        cfa.Rec[k].P52 = svJ.Ub_toCFAfrom2;
                        k += 1;
                    };
                    if (svJ.Ub_toCFAfrom3 > 0M)
                    {
                        cfa.Rec[k].P51 = "04";
                        cfa.Rec[k].P52 = svJ.Ub_toCFAfrom3;
                    };

                    cfa.N51_1 = cfa.Rec[1].P51;
                    cfa.N52_1 = cfa.Rec[1].P52;
                    cfa.N51_2 = cfa.Rec[2].P51;
                    cfa.N52_2 = cfa.Rec[2].P52;
                }
                else
                {
                    cfa.N50 = false;
                }
                Spis.Add(cfa);
            }

            // The Cupon row "38" lists no deductions. Its N40, the smaller of Doh_Cupon and
            // Rash_Cupon (80 and 120 give 80), is the only value stored in N_to_Cupon.
            if (svJ.Doh_Cupon + svJ.Rash_Cupon > 0M)
            {
                bmPr8Rec cupon = new bmPr8Rec();
                cupon.N10 = "38";
                cupon.N20 = svJ.Doh_Cupon;
                cupon.N30 = svJ.Rash_Cupon;
                cupon.N40 = svJ.Doh_Cupon > svJ.Rash_Cupon ? svJ.Rash_Cupon : svJ.Doh_Cupon;
                cupon.N60 = 0;
                N_to_Cupon = cupon.N40;

                cupon.N70 = 0;
                cupon.N80 = 0;
                cupon.N90 = cupon.N60 + cupon.N70 + cupon.N80;
                cupon.N50 = false;
                Spis.Add(cupon);
            }

            // The svJiis sections mirror the svJ ones with row codes "16" to "27" and their own
            // deduction codes. Here each investment amount Inv_1 to Inv_8 goes into N70 instead of
            // N60, and also into N_to_40.
            if (svJiis.Doh_11 + svJiis.Rash_12 > 0M)
            {
                bmPr8Rec sum1 = new bmPr8Rec();
                sum1.N10 = "16";
                sum1.N20 = svJiis.Doh_11;
                sum1.N30 = svJiis.Rash_12;
                sum1.N40 = svJiis.R1_040;
                sum1.N70 = svJiis.Inv_1;
                sum1.N80 = 0;
                sum1.N90 = sum1.N60 + sum1.N70 + sum1.N80;
                N_to_40 += svJiis.Inv_1;
                // Unlike svJ section "01", there is no Ub_111 term here, so the section has at
                // most four deductions.
                N_to_50 += svJiis.Ub_13 + svJiis.Ub_14 + svJiis.Rash_15_Dop + svJiis.Ub_110 + svJiis.R1_040;
                sum1.N60 = 0;
                if (svJiis.Ub_13 + svJiis.Ub_14 + svJiis.Rash_15_Dop + svJiis.Ub_110 > 0M)
                {
                    sum1.N50 = true;
                    k = 1;
                    if (svJiis.Ub_13 > 0M)
                    {
                        sum1.Rec[k].P51 = "25";
                        sum1.Rec[k].P52 = svJiis.Ub_13;
                        k += 1;
                    };
                    if (svJiis.Ub_14 > 0M)
                    {
                        sum1.Rec[k].P51 = "27";
                        sum1.Rec[k].P52 = svJiis.Ub_14;
                        k += 1;
                    };
                    if (svJiis.Rash_15_Dop > 0M)
                    {
                        sum1.Rec[k].P51 = "30";
                        sum1.Rec[k].P52 = svJiis.Rash_15_Dop;
                        k += 1;
                    };
                    if (svJiis.Ub_110 > 0M)
                    {
                        sum1.Rec[k].P51 = "21";
                        sum1.Rec[k].P52 = svJiis.Ub_110;
                    };

                    sum1.N51_1 = sum1.Rec[1].P51;
                    sum1.N52_1 = sum1.Rec[1].P52;
                    sum1.N51_2 = sum1.Rec[2].P51;
                    sum1.N52_2 = sum1.Rec[2].P52;
                    sum1.N51_3 = sum1.Rec[3].P51;
                    sum1.N52_3 = sum1.Rec[3].P52;
                    // This uses the same split as svJ section "01", so the two N20 values add up
                    // to svJiis.Doh_11.
                    if (sum1.Rec[4].P51 != "")
                    {
                        bmPr8Rec sum1_1 = new bmPr8Rec();
                        sum1_1.N10 = "16";
                        sum1_1.N20 = svJiis.Doh_11 - svJiis.R1_040 - svJiis.InvV - sum1.Rec[1].P52 - sum1.Rec[2].P52 - sum1.Rec[3].P52;
                        sum1.N20 = svJiis.R1_040 + svJiis.InvV + sum1.Rec[1].P52 + sum1.Rec[2].P52 + sum1.Rec[3].P52;
                        sum1_1.N30 = 0;
                        sum1_1.N40 = 0;
                        sum1_1.N60 = 0;
                        sum1_1.N70 = 0;
                        sum1_1.N80 = 0;
                        sum1_1.N90 = sum1_1.N60 + sum1_1.N70 + sum1_1.N80;
                        sum1_1.N50 = true;
                        // With at most four deductions, the continuation row carries slot 4 alone.
                        sum1_1.N51_1 = sum1.Rec[4].P51;
                        sum1_1.N52_1 = sum1.Rec[4].P52;
                        Spis.Add(sum1);
                        Spis.Add(sum1_1);
                    }
                    else
                    {
                        Spis.Add(sum1);
                    }
                }
                else
                {
                    sum1.N50 = false;
                    Spis.Add(sum1);
                }
            }

            if (svJiis.Doh_21 + svJiis.Rash_22 > 0M)
            {
                bmPr8Rec sum2 = new bmPr8Rec();
                sum2.N10 = "18";
                sum2.N20 = svJiis.Doh_21;
                sum2.N30 = svJiis.Rash_22;
                sum2.N40 = svJiis.R2_040;
                sum2.N60 = 0;
                sum2.N70 = svJiis.Inv_2;
                sum2.N80 = 0;
                sum2.N90 = sum2.N60 + sum2.N70 + sum2.N80;
                N_to_40 += svJiis.Inv_2;
                N_to_50 += svJiis.Ub_23 + svJiis.R2_040;
                // There is a single possible deduction, so it goes straight into the first pair
                // under code "16" without using Rec.
                if (svJiis.Ub_23 > 0M)
                {
                    sum2.N50 = true;
                    sum2.N51_1 = "16";
                    sum2.N52_1 = svJiis.Ub_23;
                }
                else
                {
                    sum2.N50 = false;
                }
                Spis.Add(sum2);
            }

            if (svJiis.Doh_31 + svJiis.Rash_32 > 0M)
            {
                bmPr8Rec sum3 = new bmPr8Rec();
                sum3.N10 = "19";
                sum3.N20 = svJiis.Doh_31;
                sum3.N30 = svJiis.Rash_32;
                sum3.N40 = svJiis.R3_040;
                sum3.N60 = 0;
                sum3.N70 = svJiis.Inv_3;
                sum3.N80 = 0;
                sum3.N90 = sum3.N60 + sum3.N70 + sum3.N80;
                N_to_40 += svJiis.Inv_3;
                N_to_50 += svJiis.Ub_33 + svJiis.Ub_34 + svJiis.Ub_36 + svJiis.Rash_35_Dop + svJiis.R3_040;
                // This section has up to four deductions, Ub_33, Ub_34, Rash_35_Dop and Ub_36,
                // under "25", "27", "30" and "28". The split below moves at most one entry to the
                // continuation row.
                if (svJiis.Ub_33 + svJiis.Ub_34 + svJiis.Ub_36 + svJiis.Rash_35_Dop > 0M)
                {
                    sum3.N50 = true;
                    k = 1;
                    if (svJiis.Ub_33 > 0M)
                    {
                        sum3.Rec[k].P51 = "25";
                        sum3.Rec[k].P52 = svJiis.Ub_33;
                        k += 1;
                    };
                    if (svJiis.Ub_34 > 0M)
                    {
                        sum3.Rec[k].P51 = "27";
                        sum3.Rec[k].P52 = svJiis.Ub_34;
                        k += 1;
                    };
                    if (svJiis.Rash_35_Dop > 0M)
                    {
                        sum3.Rec[k].P51 = "30";
                        sum3.Rec[k].P52 = svJiis.Rash_35_Dop;
                        k += 1;
                    };
                    if (svJiis.Ub_36 > 0M)
                    {
                        sum3.Rec[k].P51 = "28";
                        sum3.Rec[k].P52 = svJiis.Ub_36;
                    };

                    sum3.N51_1 = sum3.Rec[1].P51;
                    sum3.N52_1 = sum3.Rec[1].P52;
                    sum3.N51_2 = sum3.Rec[2].P51;
                    sum3.N52_2 = sum3.Rec[2].P52;
                    sum3.N51_3 = sum3.Rec[3].P51;
                    sum3.N52_3 = sum3.Rec[3].P52;
                    if (sum3.Rec[4].P51 != "")
                    {
                        bmPr8Rec sum3_1 = new bmPr8Rec();
                        sum3_1.N10 = "19";
                        sum3_1.N20 = svJiis.Doh_31 - svJiis.R3_040 - sum3.Rec[1].P52 - sum3.Rec[2].P52 - sum3.Rec[3].P52;
                        sum3.N20 = svJiis.R3_040 + sum3.Rec[1].P52 + sum3.Rec[2].P52 + sum3.Rec[3].P52;
                        sum3_1.N30 = 0;
                        sum3_1.N40 = 0;
                        sum3_1.N60 = 0;
                        sum3_1.N70 = 0;
                        sum3_1.N80 = 0;
                        sum3_1.N90 = sum3_1.N60 + sum3_1.N70 + sum3_1.N80;
                        sum3_1.N50 = true;
                        sum3_1.N51_1 = sum3.Rec[4].P51;
                        sum3_1.N52_1 = sum3.Rec[4].P52;
                        Spis.Add(sum3);
                        Spis.Add(sum3_1);
                    }
                    else
                    {
                        Spis.Add(sum3);
                    }
                }
                else
                {
                    sum3.N50 = false;
                    Spis.Add(sum3);
                }
            }

            if (svJiis.Doh_41 + svJiis.Rash_42 > 0M)
            {
                bmPr8Rec sum4 = new bmPr8Rec();
                sum4.N10 = "21";
                sum4.N20 = svJiis.Doh_41;
                sum4.N30 = svJiis.Rash_42;
                sum4.N40 = svJiis.R4_040;
                sum4.N60 = 0;
                sum4.N70 = svJiis.Inv_4;
                sum4.N80 = 0;
                sum4.N90 = sum4.N60 + sum4.N70 + sum4.N80;
                N_to_40 += svJiis.Inv_4;
                N_to_50 += svJiis.Ub_46 + svJiis.Ub_47 + svJiis.R4_040;
                // Only Ub_46 and Ub_47 can be listed here, under "16" and "22"; this section has
                // no Ub_45 term.
                if (svJiis.Ub_46 + svJiis.Ub_47 > 0M)
                {
                    sum4.N50 = true;
                    k = 1;
                    if (svJiis.Ub_46 > 0M)
                    {
                        sum4.Rec[k].P51 = "16";
                        sum4.Rec[k].P52 = svJiis.Ub_46;
                        k += 1;
                    };
                    if (svJiis.Ub_47 > 0M)
                    {
                        sum4.Rec[k].P51 = "22";
                        sum4.Rec[k].P52 = svJiis.Ub_47;
                    };

                    sum4.N51_1 = sum4.Rec[1].P51;
                    sum4.N52_1 = sum4.Rec[1].P52;
                    sum4.N51_2 = sum4.Rec[2].P51;
                    sum4.N52_2 = sum4.Rec[2].P52;
                    sum4.N51_3 = sum4.Rec[3].P51;
                    sum4.N52_3 = sum4.Rec[3].P52;
                }
                else
                {
                    sum4.N50 = false;
                }
                Spis.Add(sum4);
            }

            if (svJiis.Doh_51 + svJiis.Rash_52 > 0M)
            {
                bmPr8Rec sum5 = new bmPr8Rec();
                sum5.N10 = "22";
                sum5.N20 = svJiis.Doh_51;
                sum5.N30 = svJiis.Rash_52;
                sum5.N40 = svJiis.R5_040;
                sum5.N60 = 0;
                sum5.N70 = svJiis.Inv_5;
                sum5.N80 = 0;
                sum5.N90 = sum5.N60 + sum5.N70 + sum5.N80;
                N_to_40 += svJiis.Inv_5;
                N_to_50 += svJiis.Ub_56 + svJiis.R5_040;
                // Only Ub_56 can be listed in section "22", so slot 1 is the only slot ever
                // filled.
                if (svJiis.Ub_56 > 0M)
                {
                    sum5.N50 = true;
                    k = 1;
                    if (svJiis.Ub_56 > 0M)
                    {
                        sum5.Rec[k].P51 = "21";
                        sum5.Rec[k].P52 = svJiis.Ub_56;
                    };

                    sum5.N51_1 = sum5.Rec[1].P51;
                    sum5.N52_1 = sum5.Rec[1].P52;
                    sum5.N51_2 = sum5.Rec[2].P51;
                    sum5.N52_2 = sum5.Rec[2].P52;
                }
                else
                {
                    sum5.N50 = false;
                }
                Spis.Add(sum5);
            }

            // Sections "23", "25" and "27" list no deductions. Their investment value goes to N70
            // and N_to_40, and their R*_040 value to N_to_50.
            if (svJiis.Doh_61 + svJiis.Rash_62 > 0M)
            {
                bmPr8Rec sum6 = new bmPr8Rec();
                sum6.N10 = "23";
                sum6.N20 = svJiis.Doh_61;
                sum6.N30 = svJiis.Rash_62;
                sum6.N40 = svJiis.R6_040;
                sum6.N60 = 0;
                sum6.N70 = svJiis.Inv_6;
                sum6.N80 = 0;
                sum6.N90 = sum6.N60 + sum6.N70 + sum6.N80;
                N_to_40 += svJiis.Inv_6;
                N_to_50 += svJiis.R6_040;
                sum6.N50 = false;
                Spis.Add(sum6);
            }

            if (svJiis.Doh_71_itog + svJiis.Rash_72_itog > 0M)
            {
                bmPr8Rec sum7 = new bmPr8Rec();
                sum7.N10 = "25";
                sum7.N20 = svJiis.Doh_71_itog;
                sum7.N30 = svJiis.Rash_72_itog;
                sum7.N40 = svJiis.R7_040;
                sum7.N60 = 0;
                sum7.N70 = svJiis.Inv_7;
                sum7.N80 = 0;
                sum7.N90 = sum7.N60 + sum7.N70 + sum7.N80;
                N_to_40 += svJiis.Inv_7;
                N_to_50 += svJiis.R7_040;
                sum7.N50 = false;
                Spis.Add(sum7);
            }

            if (svJiis.Doh_81_itog + svJiis.Rash_82_itog > 0M)
            {
                bmPr8Rec sum8 = new bmPr8Rec();
                sum8.N10 = "27";
                sum8.N20 = svJiis.Doh_81_itog;
                sum8.N30 = svJiis.Rash_82_itog;
                sum8.N40 = svJiis.R8_040;
                sum8.N60 = 0;
                sum8.N70 = svJiis.Inv_8;
                sum8.N80 = 0;
                sum8.N90 = sum8.N60 + sum8.N70 + sum8.N80;
                N_to_40 += svJiis.Inv_8;
                N_to_50 += svJiis.R8_040;
                sum8.N50 = false;
                Spis.Add(sum8);
            }


            // The svI sections feed only the _026 totals. Each of the first five has at most one
            // deduction, UbProsh1 to UbProsh5, listed under code "33". Only this first one carries
            // an investment value, InvOld, in N60.
            if (svI.Doh_1 + svI.Rash_1 > 0M)
            {
                bmPr8Rec sum1 = new bmPr8Rec();
                sum1.N10 = "02";
                sum1.N20 = svI.Doh_1;
                sum1.N30 = svI.Rash_1;
                sum1.N40 = svI.R1_040;
                sum1.N60 = svI.InvOld;
                N_to_40_026 += svI.InvOld;
                N_to_50_026 += svI.UbProsh1 + svI.R1_040;
                sum1.N70 = 0;
                sum1.N80 = 0;
                sum1.N90 = sum1.N60 + sum1.N70 + sum1.N80;
                // A single deduction needs no Rec slots, so it is written straight into the first
                // pair.
                if (svI.UbProsh1 > 0M)
                {
                    sum1.N50 = true;
                    sum1.N51_1 = "33";
                    sum1.N52_1 = svI.UbProsh1;
                }
                else
                {
                    sum1.N50 = false;
                }
                Spis.Add(sum1);
            }

            if (svI.Doh_2 + svI.Rash_2 > 0M)
            {
                bmPr8Rec sum2 = new bmPr8Rec();
                sum2.N10 = "05";
                sum2.N20 = svI.Doh_2;
                sum2.N30 = svI.Rash_2;
                sum2.N40 = svI.R2_040;
                sum2.N60 = 0;
                N_to_50_026 += svI.UbProsh2 + svI.R2_040;
                sum2.N70 = 0;
                sum2.N80 = 0;
                sum2.N90 = sum2.N60 + sum2.N70 + sum2.N80;
                if (svI.UbProsh2 > 0M)
                {
                    sum2.N50 = true;
                    sum2.N51_1 = "33";
                    sum2.N52_1 = svI.UbProsh2;
                }
                else
                {
                    sum2.N50 = false;
                }
                Spis.Add(sum2);
            }

            if (svI.Doh_3 + svI.Rash_3 > 0M)
            {
                bmPr8Rec sum3 = new bmPr8Rec();
                sum3.N10 = "09";
                sum3.N20 = svI.Doh_3;
                sum3.N30 = svI.Rash_3;
                sum3.N40 = svI.R3_040;
                sum3.N60 = 0;
                N_to_50_026 += svI.UbProsh3 + svI.R3_040;
                sum3.N70 = 0;
                sum3.N80 = 0;
                sum3.N90 = sum3.N60 + sum3.N70 + sum3.N80;
                if (svI.UbProsh3 > 0M)
                {
                    sum3.N50 = true;
                    sum3.N51_1 = "33";
                    sum3.N52_1 = svI.UbProsh3;
                }
                else
                {
                    sum3.N50 = false;
                }
                Spis.Add(sum3);
            }

            if (svI.Doh_4 + svI.Rash_4 > 0M)
            {
                bmPr8Rec sum4 = new bmPr8Rec();
                sum4.N10 = "11";
                sum4.N20 = svI.Doh_4;
                sum4.N30 = svI.Rash_4;
                sum4.N40 = svI.R4_040;
                sum4.N60 = 0;
                N_to_50_026 += svI.UbProsh4 + svI.R4_040; ;
                sum4.N70 = 0;
                sum4.N80 = 0;
                sum4.N90 = sum4.N60 + sum4.N70 + sum4.N80;
                if (svI.UbProsh4 > 0M)
                {
                    sum4.N50 = true;
                    sum4.N51_1 = "33";
                    sum4.N52_1 = svI.UbProsh4;
                }
                else
                {
                    sum4.N50 = false;
                }
                Spis.Add(sum4);
            }

            if (svI.Doh_5 + svI.Rash_5 > 0M)
            {
                bmPr8Rec sum5 = new bmPr8Rec();
                sum5.N10 = "14";
                sum5.N20 = svI.Doh_5;
                sum5.N30 = svI.Rash_5;
                sum5.N40 = svI.R5_040;
                sum5.N60 = 0;
                N_to_50_026 += svI.UbProsh5 + svI.R5_040;
                sum5.N70 = 0;
                sum5.N80 = 0;
                sum5.N90 = sum5.N60 + sum5.N70 + sum5.N80;
                if (svI.UbProsh5 > 0M)
                {
                    sum5.N50 = true;
                    sum5.N51_1 = "33";
                    sum5.N52_1 = svI.UbProsh5;
                }
                else
                {
                    sum5.N50 = false;
                }
                Spis.Add(sum5);
            }


            // Section "13" lists no deductions; only R6_040 reaches N_to_50_026. It is emitted
            // after "14" because rows follow code order, not N10 order.
            if (svI.Doh_6 + svI.Rash_6 > 0M)
            {
                bmPr8Rec sum6 = new bmPr8Rec();
                sum6.N10 = "13";
                sum6.N20 = svI.Doh_6;
                sum6.N30 = svI.Rash_6;
                sum6.N40 = svI.R6_040;
                sum6.N60 = 0;
                N_to_50_026 += svI.R6_040;
                sum6.N70 = 0;
                sum6.N80 = 0;
                sum6.N90 = sum6.N60 + sum6.N70 + sum6.N80;
                sum6.N50 = false;
                Spis.Add(sum6);
            }


            // The six "is" sections list no deductions. Each puts Inv_n into N70 and into
            // N_to_40_026, and R*is_040 into N_to_50_026.
            if (svI.Doh_1is + svI.Rash_1is > 0M)
            {
                bmPr8Rec sum1is = new bmPr8Rec();
                sum1is.N10 = "17";
                sum1is.N20 = svI.Doh_1is;
                sum1is.N30 = svI.Rash_1is;
                sum1is.N40 = svI.R1is_040;
                sum1is.N60 = 0;
                N_to_40_026 += svI.Inv_1;
                N_to_50_026 += svI.R1is_040;
                sum1is.N70 = svI.Inv_1;
                sum1is.N80 = 0;
                sum1is.N90 = sum1is.N60 + sum1is.N70 + sum1is.N80;
                sum1is.N50 = false;
                Spis.Add(sum1is);
            }

            if (svI.Doh_2is + svI.Rash_2is > 0M)
            {
                bmPr8Rec sum2is = new bmPr8Rec();
                sum2is.N10 = "20";
                sum2is.N20 = svI.Doh_2is;
                sum2is.N30 = svI.Rash_2is;
                sum2is.N40 = svI.R2is_040;
                sum2is.N60 = 0;
                N_to_40_026 += svI.Inv_2;
                N_to_50_026 += svI.R2is_040;
                sum2is.N70 = svI.Inv_2;
                sum2is.N80 = 0;
                sum2is.N90 = sum2is.N60 + sum2is.N70 + sum2is.N80;
                sum2is.N50 = false;
                Spis.Add(sum2is);
            }

            if (svI.Doh_3is + svI.Rash_3is > 0M)
            {
                bmPr8Rec sum3is = new bmPr8Rec();
                sum3is.N10 = "24";
                sum3is.N20 = svI.Doh_3is;
                sum3is.N30 = svI.Rash_3is;
                sum3is.N40 = svI.R3is_040;
                sum3is.N60 = 0;
                N_to_40_026 += svI.Inv_3;
                N_to_50_026 += svI.R3is_040;
                sum3is.N70 = svI.Inv_3;
                sum3is.N80 = 0;
                sum3is.N90 = sum3is.N60 + sum3is.N70 + sum3is.N80;
                sum3is.N50 = false;
                Spis.Add(sum3is);
            }

            if (svI.Doh_4is + svI.Rash_4is > 0M)
            {
                bmPr8Rec sum4is = new bmPr8Rec();
                sum4is.N10 = "26";
                sum4is.N20 = svI.Doh_4is;
                sum4is.N30 = svI.Rash_4is;
                sum4is.N40 = svI.R4is_040;
                sum4is.N60 = 0;
                N_to_40_026 += svI.Inv_4;
                N_to_50_026 += svI.R4is_040;
                sum4is.N70 = svI.Inv_4;
                sum4is.N80 = 0;
                sum4is.N90 = sum4is.N60 + sum4is.N70 + sum4is.N80;
                sum4is.N50 = false;
                Spis.Add(sum4is);
            }

            if (svI.Doh_5is + svI.Rash_5is > 0M)
            {
                bmPr8Rec sum5is = new bmPr8Rec();
                sum5is.N10 = "29";
                sum5is.N20 = svI.Doh_5is;
                sum5is.N30 = svI.Rash_5is;
                sum5is.N40 = svI.R5is_040;
                sum5is.N60 = 0;
                N_to_40_026 += svI.Inv_5;
                N_to_50_026 += svI.R5is_040;
                sum5is.N70 = svI.Inv_5;
                sum5is.N80 = 0;
                sum5is.N90 = sum5is.N60 + sum5is.N70 + sum5is.N80;
                sum5is.N50 = false;
                Spis.Add(sum5is);
            }

            // Row "28" is appended after row "29", again following code order rather than N10
            // order.
            if (svI.Doh_6is + svI.Rash_6is > 0M)
            {
                bmPr8Rec sum6is = new bmPr8Rec();
                sum6is.N10 = "28";
                sum6is.N20 = svI.Doh_6is;
                sum6is.N30 = svI.Rash_6is;
                sum6is.N40 = svI.R6is_040;
                sum6is.N60 = 0;
                N_to_40_026 += svI.Inv_6;
                N_to_50_026 += svI.R6is_040;
                sum6is.N70 = svI.Inv_6;
                sum6is.N80 = 0;
                sum6is.N90 = sum6is.N60 + sum6is.N70 + sum6is.N80;
                sum6is.N50 = false;
                Spis.Add(sum6is);
            }
        }
        /// <summary>
        /// Empties Spis and zeroes all eight totals. The constructor and MakeList call it; FakeList
        /// does not.
        /// </summary>
        private void Reset()
        {
            Spis.Clear();
            N_to_40 = 0M;
            N_to_50 = 0M;
            N_to_40_026 = 0M;
            N_to_50_026 = 0M;
            N_to_CFA = 0M;
            N_to_CFA_021 = 0M;
            N_to_CFA_045 = 0M;
            N_to_Cupon = 0M;

        }
    }
}
