/*
 * Computes one row of tax figures per income group or income kind, filling the N-fields from
 * totals held in a SvodSum and then splitting the amount to pay (N15) or to return (N16) over the
 * Uplata_KBK_ and Vozv_KBK_ properties. Each Group method builds a whole row after Reset, except
 * Group01 and Group02, whose second-step methods must run next on the same object because they
 * read N61–N65 and Vozvr_Upr left by the first step. The First_ methods share a running 13% base
 * through sv.Base_13_ost, used up in call order, and record in sv.BreakVid and sv.SumFor13InPril2
 * the kind that used it up. Group01 and Group06 fold in figures from sv.Group01_007 and
 * sv.Group06_IPNR, so those must be filled first.
 */
using System.Linq;
using InputClasses;

namespace LogicClasses
{
    /// <summary>
    /// Holds one result row: base figures N1–N6, the bracket parts N61–N65, tax N7, reductions
    /// N8–N14, the amounts to pay or return N15–N17, and the per-code splits. Every Form method
    /// writes into these properties rather than returning a value.
    /// </summary>
    public class SvodSumR2
    {
        /// <summary>
        /// Group 06 uses a flat 30% rate on six Sum_ items plus the IPNR row's income, less the
        /// withheld Ud_ amounts of the same six items.
        /// </summary>
        public void FormSvodSumR2_Group06(SvodSum sv)
        {
            // Reset zeroes every figure and also clears GroupDoh and VidDoh, so the group id has
            // to be set after it, never before.
            Reset();

            GroupDoh = "06";

            N1 = sv.svodSumPril1.Sum_V041 +
            sv.svodSumPril1.Sum_V042 +
            sv.svodSumPril1.Sum_V043 +
            sv.svodSumPril1.Sum_V044 +
            sv.svodSumPril1.Sum_V045 +
            sv.svodSumPril1.Sum_V20;
            // N2 keeps only the positive part of S120 after both N110 deductions, e.g. S120 = 500,
            // N110_to_15 = 200, N110_to_025 = 400 gives 500 - 600 = -100, floored to 0.
            N2 = System.Math.Max(0, sv.svodSumPril4.S120 - sv.svodSumPril4.N110_to_15 - sv.svodSumPril4.N110_to_025);
            // N3 is taken before the IPNR income is added, so N2 reduces only this group's own
            // income and never the IPNR part.
            N3 = System.Math.Max(0, N1 - N2);
            N4 = 0;
            // N5 has two Pril8 parts and is subtracted from the base in N6 together with N4.
            N5 = sv.svodSumPril8.N_to_50 + sv.svodSumPril8.N_to_CFA_045;
            // The IPNR income goes into both N1 and N3 after N3 was clamped, so the totals shown
            // include it.
            N1 = N1 + sv.Group06_IPNR.N1;
            N3 = N3 + sv.Group06_IPNR.N1;
            // The IPNR deduction counts only up to the IPNR income, e.g. N1 = 1,000 and N4 = 1,500
            // adds 1,000 to N4, so that part never pushes N6 below the rest.
            N4 = N4 + System.Math.Min(sv.Group06_IPNR.N4, sv.Group06_IPNR.N1);
            N6 = System.Math.Max(0, N3 - N4 - N5);
            // decimal.Round without a digit count rounds to a whole number, and AwayFromZero sends
            // halves up, e.g. N6 = 5 gives 1.5, then 2.
            N7 = decimal.Round(N6 * (decimal)0.3, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V041 +
            sv.svodSumPril1.Ud_V042 +
            sv.svodSumPril1.Ud_V043 +
            sv.svodSumPril1.Ud_V044 +
            sv.svodSumPril1.Ud_V045 +
            sv.svodSumPril1.Ud_V20;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = 0;
            N14 = 0;
            // N15 and N16 are mirror clamps of N7 - N8, so at most one of them is non-zero.
            N15 = System.Math.Max(0, N7 - N8);
            // The code 203 payment is N15 less the tax already shown on the IPNR row, floored at
            // zero, e.g. N15 = 900 and IPNR N7 = 300 gives 600, while N15 itself keeps 900.
            Uplata_KBK_203 = System.Math.Max(0, N15 - sv.Group06_IPNR.N7);
            N16 = System.Math.Max(0, N8 - N7);
            // The whole refund N16 goes to code 201, since this group has a single rate.
            Vozv_KBK_201 = N16;
        }

        /// <summary>
        /// Group 07 uses a flat 15% on Sum_V21 less its Pril8 amount, with no N2 or N4 deductions.
        /// </summary>
        public void FormSvodSumR2_Group07(SvodSum sv)
        {
            Reset();

            GroupDoh = "07";

            N1 = sv.svodSumPril1.Sum_V21;
            N2 = 0;
            N3 = N1;
            N4 = 0;
            N5 = sv.svodSumPril8.N_to_CFA_021;
            // Only N5 reduces the base here, floored so a large Pril8 amount gives a zero base
            // instead of a negative tax.
            N6 = System.Math.Max(0, N3 - N5);
            N7 = decimal.Round(N6 * (decimal)0.15, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V21;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = 0;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N8);
            N16 = System.Math.Max(0, N8 - N7);
            // With one rate, the whole payable or refundable amount maps straight to codes 203 and
            // 201.
            Uplata_KBK_203 = N15;
            Vozv_KBK_201 = N16;
        }

        /// <summary>
        /// Group 08 taxes Sum_V16 on a five-step scale and Sum_V161315 on a separate two-step
        /// scale. It subtracts the withheld N8 and the caller's A25 amount, then spreads the
        /// payable sum over per-bracket codes, or spreads the refund from the top bracket down.
        /// </summary>
        public void FormSvodSumR2_Group08(SvodSum sv, decimal A25)
        {
            Reset();
            // Sum is the part of N15 not yet given to a payment code, and it shrinks as each
            // bracket takes its share.
            decimal Sum = 0;
            GroupDoh = "08";
            N1 = sv.svodSumPril1.Sum_V16 + sv.svodSumPril1.Sum_V161315;
            N2 = 0;
            N3 = N1;
            N4 = 0;
            N5 = 0;
            N6 = System.Math.Max(0, N3 - N4 - N5);
            // The five steps have widths 2,400,000, 2,600,000, 15,000,000 and 30,000,000, plus all
            // the rest. E.g. Sum_V16 = 7,000,000 gives N61 = 2,400,000, N62 = 2,600,000, N63 =
            // 2,000,000 and N64 = N65 = 0.
            N61 = System.Math.Min(2400000, sv.svodSumPril1.Sum_V16);
            N62 = System.Math.Min(2600000, sv.svodSumPril1.Sum_V16 - N61);
            N63 = System.Math.Min(15000000, sv.svodSumPril1.Sum_V16 - N62 - N61);
            N64 = System.Math.Min(30000000, sv.svodSumPril1.Sum_V16 - N63 - N62 - N61);
            // Each step subtracts all lower parts, so for a non-negative Sum_V16 the five parts
            // add back up to it.
            N65 = System.Math.Max(0, sv.svodSumPril1.Sum_V16 - N64 - N63 - N62 - N61);
            // Sum_V161315 is split on its own: the first 5,000,000 joins N61 and the rest joins
            // N62, e.g. 6,000,000 adds 5,000,000 and 1,000,000, whatever Sum_V16 used.
            N61 = N61 + System.Math.Min(5000000, sv.svodSumPril1.Sum_V161315);
            N62 = N62 + System.Math.Max(0, sv.svodSumPril1.Sum_V161315 - 5000000);

            // The bracket products are added first and rounded once, so N7 can differ by a unit
            // from the sum of the per-bracket rounded amounts used below.
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62 + (decimal)0.18 * N63
            + (decimal)0.2 * N64 + (decimal)0.22 * N65, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V16 + sv.svodSumPril1.Ud_V161315;
            N9 = 0;
            N10 = 0;
            N12 = A25;
            N13 = 0;
            N14 = 0;
            // A25 lowers only the amount to pay; the refund N16 ignores it.
            N15 = System.Math.Max(0, N7 - N8 - N12);
            N16 = System.Math.Max(0, N8 - N7);
            // Pay path: from the lowest bracket up, each code takes its bracket's tax less that
            // bracket's withholding, capped by what is still unassigned. The method returns as
            // soon as nothing is left, and code 212 gets any remainder.
            if (N15 > 0)
            {
                Sum = N15;
                // The per-bracket withholdings N81–N85 mirror the split above: Sum_V161315 has
                // only two steps, so it adds only to N81 and N82.
                N81 = sv.svodSumPril1.Ud_V16_81 + sv.svodSumPril1.Ud_V161315_81;
                N82 = sv.svodSumPril1.Ud_V16_82 + sv.svodSumPril1.Ud_V161315_82;
                N83 = sv.svodSumPril1.Ud_V16_83;
                N84 = sv.svodSumPril1.Ud_V16_84;
                N85 = sv.svodSumPril1.Ud_V16_85;

                if (N61 > 0)
                {
                    // E.g. N61 = 2,400,000 and N81 = 300,000 give 312,000 - 300,000 = 12,000. With
                    // Sum = 5,000, code 203 gets 5,000 and the method returns.
                    Uplata_KBK_203 = System.Math.Min(Sum, System.Math.Max(0, decimal.Round((decimal)0.13 * N61 - N81, System.MidpointRounding.AwayFromZero)));
                    Sum = Sum - Uplata_KBK_203;
                    if (Sum == 0) return;
                }
                // flag counts the groups of positive-N70 rows of kind "016" keyed by S40, S30, S50
                // and S60 that hold exactly one row, and is true when there are fewer than two
                // such groups. Keys A, A, B give one single-row group (B), so flag is true.
                bool flag = sv.svodSumPril1.Arr.Where(x => x.S10 == "016" && x.N70 > 0)
                .GroupBy(x => new { x.S40, x.S30, x.S50, x.S60 })
                .Count(g => g.Count() == 1) < 2;

                // In C# `|` binds tighter than `&&`, so this reads N62 > 0 && (Uplata_KBK_203 > 3
                // | flag): a bracket is filled only when the previous code got more than 3 or flag
                // is set. Otherwise its share falls through to code 212.
                if (N62 > 0 && Uplata_KBK_203 > 3 | flag)
                {
                    Uplata_KBK_208 = System.Math.Min(Sum, System.Math.Max(0, decimal.Round((decimal)0.15 * N62 - N82, System.MidpointRounding.AwayFromZero)));
                    Sum = Sum - Uplata_KBK_208;
                    if (Sum == 0) return;
                }
                if (N63 > 0 && Uplata_KBK_208 > 3 | flag)
                {
                    Uplata_KBK_215 = System.Math.Min(Sum, System.Math.Max(0, decimal.Round((decimal)0.18 * N63 - N83, System.MidpointRounding.AwayFromZero)));
                    Sum = Sum - Uplata_KBK_215;
                    if (Sum == 0) return;
                }
                if (N64 > 0 && Uplata_KBK_215 > 3 | flag)
                {
                    Uplata_KBK_216 = System.Math.Min(Sum, System.Math.Max(0, decimal.Round((decimal)0.2 * N64 - N84, System.MidpointRounding.AwayFromZero)));
                    Sum = Sum - Uplata_KBK_216;
                    if (Sum == 0) return;
                }
                if (N65 > 0 && Uplata_KBK_216 > 3 | flag)
                {
                    Uplata_KBK_217 = System.Math.Min(Sum, System.Math.Max(0, decimal.Round((decimal)0.22 * N65 - N85, System.MidpointRounding.AwayFromZero)));
                    Sum = Sum - Uplata_KBK_217;
                    if (Sum == 0) return;
                }
                // Whatever the bracket codes did not take, including shares of brackets whose
                // guard failed, goes to code 212.
                Uplata_KBK_212 = Sum;
            }
            else
            {
                // Refund path: starting from the top bracket, each Vozv code returns the
                // withholding in that bracket above the tax due on it, capped by the refund still
                // left.
                if (N16 > 0)
                {
                    // The per-bracket withholdings are loaded again here because the pay branch
                    // above did not run.
                    Sum = N16;
                    N81 = sv.svodSumPril1.Ud_V16_81 + sv.svodSumPril1.Ud_V161315_81;
                    N82 = sv.svodSumPril1.Ud_V16_82 + sv.svodSumPril1.Ud_V161315_82;
                    N83 = sv.svodSumPril1.Ud_V16_83;
                    N84 = sv.svodSumPril1.Ud_V16_84;
                    N85 = sv.svodSumPril1.Ud_V16_85;

                    if (N85 > 0)
                    {
                        // E.g. N85 = 500,000 and N65 = 1,000,000 give 500,000 - 220,000 = 280,000
                        // for code 217, capped by Sum.
                        Vozv_KBK_217 = System.Math.Min(Sum, System.Math.Max(0, N85 - decimal.Round((decimal)0.22 * N65, System.MidpointRounding.AwayFromZero)));
                        Sum = Sum - Vozv_KBK_217;
                        if (Sum == 0) return;
                    }
                    if (N84 > 0)
                    {
                        Vozv_KBK_216 = System.Math.Min(Sum, System.Math.Max(0, N84 - decimal.Round((decimal)0.2 * N64, System.MidpointRounding.AwayFromZero)));
                        Sum = Sum - Vozv_KBK_216;
                        if (Sum == 0) return;
                    }
                    if (N83 > 0)
                    {
                        Vozv_KBK_215 = System.Math.Min(Sum, System.Math.Max(0, N83 - decimal.Round((decimal)0.18 * N63, System.MidpointRounding.AwayFromZero)));
                        Sum = Sum - Vozv_KBK_215;
                        if (Sum == 0) return;
                    }
                    if (N82 > 0)
                    {
                        Vozv_KBK_208 = System.Math.Min(Sum, System.Math.Max(0, N82 - decimal.Round((decimal)0.15 * N62, System.MidpointRounding.AwayFromZero)));
                        Sum = Sum - Vozv_KBK_208;
                        if (Sum == 0) return;
                    }
                    // Code 201 takes all of the rest, but only when there is lowest-bracket
                    // withholding, so with N81 = 0 the remainder gets no code.
                    if (N81 > 0)
                    {
                        Vozv_KBK_201 = Sum;
                        Sum = Sum - Vozv_KBK_201;
                        if (Sum == 0) return;
                    }
                }
            }
        }


        /// <summary>
        /// Group 09 uses a flat 5% on Sum_V22 with no deductions, less its own withheld Ud_V22.
        /// </summary>
        public void FormSvodSumR2_Group09(SvodSum sv)
        {
            Reset();

            GroupDoh = "09";

            N1 = sv.svodSumPril1.Sum_V22;
            N2 = 0;
            N3 = N1;
            N4 = 0;
            N5 = 0;
            N6 = N1;
            N7 = decimal.Round((decimal)0.05 * N6, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V22;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = 0;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N8);
            N16 = System.Math.Max(0, N8 - N7);
            Uplata_KBK_203 = N15;
            Vozv_KBK_201 = N16;
        }


        /// <summary>
        /// Group 10 uses 15% on Sum_V15 less N110_to_15. Nothing is withheld, so the whole tax is
        /// payable and is split at 360,000 between two codes.
        /// </summary>
        public void FormSvodSumR2_Group10(SvodSum sv)
        {
            Reset();

            GroupDoh = "10";

            N1 = sv.svodSumPril1.Sum_V15;
            N2 = sv.svodSumPril4.N110_to_15;
            N3 = System.Math.Max(0, N1 - N2);
            N4 = 0;
            N5 = 0;
            N6 = N3;
            N7 = decimal.Round((decimal)0.15 * N6, System.MidpointRounding.AwayFromZero);
            N8 = 0;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = 0;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N8);
            N16 = 0;
            // The first 360,000 of N15 goes to code 206 and any excess to code 219, e.g. N15 =
            // 400,000 gives 360,000 and 40,000, and N15 = 100,000 gives 100,000 and 0.
            Uplata_KBK_219 = System.Math.Max(0, N15 - 360000);
            Uplata_KBK_206 = System.Math.Min(N15, 360000);
        }


        /// <summary>
        /// Group 11 takes the tax as the ready figure Isch_V046 instead of applying a rate to N6.
        /// </summary>
        public void FormSvodSumR2_Group11(SvodSum sv)
        {
            Reset();

            GroupDoh = "11";

            N1 = sv.svodSumPril1.Sum_V046;
            N2 = sv.svodSumPril4.N110_to_025;
            // Unlike most groups, N3 is not floored here, so N2 above N1 gives a negative N3 and
            // N6; N7 does not depend on them.
            N3 = N1 - N2;
            N4 = 0;
            N5 = 0;
            N6 = N3;
            N7 = sv.svodSumPril1.Isch_V046;
            N8 = sv.svodSumPril1.Ud_V046;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = 0;
            N14 = 0;
            // The pay and return amounts compare the given tax with withholding Ud_V046 only.
            N15 = System.Math.Max(0, N7 - N8);
            N16 = System.Math.Max(0, N8 - N7);
            Uplata_KBK_203 = N15;
            Vozv_KBK_201 = N16;
        }

        /// <summary>
        /// IPNR row: 30% on the Pril3 income total less its expenses. Nothing is withheld, so N15
        /// equals N7 and no codes are filled. Group06 reads N1, N4 and N7 of sv.Group06_IPNR, which
        /// are the figures this method fills.
        /// </summary>
        public void FormSvodSumR2_IPNR(SvodSum sv)
        {
            Reset();

            GroupDoh = "-";

            N1 = sv.svodSumPril3.SumDohItogo;
            N2 = 0;
            N3 = N1;
            // Expenses count only up to the income, e.g. income 100 and expenses 150 give N4 = 100
            // and N6 = 0, never a negative base.
            N4 = System.Math.Min(sv.svodSumPril3.SumDohItogo, sv.svodSumPril3.SumRashItogo);
            N5 = 0;
            N6 = System.Math.Max(0, N3 - N4 - N5);
            N7 = decimal.Round(N6 * (decimal)0.3, System.MidpointRounding.AwayFromZero);
            N8 = 0;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = 0;
            N14 = 0;
            N15 = System.Math.Max(0, N7);
            N16 = 0;
        }

        /// <summary>
        /// Fills the group-01 share of the Pril3 business income on the five-step scale. N10 and
        /// N14 come from the Business object and reduce the payable amount. GroupDoh is set to
        /// "001" here.
        /// </summary>
        public void FormSvodSumR2_007(SvodSum sv, Business b)
        {
            Reset();

            GroupDoh = "001";

            N1 = sv.svodSumPril3.SumDohItogo;
            N2 = 0;
            N3 = System.Math.Max(0, N1 - N2);
            // Own deductions are the Pril3 expenses plus SumST_IP, held in Vych_This_Vid before
            // other deductions are added.
            Vych_This_Vid = sv.svodSumPril3.SumRashItogo + sv.svodSumPril5.SumST_IP;
            // Make_DeclV gets the income left after the own deductions, and its result is added on
            // top of them.
            N4 = Vych_This_Vid + sv.Make_DeclV(N3 - Vych_This_Vid);
            N5 = 0;
            N6 = System.Math.Max(0, N3 - N4 - N5);
            // Same steps as group 08: e.g. N6 = 3,000,000 gives N61 = 2,400,000, N62 = 600,000 and
            // zero above.
            N61 = System.Math.Min(2400000, N6);
            N62 = System.Math.Min(2600000, N6 - N61);
            N63 = System.Math.Min(15000000, N6 - N62 - N61);
            N64 = System.Math.Min(30000000, N6 - N63 - N62 - N61);
            N65 = System.Math.Max(0, N6 - N64 - N63 - N62 - N61);

            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62 +
            (decimal)0.18 * N63 + (decimal)0.2 * N64 + (decimal)0.22 * N65, System.MidpointRounding.AwayFromZero);
            N8 = 0;
            N81 = 0;
            N9 = 0;
            N10 = b.TradeTaxSum;
            N12 = 0;
            N13 = 0;
            N14 = b.PatentPaymentSum;
            // N10 and N14 are subtracted together and the result floored, e.g. N7 = 100,000, N10 =
            // 30,000, N14 = 80,000 gives 0. N16 stays 0, so this row never shows a refund.
            N15 = System.Math.Max(0, N7 - N10 - N14);
            N16 = 0;
        }

        /// <summary>
        /// First step of group 01. It gathers three income parts, applies exemptions and then the
        /// own, agent, Upr and declared deductions in that order, folds in the 007 row, stores
        /// sv.BaseBeforeInGroup01, and splits N6 into five steps. The tax and the payable split are
        /// left to FormSvodSumR2_Group01_SecondStep, which must run next on the same object.
        /// </summary>
        public void FormSvodSumR2_Group01(SvodSum sv)
        {
            Reset();

            GroupDoh = "01";

            decimal Decl_V1 = 0;
            decimal Agent_V = 0;
            decimal N7_base1 = 0;
            decimal N7_base2 = 0;
            decimal N7_base2_Pril2 = 0;
            // N7_base1 is the Pril1 V8 and V10 income plus Pril5 S220; the agent, Upr and declared
            // deduction limits below are measured against this part.
            N7_base1 = sv.svodSumPril1.Sum_V8 + sv.svodSumPril1.Sum_V10 + sv.svodSumPril5.S220;

            // N7_base2 is the Pril1 V2, V026 and V027 income, and N7_base2_Pril2 is the nine Pril2
            // items.
            N7_base2 = sv.svodSumPril1.Sum_V2 + sv.svodSumPril1.Sum_V026 + sv.svodSumPril1.Sum_V027;
            N7_base2_Pril2 = sv.svodSumPril2.Sum_V2 + sv.svodSumPril2.Sum_V5 + sv.svodSumPril2.Sum_V6 + sv.svodSumPril2.Sum_V027 + sv.svodSumPril2.Sum_V11 + sv.svodSumPril2.Sum_V12 + sv.svodSumPril2.Sum_V13 + sv.svodSumPril2.Sum_V10 + sv.svodSumPril2.Sum_V8;
            N1 = N7_base1 + N7_base2 + N7_base2_Pril2;
            N2 = sv.svodSumPril4.N110_to_2 +
            sv.svodSumPril4.S80 +
            sv.svodSumPril4.ToR2_10 +
            sv.svodSumPril2.Osv_V10;
            N3 = System.Math.Max(0, N1 - N2);
            // Vych_This_Vid collects the GPH deductions from both GPH sets, the Pril6 amount and
            // the Pril8 amount, before the agent deduction is added.
            Vych_This_Vid = sv.svodSumGPH.N150_With_Out_OtherBases +
            sv.svodSumGPH_In.N150_With_Out_OtherBases +
            sv.svodSumGPH.N120_Mining +
            sv.svodSumGPH_In.N120_Mining +
            sv.svodSumPril6.N160_to_10 +
            sv.svodSumPril8.N_to_40_026;
            // The agent deduction is offered at most the smaller of N3 and the V10 + V8 income
            // less the GPH and Pril6 deductions.
            Agent_V = sv.Make_AgentV(System.Math.Min(N3, sv.svodSumPril1.Sum_V10 - sv.svodSumGPH.N150_With_Out_OtherBases - sv.svodSumPril6.N160_to_10 + sv.svodSumPril1.Sum_V8));
            N4 = Vych_This_Vid + Agent_V;
            // The Upr step runs only while the SvodSum still has some Upr remainder; otherwise
            // Taken_Upr_V and Vozvr_Upr stay at their Reset value of zero.
            if (sv.Upr_Vych_ost > 0)
            {
                Taken_Upr_V = sv.Make_UprV(sv.svodSumPril1.Sum_V10 + sv.svodSumPril1.Sum_V8 - N4, sv.svodSumPril1.Sum_V10 + sv.svodSumPril1.Sum_V8);
                decimal Koeff_Upr = 0m;
                // The rate for Koeff_Upr is chosen from N3 - N4 before Taken_Upr_V is added to N4.
                // E.g. N3 - N4 = 6,000,000 picks 18%, and Taken_Upr_V = 100,000 then gives 18,000.
                if (N3 - N4 > 50000000)
                    Koeff_Upr = decimal.Round(Taken_Upr_V * 0.22m, System.MidpointRounding.AwayFromZero);
                else if (N3 - N4 > 20000000)
                    Koeff_Upr = decimal.Round(Taken_Upr_V * 0.2m, System.MidpointRounding.AwayFromZero);
                else if (N3 - N4 > 5000000)
                    Koeff_Upr = decimal.Round(Taken_Upr_V * 0.18m, System.MidpointRounding.AwayFromZero);
                else if (N3 - N4 > 2400000)
                    Koeff_Upr = decimal.Round(Taken_Upr_V * 0.15m, System.MidpointRounding.AwayFromZero);
                else
                    Koeff_Upr = decimal.Round(Taken_Upr_V * 0.13m, System.MidpointRounding.AwayFromZero);

                // Make_UprVozvr gets that amount plus the V10 and V8 withholding. Its result,
                // Vozvr_Upr, is added to the tax in the second step and reduces the refund there.
                Vozvr_Upr = sv.Make_UprVozvr(Koeff_Upr, sv.svodSumPril1.Ud_V10 + sv.svodSumPril1.Ud_V8);

                N4 = N4 + Taken_Upr_V;
            }

            N5 = sv.svodSumPril8.N_to_50_026;
            // Make_DeclV gets the base left after N4 and N5, excluding the V2 and V026 incomes of
            // both sources and the Pril2 V5 and V6 incomes, floored at zero.
            Decl_V1 = sv.Make_DeclV(System.Math.Max(0, N3 - N4 - N5 - (sv.svodSumPril1.Sum_V2 + sv.svodSumPril2.Sum_V2 + sv.svodSumPril1.Sum_V026 + sv.svodSumPril2.Sum_V5 + sv.svodSumPril2.Sum_V6)));
            N4 = N4 + Decl_V1;
            // Decl_V_itogo is the declared deduction plus sv.Decl_Vych_ost, limited to what is
            // left of N7_base1 after its other deductions. It feeds only the base stored in
            // BaseBeforeInGroup01.
            decimal Decl_V_itogo = System.Math.Max(0, System.Math.Min(Decl_V1 + sv.Decl_Vych_ost, N7_base1 - sv.svodSumPril4.ToR2_10 - sv.svodSumGPH.N150_With_Out_OtherBases - sv.svodSumPril6.N160_to_10 - Agent_V - Taken_Upr_V));
            // The 007 row joins here, after the declared deduction, so its income was not in the
            // base given to Make_DeclV. Its deduction counts only up to its income.
            N1 = N1 + sv.Group01_007.N1;
            N3 = N3 + sv.Group01_007.N1;
            N4 = N4 + System.Math.Min(sv.Group01_007.N1, sv.Group01_007.N4);
            // When Pril2 has V6 income, the stored base is the fixed value 50,000,001 instead of
            // the three-part sum.
            if (sv.svodSumPril2.Sum_V6 > 0)
                sv.BaseBeforeInGroup01 = 50000001;
            else
                sv.BaseBeforeInGroup01 = System.Math.Max(0, N7_base2 - sv.svodSumPril4.N110_to_2 - sv.svodSumPril4.S80 - N5 - sv.svodSumPril8.N_to_40_026) +
                                         System.Math.Max(0, N7_base1 - sv.svodSumPril4.ToR2_10 - sv.svodSumGPH.N150_With_Out_OtherBases - sv.svodSumPril6.N160_to_10 - Taken_Upr_V - Decl_V_itogo - Agent_V) +
                                         System.Math.Max(0, sv.Group01_007.N1 - sv.Group01_007.N4);
            // N6 is the full base after all deductions, including the 007 row.
            N6 = System.Math.Max(0, N3 - N4 - N5);
            // Same five steps as group 08: e.g. N6 = 60,000,000 gives 2,400,000, 2,600,000,
            // 15,000,000, 30,000,000 and 10,000,000.
            N61 = System.Math.Min(2400000, N6);
            N62 = System.Math.Min(2600000, N6 - N61);
            N63 = System.Math.Min(15000000, N6 - N62 - N61);
            N64 = System.Math.Min(30000000, N6 - N63 - N62 - N61);
            N65 = System.Math.Max(0, N6 - N64 - N63 - N62 - N61);
        }

        /// <summary>
        /// Second step of group 01. It relies on N61–N65, Vozvr_Upr and Taken_Upr_V left by
        /// FormSvodSumR2_Group01 and does not call Reset. It computes tax and reductions, then
        /// splits the payable amount by a fixed schedule or by bracket codes, or splits the refund
        /// by bracket.
        /// </summary>
        public void FormSvodSumR2_Group01_SecondStep(SvodSum sv, decimal A25)
        {
            decimal Sum_Back = 0;
            // Same scale as group 08, with one rounding over all five products.
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62 + (decimal)0.18 * N63
            + (decimal)0.2 * N64 + (decimal)0.22 * N65, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V10 + sv.svodSumPril1.Ud_V8 + sv.svodSumPril1.Ud_V2 + sv.svodSumPril1.Ud_V026 + sv.svodSumPril1.Ud_V027;
            // N81–N85 add, per bracket, the withholding of the five Pril1 kinds in this group.
            N81 = sv.svodSumPril1.Ud_V10_81 + sv.svodSumPril1.Ud_V8_81 + sv.svodSumPril1.Ud_V2_81 + sv.svodSumPril1.Ud_V026_81 + sv.svodSumPril1.Ud_V027_81;
            N82 = sv.svodSumPril1.Ud_V10_82 + sv.svodSumPril1.Ud_V8_82 + sv.svodSumPril1.Ud_V2_82 + sv.svodSumPril1.Ud_V026_82 + sv.svodSumPril1.Ud_V027_82;
            N83 = sv.svodSumPril1.Ud_V10_83 + sv.svodSumPril1.Ud_V8_83 + sv.svodSumPril1.Ud_V2_83 + sv.svodSumPril1.Ud_V026_83 + sv.svodSumPril1.Ud_V027_83;
            N84 = sv.svodSumPril1.Ud_V10_84 + sv.svodSumPril1.Ud_V8_84 + sv.svodSumPril1.Ud_V2_84 + sv.svodSumPril1.Ud_V026_84 + sv.svodSumPril1.Ud_V027_84;
            N85 = sv.svodSumPril1.Ud_V10_85 + sv.svodSumPril1.Ud_V8_85 + sv.svodSumPril1.Ud_V2_85 + sv.svodSumPril1.Ud_V026_85 + sv.svodSumPril1.Ud_V027_85;
            N9 = 0;
            // N10 and N14 come from the 007 row and can only offset that row's own tax (see
            // below).
            N10 = sv.Group01_007.N10;
            N12 = A25;
            N13 = sv.svodSumPril2.Zach_V10 + sv.svodSumPril2.Zach_V2 + sv.svodSumPril2.Zach_V8 + sv.svodSumPril2.Zach_V027 + sv.svodSumPril2.Zach_V11 + sv.svodSumPril2.Zach_V12 + sv.svodSumPril2.Zach_V13 + sv.svodSumPril2.Zach_V5;
            N14 = sv.Group01_007.N14;
            // The 007 offsets count only up to the 007 tax: e.g. 007 N7 = 50,000 and N10 + N14 =
            // 80,000 subtract 50,000.
            N15 = System.Math.Max(0, N7 + Vozvr_Upr - N8 - N12 - N13 - System.Math.Min(N10 + N14, sv.Group01_007.N7));
            // N15_Back subtracts instead the 007 tax not covered by its offsets (50,000 - 80,000,
            // floored to 0 in the same example). This figure, not N15, drives the code split
            // below.
            decimal N15_Back = System.Math.Max(0, N7 + Vozvr_Upr - N8 - N12 - N13 - System.Math.Max(0, sv.Group01_007.N7 - N10 - N14));
            // The refund counts Vozvr_Upr against the withholding and is capped at N8 - Vozvr_Upr.
            // E.g. N8 = 100,000, N13 = 50,000, N7 = 120,000 and Vozvr_Upr = 0 give 30,000, under
            // the 100,000 cap.
            N16 = System.Math.Max(0, N8 + N13 - N7 - Vozvr_Upr);
            if (N16 > N8 - Vozvr_Upr)
                N16 = N8 - Vozvr_Upr;
            Sum_Back = N16;
            N17 = Vozvr_Upr;
            // Pay path. When Pril2 has V6 income, fixed-cap codes are filled in order. Code 209
            // then always gets a positive amount, so the 203 step and flag are off, the bracket
            // codes are skipped and the rest goes to 212.
            if (N15_Back > 0)
            {
                if (sv.svodSumPril2.Sum_V6 > 0)
                {
                    // E.g. N15_Back = 1,000,000 gives 312,000 to code 209 and 390,000 to 211,
                    // which leaves 298,000 for 2111.
                    Uplata_KBK_209 = System.Math.Min(N15_Back, 312000);
                    N15_Back = N15_Back - Uplata_KBK_209;
                    Uplata_KBK_211 = System.Math.Min(N15_Back, 390000);
                    N15_Back = N15_Back - Uplata_KBK_211;
                    Uplata_KBK_2111 = System.Math.Min(N15_Back, 2700000);
                    N15_Back = N15_Back - Uplata_KBK_2111;
                    // The cap on 2112, and whether 2113 is used at all, depends on how large the
                    // Pril2 V6 income is.
                    if (sv.svodSumPril2.Sum_V6 <= 27990000)
                    {
                        Uplata_KBK_2112 = System.Math.Min(N15_Back, 1598000);
                        N15_Back = N15_Back - Uplata_KBK_2112;
                    }
                    else
                    {
                        Uplata_KBK_2112 = System.Math.Min(N15_Back, 6000000); ;
                        N15_Back = N15_Back - Uplata_KBK_2112;
                        if (sv.svodSumPril2.Sum_V6 <= 52718000)
                        {
                            Uplata_KBK_2113 = System.Math.Min(N15_Back, 597960);
                            N15_Back = N15_Back - Uplata_KBK_2113;
                        }
                        else if (sv.svodSumPril2.Sum_V6 <= 75445300)
                        {
                            Uplata_KBK_2113 = System.Math.Min(N15_Back, 5397966);
                            N15_Back = N15_Back - Uplata_KBK_2113;
                        }
                        else if (sv.svodSumPril2.Sum_V6 <= 98172600)
                        {
                            Uplata_KBK_2113 = System.Math.Min(N15_Back, 10597972);
                            N15_Back = N15_Back - Uplata_KBK_2113;
                        }
                        else
                        {
                            Uplata_KBK_2113 = System.Math.Min(N15_Back, 15597978);
                            N15_Back = N15_Back - Uplata_KBK_2113;
                        }
                    }
                }
                else if (sv.svodSumPril2.Sum_V5 > 0)
                {
                    Uplata_KBK_205 = System.Math.Min(N15_Back, Uplata_KBK_205);
                    N15_Back = N15_Back - Uplata_KBK_205;
                    if (N15_Back == 0) return;
                    Uplata_KBK_210 = System.Math.Min(N15_Back, Uplata_KBK_210);
                    N15_Back = N15_Back - Uplata_KBK_210;
                    if (N15_Back == 0) return;
                    Uplata_KBK_2101 = System.Math.Min(N15_Back, Uplata_KBK_2101);
                    N15_Back = N15_Back - Uplata_KBK_2101;
                    if (N15_Back == 0) return;
                    Uplata_KBK_2102 = System.Math.Min(N15_Back, Uplata_KBK_2102);
                    N15_Back = N15_Back - Uplata_KBK_2102;
                    if (N15_Back == 0) return;
                    Uplata_KBK_2103 = System.Math.Min(N15_Back, Uplata_KBK_2103);
                    N15_Back = N15_Back - Uplata_KBK_2103;
                    if (N15_Back == 0) return;
                }
                // The 13% bracket code 203 is used only when the fixed schedule did not run.
                if (N61 > 0 && Uplata_KBK_209 == 0)
                {
                    Uplata_KBK_203 = System.Math.Min(N15_Back, System.Math.Max(0, decimal.Round((decimal)0.13 * N61 - N81, System.MidpointRounding.AwayFromZero)));
                    N15_Back = N15_Back - Uplata_KBK_203;
                    if (N15_Back == 0) return;
                }
                // Same single-row-group test as group 08, over rows of kinds 002, 010, 008, 027
                // and 026, and forced false when code 209 was used.
                bool flag = Uplata_KBK_209 == 0 && sv.svodSumPril1.Arr.Where(x => new string[] { "002", "010", "008", "027", "026" }.Contains(x.S10) && x.N70 > 0)
                                                .GroupBy(x => new { x.S40, x.S30, x.S50, x.S60 })
                                                .Count(g => g.Count() == 1) < 2;
                // Read as N62 > 0 && (Uplata_KBK_203 > 3 | flag), because `|` binds tighter than
                // `&&`, the same as the bracketed form two steps below.
                if (N62 > 0 && Uplata_KBK_203 > 3 | flag)
                {
                    Uplata_KBK_208 = System.Math.Min(N15_Back, System.Math.Max(0, decimal.Round((decimal)0.15 * N62 - N82, System.MidpointRounding.AwayFromZero)));
                    N15_Back = N15_Back - Uplata_KBK_208;
                    if (N15_Back == 0) return;
                }
                if (N63 > 0 && (Uplata_KBK_208 > 3 | flag))
                {
                    Uplata_KBK_215 = System.Math.Min(N15_Back, System.Math.Max(0, decimal.Round((decimal)0.18 * N63 - N83, System.MidpointRounding.AwayFromZero)));
                    N15_Back = N15_Back - Uplata_KBK_215;
                    if (N15_Back == 0) return;
                }
                if (N64 > 0 && Uplata_KBK_215 > 3 | flag)
                {
                    Uplata_KBK_216 = System.Math.Min(N15_Back, System.Math.Max(0, decimal.Round((decimal)0.2 * N64 - N84, System.MidpointRounding.AwayFromZero)));
                    N15_Back = N15_Back - Uplata_KBK_216;
                    if (N15_Back == 0) return;
                }
                if (N65 > 0 && Uplata_KBK_216 > 3 | flag)
                {
                    Uplata_KBK_217 = System.Math.Min(N15_Back, System.Math.Max(0, decimal.Round((decimal)0.22 * N65 - N85, System.MidpointRounding.AwayFromZero)));
                    N15_Back = N15_Back - Uplata_KBK_217;
                    if (N15_Back == 0) return;
                }
                // The rest of N15_Back after the bracket codes, or after the fixed schedule, goes
                // to code 212.
                Uplata_KBK_212 = N15_Back;
            }
            else
            {
                // Refund path, the same as group 08: from the top bracket down, withholding above
                // each bracket's tax, with code 201 taking the remainder only when N81 is
                // positive.
                if (Sum_Back > 0)
                {
                    if (N85 > 0)
                    {
                        Vozv_KBK_217 = System.Math.Min(Sum_Back, System.Math.Max(0, N85 - decimal.Round((decimal)0.22 * N65, System.MidpointRounding.AwayFromZero)));
                        Sum_Back = Sum_Back - Vozv_KBK_217;
                        if (Sum_Back == 0) return;
                    }

                    if (N84 > 0)
                    {
                        Vozv_KBK_216 = System.Math.Min(Sum_Back, System.Math.Max(0, N84 - decimal.Round((decimal)0.2 * N64, System.MidpointRounding.AwayFromZero)));
                        Sum_Back = Sum_Back - Vozv_KBK_216;
                        if (Sum_Back == 0) return;
                    }
                    if (N83 > 0)
                    {
                        Vozv_KBK_215 = System.Math.Min(Sum_Back, System.Math.Max(0, N83 - decimal.Round((decimal)0.18 * N63, System.MidpointRounding.AwayFromZero)));
                        Sum_Back = Sum_Back - Vozv_KBK_215;
                        if (Sum_Back == 0) return;
                    }
                    if (N82 > 0)
                    {
                        Vozv_KBK_208 = System.Math.Min(Sum_Back, System.Math.Max(0, N82 - decimal.Round((decimal)0.15 * N62, System.MidpointRounding.AwayFromZero)));
                        Sum_Back = Sum_Back - Vozv_KBK_208;
                        if (Sum_Back == 0) return;
                    }
                    if (N81 > 0)
                    {
                        Vozv_KBK_201 = Sum_Back;
                        Sum_Back = Sum_Back - Vozv_KBK_201;
                        if (Sum_Back == 0) return;
                    }
                }
            }
        }

        /// <summary>
        /// First step of group 02. It sums nine Pril1 and eight Pril2 items, subtracts exemptions,
        /// deductions and Pril8 amounts, stores sv.BaseBeforeInGroup02, and splits N6 at 2,400,000
        /// into just two steps. FormSvodSumR2_Group02_SecondStep must follow on the same object.
        /// </summary>
        public void FormSvodSumR2_Group02(SvodSum sv)
        {
            Reset();

            GroupDoh = "02";

            decimal N7_base1 = sv.svodSumPril1.Sum_V018 +
            sv.svodSumPril1.Sum_V017 +
            sv.svodSumPril1.Sum_V1 +
            sv.svodSumPril1.Sum_V9 +
            sv.svodSumPril1.Sum_V3 +
            sv.svodSumPril1.Sum_V030 +
            sv.svodSumPril1.Sum_V032 +
            sv.svodSumPril1.Sum_V035 +
            sv.svodSumPril1.Sum_V14;

            decimal N7_base2 = sv.svodSumPril2.Sum_V18 +
            sv.svodSumPril2.Sum_V17 +
            sv.svodSumPril2.Sum_V1 +
            sv.svodSumPril2.Sum_V9 +
            sv.svodSumPril2.Sum_V3 +
            sv.svodSumPril2.Sum_V030 +
            sv.svodSumPril2.Sum_V032 +
            sv.svodSumPril2.Sum_V035;

            N1 = N7_base1 + N7_base2;
            N2 = sv.svodSumPril4.N20_to_018 +
            sv.svodSumPril4.N110_to_14 +
            sv.svodSumPril4.N20_to_003 +
            sv.svodSumPril2.Osv_V1 +
            sv.svodSumPril4.S105;
            N3 = System.Math.Max(0, N1 - N2);
            // N4 starts with the Pril8, Pril6 and GPH deductions of both GPH sets.
            N4 = sv.svodSumPril8.N_to_40 +
            sv.svodSumPril6.N160_to_18 +
            sv.svodSumPril6.N120_to_031 +
            sv.svodSumGPH.N120_NumericCurr +
            sv.svodSumGPH_In.N120_NumericCurr;
            // The declared deduction applies to the V018 income only, up to its net amount and to
            // the smaller of the two remainders. E.g. net V018 of 300,000 with remainders of
            // 500,000 and 200,000 adds 200,000.
            N4 = N4 + System.Math.Min(System.Math.Max(0, sv.svodSumPril1.Sum_V018 + sv.svodSumPril2.Sum_V18 - sv.svodSumPril4.N20_to_018 - sv.svodSumPril6.N160_to_18), System.Math.Min(sv.Decl_Vych_ost, sv.Decl_Vych_ost_without_INV_i_DSG));
            // This group has no Upr refund; the second step adds Vozvr_Upr, so it is zero here.
            Vozvr_Upr = 0;

            N5 = sv.svodSumPril8.N_to_Cupon + sv.svodSumPril8.N_to_50 + sv.svodSumPril8.N_to_CFA;
            // The stored base uses only the Pril1 part: Pril2 incomes, Osv_V1, the second GPH set
            // and the Pril2 V18 amount are left out, so it can differ from N6.
            sv.BaseBeforeInGroup02 = System.Math.Max(0, N7_base1 - (sv.svodSumPril4.N20_to_018 + sv.svodSumPril4.N110_to_14 + sv.svodSumPril4.N20_to_003 + sv.svodSumPril4.S105) - (sv.svodSumPril8.N_to_40 + sv.svodSumPril6.N160_to_18 + sv.svodSumPril6.N120_to_031 + sv.svodSumGPH.N120_NumericCurr) - System.Math.Min(System.Math.Max(0, sv.svodSumPril1.Sum_V018 - sv.svodSumPril4.N20_to_018 - sv.svodSumPril6.N160_to_18), System.Math.Min(sv.Decl_Vych_ost, sv.Decl_Vych_ost_without_INV_i_DSG)) - (sv.svodSumPril8.N_to_Cupon + sv.svodSumPril8.N_to_50 + sv.svodSumPril8.N_to_CFA));
            N6 = System.Math.Max(0, N3 - N4 - N5);

            N61 = System.Math.Min(2400000, N6);
            // Everything above 2,400,000 is taxed at 15% with no higher steps.
            N62 = N6 - N61;
        }

        /// <summary>
        /// Second step of group 02. It uses N61 and N62 from FormSvodSumR2_Group02. The payable
        /// amount is split per income kind: V14 to code 206, then V1 to 213/214, then V032 to 224,
        /// then the other kinds to 203/218, with leftovers to 212. BasaUnder tracks how much of the
        /// 2,400,000 13% band is still unused as each kind takes its part.
        /// </summary>
        public void FormSvodSumR2_Group02_SecondStep(SvodSum sv)
        {
            decimal Sum = 0;
            decimal Sum_Back = 0;
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V018 + sv.svodSumPril1.Ud_V017 + sv.svodSumPril1.Ud_V1 + sv.svodSumPril1.Ud_V9 + sv.svodSumPril1.Ud_V3
            + sv.svodSumPril1.Ud_V030 + sv.svodSumPril1.Ud_V032 + sv.svodSumPril1.Ud_V035;
            N9 = 0;
            N10 = 0;
            // N12 joins two Pril4 amounts and reduces both the payable amount and the refund here.
            N12 = sv.svodSumPril4.N0_to_1 + sv.svodSumPril4.N0_to_030;
            N13 = sv.svodSumPril2.Zach_V018 + sv.svodSumPril2.Zach_V017 + sv.svodSumPril2.Zach_V1 + sv.svodSumPril2.Zach_V9 + sv.svodSumPril2.Zach_V3
            + sv.svodSumPril2.Zach_V030 + sv.svodSumPril2.Zach_V032 + sv.svodSumPril2.Zach_V035;
            N14 = 0;
            N15 = System.Math.Max(0, N7 + Vozvr_Upr - N8 - N12 - N13);
            // The refund includes N12, but the cap on the next line holds it to the withholding N8
            // less Vozvr_Upr.
            N16 = System.Math.Max(0, N8 + N12 + N13 - N7 - Vozvr_Upr);
            if (N16 > N8 - Vozvr_Upr)
                N16 = N8 - Vozvr_Upr;
            N17 = Vozvr_Upr;
            Sum = N15;
            Sum_Back = N16;
            bool flag = false;
            if (Sum > 0)
            {
                decimal BasaUnder = 2400000;
                decimal BaseForNature = System.Math.Max(0, sv.svodSumPril1.Sum_V14 - sv.svodSumPril4.N110_to_14);
                // The V14 kind is taxed first on the bottom of the band. E.g. net V14 of 2,000,000
                // gives 260,000 for code 206, capped by Sum, and leaves 400,000 of BasaUnder.
                Uplata_KBK_206 = System.Math.Min(Sum, decimal.Round((decimal)0.13 * System.Math.Min(BasaUnder, BaseForNature) + (decimal)0.15 * System.Math.Max(0, BaseForNature - BasaUnder), System.MidpointRounding.AwayFromZero));
                Sum = Sum - Uplata_KBK_206;
                if (Sum == 0) return;
                BasaUnder = System.Math.Max(0, BasaUnder - BaseForNature);
                decimal BaseForBsed = System.Math.Max(0, sv.svodSumPril1.Sum_V1 + sv.svodSumPril2.Sum_V1);
                // BaseForNature now holds the V1 tax left after its own withholding, credits and
                // N0_to_1. E.g. a V1 base of 1,000,000 with 400,000 of band left gives 52,000 +
                // 90,000 = 142,000 before those reductions.
                BaseForNature = System.Math.Max(0, decimal.Round((decimal)0.13 * System.Math.Min(BasaUnder, BaseForBsed) + (decimal)0.15 * System.Math.Max(0, BaseForBsed - BasaUnder) - sv.svodSumPril1.Ud_V1 - sv.svodSumPril2.Zach_V1 - sv.svodSumPril4.N0_to_1, System.MidpointRounding.AwayFromZero));
                if (BaseForNature > 0)
                {
                    // N61 and N62 are overwritten with the V1 split, so after this method they no
                    // longer hold the split from the first step.
                    N61 = System.Math.Max(0, sv.svodSumPril1.Sum_V1 + sv.svodSumPril2.Sum_V1);
                    N62 = System.Math.Max(0, N61 - BasaUnder);
                    N61 = System.Math.Min(BasaUnder, N61);
                    N81 = sv.svodSumPril1.Ud_V1_81;
                    N82 = sv.svodSumPril1.Ud_V1_82;
                    if (N61 > 0)
                    {
                        // Code 213 is limited by Sum, by the V1 tax still unassigned, and by the
                        // 13% part less its withholding N81.
                        Uplata_KBK_213 = System.Math.Min(Sum, System.Math.Min(BaseForNature, System.Math.Max(0, decimal.Round((decimal)0.13 * N61 - N81, System.MidpointRounding.AwayFromZero))));
                        Sum = Sum - Uplata_KBK_213;
                        BaseForNature = BaseForNature - Uplata_KBK_213;
                        if (Sum == 0) return;
                    }
                    // Single-row-group test over positive-N70 rows of kind "001", as in group 08.
                    flag = sv.svodSumPril1.Arr.Where(x => x.S10 == "001" && x.N70 > 0)
                    .GroupBy(x => new { x.S40, x.S30, x.S50, x.S60 })
                    .Count(g => g.Count() == 1) < 2;
                    // Parsed as BaseForNature > 0 && N62 > 0 && ((213 + 206 > 3) | flag), because
                    // `|` binds tighter than `&&`.
                    if (BaseForNature > 0 && N62 > 0 && Uplata_KBK_213 + Uplata_KBK_206 > 3 | flag)
                    {
                        Uplata_KBK_214 = System.Math.Min(Sum, System.Math.Min(BaseForNature, System.Math.Max(0, decimal.Round((decimal)0.15 * N62 - N82, System.MidpointRounding.AwayFromZero))));
                        Sum = Sum - Uplata_KBK_214;
                        BaseForNature = BaseForNature - Uplata_KBK_214;
                        if (Sum == 0) return;
                    }
                    // Any V1 tax not taken by 213 or 214 goes to code 212, still capped by Sum.
                    Uplata_KBK_212 = Uplata_KBK_212 + System.Math.Min(Sum, BaseForNature);
                    Sum = Sum - System.Math.Min(Sum, BaseForNature);
                    if (Sum == 0) return;
                }
                // BaseForBsed still holds the V1 base here, so the band always shrinks by V1, even
                // when the V1 branch was skipped.
                BasaUnder = System.Math.Max(0, BasaUnder - BaseForBsed);
                // The V032 base subtracts S105 and the Rash_12_513514 amount, floored at zero.
                BaseForBsed = System.Math.Max(0, sv.svodSumPril1.Sum_V032 + sv.svodSumPril2.Sum_V032 - sv.svodSumPril4.S105 - sv.svodSumJ.Rash_12_513514);
                // Kind 032's tax due subtracts its own withholding and credits.
                BaseForNature = System.Math.Max(0, decimal.Round((decimal)0.13 * System.Math.Min(BasaUnder, BaseForBsed) + (decimal)0.15 * System.Math.Max(0, BaseForBsed - BasaUnder) - sv.svodSumPril1.Ud_V032 - sv.svodSumPril2.Zach_V032, System.MidpointRounding.AwayFromZero));
                if (BaseForNature > 0)
                {
                    // Code 224 takes the V032 tax up to Sum. The method does not return at zero
                    // here, but every later code is capped by Sum and so gets zero.
                    Uplata_KBK_224 = System.Math.Min(Sum, BaseForNature);
                    Sum = Sum - Uplata_KBK_224;
                }
                // The band shrinks again by the V032 base before the remaining kinds are split.
                BasaUnder = System.Math.Max(0, BasaUnder - BaseForBsed);
                // N61 is rebuilt as the other kinds' net income: V018 after its deductions, V017,
                // V9, the floored V030/V3/V032 mix less three Pril8 amounts, and V035.
                N61 = System.Math.Max(0, sv.svodSumPril1.Sum_V018 + sv.svodSumPril2.Sum_V18 - sv.svodSumPril4.N20_to_018 - System.Math.Min(sv.Decl_Vych_ost, sv.Decl_Vych_ost_without_INV_i_DSG) - sv.svodSumPril6.N160_to_18 - sv.svodSumPril6.N120_to_031) +
                     sv.svodSumPril1.Sum_V017 +
                     sv.svodSumPril1.Sum_V9 +
                     System.Math.Max(0, sv.svodSumPril1.Sum_V030 + sv.svodSumPril2.Sum_V030 + System.Math.Max(0, sv.svodSumPril1.Sum_V3 - sv.svodSumPril4.N20_to_003) + sv.svodSumPril2.Sum_V3 +
                     sv.svodSumPril1.Sum_V032 - sv.svodSumPril8.N_to_40 - sv.svodSumPril8.N_to_Cupon + sv.svodSumPril2.Sum_V032 - sv.svodSumPril8.N_to_50) +
                     sv.svodSumPril1.Sum_V035 + sv.svodSumPril2.Sum_V035;
                // The rebuilt income is split by the band still left, e.g. 1,000,000 with 300,000
                // left gives N61 = 300,000 and N62 = 700,000.
                N62 = System.Math.Max(0, N61 - BasaUnder);
                N61 = System.Math.Min(BasaUnder, N61);
                N81 = sv.svodSumPril1.Ud_V018_81 + sv.svodSumPril1.Ud_V017_81 + sv.svodSumPril1.Ud_V9_81 + sv.svodSumPril1.Ud_V3_81 + sv.svodSumPril1.Ud_V030_81 + sv.svodSumPril1.Ud_V032_81 + sv.svodSumPril1.Ud_V035_81;
                N82 = sv.svodSumPril1.Ud_V018_82 + sv.svodSumPril1.Ud_V017_82 + sv.svodSumPril1.Ud_V9_82 + sv.svodSumPril1.Ud_V3_82 + sv.svodSumPril1.Ud_V030_82 + sv.svodSumPril1.Ud_V032_82 + sv.svodSumPril1.Ud_V035_82;

                if (N61 > 0)
                {
                    Uplata_KBK_203 = System.Math.Min(Sum, System.Math.Max(0, decimal.Round((decimal)0.13 * N61 - N81, System.MidpointRounding.AwayFromZero)));
                    Sum = Sum - Uplata_KBK_203;
                    if (Sum == 0) return;
                }
                // flag uses kinds 009, 030, 003, 031, 033, 034 and 035.
                flag = sv.svodSumPril1.Arr.Where(x => new string[] { "009", "030", "003", "031", "033", "034", "035" }.Contains(x.S10) && x.N70 > 0)
                .GroupBy(x => new { x.S40, x.S30, x.S50, x.S60 })
                .Count(g => g.Count() == 1) < 2;

                // The 15% code needs more than 3 across all earlier 13% codes (203, 213 and 206),
                // or flag.
                if (N62 > 0 && Uplata_KBK_203 + Uplata_KBK_213 + Uplata_KBK_206 > 3 | flag)
                {
                    Uplata_KBK_218 = System.Math.Min(Sum, System.Math.Max(0, decimal.Round((decimal)0.15 * N62 - N82, System.MidpointRounding.AwayFromZero)));
                    Sum = Sum - Uplata_KBK_218;
                    if (Sum == 0) return;
                }

                // Code 212 adds to any amount given to it in the V1 step.
                Uplata_KBK_212 = Uplata_KBK_212 + Sum;
            }
            else
            {
                // Refund path. The V1 excess withholding is returned first (214 up to N82, then
                // 213 up to N81), then the V032 excess under 224, then the other kinds under 218
                // and 201, with any remainder added to 218.
                if (Sum_Back > 0)
                {
                    decimal BaseForSed = System.Math.Max(0, sv.svodSumPril1.Sum_V1);
                    // The excess is Ud_V1 plus N0_to_1 less the V1 tax on a fixed 2,400,000 band,
                    // capped at Ud_V1. E.g. V1 = 1,000,000 and Ud_V1 = 150,000 give 150,000 -
                    // 130,000 = 20,000.
                    BaseForSed = sv.svodSumPril1.Ud_V1 + sv.svodSumPril4.N0_to_1 - System.Math.Max(0, decimal.Round((decimal)0.13 * System.Math.Min(2400000, BaseForSed) + (decimal)0.15 * System.Math.Max(0, BaseForSed - 2400000), System.MidpointRounding.AwayFromZero));
                    BaseForSed = System.Math.Max(0, System.Math.Min(BaseForSed, sv.svodSumPril1.Ud_V1));
                    if (BaseForSed > 0)
                    {
                        N81 = sv.svodSumPril1.Ud_V1_81;
                        N82 = sv.svodSumPril1.Ud_V1_82;
                        if (N82 > 0)
                        {
                            Vozv_KBK_214 = System.Math.Min(Sum_Back, System.Math.Min(N82, BaseForSed));
                            Sum_Back = Sum_Back - Vozv_KBK_214;
                            BaseForSed = BaseForSed - Vozv_KBK_214;
                            if (Sum_Back == 0) return;
                        }
                        if (BaseForSed > 0)
                        {
                            Vozv_KBK_213 = Vozv_KBK_213 + System.Math.Min(Sum_Back, System.Math.Min(N81, BaseForSed));
                            Sum_Back = Sum_Back - System.Math.Min(Sum_Back, System.Math.Min(N81, BaseForSed));
                            if (Sum_Back == 0) return;
                        }
                    }
                    BaseForSed = System.Math.Max(0, sv.svodSumPril1.Sum_V032 - sv.svodSumPril4.S105);
                    // The V032 excess is its withholding less the tax on its base after S105; a
                    // negative result is skipped by the check that follows.
                    BaseForSed = sv.svodSumPril1.Ud_V032 - System.Math.Max(0, decimal.Round((decimal)0.13 * System.Math.Min(2400000, BaseForSed) + (decimal)0.15 * System.Math.Max(0, BaseForSed - 2400000), System.MidpointRounding.AwayFromZero));
                    if (BaseForSed > 0)
                    {
                        Vozv_KBK_224 = System.Math.Min(Sum_Back, BaseForSed);
                        Sum_Back = Sum_Back - Vozv_KBK_224;
                        if (Sum_Back == 0) return;
                    }

                    // N61 and N62 are stored for the row, but the refund steps below use only N81
                    // and N82.
                    N61 = System.Math.Max(0, sv.svodSumPril1.Sum_V018 - sv.svodSumPril4.N20_to_018 - sv.Decl_Vych_ost - sv.svodSumPril6.N160_to_18) +
                         sv.svodSumPril1.Sum_V017 +
                         System.Math.Max(0, sv.svodSumPril1.Sum_V9 - sv.svodSumPril8.N_to_CFA) +
                         System.Math.Max(0, sv.svodSumPril1.Sum_V030 + System.Math.Max(0, sv.svodSumPril1.Sum_V3 - sv.svodSumPril4.N20_to_003) +
                         sv.svodSumPril1.Sum_V032 - sv.svodSumPril8.N_to_40 - sv.svodSumPril8.N_to_Cupon - sv.svodSumPril8.N_to_50) +
                         sv.svodSumPril1.Sum_V035;

                    N62 = System.Math.Max(0, N61 - 2400000);
                    N61 = System.Math.Min(2400000, N61);
                    N82 = sv.svodSumPril1.Ud_V018_82 + sv.svodSumPril1.Ud_V017_82 + sv.svodSumPril1.Ud_V9_82 + sv.svodSumPril1.Ud_V3_82 + sv.svodSumPril1.Ud_V030_82 + sv.svodSumPril1.Ud_V032_82 + sv.svodSumPril1.Ud_V035_82;
                    N81 = sv.svodSumPril1.Ud_V018_81 + sv.svodSumPril1.Ud_V017_81 + sv.svodSumPril1.Ud_V9_81 + sv.svodSumPril1.Ud_V3_81 + sv.svodSumPril1.Ud_V030_81 + sv.svodSumPril1.Ud_V032_81 + sv.svodSumPril1.Ud_V035_81;

                    // Code 218 is filled first, up to the 15% withholding, and code 201 after it,
                    // up to the 13% withholding.
                    if (N82 > 0)
                    {
                        Vozv_KBK_218 = System.Math.Min(Sum_Back, System.Math.Max(0, N82));
                        Sum_Back = Sum_Back - Vozv_KBK_218;
                        if (Sum_Back == 0) return;
                    }
                    if (N81 > 0)
                    {
                        Vozv_KBK_201 = System.Math.Min(Sum_Back, System.Math.Max(0, N81));
                        Sum_Back = Sum_Back - Vozv_KBK_201;
                        if (Sum_Back == 0) return;
                    }
                    // Any refund left after both caps is added to code 218, so the refund is
                    // always fully assigned in this branch.
                    Vozv_KBK_218 = Vozv_KBK_218 + Sum_Back;
                }
            }
        }

        /// <summary>
        /// Group 03 covers kinds V036 and V037 on a two-step scale split at 5,000,000. It uses the
        /// leftover Upr and agent remainders, a declared deduction and an Upr refund. The payable
        /// amount or refund is then split per kind: V036 to codes 220/222 and V037 to codes
        /// 221/223, with leftovers to 212.
        /// </summary>
        public void FormSvodSumR2_Group03(SvodSum sv)
        {
            Reset();

            GroupDoh = "03";

            N1 = sv.svodSumPril1.Sum_V036 + sv.svodSumPril1.Sum_V037;
            N2 = 0;
            N3 = N1;
            // The remaining Upr and agent amounts together count up to the income, e.g. N1 =
            // 1,000,000 with remainders 300,000 + 200,000 gives 500,000.
            N4 = System.Math.Min(N1, sv.Upr_Vych_ost + sv.Agent_Vych_ost);
            N4 = N4 + sv.Make_DeclV(N3 - N4);

            // Taken_Upr_V here only feeds the rate choice and Vozvr_Upr below; unlike group 01 it
            // is not added to N4.
            Taken_Upr_V = sv.Make_UprV(sv.svodSumPril1.Sum_V036 + sv.svodSumPril1.Sum_V037, sv.svodSumPril1.Sum_V036 + sv.svodSumPril1.Sum_V037);
            decimal Koeff_Upr = 0;
            // The Upr amount is rated at 15% when the base after deductions exceeds 5,000,000, and
            // at 13% otherwise.
            if (N3 - N4 > 5000000)
                Koeff_Upr = decimal.Round(Taken_Upr_V * (decimal)0.15, System.MidpointRounding.AwayFromZero);
            else
                Koeff_Upr = decimal.Round(Taken_Upr_V * (decimal)0.13, System.MidpointRounding.AwayFromZero);

            Vozvr_Upr = sv.Make_UprVozvr(Koeff_Upr, sv.svodSumPril1.Ud_V037 + sv.svodSumPril1.Ud_V036);
            N5 = 0;
            N6 = System.Math.Max(0, N3 - N4 - N5);
            N61 = System.Math.Min(5000000, N6);
            N62 = N6 - N61;
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V036 + sv.svodSumPril1.Ud_V037;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = 0;
            N14 = 0;
            N15 = System.Math.Max(0, N7 + Vozvr_Upr - N8 - N12);
            N16 = System.Math.Max(0, N8 + N12 - N7 - Vozvr_Upr);
            N17 = Vozvr_Upr;
            // The refund is capped at N8 alone, not at N8 less Vozvr_Upr as in groups 01 and 02.
            if (N16 > N8)
                N16 = N8;
            decimal Sum = N15;
            decimal Sum_Back = N16;
            bool flag = false;
            decimal BaseForNatura;
            if (Sum > 0)
            {
                // V036's share of the base is N6 less the V037 income. E.g. N6 = 3,000,000 and
                // V037 = 1,000,000 give 2,000,000, taxed 260,000 before subtracting Ud_V036.
                BaseForNatura = System.Math.Max(0, N6 - sv.svodSumPril1.Sum_V037);
                BaseForNatura = System.Math.Max(0, decimal.Round((decimal)0.13 * System.Math.Min(5000000, BaseForNatura) + (decimal)0.15 * System.Math.Max(0, BaseForNatura - 5000000) - sv.svodSumPril1.Ud_V036, System.MidpointRounding.AwayFromZero));
                if (BaseForNatura > 0)
                {
                    N61 = System.Math.Min(5000000, System.Math.Max(0, N6 - sv.svodSumPril1.Sum_V037));
                    N62 = System.Math.Max(0, N6 - sv.svodSumPril1.Sum_V037 - 5000000);
                    N81 = sv.svodSumPril1.Ud_V036;
                    N82 = sv.svodSumPril1.Ud_V036;
                    if (N61 > 0)
                    {
                        Uplata_KBK_220 = System.Math.Min(Sum, System.Math.Min(BaseForNatura, System.Math.Max(0, decimal.Round((decimal)0.13 * N61 - N81, System.MidpointRounding.AwayFromZero))));
                        Sum = Sum - Uplata_KBK_220;
                        BaseForNatura = BaseForNatura - Uplata_KBK_220;
                        if (Sum == 0) return;
                    }

                    // flag uses positive-N70 rows of kind "036" only.
                    flag = sv.svodSumPril1.Arr.Where(x => x.S10 == "036" && x.N70 > 0)
                    .GroupBy(x => new { x.S40, x.S30, x.S50, x.S60 })
                    .Count(g => g.Count() == 1) < 2;
                    // Parsed as BaseForNatura > 0 && N62 > 0 && ((Uplata_KBK_220 > 3) | flag).
                    if (BaseForNatura > 0 && N62 > 0 && Uplata_KBK_220 > 3 | flag)
                    {
                        Uplata_KBK_222 = System.Math.Min(Sum, System.Math.Min(BaseForNatura, System.Math.Max(0, decimal.Round((decimal)0.15 * N62 - N82, System.MidpointRounding.AwayFromZero))));
                        Sum = Sum - Uplata_KBK_222;
                        if (Sum == 0) return;
                    }
                    // V036 tax not taken by 220 or 222 goes to code 212, capped by Sum.
                    Uplata_KBK_212 = Uplata_KBK_212 + System.Math.Min(Sum, BaseForNatura);
                    Sum = Sum - System.Math.Min(Sum, BaseForNatura);
                    if (Sum == 0) return;
                }
                // V037's share is N6 less the V036 income, split at the same 5,000,000 step.
                N61 = System.Math.Min(5000000, System.Math.Max(0, N6 - sv.svodSumPril1.Sum_V036));
                N62 = System.Math.Max(0, N6 - sv.svodSumPril1.Sum_V036 - 5000000);
                N81 = sv.svodSumPril1.Ud_V037;
                N82 = sv.svodSumPril1.Ud_V037;
                if (N61 > 0)
                {
                    Uplata_KBK_221 = System.Math.Min(Sum, System.Math.Max(0, decimal.Round((decimal)0.13 * N61 - N81, System.MidpointRounding.AwayFromZero)));
                    Sum = Sum - Uplata_KBK_221;
                    if (Sum == 0) return;
                }
                // flag uses rows of kind "037".
                flag = sv.svodSumPril1.Arr.Where(x => x.S10 == "037" && x.N70 > 0)
                .GroupBy(x => new { x.S40, x.S30, x.S50, x.S60 })
                .Count(g => g.Count() == 1) < 2;
                if (N62 > 0 && Uplata_KBK_221 > 3 | flag)
                {
                    Uplata_KBK_223 = System.Math.Min(Sum, System.Math.Max(0, decimal.Round((decimal)0.15 * N62 - N82, System.MidpointRounding.AwayFromZero)));
                    Sum = Sum - Uplata_KBK_223;
                    if (Sum == 0) return;
                }
                Uplata_KBK_212 = Uplata_KBK_212 + Sum;
            }
            else
            {
                // Refund path, per kind: the excess of the kind's withholding over the tax on its
                // share. Code 220 first takes bracket-1 withholding above 650,000, then 222 up to
                // N82, then 220 takes the rest of the excess.
                if (Sum_Back > 0)
                {
                    BaseForNatura = System.Math.Max(0, N6 - sv.svodSumPril1.Sum_V037);
                    BaseForNatura = System.Math.Max(0, decimal.Round(sv.svodSumPril1.Ud_V036 - (decimal)0.13 * System.Math.Min(5000000, BaseForNatura) - (decimal)0.15 * System.Math.Max(0, BaseForNatura - 5000000), System.MidpointRounding.AwayFromZero));
                    if (BaseForNatura > 0)
                    {
                        N81 = sv.svodSumPril1.Ud_V036_81;
                        N82 = sv.svodSumPril1.Ud_V036_82;
                        if (N81 > 650000)
                        {
                            // E.g. N81 = 700,000 and an excess of 80,000 give 50,000 to code 220
                            // (up to Sum), which leaves 30,000 of excess for 222.
                            Vozv_KBK_220 = System.Math.Min(Sum_Back, System.Math.Min(N81 - 650000, BaseForNatura));
                            Sum_Back = Sum_Back - Vozv_KBK_220;
                            BaseForNatura = BaseForNatura - Vozv_KBK_220;
                            if (Sum_Back == 0) return;
                        }
                        if (N82 > 0 && BaseForNatura > 0)
                        {
                            Vozv_KBK_222 = System.Math.Min(Sum_Back, System.Math.Min(BaseForNatura, N82));
                            Sum_Back = Sum_Back - Vozv_KBK_222;
                            BaseForNatura = BaseForNatura - Vozv_KBK_222;
                            if (Sum_Back == 0) return;
                        }
                        if (BaseForNatura > 0)
                        {
                            Vozv_KBK_220 = Vozv_KBK_220 + System.Math.Min(Sum_Back, BaseForNatura);
                            Sum_Back = Sum_Back - System.Math.Min(Sum_Back, BaseForNatura);
                            if (Sum_Back == 0) return;
                        }
                    }
                    // Same pattern for V037 with codes 221 and 223; the refund not covered by
                    // either kind's excess gets no code.
                    BaseForNatura = System.Math.Max(0, N6 - sv.svodSumPril1.Sum_V036);
                    BaseForNatura = System.Math.Max(0, decimal.Round(sv.svodSumPril1.Ud_V037 - (decimal)0.13 * System.Math.Min(5000000, BaseForNatura) - (decimal)0.15 * System.Math.Max(0, BaseForNatura - 5000000), System.MidpointRounding.AwayFromZero));
                    if (BaseForNatura > 0)
                    {
                        N81 = sv.svodSumPril1.Ud_V037_81;
                        N82 = sv.svodSumPril1.Ud_V037_82;
                        if (N81 > 650000)
                        {
                            Vozv_KBK_221 = System.Math.Min(Sum_Back, System.Math.Min(N81 - 650000, BaseForNatura));
                            Sum_Back = Sum_Back - Vozv_KBK_221;
                            BaseForNatura = BaseForNatura - Vozv_KBK_221;
                            if (Sum_Back == 0) return;
                        }
                        if (N82 > 0 && BaseForNatura > 0)
                        {
                            Vozv_KBK_223 = System.Math.Min(Sum_Back, System.Math.Min(BaseForNatura, N82));
                            Sum_Back = Sum_Back - Vozv_KBK_223;
                            BaseForNatura = BaseForNatura - Vozv_KBK_223;
                            if (Sum_Back == 0) return;
                        }
                        if (BaseForNatura > 0)
                        {
                            Vozv_KBK_221 = Vozv_KBK_221 + System.Math.Min(Sum_Back, BaseForNatura);
                            Sum_Back = Sum_Back - System.Math.Min(Sum_Back, BaseForNatura);
                            if (Sum_Back == 0) return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Group 04 taxes most of the base at 35% and the V040 income at 9%, each part rounded on
        /// its own.
        /// </summary>
        public void FormSvodSumR2_Group04(SvodSum sv)
        {
            Reset();

            GroupDoh = "04";

            decimal N7_base1 = sv.svodSumPril1.Sum_V19 + sv.svodSumPril2.Sum_V19 + sv.svodSumPril1.Sum_V038 + sv.svodSumPril1.Sum_V039;
            decimal N7_base2 = sv.svodSumPril1.Sum_V040;
            N1 = N7_base1 + N7_base2;
            N2 = sv.svodSumPril4.N110_to_19 + sv.svodSumPril4.S60;
            N3 = System.Math.Max(0, N1 - N2);
            N4 = 0;
            N5 = 0;
            N6 = N3;
            // N2 reduces only the 35% part, because V040 is taken out of N6 whole. E.g. N6 =
            // 1,000,000 with V040 = 200,000 gives 280,000 + 18,000 = 298,000.
            N7 = decimal.Round((N6 - N7_base2) * (decimal)0.35, System.MidpointRounding.AwayFromZero) + decimal.Round(N7_base2 * (decimal)0.09, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V19 + sv.svodSumPril1.Ud_V038 + sv.svodSumPril1.Ud_V039 + sv.svodSumPril1.Ud_V040;
            // N9 is shown on the row but does not enter N15 or N16.
            N9 = sv.svodSumPril1.Ud_MV;
            N10 = 0;
            N12 = 0;
            N13 = sv.svodSumPril2.Zach_V19;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N8 - N13);
            N16 = System.Math.Max(0, N8 + N13 - N7);
            // Credits N13 can raise the refund only up to the withholding N8.
            if (N16 > N8)
                N16 = N8;
            Uplata_KBK_203 = N15;
            Vozv_KBK_201 = N16;
        }

        /// <summary>
        /// Group 05 takes the tax from the ready Isch_V25 figures of both sources, like group 11
        /// but with Pril2 credits.
        /// </summary>
        public void FormSvodSumR2_Group05(SvodSum sv)
        {
            Reset();

            GroupDoh = "05";

            N1 = sv.svodSumPril1.Sum_V25 + sv.svodSumPril2.Sum_V25;
            N2 = sv.svodSumPril4.N110_to_025;
            // N3 is not floored, so N2 above N1 gives a negative N3 and N6, which do not affect
            // N7.
            N3 = N1 - N2;
            N4 = 0;
            N5 = 0;
            N6 = N3;
            N7 = sv.svodSumPril1.Isch_V25 + sv.svodSumPril2.Isch_V25;
            N8 = sv.svodSumPril1.Ud_V25;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = sv.svodSumPril2.Zach_V25;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N8 - N13);
            N16 = System.Math.Max(0, N8 + N13 - N7);
            if (N16 > N8)
                N16 = N8;
            Uplata_KBK_203 = N15;
            Vozv_KBK_201 = N16;
        }

        /// <summary>
        /// First half of kind 01. It builds N6 and takes its 13% part N61 from the shared
        /// sv.Base_13_ost, leaving the rest in N62. FormSvodSumR2_Second_1 must follow without a
        /// Reset.
        /// </summary>
        public void FormSvodSumR2_First_1(SvodSum sv)
        {
            Reset();

            VidDoh = "01";

            N1 = sv.svodSumPril1.Sum_V1 + sv.svodSumPril2.Sum_V1;
            N2 = sv.svodSumPril2.Osv_V1;
            N3 = System.Math.Max(0, N1 - N2);
            N4 = 0;
            N5 = 0;
            N6 = System.Math.Max(0, N3 - N4 - N5);
            // N61 takes as much of the shared band as is left, and the band shrinks by it, so
            // earlier kinds are served first.
            N61 = System.Math.Min(sv.Base_13_ost, N6);
            sv.Base_13_ost = System.Math.Max(0, sv.Base_13_ost - N61);
            // The first kind to find the band used up marks itself in BreakVid. E.g. band 500,000,
            // N6 = 800,000 and Pril1 V1 = 300,000 give N61 = 500,000, BreakVid "01",
            // SumFor13InPril2 = 200,000 and N62 = 300,000. A kind that starts with the band
            // already at zero also takes the mark if none has yet.
            if (sv.BreakVid == "00" && sv.Base_13_ost == 0)
            {
                sv.BreakVid = VidDoh;
                sv.SumFor13InPril2 = System.Math.Max(0, N61 - sv.svodSumPril1.Sum_V1);
            }
            N62 = N6 - N61;
            N63 = 0;
        }

        /// <summary>
        /// Second half of kind 01, using N61 and N62 from First_1: tax, withholding, N0_to_1,
        /// credits, and the Y22 extra.
        /// </summary>
        public void FormSvodSumR2_Second_1(SvodSum sv)
        {
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V1;
            N81 = sv.svodSumPril1.Ud_V1_81;
            N9 = 0;
            N10 = 0;
            N12 = sv.svodSumPril4.N0_to_1;
            N13 = sv.svodSumPril2.Zach_V1;
            N14 = 0;

            // Y22 takes the withholding beyond N81 and the 13% on N61, caps it at 13% of N62, and
            // scales it by 2/13. E.g. N8 = 330,000, N81 = 0, N61 = 2,400,000, N62 = 100,000 give
            // min(18,000, 13,000) × 2/13 = 2,000.
            Y22 = decimal.Round(System.Math.Max(0, System.Math.Min(N8 - N81 - N61 * (decimal)0.13, N62 * (decimal)0.13) * 2.0M / 13.0M), System.MidpointRounding.AwayFromZero);
            // N15 is never below Y22. In the example N7 - N8 = 327,000 - 330,000 = -3,000, so N15
            // = 2,000.
            N15 = System.Math.Max(0, System.Math.Max(N7 - N8 - N12 - N13, Y22));
            // Y22 also raises the refund: in the example 330,000 - 327,000 + 2,000 = 5,000, under
            // the cap of N8 + Y22. Both N15 and N16 can therefore be positive.
            N16 = System.Math.Max(0, N8 + N12 + N13 - N7 + Y22);
            if (N16 > N8 + Y22)
                N16 = N8 + Y22;
        }

        /// <summary>
        /// Kind 02 has no first-step figures: it only resets, so N61 and N62 are zero when
        /// FormSvodSumR2_Second_2 runs unless they are set between the calls.
        /// </summary>
        public void FormSvodSumR2_First_2(SvodSum sv)
        {
            Reset();
        }

        /// <summary>
        /// Same as FormSvodSumR2_Second_1 for kind 02, without N12.
        /// </summary>
        public void FormSvodSumR2_Second_2(SvodSum sv)
        {
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V2;
            N81 = sv.svodSumPril1.Ud_V2_81;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = sv.svodSumPril2.Zach_V2;
            N14 = 0;
            Y22 = decimal.Round(System.Math.Max(0, System.Math.Min(N8 - N81 - N61 * (decimal)0.13, N62 * (decimal)0.13) * 2.0M / 13.0M), System.MidpointRounding.AwayFromZero);
            N15 = System.Math.Max(0, System.Math.Max(N7 - N8 - N13, Y22));
            N16 = System.Math.Max(0, N8 + N13 - N7 + Y22);
            if (N16 > N8 + Y22)
                N16 = N8 + Y22;
        }

        /// <summary>
        /// Kind 03 takes the two Pril8 amounts as N4 and N5 before sharing the 13% band like kind
        /// 01.
        /// </summary>
        public void FormSvodSumR2_First_3(SvodSum sv)
        {
            Reset();

            VidDoh = "03";

            N1 = sv.svodSumPril1.Sum_V3 + sv.svodSumPril2.Sum_V3;
            N2 = 0;
            N3 = System.Math.Max(0, N1 - N2);
            N4 = sv.svodSumPril8.N_to_40;
            N5 = sv.svodSumPril8.N_to_50;
            N6 = System.Math.Max(0, N3 - N4 - N5);
            N61 = System.Math.Min(sv.Base_13_ost, N6);
            sv.Base_13_ost = System.Math.Max(0, sv.Base_13_ost - N61);
            if (sv.BreakVid == "00" && sv.Base_13_ost == 0)
            {
                sv.BreakVid = VidDoh;
                sv.SumFor13InPril2 = System.Math.Max(0, N61 - sv.svodSumPril1.Sum_V3);
            }
            N62 = N6 - N61;
            N62 = N6 - N61;
            N63 = 0;
        }

        /// <summary>
        /// Same shape as kind 01's second half, with no N12.
        /// </summary>
        public void FormSvodSumR2_Second_3(SvodSum sv)
        {
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V3;
            N81 = sv.svodSumPril1.Ud_V3_81;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = sv.svodSumPril2.Zach_V3;
            N14 = 0;
            Y22 = decimal.Round(System.Math.Max(0, System.Math.Min(N8 - N81 - N61 * (decimal)0.13, N62 * (decimal)0.13) * 2.0M / 13.0M));
            N15 = System.Math.Max(0, System.Math.Max(N7 - N8 - N13, Y22));
            N16 = System.Math.Max(0, N8 + N13 - N7 + Y22);
            if (N16 > N8 + Y22)
                N16 = N8 + Y22;

        }

        /// <summary>
        /// Kind 05 is Pril2-only, so when it uses up the band the whole N61 is stored as
        /// SumFor13InPril2.
        /// </summary>
        public void FormSvodSumR2_First_5(SvodSum sv)
        {
            Reset();

            VidDoh = "05";

            N1 = sv.svodSumPril2.Sum_V5;
            N2 = 0;
            N3 = System.Math.Max(0, N1 - N2);
            N4 = 0;
            N5 = 0;
            N6 = System.Math.Max(0, N3 - N4 - N5);
            N61 = System.Math.Min(sv.Base_13_ost, N6);
            sv.Base_13_ost = System.Math.Max(0, sv.Base_13_ost - N61);
            if (sv.BreakVid == "00" && sv.Base_13_ost == 0)
            {
                sv.BreakVid = VidDoh;
                sv.SumFor13InPril2 = N61;
            }
            N62 = N6 - N61;
            N63 = 0;
        }

        /// <summary>
        /// No withholding applies to kind 05; only its Pril2 credits reduce the tax, and no refund
        /// is possible.
        /// </summary>
        public void FormSvodSumR2_Second_5(SvodSum sv)
        {
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
            N8 = 0;
            N81 = 0;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = sv.svodSumPril2.Zach_V5;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N13);
            N16 = 0;
        }

        /// <summary>
        /// Kind 06 is Pril2-only, like kind 05.
        /// </summary>
        public void FormSvodSumR2_First_6(SvodSum sv)
        {
            Reset();

            VidDoh = "06";

            N1 = sv.svodSumPril2.Sum_V6;
            N2 = 0;
            N3 = System.Math.Max(0, N1 - N2);
            N4 = 0;
            N5 = 0;
            N6 = System.Math.Max(0, N3 - N4 - N5);
            N61 = System.Math.Min(sv.Base_13_ost, N6);
            sv.Base_13_ost = System.Math.Max(0, sv.Base_13_ost - N61);
            if (sv.BreakVid == "00" && sv.Base_13_ost == 0)
            {
                sv.BreakVid = VidDoh;
                sv.SumFor13InPril2 = N61;
            }
            N62 = N6 - N61;
            N63 = 0;
        }


        /// <summary>
        /// Kind 06 has no reductions, so N15 is simply N7.
        /// </summary>
        public void FormSvodSumR2_Second_6(SvodSum sv)
        {
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
            N8 = 0;
            N81 = 0;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = 0;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N13);
            N16 = 0;
        }


        /// <summary>
        /// Kind 07 uses the Pril3 business income less expenses, SumST_IP and a declared deduction,
        /// then applies a scale chosen by type. Unlike other First_ methods it also computes N7,
        /// which FormSvodSumR2_Second_7 reads.
        /// </summary>
        public void FormSvodSumR2_First_7(SvodSum sv, InputClasses.TypeDeclEnum type)
        {
            Reset();

            VidDoh = "07";

            N1 = sv.svodSumPril3.SumDohItogo;
            N2 = 0;
            N3 = System.Math.Max(0, N1 - N2);
            Vych_This_Vid = sv.svodSumPril3.SumRashItogo + sv.svodSumPril5.SumST_IP;
            N4 = Vych_This_Vid + sv.Make_DeclV(N3 - Vych_This_Vid);
            N5 = 0;
            N6 = System.Math.Max(0, N3 - N4 - N5);

            switch (type)
            {
                // Any other type returns with N61–N65 and N7 at zero and leaves the shared band
                // untouched.
                default:
                    return;
                // Simple shares the 13% band like the other kinds; when kind 07 uses it up,
                // nothing is recorded for Pril2.
                case InputClasses.TypeDeclEnum.Simple:
                    N61 = System.Math.Min(sv.Base_13_ost, N6);
                    sv.Base_13_ost = System.Math.Max(0, sv.Base_13_ost - N61);
                    if (sv.BreakVid == "00" && sv.Base_13_ost == 0)
                    {
                        sv.BreakVid = VidDoh;
                        sv.SumFor13InPril2 = 0;
                    }
                    N62 = N6 - N61;
                    N63 = 0;
                    N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
                    break;
                // NeRez puts the whole base in N63 at 30%.
                case InputClasses.TypeDeclEnum.NeRez:
                    N61 = 0;
                    N62 = 0;
                    N63 = N6;
                    N7 = decimal.Round((decimal)0.3 * N63, System.MidpointRounding.AwayFromZero);
                    break;
                // NextYear uses the five-step scale. After N7 is computed, N63 is widened to hold
                // steps 3 to 5, e.g. N6 = 60,000,000 leaves N63 = 55,000,000 and N64, N65 as
                // split.
                case InputClasses.TypeDeclEnum.NextYear:
                    N61 = System.Math.Min(2400000, N6);
                    N62 = System.Math.Min(2600000, N6 - N61);
                    N63 = System.Math.Min(15000000, N6 - N62 - N61);
                    N64 = System.Math.Min(30000000, N6 - N63 - N62 - N61);
                    N65 = System.Math.Max(0, N6 - N64 - N63 - N62 - N61);
                    N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62 + (decimal)0.18 * N63 + (decimal)0.2 * N64 + (decimal)0.22 * N65, System.MidpointRounding.AwayFromZero);
                    N63 = N63 + N64 + N65;
                    break;
            }
        }


        /// <summary>
        /// The tax is reduced by the trade tax and patent payments of the Business, floored at
        /// zero; no refund is shown.
        /// </summary>
        public void FormSvodSumR2_Second_7(Business b)
        {
            N8 = 0;
            N81 = 0;
            N9 = 0;
            N10 = b.TradeTaxSum;
            N12 = 0;
            N13 = 0;
            N14 = b.PatentPaymentSum;
            N15 = System.Math.Max(0, N7 - N8 - N9 - N10 - N12 - N13 - N14);
            N16 = 0;
        }

        /// <summary>
        /// Kind 08 applies the agent, Upr and declared deductions in turn, each offered what is
        /// left of N3_clear.
        /// </summary>
        public void FormSvodSumR2_First_8(SvodSum sv)
        {
            Reset();

            VidDoh = "08";

            N1 = sv.svodSumPril1.Sum_V8 + sv.svodSumPril2.Sum_V8;
            N2 = 0;
            N3 = System.Math.Max(0, N1 - N2);
            // With no Pril1 V8 income, the base for deductions is limited to the Pril2 To_7_V8
            // amount; N6 below still starts from the full N3.
            if (sv.svodSumPril1.Sum_V8 == 0)
                N3_clear = System.Math.Min(N3, sv.svodSumPril2.To_7_V8);
            else
                N3_clear = N3;
            Vych_This_Vid = 0;
            N4 = Vych_This_Vid + sv.Make_AgentV(N3_clear - Vych_This_Vid);
            // The second argument turns the withholding back into income: (Ud_V8 - Ud_V8_81) ×
            // 100/13 plus Ud_V8_81 × 100/15. E.g. Ud_V8 = 28,000 and Ud_V8_81 = 15,000 give
            // 100,000 + 100,000 = 200,000.
            Taken_Upr_V = sv.Make_UprV(N3_clear - N4, System.Math.Round(((sv.svodSumPril1.Ud_V8 - sv.svodSumPril1.Ud_V8_81) * 100) / 13, System.MidpointRounding.AwayFromZero) + System.Math.Round((sv.svodSumPril1.Ud_V8_81 * 100) / 15, System.MidpointRounding.AwayFromZero));
            // The Upr refund is worked out from 15% of the clear base left after the agent
            // deduction, together with the V8 withholding, before Taken_Upr_V is added to N4.
            Vozvr_Upr = sv.Make_UprVozvr(System.Math.Round((N3_clear - N4) * (decimal).15, System.MidpointRounding.AwayFromZero), sv.svodSumPril1.Ud_V8);
            N4 = N4 + Taken_Upr_V;
            N4 = N4 + sv.Make_DeclV(N3_clear - N4);
            N5 = 0;
            N6 = System.Math.Max(0, N3 - N4 - N5);
            N61 = System.Math.Min(sv.Base_13_ost, N6);
            sv.Base_13_ost = System.Math.Max(0, sv.Base_13_ost - N61);
            if (sv.BreakVid == "00" && sv.Base_13_ost == 0)
            {
                sv.BreakVid = VidDoh;
                sv.SumFor13InPril2 = System.Math.Max(0, N61 - sv.svodSumPril1.Sum_V8);
            }
            N62 = N6 - N61;
            N63 = 0;
        }

        /// <summary>
        /// Kind 08's second half adds Vozvr_Upr to the payable amount and subtracts it from the
        /// refund and its cap. N17 reports it.
        /// </summary>
        public void FormSvodSumR2_Second_8(SvodSum sv)
        {
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V8;
            N81 = sv.svodSumPril1.Ud_V8_81;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = sv.svodSumPril2.Zach_V8;
            N14 = 0;
            Y22 = decimal.Round(System.Math.Max(0, System.Math.Min(N8 - N81 - N61 * (decimal)0.13, N62 * (decimal)0.13) * 2.0M / 13.0M), System.MidpointRounding.AwayFromZero);
            N15 = System.Math.Max(0, System.Math.Max(N7 + Vozvr_Upr - N8 - N13, Y22));
            N16 = System.Math.Max(0, N8 + N13 - N7 - Vozvr_Upr + Y22);
            if (N16 > N8 - Vozvr_Upr + Y22)
                N16 = N8 - Vozvr_Upr + Y22;
            N17 = Vozvr_Upr;
        }

        /// <summary>
        /// Kind 09 takes its Pril8 amount as N5 before sharing the band.
        /// </summary>
        public void FormSvodSumR2_First_9(SvodSum sv)
        {
            Reset();

            VidDoh = "09";

            N1 = sv.svodSumPril1.Sum_V9 + sv.svodSumPril2.Sum_V9;
            N2 = 0;
            N3 = System.Math.Max(0, N1 - N2);
            N4 = 0;
            N5 = sv.svodSumPril8.N_to_CFA;
            N6 = System.Math.Max(0, N3 - N4 - N5); ;
            N61 = System.Math.Min(sv.Base_13_ost, N6);
            sv.Base_13_ost = System.Math.Max(0, sv.Base_13_ost - N61);
            if (sv.BreakVid == "00" && sv.Base_13_ost == 0)
            {
                sv.BreakVid = VidDoh;
                sv.SumFor13InPril2 = System.Math.Max(0, N61 - sv.svodSumPril1.Sum_V9);
            }
            N62 = N6 - N61;
            N63 = 0;
        }

        /// <summary>
        /// Kind 09 subtracts the Pril4 N0_to_030 amount as N12.
        /// </summary>
        public void FormSvodSumR2_Second_9(SvodSum sv)
        {
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V9;
            N81 = sv.svodSumPril1.Ud_V9_81;
            N9 = 0;
            N10 = 0;
            N12 = sv.svodSumPril4.N0_to_030;
            N13 = sv.svodSumPril2.Zach_V9;
            N14 = 0;

            Y22 = decimal.Round(System.Math.Max(0, System.Math.Min(N8 - N81 - N61 * (decimal)0.13, N62 * (decimal)0.13) * 2.0M / 13.0M), System.MidpointRounding.AwayFromZero);
            N15 = System.Math.Max(0, System.Math.Max(N7 - N8 - N12 - N13, Y22));
            N16 = System.Math.Max(0, N8 + N12 + N13 - N7 + Y22);
            if (N16 > N8 + Y22)
                N16 = N8 + Y22;
        }

        /// <summary>
        /// Kind 10 works like kind 08, plus Pril5 S220 income, exemptions and the GPH and Pril6
        /// deductions counted before the agent deduction.
        /// </summary>
        public void FormSvodSumR2_First_10(SvodSum sv)
        {
            Reset();

            VidDoh = "10";

            N1 = sv.svodSumPril1.Sum_V10 + sv.svodSumPril2.Sum_V10 + sv.svodSumPril5.S220;
            N2 = sv.svodSumPril4.ToR2_10 + sv.svodSumPril2.Osv_V10;
            N3 = System.Math.Max(0, N1 - N2);
            if (sv.svodSumPril1.Sum_V10 == 0)
                N3_clear = System.Math.Min(N3, sv.svodSumPril2.To_7_V10);
            else
                N3_clear = N3;
            // Own deductions come from both GPH sets and Pril6 and go before the agent, Upr and
            // declared deductions.
            Vych_This_Vid = sv.svodSumGPH.N150 + sv.svodSumGPH_In.N150 + sv.svodSumPril6.N160_to_10;
            N4 = Vych_This_Vid + sv.Make_AgentV(N3_clear - Vych_This_Vid);
            Taken_Upr_V = sv.Make_UprV(N3_clear - N4, System.Math.Round(((sv.svodSumPril1.Ud_V10 - sv.svodSumPril1.Ud_V10_81) * 100) / 13, System.MidpointRounding.AwayFromZero) + System.Math.Round((sv.svodSumPril1.Ud_V10_81 * 100) / 15, System.MidpointRounding.AwayFromZero));
            Vozvr_Upr = sv.Make_UprVozvr(System.Math.Round((N3_clear - N4) * (decimal).15, System.MidpointRounding.AwayFromZero), sv.svodSumPril1.Ud_V10);
            N4 = N4 + Taken_Upr_V;
            N4 = N4 + sv.Make_DeclV(N3_clear - N4);
            N5 = 0;
            N6 = System.Math.Max(0, N3 - N4 - N5); ;
            N61 = System.Math.Min(sv.Base_13_ost, N6);
            sv.Base_13_ost = System.Math.Max(0, sv.Base_13_ost - N61);
            if (sv.BreakVid == "00" && sv.Base_13_ost == 0)
            {
                sv.BreakVid = VidDoh;
                sv.SumFor13InPril2 = System.Math.Max(0, N61 - sv.svodSumPril1.Sum_V10);
            }
            N62 = N6 - N61;
            N63 = 0;
        }

        /// <summary>
        /// Kind 10's second half also subtracts the caller's A25 from the payable amount only.
        /// </summary>
        public void FormSvodSumR2_Second_10(SvodSum sv, decimal A25)
        {
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V10;
            N81 = sv.svodSumPril1.Ud_V10_81;
            N9 = 0;
            N10 = 0;
            N12 = A25;
            N13 = sv.svodSumPril2.Zach_V10;
            N14 = 0;
            Y22 = decimal.Round(System.Math.Max(0, System.Math.Min(N8 - N81 - N61 * (decimal)0.13, N62 * (decimal)0.13) * 2.0M / 13.0M), System.MidpointRounding.AwayFromZero);
            N15 = System.Math.Max(0, System.Math.Max(N7 + Vozvr_Upr - N8 - N12 - N13, Y22));
            N16 = System.Math.Max(0, N8 + N13 - N7 - Vozvr_Upr + Y22);
            if (N16 > N8 - Vozvr_Upr + Y22)
                N16 = N8 - Vozvr_Upr + Y22;
            N17 = Vozvr_Upr;
        }


        /// <summary>
        /// Kind 11 offers Make_DeclV only the Pril2 To_7_V11 amount, and N6 is not floored.
        /// </summary>
        public void FormSvodSumR2_First_11(SvodSum sv)
        {
            Reset();

            VidDoh = "11";

            N1 = sv.svodSumPril2.Sum_V11;
            N2 = 0;
            N3 = System.Math.Max(0, N1 - N2);

            N3_clear = sv.svodSumPril2.To_7_V11;
            N4 = sv.Make_DeclV(N3_clear);
            N5 = 0;
            N6 = N3 - N4 - N5;
            N61 = System.Math.Min(sv.Base_13_ost, N6);
            sv.Base_13_ost = System.Math.Max(0, sv.Base_13_ost - N61);
            if (sv.BreakVid == "00" && sv.Base_13_ost == 0)
            {
                sv.BreakVid = VidDoh;
                sv.SumFor13InPril2 = N61;
            }
            N62 = N6 - N61;
            N63 = 0;
        }
        /// <summary>
        /// Pril2-only kind: only credits reduce the tax, and no refund is given.
        /// </summary>
        public void FormSvodSumR2_Second_11(SvodSum sv)
        {
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
            N8 = 0;
            N81 = 0;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = sv.svodSumPril2.Zach_V11;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N8 - N13);
            N16 = 0;
        }

        /// <summary>
        /// Kind 12 follows the same pattern as kind 11 with its own Pril2 fields.
        /// </summary>
        public void FormSvodSumR2_First_12(SvodSum sv)
        {
            Reset();

            VidDoh = "12";

            N1 = sv.svodSumPril2.Sum_V12;
            N2 = 0;
            N3 = System.Math.Max(0, N1 - N2);

            N3_clear = sv.svodSumPril2.To_7_V12;
            N4 = sv.Make_DeclV(N3_clear);
            N5 = 0;
            N6 = N3 - N4 - N5;
            N61 = System.Math.Min(sv.Base_13_ost, N6);
            sv.Base_13_ost = System.Math.Max(0, sv.Base_13_ost - N61);
            if (sv.BreakVid == "00" && sv.Base_13_ost == 0)
            {
                sv.BreakVid = VidDoh;
                sv.SumFor13InPril2 = N61;
            }
            N62 = N6 - N61;
            N63 = 0;
        }

        /// <summary>
        /// Same as kind 11's second half, with the Zach_V12 credits.
        /// </summary>
        public void FormSvodSumR2_Second_12(SvodSum sv)
        {
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
            N8 = 0;
            N81 = 0;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = sv.svodSumPril2.Zach_V12;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N8 - N13);
            N16 = 0;
        }

        /// <summary>
        /// Kind 13 follows the same pattern as kind 11.
        /// </summary>
        public void FormSvodSumR2_First_13(SvodSum sv)
        {
            Reset();

            VidDoh = "13";

            N1 = sv.svodSumPril2.Sum_V13;
            N2 = 0;
            N3 = System.Math.Max(0, N1 - N2);
            N3_clear = sv.svodSumPril2.To_7_V13;
            N4 = sv.Make_DeclV(N3_clear);
            N5 = 0;
            N6 = N3 - N4 - N5;
            N61 = System.Math.Min(sv.Base_13_ost, N6);
            sv.Base_13_ost = System.Math.Max(0, sv.Base_13_ost - N61);
            if (sv.BreakVid == "00" && sv.Base_13_ost == 0)
            {
                sv.BreakVid = VidDoh;
                sv.SumFor13InPril2 = N61;
            }
            N62 = N6 - N61;
            N63 = 0;
        }

        /// <summary>
        /// Same as kind 11's second half, with the Zach_V13 credits.
        /// </summary>
        public void FormSvodSumR2_Second_13(SvodSum sv)
        {
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
            N8 = 0;
            N81 = 0;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = sv.svodSumPril2.Zach_V13;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N8 - N13);
            N16 = 0;
        }

        /// <summary>
        /// Kind 14 offers Make_DeclV its whole net income; if it uses up the band, nothing is
        /// stored for Pril2.
        /// </summary>
        public void FormSvodSumR2_First_14(SvodSum sv)
        {
            Reset();

            VidDoh = "14";
            N1 = sv.svodSumPril1.Sum_V14;
            N2 = sv.svodSumPril4.N110_to_14;
            N3 = System.Math.Max(0, N1 - N2);
            N4 = sv.Make_DeclV(N3);
            N5 = 0;
            N6 = N3 - N4 - N5;
            N61 = System.Math.Min(sv.Base_13_ost, N6);
            sv.Base_13_ost = System.Math.Max(0, sv.Base_13_ost - N61);
            if (sv.BreakVid == "00" && sv.Base_13_ost == 0)
            {
                sv.BreakVid = VidDoh;
                sv.SumFor13InPril2 = 0;
            }
            N62 = N6 - N61;
            N63 = 0;
        }

        /// <summary>
        /// Kind 14 has no reductions, so N15 equals N7.
        /// </summary>
        public void FormSvodSumR2_Second_14(SvodSum sv)
        {
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
            N8 = 0;
            N81 = 0;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = 0;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N8);
            N16 = 0;
        }

        /// <summary>
        /// Kind 15 takes its part of the shared band but never sets BreakVid, even when it uses the
        /// band up.
        /// </summary>
        public void FormSvodSumR2_First_15(SvodSum sv)
        {
            Reset();

            VidDoh = "15";

            N1 = sv.svodSumPril1.Sum_V15;
            N2 = sv.svodSumPril4.N110_to_15;
            N3 = System.Math.Max(0, N1 - N2);
            N4 = 0;
            N5 = 0;
            N6 = N3 - N4 - N5;
            N61 = System.Math.Min(sv.Base_13_ost, N6);
            sv.Base_13_ost = System.Math.Max(0, sv.Base_13_ost - N61);
            N62 = N6 - N61;
            N63 = 0;
        }

        /// <summary>
        /// No reductions apply to kind 15, so N15 equals N7 and no refund is given.
        /// </summary>
        public void FormSvodSumR2_Second_15(SvodSum sv)
        {
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
            N8 = 0;
            N81 = 0;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = 0;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N8);
            N16 = 0;
        }

        /// <summary>
        /// Kind 16 also copies the whole base into N63, besides splitting it between N61 and N62;
        /// like kind 15 it never sets BreakVid.
        /// </summary>
        public void FormSvodSumR2_First_16(SvodSum sv)
        {
            Reset();

            VidDoh = "16";

            N1 = sv.svodSumPril1.Sum_V16;
            N2 = 0;
            N3 = System.Math.Max(0, N1 - N2);
            N4 = 0;
            N5 = 0;
            N6 = N3 - N4 - N5;
            N61 = System.Math.Min(sv.Base_13_ost, N6);
            sv.Base_13_ost = System.Math.Max(0, sv.Base_13_ost - N61);
            N62 = N6 - N61;
            N63 = N6;
        }

        /// <summary>
        /// Kind 16 subtracts A25 from the payable amount only; the Y22 rule is as in kind 01.
        /// </summary>
        public void FormSvodSumR2_Second_16(SvodSum sv, decimal A25)
        {
            N7 = decimal.Round((decimal)0.13 * N61 + (decimal)0.15 * N62, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V16;
            N81 = sv.svodSumPril1.Ud_V16_81;
            N9 = 0;
            N10 = 0;
            N12 = A25;
            N13 = 0;
            N14 = 0;
            Y22 = decimal.Round(System.Math.Max(0, System.Math.Min(N8 - N81 - N61 * (decimal)0.13, N62 * (decimal)0.13) * 2.0M / 13.0M), System.MidpointRounding.AwayFromZero);
            N15 = System.Math.Max(0, System.Math.Max(N7 - N8 - N12, Y22));
            N16 = System.Math.Max(0, N8 - N7 + Y22);
            if (N16 > N8 + Y22)
                N16 = N8 + Y22;
        }

        /// <summary>
        /// Kind 19 does not use the shared band: the whole base goes to N63.
        /// </summary>
        public void FormSvodSumR2_First_19(SvodSum sv)
        {
            Reset();

            VidDoh = "19";

            N1 = sv.svodSumPril1.Sum_V19 + sv.svodSumPril2.Sum_V19;
            N2 = sv.svodSumPril4.N110_to_19 + sv.svodSumPril4.S60;
            N3 = System.Math.Max(0, N1 - N2);
            N4 = 0;
            N5 = 0;
            N6 = N3;
            N61 = 0;
            N62 = 0;
            N63 = N6;
        }

        /// <summary>
        /// 35% on N63. N9 is shown but not subtracted, and the refund is capped at N8.
        /// </summary>
        public void FormSvodSumR2_Second_19(SvodSum sv)
        {
            N7 = decimal.Round(N63 * (decimal)0.35, System.MidpointRounding.AwayFromZero);

            N8 = sv.svodSumPril1.Ud_V19;
            N81 = 0;
            N9 = sv.svodSumPril1.Ud_MV;
            N10 = 0;
            N12 = 0;
            N13 = sv.svodSumPril2.Zach_V19;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N8 - N13);
            N16 = System.Math.Max(0, N8 + N13 - N7);
            if (N16 > N8)
                N16 = N8;
        }

        /// <summary>
        /// N2 is the positive part of S120 after N110_to_15 only, unlike group 06, which also
        /// subtracts N110_to_025.
        /// </summary>
        public void FormSvodSumR2_First_20(SvodSum sv)
        {
            Reset();

            VidDoh = "20";

            N1 = sv.svodSumPril1.Sum_V20;
            N2 = System.Math.Max(0, sv.svodSumPril4.S120 - sv.svodSumPril4.N110_to_15);
            N3 = System.Math.Max(0, N1 - N2);
            N4 = 0;
            N5 = sv.svodSumPril8.N_to_50;
            N6 = System.Math.Max(0, N3 - N5);
            N61 = 0;
            N62 = 0;
            N63 = N6;
        }

        /// <summary>
        /// Kind 20 uses 30% on N63, with withholding as the only reduction.
        /// </summary>
        public void FormSvodSumR2_Second_20(SvodSum sv)
        {
            N7 = decimal.Round(N63 * (decimal)0.30, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V20;
            N81 = 0;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = 0;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N8);
            N16 = System.Math.Max(0, N8 - N7);
        }

        /// <summary>
        /// Kind 21 puts its whole income into N63 with no deductions.
        /// </summary>
        public void FormSvodSumR2_First_21(SvodSum sv)
        {
            Reset();

            VidDoh = "21";

            N1 = sv.svodSumPril1.Sum_V21;
            N2 = 0;
            N3 = N1;
            N4 = 0;
            N5 = 0;
            N6 = N3;
            N61 = 0;
            N62 = 0;
            N63 = N6;
        }

        /// <summary>
        /// Kind 21 uses 15%; N13 is zero here, and no refund is given.
        /// </summary>
        public void FormSvodSumR2_Second_21(SvodSum sv)
        {
            N7 = decimal.Round(N63 * (decimal)0.15, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V21;
            N81 = 0;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = 0;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N8 - N13);
            N16 = 0;
        }

        /// <summary>
        /// Kind 22 puts both sources' income into N63.
        /// </summary>
        public void FormSvodSumR2_First_22(SvodSum sv)
        {
            Reset();

            VidDoh = "22";

            N1 = sv.svodSumPril1.Sum_V22 + sv.svodSumPril2.Sum_V22;
            N2 = 0;
            N3 = System.Math.Max(0, N1 - N2);
            N4 = 0;
            N5 = 0;
            N6 = N3 - N4 - N5;
            N61 = 0;
            N62 = 0;
            N63 = N6;
        }

        /// <summary>
        /// Kind 22 uses 5%, less withholding and Pril2 credits, with no refund.
        /// </summary>
        public void FormSvodSumR2_Second_22(SvodSum sv)
        {
            N7 = decimal.Round(N63 * (decimal)0.05, System.MidpointRounding.AwayFromZero);
            N8 = sv.svodSumPril1.Ud_V22;
            N81 = 0;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = sv.svodSumPril2.Zach_V22;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N8 - N13);
            N16 = 0;
        }

        /// <summary>
        /// Kind 25 fills N63 for display only; its second half takes the tax from the Isch_V25
        /// figures.
        /// </summary>
        public void FormSvodSumR2_First_25(SvodSum sv)
        {
            Reset();

            VidDoh = "25";

            N1 = sv.svodSumPril1.Sum_V25 + sv.svodSumPril2.Sum_V25;
            N2 = 0;
            N3 = System.Math.Max(0, N1 - N2);
            N4 = 0;
            N5 = 0;
            N6 = N3 - N4 - N5;
            N61 = 0;
            N62 = 0;
            N63 = N6;
        }

        /// <summary>
        /// When IsSimple is true no refund is shown; otherwise the refund is withholding above tax,
        /// capped at N8.
        /// </summary>
        public void FormSvodSumR2_Second_25(SvodSum sv, bool IsSimple)
        {
            N7 = sv.svodSumPril1.Isch_V25 + sv.svodSumPril2.Isch_V25;
            N8 = sv.svodSumPril1.Ud_V25;
            N81 = 0;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = sv.svodSumPril2.Zach_V25;
            N14 = 0;
            N15 = System.Math.Max(0, N7 - N8 - N13);
            if (IsSimple)
                N16 = 0;
            else
                N16 = System.Math.Max(0, N8 - N7);
            if (N16 > N8)
                N16 = N8;
        }

        // идентификатор группы дохода
        public string GroupDoh { get; set; }

        // вид дохода
        public string VidDoh { get; set; }

        // Доходы всего
        public decimal N1 { get; set; }

        public decimal N2 { get; set; }

        public decimal N3 { get; set; }

        /// <summary>
        /// N3_clear is the part of N3 offered to the agent, Upr and declared deductions in kinds
        /// 08, 10, 11, 12 and 13. N6 still starts from the full N3.
        /// </summary>
        public decimal N3_clear { get; set; }

        public decimal N4 { get; set; }

        public decimal N5 { get; set; }

        // база для расчета налога
        public decimal N6 { get; set; }

        /// <summary>
        /// N61–N65 hold the base split by rate step (13%, 15%, 18%, 20%, 22% where five steps are
        /// used). Second-step methods read them to compute N7.
        /// </summary>
        public decimal N61 { get; set; }

        public decimal N62 { get; set; }

        public decimal N63 { get; set; }

        public decimal N64 { get; set; }

        public decimal N65 { get; set; }

        // сумма налога  
        public decimal N7 { get; set; }

        // сумма уменьшения за считет удержанной суммы подоходного налога 
        public decimal N8 { get; set; }

        /// <summary>
        /// N81–N85 hold withholding per rate step and cap the per-bracket payment and refund codes.
        /// </summary>
        public decimal N81 { get; set; }

        public decimal N82 { get; set; }

        public decimal N83 { get; set; }

        public decimal N84 { get; set; }

        public decimal N85 { get; set; }

        /// <summary>
        /// N9 is set only in group 04 and kind 19 and is not used in N15 or N16.
        /// </summary>
        public decimal N9 { get; set; }

        public decimal N10 { get; set; }

        public decimal N12 { get; set; }

        public decimal N13 { get; set; }

        public decimal N14 { get; set; }

        // СУММА ПОДЛЕЖАЩАЯ доплате
        public decimal N15 { get; set; }

        // СУММА ПОДЛЕЖАЩАЯ возврату
        public decimal N16 { get; set; }

        /// <summary>
        /// N17 repeats Vozvr_Upr on the row wherever an Upr refund enters the calculation.
        /// </summary>
        public decimal N17 { get; set; }

        /// <summary>
        /// Vozvr_Upr comes from sv.Make_UprVozvr; it increases the payable amount and lowers the
        /// refund cap.
        /// </summary>
        public decimal Vozvr_Upr { get; set; }

        public decimal Taken_Upr_V { get; set; }

        /// <summary>
        /// Y22 is the extra minimum amount computed in kinds 01, 02, 03, 08, 09, 10 and 16.
        /// </summary>
        public decimal Y22 { get; set; }

        // сумма вычета по текущему виду дохода
        public decimal Vych_This_Vid { get; set; }

        /// <summary>
        /// The Vozv_KBK_ properties hold the parts of N16 assigned per code by the group refund
        /// paths.
        /// </summary>
        public decimal Vozv_KBK_201 { get; set; }

        public decimal Vozv_KBK_208 { get; set; }

        public decimal Vozv_KBK_213 { get; set; }

        public decimal Vozv_KBK_214 { get; set; }

        public decimal Vozv_KBK_215 { get; set; }

        public decimal Vozv_KBK_216 { get; set; }

        public decimal Vozv_KBK_217 { get; set; }

        public decimal Vozv_KBK_218 { get; set; }

        public decimal Vozv_KBK_220 { get; set; }

        public decimal Vozv_KBK_221 { get; set; }

        public decimal Vozv_KBK_222 { get; set; }

        public decimal Vozv_KBK_223 { get; set; }

        public decimal Vozv_KBK_224 { get; set; }

        /// <summary>
        /// The Uplata_KBK_ properties hold the parts of the payable amount assigned per code. Code
        /// 212 takes what the other codes leave.
        /// </summary>
        public decimal Uplata_KBK_203 { get; set; }

        public decimal Uplata_KBK_208 { get; set; }

        public decimal Uplata_KBK_212 { get; set; }

        public decimal Uplata_KBK_215 { get; set; }

        public decimal Uplata_KBK_216 { get; set; }

        public decimal Uplata_KBK_217 { get; set; }

        public decimal Uplata_KBK_205 { get; set; }

        public decimal Uplata_KBK_210 { get; set; }

        public decimal Uplata_KBK_2101 { get; set; }

        public decimal Uplata_KBK_2102 { get; set; }

        public decimal Uplata_KBK_2103 { get; set; }

        public decimal Uplata_KBK_209 { get; set; }

        public decimal Uplata_KBK_211 { get; set; }

        public decimal Uplata_KBK_2111 { get; set; }

        public decimal Uplata_KBK_2112 { get; set; }

        public decimal Uplata_KBK_2113 { get; set; }

        public decimal Uplata_KBK_218 { get; set; }

        public decimal Uplata_KBK_224 { get; set; }

        public decimal Uplata_KBK_206 { get; set; }

        public decimal Uplata_KBK_220 { get; set; }

        public decimal Uplata_KBK_221 { get; set; }

        public decimal Uplata_KBK_222 { get; set; }

        public decimal Uplata_KBK_223 { get; set; }

        public decimal Uplata_KBK_219 { get; set; }

        public decimal Uplata_KBK_213 { get; set; }

        public decimal Uplata_KBK_214 { get; set; }

        /// <summary>
        /// Reset clears both id strings again, so a new row starts with every figure zero and empty
        /// ids.
        /// </summary>
        public SvodSumR2()
        {
            VidDoh = string.Empty;
            GroupDoh = string.Empty;
            Reset();
        }
        /// <summary>
        /// Fills the row with figures made from the field number and i, e.g. i = 3 gives VidDoh
        /// "03", N1 = 301 and N61 = 361. GroupDoh, N64, N65, N82–N85, N3_clear and the code splits
        /// are left as they were.
        /// </summary>
        public void FakeList(int i)
        {
            this.VidDoh = i.ToString();
            // A single-digit id is padded with a leading zero, e.g. 7 becomes "07"; longer strings
            // such as "12" or "-1" are kept as they are.
            if (this.VidDoh.Length == 1) this.VidDoh = "0" + this.VidDoh;
            this.N1 = 1 + 100 * i;
            this.N2 = 2 + 100 * i;
            this.N3 = 3 + 100 * i;
            this.N4 = 4 + 100 * i;
            this.N5 = 5 + 100 * i;
            this.N6 = 6 + 100 * i;
            this.N61 = 61 + 100 * i;
            this.N62 = 62 + 100 * i;
            this.N63 = 63 + 100 * i;
            this.N7 = 7 + 100 * i;
            this.N8 = 8 + 100 * i;
            this.N81 = 81 + 100 * i;
            this.N9 = 9 + 100 * i;
            this.N10 = 10 + 100 * i;
            this.N12 = 12 + 100 * i;
            this.N13 = 13 + 100 * i;
            this.N14 = 14 + 100 * i;
            this.N15 = 15 + 100 * i;
            this.N16 = 16 + 100 * i;
            this.N17 = 17 + 100 * i;
        }
        /// <summary>
        /// Zeroes every figure and clears both ids. Each Group and First_ method calls it first,
        /// which is why the second-step methods must not call it.
        /// </summary>
        public void Reset()
        {
            GroupDoh = string.Empty;
            VidDoh = string.Empty;
            N1 = 0;
            N2 = 0;
            N3 = 0;
            N4 = 0;
            N5 = 0;
            N6 = 0;
            N61 = 0;
            N62 = 0;
            N63 = 0;
            N64 = 0;
            N65 = 0;
            N7 = 0;
            N8 = 0;
            N81 = 0;
            N82 = 0;
            N83 = 0;
            N84 = 0;
            N85 = 0;
            N9 = 0;
            N10 = 0;
            N12 = 0;
            N13 = 0;
            N14 = 0;
            N15 = 0;
            N16 = 0;
            N17 = 0;
            Taken_Upr_V = 0;
            Vozvr_Upr = 0;
            N3_clear = 0;
            Y22 = 0;
            Vych_This_Vid = 0;
            Vozv_KBK_201 = 0;
            Vozv_KBK_208 = 0;
            Vozv_KBK_213 = 0;
            Vozv_KBK_214 = 0;
            Vozv_KBK_215 = 0;
            Vozv_KBK_216 = 0;
            Vozv_KBK_217 = 0;
            Vozv_KBK_218 = 0;
            Vozv_KBK_220 = 0;
            Vozv_KBK_221 = 0;
            Vozv_KBK_222 = 0;
            Vozv_KBK_223 = 0;
            Vozv_KBK_224 = 0;
            Uplata_KBK_203 = 0;
            Uplata_KBK_208 = 0;
            Uplata_KBK_212 = 0;
            Uplata_KBK_215 = 0;
            Uplata_KBK_216 = 0;
            Uplata_KBK_217 = 0;
            Uplata_KBK_205 = 0;
            Uplata_KBK_210 = 0;
            Uplata_KBK_2101 = 0;
            Uplata_KBK_2102 = 0;
            Uplata_KBK_2103 = 0;
            Uplata_KBK_209 = 0;
            Uplata_KBK_211 = 0;
            Uplata_KBK_2111 = 0;
            Uplata_KBK_2112 = 0;
            Uplata_KBK_2113 = 0;
            Uplata_KBK_218 = 0;
            Uplata_KBK_224 = 0;
            Uplata_KBK_206 = 0;
            Uplata_KBK_220 = 0;
            Uplata_KBK_221 = 0;
            Uplata_KBK_222 = 0;
            Uplata_KBK_223 = 0;
            Uplata_KBK_219 = 0;
            Uplata_KBK_213 = 0;
            Uplata_KBK_214 = 0;
        }
    }
}
