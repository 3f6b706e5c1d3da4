/*
 * Computes summed deduction amounts for bases 120, 130 and 140 and their total 150 from income
 * records, keeping separate sub-totals for three parts of base 120. Two entry points fill the same
 * properties: FormSvodSum walks each source's three income lists, and FormSvodSum_In walks a flat
 * list of currency incomes using their rouble amounts. Both start with Reset, so each call
 * replaces the previous results instead of adding to them. Both derive the two 150 totals last,
 * from the sums collected. Each matched record contributes the smaller of its income and deduction
 * amounts, except that FormSvodSum pools code 2010 records per source before applying that cap.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http.Headers;
using System.Reactive;
using DynamicData;
using InputClasses;
using ReactiveUI;
using System;
using System.Xml.Schema;
namespace LogicClasses
{
    public class SvodSumGPH {

        /// <summary>
        /// Сумма по базам 120+130+140
        /// </summary>
        public decimal N150 { get; set; }
        /// <summary>
        /// Сумма по базам 120 (только ГПХ)+130+140
        /// </summary>
        public decimal N150_With_Out_OtherBases { get; set; }
        /// <summary>
        /// Сумма по базе 120 только по договорам ГПХ
        /// </summary>
        public decimal N120_GPHOnly { get; set; }
        /// <summary>
        /// Part of N120 taken from records with income code 6027 and deduction code 427; each such
        /// record adds the smaller of its two amounts to both this and N120.
        /// </summary>
        public decimal N120_Mining { get; set; }
        /// <summary>
        /// Part of N120 taken from records with income code 6035 and deduction code 435,
        /// accumulated the same way as N120_Mining.
        /// </summary>
        public decimal N120_NumericCurr { get; set; }
        /// <summary>
        /// Сумма по базе 120
        /// </summary>
        public decimal N120 { get; set; }
        /// <summary>
        /// Сумма по базе 130
        /// </summary>
        public decimal N130 { get; set; }
        /// <summary>
        /// Сумма по базе 140
        /// </summary>
        public decimal N140 { get; set; }

        public SvodSumGPH()
        {
            // Reset puts every total at zero, so an object read before either form method runs
            // reports zeros.
            Reset();
        }

        /// <summary>
        /// Code 2010 records with deduction 403 or 406 from all three lists of one source are
        /// summed into local totals, and only after all three lists are read is the smaller of the
        /// two totals added to N120 and N120_GPHOnly; the other matched codes are capped record by
        /// record.
        /// </summary>
        public  void FormSvodSum(ObservableCollection<SourseInfo> RFSourses)
        {
            // Clearing first keeps a second call from adding to the totals of the first.
            Reset();
            foreach (SourseInfo source in RFSourses)
            {
                // These locals restart for every source, so the cap at the end of the loop body
                // applies to one source's pooled amounts and never across sources.
                decimal GPHIncomeSum = 0;
                decimal GPHSubtractSum = 0;
                // A record whose codes match none of the branches below adds nothing to any total.
                foreach (Income13 inc in source.Income13List)
                {
                    if (inc.IncomeCod == "2010")
                    {
                        if ((inc.SubtractCod == "403") || inc.SubtractCod == "406")
                        {
                            GPHIncomeSum += inc.IncomeSum;
                            GPHSubtractSum += inc.SubtractSum;
                            // Once a record is counted, continue ends work on it; the later
                            // branches test other income codes and could not match it anyway.
                            continue;
                        }
                    }
                    if (inc.IncomeCod == "6027")
                    {
                        if (inc.SubtractCod == "427")
                        {
                            // Unlike the pooled 2010 records, this cap is per record: income 100
                            // with deduction 130 adds 100.
                            N120_Mining += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            N120 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            continue;
                        }
                    }
                    if (inc.IncomeCod == "6035")
                    {
                        if (inc.SubtractCod == "435")
                        {
                            N120_NumericCurr += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            N120 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            continue;
                        }
                    }
                    // Any of the nine codes 2201 to 2209 can feed N130 through deduction 404 or
                    // N140 through deduction 405; other deduction codes add nothing here.
                    if (inc.IncomeCod == "2201" || inc.IncomeCod == "2202" || inc.IncomeCod == "2203" || inc.IncomeCod == "2204" || inc.IncomeCod == "2205" || inc.IncomeCod == "2206" || inc.IncomeCod == "2207" || inc.IncomeCod == "2208" || inc.IncomeCod == "2209")
                    {
                        if (inc.SubtractCod == "404")
                        {
                            N130 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        }
                        if (inc.SubtractCod == "405")
                        {
                            N140 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        }
                    }
                }
                // Same matching as the first list; the 2010 amounts keep adding to the same local
                // totals of this source.
                foreach (Income15 inc in source.Income15List)
                {
                    if (inc.IncomeCod == "2010")
                    {
                        if ((inc.SubtractCod == "403") || inc.SubtractCod == "406")
                        {
                            GPHIncomeSum += inc.IncomeSum;
                            GPHSubtractSum += inc.SubtractSum;
                            continue;
                        }
                    }
                    if (inc.IncomeCod == "6027")
                    {
                        if (inc.SubtractCod == "427")
                        {
                            N120_Mining += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            N120 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            continue;
                        }
                    }
                    if (inc.IncomeCod == "6035")
                    {
                        if (inc.SubtractCod == "435")
                        {
                            N120_NumericCurr += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            N120 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            continue;
                        }
                    }
                    if (inc.IncomeCod == "2201" || inc.IncomeCod == "2202" || inc.IncomeCod == "2203" || inc.IncomeCod == "2204" || inc.IncomeCod == "2205" || inc.IncomeCod == "2206" || inc.IncomeCod == "2207" || inc.IncomeCod == "2208" || inc.IncomeCod == "2209")
                    {
                        if (inc.SubtractCod == "404")
                        {
                            N130 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        }
                        if (inc.SubtractCod == "405")
                        {
                            N140 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        }
                    }
                }
                // Third list, same rules; its 2010 amounts join the pool before the per-source cap
                // below.
                foreach (Income182022 inc in source.Income182022List)
                {
                    if (inc.IncomeCod == "2010")
                    {
                        if ((inc.SubtractCod == "403") || inc.SubtractCod == "406")
                        {
                            GPHIncomeSum += inc.IncomeSum;
                            GPHSubtractSum += inc.SubtractSum;
                            continue;
                        }
                    }
                    if (inc.IncomeCod == "6027")
                    {
                        if (inc.SubtractCod == "427")
                        {
                            N120_Mining += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            N120 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            continue;
                        }
                    }
                    if (inc.IncomeCod == "6035")
                    {
                        if (inc.SubtractCod == "435")
                        {
                            N120_NumericCurr += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            N120 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            continue;
                        }
                    }
                    if (inc.IncomeCod == "2201" || inc.IncomeCod == "2202" || inc.IncomeCod == "2203" || inc.IncomeCod == "2204" || inc.IncomeCod == "2205" || inc.IncomeCod == "2206" || inc.IncomeCod == "2207" || inc.IncomeCod == "2208" || inc.IncomeCod == "2209")
                    {
                        if (inc.SubtractCod == "404")
                        {
                            N130 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        }
                        if (inc.SubtractCod == "405")
                        {
                            N140 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        }
                    }
                }
                // Pooling before the cap changes the result: records of income 100 with deduction
                // 30 and income 50 with deduction 200 give totals 150 and 230, so 150 is added,
                // whereas capping each record would give 30 + 50 = 80.
                N120 += Math.Min(GPHIncomeSum, GPHSubtractSum);
                N120_GPHOnly += Math.Min(GPHIncomeSum, GPHSubtractSum);
                
            }
            // Both totals are set after every source is summed. Example: N120_GPHOnly 150,
            // N120_Mining 20, N120_NumericCurr 0, N130 10 and N140 5 give N120 170, N150 185 and
            // N150_With_Out_OtherBases 165, the latter leaving out the mining and numeric-currency
            // parts.
            N150 = N120 + N130 + N140;
            N150_With_Out_OtherBases = N120_GPHOnly + N130 + N140;
        }

        /// <summary>
        /// Same classification as FormSvodSum over one flat list, but every record is capped on its
        /// own, 2010 records included, and the income side is IncomeRoubleSum rather than
        /// IncomeSum.
        /// </summary>
        public  void FormSvodSum_In(ObservableCollection<CurrencyIncome> curIncomes)
        {
            Reset();
            foreach (CurrencyIncome curInc in curIncomes)
                {
                    if (curInc.IncomeCod == "2010")
                    {
                        if ((curInc.SubtractCod == "403") || curInc.SubtractCod == "406")
                        {
                            // With no pooling, income 100 with deduction 30 and income 50 with
                            // deduction 200 add 30 + 50 = 80 here.
                            N120_GPHOnly += Math.Min(curInc.SubtractSum, curInc.IncomeRoubleSum);
                            N120 += Math.Min(curInc.SubtractSum, curInc.IncomeRoubleSum);
                            continue;
                        }
                    }
                    if (curInc.IncomeCod == "6027")
                    {
                        if (curInc.SubtractCod == "427")
                        {
                            N120_Mining += Math.Min(curInc.SubtractSum, curInc.IncomeRoubleSum);
                            N120 += Math.Min(curInc.SubtractSum, curInc.IncomeRoubleSum);
                            continue;
                        }
                    }
                    if (curInc.IncomeCod == "6035")
                    {
                        if (curInc.SubtractCod == "435")
                        {
                            N120_NumericCurr += Math.Min(curInc.SubtractSum, curInc.IncomeRoubleSum);
                            N120 += Math.Min(curInc.SubtractSum, curInc.IncomeRoubleSum);
                            continue;
                        }
                    }
                    if (curInc.IncomeCod == "2201" || curInc.IncomeCod == "2202" || curInc.IncomeCod == "2203" || curInc.IncomeCod == "2204" || curInc.IncomeCod == "2205" || curInc.IncomeCod == "2206" || curInc.IncomeCod == "2207" || curInc.IncomeCod == "2208" || curInc.IncomeCod == "2209")
                    {
                        if (curInc.SubtractCod == "404")
                        {
                            N130 += Math.Min(curInc.SubtractSum, curInc.IncomeRoubleSum);
                        }
                        if (curInc.SubtractCod == "405")
                        {
                            N140 += Math.Min(curInc.SubtractSum, curInc.IncomeRoubleSum);
                        }
                    }
                }
            // Derived the same way as at the end of FormSvodSum, after every record has been read.
            N150 = N120 + N130 + N140;
            N150_With_Out_OtherBases = N120_GPHOnly + N130 + N140;
        }
        /// <summary>
        /// Обнуляет суммы вычетов
        /// </summary>
        private void Reset()
        {
            // All eight totals are cleared, the two derived ones included, because the form
            // methods only add to the parts.
            N120 = 0;
            N120_GPHOnly = 0;
            N120_Mining = 0;
            N120_NumericCurr = 0;
            N130 = 0;
            N140 = 0;
            N150 = 0;
            N150_With_Out_OtherBases = 0;
        }
        /// <summary>
        /// Фэйковые данные
        /// </summary>
        public void FakeList()
        {
            // Only these four totals are set, with N150 equal to their sum 10 + 20 + 30;
            // N120_GPHOnly, the other N120 parts and N150_With_Out_OtherBases keep whatever values
            // they already had.
            N120 = 10;
            N130 = 20;
            N140 = 30;
            N150 = 60;
        }
    }
}
