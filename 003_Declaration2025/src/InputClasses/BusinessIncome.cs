/*
 * Describes one business activity entry: its type, income and expense totals with a breakdown of
 * expenses, per-quarter sums and per-month arrays. Instances are created by Business.AddBusiness
 * and start with every amount at zero.
 */
namespace InputClasses 
{
    public class BusinessIncome
    {
        public ActivityTypeEnum ActivityType {get; set;}
        public bool IsNorm {get; set;}
        public bool IsStandart;
        public decimal IncomeSum { get; set; }
        public decimal ExpenseSum { get; set;   }
        public decimal MaterialExpenses { get; set; }
        public decimal LabourPayments { get; set; }
        public decimal Amortization { get; set; }
        public decimal MiscellaneousCost { get; set; }
        public decimal Insurance430 { get; set; }

        public decimal IncomeSumKv1 { get; set; }
        public decimal IncomeSumKv2 { get; set; }
        public decimal IncomeSumKv3 { get; set; }
        public decimal IncomeSumKv4 { get; set; }

        public decimal ExpenseSumKv1 { get; set; }
        public decimal ExpenseSumKv2 { get; set; }
        public decimal ExpenseSumKv3 { get; set; }
        public decimal ExpenseSumKv4 { get; set; }

        /// <summary>
        /// Each of the three month arrays is allocated with 12 elements in the constructor, so
        /// indices 0 to 11 are valid; the quarterly and total fields are stored separately and are
        /// not derived from these arrays here.
        /// </summary>
        public decimal[] IncomeByMonth { get; set; }
        public decimal[] ExpenseByMonth { get; set; }
        public bool[] StatusByMonth { get; set; }

        


        public BusinessIncome()
        {
            // A new entry defaults to the Predp activity type, with IsNorm set and IsStandart
            // cleared.
            ActivityType = ActivityTypeEnum.Predp;
            IsNorm = true;
            IsStandart = false;
            IncomeByMonth = new decimal[12];
            ExpenseByMonth = new decimal[12];
            StatusByMonth = new bool[12];

            IncomeSum = 0;
            ExpenseSum = 0;
            MaterialExpenses = 0;
            LabourPayments = 0;
            Amortization = 0;
            MiscellaneousCost = 0;
            Insurance430 = 0;

            IncomeSumKv1 = 0;
            IncomeSumKv2 = 0;
            IncomeSumKv3 = 0;
            IncomeSumKv4 = 0;

            ExpenseSumKv1 = 0;
            ExpenseSumKv2 = 0;
            ExpenseSumKv3 = 0;
            ExpenseSumKv4 = 0;
        }
    }
}
