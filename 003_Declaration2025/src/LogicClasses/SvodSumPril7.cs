/*
 * Computes construction-deduction totals from a ConstructionDeduct, the sources' deduction lists
 * and an already computed SvodSum. MakeList derives a price cap from the object count and, for a
 * single qualifying object, its date year and share. It spreads the capped price sum over the
 * objects as PrintPriceSum and totals the current deductions. It then works out the remaining base
 * S140 from the other summaries and splits that base between S150 and S160, with the unused
 * remainders in S170 and S180. It writes IsPrintDolya and PrintPriceSum back into the objects, and
 * it reads sv's summaries, so those must be filled first.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using InputClasses;

namespace LogicClasses
{
    public class SvodSumPril7
    {
        /// <summary>
        /// S100 and S110 are copied from cd.LastYearsSum and cd.LastYearsCreditSum and reduce what
        /// S150/S160 and S170/S180 can take.
        /// </summary>
        public decimal S100;
        public decimal S110;
        public decimal S120;
        public decimal S121;
        public decimal S130;
        public decimal S131;

        public decimal S140;
        /// <summary>
        /// Uses the same formula as S140 except that it reads svodSumPril2.Real_Sum_For_Vych, and
        /// it is clamped to the range 0 to S140. It, not S140, limits S150 and S160.
        /// </summary>
        public decimal S140_Corrected;
        public decimal S150;
        public decimal S160;

        public decimal S170;
        public decimal S180;

        public SvodSumPril7()
        {
        }
        public void FakeList()
        {
            S100 = 1;
            S110 = 2;
            S120 = 3;
            S121 = 4;
            S130 = 5;
            S131 = 6;
            S140 = 7;
            S150 = 8;
            S160 = 9;
            S170 = 10;
            S180 = 11;
        }
        /// <summary>
        /// Returns at once, without Reset, when ConstructionObjectsQuantity is zero or less. It
        /// indexes ConstructionObjectsList up to ConstructionObjectsQuantity, so the list must hold
        /// at least that many objects.
        /// </summary>
        public void MakeList(ConstructionDeduct cd, ObservableCollection<SourseInfo> RFSourses, SvodSum sv)
        {
            #region Не работает если нет объектов
            if (cd.ConstructionObjectsQuantity <= 0)
                return;
            #endregion
            Reset();
            // The price cap is mnozh × 1,000,000 × dolya. Example: one non-investment object with
            // RegRightDate in 2010 and share 1/2 keeps mnozh 2 and gives a cap of 1,000,000. With
            // the year 2005, mnozh becomes 1 and the cap 500,000. From 2014 on, the cap is
            // 2,000,000.
            int mnozh = 2;//для расчета всех условий
            decimal dolya = 1;//по всем объектам
            decimal srok_all_priceSum = 0;//опов периода рассрочки
            decimal srok_all_creditSum = 0;//опров периода рассрочки
            decimal srok;
            srok = 0;
            #region S100 и S110  - расчет общего предела по объектам строительства (ст218.12пНК-договор подряда или паевое)
            S100 = cd.LastYearsSum; //старая сумма (сбросить при записи)
            S110 = cd.LastYearsCreditSum;
            #region Определитель доли для построения
            decimal sum_fond = 1000000;
            if (cd.ConstructionObjectsQuantity == 1)
            {
                // ActDate is checked when IsInvestment is set, otherwise RegRightDate. A year
                // before 2008 sets mnozh to 1, and a year before 2014 applies the share and marks
                // the object with IsPrintDolya.
                if (cd.ConstructionObjectsList[0].IsInvestment)
                {
                    if (cd.ConstructionObjectsList[0].ActDate.Year < 2008)
                        mnozh = 1;
                    if (cd.ConstructionObjectsList[0].ActDate.Year < 2014)
                    {
                        decimal chislitel = cd.ConstructionObjectsList[0].ShareNumerator;
                        // A zero denominator is replaced by 1, so the share becomes the numerator
                        // itself.
                        decimal znamenatel = cd.ConstructionObjectsList[0].ShareDenominator == 0
                            ? 1
                            : cd.ConstructionObjectsList[0].ShareDenominator;
                        dolya = chislitel / znamenatel;
                        cd.ConstructionObjectsList[0].IsPrintDolya = true;
                    }
                }
                else
                {
                    if (cd.ConstructionObjectsList[0].RegRightDate.Year < 2008)
                        mnozh = 1;
                    if (cd.ConstructionObjectsList[0].RegRightDate.Year < 2014)
                    {
                        decimal chislitel = cd.ConstructionObjectsList[0].ShareNumerator;
                        decimal znamenatel = cd.ConstructionObjectsList[0].ShareDenominator == 0
                            ? 1
                            : cd.ConstructionObjectsList[0].ShareDenominator;
                        dolya = chislitel / znamenatel;
                        cd.ConstructionObjectsList[0].IsPrintDolya = true;
                    }
                }
            }
            else if (cd.ConstructionObjectsQuantity == 2)
            {
                // When both objects have a positive PriceSum, the defaults mnozh 2 and dolya 1
                // stay. Otherwise nomersroka picks index 0 if its PriceSum is positive and index 1
                // if not, and only that object's date and share apply.
                if (cd.ConstructionObjectsList[0].PriceSum > 0 && cd.ConstructionObjectsList[1].PriceSum > 0) { }
                else
                {
                    int nomersroka = cd.ConstructionObjectsList[0].PriceSum > 0 ? 0 : 1;

                    if (cd.ConstructionObjectsList[nomersroka].IsInvestment)
                    {
                        if (cd.ConstructionObjectsList[nomersroka].ActDate.Year < 2008)
                            mnozh = 1;
                        if (cd.ConstructionObjectsList[nomersroka].ActDate.Year < 2014)
                        {
                            decimal chislitel = cd.ConstructionObjectsList[nomersroka].ShareNumerator;
                            decimal znamenatel = cd.ConstructionObjectsList[nomersroka].ShareDenominator == 0
                                ? 1
                                : cd.ConstructionObjectsList[nomersroka].ShareDenominator;
                            dolya = chislitel / znamenatel;
                            cd.ConstructionObjectsList[nomersroka].IsPrintDolya = true;
                        }
                    }
                    else
                    {
                        if (cd.ConstructionObjectsList[nomersroka].RegRightDate.Year < 2008)
                            mnozh = 1;
                        if (cd.ConstructionObjectsList[nomersroka].RegRightDate.Year < 2014)
                        {
                            decimal chislitel = cd.ConstructionObjectsList[nomersroka].ShareNumerator;
                            decimal znamenatel = cd.ConstructionObjectsList[nomersroka].ShareDenominator == 0
                                ? 1
                                : cd.ConstructionObjectsList[nomersroka].ShareDenominator;
                            dolya = chislitel / znamenatel;
                            cd.ConstructionObjectsList[nomersroka].IsPrintDolya = true;
                        }
                    }
                }


            }
            else
            {
                mnozh = 2;
                dolya = 1;
            }

            #endregion
            // The sums run over the whole list. Only the price sum is capped, and the credit sum
            // goes on unchanged into S160 and S180.
            foreach (var obj in cd.ConstructionObjectsList)
            {
                srok_all_priceSum += obj.PriceSum;
                srok_all_creditSum += obj.CreditSum;
            }
            if (srok_all_priceSum > mnozh * sum_fond * dolya)
                srok_all_priceSum = mnozh * sum_fond * dolya;
            srok_all_priceSum = Math.Round(srok_all_priceSum, 2, MidpointRounding.AwayFromZero);
            srok = srok_all_priceSum;
            // Hands out the capped sum in list order. Example: a cap of 1,500,000 with objects of
            // 1,200,000 and 800,000 gives PrintPriceSum 1,200,000 and 300,000.
            for (int i = 0; i < cd.ConstructionObjectsQuantity; i++)
            {
                cd.ConstructionObjectsList[i].PrintPriceSum = Math.Min(srok, cd.ConstructionObjectsList[i].PriceSum);
                srok = Math.Max(0, srok - cd.ConstructionObjectsList[i].PriceSum);
            }
            srok_all_priceSum = Math.Round(srok_all_priceSum, 2, MidpointRounding.AwayFromZero);
            #endregion
            #region S120 и S130
            foreach (var Sourse in RFSourses)
            {
                // Deduction codes 311 and 312 are summed over every source into S120 and S130;
                // other codes are ignored.
                foreach (var Deduct in Sourse.SSCDeductList)
                {
                    switch (Deduct.SubtractCod)
                    {
                        case "311":
                            S120 += Deduct.SubtractSum;
                            break;
                        case "312":
                            S130 += Deduct.SubtractSum;
                            break;
                    }
                }

            }
            #endregion
            #region S121 и S131
            S121 = cd.SimplifiedDeductSum;
            S131 = cd.SimplifiedCreditDeductSum;
            #endregion
            #region S140 - остаток от суммы
            // Income totals from the other summaries minus their deductions and this summary's own
            // S120, S130, S121 and S131, with a negative result floored at 0. Pril6 contributes
            // N160 less N120_to_031.
            S140 = sv.svodSumPril1.Sum_For_Vych +
            sv.svodSumPril2.Sum_For_Vych +
            sv.svodSumPril3.SumDohItogo +
            sv.svodSumPril5.S220;
            S140 -= sv.svodSumPril3.SumRashItogo +
            sv.svodSumGPH.N150_With_Out_OtherBases +
            sv.svodSumGPH_In.N150_With_Out_OtherBases +
            sv.svodSumPril4.To_rasch_base_in_7 +
            (sv.svodSumPril6.N160 - sv.svodSumPril6.N120_to_031) +
            sv.svodSumPril5.S70 - sv.svodSumPril5.S71 +
            sv.svodSumPril5.S181 + sv.svodSumPril5.S182 + sv.svodSumPril5.S200 +
            sv.svodSumPril5.S210 + sv.svodSumPril5.S230 + sv.svodSumPril5.S260 +
            sv.svodSumPril5.S270 + sv.svodSumPril5.S280 +
            S120 + S130 + S121 + S131;
            S140 = S140 < 0 ? 0 : S140;
            //Новое - сумма без Норм услуг \ НДФЛ с зарплаты
            S140_Corrected = sv.svodSumPril1.Sum_For_Vych +
            sv.svodSumPril2.Real_Sum_For_Vych +
            sv.svodSumPril3.SumDohItogo +
            sv.svodSumPril5.S220;
            S140_Corrected -= sv.svodSumPril3.SumRashItogo +
            sv.svodSumGPH.N150_With_Out_OtherBases +
            sv.svodSumGPH_In.N150_With_Out_OtherBases +
            sv.svodSumPril4.To_rasch_base_in_7 +
            (sv.svodSumPril6.N160 - sv.svodSumPril6.N120_to_031) +
            sv.svodSumPril5.S70 - sv.svodSumPril5.S71 +
            sv.svodSumPril5.S181 + sv.svodSumPril5.S182 + sv.svodSumPril5.S200 +
            sv.svodSumPril5.S210 + sv.svodSumPril5.S230 + sv.svodSumPril5.S260 +
            sv.svodSumPril5.S270 + sv.svodSumPril5.S280 +
            S120 + S130 + S121 + S131;
            S140_Corrected = S140_Corrected < 0 ? 0 : S140_Corrected;
            S140_Corrected = S140_Corrected > S140 ? S140 : S140_Corrected; //так как исключение не может быть больше
            #endregion
            #region S150 - расчет рассрочки
            // Price-side remainder after earlier years and current deductions. Example:
            // S140_Corrected 400,000 with candidates S150 300,000 and S160 200,000 gives S150
            // 300,000 and S160 100,000.
            S150 = srok_all_priceSum - S100 - S120 - S121;
            S150 = S150 < 0 ? 0 : S150;

            S160 = srok_all_creditSum - S110 - S130 - S131;
            S160 = S160 < 0 ? 0 : S160;

            S150 = S150 > S140_Corrected ? S140_Corrected : S150;
            if (S150 + S160 > S140_Corrected)
                S160 = S140_Corrected - S150;
            #endregion
            #region S170 и S180 - переносны - полное доказательство на отправку в ФНС-не вошли
            // Whatever S150 and S160 could not take, floored at 0. In the example above, S180 is
            // 100,000 if the credit remainder was 200,000.
            S170 = srok_all_priceSum - S100 - S120 - S121 - S150;
            S170 = S170 < 0 ? 0 : S170;

            S180 = srok_all_creditSum - S110 - S130 - S131 - S160;
            S180 = S180 < 0 ? 0 : S180;
            #endregion
       }
        private void Reset()
        {
            S100 = 0;
            S110 = 0;
            S120 = 0;
            S121 = 0;
            S130 = 0;
            S131 = 0;

            S140 = 0;
            S140_Corrected = 0;
            S150 = 0;
            S160 = 0;

            S170 = 0;
            S180 = 0;
        }
    }
}
