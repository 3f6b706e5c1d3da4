/*
 * Totals business income and expense from Business.BusinessIncomeList for the year and per
 * quarter, and copies the actual advance payments from the same Business object. MakeList zeroes
 * the totals first and caps the yearly expense at the yearly income.
 */
using InputClasses;

namespace LogicClasses
{
    public class SvodSumPril3
    {
        //Всякие общие итоги
        public decimal SumDohItogo { get; set; }
        public decimal SumRashItogo { get; set; }
        public decimal SumFakUlpAvans { get; set; }
        public decimal SumDoh1kv { get; set; }
        public decimal SumRash1kv { get; set; }
        public decimal SumDoh2kv { get; set; }
        public decimal SumRash2kv { get; set; }
        public decimal SumDoh3kv { get; set; }
        public decimal SumRash3kv { get; set; }
        public decimal SumDoh4kv { get; set; }
        public decimal SumRash4kv { get; set; }

        public SvodSumPril3()
        {
            Reset();
        }

        public void MakeList(Business bus)
        {
            Reset();
            // Each entry adds to the yearly totals and to all four quarterly ones; an empty list
            // leaves every total at zero.
            foreach (var bi in bus.BusinessIncomeList)
            {
                SumRashItogo += bi.ExpenseSum;
                SumDohItogo += bi.IncomeSum;
                SumDoh1kv += bi.IncomeSumKv1;
                SumDoh2kv += bi.IncomeSumKv2;
                SumDoh3kv += bi.IncomeSumKv3;
                SumDoh4kv += bi.IncomeSumKv4;

                SumRash1kv += bi.ExpenseSumKv1;
                SumRash2kv += bi.ExpenseSumKv2;
                SumRash3kv += bi.ExpenseSumKv3;
                SumRash4kv += bi.ExpenseSumKv4;
            }
            //Считаем аванс
            SumFakUlpAvans = bus.ActualPayments;
            //Чтобы расходы не выходили за рамкаи доходов
            if (SumRashItogo > SumDohItogo)
            {
                // Only the yearly total is capped: expenses of 120 against income of 100 become
                // 100, while the quarterly expense totals stay as summed.
                SumRashItogo = SumDohItogo;
            }

        }

        /// <summary>
        /// SumFakUlpAvans isn't cleared here; MakeList overwrites it.
        /// </summary>
        private void Reset()
        {
            SumDohItogo = 0;
            SumRashItogo = 0;
            SumDoh1kv = 0;
            SumDoh2kv = 0;
            SumDoh3kv = 0;
            SumDoh4kv = 0;
            SumRash1kv = 0;
            SumRash2kv = 0;
            SumRash3kv = 0;
            SumRash4kv = 0;
        }

        /// <summary>
        /// Sets the totals to fixed sample values without reading any Business data.
        /// </summary>
        public void FakeList()
        {
            SumDohItogo = 50;
            SumRashItogo = 10;
            SumDoh1kv = 10;
            SumDoh2kv = 20; 
            SumDoh3kv = 30;
            SumDoh4kv = 40;
            SumRash1kv = 1;
            SumRash2kv = 2;
            SumRash3kv = 3;
            SumRash4kv = 4;
        }
    }
}
