/*
 * Aggregates the income and expense records of one declaration into per-group totals, then derives
 * the return's summary lines from those totals and stores every result in public decimal fields
 * that callers read afterwards. FormSvodSum handles one set of income codes and FormSvodSumIIS
 * another. Each begins with Reset, walks the Income13List, Income15List and IncomeOtherList of
 * every source plus the optional currency records, and then runs a fixed chain of min and max
 * steps. R1_temp and R3_temp are running remainders: each later deduction is capped by one of them
 * and then subtracted from it, so the order of the steps decides which deduction is served first.
 */
using System.Collections.ObjectModel;
using InputClasses;

namespace LogicClasses
{
    /// <summary>
    /// Класс формирует сводные суммы данных по декларации, сгруппированных по типу доходов + Осталсные поля филиалов декларации
    /// </summary>
    public class SvodSumJ //  Объект общего типа данных или остальные поля 3-НДФЛ
    {
        /// <summary>
        /// 010
        /// Сумма дохода по 1530
        /// </summary>
        public decimal Doh_11;

        /// <summary>
        /// 020
        /// Сумма расходов по 1530
        /// </summary>
        public decimal Rash_12;

        /// <summary>
        /// Сумма дохода по 1530
        /// </summary>
        public decimal Doh_11_1530;

        /// <summary>
        /// Сумма расходов по 1530 с любым кодом вычета
        /// </summary>
        public decimal Rash_12_Any;

        /// <summary>
        /// Положительная разница между доходом и расходом по 2792 и 2793
        /// </summary>
        public decimal Ogr_to_Pril4;

        /// <summary>
        /// Сумма расходов по 27923 и 513514
        /// </summary>
        public decimal Rash_12_513514;

        /// <summary>
        /// Сумма дохода по 27923 и 513514
        /// </summary>
        public decimal Doh_11_27923;

        /// <summary>
        /// 100
        /// Сумма превышения по п. 4.ст 220 НК РФ + сумма возврата по 8.14
        /// </summary>
        public decimal Rash_15_Dop;

        /// <summary>
        /// 011
        /// Сумма дохода по 1536
        /// </summary>
        public decimal Doh_21;

        /// <summary>
        /// 021
        /// Сумма расходов по 1536
        /// </summary>
        public decimal Rash_22;

        /// <summary>
        /// 012
        /// Сумма дохода по 1531
        /// </summary>
        public decimal Doh_31;

        /// <summary>
        /// 022
        /// Сумма расходов по 1531
        /// </summary>
        public decimal Rash_32;

        /// <summary>
        /// 102
        /// Сумма превышения по п. 4.ст 220 НК РФ + сумма возврата по 8.14
        /// </summary>
        public decimal Rash_35_Dop;

        /// <summary>
        /// 013
        /// Сумма дохода по 1532
        /// </summary>
        public decimal Doh_41;

        /// <summary>
        /// 023
        /// Сумма расходов по 1532
        /// </summary>
        public decimal Rash_42;

        /// <summary>
        /// 014
        /// Сумма дохода по 1535
        /// </summary>
        public decimal Doh_51;

        /// <summary>
        /// 024
        /// Сумма расходов по 1535
        /// </summary>
        public decimal Rash_52;

        /// <summary>
        /// 015
        /// Сумма дохода по 1533
        /// </summary>
        public decimal Doh_61;

        /// <summary>
        /// 025
        /// Сумма расходов по 1533
        /// </summary>
        public decimal Rash_62;

        /// <summary>
        /// 016
        /// Сумма дохода по 1537 + 9537
        /// </summary>
        public decimal Doh_71_itog;

        /// <summary>
        /// 026
        /// Сумма расходов по 1537 + 9537
        /// </summary>
        public decimal Rash_72_itog;

        /// <summary>
        /// 016
        /// Сумма дохода по 1537
        /// </summary>
        public decimal Doh_7_o;

        /// <summary>
        /// 026
        /// Сумма расходов по 1537
        /// </summary>
        public decimal Rash_7_o;

        /// <summary>
        /// 016
        /// Сумма дохода по 9537
        /// </summary>
        public decimal Doh_7_n;

        /// <summary>
        /// 026
        /// Сумма расходов по 9537
        /// </summary>
        public decimal Rash_7_n;

        /// <summary>
        /// 017
        /// Сумма дохода по 1538 + 9538
        /// </summary>
        public decimal Doh_81_itog;

        /// <summary>
        /// 027
        /// Сумма расходов по 1538 + 9538
        /// </summary>
        public decimal Rash_82_itog;

        /// <summary>
        /// 017
        /// Сумма дохода по 1538
        /// </summary>
        public decimal Doh_8_o;

        /// <summary>
        /// 027
        /// Сумма расходов по 1538
        /// </summary>
        public decimal Rash_8_o;

        /// <summary>
        /// 017
        /// Сумма дохода по 9538
        /// </summary>
        public decimal Doh_8_n;

        /// <summary>
        /// 027
        /// Сумма расходов по 9538
        /// </summary>
        public decimal Rash_8_n;

        /// <summary>
        /// 091
        /// Неиспользованный убыток прошлых лет от реализации ценных бумаг и долей участия в уставном капитале организаций
        /// </summary>
        public decimal LY_UB_91;

        /// <summary>
        /// 092
        /// Сумма неиспользованного убытка прошлых лет от сделок с ФИСС по договорам купли-продажи фин инструментов,
        /// допущенных к организованным торгам, а также от сделок с ФИСС по договорам поставки фин инструментов,
        /// по которым расчеты предусмотрены в валюте РФ и осуществляются через счета «депо»
        /// </summary>
        public decimal LY_UB_92;

        /// <summary>
        /// 031 + min(021)
        /// Сумма фактически понесенных расходов, перенесенных в предыдущие налоговые периоды, но не превышающих 100 000 руб., уменьшающих налоговую базу по основной ставке
        /// </summary>
        public decimal Ub_13;

        /// <summary>
        /// 032 + min(022)
        /// Сумма фактически понесенных расходов, перенесенных в предыдущие налоговые периоды, но не превышающих 120 000 руб., уменьшающих налоговую базу по ставке 9%
        /// </summary>
        public decimal Ub_14;

        /// <summary>
        /// 041 + Rash_15_Dop
        /// Сумма расходов, фактически понесенных в текущем налоговом периоде, уменьшающих налоговую базу по основной ставке
        /// </summary>
        public decimal Ub_16;

        /// <summary>
        /// 042
        /// Сумма прибыли за налоговый период, подлежащая налогообложению по основной ставке
        /// </summary>
        public decimal Pr_17;

        /// <summary>
        /// 043
        /// Сумма убытка за налоговый период, который уменьшает налогооблагаемую базу по основной ставке
        /// </summary>
        public decimal Ub_18;

        /// <summary>
        /// 061
        /// Сумма инвестиционных расходов
        /// </summary>
        public decimal InvV;

        /// <summary>
        /// 110
        /// Сумма убытка, перенесенная на будущее
        /// </summary>
        public decimal Ub_110;

        /// <summary>
        /// 111
        /// Сумма неиспользованного убытка от реализации ценных бумаг, обращающихся на организованном рынке ценных бумаг и долей участия в уставном капитале организаций, прошлых лет (2008-2010 гггг.), перенесенная на будущее.
        /// </summary>
        public decimal Ub_111;

        /// <summary>
        /// 113
        /// Сумма убытка, перенесенная от продаж в предыдущие периоды, которая уменьшает сумму доходов
        /// </summary>
        public decimal Ub_113;

        /// <summary>
        /// 114
        /// Сумма убытка, перенесенная от ПФИ, допущенных к организованным торгам в предыдущие периоды, которая уменьшает доходы
        /// </summary>
        public decimal Ub_114;

        /// <summary>
        /// 033 + min(023)
        /// Сумма фактически понесенных расходов, перенесенных в предыдущие налоговые периоды, но не превышающих 200 000 руб.,  уменьшающих налоговую базу по ставке 13%
        /// </summary>
        public decimal Ub_23;

        /// <summary>
        /// 034 + min(024)
        /// Сумма фактически понесенных расходов, перенесенных в предыдущие налоговые периоды, но не превышающих 40 000 руб., уменьшающих налоговую базу по ставке 30%
        /// </summary>
        public decimal Ub_33;

        /// <summary>
        /// 035 + min(025)
        /// Сумма фактически понесенных расходов, перенесенных в предыдущие налоговые периоды, но не превышающих 3 000 000 руб., уменьшающих налоговую базу по ставке 15 %
        /// </summary>
        public decimal Ub_34;

        /// <summary>
        /// 045 + Rash_35_Dop
        /// Сумма расходов, фактически понесенных отчетном налоговом периоде, уменьшающих налоговую базу, по ставке 13%
        /// </summary>
        public decimal Ub_36;

        /// <summary>
        /// 046
        /// Оставшаяся сумма инвестиционных расходов
        /// </summary>
        public decimal Ub_37;

        /// <summary>
        /// 047
        /// Сумма прибыли за налоговый период, подлежащая налогообложению по ставке 30%
        /// </summary>
        public decimal Pr_43;

        /// <summary>
        /// 048
        /// Сумма убытка за налоговый период, который уменьшает налогооблагаемую базу по ставке 30 %
        /// </summary>
        public decimal Ub_44;

        /// <summary>
        /// 051
        /// Сумма убытка, перенесенная на будущее, которая уменьшает налогооблагаемую базу по ставке 30%
        /// </summary>
        public decimal Ub_45;

        /// <summary>
        /// 052
        /// Сумма убытка, перенесенная на будущее, которая уменьшает налогооблагаемую базу по ставке 13%
        /// </summary>
        public decimal Ub_46;

        /// <summary>
        /// 053
        /// Сумма убытка, которая уменьшает налогооблагаемую базу по ставке 15%
        /// </summary>
        public decimal Ub_47;

        /// <summary>
        /// 054
        /// Сумма убытка, перенесенная от ПФИ, допущенных к организованным торгам в предыдущие периоды, которая уменьшает доходы
        /// </summary>
        public decimal Ub_49;

        /// <summary>
        /// 105
        /// Сумма убытка, перенесенная от операций с ценными бумагами в предыдущие периоды, которая уменьшает сумму доходов
        /// </summary>
        public decimal Ub_410;

        /// <summary>
        /// 047
        /// Сумма прибыли за налоговый период, подлежащая налогообложению по ставке 15%
        /// </summary>
        public decimal Pr_53;

        /// <summary>
        /// 048
        /// Сумма убытка за налоговый период, который уменьшает налогооблагаемую базу по ставке 15 %
        /// </summary>
        public decimal Ub_54;

        /// <summary>
        /// 051
        /// Сумма убытка, перенесенная на будущее, которая уменьшает налогооблагаемую базу по ставке 15%
        /// </summary>
        public decimal Ub_55;

        /// <summary>
        /// 052
        /// Сумма убытка, перенесенная на будущее, которая уменьшает налогооблагаемую базу по ставке 13%
        /// </summary>
        public decimal Ub_56;

        /// <summary>
        /// 053
        /// Сумма убытка, перенесенная на будущее, которая уменьшает налогооблагаемую базу по ставке 30%
        /// </summary>
        public decimal Ub_58;

        /// <summary>
        /// 075
        /// Сумма убытка по операциям с ФИСС, полученных по договорам поставки, расчеты по которым осуществляются в инвалюте или без использования счетов «депо»
        /// </summary>
        public decimal Ub_74;

        /// <summary>
        /// min(Ub_74;Doh_7_o-Rash_7_o)
        /// Сумма ФСИС, полученных по договорам поставки, расчеты по которым осуществляются в инвалюте или без использования счетов «депо», уменьшающая налоговую базу по ставке 13 %
        /// </summary>
        public decimal Ub_75;

        /// <summary>
        /// min(Ub_74-Ub_75;Rash_7_n-Doh_7_n)
        /// Сумма ФСИС, полученных по договорам поставки, расчеты по которым осуществляются в инвалюте или без использования счетов «депо», уменьшающая налоговую базу по налоговой ставке 15%
        /// </summary>
        public decimal Ub_76;

        /// <summary>
        /// 086
        /// Сумма убытка по операциям с ФИСС, полученных по договорам поставки, расчеты по которым осуществляются в инвалюте или без использования счетов «депо»
        /// </summary>
        public decimal Ub_84;

        /// <summary>
        /// min(Ub_84-Ub_85;Rash_8_o-Doh_8_o)
        /// Сумма убытка по операциям с ФИСС, полученных по договорам купли-продажи, допущенным к организованным торгам, расчеты по которым осуществляются в инвалюте или без использования счетов «депо», уменьшающая налоговую базу по налоговой ставке 13%
        /// </summary>
        public decimal Ub_85;

        /// <summary>
        /// min(Ub_84-Ub_85-Ub_86-(1530)-Rash_8_o-Doh_8_o;Rash_8_n-Doh_8_n)
        /// Сумма ФСИС, полученных по договорам поставки, расчеты по которым осуществляются в инвалюте или без использования счетов «депо», уменьшающая налоговую базу по налоговой ставке 15%
        /// </summary>
        public decimal Ub_86;

        /// <summary>
        /// Если лицо включено в реестр IT с 01.01.2012
        /// Сумма прибыли, не превышающая 100 млн. рублей при наличии в течении налогового периода расходов по разработке ПО
        /// </summary>
        public decimal New2012_Ub;


        #region General

        //    10    20                    11    21                    12    22
        public decimal R1_040;          //  Doh_11   Rash_12        Doh_21  Rash_22
        /// <summary>
        /// The smaller of Doh_21 and Rash_22, set by both calculation methods. In FormSvodSumIIS
        /// the P3 branch subtracts it from Doh_21 to get Inv_2, which leaves the group-2 income not
        /// covered by expenses.
        /// </summary>
        public decimal R2_040;
        //                              13    23
        public decimal R3_040;          //  Doh_31  Rash_32
        /// <summary>
        /// The smaller of Doh_41 and Rash_42. Only the P3 branch of FormSvodSumIIS reads it, where
        /// Doh_41 minus this value becomes Inv_4. Elsewhere the profit and loss for this group come
        /// straight from Pr_43 and Ub_44.
        /// </summary>
        public decimal R4_040;
        //                              15    25
        public decimal R5_040;          //  Doh_51   Rash_52
        //                              16    26
        public decimal R6_040;          //  Doh_61  Rash_62
        //                              16    26
        public decimal R7_040;          //  Наименьшее из  Doh_71_itog   Rash_72_itog
        //                              17    27
        public decimal R8_040;          //  Наименьшее из  Doh_81_itog  Rash_82_itog

        /// <summary>
        /// Running remainder of group-1 income that no expense or deduction has claimed yet. InvV,
        /// Ub_13, Ub_14 and Rash_15_Dop are each capped by its current value and then subtracted
        /// from it, in that order. An earlier step can therefore leave nothing for a later one. It
        /// is a public field, so after a call it still holds whatever is left.
        /// </summary>
        public decimal R1_temp; //Временная сумма используется для вычислений
        /// <summary>
        /// Group-3 counterpart of R1_temp. It starts as Doh_31 minus R3_040 and is drawn down in
        /// order by Ub_33, Ub_34, Rash_35_Dop, Ub_to3fromCFA (FormSvodSum only) and Ub_36.
        /// </summary>
        public decimal R3_temp; //Временная сумма используется для вычислений

        /// <summary>
        /// Assigned only in the P3 branch of FormSvodSumIIS, where it equals Doh_11 minus R1_040,
        /// i.e. the group-1 income left after matched expenses. Every other path leaves it at the
        /// zero set by Reset.
        /// </summary>
        public decimal Inv_1;           //  Сумма инвестидохода к результату за соответствующий тип дохода   -Doh_11   Rash_12    //  Вычисляется с помощью R1_temp
        /// <summary>
        /// P3 branch only: Doh_21 minus R2_040. For example, Doh_21 = 300 and Rash_22 = 120 give
        /// R2_040 = 120 and Inv_2 = 180. If expenses exceed income, the result is 0.
        /// </summary>
        public decimal Inv_2;
        /// <summary>
        /// P3 branch only: equal to R3_temp at the moment the branch runs, i.e. Doh_31 minus
        /// R3_040, before any group-3 deduction is taken.
        /// </summary>
        public decimal Inv_3;           //  -Doh_31  Rash_32
        /// <summary>
        /// P3 branch only: Doh_41 minus R4_040; zero whenever Rash_42 is at least Doh_41.
        /// </summary>
        public decimal Inv_4;
        /// <summary>
        /// P3 branch only: Doh_51 minus R5_040.
        /// </summary>
        public decimal Inv_5;           //  -Doh_51   Rash_52
        /// <summary>
        /// P3 branch only: Doh_61 minus R6_040.
        /// </summary>
        public decimal Inv_6;
        /// <summary>
        /// P3 branch only: Doh_71_itog minus R7_040, so both the 1551 and 9551 parts count. For
        /// example, income 500 and expenses 700 give R7_040 = 500 and Inv_7 = 0.
        /// </summary>
        public decimal Inv_7;
        /// <summary>
        /// P3 branch only: Doh_81_itog minus R8_040, covering both the 1552 and 9552 parts.
        /// </summary>
        public decimal Inv_8;





        #endregion



        #region   Поля филиала CFA society of the UK 	

        /// <summary>
        /// Pooled income of codes 2540, 3030, 3031, 3032 and 3033, filled only by FormSvodSum from
        /// all three source lists and from the currency records. Compared with Rash_CFA, it yields
        /// either Prib_CFA or Ub_CFA.
        /// </summary>
        public decimal Doh_CFA;//       3030	ФЛ – член Ассоциации CFA UK         011	Сумма дохода по 1536
        /// <summary>
        /// Pooled expense for the same codes as Doh_CFA. Every deduction code other than "0"
        /// contributes.
        /// </summary>
        public decimal Rash_CFA;//                                                 021	Сумма расходов по 1536

        /// <summary>
        /// Filled only from Income15List records with code 3031. Those same amounts are also added
        /// to Doh_CFA, so this field is a subset of that pool, not an addition to it.
        /// </summary>
        public decimal Doh_CFA_21;//    3031	ФЛ – член Ассоциации CFA UK         012	Сумма дохода по 1531
        /// <summary>
        /// Expense counterpart of Doh_CFA_21, filled only from Income15List records with code 3031.
        /// </summary>
        public decimal Rash_CFA_21;//                                               022	Сумма расходов по 1531

        /// <summary>
        /// Income of code 3023 gathered from all three source lists and the currency records in
        /// FormSvodSum. It is kept apart from the CFA pool and takes no part in the later min and
        /// max chain.
        /// </summary>
        public decimal Doh_Cupon;//     3023	Сумма купона к уплате              
        /// <summary>
        /// Expense of code 3023, gathered from the same records as Doh_Cupon.
        /// </summary>
        public decimal Rash_Cupon;//                                                
        //                                                                          012	Сумма дохода по 1531
        //                                                                          022	Сумма расходов по 1531

        public decimal Ub_CFA;
        /// <summary>
        /// Starts as the excess of Doh_CFA over Rash_CFA and is then cut by Ub_toCFAfrom2 and
        /// Ub_toCFAfrom3. After FormSvodSum it holds the CFA profit that no group-2 or group-3 loss
        /// absorbed.
        /// </summary>
        public decimal Prib_CFA;
        /// <summary>
        /// The part of the remaining CFA loss laid against the group-3 remainder R3_temp. It is
        /// included in Ub_37, so it lowers the group-3 base like any other group-3 expense.
        /// </summary>
        public decimal Ub_to3fromCFA;
        /// <summary>
        /// The part of the CFA loss laid against group-2 profit, where that profit is measured
        /// after Ub_23 has been taken. It is applied before Ub_to3fromCFA, so group 2 gets the
        /// first share of the loss.
        /// </summary>
        public decimal Ub_to2fromCFA;
        /// <summary>
        /// The part of the group-3 loss (Rash_32 over Doh_31) absorbed by the CFA profit still left
        /// after Ub_toCFAfrom2.
        /// </summary>
        public decimal Ub_toCFAfrom3;
        /// <summary>
        /// The part of the group-2 loss (Rash_22 over Doh_21) absorbed by Prib_CFA. It is taken
        /// before Ub_toCFAfrom3, so group 2 has first claim on the CFA profit.
        /// </summary>
        public decimal Ub_toCFAfrom2;




        #endregion

        /// <summary>
        /// Формирует сводные данные по декларации, разносит суммы доходов, расходов, вычетов, инвестиционных расходов в соответствующие коду доходы и в поля для камовской формы
        /// </summary>
        public void FormSvodSum(ObservableCollection<SourseInfo> RFSourses, ObservableCollection<CurrencyIncome> curIncomes,
            decimal fromI, InvestmentDeduct id, PastYearSecurities py)  //Коллекция всех источников с декларации
        {
            //Обнуляем перед пересчетом - при смене декларации необходимо обнулить, перед группировкой заново
            Reset();

            #region  РФ

            // Each source holds three typed lists that are walked in turn with near-identical
            // switches. Income codes that match no case are ignored, and a record whose
            // SubtractCod is "0" is skipped entirely: neither its income nor its expense is
            // counted.
            foreach (SourseInfo sInfo in RFSourses)
            {
                //Перебираем источники - проходим по полям декларации филиалов форма 2 РФ
                foreach (Income13 inc in sInfo.Income13List)
                {
                    // Codes are matched by exact string equality. A code with spaces or other
                    // extra characters falls through every case and adds nothing.
                    switch (inc.IncomeCod)
                    {
                        case "1530":
                            // The "0" test guards the income as well as the expense. A record with
                            // income 1,000 and SubtractCod "0" leaves Doh_11 unchanged.
                            if (inc.SubtractCod != "0")
                            {
                                Doh_11 += inc.IncomeSum;
                                Doh_11_1530 += inc.IncomeSum;
                                // Only deduction codes 201 and 253 count as ordinary expense. A
                                // 1530 record under any other code adds its income but no expense
                                // to Rash_12. Rash_12_Any receives exactly the same amounts here,
                                // so the two sums stay equal except for 999 amounts, which go to
                                // Rash_12 alone.
                                if (inc.SubtractCod == "201" || inc.SubtractCod == "253")
                                {
                                    Rash_12 += inc.SubtractSum;
                                    Rash_12_Any += inc.SubtractSum;
                                }
                                // Code 218 is tracked apart from Rash_12 because later steps cap
                                // Rash_15_Dop at whatever R1_temp has left, while Rash_12 enters
                                // Ub_16 in full.
                                if (inc.SubtractCod == "218")
                                {
                                    Rash_15_Dop += inc.SubtractSum;
                                }
                            }

                            break;
                        // 2792 and 2793 share one case through fall-through. Both feed Doh_11 and
                        // the separate Doh_11_27923.
                        case "2792":
                        case "2793":
                            if (inc.SubtractCod != "0")
                            {
                                // Doh_11 and Doh_11_27923 both grow here, so this income counts
                                // once in the group-1 total and once more in the difference that
                                // becomes Ogr_to_Pril4.
                                Doh_11 += inc.IncomeSum;
                                Doh_11_27923 += inc.IncomeSum;
                                // Only deduction code 999 counts as expense for these codes. Its
                                // amount joins Rash_12 and is also tracked in Rash_12_513514 so it
                                // can be netted against Doh_11_27923.
                                if (inc.SubtractCod == "999")
                                {
                                    Rash_12 += inc.SubtractSum;
                                    Rash_12_513514 += inc.SubtractSum;
                                }
                            }
                            break;
                        // For 1536 every non-"0" deduction code counts as expense, with no
                        // per-code filter as 1530 and 1531 have.
                        case "1536":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_21 += inc.IncomeSum;
                                Rash_22 += inc.SubtractSum;
                            }
                            break;
                        case "1531":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_31 += inc.IncomeSum;
                                // Group 3 follows the group-1 pattern: codes 202 and 253 are
                                // ordinary expense, code 219 goes to Rash_35_Dop, and any other
                                // code contributes income only.
                                if (inc.SubtractCod == "202" || inc.SubtractCod == "253")
                                {
                                    Rash_32 += inc.SubtractSum;
                                }
                                if (inc.SubtractCod == "219")
                                {
                                    Rash_35_Dop += inc.SubtractSum;
                                }
                            }
                            break;
                        // A plain pair: every counted record adds its income and its expense in
                        // full.
                        case "1532":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_41 += inc.IncomeSum;
                                Rash_42 += inc.SubtractSum;
                            }
                            break;
                        // A plain pair, as for 1532.
                        case "1535":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_51 += inc.IncomeSum;
                                Rash_52 += inc.SubtractSum;
                            }
                            break;
                        // A plain pair, as for 1532.
                        case "1533":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_61 += inc.IncomeSum;
                                Rash_62 += inc.SubtractSum;
                            }
                            break;
                        // 1537 goes to the _o fields and 9537 to the _n fields. They are summed
                        // later, but Ub_75 and Ub_76 compare the sum with each part, so the parts
                        // must stay separate.
                        case "1537":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_7_o += inc.IncomeSum;
                                Rash_7_o += inc.SubtractSum;
                            }
                            break;
                        // The 9537 part of group 7; see Ub_76 for where it is compared with the
                        // group total.
                        case "9537":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_7_n += inc.IncomeSum;
                                Rash_7_n += inc.SubtractSum;
                            }
                            break;
                        // 1538 and 9538 are kept apart for the same reason as 1537 and 9537; Ub_85
                        // and Ub_86 compare each part with the total.
                        case "1538":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_8_o += inc.IncomeSum;
                                Rash_8_o += inc.SubtractSum;
                            }
                            break;
                        // The 9538 part of group 8, read back by Ub_86.
                        case "9538":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_8_n += inc.IncomeSum;
                                Rash_8_n += inc.SubtractSum;
                            }
                            break;
                        //new 3030 3032 3033 3031 3023
                        case "2540": //Остальные 13  015  025
                        // These cases fall through into one CFA pool. In this list 3031 is pooled
                        // like the others and does not touch Doh_CFA_21.
                        case "3030":
                        case "3032":
                        case "3033":
                        case "3031":
                            if (inc.SubtractCod != "0")
                            {
                                // Income and expense join the pool in full, whatever the deduction
                                // code, as long as it is not "0".
                                Doh_CFA += inc.IncomeSum;
                                Rash_CFA += inc.SubtractSum;
                            }

                            break;
                        // Coupon code 3023 has its own pair of fields and never mixes with the CFA
                        // pool.
                        case "3023":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_Cupon += inc.IncomeSum;
                                Rash_Cupon += inc.SubtractSum;
                            }
                            break;
                    }
                }

                // Mirrors the Income13List switch case for case, except that 3031 has its own case
                // below.
                foreach (Income15 inc in sInfo.Income15List)
                {
                    switch (inc.IncomeCod)
                    {
                        // Same 1530 handling as in Income13List: 201 and 253 to Rash_12 and
                        // Rash_12_Any, 218 to Rash_15_Dop.
                        case "1530":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_11 += inc.IncomeSum;
                                Doh_11_1530 += inc.IncomeSum;

                                if (inc.SubtractCod == "201" || inc.SubtractCod == "253")
                                {
                                    Rash_12 += inc.SubtractSum;
                                    Rash_12_Any += inc.SubtractSum;
                                }
                                if (inc.SubtractCod == "218")
                                {
                                    Rash_15_Dop += inc.SubtractSum;
                                }
                            }

                            break;
                        case "2792":
                        case "2793":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_11 += inc.IncomeSum;
                                Doh_11_27923 += inc.IncomeSum;
                                if (inc.SubtractCod == "999")
                                {
                                    Rash_12 += inc.SubtractSum;
                                    Rash_12_513514 += inc.SubtractSum;
                                }
                            }
                            break;
                        case "1536":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_21 += inc.IncomeSum;
                                Rash_22 += inc.SubtractSum;
                            }
                            break;
                        // Same 1531 handling as in Income13List: 202 and 253 to Rash_32, 219 to
                        // Rash_35_Dop.
                        case "1531":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_31 += inc.IncomeSum;
                                if (inc.SubtractCod == "202" || inc.SubtractCod == "253")
                                {
                                    Rash_32 += inc.SubtractSum;
                                }
                                if (inc.SubtractCod == "219")
                                {
                                    Rash_35_Dop += inc.SubtractSum;
                                }
                            }
                            break;
                        case "1532":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_41 += inc.IncomeSum;
                                Rash_42 += inc.SubtractSum;
                            }
                            break;
                        case "1535":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_51 += inc.IncomeSum;
                                Rash_52 += inc.SubtractSum;
                            }
                            break;
                        case "1533":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_61 += inc.IncomeSum;
                                Rash_62 += inc.SubtractSum;
                            }
                            break;
                        case "1537":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_7_o += inc.IncomeSum;
                                Rash_7_o += inc.SubtractSum;
                            }
                            break;
                        case "9537":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_7_n += inc.IncomeSum;
                                Rash_7_n += inc.SubtractSum;
                            }
                            break;
                        case "1538":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_8_o += inc.IncomeSum;
                                Rash_8_o += inc.SubtractSum;
                            }
                            break;
                        case "9538":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_8_n += inc.IncomeSum;
                                Rash_8_n += inc.SubtractSum;
                            }
                            break;
                        //new 3030 3032 3033 3031 3023
                        case "2540"://015  025    1536
                        // Unlike the other lists, this group omits 3031, which has its own case
                        // below.
                        case "3030":
                        case "3032":
                        case "3033":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_CFA += inc.IncomeSum;
                                Rash_CFA += inc.SubtractSum;
                            }

                            break;
                        // In Income15List a 3031 record adds to both the CFA pool and the
                        // Doh_CFA_21/Rash_CFA_21 pair. Income 100 with expense 40 therefore raises
                        // Doh_CFA and Doh_CFA_21 by 100 each, and Rash_CFA and Rash_CFA_21 by 40
                        // each.
                        case "3031":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_CFA += inc.IncomeSum;
                                Rash_CFA += inc.SubtractSum;

                                Doh_CFA_21 += inc.IncomeSum;
                                Rash_CFA_21 += inc.SubtractSum;
                            }
                            break;
                        case "3023":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_Cupon += inc.IncomeSum;
                                Rash_Cupon += inc.SubtractSum;
                            }
                            break;
                    }
                }

                // The third list uses the same codes, but its 1530 and 1531 cases have no 218 or
                // 219 branch. Records here with those deduction codes add income only and put
                // nothing into Rash_15_Dop or Rash_35_Dop.
                foreach (IncomeOther inc in sInfo.IncomeOtherList)
                {
                    switch (inc.IncomeCod)
                    {
                        case "1530":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_11 += inc.IncomeSum;
                                Doh_11_1530 += inc.IncomeSum;

                                // Only 201 and 253 are counted. A 1530 record here with code 218
                                // adds its income to Doh_11 and drops its expense.
                                if (inc.SubtractCod == "201" || inc.SubtractCod == "253")
                                {
                                    Rash_12 += inc.SubtractSum;
                                    Rash_12_Any += inc.SubtractSum;
                                }
                            }

                            break;
                        case "2792":
                        case "2793":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_11 += inc.IncomeSum;
                                Doh_11_27923 += inc.IncomeSum;
                                // Same 999 rule as in the other lists.
                                if (inc.SubtractCod == "999")
                                {
                                    Rash_12 += inc.SubtractSum;
                                    Rash_12_513514 += inc.SubtractSum;
                                }
                            }
                            break;
                        case "1536":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_21 += inc.IncomeSum;
                                Rash_22 += inc.SubtractSum;
                            }
                            break;
                        // Only 202 and 253 are counted for 1531 in this list. A 219 amount is
                        // dropped while its income still counts.
                        case "1531":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_31 += inc.IncomeSum;
                                if (inc.SubtractCod == "202" || inc.SubtractCod == "253")
                                {
                                    Rash_32 += inc.SubtractSum;
                                }
                            }
                            break;
                        case "1532":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_41 += inc.IncomeSum;
                                Rash_42 += inc.SubtractSum;
                            }
                            break;
                        case "1535":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_51 += inc.IncomeSum;
                                Rash_52 += inc.SubtractSum;
                            }
                            break;
                        case "1533":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_61 += inc.IncomeSum;
                                Rash_62 += inc.SubtractSum;
                            }
                            break;
                        case "1537":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_7_o += inc.IncomeSum;
                                Rash_7_o += inc.SubtractSum;
                            }
                            break;
                        case "9537":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_7_n += inc.IncomeSum;
                                Rash_7_n += inc.SubtractSum;
                            }
                            break;
                        case "1538":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_8_o += inc.IncomeSum;
                                Rash_8_o += inc.SubtractSum;
                            }
                            break;
                        case "9538":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_8_n += inc.IncomeSum;
                                Rash_8_n += inc.SubtractSum;
                            }
                            break;
                        // The full CFA group, including 3031, is pooled here the same way as in
                        // Income13List.
                        case "2540"://015  025      1536
                        case "3030":
                        case "3032":
                        case "3033":
                        case "3031":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_CFA += inc.IncomeSum;
                                Rash_CFA += inc.SubtractSum;
                            }

                            break;
                        // Coupon code 3023, summed the same way as in the other lists.
                        case "3023":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_Cupon += inc.IncomeSum;
                                Rash_Cupon += inc.SubtractSum;
                            }
                            break;
                    }
                }
            }
            #endregion


            #region  Inostrancorp


            // Currency records are optional: a null collection is skipped and the totals hold
            // Russian-source amounts only.
            if (curIncomes != null)
            {
                foreach (var inc in curIncomes)
                {
                    switch (inc.IncomeCod)
                    {
                        case "1530":
                            // Currency records skip an empty SubtractCod as well as "0". Income is
                            // taken from IncomeRoubleSum, while the expense is added as
                            // SubtractSum, with no conversion in this method.
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_11 += inc.IncomeRoubleSum;
                                Doh_11_1530 += inc.IncomeRoubleSum;
                                // Same deduction filter as the Russian-source lists: 201 and 253
                                // are ordinary expense, and 218 goes to Rash_15_Dop below.
                                if (inc.SubtractCod == "201" || inc.SubtractCod == "253")
                                {
                                    Rash_12 += inc.SubtractSum;
                                    Rash_12_Any += inc.SubtractSum;
                                }
                                if (inc.SubtractCod == "218")
                                {
                                    Rash_15_Dop += inc.SubtractSum;
                                }
                            }

                            break;
                        case "2792":
                        case "2793":
                            // 2792 and 2793 in currency follow the same rule, with income from
                            // IncomeRoubleSum and only 999 expenses counted.
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_11 += inc.IncomeRoubleSum;
                                Doh_11_27923 += inc.IncomeRoubleSum;
                                if (inc.SubtractCod == "999")
                                {
                                    Rash_12 += inc.SubtractSum;
                                    Rash_12_513514 += inc.SubtractSum;
                                }
                            }
                            break;
                        case "1536":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_21 += inc.IncomeRoubleSum;
                                Rash_22 += inc.SubtractSum;
                            }
                            break;
                        // Currency 1531 follows the Income13List rules, including the 219 branch
                        // into Rash_35_Dop.
                        case "1531":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_31 += inc.IncomeRoubleSum;
                                if (inc.SubtractCod == "202" || inc.SubtractCod == "253")
                                {
                                    Rash_32 += inc.SubtractSum;
                                }
                                if (inc.SubtractCod == "219")
                                {
                                    Rash_35_Dop += inc.SubtractSum;
                                }
                            }
                            break;
                        case "1532":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_41 += inc.IncomeRoubleSum;
                                Rash_42 += inc.SubtractSum;
                            }
                            break;
                        case "1535":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_51 += inc.IncomeRoubleSum;
                                Rash_52 += inc.SubtractSum;
                            }
                            break;
                        case "1533":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_61 += inc.IncomeRoubleSum;
                                Rash_62 += inc.SubtractSum;
                            }
                            break;
                        // The o/n split of groups 7 and 8 is kept for currency records too, so
                        // Ub_75 through Ub_86 see every source.
                        case "1537":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_7_o += inc.IncomeRoubleSum;
                                Rash_7_o += inc.SubtractSum;
                            }
                            break;
                        case "9537":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_7_n += inc.IncomeRoubleSum;
                                Rash_7_n += inc.SubtractSum;
                            }
                            break;
                        case "1538":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_8_o += inc.IncomeRoubleSum;
                                Rash_8_o += inc.SubtractSum;
                            }
                            break;
                        case "9538":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_8_n += inc.IncomeRoubleSum;
                                Rash_8_n += inc.SubtractSum;
                            }
                            break;
                        // The currency CFA group includes 3031 and pools it without touching
                        // Doh_CFA_21.
                        case "2540"://015  025     1536
                        case "3030":
                        case "3032":
                        case "3033":
                        case "3031":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_CFA += inc.IncomeRoubleSum;
                                Rash_CFA += inc.SubtractSum;
                            }

                            break;
                        // Currency coupon income under 3023 is added in roubles, like every other
                        // currency case.
                        case "3023":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_Cupon += inc.IncomeRoubleSum;
                                Rash_Cupon += inc.SubtractSum;
                            }
                            break;
                    }
                }
            }


            #endregion


            // Positive net of the 2792/2793 income over its 999 expenses, floored at zero. For
            // example, income 800,000 with expenses 500,000 gives 300,000; expenses of 900,000
            // give 0.
            Ogr_to_Pril4 = Doh_11_27923 < Rash_12_513514 ? 0 : Doh_11_27923 - Rash_12_513514;

            // InvV starts from P1SecuritiesSum when a deduction object is given and stays at its
            // Reset zero otherwise. Either way it is capped at R1_temp below, so the stored value
            // may end up smaller than the input.
            if (id != null)
            {
                InvV = id.P1SecuritiesSum;
            }



            //  010             20                   11               21                 12                       22              
            Doh_71_itog = Doh_7_o + Doh_7_n;
            // Groups 7 and 8 are compared with their expenses only as whole groups; the o and n
            // parts are used only in the Ub_75 through Ub_86 steps.
            Rash_72_itog = Rash_7_o + Rash_7_n;
            Doh_81_itog = Doh_8_o + Doh_8_n;
            Rash_82_itog = Rash_8_o + Rash_8_n;

            //Итоги доходов и расходов
            //Выбираем меньшую величину из дохода и расхода в каждом типе дохода , это идет в 020...
            R1_040 = Doh_11 < Rash_12 ? Doh_11 : Rash_12;
            // Each R*_040 is the smaller of a group's income and expense, i.e. the expense that
            // the group's own income can absorb. Doh_21 = 500 and Rash_22 = 700 give R2_040 = 500.
            R2_040 = Doh_21 < Rash_22 ? Doh_21 : Rash_22;
            R3_040 = Doh_31 < Rash_32 ? Doh_31 : Rash_32;
            R4_040 =  Doh_41 < Rash_42 ? Doh_41 : Rash_42;
            R5_040 =  Doh_51 < Rash_52 ? Doh_51 : Rash_52;
            R6_040 =  Doh_61 < Rash_62 ? Doh_61 : Rash_62;
            R7_040 = Doh_71_itog < Rash_72_itog ? Doh_71_itog : Rash_72_itog;
            R8_040 = Doh_81_itog < Rash_82_itog ? Doh_81_itog : Rash_82_itog;

            //Филиал CFA 3030	3031	3032	3033, купон
            Prib_CFA = Rash_CFA < Doh_CFA ? Doh_CFA - Rash_CFA : 0;
            // At most one of Prib_CFA and Ub_CFA is non-zero. Equal income and expense leave both
            // at zero.
            Ub_CFA = Rash_CFA > Doh_CFA ? Rash_CFA - Doh_CFA : 0;

            //Определяем размер расходов, уменьшающего налоговую базу	
            R1_temp = Ogr_to_Pril4 > 50000000 ? 50000000 : Ogr_to_Pril4;
            // R1_temp briefly holds the amount already covered: the matched expenses plus
            // Ogr_to_Pril4, which the previous line caps at 50,000,000.
            R1_temp = R1_040 + R1_temp;
            // The uncovered income, floored at zero. Doh_11 = 1,000,000, Rash_12 = 600,000 and
            // Ogr_to_Pril4 = 100,000 give R1_040 = 600,000, a covered total of 700,000, and
            // R1_temp = 300,000.
            R1_temp = Doh_11 > R1_temp ? Doh_11 - R1_temp : 0;

            // R3_temp is never below zero for non-negative Doh_31, because R3_040 is at most
            // Doh_31. Doh_31 = 400 with Rash_32 = 150 leaves 250.
            R3_temp = Doh_31 - R3_040;

            // The investment deduction is the first claim on R1_temp. In the example above, InvV =
            // 500,000 is cut to 300,000, which leaves R1_temp at 0, so Ub_13, Ub_14 and
            // Rash_15_Dop all become zero.
            InvV = R1_temp < InvV ? R1_temp : InvV;

            // The remainder shrinks by the deduction just granted. Every later min step reads this
            // reduced value, so the investment deduction always takes precedence.
            R1_temp -= InvV;
            
            // Ub_74 is the whole group-7 excess of expense over income, before any split between
            // the 1537 and 9537 parts.
            Ub_74 = Rash_72_itog > Doh_71_itog ? Rash_72_itog - Doh_71_itog : 0;

            // Group-8 counterpart of Ub_74.
            Ub_84 = Rash_82_itog > Doh_81_itog ? Rash_82_itog - Doh_81_itog : 0;

            // Ub_75 and Ub_85 are computed only while group-1 income is left to absorb them.
            // Otherwise they keep their Reset zero, and Ub_13 and Ub_14 become zero as well.
            if (R1_temp > 0)
            {
                //030-->
                Ub_75 = (Rash_72_itog - Doh_71_itog) > (Rash_7_o - Doh_7_o) ? Rash_7_o - Doh_7_o : Rash_72_itog - Doh_71_itog;
                // Ub_75 is the smaller of the whole group-7 excess and the 1537 part's own excess,
                // floored at zero. Rash_7_o = 80, Doh_7_o = 30, Rash_7_n = 10 and Doh_7_n = 40
                // give a group excess of 20 and a part excess of 50, so Ub_75 = 20.
                Ub_75 = Ub_75 > 0 ? Ub_75 :  0;

                //[086]
                Ub_85 = (Rash_82_itog - Doh_81_itog) > (Rash_8_o - Doh_8_o) ? Rash_8_o - Doh_8_o : Rash_82_itog - Doh_81_itog;
                // Ub_85 applies the Ub_75 rule to group 8 with its 1538 part, including the floor
                // at zero.
                Ub_85 = Ub_85 > 0 ? Ub_85 : 0;
            }
            // Ub_76 and Ub_86 are computed only while group-3 income remains.
            if (R3_temp > 0)
            {
                //030
                Ub_76 = (Rash_72_itog - Doh_71_itog) > (Rash_7_n - Doh_7_n) ? Rash_7_n - Doh_7_n : Rash_72_itog - Doh_71_itog;
                // Same rule as Ub_75, using the 9537 part. With the numbers above, the part excess
                // is 10 - 40 = -30, the smaller value is -30, and the floor makes Ub_76 = 0.
                Ub_76 = Ub_76 > 0 ? Ub_76 :  0;

                Ub_86 = (Rash_82_itog - Doh_81_itog) > (Rash_8_n - Doh_8_n) ? Rash_8_n - Doh_8_n : Rash_82_itog - Doh_81_itog;
                // Ub_86 applies the same rule to group 8 and its 9538 part.
                Ub_86 = Ub_86 > 0 ? Ub_86 : 0;
            }

            // Ub_13 takes Ub_75, capped at the remainder. Ub_75 = 20 against R1_temp = 15 gives
            // Ub_13 = 15 and leaves 0.
            Ub_13 = Ub_75 > R1_temp ? R1_temp : Ub_75;
            R1_temp -= Ub_13;


            // Ub_14 takes Ub_85 from whatever Ub_13 left. Because it runs second, it gets nothing
            // once Ub_13 has used up R1_temp.
            Ub_14 = Ub_85 > R1_temp ? R1_temp : Ub_85;
            R1_temp -= Ub_14;


            //  041    пересчитать если вышло превышение по 1843
            Rash_15_Dop = Rash_15_Dop > R1_temp ? R1_temp : Rash_15_Dop;
            // The line above trims Rash_15_Dop to the remainder, overwriting the gathered total.
            // 40 gathered against 25 left stores 25 and leaves R1_temp at 0.
            R1_temp -= Rash_15_Dop;

            //СР-ВО вся в одну строку 41
            Ub_16 = Rash_12 + Ub_13 + Ub_14 + Rash_15_Dop + InvV + Ogr_to_Pril4;

            // Ub_16 adds up Rash_12, Ub_13, Ub_14, Rash_15_Dop, InvV and the uncapped
            // Ogr_to_Pril4. Pr_17 is Doh_11 minus that sum, floored at zero. In the 1,000,000
            // example the sum is 600,000 + 300,000 + 100,000 = 1,000,000, so Pr_17 = 0.
            Pr_17 = Doh_11 > Ub_16 ? Doh_11 - Ub_16 : 0;

            // Ub_18 mirrors Pr_17. Only one of the two can be positive, and both are zero when
            // Ub_16 equals Doh_11.
            Ub_18 = Ub_16 > Doh_11 ? Ub_16 - Doh_11 : 0;

            #region Бывшие 21 и 13
            // A group-1 loss can be absorbed by group-2 profit. Ub_113 is the smaller of Ub_18 and
            // that profit; with no profit it stays zero.
            if (Doh_21 > Rash_22)
            {
                //110
                Ub_113 = Ub_18 > (Doh_21 - Rash_22) ? Doh_21 - Rash_22 : Ub_18;
                // Ub_23 always equals Ub_113. It is the amount that reduces group-2 profit in the
                // next step.
                Ub_23 = Ub_113;
            }

            // tempPr43 is scratch space reused for two unrelated differences. Here it is the
            // group-2 profit after Ub_23, floored at zero.
            decimal tempPr43 = Doh_21 > (Rash_22 + Ub_23) ? (Doh_21 - Rash_22 - Ub_23) : 0;
            // The CFA loss covers group-2 profit first. Ub_CFA = 60 against a profit of 40 gives
            // Ub_to2fromCFA = 40.
            Ub_to2fromCFA = Ub_CFA > tempPr43 ? tempPr43 : Ub_CFA;            
            // Only the leftover CFA loss (20 in that example) is offered to group 3 later.
            Ub_CFA -= Ub_to2fromCFA;
            //-114
            tempPr43 = Rash_22 > Doh_21 ? Rash_22 - Doh_21 : 0;
            // tempPr43 now holds the group-2 loss, and CFA profit absorbs as much of it as exists.
            Ub_toCFAfrom2 = Prib_CFA > tempPr43 ? tempPr43 : Prib_CFA;
            // Prib_CFA is reduced so the same profit cannot also absorb a group-3 loss.
            Prib_CFA -= Ub_toCFAfrom2;



            // Group-3 deductions draw on R3_temp in a fixed order: Ub_33 from Ub_76, then Ub_34
            // from Ub_86.
            Ub_33 = Ub_76 > R3_temp ? R3_temp : Ub_76;
            R3_temp -= Ub_33;

            Ub_34 = Ub_86 > R3_temp ? R3_temp : Ub_86;
            // Ub_34 gets only what Ub_33 left.
            R3_temp -= Ub_34;


            //  042    пересчитать если вышло превышение по 1856
            Rash_35_Dop = Rash_35_Dop > R3_temp ? R3_temp : Rash_35_Dop;
            // The line above trims Rash_35_Dop to the group-3 remainder, the same way Rash_15_Dop
            // is trimmed for group 1.
            R3_temp -= Rash_35_Dop;

            // The CFA loss left after group 2 is placed next against group 3, capped at the
            // remainder.
            Ub_to3fromCFA = Ub_CFA > R3_temp ? R3_temp : Ub_CFA; 
            R3_temp -= Ub_to3fromCFA;
            // Ub_CFA keeps only the CFA loss that neither group absorbed.
            Ub_CFA -= Ub_to3fromCFA;

            //-114
            tempPr43 = Rash_32 > Doh_31 ? Rash_32 - Doh_31 : 0;
            // Group-3 loss, if any, is absorbed by the CFA profit left after Ub_toCFAfrom2.
            Ub_toCFAfrom3 = Prib_CFA > tempPr43 ? tempPr43 : Prib_CFA;
            Prib_CFA -= Ub_toCFAfrom3;

            //Инвестиционный вычет
            Ub_36 = fromI > R3_temp ? R3_temp : fromI;
            // Ub_36 takes fromI, capped at what R3_temp still holds. Because it comes last, it
            // gets only what every earlier group-3 deduction left.
            R3_temp -= Ub_36;


            // Ub_37 is the group-3 total of ordinary expense and every capped deduction.
            // Ub_to3fromCFA is included, so CFA loss reduces the group-3 base.
            Ub_37 = Rash_32 + Ub_33  + Ub_34 + Rash_35_Dop + Ub_36 + Ub_to3fromCFA;
            #endregion

            // Groups 4 and 5 have no deductions of their own, so profit and loss are simple
            // floored differences.
            Pr_43 = Doh_41 > Rash_42 ? Doh_41 - Rash_42 : 0;

            Ub_44 = Rash_42 > Doh_41 ? Rash_42 - Doh_41 : 0;

            // Pr_53 and Ub_54 do the same for the Doh_51/Rash_52 group.
            Pr_53 = Doh_51 > Rash_52 ? Doh_51 - Rash_52 : 0;

            Ub_54 = Rash_52 > Doh_51 ? Rash_52 - Doh_51 : 0;







            #region    прошлых лет          !!!!!!!!!!!!!!!!!!!!!!!   убыток   !!!!!!!!!!!!!!!!

            //прошлых лет убыток расчеты

            if (py!= null)
            {
                // The past-year loss amounts come only from py. A null py leaves both at zero, and
                // every cap that uses them is then zero.
                LY_UB_91 = py.SecuritiesSum;
                LY_UB_92 = py.FissSum;
            }



            //Обработка суммы убытка прошлых лет
            if (Pr_17 > 0 )
            {
                // Ub_111 takes LY_UB_91 against Pr_17, capped at the profit. Pr_17 = 500 with
                // LY_UB_91 = 200 gives 200.
                Ub_111 = Pr_17 > LY_UB_91 ? LY_UB_91 : Pr_17;
            }
            if (Pr_53 > 0)
            {
                // LY_UB_92 is shared. The Pr_53 group draws on it first through Ub_55.
                Ub_55 = Pr_53 > LY_UB_92 ? LY_UB_92 : Pr_53;
            }
            if (Pr_43 > 0)
            {
                // Ub_45 takes only what Ub_55 left of LY_UB_92. LY_UB_92 = 100, Pr_53 = 60 and
                // Pr_43 = 70 give Ub_55 = 60 and Ub_45 = 40.
                Ub_45 = Pr_43 > (LY_UB_92 - Ub_55) ? (LY_UB_92 - Ub_55) : Pr_43;
            }


            if (Pr_53 > Ub_55)
            {
                // The Pr_43 group's loss Ub_44 goes first to Pr_53 profit not already offset by
                // Ub_55. Pr_53 = 300, Ub_55 = 100 and Ub_44 = 400 give Ub_49 = 200.
                Ub_49 = Ub_44 > (Pr_53 - Ub_55) ? (Pr_53 - Ub_55) : Ub_44;
                // Ub_56 always equals Ub_49.
                Ub_56 = Ub_49;
            }
            if (Pr_17 > Ub_111) //110 42 111
            {
                // Whatever Ub_44 has left goes to Pr_17 profit after Ub_111. With Ub_44 = 400,
                // Ub_49 = 150, Pr_17 = 500 and Ub_111 = 200, the result is min(250, 300) = 250.
                Ub_410 = (Ub_44 - Ub_49) > ((Pr_17 - Ub_111)) ? ((Pr_17 - Ub_111)) : (Ub_44 - Ub_49);
                // Ub_110 always equals Ub_410.
                Ub_110 = Ub_410;
            }
            if (Pr_43 > Ub_45)
            {
                // The Pr_53 group's loss Ub_54 offsets Pr_43 profit after Ub_45.
                Ub_58 = Ub_54 > (Pr_43 - Ub_45) ? (Pr_43 - Ub_45) : Ub_54;
                // Ub_47 always equals Ub_58, and the next step reads it.
                Ub_47 = Ub_58;
            }
            if (Pr_43 > (Ub_45 + Ub_47))
            {
                // Any group-1 loss not used by group 2 (Ub_18 minus Ub_113) goes last to Pr_43
                // profit after both Ub_45 and Ub_47.
                Ub_114 = (Ub_18 - Ub_113) > (Pr_43 - Ub_45 - Ub_47) ? (Pr_43 - Ub_45 - Ub_47) : (Ub_18 - Ub_113);
                // Ub_46 always equals Ub_114.
                Ub_46 = Ub_114;
            }



            #endregion
        }

        /// <summary>
        /// Follows the same structure as FormSvodSum but over codes 1544 to 1552 and 9551/9552. It
        /// has no CFA, coupon, 2792/2793 or past-year steps, and no InvV. When id.IsP3 is set, it
        /// stops after filling Inv_1 to Inv_8.
        /// </summary>
        public void FormSvodSumIIS(ObservableCollection<SourseInfo> RFSourses, ObservableCollection<CurrencyIncome> curIncomes,
           decimal fromI, InvestmentDeduct id)
        {
            //Обнуляем перед пересчетом - при смене декларации необходимо обнулить, перед группировкой заново
            Reset();

            #region  РФ

            // The same three-list walk as FormSvodSum. Unmatched codes and records with
            // SubtractCod "0" are ignored.
            foreach (SourseInfo sInfo in RFSourses)
            {
                //Перебираем источники - проходим по полям декларации филиалов форма 2 РФ
                foreach (Income13 inc in sInfo.Income13List)
                {
                    switch (inc.IncomeCod)
                    {
                        // 1544 feeds the group-1 fields. Codes 225 and 253 are ordinary expense
                        // and 233 goes to Rash_15_Dop; any other code adds income only.
                        case "1544":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_11 += inc.IncomeSum;
                                // Unlike FormSvodSum, this method fills neither Doh_11_1530 nor
                                // Rash_12_Any, so both keep their Reset zero.
                                if (inc.SubtractCod == "225" || inc.SubtractCod == "253")
                                {
                                    Rash_12 += inc.SubtractSum;
                                }
                                if (inc.SubtractCod == "233")
                                {
                                    Rash_15_Dop += inc.SubtractSum;
                                }
                            }

                            break;
                        // 1549 is group 2, where every counted expense code is taken.
                        case "1549":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_21 += inc.IncomeSum;
                                Rash_22 += inc.SubtractSum;
                            }
                            break;
                        // 1545 is group 3: 226 and 253 are ordinary expense and 234 goes to
                        // Rash_35_Dop.
                        case "1545":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_31 += inc.IncomeSum;
                                if (inc.SubtractCod == "226" || inc.SubtractCod == "253")
                                {
                                    Rash_32 += inc.SubtractSum;
                                }
                                if (inc.SubtractCod == "234")
                                {
                                    Rash_35_Dop += inc.SubtractSum;
                                }
                            }
                            break;
                        // 1546 fills group 4, 1548 group 5 and 1547 group 6, each as a plain
                        // income and expense pair.
                        case "1546":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_41 += inc.IncomeSum;
                                Rash_42 += inc.SubtractSum;
                            }
                            break;
                        case "1548":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_51 += inc.IncomeSum;
                                Rash_52 += inc.SubtractSum;
                            }
                            break;
                        case "1547":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_61 += inc.IncomeSum;
                                Rash_62 += inc.SubtractSum;
                            }
                            break;
                        // 1551/9551 and 1552/9552 fill the o and n parts of groups 7 and 8.
                        case "1551":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_7_o += inc.IncomeSum;
                                Rash_7_o += inc.SubtractSum;
                            }
                            break;
                        case "9551":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_7_n += inc.IncomeSum;
                                Rash_7_n += inc.SubtractSum;
                            }
                            break;
                        case "1552":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_8_o += inc.IncomeSum;
                                Rash_8_o += inc.SubtractSum;
                            }
                            break;
                        case "9552":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_8_n += inc.IncomeSum;
                                Rash_8_n += inc.SubtractSum;
                            }
                            break;

                    }
                }

                // The Income15List switch matches the Income13List one case for case.
                foreach (Income15 inc in sInfo.Income15List)
                {
                    switch (inc.IncomeCod)
                    {
                        case "1544":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_11 += inc.IncomeSum;
                                if (inc.SubtractCod == "225" || inc.SubtractCod == "253")
                                {
                                    Rash_12 += inc.SubtractSum;
                                }
                                if (inc.SubtractCod == "233")
                                {
                                    Rash_15_Dop += inc.SubtractSum;
                                }
                            }

                            break;
                        case "1549":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_21 += inc.IncomeSum;
                                Rash_22 += inc.SubtractSum;
                            }
                            break;
                        case "1545":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_31 += inc.IncomeSum;
                                if (inc.SubtractCod == "226" || inc.SubtractCod == "253")
                                {
                                    Rash_32 += inc.SubtractSum;
                                }
                                if (inc.SubtractCod == "234")
                                {
                                    Rash_35_Dop += inc.SubtractSum;
                                }
                            }
                            break;
                        case "1546":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_41 += inc.IncomeSum;
                                Rash_42 += inc.SubtractSum;
                            }
                            break;
                        case "1548":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_51 += inc.IncomeSum;
                                Rash_52 += inc.SubtractSum;
                            }
                            break;
                        case "1547":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_61 += inc.IncomeSum;
                                Rash_62 += inc.SubtractSum;
                            }
                            break;
                        case "1551":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_7_o += inc.IncomeSum;
                                Rash_7_o += inc.SubtractSum;
                            }
                            break;
                        case "9551":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_7_n += inc.IncomeSum;
                                Rash_7_n += inc.SubtractSum;
                            }
                            break;
                        case "1552":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_8_o += inc.IncomeSum;
                                Rash_8_o += inc.SubtractSum;
                            }
                            break;
                        case "9552":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_8_n += inc.IncomeSum;
                                Rash_8_n += inc.SubtractSum;
                            }

                            break;
                    }
                }

                // In the third list, 1544 and 1545 have no 233 or 234 branch. Amounts under those
                // codes are dropped while their income still counts.
                foreach (IncomeOther inc in sInfo.IncomeOtherList)
                {
                    switch (inc.IncomeCod)
                    {
                        case "1544":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_11 += inc.IncomeSum;
                                if (inc.SubtractCod == "225" || inc.SubtractCod == "253")
                                {
                                    Rash_12 += inc.SubtractSum;
                                }
                            }

                            break;
                        case "1549":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_21 += inc.IncomeSum;
                                Rash_22 += inc.SubtractSum;
                            }
                            break;
                        case "1545":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_31 += inc.IncomeSum;
                                if (inc.SubtractCod == "226" || inc.SubtractCod == "253")
                                {
                                    Rash_32 += inc.SubtractSum;
                                }
                            }
                            break;
                        case "1546":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_41 += inc.IncomeSum;
                                Rash_42 += inc.SubtractSum;
                            }
                            break;
                        case "1548":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_51 += inc.IncomeSum;
                                Rash_52 += inc.SubtractSum;
                            }
                            break;
                        case "1547":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_61 += inc.IncomeSum;
                                Rash_62 += inc.SubtractSum;
                            }
                            break;
                        case "1551":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_7_o += inc.IncomeSum;
                                Rash_7_o += inc.SubtractSum;
                            }
                            break;
                        case "9551":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_7_n += inc.IncomeSum;
                                Rash_7_n += inc.SubtractSum;
                            }
                            break;
                        case "1552":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_8_o += inc.IncomeSum;
                                Rash_8_o += inc.SubtractSum;
                            }
                            break;
                        case "9552":
                            if (inc.SubtractCod != "0")
                            {
                                Doh_8_n += inc.IncomeSum;
                                Rash_8_n += inc.SubtractSum;
                            }
                            break;
                    }
                }
            }
            #endregion


            #region  Inostrancorp


            // Optional currency records, as in FormSvodSum: income comes from IncomeRoubleSum,
            // expense from SubtractSum, and an empty SubtractCod is skipped.
            if (curIncomes != null)
            {
                foreach (var inc in curIncomes)
                {
                    switch (inc.IncomeCod)
                    {
                        case "1544":
                            // Same group-1 deduction filter as the Russian-source lists of this
                            // method.
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_11 += inc.IncomeRoubleSum;
                                if (inc.SubtractCod == "225" || inc.SubtractCod == "253")
                                {
                                    Rash_12 += inc.SubtractSum;
                                }
                                if (inc.SubtractCod == "233")
                                {
                                    Rash_15_Dop += inc.SubtractSum;
                                }
                            }

                            break;
                        case "1549":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_21 += inc.IncomeRoubleSum;
                                Rash_22 += inc.SubtractSum;
                            }
                            break;
                        case "1545":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_31 += inc.IncomeRoubleSum;
                                if (inc.SubtractCod == "226" || inc.SubtractCod == "253")
                                {
                                    Rash_32 += inc.SubtractSum;
                                }
                                if (inc.SubtractCod == "234")
                                {
                                    Rash_35_Dop += inc.SubtractSum;
                                }
                            }
                            break;
                        case "1546":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_41 += inc.IncomeRoubleSum;
                                Rash_42 += inc.SubtractSum;
                            }
                            break;
                        case "1548":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_51 += inc.IncomeRoubleSum;
                                Rash_52 += inc.SubtractSum;
                            }
                            break;
                        case "1547":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_61 += inc.IncomeRoubleSum;
                                Rash_62 += inc.SubtractSum;
                            }
                            break;
                        case "1551":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_7_o += inc.IncomeRoubleSum;
                                Rash_7_o += inc.SubtractSum;
                            }
                            break;
                        case "9551":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_7_n += inc.IncomeRoubleSum;
                                Rash_7_n += inc.SubtractSum;
                            }
                            break;
                        case "1552":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_8_o += inc.IncomeRoubleSum;
                                Rash_8_o += inc.SubtractSum;
                            }
                            break;
                        case "9552":
                            if (inc.SubtractCod != "0" && inc.SubtractCod != "")
                            {
                                Doh_8_n += inc.IncomeRoubleSum;
                                Rash_8_n += inc.SubtractSum;
                            }
                            break;
                    }
                }
            }


            #endregion

            //  010             20                   11               21                 12                       22              
            Doh_71_itog = Doh_7_o + Doh_7_n;
            // The group totals and the Ub_74/Ub_84 excesses are computed before the P3 check, so
            // they are set even when that branch returns early.
            Rash_72_itog = Rash_7_o + Rash_7_n;
            Doh_81_itog = Doh_8_o + Doh_8_n;
            Rash_82_itog = Rash_8_o + Rash_8_n;

            // Whole-group expense excess for group 7; Ub_84 below does the same for group 8.
            Ub_74 = Rash_72_itog > Doh_71_itog ? Rash_72_itog - Doh_71_itog : 0;

            Ub_84 = Rash_82_itog > Doh_81_itog ? Rash_82_itog - Doh_81_itog : 0;

            //Итоги доходов и расходов
            //Выбираем меньшую величину из дохода и расхода в каждом типе дохода , это идет в 020...
            R1_040 = Doh_11 < Rash_12 ? Doh_11 : Rash_12;
            // The smaller of income and expense per group, as in FormSvodSum. The P3 branch reads
            // all eight of these values.
            R2_040 = Doh_21 < Rash_22 ? Doh_21 : Rash_22;
            R3_040 = Doh_31 < Rash_32 ? Doh_31 : Rash_32;
            R4_040 = Doh_41 < Rash_42 ? Doh_41 : Rash_42;
            R5_040 = Doh_51 < Rash_52 ? Doh_51 : Rash_52;
            R6_040 = Doh_61 < Rash_62 ? Doh_61 : Rash_62;
            R7_040 = Doh_71_itog < Rash_72_itog ? Doh_71_itog : Rash_72_itog;
            R8_040 = Doh_81_itog < Rash_82_itog ? Doh_81_itog : Rash_82_itog;

            //Определяем размер расходов, уменьшающего налоговую базу	
            R1_temp = Doh_11 - R1_040;

            // R1_temp above is Doh_11 minus R1_040, with no Ogr_to_Pril4 share and no investment
            // cap. R3_temp uses the same rule for group 3.
            R3_temp = Doh_31 - R3_040;

            // With IsP3 set, only the Inv_* fields and the values above are produced. A null id
            // takes the full calculation path.
            if(id != null && id.IsP3)
            {
                // Each Inv_* is its group's income minus the matched expense. Doh_11 = 900 and
                // Rash_12 = 300 give Inv_1 = 600.
                Inv_1 = R1_temp;
                Inv_2 = Doh_21 - R2_040;
                Inv_3 = R3_temp;
                Inv_4 = Doh_41 - R4_040;
                Inv_5 = Doh_51 - R5_040;
                Inv_6 = Doh_61 - R6_040;
                Inv_7 = Doh_71_itog - R7_040;
                Inv_8 = Doh_81_itog - R8_040;
                //Дополнительные расходы обнуляем
                Rash_15_Dop = 0;
                // The early return leaves Pr_17, Ub_16, Ub_37 and every later field at their Reset
                // zero. The extra expenses are zeroed so they do not carry the gathered totals.
                Rash_35_Dop = 0;
                // Nothing below runs in the P3 case, including fromI and the loss-transfer steps.
                return;
            }

            // The same gate as in FormSvodSum: Ub_75 and Ub_85 are computed only while group-1
            // income remains.
            if (R1_temp > 0)
            {
                //030-->
                Ub_75 = (Rash_72_itog - Doh_71_itog) > (Rash_7_o - Doh_7_o) ? Rash_7_o - Doh_7_o : Rash_72_itog - Doh_71_itog;
                Ub_75 = Ub_75 > 0 ? Ub_75 : 0;

                //[086]
                Ub_85 = (Rash_82_itog - Doh_81_itog) > (Rash_8_o - Doh_8_o) ? Rash_8_o - Doh_8_o : Rash_82_itog - Doh_81_itog;
                Ub_85 = Ub_85 > 0 ? Ub_85 : 0;
            }
            if (R3_temp > 0)
            {
                //030
                Ub_76 = (Rash_72_itog - Doh_71_itog) > (Rash_7_n - Doh_7_n) ? Rash_7_n - Doh_7_n : Rash_72_itog - Doh_71_itog;
                Ub_76 = Ub_76 > 0 ? Ub_76 : 0;
              
                Ub_86 = (Rash_82_itog - Doh_81_itog) > (Rash_8_n - Doh_8_n) ? Rash_8_n - Doh_8_n : Rash_82_itog - Doh_81_itog;
                Ub_86 = Ub_86 > 0 ? Ub_86 : 0;
            }

            // Ub_13, Ub_14 and then Rash_15_Dop draw on R1_temp in that order. With no InvV step
            // before them, the first of them gets the whole remainder.
            Ub_13 = Ub_75 > R1_temp ? R1_temp : Ub_75;
            R1_temp -= Ub_13;

            Ub_14 = Ub_85 > R1_temp ? R1_temp : Ub_85;
            R1_temp -= Ub_14;

            //  041    пересчитать если вышло превышение по 1843
            Rash_15_Dop = Rash_15_Dop > R1_temp ? R1_temp : Rash_15_Dop;
            // The line above trims Rash_15_Dop to the remainder left after Ub_13 and Ub_14.
            R1_temp -= Rash_15_Dop;

            // Without InvV and Ogr_to_Pril4, Ub_16 holds only the expenses and the three capped
            // deductions.
            Ub_16 = Rash_12 + Ub_13 + Ub_14 + Rash_15_Dop;

            // Profit and loss for group 1 are the floored differences of Doh_11 and Ub_16.
            Pr_17 = Doh_11 > Ub_16 ? Doh_11 - Ub_16 : 0;
            Ub_18 = Ub_16 > Doh_11 ? Ub_16 - Doh_11 : 0;
            // A group-1 loss can again be absorbed by group-2 profit. There is no CFA step
            // afterwards.
            if (Doh_21 > Rash_22)
            {
                //110
                Ub_113 = Ub_18 > (Doh_21 - Rash_22) ? Doh_21 - Rash_22 : Ub_18;
                Ub_23 = Ub_113;
            }

            // Group-3 deductions draw on R3_temp in the same order as in FormSvodSum, minus the
            // CFA step.
            Ub_33 = Ub_76 > R3_temp ? R3_temp : Ub_76;
            R3_temp -= Ub_33;

            Ub_34 = Ub_86 > R3_temp ? R3_temp : Ub_86;
            R3_temp -= Ub_34;

            //  042    пересчитать если вышло превышение по 1856
            Rash_35_Dop = Rash_35_Dop > R3_temp ? R3_temp : Rash_35_Dop;
            // The line above trims Rash_35_Dop to the group-3 remainder.
            R3_temp -= Rash_35_Dop;

            //Инвестиционный вычет
            Ub_36 = fromI > R3_temp ? R3_temp : fromI;
            // Ub_36 takes the fromI deduction from what is left, after every other group-3
            // deduction.
            R3_temp -= Ub_36;

            // Ub_37 has no CFA term in this method.
            Ub_37 = Rash_32 + Ub_33 + Ub_34 + Rash_35_Dop + Ub_36;

            // Groups 4 and 5 are handled exactly as in FormSvodSum.
            Pr_43 = Doh_41 > Rash_42 ? Doh_41 - Rash_42 : 0;

            Ub_44 = Rash_42 > Doh_41 ? Rash_42 - Doh_41 : 0;

            Pr_53 = Doh_51 > Rash_52 ? Doh_51 - Rash_52 : 0;

            Ub_54 = Rash_52 > Doh_51 ? Rash_52 - Doh_51 : 0;

            // The past-year amounts are held at zero. Ub_111, Ub_55 and Ub_45 are never assigned
            // here, so they keep their Reset zero and drop out of the caps below.
            LY_UB_91 = 0;
            LY_UB_92 = 0;


            // With Ub_55 at zero, Ub_49 is simply the smaller of Ub_44 and Pr_53.
            if (Pr_53 > Ub_55)
            {
                Ub_49 = Ub_44 > (Pr_53 - Ub_55) ? (Pr_53 - Ub_55) : Ub_44;
                Ub_56 = Ub_49;
            }
            // With Ub_111 at zero, the cap is the full Pr_17.
            if (Pr_17 > Ub_111) //110 42 111
            {
                Ub_410 = (Ub_44 - Ub_49) > ((Pr_17 - Ub_111)) ? ((Pr_17 - Ub_111)) : (Ub_44 - Ub_49);
                Ub_110 = Ub_410;
            }
            // With Ub_45 at zero, Ub_58 is the smaller of Ub_54 and Pr_43.
            if (Pr_43 > Ub_45)
            {
                Ub_58 = Ub_54 > (Pr_43 - Ub_45) ? (Pr_43 - Ub_45) : Ub_54;
                Ub_47 = Ub_58;
            }
            // The unused group-1 loss reaches Pr_43 profit only after Ub_47.
            if (Pr_43 > (Ub_45 + Ub_47))
            {
                Ub_114 = (Ub_18 - Ub_113) > (Pr_43 - Ub_45 - Ub_47) ? (Pr_43 - Ub_45 - Ub_47) : (Ub_18 - Ub_113);
                Ub_46 = Ub_114;
            }
        }


        /// <summary>
        /// Both calculation methods call this first. Every total is built with +=, so a repeated
        /// call without it would double the sums. Several results, such as Ub_75 and Ub_113, are
        /// assigned only under conditions and would otherwise keep values from the previous run.
        /// </summary>
        private void Reset()
        {
            // Ogr_to_Pril4 is not cleared here. FormSvodSum assigns it directly from the fresh
            // 2792/2793 totals.
            Doh_11 = 0;
            Rash_12 = 0;
            Doh_11_1530 = 0;
            Rash_12_Any = 0;
            Rash_12_513514 = 0;
            Doh_11_27923 = 0;
            Rash_15_Dop = 0;
            Doh_21 = 0;
            Rash_22 = 0;
            Doh_31 = 0;
            Rash_32 = 0;
            Rash_35_Dop = 0;
            Doh_41 = 0;
            Rash_42 = 0;
            Doh_51 = 0;
            Rash_52 = 0;
            Doh_61 = 0;
            Rash_62 = 0;
            Doh_71_itog = 0;
            Rash_72_itog = 0;
            Doh_7_o = 0;
            Rash_7_o = 0;
            Doh_7_n = 0;
            Rash_7_n = 0;
            Doh_81_itog = 0;
            Rash_82_itog = 0;
            Doh_8_o = 0;
            Rash_8_o = 0;
            Doh_8_n = 0;
            Rash_8_n = 0;
            LY_UB_91 = 0;
            LY_UB_92 = 0;
            Ub_13 = 0;
            Ub_14 = 0;
            Ub_16 = 0;
            Pr_17 = 0;
            Ub_18 = 0;
            // InvV must start at zero because FormSvodSum seeds it from id only when id is not
            // null.
            InvV = 0;
            Ub_110 = 0;
            Ub_111 = 0;
            Ub_113 = 0;
            Ub_114 = 0;
            Ub_23 = 0;
            Ub_33 = 0;
            Ub_34 = 0;
            Ub_36 = 0;
            Ub_37 = 0;
            Pr_43 = 0;
            Ub_44 = 0;
            Ub_45 = 0;
            Ub_46 = 0;
            Ub_47 = 0;
            Ub_49 = 0;
            Ub_410 = 0;
            Pr_53 = 0;
            Ub_54 = 0;
            Ub_55 = 0;
            Ub_56 = 0;
            Ub_58 = 0;
            Ub_74 = 0;
            Ub_75 = 0;
            Ub_76 = 0;
            Ub_84 = 0;
            Ub_85 = 0;
            Ub_86 = 0;
            // Cleared along with the rest so that every public result field starts each run at
            // zero.
            New2012_Ub = 0;
            R1_040 = 0;
            R2_040 = 0;
            R3_040 = 0;
            R4_040 = 0;
            R5_040 = 0;
            R6_040 = 0;
            R7_040 = 0;
            R8_040 = 0;
            R1_temp = 0;
            R3_temp = 0;
            // The Inv_* fields are set only in the P3 branch, so clearing them here keeps a run
            // without that branch from showing an earlier run's values.
            Inv_1 = 0;
            Inv_2 = 0;
            Inv_3 = 0;
            Inv_4 = 0;
            Inv_5 = 0;
            Inv_6 = 0;
            Inv_7 = 0;
            Inv_8 = 0;
            // The CFA and coupon fields are cleared even though only FormSvodSum fills them, so
            // FormSvodSumIIS leaves them at zero.
            Doh_CFA = 0;
            Rash_CFA = 0;
            Doh_CFA_21 = 0;
            Rash_CFA_21 = 0;
            Doh_Cupon = 0;
            Rash_Cupon = 0;
            Ub_CFA = 0;
            Prib_CFA = 0;
            Ub_to3fromCFA = 0;
            Ub_to2fromCFA = 0;
            Ub_toCFAfrom3 = 0;
            Ub_toCFAfrom2 = 0;

        }



    }
}
