/*
 * Computes yearly and quarterly totals of standard and child deductions from income rows and
 * business income. FormSvodSum is the single entry point: it calls Reset, then builds four
 * 12-month working arrays from the primary-work sources in sou and the IsStandart business entries
 * in bus. It then adds fixed monthly amounts to the per-kind sums for each month that has
 * qualifying income and matching options in sd. A running 450000 threshold over the limit array
 * clears later months before child amounts are added. FormKv spreads amounts into the four
 * quarterly sums, and every call to it is gated on months where a standard business entry reported
 * status. Finally SumStWithLim caps the total of all deduction sums by the year's net income.
 */
namespace LogicClasses {
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using InputClasses;

    /// <summary>
    /// Сводная сумма по вычетам для всех источников
    /// </summary>
    public class SvodSumE
    {
        /// <summary>
        /// Признак необходимости дальнейших расчетов
        /// </summary>
        public bool IsRecount { get; set; }

        /// <summary>
        /// Стандартные вычеты по п.1 - 3000
        /// </summary>
        public decimal SumStandVych2_1 { get; set; }

        /// <summary>
        /// Стандартные вычеты по п.2 - 500
        /// </summary>
        public decimal SumStandVych2_2 { get; set; }

        /// <summary>
        /// Стандартные вычеты по ГТО - 18000
        /// </summary>
        public decimal SumStandVych2_2dot1 { get; set; }

        /// <summary>
        /// Сумма на собственного ребенка (1400 / 2800 / 6000)
        /// </summary>
        public decimal SumStVychRebenok { get; set; }

        /// <summary>
        /// Сумма на собственного ребенка по одиночному родителю (2800 / 5600 / 12000)
        /// </summary>
        public decimal SumStVychRebenokOdinRoditel { get; set; }

        /// <summary>
        /// Сумма на собственного ребенка инвалида 
        /// </summary>
        public decimal SumStVychRebenokInvalid { get; set; }

        /// <summary>
        /// Сумма на собственного ребенка по одиночному родителю инвалида
        /// </summary>
        public decimal SumStVychRebenokInvalidOdinRoditel { get; set; }

        /// <summary>
        /// Общая сумма вычета по дальнейшем дохода с учетом лимита
        /// 1) стандартные = сумма стандартных вычетов
        /// 2) на детей = сумма вычетов на детей
        /// Как вычисляется:
        /// 1) проверяем общий лимит только по строкам "Доходы" 
        /// 2) расчет общей суммы вычета по п.1 и п.2 = (п.2.1 + п.2.2) + (п.2.3 + п.2.4 ... + п.2.n) с учетом общего лимита
        /// </summary>
        public decimal SumStWithLim { get; set; } = decimal.Zero;
        /// <summary>
        /// Сумма вычетов в 1-м квартале
        /// </summary>
        public decimal SumST_kv1 { get; set; } = decimal.Zero;
        /// <summary>
        /// Сумма вычетов во 2-м квартале
        /// </summary>
        public decimal SumST_kv2 { get; set; } = decimal.Zero;
        /// <summary>
        /// Сумма вычетов в 3-м квартале
        /// </summary>
        public decimal SumST_kv3 { get; set; } = decimal.Zero;
        /// <summary>
        /// Сумма вычетов в 4-м квартале
        /// </summary>
        public decimal SumST_kv4 { get; set; } = decimal.Zero;

        /// <summary>
        /// Kind codes accepted for income rows. A row counts toward the monthly totals only when
        /// Common_Func.KodToVid of its IncomeCod equals one of these six strings exactly, compared
        /// with Enumerable.Contains, so case and leading zeros must match.
        /// </summary>
        static readonly string[] RightBase = { "010", "008", "036", "037", "018", "025" };

        /// <summary>
        /// Leaves every sum at its default zero and prepares nothing else, because FormSvodSum
        /// starts with Reset; one instance may therefore be recomputed repeatedly.
        /// </summary>
        public SvodSumE() {  }

        /// <summary>
        /// Adds sum to the quarterly total for zero-based month index i, three months per quarter:
        /// 0–2 go to SumST_kv1, 3–5 to SumST_kv2, 6–8 to SumST_kv3 and 9–11 to SumST_kv4. An index
        /// outside 0–11 matches no case and the amount is silently dropped. The method only
        /// accumulates, so the quarterly sums must be zeroed by Reset before a new calculation.
        /// </summary>
        private void FormKv(int i, decimal sum) {
            // For example, FormKv(4, 2800) for May lands in SumST_kv2, and FormKv(11, 500) for
            // December lands in SumST_kv4.
            switch (i) { 
                case 0:
                case 1:
                case 2:
                    SumST_kv1 += sum;
                    break; 
                case 3:
                case 4:
                case 5:
                    SumST_kv2 += sum;
                    break; 
                case 6:
                case 7:
                case 8:
                    SumST_kv3 += sum;
                    break; 
                case 9:
                case 10:
                case 11:
                    SumST_kv4 += sum;
                    break;
            }
        } 
        /// <summary>
        /// Формирование общей суммы стандартных и дополнительных вычетов для всех источников
        /// </summary>
        /// <param name="sou">Источники</param>
        /// <param name="bus">Бизнесы</param>
        /// <param name="sd">Входные данные</param>
        /// <param name="isDeducts">Использует вычеты или нет</param>
        public void FormSvodSum(ObservableCollection<SourseInfo>? sou, Business bus, StandartDeduct sd, bool isDeducts)
        { 
            // Reset runs before any check, so even the early returns below leave every sum at zero
            // rather than holding results from a previous call; every later step only adds with
            // +=.
            Reset();

            // With deductions switched off the method stops here, leaving IsRecount false and
            // every sum zero.
            if (!isDeducts)
                return;

            // IsRecount is raised as soon as deductions are in use, before the test for chosen
            // options, so a caller sees true even when the next return leaves all sums at zero.
            IsRecount = isDeducts;

            // Nothing to compute when no standard kind is chosen, IsGTO is off and no child is
            // listed. ChildInfoList must be non-null here because Count is read.
            if (sd.Deduct218 == Deduct218.None && !sd.IsGTO && sd.ChildInfoList.Count == 0)
                return; 
            
            // Net income per month, index 0 for January: income minus subtracted amount from
            // accepted rows, plus business income minus expenses. It is summed at the end to give
            // the ceiling for SumStWithLim and is never reduced by the threshold check.
            var IntogByMonth = new decimal[12]; 
            // Per-month income that counts toward the 450000 running threshold. It holds only
            // accepted rows that pass Is8or10Vid and fail IsFullNeobl, plus all standard business
            // net income.
            var IntogByMonthForLim = new decimal[12];
            // Month eligibility flags: true where an accepted row exists in that month or a
            // standard business entry's StatusByMonth is true. The threshold check later clears
            // flags from the crossing month onward. That affects only child amounts, because the
            // standard 500 and 3000 amounts are counted before the check.
            var IntogByMonthIsNoNul = new bool[12];
            // Month flags set only from standard business StatusByMonth. Every FormKv call is
            // gated on them, so quarterly sums receive amounts only for months with business
            // status, never for months backed by income rows alone.
            var IntogByMonthIsNoNulOrdinary = new bool[12];
            // Records whether any business entry has IsStandart set; it decides whether the fixed
            // IsGTO amount is also placed into a quarter.
            var isStanBusinessIncome = false;

            // A null source collection is allowed and contributes nothing; bus and sd, by
            // contrast, are dereferenced and must be non-null.
            if (sou != null)
            {
                // Only sources flagged IsPrimaryWork are read. The rows of all other sources are
                // ignored entirely, both for the totals and for the month flags.
                foreach (var e in sou.Where(t => t.IsPrimaryWork))
                {
                    // The three income lists below are processed identically. A row's Month must
                    // be 1 to 12, because r.Month - 1 indexes 12-element arrays and any other
                    // value throws IndexOutOfRangeException.
                    foreach (var r in e.Income13List)
                    {
                        // Rows whose kind is not in RightBase are skipped; they neither add income
                        // nor mark the month.
                        if (RightBase.Contains(Common_Func.KodToVid(r.IncomeCod)))
                        {
                            // Net amount is IncomeSum minus SubtractSum. A March row of 50000 with
                            // 10000 subtracted adds 40000 to index 2. A negative result is still
                            // added.
                            IntogByMonth[r.Month - 1] += r.IncomeSum - r.SubtractSum;
                            // The month becomes eligible even when the net amount is zero or
                            // negative; the presence of an accepted row is what counts, not its
                            // size.
                            IntogByMonthIsNoNul[r.Month - 1] = true;

                            // Only rows passing both Common_Func tests feed the threshold total.
                            // An accepted row can therefore mark a month eligible while adding
                            // nothing toward the 450000 check.
                            if (Common_Func.Is8or10Vid(r.IncomeCod) && !Common_Func.IsFullNeobl(r.IncomeCod))
                                IntogByMonthForLim[r.Month - 1] += r.IncomeSum - r.SubtractSum;
                        }
                    }

                    // Handled like the list above: accepted kinds add net income, mark the month
                    // and, when both Common_Func tests pass, feed the threshold total.
                    foreach (var r in e.Income15List) 
                    {
                        if (RightBase.Contains(Common_Func.KodToVid(r.IncomeCod)))
                        {
                            IntogByMonth[r.Month - 1] += r.IncomeSum - r.SubtractSum;
                            IntogByMonthIsNoNul[r.Month - 1] = true;

                            if (Common_Func.Is8or10Vid(r.IncomeCod) && !Common_Func.IsFullNeobl(r.IncomeCod))
                                IntogByMonthForLim[r.Month - 1] += r.IncomeSum - r.SubtractSum;
                        }
                    }

                    // Third list, handled like the previous two. All three lists add into the same
                    // monthly slots, so rows from different lists in one month add up.
                    foreach (var r in e.Income182022List)
                    {
                        if (RightBase.Contains(Common_Func.KodToVid(r.IncomeCod)))
                        {
                            IntogByMonth[r.Month - 1] += r.IncomeSum - r.SubtractSum;
                            IntogByMonthIsNoNul[r.Month - 1] = true;

                            if (Common_Func.Is8or10Vid(r.IncomeCod) && !Common_Func.IsFullNeobl(r.IncomeCod))
                                IntogByMonthForLim[r.Month - 1] += r.IncomeSum - r.SubtractSum;
                        }
                    }
                }
            }

            //бизнес
            foreach (var e in bus.BusinessIncomeList)
            {
                // Business entries without IsStandart contribute nothing to any array or flag.
                if (e.IsStandart)
                {
                    // Set on the first standard entry and never cleared, so one such entry is
                    // enough to enable quarterly placement of the IsGTO amount.
                    isStanBusinessIncome = true;

                    // Each standard entry is read for all twelve months, so IncomeByMonth,
                    // ExpenseByMonth and StatusByMonth each need at least 12 elements.
                    for (int i = 0; i < 12; i++)
                    {
                        // Business net income is the month's income minus its expense. A month
                        // with 30000 income and 45000 expense lowers that month's total by 15000.
                        IntogByMonth[i] += e.IncomeByMonth[i] - e.ExpenseByMonth[i];
                        // Unlike income rows, business net income always counts toward the
                        // threshold, with no kind filter.
                        IntogByMonthForLim[i] += e.IncomeByMonth[i] - e.ExpenseByMonth[i];

                        // The flag can only be switched on. Once an income row or an earlier entry
                        // has marked the month, a false status from this entry cannot clear it.
                        if (!IntogByMonthIsNoNul[i])
                            IntogByMonthIsNoNul[i] = e.StatusByMonth[i];

                        // The quarterly flag is switched on the same one-way manner, and only
                        // business entries can set it.
                        if (!IntogByMonthIsNoNulOrdinary[i])
                            IntogByMonthIsNoNulOrdinary[i] = e.StatusByMonth[i];
                    }
                }             
            }

            // The IsGTO amount is fixed for the year and depends on no month flag and not on the
            // income threshold.
            if (sd.IsGTO)
            {
                // Assigned rather than added; because Reset has already zeroed it, repeated calls
                // give the same 18000, which also enters the cap total at the end.
                SumStandVych2_2dot1 = 18000;

                // The amount goes into a quarter only when at least one standard business entry
                // exists. KvGTO picks the quarter directly and bypasses FormKv and the month
                // flags.
                if (isStanBusinessIncome) 
                    switch (sd.KvGTO) 
                    { 
                        // KvGTO values 1 to 4 map to SumST_kv1 to SumST_kv4. Any other value
                        // matches no case, so the yearly sum still holds 18000 while no quarter
                        // receives it.
                        case 1:
                            SumST_kv1 += SumStandVych2_2dot1;
                            break;
                        case 2:
                            SumST_kv2 += SumStandVych2_2dot1;
                            break;
                        case 3:
                            SumST_kv3 += SumStandVych2_2dot1;
                            break;
                        case 4:
                            SumST_kv4 += SumStandVych2_2dot1;
                            break;
                    }
            }

            // Standard amounts depend on sd.Deduct218: either one kind for the whole year, or a
            // per-month choice when it is Dif. They are computed before the threshold check, so
            // their months are never cut by it.
            switch (sd.Deduct218) {
                // Explicitly keeps both standard sums at zero, which Reset already did. This case
                // is reachable only when IsGTO is on or a child is listed.
                case Deduct218.None:
                    SumStandVych2_1 = decimal.Zero;
                    SumStandVych2_2 = decimal.Zero;
                    break;

                // Adds 500 per eligible month to SumStandVych2_2, and separately to a quarter when
                // the month also has business status. With January to June eligible, the yearly
                // sum is 6 × 500 = 3000.
                case Deduct218.Is104:
                    for (int i = 0; i < 12; i++)
                    {
                        // Eligibility uses the unclipped flags, so all twelve months can count
                        // even if income later crosses the threshold.
                        if (IntogByMonthIsNoNul[i])
                            SumStandVych2_2 += 500;

                        // The quarterly part uses the business-only flag, so a month backed only
                        // by income rows raises the yearly sum but no quarter.
                        if (IntogByMonthIsNoNulOrdinary[i])
                            FormKv(i, 500);
                    }

                    break;

                // Same pattern with 3000 per month into SumStandVych2_1. Twelve eligible months
                // give 36000, and a quarter receives 9000 only if all three of its months have
                // business status.
                case Deduct218.Is105:
                    for (int i = 0; i < 12; i++)
                    {
                        if (IntogByMonthIsNoNul[i])
                            SumStandVych2_1 += 3000;

                        if (IntogByMonthIsNoNulOrdinary[i])
                            FormKv(i, 3000);
                    }

                    break;

                // Per-month choice: each month's own setting, sd.Jan to sd.Dec, picks 500 or 3000.
                // A setting that is neither Is104 nor Is105, such as None, adds nothing for that
                // month. The first twelve blocks fill the yearly sums and the second twelve fill
                // the quarters.
                case Deduct218.Dif:
                    // January uses flag index 0 with sd.Jan. For example, Jan = Is105 with an
                    // eligible January adds 3000 to SumStandVych2_1.
                    if (IntogByMonthIsNoNul[0])
                        switch (sd.Jan)
                        {
                            case Deduct218.Is104:
                                SumStandVych2_2 += 500;
                                break;
                            case Deduct218.Is105:
                                SumStandVych2_1 += 3000;
                                break;
                        }

                    // February uses index 1 with sd.Feb; each block below follows the same mapping
                    // with its own month setting and index.
                    if (IntogByMonthIsNoNul[1])
                        switch (sd.Feb)
                        {
                            case Deduct218.Is104:
                                SumStandVych2_2 += 500;
                                break;
                            case Deduct218.Is105:
                                SumStandVych2_1 += 3000;
                                break;
                        }

                    if (IntogByMonthIsNoNul[2])
                        switch (sd.Mar)
                        {
                            case Deduct218.Is104:
                                SumStandVych2_2 += 500;
                                break;
                            case Deduct218.Is105:
                                SumStandVych2_1 += 3000;
                                break;
                        }

                    // April, index 3. With Mar = Is105 and Apr = Is104, both eligible, the two
                    // months add 3000 to SumStandVych2_1 and 500 to SumStandVych2_2.
                    if (IntogByMonthIsNoNul[3])
                        switch (sd.Apr)
                        {
                            case Deduct218.Is104:
                                SumStandVych2_2 += 500;
                                break;
                            case Deduct218.Is105:
                                SumStandVych2_1 += 3000;
                                break;
                        }

                    if (IntogByMonthIsNoNul[4])
                        switch (sd.May)
                        {
                            case Deduct218.Is104:
                                SumStandVych2_2 += 500;
                                break;
                            case Deduct218.Is105:
                                SumStandVych2_1 += 3000;
                                break;
                        }

                    // June, index 5. With Jun and Jul both Is104 and both eligible,
                    // SumStandVych2_2 grows by 1000 over the two months.
                    if (IntogByMonthIsNoNul[5])
                        switch (sd.Jun)
                        {
                            case Deduct218.Is104:
                                SumStandVych2_2 += 500;
                                break;
                            case Deduct218.Is105:
                                SumStandVych2_1 += 3000;
                                break;
                        }

                    if (IntogByMonthIsNoNul[6])
                        switch (sd.Jul)
                        {
                            case Deduct218.Is104:
                                SumStandVych2_2 += 500;
                                break;
                            case Deduct218.Is105:
                                SumStandVych2_1 += 3000;
                                break;
                        }

                    if (IntogByMonthIsNoNul[7])
                        switch (sd.Aug)
                        {
                            case Deduct218.Is104:
                                SumStandVych2_2 += 500;
                                break;
                            case Deduct218.Is105:
                                SumStandVych2_1 += 3000;
                                break;
                        }

                    if (IntogByMonthIsNoNul[8])
                        switch (sd.Sep)
                        {
                            case Deduct218.Is104:
                                SumStandVych2_2 += 500;
                                break;
                            case Deduct218.Is105:
                                SumStandVych2_1 += 3000;
                                break;
                        }

                    if (IntogByMonthIsNoNul[9])
                        switch (sd.Oct)
                        {
                            case Deduct218.Is104:
                                SumStandVych2_2 += 500;
                                break;
                            case Deduct218.Is105:
                                SumStandVych2_1 += 3000;
                                break;
                        }

                    if (IntogByMonthIsNoNul[10])
                        switch (sd.Nov)
                        {
                            case Deduct218.Is104:
                                SumStandVych2_2 += 500;
                                break;
                            case Deduct218.Is105:
                                SumStandVych2_1 += 3000;
                                break;
                        }

                    // December, index 11, closes the yearly pass. A month whose flag is false adds
                    // nothing whatever its setting.
                    if (IntogByMonthIsNoNul[11])
                        switch (sd.Dec)
                        {
                            case Deduct218.Is104:
                                SumStandVych2_2 += 500;
                                break;
                            case Deduct218.Is105:
                                SumStandVych2_1 += 3000;
                                break;
                        }


                    // Second pass over the same month settings, now gated by the business-only
                    // flags and routed through FormKv. A month eligible only through income rows
                    // contributes to the yearly sums above but to no quarter.
                    if (IntogByMonthIsNoNulOrdinary[0])
                        switch (sd.Jan)
                        {
                            case Deduct218.Is104:
                                FormKv(0, 500);
                                break;
                                case Deduct218.Is105:
                                FormKv(0, 3000);
                                break;
                        }

                    // February's amount goes to SumST_kv1 through FormKv index 1.
                    if (IntogByMonthIsNoNulOrdinary[1])
                        switch (sd.Feb)
                        {
                            case Deduct218.Is104:
                            FormKv(1, 500);
                                break;
                                case Deduct218.Is105:
                                FormKv(1, 3000);
                                break;
                        }

                    // March closes the first quarter. With Jan to Mar all Is105 and business
                    // status in each, SumST_kv1 gains 9000.
                    if (IntogByMonthIsNoNulOrdinary[2])
                        switch (sd.Mar)
                        {
                            case Deduct218.Is104:
                                FormKv(2, 500);
                                break;
                                case Deduct218.Is105:
                                FormKv(2, 3000);
                                break;
                        }

                    // April, index 3, is the first month routed to SumST_kv2.
                    if (IntogByMonthIsNoNulOrdinary[3])
                        switch (sd.Apr)
                        {
                            case Deduct218.Is104:
                                FormKv(3, 500);
                                break;
                                case Deduct218.Is105:
                                FormKv(3, 3000);
                                break;
                        }

                    if (IntogByMonthIsNoNulOrdinary[4])
                        switch (sd.May)
                        {
                            case Deduct218.Is104:
                                FormKv(4, 500);
                                break;
                                case Deduct218.Is105:
                                FormKv(4, 3000);
                                break;
                        }

                    if (IntogByMonthIsNoNulOrdinary[5])
                        switch (sd.Jun)
                        {
                            case Deduct218.Is104:
                                FormKv(5, 500);
                                break;
                                case Deduct218.Is105:
                                FormKv(5, 3000);
                                break;
                        }

                    // July, index 6, opens SumST_kv3.
                    if (IntogByMonthIsNoNulOrdinary[6])
                        switch (sd.Jul)
                        {
                            case Deduct218.Is104:
                                FormKv(6, 500);
                                break;
                                case Deduct218.Is105:
                                FormKv(6, 3000);
                                break;
                        }

                    if (IntogByMonthIsNoNulOrdinary[7])
                        switch (sd.Aug)
                        {
                            case Deduct218.Is104:
                                FormKv(7, 500);
                                break;
                                case Deduct218.Is105:
                                FormKv(7, 3000);
                                break;
                        }

                    if (IntogByMonthIsNoNulOrdinary[8])
                        switch (sd.Sep)
                        {
                            case Deduct218.Is104:
                                FormKv(8, 500);
                                break;
                                case Deduct218.Is105:
                                FormKv(8, 3000);
                                break;
                        }

                    // October, index 9, opens SumST_kv4. With Oct, Nov and Dec all Is104 and all
                    // three flagged, SumST_kv4 gains 1500.
                    if (IntogByMonthIsNoNulOrdinary[9])
                        switch (sd.Oct)
                        {
                            case Deduct218.Is104:
                                FormKv(9, 500);
                                break;
                                case Deduct218.Is105:
                                FormKv(9, 3000);
                                break;
                        }

                    if (IntogByMonthIsNoNulOrdinary[10])
                        switch (sd.Nov)
                        {
                            case Deduct218.Is104:
                                FormKv(10, 500);
                                break;
                                case Deduct218.Is105:
                                FormKv(10, 3000);
                                break;
                        }

                    if (IntogByMonthIsNoNulOrdinary[11])
                        switch (sd.Dec)
                        {
                            case Deduct218.Is104:
                                FormKv(11, 500);
                                break;
                                case Deduct218.Is105:
                                FormKv(11, 3000);
                                break;
                        }

                    // After both passes, a month can contribute to a yearly sum without reaching a
                    // quarter, but never the reverse. Business status always marks the eligibility
                    // flag as well, and that flag is still unclipped at this point.
                    break;
            }


            // Running threshold total over IntogByMonthForLim, from January onward.
            var sumLim = decimal.Zero;
            // Holds the month in which the threshold is crossed, or 11 when it never is; it is
            // used only inside the loop.
            var index = 0;

            //проверка лимита
            for (int i = 0; i < 12; i++)
            {
                // Negative business months reduce the running total, so it can drop back, but only
                // until the first month that exceeds the threshold.
                sumLim += IntogByMonthForLim[i];

                index = i;
                // The comparison is strictly greater, so reaching exactly 450000 keeps the month.
                // Example: 100000 per month gives 400000 after April and 500000 after May, so
                // index is 4 and May to December lose their flags.
                if (sumLim > 450000)
                {
                    // The crossing month is cleared together with every later month. Child amounts
                    // below skip all of them, while the income totals and the standard sums stay
                    // untouched.
                    for (int j = index; j < 12; j++)
                        IntogByMonthIsNoNul[j] = false; 

                    // Stops at the first crossing; the remaining months are already cleared, so
                    // nothing more needs summing.
                    break;
                }
            }


            // Child amounts are added per child and per month. Every listed child is checked
            // against every month still flagged after the threshold check, so two children each
            // earn their own amounts in the same month.
            for (int m = 0; m < sd.ChildInfoList.Count; m++)
            {
                for (int i = 0; i < 12; i++)
                {
                    // The clipped flag is the only month gate here. The business-only flag decides
                    // just whether FormKv also receives the amount.
                    if (IntogByMonthIsNoNul[i])
                    {
                        // One case per zero-based month. Each case reads that month's own child
                        // flags (IsJan0, IsJan2 and IsJan for January, and so on) and otherwise
                        // repeats the same rules.
                        switch (i)
                        {
                            // January. A child qualifies in the month when ChildPeriod is Year or
                            // its month flag ending in 0 is set. A base amount is then added, and
                            // possibly an extra amount for an invalid child.
                            case 0:
                                // ChildPeriod.Year qualifies the child in every flagged month
                                // regardless of IsJan0; any other period relies on IsJan0 alone.
                                if (sd.ChildInfoList[m].ChildPeriod == ChildPeriod.Year || sd.ChildInfoList[m].IsJan0) 
                                {
                                    // The base rate applies for ParentType.Simple, or for Dif2
                                    // when IsJan2 is off. Any other parent type, or Dif2 with
                                    // IsJan2 on, falls to the doubled rates in the else branch.
                                    if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsJan2))
                                    {
                                        // First child: 1400 per month, so a first child flagged in
                                        // all twelve months adds 16800 to SumStVychRebenok.
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenok += 1400;
                                            // The quarterly copy uses the unclipped business-only
                                            // flag, but it runs only inside a month that survived
                                            // the threshold check, so cleared months never reach a
                                            // quarter.
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 1400);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            // Second child: 2800 per month at the base rate.
                                            SumStVychRebenok += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                        {
                                            // Any ChildNum other than First and Second takes 6000,
                                            // so three qualifying months give 18000.
                                            SumStVychRebenok += 6000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 6000);
                                        }
                                    }
                                    else
                                    {
                                        //x2
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            // Doubled rates go to the separate
                                            // SumStVychRebenokOdinRoditel sum: 2800, 5600 or 12000
                                            // for First, Second and any other ChildNum.
                                            SumStVychRebenokOdinRoditel += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenokOdinRoditel += 5600;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 5600);
                                        }
                                        else
                                        {
                                            // Any other ChildNum at the doubled rate: 12000 per
                                            // month, twice the 6000 base.
                                            SumStVychRebenokOdinRoditel += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }

                                    }

                                    // The invalid-child amount is added on top of the base amount,
                                    // not instead of it. ChildType.Invalid qualifies in every
                                    // month the child qualifies, while ChildType.Dif also needs
                                    // IsJan set.
                                    if (sd.ChildInfoList[m].ChildType == ChildType.Invalid || (sd.ChildInfoList[m].ChildType == ChildType.Dif && sd.ChildInfoList[m].IsJan))
                                    {
                                        // Same parent test as for the base amount, reusing IsJan2,
                                        // so a month uses either the single rates for both amounts
                                        // or the doubled rates for both.
                                        if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsJan2))
                                        {
                                            // 12000 at the single rate. A first Invalid child in a
                                            // January with business status sends 1400 + 12000 =
                                            // 13400 to SumST_kv1.
                                            SumStVychRebenokInvalid += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                        else 
                                        {
                                            // 24000 at the doubled rate, into its own sum.
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 24000);
                                        }
                                    }
                                }

                                break;
                            // February, index 1, with IsFeb0, IsFeb2 and IsFeb; rates and branches
                            // match January.
                            case 1:
                                if (sd.ChildInfoList[m].ChildPeriod == ChildPeriod.Year || sd.ChildInfoList[m].IsFeb0)
                                {
                                    if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsFeb2))
                                    {
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenok += 1400;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 1400);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenok += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                        {
                                            SumStVychRebenok += 6000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 6000);
                                        }
                                    }
                                    else
                                    {
                                        //x2
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenokOdinRoditel += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenokOdinRoditel += 5600;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 5600);
                                        }
                                        else
                                        {
                                            SumStVychRebenokOdinRoditel += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                    }

                                    // Without braces, the else below belongs to the inner parent
                                    // test. Behaviour therefore matches January's braced version:
                                    // a child that fails this test adds nothing here.
                                    if (sd.ChildInfoList[m].ChildType == ChildType.Invalid || (sd.ChildInfoList[m].ChildType == ChildType.Dif && sd.ChildInfoList[m].IsFeb))
                                        if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsFeb2))
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                        else 
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 24000);
                                        }
                                }
                                break;
                            // March, index 2, with IsMar0, IsMar2 and IsMar; the last month
                            // feeding SumST_kv1.
                            case 2:
                                if (sd.ChildInfoList[m].ChildPeriod == ChildPeriod.Year || sd.ChildInfoList[m].IsMar0)
                                {
                                    if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsMar2))
                                    {
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenok += 1400;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 1400);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenok += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                        {
                                            SumStVychRebenok += 6000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 6000);
                                        }
                                    }
                                    else
                                    {
                                        //x2
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenokOdinRoditel += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenokOdinRoditel += 5600;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 5600);
                                        }
                                        else
                                        {
                                            SumStVychRebenokOdinRoditel += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                    }
                                    if (sd.ChildInfoList[m].ChildType == ChildType.Invalid || (sd.ChildInfoList[m].ChildType == ChildType.Dif && sd.ChildInfoList[m].IsMar))
                                        if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsMar2))
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                        else 
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 24000);
                                        }

                                }
                                break;
                            // April, index 3, the first month whose FormKv amounts reach
                            // SumST_kv2.
                            case 3:
                                if (sd.ChildInfoList[m].ChildPeriod == ChildPeriod.Year || sd.ChildInfoList[m].IsApr0)
                                {
                                    if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsApr2))
                                    {
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenok += 1400;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 1400);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenok += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                        {
                                            SumStVychRebenok += 6000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 6000);
                                        }
                                    }
                                    else
                                    {
                                        //x2
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenokOdinRoditel += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenokOdinRoditel += 5600;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 5600);
                                        }
                                        else
                                        {
                                            SumStVychRebenokOdinRoditel += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                    }

                                    if (sd.ChildInfoList[m].ChildType == ChildType.Invalid || (sd.ChildInfoList[m].ChildType == ChildType.Dif && sd.ChildInfoList[m].IsApr))
                                        if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsApr2))
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                        else 
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 24000);
                                        }

                                }
                                break;
                            // May, index 4. In the 100000-per-month example above, May is already
                            // cleared by the threshold check, so this case is never reached for
                            // it.
                            case 4:
                                if (sd.ChildInfoList[m].ChildPeriod == ChildPeriod.Year || sd.ChildInfoList[m].IsMay0)
                                {
                                    if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsMay2))
                                    {
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenok += 1400;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 1400);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenok += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                        {
                                            SumStVychRebenok += 6000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 6000);
                                        }
                                    }
                                    else
                                    {
                                        //x2
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenokOdinRoditel += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenokOdinRoditel += 5600;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 5600);
                                        }
                                        else
                                        {
                                            SumStVychRebenokOdinRoditel += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                    }

                                    if (sd.ChildInfoList[m].ChildType == ChildType.Invalid || (sd.ChildInfoList[m].ChildType == ChildType.Dif && sd.ChildInfoList[m].IsMay))
                                        if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsMay2))
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                        else 
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 24000);
                                        }

                                }
                                break;
                            // June, index 5, the last month of the second quarter.
                            case 5:
                                if (sd.ChildInfoList[m].ChildPeriod == ChildPeriod.Year || sd.ChildInfoList[m].IsJun0)
                                {
                                    // Dif2 example: with IsJun2 on, a second child gets 5600 in
                                    // SumStVychRebenokOdinRoditel for June instead of 2800 in
                                    // SumStVychRebenok.
                                    if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsJun2))
                                    {
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenok += 1400;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 1400);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenok += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                        {
                                            SumStVychRebenok += 6000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 6000);
                                        }
                                    }
                                    else
                                    {
                                        //x2
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenokOdinRoditel += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenokOdinRoditel += 5600;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 5600);
                                        }
                                        else
                                        {
                                            SumStVychRebenokOdinRoditel += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                    }

                                    if (sd.ChildInfoList[m].ChildType == ChildType.Invalid || (sd.ChildInfoList[m].ChildType == ChildType.Dif && sd.ChildInfoList[m].IsJun))
                                        if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsJun2))
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                        else 
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 24000);
                                        }
                                }
                                break;
                            // July, index 6; its amounts reach SumST_kv3.
                            case 6:
                                if (sd.ChildInfoList[m].ChildPeriod == ChildPeriod.Year || sd.ChildInfoList[m].IsJul0)
                                {
                                    if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsJul2))
                                    {
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenok += 1400;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 1400);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenok += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                        {
                                            SumStVychRebenok += 6000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 6000);
                                        }
                                    }
                                    else
                                    {
                                        //x2
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenokOdinRoditel += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenokOdinRoditel += 5600;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 5600);
                                        }
                                        else
                                        {
                                            SumStVychRebenokOdinRoditel += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                    }

                                    if (sd.ChildInfoList[m].ChildType == ChildType.Invalid || (sd.ChildInfoList[m].ChildType == ChildType.Dif && sd.ChildInfoList[m].IsJul))
                                        if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsJul2))
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                        else 
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 24000);
                                        }
                                }
                                break;
                            // August, index 7, with IsAug0, IsAug2 and IsAug.
                            case 7:
                                if (sd.ChildInfoList[m].ChildPeriod == ChildPeriod.Year || sd.ChildInfoList[m].IsAug0)
                                {
                                    if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsAug2))
                                    {
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenok += 1400;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 1400);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenok += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                        {
                                            SumStVychRebenok += 6000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 6000);
                                        }
                                    }
                                    else
                                    {
                                        //x2
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenokOdinRoditel += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenokOdinRoditel += 5600;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 5600);
                                        }
                                        else
                                        {
                                            SumStVychRebenokOdinRoditel += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                    }

                                    if (sd.ChildInfoList[m].ChildType == ChildType.Invalid || (sd.ChildInfoList[m].ChildType == ChildType.Dif && sd.ChildInfoList[m].IsAug))
                                        if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsAug2))
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                        else 
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 24000);
                                        }
                                }
                                break;
                            // September, index 8, the last month feeding SumST_kv3.
                            case 8:
                                if (sd.ChildInfoList[m].ChildPeriod == ChildPeriod.Year || sd.ChildInfoList[m].IsSep0)
                                {
                                    if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsSep2))
                                    {
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenok += 1400;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 1400);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenok += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                        {
                                            SumStVychRebenok += 6000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 6000);
                                        }
                                    }
                                    else
                                    {
                                        //x2
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenokOdinRoditel += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenokOdinRoditel += 5600;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 5600);
                                        }
                                        else
                                        {
                                            SumStVychRebenokOdinRoditel += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                    }

                                    if (sd.ChildInfoList[m].ChildType == ChildType.Invalid || (sd.ChildInfoList[m].ChildType == ChildType.Dif && sd.ChildInfoList[m].IsSep))
                                        if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsSep2))
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                        else 
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 24000);
                                        }
                                }
                                break;
                            // October, index 9; its amounts reach SumST_kv4.
                            case 9:
                                if (sd.ChildInfoList[m].ChildPeriod == ChildPeriod.Year || sd.ChildInfoList[m].IsOct0)
                                {
                                    if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsOct2))
                                    {
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenok += 1400;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 1400);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenok += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                        {
                                            SumStVychRebenok += 6000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 6000);
                                        }
                                    }
                                    else
                                    {
                                        //x2
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenokOdinRoditel += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenokOdinRoditel += 5600;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 5600);
                                        }
                                        else
                                        {
                                            SumStVychRebenokOdinRoditel += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                    }

                                    if (sd.ChildInfoList[m].ChildType == ChildType.Invalid || (sd.ChildInfoList[m].ChildType == ChildType.Dif && sd.ChildInfoList[m].IsOct))
                                        if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsOct2))
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                        else 
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 24000);
                                        }
                                }
                                break;
                            // November, index 10, with IsNov0, IsNov2 and IsNov.
                            case 10:
                                if (sd.ChildInfoList[m].ChildPeriod == ChildPeriod.Year || sd.ChildInfoList[m].IsNov0)
                                {
                                    if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsNov2))
                                    {
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenok += 1400;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 1400);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenok += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                        {
                                            SumStVychRebenok += 6000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 6000);
                                        }
                                    }
                                    else
                                    {
                                        //x2
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenokOdinRoditel += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenokOdinRoditel += 5600;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 5600);
                                        }
                                        else
                                        {
                                            SumStVychRebenokOdinRoditel += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                    }

                                    // Dif example: a Dif child with IsNov true but IsOct false
                                    // receives the invalid-child amount in November only.
                                    if (sd.ChildInfoList[m].ChildType == ChildType.Invalid || (sd.ChildInfoList[m].ChildType == ChildType.Dif && sd.ChildInfoList[m].IsNov))
                                        if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsNov2))
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                        else 
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 24000);
                                        }

                                }
                                break;
                            // December, index 11. A first child with Dif2 and IsDec2 set gets 2800
                            // here instead of 1400, even if other months use the single rate.
                            case 11:
                                if (sd.ChildInfoList[m].ChildPeriod == ChildPeriod.Year || sd.ChildInfoList[m].IsDec0)
                                {
                                    if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsDec2))
                                    {
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenok += 1400;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 1400);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenok += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                        {
                                            SumStVychRebenok += 6000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 6000);
                                        }
                                    }
                                    else
                                    {
                                        //x2
                                        if (sd.ChildInfoList[m].ChildNum == ChildNum.First)
                                        {
                                            SumStVychRebenokOdinRoditel += 2800;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 2800);
                                        }
                                        else
                                            if (sd.ChildInfoList[m].ChildNum == ChildNum.Second)
                                        {
                                            SumStVychRebenokOdinRoditel += 5600;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 5600);
                                        }
                                        else
                                        {
                                            SumStVychRebenokOdinRoditel += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                    }

                                    // December's invalid-child test uses IsDec. As in every month,
                                    // it runs only when the child already qualified through
                                    // ChildPeriod.Year or IsDec0.
                                    if (sd.ChildInfoList[m].ChildType == ChildType.Invalid || (sd.ChildInfoList[m].ChildType == ChildType.Dif && sd.ChildInfoList[m].IsDec))
                                        if (sd.ChildInfoList[m].ParentType == ParentType.Simple || (sd.ChildInfoList[m].ParentType == ParentType.Dif2 && !sd.ChildInfoList[m].IsDec2))
                                        {
                                            SumStVychRebenokInvalid += 12000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 12000);
                                        }
                                        else 
                                        {
                                            SumStVychRebenokInvalidOdinRoditel += 24000;
                                            if (IntogByMonthIsNoNulOrdinary[i])
                                                FormKv(i, 24000);
                                        }

                                }
                                break;
                        }
                    }
                }  
            }
            
            //Подсчет общей суммы вычетов с учетом дохода для всех источников
            for (int i = 0; i < 12; i++)
                SumStWithLim += IntogByMonth[i];  

            // Net income over all twelve months, including months cleared by the threshold, is
            // floored at zero, so a yearly loss gives SumStWithLim = 0.
            SumStWithLim = Math.Max(decimal.Zero, SumStWithLim);
            // The result is the smaller of total net income and the sum of all seven deduction
            // sums. Example: 20000 of net income against 500 × 12 + 16800 = 22800 of deductions
            // gives 20000, while 100000 of net income gives 22800. Quarterly sums are not capped
            // this way.
            SumStWithLim = Math.Min((SumStandVych2_1 + SumStandVych2_2 + SumStandVych2_2dot1 + SumStVychRebenok + SumStVychRebenokOdinRoditel + SumStVychRebenokInvalid + SumStVychRebenokInvalidOdinRoditel), SumStWithLim);
        }

        /// <summary>
        /// Сброс суммы вычетов
        /// </summary>
        void Reset() {
            // Resets the yearly totals, the quarterly sums SumST_kv1..4 and the recount flag.
            IsRecount = false;
            // Quarterly sums are only ever increased, by FormKv and by the IsGTO branch, so they
            // must start from zero on each run.
            SumST_kv1 = decimal.Zero;
            SumST_kv2 = decimal.Zero;
            SumST_kv3 = decimal.Zero;
            SumST_kv4 = decimal.Zero;
            // Except for the IsGTO amount, the seven per-kind sums are accumulated with += in
            // FormSvodSum, and together they form the cap applied to SumStWithLim.
            SumStandVych2_1 = decimal.Zero;
            SumStandVych2_2 = decimal.Zero;
            SumStandVych2_2dot1 = decimal.Zero;
            SumStVychRebenok = decimal.Zero;
            SumStVychRebenokOdinRoditel = decimal.Zero;
            SumStVychRebenokInvalid = decimal.Zero;
            SumStVychRebenokInvalidOdinRoditel = decimal.Zero;
            // SumStWithLim is summed with += from the monthly totals, so a leftover value would
            // raise the income side of the final cap.
            SumStWithLim = decimal.Zero;
        }
    }
}
