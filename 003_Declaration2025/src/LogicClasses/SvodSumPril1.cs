/*
 * Builds, from a collection of income sources, a list of bmPril1Rec rows and then totals those
 * rows by code into the Sum_, Ud_ and related properties. Each row is keyed by a code in S10 and
 * by the source's INN, KPP, OKTMO and name in S30 to S60. MakeList runs the same pattern for each
 * source over each income list. It maps every income row's code to a base code, accumulates
 * income, deductions and base in a per-base table, and clamps negative bases.
 * Common_Func.SplitHoldSum then shares the source's held sum over the bases, and the result is
 * merged into Arr. Withheld amounts go into N80 as a running total and also into one of N81 to
 * N85, depending on which list or held sum they came from. After all sources, a switch adds the
 * row columns into the per-code properties, Arr may be regrouped, and two combined sums are
 * derived from the finished totals.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LogicClasses
{
    /// <summary>
    /// Callers read the properties only after MakeList, because each call clears Arr and the totals
    /// through Reset and rebuilds them from the given sources.
    /// </summary>
    public class SvodSumPril1
    {
        /// <summary>
        /// Rows are matched on S10 and S30 to S60, and IncomeOther rows also match on S20. N70
        /// holds income and N80 the total withheld. N81, N82 and N83 hold the Income13, Income15
        /// and HoldSum18 shares, and N84 and N85 the HoldSum20 and HoldSum22 shares. MakeList may
        /// replace this list with a new grouped one, so a reference taken earlier will not see the
        /// merged rows.
        /// </summary>
        public List<bmPril1Rec> Arr;
        /// <summary>
        /// Sum_ properties total N70 over Arr rows by their S10 code in the switch at the end of
        /// MakeList. Codes "031", "003", "033" and "034" all add into Sum_V3, and code "007" adds
        /// into Sum_V161315.
        /// </summary>
        public decimal Sum_V1 { get; set; }
        public decimal Sum_V2 { get; set; }
        public decimal Sum_V3 { get; set; }
        public decimal Sum_V8 { get; set; }
        public decimal Sum_V9 { get; set; }
        public decimal Sum_V10 { get; set; }
        public decimal Sum_V14 { get; set; }
        public decimal Sum_V15 { get; set; }
        public decimal Sum_V16 { get; set; }
        public decimal Sum_V161315 { get; set; }
        public decimal Sum_V017 { get; set; }
        public decimal Sum_V018 { get; set; }
        public decimal Sum_V19 { get; set; }
        public decimal Sum_V20 { get; set; }
        public decimal Sum_V21 { get; set; }
        public decimal Sum_V22 { get; set; }
        public decimal Sum_V25 { get; set; }
        /// <summary>
        /// This value is computed from resident IncomeOther rows mapped to "025", not from Arr.
        /// Each row adds its non-negative base times TaxRate percent, rounded to whole units with
        /// halves away from zero. Example: income 1005, deductions 0 and rate 10 give 100.5, which
        /// rounds to 101.
        /// </summary>
        public decimal Isch_V25 { get; set; }
        /// <summary>
        /// Same calculation as Isch_V25, but over non-resident IncomeOther rows mapped to "046".
        /// </summary>
        public decimal Isch_V046 { get; set; }
        public decimal Sum_V026 { get; set; }
        public decimal Sum_V027 { get; set; }
        public decimal Sum_V030 { get; set; }
        public decimal Sum_V032 { get; set; }
        public decimal Sum_V035 { get; set; }
        public decimal Sum_V036 { get; set; }
        public decimal Sum_V037 { get; set; }
        public decimal Sum_V038 { get; set; }
        public decimal Sum_V039 { get; set; }
        public decimal Sum_V040 { get; set; }
        public decimal Sum_V041 { get; set; }
        public decimal Sum_V042 { get; set; }
        public decimal Sum_V043 { get; set; }
        public decimal Sum_V044 { get; set; }
        public decimal Sum_V045 { get; set; }
        public decimal Sum_V046 { get; set; }

        /// <summary>
        /// Ud_ properties total N80, the overall withheld amount of each row, per code in the same
        /// switch that fills the Sum_ properties.
        /// </summary>
        public decimal Ud_V1 { get; set; }
        public decimal Ud_V2 { get; set; }
        public decimal Ud_V3 { get; set; }
        public decimal Ud_V8 { get; set; }
        public decimal Ud_V9 { get; set; }
        public decimal Ud_V10 { get; set; }
        public decimal Ud_V14 { get; set; }
        public decimal Ud_V15 { get; set; }
        public decimal Ud_V16 { get; set; }
        public decimal Ud_V161315 { get; set; }
        public decimal Ud_V017 { get; set; }
        public decimal Ud_V018 { get; set; }
        public decimal Ud_V19 { get; set; }
        public decimal Ud_V20 { get; set; }
        public decimal Ud_V21 { get; set; }
        public decimal Ud_V22 { get; set; }
        public decimal Ud_V25 { get; set; }
        public decimal Ud_V026 { get; set; }
        public decimal Ud_V027 { get; set; }
        public decimal Ud_V030 { get; set; }
        public decimal Ud_V032 { get; set; }
        public decimal Ud_V035 { get; set; }
        public decimal Ud_V036 { get; set; }
        public decimal Ud_V037 { get; set; }
        public decimal Ud_V038 { get; set; }
        public decimal Ud_V039 { get; set; }
        public decimal Ud_V040 { get; set; }
        public decimal Ud_V041 { get; set; }
        public decimal Ud_V042 { get; set; }
        public decimal Ud_V043 { get; set; }
        public decimal Ud_V044 { get; set; }
        public decimal Ud_V045 { get; set; }
        public decimal Ud_V046 { get; set; }

        /// <summary>
        /// The _81 totals come from N81, which only the Income13 pass fills.
        /// </summary>
        public decimal Ud_V1_81 { get; set; }
        public decimal Ud_V2_81 { get; set; }
        public decimal Ud_V3_81 { get; set; }
        public decimal Ud_V8_81 { get; set; }
        public decimal Ud_V9_81 { get; set; }
        public decimal Ud_V10_81 { get; set; }
        public decimal Ud_V14_81 { get; set; }
        public decimal Ud_V15_81 { get; set; }
        public decimal Ud_V16_81 { get; set; }
        public decimal Ud_V161315_81 { get; set; }
        public decimal Ud_V026_81 { get; set; }
        public decimal Ud_V027_81 { get; set; }
        public decimal Ud_V018_81 { get; set; }
        public decimal Ud_V017_81 { get; set; }
        public decimal Ud_V030_81 { get; set; }
        public decimal Ud_V032_81 { get; set; }
        public decimal Ud_V035_81 { get; set; }
        public decimal Ud_V036_81 { get; set; }
        public decimal Ud_V037_81 { get; set; }

        /// <summary>
        /// The _82 totals come from N82, which only the Income15 pass fills.
        /// </summary>
        public decimal Ud_V1_82 { get; set; }
        public decimal Ud_V2_82 { get; set; }
        public decimal Ud_V3_82 { get; set; }
        public decimal Ud_V8_82 { get; set; }
        public decimal Ud_V9_82 { get; set; }
        public decimal Ud_V10_82 { get; set; }
        public decimal Ud_V14_82 { get; set; }
        public decimal Ud_V15_82 { get; set; }
        public decimal Ud_V16_82 { get; set; }
        public decimal Ud_V161315_82 { get; set; }
        public decimal Ud_V026_82 { get; set; }
        public decimal Ud_V027_82 { get; set; }
        public decimal Ud_V018_82 { get; set; }
        public decimal Ud_V017_82 { get; set; }
        public decimal Ud_V030_82 { get; set; }
        public decimal Ud_V032_82 { get; set; }
        public decimal Ud_V035_82 { get; set; }
        public decimal Ud_V036_82 { get; set; }
        public decimal Ud_V037_82 { get; set; }

        /// <summary>
        /// The _83, _84 and _85 totals come from N83, N84 and N85. Those are filled by the
        /// Income182022 pass with HoldSum18 and by the HoldSum20 and HoldSum22 splits, and only six
        /// codes carry them.
        /// </summary>
        public decimal
            Ud_V2_83 { get; set; }

        public decimal Ud_V8_83 { get; set; }
        public decimal Ud_V10_83 { get; set; }
        public decimal Ud_V16_83 { get; set; }
        public decimal Ud_V026_83 { get; set; }
        public decimal Ud_V027_83 { get; set; }

        public decimal Ud_V2_84 { get; set; }
        public decimal Ud_V8_84 { get; set; }
        public decimal Ud_V10_84 { get; set; }
        public decimal Ud_V16_84 { get; set; }
        public decimal Ud_V026_84 { get; set; }
        public decimal Ud_V027_84 { get; set; }

        public decimal Ud_V2_85 { get; set; }
        public decimal Ud_V8_85 { get; set; }
        public decimal Ud_V10_85 { get; set; }
        public decimal Ud_V16_85 { get; set; }
        public decimal Ud_V026_85 { get; set; }
        public decimal Ud_V027_85 { get; set; }

        /// <summary>
        /// This value is collected per row from resident IncomeOther data, not from the switch over
        /// Arr.
        /// </summary>
        public decimal Ud_MV { get; set; }
        /// <summary>
        /// This value is derived from five Sum_ totals at the end of MakeList, after the switch has
        /// filled them.
        /// </summary>
        public decimal Sum_For_Vych { get; set; }
        /// <summary>
        /// This value is derived at the end of MakeList from the Sum_ totals, leaving out
        /// Sum_V161315 and codes 041 to 046.
        /// </summary>
        public decimal Sum_For_Blag { get; set; }

        /// <summary>
        /// Arr must exist before Reset runs, because Reset starts by clearing it and would throw on
        /// a null list.
        /// </summary>
        public SvodSumPril1()
        {
            Arr = new List<bmPril1Rec>();
            Reset();
        }
#region Из входных данных

        /// <summary>
        /// The isRes flag chooses the code mapping (KodToVid or KodToVidNR) and the branch that
        /// handles IncomeOther. Mapped codes are parsed with int.Parse and used as table rows. A
        /// mapping result that is not numeric therefore throws FormatException, and one at or above
        /// BASES_COUNT throws IndexOutOfRangeException.
        /// </summary>
        public void MakeList(ObservableCollection<InputClasses.SourseInfo> sou, bool isRes)
        {
            string vid;
            decimal[,] arr_income;
            int kod_dox;
           // Clearing first keeps repeated calls from adding onto the rows and totals of the
           // previous run.
           Reset(); 
           
            // Each source starts with a fresh deduction sum and fresh tables, but Arr is shared. A
            // later source with the same INN, KPP, OKTMO and name therefore adds onto rows written
            // by earlier ones.
            foreach (InputClasses.SourseInfo sour in sou)
            {
               // vych collects the source's SSCDeductList amounts. It is applied only to the
               // Income13 bases below, so the Income15 and other lists are not reduced by it.
               decimal vych;
               vych = 0;
               foreach (InputClasses.Deduct deduct in sour.SSCDeductList)
               {
                   vych += deduct.SubtractSum;
               }
                // In this per-base table the row index is the numeric base code. Column 0 is
                // income, column 1 deductions and column 2 the base. Columns 3 and 4 are left to
                // SplitHoldSum, and column 3 is later read as the withheld share of each base.
                arr_income = new decimal[Common_Func.BASES_COUNT,5];
                foreach (InputClasses.Income15 dox in sour.Income15List)
                {            
                    // For this list, residents fold code "025" into "010" and non-residents fold
                    // "020" into "016", so those income rows are counted on the other base.
                    if (isRes)
                    {
                        vid = Common_Func.KodToVid(dox.IncomeCod);
                        if(vid=="025")
                            vid = "010";
                    }
                    else
                    {
                        vid = Common_Func.KodToVidNR(dox.IncomeCod);
                        if (vid=="020")
                            vid = "016";
                    }
                    // int.Parse turns a code string such as "010" into table row 10.
                    kod_dox = int.Parse(vid);
                    arr_income[kod_dox, 0] += dox.IncomeSum;
                    arr_income[kod_dox, 1] += dox.SubtractSum;
                    // Column 2 is recomputed from the running totals on each row, so after the
                    // loop it equals total income minus total deductions for that base. Example: a
                    // row of 1000 with 100 deducted and a row of 500 with nothing give 1500, 100
                    // and 1400.
                    arr_income[kod_dox, 2] = arr_income[kod_dox, 0] - arr_income[kod_dox, 1];
                }
                // Negative bases are clamped to zero before the held sum is split, so a base whose
                // deductions exceed its income gets a base of 0. Row 0 is not touched by this
                // loop.
                for (int ii=1;ii<Common_Func.BASES_COUNT;ii++)
                    if (arr_income[ii, 2] < 0)
                        arr_income[ii, 2] = 0;

                // With no positive held sum the split is skipped and column 3 stays zero, so
                // matching rows only get income added.
                if (sour.HoldSum15 > 0)
                {
                    // SplitHoldSum receives the table by ref, and the loop below reads column 3 as
                    // each base's share of the held sum.
                    Common_Func.SplitHoldSum(ref arr_income, sour.HoldSum15);
                }
                // A row is written for every base with positive income, even when its clamped base
                // is zero. This lookup does not check S20.
                for (int i = 1; i < Common_Func.BASES_COUNT; i++)
                    if (arr_income[i, 0] > 0)
                    {
                        bmPril1Rec zap = Arr
                            .FirstOrDefault(rec => 
                                                   rec.S10 == Common_Func.NumVidToStr(i) &&
                                                   rec.S30 == sour.INN &&
                                                   rec.S40 == sour.KPP &&
                                                   rec.S50 == sour.OKTMO &&
                                                   rec.S60 == sour.SourseName);
                        if (zap != null)
                        {
                            // Adding into an existing row is what lets several income lists, or
                            // several entries for the same source, share one row per code.
                            zap.N70 +=  arr_income[i, 0];
                            // Withheld amounts from this list go both into the total N80 and into
                            // N82, which keeps Income15 withholding apart.
                            zap.N80 +=  arr_income[i, 3];
                            zap.N82 +=  arr_income[i, 3];
                        }
                        else
                        {
                            // New rows start with an empty S20.
                            bmPril1Rec zap1 = new bmPril1Rec
                            {
                                S10 = Common_Func.NumVidToStr(i),
                                S20 = "",
                                S30 = sour.INN,
                                S40 = sour.KPP,
                                S50 = sour.OKTMO,
                                S60 = sour.SourseName,
                                N70 =  arr_income[i, 0],
                                N80 =  arr_income[i, 3],
                                N82 =  arr_income[i, 3]
                            };
                            Arr.Add(zap1);
                        }

                    }

                // A fresh table for Income13 keeps the Income15 amounts from carrying over.
                arr_income = new decimal[Common_Func.BASES_COUNT, 5];
                foreach (InputClasses.Income13 dox in sour.Income13List) //в контексте уже точно не ИП на ОСР
                {
                    if (isRes)
                    {
                        vid = Common_Func.KodToVid(dox.IncomeCod);
                        if(vid=="025")
                            vid = "010";
                    }
                    else
                    {
                        vid = Common_Func.KodToVidNR(dox.IncomeCod);
                        if (vid=="020")
                            vid = "016";
                    }
                    kod_dox = int.Parse(vid);
                    arr_income[kod_dox, 0] += dox.IncomeSum;
                    arr_income[kod_dox, 1] += dox.SubtractSum;
                    arr_income[kod_dox, 2] = arr_income[kod_dox, 0] - arr_income[kod_dox, 1];
                }
                // The deduction sum reduces base 10 first, and any remainder then reduces base 8.
                // Example: base 10 of 50000, base 8 of 80000 and vych of 60000 give base 10 = 0,
                // leftover vych 10000 and base 8 = 70000. When base 10 is not positive, nothing is
                // deducted, not even from base 8.
                if (arr_income[10, 2] > 0) //если в контексте уже точно не ИП на ОСР
                {
                    decimal base10 = arr_income[10, 2];
                    arr_income[10, 2] = Math.Max(decimal.Zero, base10 - vych);
                    vych = Math.Max(decimal.Zero, vych - base10);
                    if (vych > 0 && arr_income[8, 2] > 0)
                        arr_income[8, 2] = Math.Max(decimal.Zero, arr_income[8, 2] - vych);
                }
                // The deduction step keeps bases 10 and 8 at zero or above, but other bases can
                // still be negative from their own deductions, so they are clamped here.
                for (int ii=1;ii<Common_Func.BASES_COUNT;ii++)
                    if (arr_income[ii, 2] < 0)
                        arr_income[ii, 2] = 0;
                if (sour.HoldSum13 > 0)
                {
                    Common_Func.SplitHoldSum(ref arr_income, sour.HoldSum13);
                }
                for (int i = 1; i < Common_Func.BASES_COUNT; i++)
                    if (arr_income[i, 0] > 0)
                    {
                        bmPril1Rec zap = Arr
                            .FirstOrDefault(rec =>
                                                   rec.S10 == Common_Func.NumVidToStr(i) &&
                                                   rec.S30 == sour.INN &&
                                                   rec.S40 == sour.KPP &&
                                                   rec.S50 == sour.OKTMO &&
                                                   rec.S60 == sour.SourseName);
                        if (zap != null)
                        {
                            // Income13 withholding is kept apart in N81 alongside the total N80.
                            zap.N70 +=  arr_income[i, 0];
                            zap.N80 +=  arr_income[i, 3];
                            zap.N81 +=  arr_income[i, 3];
                        }
                        else
                        {
                            bmPril1Rec zap1 = new bmPril1Rec
                            {
                                S10 = Common_Func.NumVidToStr(i),
                                S20 = "",
                                S30 = sour.INN,
                                S40 = sour.KPP,
                                S50 = sour.OKTMO,
                                S60 = sour.SourseName,
                                N70 = arr_income[i, 0],
                                N80 = arr_income[i, 3],
                                N81 = arr_income[i, 3]
                                
                            };
                            Arr.Add(zap1);
                        }
                    }

                // Income182022 uses its own table, which is kept for the HoldSum20 and HoldSum22
                // splits below. All three held sums are therefore shared over the same income
                // bases.
                arr_income = new decimal[Common_Func.BASES_COUNT, 5];
                foreach (InputClasses.Income182022 dox in sour.Income182022List)
                {
                    if (isRes)
                    {
                        vid = Common_Func.KodToVid(dox.IncomeCod);
                        if(vid=="025")
                            vid = "010";
                    }
                    else
                    {
                        vid = Common_Func.KodToVidNR(dox.IncomeCod);
                        if (vid=="020")
                            vid = "016";
                    }
                    kod_dox = int.Parse(vid);
                    arr_income[kod_dox, 0] += dox.IncomeSum;
                    arr_income[kod_dox, 1] += dox.SubtractSum;
                    arr_income[kod_dox, 2] = arr_income[kod_dox, 0] - arr_income[kod_dox, 1];
                }
                  for (int ii=1;ii<Common_Func.BASES_COUNT;ii++)
                    if (arr_income[ii, 2] < 0)
                        arr_income[ii, 2] = 0;
                  if (sour.HoldSum18 > 0)
                {
                    Common_Func.SplitHoldSum(ref arr_income, sour.HoldSum18);
                }
                for (int i = 1; i < Common_Func.BASES_COUNT; i++)
                    if (arr_income[i, 0] > 0)
                    {
                        bmPril1Rec zap = Arr
                            .FirstOrDefault(rec =>
                                                   rec.S10 == Common_Func.NumVidToStr(i) &&
                                                   rec.S30 == sour.INN &&
                                                   rec.S40 == sour.KPP &&
                                                   rec.S50 == sour.OKTMO &&
                                                   rec.S60 == sour.SourseName);
                        if (zap != null)
                        {
                            zap.N70 +=  arr_income[i, 0];
                            zap.N80 +=  arr_income[i, 3];
                            // HoldSum18 shares go to N83 as well as to N80.
                            zap.N83 +=  arr_income[i, 3];
                        }
                        else
                        {
                            bmPril1Rec zap1 = new bmPril1Rec
                            {
                                S10 = Common_Func.NumVidToStr(i),
                                S20 = "",
                                S30 = sour.INN,
                                S40 = sour.KPP,
                                S50 = sour.OKTMO,
                                S60 = sour.SourseName,
                                N70 =  arr_income[i, 0],
                                N80 =  arr_income[i, 3],
                                N83 =  arr_income[i, 3]
                            };
                            Arr.Add(zap1);
                        }

                    }

                // Columns 3 and 4 are cleared so the HoldSum20 split does not start from the
                // HoldSum18 shares. Columns 0 to 2 are kept, so the same bases are reused.
                for (int ii=1;ii<Common_Func.BASES_COUNT;ii++)
                    if (arr_income[ii, 3] > 0)
                        arr_income[ii, 3] = 0;
                   for (int ii=1;ii<Common_Func.BASES_COUNT;ii++)
                    if (arr_income[ii, 4] > 0)
                        arr_income[ii, 4] = 0; 

                // HoldSum20 only adds withholding, because income from this list was already
                // counted in N70 by the pass above.
                if (sour.HoldSum20 > 0)
                {
                    Common_Func.SplitHoldSum(ref arr_income, sour.HoldSum20);


                    for (int i = 1; i < Common_Func.BASES_COUNT; i++)
                        if (arr_income[i, 0] > 0)
                        {
                            // A matching row exists for each base with positive income here.
                            // Column 0 has not changed since the loop above found or wrote a row
                            // with the same code and source fields, so this lookup needs no create
                            // branch.
                            bmPril1Rec zap = Arr
                                .FirstOrDefault(rec =>
                                                       rec.S10 == Common_Func.NumVidToStr(i) &&
                                                       rec.S30 == sour.INN &&
                                                       rec.S40 == sour.KPP &&
                                                       rec.S50 == sour.OKTMO &&
                                                       rec.S60 == sour.SourseName);
                            if (zap != null)
                            {
                                zap.N80 +=  arr_income[i, 3]; // HoldSum
                                zap.N84 +=  arr_income[i, 3]; // HoldSum
                            }
                        }
                    // Cleared again so HoldSum22 is split from zero. When HoldSum20 is not
                    // positive, the clearing above has already left these columns at zero.
                    for (int ii=1;ii<Common_Func.BASES_COUNT;ii++)
                    if (arr_income[ii, 3] > 0)
                        arr_income[ii, 3] = 0;
                   for (int ii=1;ii<Common_Func.BASES_COUNT;ii++)
                    if (arr_income[ii, 4] > 0)
                        arr_income[ii, 4] = 0; 
                }

                if (sour.HoldSum22 > 0)
                {
                    // HoldSum22 shares go to N85 as well as N80, again without touching N70.
                    Common_Func.SplitHoldSum(ref arr_income, sour.HoldSum22);
                    for (int i = 1; i < Common_Func.BASES_COUNT; i++)
                        if (arr_income[i, 0] > 0)
                        {
                            bmPril1Rec zap = Arr
                                .FirstOrDefault(rec =>
                                    rec.S10 == Common_Func.NumVidToStr(i) &&
                                    rec.S30 == sour.INN &&
                                    rec.S40 == sour.KPP &&
                                    rec.S50 == sour.OKTMO &&
                                    rec.S60 == sour.SourseName);
                            if (zap != null)
                            {
                                zap.N80 +=  arr_income[i, 3]; // HoldSum
                                zap.N85 +=  arr_income[i, 3]; // HoldSum
                            }
                        }
                }
                // Residents merge IncomeOther rows one by one, without a base table or
                // SplitHoldSum. Each row's own HoldSum is its withheld amount, and its mapped code
                // is used as is, so "025" stays "025".
                if (isRes)
                {
                    foreach (InputClasses.IncomeOther dox in sour.IncomeOtherList)
                    {
                        vid = Common_Func.KodToVid(dox.IncomeCod);
                        if (vid == "025")
                        {
                            Isch_V25 +=
                 Math.Round(Math.Max(0, dox.IncomeSum - dox.SubtractSum) * dox.TaxRate / 100, MidpointRounding.AwayFromZero); // расчетный Isch_V25
                        }
                        // For income code "2620", HoldSum is also summed into Ud_MV. The same
                        // amount still goes into the row's N80 below.
                        if (dox.IncomeCod == "2620")
                        {
                            Ud_MV += dox.HoldSum; // детально
                        }
                        // The lookup key for S20 is the rate text when it reads "0" and an empty
                        // string otherwise.
                        string ss = dox.TaxRate.ToString();
                        if (ss!="0")
                            ss="";
                        bmPril1Rec zap = Arr
                            .FirstOrDefault(rec =>
                                                   rec.S10 == vid &&
                                                   rec.S20 == ss &&
                                                   rec.S30 == sour.INN &&
                                                   rec.S40 == sour.KPP &&
                                                   rec.S50 == sour.OKTMO &&
                                                   rec.S60 == sour.SourseName);
                        if (zap != null)
                        {
                            zap.N70 +=  dox.IncomeSum;  // IncomeSum
                            zap.N80 +=  dox.HoldSum; // HoldSum
                        }
                        else
                        {
                            // New rows carry the rate text in S20 only for code "025".
                            bmPril1Rec zap1 = new bmPril1Rec
                            {
                                S10 = vid,
                                S20 = vid == "025" ? dox.TaxRate.ToString() : "",
                                S30 = sour.INN,
                                S40 = sour.KPP,
                                S50 = sour.OKTMO,
                                S60 = sour.SourseName,
                                N70 =  dox.IncomeSum, // IncomeSum
                                N80 =  dox.HoldSum // HoldSum
                            };
                            Arr.Add(zap1);
                        }
                    }
                }
                else
                {
                    // The non-resident other rows go through a base table and a SplitHoldSum with
                    // HoldSumOther, like the income lists, but no code is folded into another.
                    arr_income =new decimal[Common_Func.BASES_COUNT, 5];
                    string ss = "";
                    foreach (InputClasses.IncomeOther dox in sour.IncomeOtherList)
                    {
                        vid = Common_Func.KodToVidNR(dox.IncomeCod);
                        kod_dox = int.Parse(vid);
                         // ss keeps the rate text of the last "046" row. It is then used as S20
                         // for each base written for this source, and it stays empty when no such
                         // row appears.
                         if (vid == "046")
                         {
                             ss = dox.TaxRate.ToString();
                            Isch_V046 +=
                 Math.Round(Math.Max(0, dox.IncomeSum - dox.SubtractSum) * dox.TaxRate / 100, MidpointRounding.AwayFromZero); // расчетный Isch_V046
                        }
                        arr_income[kod_dox, 0] += dox.IncomeSum;
                        arr_income[kod_dox, 1] += dox.SubtractSum;
                        arr_income[kod_dox, 2] = arr_income[kod_dox, 0] - arr_income[kod_dox, 1];
                    }
                   for (int ii=1;ii<Common_Func.BASES_COUNT;ii++)
                    if (arr_income[ii, 2] < 0)
                        arr_income[ii, 2] = 0;
                // The split happens only for a positive HoldSumOther; otherwise rows get income
                // with zero withholding added.
                if (sour.HoldSumOther > 0)
                {
                    Common_Func.SplitHoldSum(ref arr_income, sour.HoldSumOther);
                }

                    // These lookups also match on S20, so rows for the same code and source that
                    // differ only in S20 stay separate.
                    for (int i = 1; i < Common_Func.BASES_COUNT; i++)
                        if (arr_income[i, 0] > 0)
                        {
                            bmPril1Rec zap = Arr
                                .FirstOrDefault(rec =>
                                                       rec.S10 == Common_Func.NumVidToStr(i) &&
                                                       rec.S20 == ss &&
                                                       rec.S30 == sour.INN &&
                                                       rec.S40 == sour.KPP &&
                                                       rec.S50 == sour.OKTMO &&
                                                       rec.S60 == sour.SourseName);
                            if (zap != null)
                            {
                                zap.N70 +=  arr_income[i, 0];
                                zap.N80 +=  arr_income[i, 3];
                            }
                            else
                            {
                                bmPril1Rec zap1 = new bmPril1Rec
                                {
                                    S10 = Common_Func.NumVidToStr(i),
                                    S20 = ss,
                                    S30 = sour.INN,
                                    S40 = sour.KPP,
                                    S50 = sour.OKTMO,
                                    S60 = sour.SourseName,
                                    N70 =  arr_income[i, 0],
                                    N80 =  arr_income[i, 3]
                                };
                                Arr.Add(zap1);
                            }
                        }
                }
            }
            // Codes missing from the switch stay in Arr but add to no total. Only some codes have
            // _81 to _85 properties, so those columns of other codes' rows are not totalled.
            foreach (bmPril1Rec rec in Arr)
            {
                switch (rec.S10)
                {
                    case "001":
                        Sum_V1 += rec.N70;
                        Ud_V1 += rec.N80;
                        Ud_V1_81 += rec.N81;
                        Ud_V1_82 += rec.N82;
                        break;
                    case "002":
                        Sum_V2 += rec.N70;
                        Ud_V2 += rec.N80;
                        Ud_V2_81 += rec.N81;
                        Ud_V2_82 += rec.N82;
                        Ud_V2_83 += rec.N83;
                        Ud_V2_84 += rec.N84;
                        Ud_V2_85 += rec.N85;
                        break;
                    case "031":
                    // These four codes are pooled into the V3 totals.
                    case "003":
                    case "033":
                    case "034":
                        Sum_V3 += rec.N70;
                        Ud_V3 += rec.N80;
                        Ud_V3_81 += rec.N81;
                        Ud_V3_82 += rec.N82;
                        break;
                    case "008":
                        Sum_V8 += rec.N70;
                        Ud_V8 += rec.N80;
                        Ud_V8_81 += rec.N81;
                        Ud_V8_82 += rec.N82;
                        Ud_V8_83 += rec.N83;
                        Ud_V8_84 += rec.N84;
                        Ud_V8_85 += rec.N85;
                        break;
                    case "009":
                        Sum_V9 += rec.N70;
                        Ud_V9 += rec.N80;
                        Ud_V9_81 += rec.N81;
                        Ud_V9_82 += rec.N82;
                        break;
                    case "010":
                        Sum_V10 += rec.N70;
                        Ud_V10 += rec.N80;
                        Ud_V10_81 += rec.N81;
                        Ud_V10_82 += rec.N82;
                        Ud_V10_83 += rec.N83;
                        Ud_V10_84 += rec.N84;
                        Ud_V10_85 += rec.N85;
                        break;
                    case "014":
                        Sum_V14 += rec.N70;
                        Ud_V14 += rec.N80;
                        Ud_V14_81 += rec.N81;
                        Ud_V14_82 += rec.N82;
                        break;
                    case "015":
                        Sum_V15 += rec.N70;
                        Ud_V15 += rec.N80;
                        Ud_V15_81 += rec.N81;
                        Ud_V15_82 += rec.N82;
                        break;
                    case "016":
                        Sum_V16 += rec.N70;
                        Ud_V16 += rec.N80;
                        Ud_V16_81 += rec.N81;
                        Ud_V16_82 += rec.N82;
                        Ud_V16_83 += rec.N83;
                        Ud_V16_84 += rec.N84;
                        Ud_V16_85 += rec.N85;
                        break;
                    // Code "007" is totalled on its own and then relabelled "016". After that its
                    // row can be merged by the grouping below with a "016" row that has the same
                    // S20 and source fields.
                    case "007":
                        Sum_V161315 += rec.N70;
                        Ud_V161315 += rec.N80;
                        Ud_V161315_81 += rec.N81;
                        Ud_V161315_82 += rec.N82;
                        rec.S10 = "016";
                        break;
                    case "017":
                        Sum_V017 += rec.N70;
                        Ud_V017 += rec.N80;
                        Ud_V017_81 += rec.N81;
                        Ud_V017_82 += rec.N82;
                        break;
                    case "018":
                        Sum_V018 += rec.N70;
                        Ud_V018 += rec.N80;
                        Ud_V018_81 += rec.N81;
                        Ud_V018_82 += rec.N82;
                        break;
                    case "019":
                        Sum_V19 += rec.N70;
                        Ud_V19 += rec.N80;
                        break;
                    case "020":
                        Sum_V20 += rec.N70;
                        Ud_V20 += rec.N80;
                        break;
                    case "021":
                        Sum_V21 += rec.N70;
                        Ud_V21 += rec.N80;
                        break;
                    case "022":
                        Sum_V22 += rec.N70;
                        Ud_V22 += rec.N80;
                        break;
                    case "025":
                        Sum_V25 += rec.N70;
                        Ud_V25 += rec.N80;
                        break;
                    case "026":
                        Sum_V026 += rec.N70;
                        Ud_V026 += rec.N80;
                        Ud_V026_81 += rec.N81;
                        Ud_V026_82 += rec.N82;
                        Ud_V026_83 += rec.N83;
                        Ud_V026_84 += rec.N84;
                        Ud_V026_85 += rec.N85;
                        break;
                    case "027":
                        Sum_V027 += rec.N70;
                        Ud_V027 += rec.N80;
                        Ud_V027_81 += rec.N81;
                        Ud_V027_82 += rec.N82;
                        Ud_V027_83 += rec.N83;
                        Ud_V027_84 += rec.N84;
                        Ud_V027_85 += rec.N85;
                        break;
                    case "030":
                        Sum_V030 += rec.N70;
                        Ud_V030 += rec.N80;
                        Ud_V030_81 += rec.N81;
                        Ud_V030_82 += rec.N82;
                        break;
                    case "032":
                        Sum_V032 += rec.N70;
                        Ud_V032 += rec.N80;
                        Ud_V032_81 += rec.N81;
                        Ud_V032_82 += rec.N82;
                        break;
                    case "035":
                        Sum_V035 += rec.N70;
                        Ud_V035 += rec.N80;
                        Ud_V035_81 += rec.N81;
                        Ud_V035_82 += rec.N82;
                        break;
                    case "036":
                        Sum_V036 += rec.N70;
                        Ud_V036 += rec.N80;
                        Ud_V036_81 += rec.N81;
                        Ud_V036_82 += rec.N82;
                        break;
                    case "037":
                        Sum_V037 += rec.N70;
                        Ud_V037 += rec.N80;
                        Ud_V037_81 += rec.N81;
                        Ud_V037_82 += rec.N82;
                        break;
                    case "038":
                        Sum_V038 += rec.N70;
                        Ud_V038 += rec.N80;
                        break;
                    case "039":
                        Sum_V039 += rec.N70;
                        Ud_V039 += rec.N80;
                        break;
                    case "040":
                        Sum_V040 += rec.N70;
                        Ud_V040 += rec.N80;
                        break;
                    case "041":
                        Sum_V041 += rec.N70;
                        Ud_V041 += rec.N80;
                        break;
                    case "042":
                        Sum_V042 += rec.N70;
                        Ud_V042 += rec.N80;
                        break;
                    case "043":
                        Sum_V043 += rec.N70;
                        Ud_V043 += rec.N80;
                        break;
                    case "044":
                        Sum_V044 += rec.N70;
                        Ud_V044 += rec.N80;
                        break;
                    case "045":
                        Sum_V045 += rec.N70;
                        Ud_V045 += rec.N80;
                        break;
                    case "046":
                        Sum_V046 += rec.N70;
                        Ud_V046 += rec.N80;
                        break;
                }
            }
            if (Arr.Select(x => x.S10 == "016").Count() > 1)
            {
                // Grouping rebuilds Arr as new row objects, one per distinct S10, S20 and source
                // fields, summing N70 and N80 to N85. The totals computed above are not
                // recomputed, so they stay as they were.
                Arr = Arr
                .GroupBy(item => new
                {
                    item.S10,
                    item.S20,
                    item.S30,
                    item.S40,
                    item.S50,
                    item.S60
                })
                .Select(g => new bmPril1Rec
                {
                    S10 = g.Key.S10,
                    S20 = g.Key.S20,
                    S30 = g.Key.S30,
                    S40 = g.Key.S40,
                    S50 = g.Key.S50,
                    S60 = g.Key.S60,
                    N70 = g.Sum(x => x.N70),
                    N80 = g.Sum(x => x.N80),
                    N81 = g.Sum(x => x.N81),
                    N82 = g.Sum(x => x.N82),
                    N83 = g.Sum(x => x.N83),
                    N84 = g.Sum(x => x.N84),
                    N85 = g.Sum(x => x.N85),
                }).ToList();
            }
            // This sum reads the finished totals, so it must stay after the switch.
            Sum_For_Vych = Sum_V8 + Sum_V10 + Sum_V018 + Sum_V036 + Sum_V037;
            Sum_For_Blag = Sum_V1 + Sum_V2 + Sum_V3 + Sum_V8 +
                           Sum_V9 + Sum_V10 + Sum_V14 + Sum_V15 + Sum_V16 +
                           Sum_V017 + Sum_V018 + Sum_V19 + Sum_V20 + Sum_V21 +
                           Sum_V22 + Sum_V25 + Sum_V026 + Sum_V027 + Sum_V030 + Sum_V032 +
                           Sum_V035 + Sum_V036 + Sum_V037 + Sum_V038 + Sum_V039 + Sum_V040;
        }
#endregion
        /// <summary>
        /// Arr is cleared in place rather than replaced, and the totals are zeroed, including the
        /// Isch_ values, Ud_MV and the two derived sums.
        /// </summary>
        void Reset()
        {
        Arr.Clear();
        Sum_V1 = decimal.Zero;
        Sum_V2 = decimal.Zero;
        Sum_V3 = decimal.Zero;
        Sum_V8 = decimal.Zero;
        Sum_V9 = decimal.Zero;
        Sum_V10 = decimal.Zero;
        Sum_V14 = decimal.Zero;
        Sum_V15 = decimal.Zero;
        Sum_V017 = decimal.Zero;
        Sum_V018 = decimal.Zero;
        Sum_V19 = decimal.Zero;
        Sum_V20 = decimal.Zero;
        Sum_V16 = decimal.Zero;
        Sum_V161315 = decimal.Zero;
        Sum_V21 = decimal.Zero;
        Sum_V22 = decimal.Zero;
        Sum_V25 = decimal.Zero;
        Sum_V026 = decimal.Zero;
        Sum_V027 = decimal.Zero;
        Sum_V030 = decimal.Zero;
        Sum_V032 = decimal.Zero;
        Sum_V035 = decimal.Zero;
        Sum_V036 = decimal.Zero;
        Sum_V037 = decimal.Zero;
        Sum_V038 = decimal.Zero;
        Sum_V039 = decimal.Zero;
        Sum_V040 = decimal.Zero;
        Sum_V041 = decimal.Zero;
        Sum_V042 = decimal.Zero;
        Sum_V043 = decimal.Zero;
        Sum_V044 = decimal.Zero;
        Sum_V045 = decimal.Zero;
        Sum_V046 = decimal.Zero;
        Isch_V25 = decimal.Zero;
        Isch_V046 = decimal.Zero;
        Ud_MV = decimal.Zero;

        Ud_V1 = decimal.Zero;
        Ud_V2 = decimal.Zero;
        Ud_V3 = decimal.Zero;
        Ud_V8 = decimal.Zero;
        Ud_V9 = decimal.Zero;
        Ud_V10 = decimal.Zero;
        Ud_V14 = decimal.Zero;
        Ud_V15 = decimal.Zero;
        Ud_V16 = decimal.Zero;
        Ud_V161315 = decimal.Zero;
        Ud_V017 = decimal.Zero;
        Ud_V018 = decimal.Zero;
        Ud_V19 = decimal.Zero;
        Ud_V20 = decimal.Zero;
        Ud_V21 = decimal.Zero;
        Ud_V22 = decimal.Zero;
        Ud_V25 = decimal.Zero;
        Ud_V026 = decimal.Zero;
        Ud_V027 = decimal.Zero;
        Ud_V030 = decimal.Zero;
        Ud_V032 = decimal.Zero;
        Ud_V035 = decimal.Zero;
        Ud_V036 = decimal.Zero;
        Ud_V037 = decimal.Zero;
        Ud_V038 = decimal.Zero;
        Ud_V039 = decimal.Zero;
        Ud_V040 = decimal.Zero;
        Ud_V041 = decimal.Zero;
        Ud_V042 = decimal.Zero;
        Ud_V043 = decimal.Zero;
        Ud_V044 = decimal.Zero;
        Ud_V045 = decimal.Zero;
        Ud_V046 = decimal.Zero;
        
        Ud_V1_81 = decimal.Zero;
        Ud_V2_81 = decimal.Zero;
        Ud_V3_81 = decimal.Zero;
        Ud_V8_81 = decimal.Zero;
        Ud_V9_81 = decimal.Zero;
        Ud_V10_81 = decimal.Zero;
        Ud_V14_81 = decimal.Zero;
        Ud_V15_81 = decimal.Zero;
        Ud_V16_81 = decimal.Zero;
        Ud_V161315_81 = decimal.Zero;
        Ud_V017_81 = decimal.Zero;
        Ud_V018_81 = decimal.Zero;
        Ud_V026_81 = decimal.Zero;
        Ud_V027_81 = decimal.Zero;
        Ud_V030_81 = decimal.Zero;
        Ud_V032_81 = decimal.Zero;
        Ud_V035_81 = decimal.Zero;
        Ud_V036_81 = decimal.Zero;
        Ud_V037_81 = decimal.Zero;

        Ud_V1_82 = decimal.Zero;
        Ud_V2_82 = decimal.Zero;
        Ud_V3_82 = decimal.Zero;
        Ud_V8_82 = decimal.Zero;
        Ud_V9_82 = decimal.Zero;
        Ud_V10_82 = decimal.Zero;
        Ud_V14_82 = decimal.Zero;
        Ud_V15_82 = decimal.Zero;
        Ud_V16_82 = decimal.Zero;
        Ud_V161315_82 = decimal.Zero;
        Ud_V017_82 = decimal.Zero;
        Ud_V018_82 = decimal.Zero;
        Ud_V026_82 = decimal.Zero;
        Ud_V027_82 = decimal.Zero;
        Ud_V030_82 = decimal.Zero;
        Ud_V032_82 = decimal.Zero;
        Ud_V035_82 = decimal.Zero;
        Ud_V036_82 = decimal.Zero;
        Ud_V037_82 = decimal.Zero;

        Ud_V2_83 = decimal.Zero;
        Ud_V8_83 = decimal.Zero;
        Ud_V10_83 = decimal.Zero;
        Ud_V16_83 = decimal.Zero;
        Ud_V026_83 = decimal.Zero;
        Ud_V027_83 = decimal.Zero;

        Ud_V2_84 = decimal.Zero;
        Ud_V8_84 = decimal.Zero;
        Ud_V10_84 = decimal.Zero;
        Ud_V16_84 = decimal.Zero;
        Ud_V026_84 = decimal.Zero;
        Ud_V027_84 = decimal.Zero;

        Ud_V2_85 = decimal.Zero;
        Ud_V8_85 = decimal.Zero;
        Ud_V10_85 = decimal.Zero;
        Ud_V16_85 = decimal.Zero;
        Ud_V026_85 = decimal.Zero;
        Ud_V027_85 = decimal.Zero;
        
        Sum_For_Vych = decimal.Zero;
        Sum_For_Blag = decimal.Zero;
        }
        /// <summary>
        /// Appends one fixed record to Arr without calling Reset or updating any total, so each
        /// call adds another identical row.
        /// </summary>
        public void FakeList()
        {
            bmPril1Rec zap1 = new bmPril1Rec
            {
                S10 = "01",
                S20 = "13",
                S30 = "1234567894",
                S40 = "123456789",
                S50 = "12345678901",
                S60 = "JJJ",
                N70 =  10000.77M,
                N80 =  1300
            };
            Arr.Add(zap1);
        }
    }
}
