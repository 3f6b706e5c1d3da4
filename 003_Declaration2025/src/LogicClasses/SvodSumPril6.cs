/*
 * Sums deduction amounts from each source's income lists and from currency incomes into decimal
 * totals, chosen by income code and deduction code. MakeList is the entry point. It zeroes every
 * total, then walks each source's three lists and then the currency incomes. Next it caps several
 * totals, adds the capped Norm buckets into their main totals, and finally derives N160 and its
 * two splits. One running allowance, So90p, is shared by all 1510/901 and 1511/904 entries across
 * every source and the currency list. So the order of sources and entries decides which entry
 * receives what is left of it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using InputClasses;

namespace LogicClasses
{
    /// <summary>
    /// Exposes every total as a public read-write property, so a caller can read the results after
    /// MakeList, for example N160 and N120_to_031 as used in SvodSumPril7.
    /// </summary>
    public class SvodSumPril6
    {
        /// <summary>
        /// Filled only by 1510/901 entries, each limited by the shared So90p allowance. N030 draws
        /// on the same allowance, so for non-negative sums N010 + N030 cannot exceed 1,000,000
        /// within one MakeList call.
        /// </summary>
        public decimal N010 { set; get; }
        public decimal N020 { set; get; }
        public decimal N030 { set; get; }
        public decimal N040 { set; get; }
        public decimal N050 { set; get; }
        public decimal N060 { set; get; }
        public decimal N070 { set; get; }
        public decimal N080 { set; get; }
        public decimal N090 { set; get; }
        /// <summary>
        /// N100_18 is fed only by 4910/910 entries and N100_10 only by 4950/917 entries; both are
        /// added into N160, and N100_10 also into N160_to_10.
        /// </summary>
        public decimal N100_18 { set; get; }
        public decimal N100_10 { set; get; }
        public decimal N110 { set; get; }
        /// <summary>
        /// N115 is raised only together with one of its splits: 4930/913 entries go to N115 and
        /// N115_18, and 4940/916 entries go to N115 and N115_10. After MakeList, N115 therefore
        /// equals N115_10 + N115_18.
        /// </summary>
        public decimal N115 { set; get; }
        public decimal N115_10 { set; get; }
        public decimal N115_18 { set; get; }
        /// <summary>
        /// Every addition to N120 is mirrored into N120_to_10 (code 1542) or N120_to_031 (code
        /// 1540), and the final step adds Norm120 = Norm120_to_10 + Norm120_to_031. So after
        /// MakeList, N120 equals the sum of its two splits.
        /// </summary>
        public decimal N120 { set; get; }
        public decimal N120_to_10 { set; get; }
        public decimal N120_to_031 { set; get; }
        /// <summary>
        /// The Norm120 buckets collect 905/907 entries apart from the 315/316 entries, so they can
        /// be capped on their own before being folded into N120 and its splits.
        /// </summary>
        public decimal Norm120 { set; get; }
        public decimal Norm120_to_10 { set; get; }
        public decimal Norm120_to_031 { set; get; }
        public decimal N130 { set; get; }
        /// <summary>
        /// Collects 1560/909 entries, is capped at 250,000, and is then added into N130.
        /// </summary>
        public decimal Norm130 { set; get; }
        public decimal N140 { set; get; }
        public decimal N150 { set; get; }
        public decimal N155 { set; get; }
        /// <summary>
        /// Derived at the end of MakeList from the other totals rather than accumulated; N160_to_10
        /// and N160_to_18 split it.
        /// </summary>
        public decimal N160 { set; get; }
        public decimal N160_to_10 { set; get; }
        public decimal N160_to_18 { set; get; }
        /// <summary>
        /// Reset zeroes every total, including Norm120_to_10 and Norm120_to_031, so calling
        /// MakeList again on the same instance starts from zero.
        /// </summary>
        private void Reset()
        {
            N010 = 0;
            N020 = 0;
            N030 = 0;
            N040 = 0;
            N050 = 0;
            N060 = 0;
            N070 = 0;
            N080 = 0;
            N090 = 0;
            N100_18 = 0;
            N100_10 = 0;
            N110 = 0;
            N115 = 0;
            N115_10 = 0;
            N115_18 = 0;
            N120 = 0;
            N130 = 0;
            Norm120 = 0;
            Norm120_to_10 = 0;
            Norm120_to_031 = 0;
            N120_to_10 = 0;
            N120_to_031 = 0;            
            Norm130 = 0;
            N140 = 0;
            N150 = 0;
            N155 = 0;
            N160 = 0;
            N160_to_10 = 0;
            N160_to_18 = 0;
        }
        /// <summary>
        /// Assigns fixed values to eighteen totals without calling Reset. All other totals keep
        /// whatever they held before, and N160 is set directly instead of being derived from the
        /// others.
        /// </summary>
        public void FakeList()
        {
            N010 = 1;
            N020 = 2;
            N030 = 3;
            N040 = 4;
            N050 = 5;
            N060 = 6;
            N070 = 7;
            N080 = 8;
            N090 = 9;
            N100_10 = 10;
            N110 = 11;
            N115 = 115;
            N120 = 12;
            N130 = 13;
            N140 = 14;
            N150 = 15;
            N155 = 155;
            N160 = 160;
        }
        /// <summary>
        /// RFSourses and each source's three lists are enumerated directly, while a null curIncomes
        /// is skipped. Because So90p is consumed in order, reordering sources or entries can move
        /// amounts between N010 and N030.
        /// </summary>
        public void MakeList(ObservableCollection<SourseInfo> RFSourses, ObservableCollection<CurrencyIncome> curIncomes)
        {
            Reset();
            // Shared allowance for N010 and N030. Example: a 1510/901 income of 700,000 adds
            // 700,000 and leaves 300,000; a second one of 500,000 adds only 300,000 and leaves 0,
            // so later 1510/901 and 1511/904 entries add nothing.
            decimal So90p = 1000000;
            foreach (var Sourse in RFSourses)
            {
                #region 1-3% from 1 to 8
                // Most entries here add SubtractSum as it stands. Only codes 1510, 1511 and 1512
                // bound the deduction by IncomeSum. Example: a 1510/903 entry with IncomeSum
                // 80,000 and SubtractSum 100,000 adds 80,000 to N020.
                foreach (var Income in Sourse.Income13List)
                {
                    switch (Income.IncomeCod)
                    {
                        case "1510":
                            if (Income.SubtractCod == "903")
                                N020 += Math.Min(Income.SubtractSum, Income.IncomeSum);
                            if (Income.SubtractCod == "901")
                            {
                                // For 901 the income itself is the amount, limited only by what
                                // remains of So90p; SubtractSum is not read.
                                N010 += Math.Min(So90p, Income.IncomeSum);
                                So90p = Math.Max(0, So90p - Income.IncomeSum);
                            }
                            break;
                        case "1511":
                            if (Income.SubtractCod == "903")
                                N040 += Math.Min(Income.SubtractSum, Income.IncomeSum);
                            if (Income.SubtractCod == "904")
                            {
                                // Takes the smaller of income and deduction, then limits it by the
                                // allowance. Example: IncomeSum 500,000, SubtractSum 400,000 and
                                // So90p 300,000 add 300,000 to N030 and leave So90p at 0.
                                N030 += Math.Min(So90p, Math.Min(Income.IncomeSum, Income.SubtractSum));
                                So90p = Math.Max(0, So90p - Math.Min(Income.IncomeSum, Income.SubtractSum));
                            }
                            break;
                        case "1512":
                            if (Income.SubtractCod == "903")
                                N060 += Math.Min(Income.SubtractSum, Income.IncomeSum);
                            if (Income.SubtractCod == "902")
                                N050 += Math.Min(Income.SubtractSum, Income.IncomeSum);
                            break;
                        // Codes 1520 and 1521 share one handling. Neither is capped here, but N070
                        // is capped at 250,000 after all entries are summed.
                        case "1520":
                        case "1521":
                            if (Income.SubtractCod == "906")
                                N070 += Income.SubtractSum;
                            if (Income.SubtractCod == "903")
                                N080 += Income.SubtractSum;
                            break;
                        case "4900":
                            if (Income.SubtractCod == "908")
                                N090 += Income.SubtractSum;
                            break;
                        case "4910":
                            if (Income.SubtractCod == "910")
                                N100_18 += Income.SubtractSum;
                            break;
                        case "4950":
                            if (Income.SubtractCod == "917")
                                N100_10 += Income.SubtractSum;
                            break;
                        case "4920":
                            if (Income.SubtractCod == "912")
                                N110 += Income.SubtractSum;
                            break;
                        case "4930":
                            if (Income.SubtractCod == "913")
                            {
                                N115 += Income.SubtractSum;
                                N115_18 += Income.SubtractSum;
                            }
                            break;
                        case "4940":
                            if (Income.SubtractCod == "916")
                            {
                                N115 += Income.SubtractSum;
                                N115_10 += Income.SubtractSum;
                            }
                            break;
                        // Deduction codes 315/316 go straight into N120 and N120_to_031. Codes
                        // 905/907 go only into the Norm120_to_031 bucket, which is capped later.
                        // Any other deduction code on a 1540 entry is ignored.
                        case "1540":
                            if (Income.SubtractCod == "315" || Income.SubtractCod == "316")
                            {
                                N120 += Income.SubtractSum;
                                N120_to_031 += Income.SubtractSum;
                            }
                            else if (Income.SubtractCod == "905" || Income.SubtractCod == "907")
                                Norm120_to_031 += Income.SubtractSum;
                            break;
                        case "1542":
                            if (Income.SubtractCod == "315" || Income.SubtractCod == "316")
                            {
                                N120 += Income.SubtractSum;
                                N120_to_10 += Income.SubtractSum;
                            }
                            else if (Income.SubtractCod == "905" || Income.SubtractCod == "907")
                                Norm120_to_10 += Income.SubtractSum;
                            break;
                        // 317 goes straight into N130, while 909 goes into Norm130 and only
                        // reaches N130 after the 250,000 cap.
                        case "1560":
                            if (Income.SubtractCod == "317")
                                N130 += Income.SubtractSum;
                            else if (Income.SubtractCod == "909")
                                Norm130 += Income.SubtractSum;
                            break;
                        case "1570":
                            if (Income.SubtractCod == "318")
                                N140 += Income.SubtractSum;
                            break;
                        case "1550":
                            if (Income.SubtractCod == "314")
                                N150 += Income.SubtractSum;
                            break;
                        case "1580":
                            if (Income.SubtractCod == "319")
                                N155 += Income.SubtractSum;
                            break;
                    }
                }
                // Handles the same codes as Income13List except 1510, 1511, 1512, 1521 and 4930.
                // It never touches So90p, and every amount is the raw SubtractSum.
                foreach (var Income in Sourse.Income15List)
                {
                    switch (Income.IncomeCod)
                    {
                        case "1520":
                            if (Income.SubtractCod == "906")
                                N070 += Income.SubtractSum;
                            if (Income.SubtractCod == "903")
                                N080 += Income.SubtractSum;
                            break;
                        case "4900":
                            if (Income.SubtractCod == "908")
                                N090 += Income.SubtractSum;
                            break;
                        case "4910":
                            if (Income.SubtractCod == "910")
                                N100_18 += Income.SubtractSum;
                            break;
                        case "4950":
                            if (Income.SubtractCod == "917")
                                N100_10 += Income.SubtractSum;
                            break;
                        case "4920":
                            if (Income.SubtractCod == "912")
                                N110 += Income.SubtractSum;
                            break;
                        case "4940":
                            if (Income.SubtractCod == "916")
                            {
                                N115 += Income.SubtractSum;
                                N115_10 += Income.SubtractSum;
                            }
                            break;
                        case "1540":
                            if (Income.SubtractCod == "315" || Income.SubtractCod == "316")
                            {
                                N120 += Income.SubtractSum;
                                N120_to_031 += Income.SubtractSum;
                            }
                            else if (Income.SubtractCod == "905" || Income.SubtractCod == "907")
                                Norm120_to_031 += Income.SubtractSum;
                            break;
                        case "1542":
                            if (Income.SubtractCod == "315" || Income.SubtractCod == "316")
                            {
                                N120 += Income.SubtractSum;
                                N120_to_10 += Income.SubtractSum;
                            }
                            else if (Income.SubtractCod == "905" || Income.SubtractCod == "907")
                                Norm120_to_10 += Income.SubtractSum;
                            break;
                        case "1560":
                            if (Income.SubtractCod == "317")
                                N130 += Income.SubtractSum;
                            else if (Income.SubtractCod == "909")
                                Norm130 += Income.SubtractSum;
                            break;
                        case "1570":
                            if (Income.SubtractCod == "318")
                                N140 += Income.SubtractSum;
                            break;
                        case "1550":
                            if (Income.SubtractCod == "314")
                                N150 += Income.SubtractSum;
                            break;
                        case "1580":
                            if (Income.SubtractCod == "319")
                                N155 += Income.SubtractSum;
                            break;
                    }
                }
                #endregion
                #region 13 and 18-20,22
                // Handles only the codes 4920, 4940, 4950, 1542, 1560, 1570, 1550 and 1580. With
                // no 1540 case, this list never adds to N120_to_031 or Norm120_to_031.
                foreach (var Income in Sourse.Income182022List)
                {
                    switch (Income.IncomeCod)
                    {
                        case "4920":
                            if (Income.SubtractCod == "912")
                                N110 += Income.SubtractSum;
                            break;
                        case "4940":
                            if (Income.SubtractCod == "916")
                            {
                                N115 += Income.SubtractSum;
                                N115_10 += Income.SubtractSum;
                            }
                            break;
                        case "4950":
                            if (Income.SubtractCod == "917")
                                N100_10 += Income.SubtractSum;
                            break;
                        case "1542":
                            if (Income.SubtractCod == "315" || Income.SubtractCod == "316")
                            {
                                N120 += Income.SubtractSum;
                                N120_to_10 += Income.SubtractSum;
                            }
                            else if (Income.SubtractCod == "905" || Income.SubtractCod == "907")
                                Norm120_to_10 += Income.SubtractSum;
                            break;
                        case "1560":
                            if (Income.SubtractCod == "317")
                                N130 += Income.SubtractSum;
                            else if (Income.SubtractCod == "909")
                                Norm130 += Income.SubtractSum;
                            break;
                        case "1570":
                            if (Income.SubtractCod == "318")
                                N140 += Income.SubtractSum;
                            break;
                        case "1550":
                            if (Income.SubtractCod == "314")
                                N150 += Income.SubtractSum;
                            break;
                        case "1580":
                            if (Income.SubtractCod == "319")
                                N155 += Income.SubtractSum;
                            break;
                    }

                }
                #endregion
            }
            // Every currency entry adds at most its IncomeRoubleSum, because each amount is the
            // smaller of SubtractSum and IncomeRoubleSum. The 1510 and 1511 cases keep drawing on
            // whatever So90p the sources left over.
            if (curIncomes != null)
            {
                foreach (var Income in curIncomes)
                {
                    switch (Income.IncomeCod)
                    {
                        #region Результаты сложений будут меньше
                        case "1510":
                            if (Income.SubtractCod == "903")
                                N020 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            if (Income.SubtractCod == "901")
                            {
                                N010 += Math.Min(So90p, Income.IncomeRoubleSum);
                                So90p = Math.Max(0, So90p - Income.IncomeRoubleSum);
                            }
                            break;
                        case "1511":
                            if (Income.SubtractCod == "903")
                                N040 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            if (Income.SubtractCod == "904")
                            {
                                N030 += Math.Min(So90p, Math.Min(Income.IncomeRoubleSum, Income.SubtractSum));
                                So90p = Math.Max(0, So90p - Math.Min(Income.IncomeRoubleSum, Income.SubtractSum));
                            }
                            break;
                        case "1512":
                            if (Income.SubtractCod == "903")
                                N060 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            if (Income.SubtractCod == "902")
                                N050 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            break;
                        case "1520":
                        case "1521":
                            if (Income.SubtractCod == "906")
                                N070 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            if (Income.SubtractCod == "903")
                                N080 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            break;
                        case "4900":
                            if (Income.SubtractCod == "908")
                                N090 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            break;
                        case "4910":
                            if (Income.SubtractCod == "910")
                                N100_18 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            break;
                        case "4950":
                            if (Income.SubtractCod == "917")
                                N100_10 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            break;
                        case "4920":
                            if (Income.SubtractCod == "912")
                                N110 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            break;
                        case "4930":
                            if (Income.SubtractCod == "913")
                            {
                                N115 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                                N115_18 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            }
                            break;
                        case "4940":
                            if (Income.SubtractCod == "916")
                            {
                                N115 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                                N115_10 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            }
                            break;
                        case "1540":
                            if (Income.SubtractCod == "315" || Income.SubtractCod == "316")
                            {
                                N120 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                                N120_to_031 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            }
                            else if (Income.SubtractCod == "905" || Income.SubtractCod == "907")
                                Norm120_to_031 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            break;
                        case "1542":
                            if (Income.SubtractCod == "315" || Income.SubtractCod == "316")
                            {
                                N120 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                                N120_to_10 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            }
                            else if (Income.SubtractCod == "905" || Income.SubtractCod == "907")
                                Norm120_to_10 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            break;
                        case "1560":
                            if (Income.SubtractCod == "317")
                                N130 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            else if (Income.SubtractCod == "909")
                                Norm130 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            break;
                        case "1570":
                            if (Income.SubtractCod == "318")
                                N140 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            break;
                        case "1550":
                            if (Income.SubtractCod == "314")
                                N150 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            break;
                        case "1580":
                            if (Income.SubtractCod == "319")
                                N155 += Math.Min(Income.SubtractSum, Income.IncomeRoubleSum);
                            break;
                            #endregion
                    }
                }
            }
            #region Ограничения по суммам
            // These caps apply once per call to the totals summed over all sources and currency
            // entries, not to each entry. Example: N050 entries of 200,000 and 100,000 sum to
            // 300,000, which becomes 250,000.
            N050 = N050 > 250000 ? 250000 : N050;
            N070 = N070 > 250000 ? 250000 : N070;
            // Each Norm120 bucket is capped first, then their sum is capped jointly by trimming
            // only Norm120_to_031. Example: to_031 200,000 and to_10 100,000 sum to 300,000, so
            // to_031 becomes 150,000 and Norm120 becomes 250,000.
            Norm120_to_031 = Norm120_to_031 > 250000 ? 250000 : Norm120_to_031;
            Norm120_to_10 = Norm120_to_10 > 250000 ? 250000 : Norm120_to_10;
            if (Norm120_to_031 + Norm120_to_10 > 250000)
                Norm120_to_031 = 250000 - Norm120_to_10;
            Norm120 = Norm120_to_031 + Norm120_to_10;
            // Norm130 has its own 250,000 cap and is not part of the joint Norm120 limit.
            Norm130 = Norm130 > 250000 ? 250000 : Norm130;
            #endregion
            #region Перенос сумм нормы на Итого + перенос итога в реализованное
            // These steps must run after the caps and before the N160 lines, so that N160 and
            // N160_to_10 include the capped Norm amounts exactly once.
            N120 += Norm120;
            N120_to_031 += Norm120_to_031;
            N120_to_10 += Norm120_to_10;
            N130 += Norm130;
            // Sums eighteen totals. N115 and N120 are included but their splits are not, so
            // N115_10, N115_18, N120_to_10 and N120_to_031 are not counted twice.
            N160 = N010 + N020 + N030 + N040 + N050 + N060 + N070 + N080 + N090 + N100_18 + N100_10 + N110 + N115 + N120 + N130 + N140 + N150 + N155;
            // Combines N120_to_10, N115_10 and N100_10 with N110, N130, N140, N150 and N155. Each
            // of these is also part of N160.
            N160_to_10 = N110 + N120_to_10 + N130 + N140 + N155 + N150 + N115_10/*14.10.21*/ + N100_10/*24.01.22*/;
            // The remainder of N160 once the _10 share and the 1540 share are removed. Example:
            // N160 1,000,000, N160_to_10 300,000 and N120_to_031 100,000 give 600,000.
            N160_to_18 = N160 - N160_to_10 - N120_to_031;
            #endregion
        }
    }
}
