/*
 * Aggregates deduction and income amounts from a set of income sources and an optional set of
 * foreign-currency incomes into one set of decimal totals. MakeList clears every total through
 * Reset. It then walks each source's four income lists and after that the currency incomes. For
 * each row it matches the income code and, for most codes, a paired subtract code, then adds the
 * matched amount to one total. Once all rows are summed it applies fixed caps, folds some partial
 * totals into S110, and derives S120, ToR2_10 and To_rasch_base_in_7 from the capped values;
 * FakeList instead writes fixed small numbers into some totals.
 */
using System.Collections.ObjectModel;
using InputClasses;

namespace LogicClasses;

/// <summary>
/// Holds the totals as public settable properties, so any caller can overwrite them between calls;
/// MakeList recomputes all of them from zero each time it runs.
/// </summary>
public class SvodSumPril4
{
    /// <summary>
    /// N0_to_1 and N0_to_030 receive the split of each source's CorpIncomeTaxSum and
    /// CorpIncomeTaxSum15 by the 1010 and 3031 income amounts computed in MakeList.
    /// </summary>
    public decimal N0_to_1 { get; set; }
    public decimal N0_to_030 { get; set; }
    public decimal S10 { get; set; }
    public decimal S20 { get; set; }
    /// <summary>
    /// N20_to_003, N20_to_018 and N20_to_044 are summed into S20 before capping; N20_to_018 and
    /// N20_to_003 are then capped themselves so that together they do not exceed 4000.
    /// </summary>
    public decimal N20_to_003 { get; set; }
    /// <summary>
    /// S105 collects SubtractSum for codes 2792/2793 paired with 513 or 514, while Doh105 collects
    /// the income of those codes whatever the subtract code; Doh105 later serves as an upper bound
    /// for S105.
    /// </summary>
    public decimal S105 { get; set; }
    public decimal Doh105 { get; set; }
    public decimal N20_to_018 { get; set; }
    public decimal N20_to_044 { get; set; }
    public decimal S30 { get; set; }
    public decimal S40 { get; set; }
    public decimal S50 { get; set; }
    public decimal S60 { get; set; }
    public decimal S70 { get; set; }
    public decimal S80 { get; set; }
    public decimal S90 { get; set; }
    public decimal S100 { get; set; }

    /// <summary>
    /// S110 is filled during the loops and then raised by N110_to_14, N110_to_15 and the capped
    /// N110_1243 at the end of MakeList, so it holds its final value only after MakeList returns.
    /// </summary>
    public decimal S110 { get; set; }

    /// <summary>
    /// Parts that feed S110 by income code; N110_to_10 and N110_1243 also enter ToR2_10, while
    /// N110_to_2, N110_to_19 and N110_to_025 appear only inside S110.
    /// </summary>
    public decimal N110_to_2 { get; set; }
    public decimal N110_1243 { get; set; }
    public decimal N110_to_10 { get; set; }
    public decimal N110_to_14 { get; set; }
    public decimal N110_to_15 { get; set; }
    public decimal N110_to_19 { get; set; }
    public decimal N110_to_025 { get; set; }
    /// <summary>
    /// To_rasch_base_in_7 and ToR2_10 are derived only at the end of MakeList from totals that are
    /// already capped.
    /// </summary>
    public decimal To_rasch_base_in_7 { get; set; }
    public decimal ToR2_10 { get; set; }
    public decimal S120 { get; set; }


    /// <summary>
    /// Zeroes the totals so that repeated MakeList calls on the same instance do not accumulate on
    /// top of earlier results.
    /// </summary>
    private void Reset()
    {
        N0_to_1 = 0;
        N0_to_030 = 0;
        S10 = 0;
        S20 = 0;
        N20_to_003 = 0;
        N20_to_018 = 0;
        N20_to_044 = 0;
        S30 = 0;
        S40 = 0;
        S50 = 0;
        S60 = 0;
        S70 = 0;
        S80 = 0;
        S90 = 0;
        S100 = 0;
        S10 = 0;
        S110 = 0;
        S105 = 0;
        Doh105 = 0;
        N110_to_2 = 0;
        N110_1243 = 0;
        N110_to_10 = 0;
        N110_to_14 = 0;
        N110_to_15 = 0;
        N110_to_19 = 0;
        N110_to_025 = 0;
        To_rasch_base_in_7 = 0;
        S120 = 0;
        ToR2_10 = 0;
    }

    /// <summary>
    /// Sums all matching rows into the totals, then caps and combines them. RFSourses is enumerated
    /// without a null check, so it must not be null; curIncomes may be null and is then skipped.
    /// ogrFrom8 is used only as one more upper bound for S105. Most codes add Math.Min(SubtractSum,
    /// IncomeSum), so a row never contributes more than its own income: a deduction of 5000 on an
    /// income of 3000 adds 3000.
    /// </summary>
    public void MakeList(ObservableCollection<SourseInfo> RFSourses, ObservableCollection<CurrencyIncome> curIncomes,
        decimal ogrFrom8)
    {
        // Per-source state for splitting the corporate income tax: whether any 1010 or 3031 row
        // was seen in the current list, and their summed amounts. They are false and zero at the
        // start of every source, because they are cleared after the Income15List split and the
        // later lists never set them.
        var any1010 = false;
        var any3031 = false;
        decimal sum1010 = 0;
        decimal sum3031 = 0;
        decimal s1;
        // Reset must run before any accumulation, because every total below is built with +=.
        Reset();
        foreach (var si in RFSourses)
        {
            // Income13List rows. Here the 2790/2799/2650/2651 group adds its income
            // unconditionally; in the other lists it requires a non-empty subtract code other than
            // "0".
            foreach (var inc in si.Income13List)
            {
                switch (inc.IncomeCod)
                {
                    // Each such case adds to its total only when the subtract code matches the one
                    // paired with that income code; a row with any other subtract code contributes
                    // nothing.
                    case "2762":
                        if (inc.SubtractCod == "508") S10 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2720":
                        if (inc.SubtractCod == "501") N20_to_018 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2721":
                        if (inc.SubtractCod == "501") N20_to_003 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2730":
                        if (inc.SubtractCod == "502") S30 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2760":
                        if (inc.SubtractCod == "503") S40 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2770":
                        if (inc.SubtractCod == "504") S50 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2761":
                        if (inc.SubtractCod == "506") S70 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "3011":
                        if (inc.SubtractCod == "511") S80 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2763":
                        if (inc.SubtractCod == "512") S90 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "1211":
                        if (inc.SubtractCod == "510") S100 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "1010":
                        any1010 = true;
                        // For 1010 only the income counts. For 3031 below, the amount is income
                        // minus deduction, which can be negative.
                        sum1010 += inc.IncomeSum;
                        break;
                    case "3031":
                        any3031 = true;
                        sum3031 += inc.IncomeSum - inc.SubtractSum;
                        break;
                    case "2790":
                    case "2799":
                    case "2650":
                    case "2651":
                        S110 += inc.IncomeSum;
                        N110_to_10 += inc.IncomeSum;
                        break;
                    case "3010":
                        if (inc.SubtractCod == "280")
                        {
                            S110 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            N110_to_2 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        }

                        break;
                    case "4800":
                        if (inc.SubtractCod == "620")
                        {
                            S110 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            N110_to_10 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        }

                        break;
                    case "6014":
                        if (inc.SubtractCod == "914") N110_to_14 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2792":
                    case "2793":
                        // Only a 513 or 514 subtract code adds the deduction to S105, and it is
                        // added whole rather than limited by the row's income; Doh105 receives the
                        // income of every 2792/2793 row.
                        if (inc.SubtractCod == "513" | inc.SubtractCod == "514")
                            S105 += inc.SubtractSum;
                        Doh105 += inc.IncomeSum;
                        break;
                    case "1243":
                        if (inc.SubtractCod == "518") N110_1243 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                }
            }

            // Splits the source's CorpIncomeTaxSum between N0_to_1 and N0_to_030 in proportion to
            // the 1010 and 3031 amounts. Example: tax 1000, sum1010 300 and sum3031 100 give s1 =
            // round(1000*300/400) = 750 to N0_to_1 and 250 to N0_to_030. If only one of the codes
            // appeared, the whole tax goes to its total; if neither appeared, the tax is not added
            // anywhere.
            if (any1010 && any3031)
            {
                if (sum1010 > 0)
                {
                    // A negative 3031 net amount is treated as zero, which sends the whole tax to
                    // N0_to_1. Together with sum1010 > 0 it also keeps the divisor positive.
                    if (sum3031 < 0)
                        sum3031 = 0;
                    // Rounds to whole units away from zero, so 0.5 becomes 1. Because the 030
                    // share is taken as the remainder, the two shares add up exactly to the tax.
                    s1 = Math.Round(si.CorpIncomeTaxSum * sum1010 / (sum1010 + sum3031), MidpointRounding.AwayFromZero);
                    N0_to_1 += s1;
                    N0_to_030 += si.CorpIncomeTaxSum - s1;
                }
                else
                {
                    // When 3031 is present but the 1010 sum is zero or negative, the whole tax
                    // goes to N0_to_030.
                    N0_to_030 += si.CorpIncomeTaxSum;
                }
            }
            else if (any1010)
                N0_to_1 += si.CorpIncomeTaxSum;
            else if (any3031)
                N0_to_030 += si.CorpIncomeTaxSum;

            // Clears the split state so that Income15List is split on its own amounts, not on
            // those carried over from Income13List.
            any1010 = false;
            any3031 = false;
            sum1010 = 0;
            sum3031 = 0;
            s1 = 0;
            // Handled like Income13List, with two differences: the 2790 group needs a non-empty
            // subtract code other than "0", and 6015/915 feeds N110_to_15. Its tax split uses
            // CorpIncomeTaxSum15.
            foreach (var inc in si.Income15List)
            {
                switch (inc.IncomeCod)
                {
                    case "2762":
                        if (inc.SubtractCod == "508") S10 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2720":
                        if (inc.SubtractCod == "501") N20_to_018 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2721":
                        if (inc.SubtractCod == "501") N20_to_003 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2730":
                        if (inc.SubtractCod == "502") S30 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2760":
                        if (inc.SubtractCod == "503") S40 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2770":
                        if (inc.SubtractCod == "504") S50 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2761":
                        if (inc.SubtractCod == "506") S70 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "3011":
                        if (inc.SubtractCod == "511") S80 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2763":
                        if (inc.SubtractCod == "512") S90 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "1211":
                        if (inc.SubtractCod == "510") S100 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "1010":
                        any1010 = true;
                        sum1010 += inc.IncomeSum;
                        break;
                    case "3031":
                        any3031 = true;
                        sum3031 += inc.IncomeSum - inc.SubtractSum;
                        break;
                    case "2790":
                    case "2650":
                    case "2651":
                    case "2799":
                        if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                        {
                            S110 += inc.IncomeSum;
                            N110_to_10 += inc.IncomeSum;
                        }

                        break;
                    case "3010":
                        if (inc.SubtractCod == "280")
                        {
                            S110 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            N110_to_2 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        }

                        break;
                    case "4800":
                        if (inc.SubtractCod == "620")
                        {
                            S110 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            N110_to_10 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        }

                        break;
                    case "6014":
                        if (inc.SubtractCod == "914") N110_to_14 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "6015":
                        if (inc.SubtractCod == "915") N110_to_15 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2792":
                    case "2793":
                        if (inc.SubtractCod == "513" | inc.SubtractCod == "514")
                            S105 += inc.SubtractSum;
                        Doh105 += inc.IncomeSum;
                        break;
                    case "1243":
                        if (inc.SubtractCod == "518") N110_1243 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                }
            }

            if (any1010 && any3031)
            {
                if (sum1010 > 0)
                {
                    if (sum3031 < 0)
                        sum3031 = 0;
                    s1 = Math.Round(si.CorpIncomeTaxSum15 * sum1010 / (sum1010 + sum3031),
                        MidpointRounding.AwayFromZero);
                    N0_to_1 += s1;
                    N0_to_030 += si.CorpIncomeTaxSum15 - s1;
                }
                else
                {
                    N0_to_030 += si.CorpIncomeTaxSum15;
                }
            }
            else if (any1010)
                N0_to_1 += si.CorpIncomeTaxSum15;
            else if (any3031)
                N0_to_030 += si.CorpIncomeTaxSum15;

            // Clearing here also leaves the flags false for the next source, since the remaining
            // two lists do not use them.
            any1010 = false;
            any3031 = false;
            sum1010 = 0;
            sum3031 = 0;
            s1 = 0;
            // Income182022List has no tax split and no cases for 2720/2721, 2792/2793, 6014 or
            // 6015, so rows with those codes are ignored.
            foreach (var inc in si.Income182022List)
            {
                switch (inc.IncomeCod)
                {
                    case "2762":
                        if (inc.SubtractCod == "508") S10 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2730":
                        if (inc.SubtractCod == "502") S30 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2760":
                        if (inc.SubtractCod == "503") S40 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2770":
                        if (inc.SubtractCod == "504") S50 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2761":
                        if (inc.SubtractCod == "506") S70 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "3011":
                        if (inc.SubtractCod == "511") S80 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2763":
                        if (inc.SubtractCod == "512") S90 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "1211":
                        if (inc.SubtractCod == "510") S100 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2790":
                    case "2799":
                    case "2650":
                    case "2651":
                        if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                        {
                            S110 += inc.IncomeSum;
                            N110_to_10 += inc.IncomeSum;
                        }

                        break;
                    case "3010":
                        if (inc.SubtractCod == "280")
                        {
                            S110 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            N110_to_2 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        }

                        break;
                    case "4800":
                        if (inc.SubtractCod == "620")
                        {
                            S110 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            N110_to_10 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        }

                        break;
                    case "1243":
                        if (inc.SubtractCod == "518") N110_1243 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                }
            }

            // IncomeOtherList differs from the lists above: 2720 and 2721 both go to N20_to_044,
            // 2740/505 feeds S60, and 4800/620 goes to N110_to_025 instead of N110_to_10. In
            // addition, 2620 adds its whole income to S110 and N110_to_19 with no subtract code
            // check.
            foreach (var inc in si.IncomeOtherList)
            {
                switch (inc.IncomeCod)
                {
                    case "2762":
                        if (inc.SubtractCod == "508") S10 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2720":
                    case "2721":
                        if (inc.SubtractCod == "501") N20_to_044 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2730":
                        if (inc.SubtractCod == "502") S30 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2760":
                        if (inc.SubtractCod == "503") S40 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2770":
                        if (inc.SubtractCod == "504") S50 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2740":
                        if (inc.SubtractCod == "505") S60 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2761":
                        if (inc.SubtractCod == "506") S70 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "3011":
                        if (inc.SubtractCod == "511") S80 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2763":
                        if (inc.SubtractCod == "512") S90 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "1211":
                        if (inc.SubtractCod == "510") S100 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                    case "2790":
                    case "2799":
                    case "2650":
                    case "2651":
                        if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                        {
                            S110 += inc.IncomeSum;
                            N110_to_10 += inc.IncomeSum;
                        }

                        break;
                    case "3010":
                        if (inc.SubtractCod == "280")
                        {
                            S110 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            N110_to_2 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        }

                        break;
                    case "4800":
                        if (inc.SubtractCod == "620")
                        {
                            S110 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                            N110_to_025 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        }

                        break;
                    case "2620":
                        S110 += inc.IncomeSum;
                        N110_to_19 += inc.IncomeSum;
                        break;
                    case "1243":
                        if (inc.SubtractCod == "518") N110_1243 += Math.Min(inc.SubtractSum, inc.IncomeSum);
                        break;
                }
            }
        }

        // Currency incomes use IncomeRoubleSum in place of IncomeSum, both in the limit and in the
        // plain income additions, while SubtractSum is used as is. There is no 1243, 6014 or 6015
        // case here, and 4800/620 goes to N110_to_025 as in IncomeOtherList.
        if (curIncomes != null)
            foreach (var inc in curIncomes)
                switch (inc.IncomeCod)
                {
                    case "2762":
                        if (inc.SubtractCod == "508") S10 += Math.Min(inc.SubtractSum, inc.IncomeRoubleSum);
                        break;
                    case "2720":
                        if (inc.SubtractCod == "501") N20_to_018 += Math.Min(inc.SubtractSum, inc.IncomeRoubleSum);
                        break;
                    case "2721":
                        if (inc.SubtractCod == "501") N20_to_003 += Math.Min(inc.SubtractSum, inc.IncomeRoubleSum);
                        break;
                    case "2730":
                        if (inc.SubtractCod == "502") S30 += Math.Min(inc.SubtractSum, inc.IncomeRoubleSum);
                        break;
                    case "2760":
                        if (inc.SubtractCod == "503") S40 += Math.Min(inc.SubtractSum, inc.IncomeRoubleSum);
                        break;
                    case "2770":
                        if (inc.SubtractCod == "504") S50 += Math.Min(inc.SubtractSum, inc.IncomeRoubleSum);
                        break;
                    case "2740":
                        if (inc.SubtractCod == "505") S60 += Math.Min(inc.SubtractSum, inc.IncomeRoubleSum);
                        break;
                    case "2761":
                        if (inc.SubtractCod == "506") S70 += Math.Min(inc.SubtractSum, inc.IncomeRoubleSum);
                        break;
                    case "3011":
                        if (inc.SubtractCod == "511") S80 += Math.Min(inc.SubtractSum, inc.IncomeRoubleSum);
                        break;
                    case "2763":
                        if (inc.SubtractCod == "512") S90 += Math.Min(inc.SubtractSum, inc.IncomeRoubleSum);
                        break;
                    case "1211":
                        if (inc.SubtractCod == "510") S100 += Math.Min(inc.SubtractSum, inc.IncomeRoubleSum);
                        break;
                    case "2790":
                    case "2799":
                    case "2650":
                    case "2651":
                        if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                        {
                            S110 += inc.IncomeRoubleSum;
                            N110_to_10 += inc.IncomeRoubleSum;
                        }

                        break;
                    case "3010":
                        if (inc.SubtractCod == "280")
                        {
                            S110 += Math.Min(inc.SubtractSum, inc.IncomeRoubleSum);
                            N110_to_2 += Math.Min(inc.SubtractSum, inc.IncomeRoubleSum);
                        }

                        break;
                    case "4800":
                        if (inc.SubtractCod == "620")
                        {
                            S110 += Math.Min(inc.SubtractSum, inc.IncomeRoubleSum);
                            N110_to_025 += Math.Min(inc.SubtractSum, inc.IncomeRoubleSum);
                        }

                        break;
                    case "2792":
                    case "2793":
                        // For foreign-currency income, S105 takes SubtractSum and Doh105 takes the
                        // rouble income amount. The final line of the method still limits it by Doh105 and
                        // the other caps.
                        if (inc.SubtractCod == "513" | inc.SubtractCod == "514")
                            S105 += inc.SubtractSum;
                        Doh105 += inc.IncomeRoubleSum;
                        break;
                }

        // S20 is taken from the uncapped parts. The parts are then capped so that N20_to_018 plus
        // N20_to_003 fits within 4000, with N20_to_018 served first. Example: 018 = 3000, 003 =
        // 2500 and 044 = 500 give S20 = 4000, N20_to_018 = 3000 and N20_to_003 = min(2500, 1000) =
        // 1000; N20_to_044 keeps 500.
        S20 = Math.Min(4000, N20_to_003 + N20_to_018 + N20_to_044);
        N20_to_018 = Math.Min(4000, N20_to_018);
        N20_to_003 = Math.Min(N20_to_003, 4000 - N20_to_018);
        // Each of these totals is capped at 4000 separately; S10 and S110 get no cap here.
        if (S30 > 4000) S30 = 4000;
        if (S40 > 4000) S40 = 4000;
        if (S50 > 4000) S50 = 4000;
        if (S60 > 4000) S60 = 4000;
        if (S70 > 4000) S70 = 4000;
        if (S80 > 4000) S80 = 4000;
        if (S90 > 4000) S90 = 4000;
        // S100 has its own higher cap of 12000.
        if (S100 > 12000) S100 = 12000;
        // S105 is limited by the collected income Doh105, by 50000000 and by ogrFrom8, whichever
        // is smallest. Example: S105 = 800, Doh105 = 600 and ogrFrom8 = 500 give 500.
        S105 = Math.Min(Math.Min(S105, Doh105), Math.Min(50000000m, ogrFrom8));
        // N110_1243 is capped before it is added to S110 and ToR2_10, so both see the capped
        // amount.
        if (N110_1243 > 30000000) N110_1243 = 30000000;
        // These three parts enter S110 only here, not in the loops, so this line must stay after
        // the N110_1243 cap for S110 to hold the capped amount.
        S110 += N110_to_14 + N110_to_15 + N110_1243;

        // Must be computed after all caps, because it sums the capped totals; N0_to_1 and
        // N0_to_030 are not part of it.
        S120 = S10 + S20 + S30 + S40 + S50 + S60 + S70 + S80 + S90 + S100 + S110 + S105;

        // Uses N20_to_044 but not S20, N20_to_003 or N20_to_018. It leaves out S60, S80 and S105,
        // and every N110 part except N110_to_10 and N110_1243.
        ToR2_10 = S10 + N20_to_044 + S30 + S40 + S50 + S70 + S90 + S100 + N110_to_10 + N110_1243;

        // Adds the capped N20_to_018 to ToR2_10, so it depends on ToR2_10 being computed first.
        To_rasch_base_in_7 = ToR2_10 + N20_to_018;
    }

    /// <summary>
    /// Writes fixed values into several totals without calling Reset or running MakeList. Totals it
    /// does not set keep whatever they held before, and no derived total such as S120 is
    /// recomputed.
    /// </summary>
    public void FakeList()
    {
        S100 = 1;
        S110 = 2;
        S10 = 3;
        S20 = 4;
        S30 = 5;
        S90 = 6;
        S40 = 7;
        S50 = 8;
        S60 = 9;
        S70 = 10;
        S80 = 11;
        N0_to_1 = 0;
        N0_to_030 = 0;
    }
}
