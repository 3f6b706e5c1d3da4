/*
 * Turns deduction inputs into a flat set of decimal totals that callers read back by property.
 * MakeList first zeroes every total through Reset. It then spreads the contract rows built by
 * SvodSumPril5_Dop.MakeList over contribution totals by their TypePension code, sums the
 * per-source deduction entries by SubtractCod and applies fixed caps. When isSimple is set it also
 * fills the social totals, and it finally derives S181, S190 and S200 from what came before. It
 * reads UniList and the N totals from sv.svodSumPril5_Dop, so that object has to be filled first.
 * MakeList_For_NY is a shorter path that fills only the standard totals from the recount data.
 */
using InputClasses;
using System;
using System.Collections.ObjectModel;

namespace LogicClasses
{
    public class SvodSumPril5
    {
        public decimal S10 { get; set; }

        public decimal S20 { get; set; }

        public decimal S25 { get; set; }

        public decimal S30 { get; set; }

        public decimal S40 { get; set; }

        public decimal S50 { get; set; }

        public decimal S60 { get; set; }

        /// <summary>
        /// Sum of S10 through S60 after their caps, taken before the recount branch can overwrite
        /// those seven values, so it keeps the totals gathered from the deduction codes.
        /// </summary>
        public decimal S70 { get; set; }

        /// <summary>
        /// Set only in the recount branch of MakeList, and only when S70 exceeds SumStWithLim, as
        /// the excess; otherwise it stays zero from Reset.
        /// </summary>
        public decimal S71 { get; set; }

        /// <summary>
        /// In MakeList, what is left of SumStWithLim after S70 when the limit is not exceeded, else
        /// zero; in MakeList_For_NY, the plain sum of the seven recounted standard totals. Either
        /// way it is added into S200.
        /// </summary>
        public decimal S80 { get; set; }

        public decimal S90 { get; set; }

        public decimal S90_25 { get; set; }

        public decimal S90_30 { get; set; }

        public decimal S100 { get; set; }

        public decimal S105 { get; set; }

        public decimal S110 { get; set; }

        public decimal S120 { get; set; }

        public decimal S130 { get; set; }

        public decimal S135 { get; set; }

        public decimal S140 { get; set; }

        public decimal S141 { get; set; }

        public decimal S150 { get; set; }

        public decimal S160 { get; set; }

        public decimal S161 { get; set; }

        public decimal S170 { get; set; }

        public decimal S171 { get; set; }

        public decimal S180 { get; set; }

        public decimal S181 { get; set; }

        public decimal S182 { get; set; }

        public decimal S190 { get; set; }

        public decimal S200 { get; set; }

        public decimal S210 { get; set; }

        public decimal S220 { get; set; }

        public decimal S230 { get; set; }

        public decimal S235 { get; set; }

        public decimal S240 { get; set; }

        public decimal S250 { get; set; }

        public decimal S255 { get; set; }

        public decimal S260 { get; set; }

        public decimal S270 { get; set; }

        public decimal S280 { get; set; }

        /// <summary>
        /// Collects SimplifiedReturnSum from every simplified contract row plus the two simplified
        /// return sums of the social input.
        /// </summary>
        public decimal S_Vozv { get; set; }

        public decimal S_Vozv_DS { get; set; }


        /// <summary>
        /// Sum of the four quarterly SumST values; MakeList caps it at SumStWithLim,
        /// MakeList_For_NY does not, and it is zero when there is no recount.
        /// </summary>
        public decimal SumST_IP { get; set; }

        /// <summary>
        /// What remains of SumStWithLim after SumST_IP and S70, floored at zero; only MakeList sets
        /// it.
        /// </summary>
        public decimal SumST_FL { get; set; }

        /// <summary>
        /// Sets most standard and social totals to the number in their own name, e.g. S135 becomes
        /// 135. It does not call Reset, so the totals it skips, such as S71, S90_25, S235 to S280
        /// and S_Vozv, keep whatever they held.
        /// </summary>
        public void FakeList()
        {
            this.S10 = 10;
            this.S20 = 20;
            this.S25 = 25;
            this.S30 = 30;
            this.S40 = 40;
            this.S50 = 50;
            this.S60 = 60;
            this.S70 = 70;
            this.S80 = 80;
            this.S90 = 90;
            this.S100 = 100;
            this.S105 = 105;
            this.S110 = 110;
            this.S120 = 120;
            this.S130 = 130;
            this.S135 = 135;
            this.S140 = 140;
            this.S141 = 141;
            this.S150 = 150;
            this.S160 = 160;
            this.S170 = 170;
            this.S171 = 171;
            this.S180 = 180;
            this.S181 = 181;
            this.S190 = 190;
            this.S200 = 200;
            this.S210 = 210;
            this.S220 = 220;
            this.S230 = 230;
        }

        /// <summary>
        /// Reset runs first, so without IsRecount every total stays zero. With it, S10 to S60 come
        /// straight from the recount data, S70 and S71 stay zero, S80 and S200 both equal the sum
        /// of the seven, SumST_IP is the uncapped quarter sum and SumST_FL stays zero.
        /// </summary>
        public void MakeList_For_NY(SvodSum sv)
        {
            this.Reset();
            if (sv.svodSumE.IsRecount)
            {
                this.S10 = sv.svodSumE.SumStandVych2_1;
                this.S20 = sv.svodSumE.SumStandVych2_2;
                this.S25 = sv.svodSumE.SumStandVych2_2dot1;
                this.S30 = sv.svodSumE.SumStVychRebenok;
                this.S40 = sv.svodSumE.SumStVychRebenokOdinRoditel;
                this.S50 = sv.svodSumE.SumStVychRebenokInvalid;
                this.S60 = sv.svodSumE.SumStVychRebenokInvalidOdinRoditel;
                this.S70 = 0;
                this.S71 = 0;
                this.S80 = this.S10 + this.S20 + this.S25 + this.S30 + this.S40 + this.S50 + this.S60;
                this.SumST_IP = sv.svodSumE.SumST_kv1 + sv.svodSumE.SumST_kv2 +
                                sv.svodSumE.SumST_kv3 + sv.svodSumE.SumST_kv4;
                this.S200 = this.S80;
            }
        }
        /// <summary>
        /// Order matters: the locals a to y gather code sums that can only be capped after the
        /// isSimple block has filled the totals they are compared with, and S181 is clamped only
        /// once S120 and S180 are final.
        /// </summary>
        public void MakeList(SocialDeduct sd,
                             ObservableCollection<SourseInfo> si,
                             InvestmentDeduct iv,
                             SvodSum sv,
                             bool isSimple)
        {
            // Per-code accumulators. Each is later capped against a total, then a, b, c, e, g, i,
            // k, p, r and s go into S181 while x and y go into S260; t is only scratch for the
            // child education split.
            decimal a = 0;
            decimal b = 0;
            decimal c = 0;
            decimal e = 0;
            decimal g = 0;
            decimal i = 0;
            decimal k = 0;
            decimal p = 0;
            decimal r = 0;
            decimal s = 0;
            decimal t = 0;
            decimal x = 0;
            decimal y = 0;

            // Every total must start at zero because the loops below only add with +=; without
            // this a second call would double them.
            this.Reset();

            // Each contract row lands in totals by its TypePension code. For codes 1, 4, 5 and 12
            // the Sum always goes into that code's own total, and a simplified row also adds Sum
            // to S270. Code 11 goes to S230 when simplified and to S210 otherwise, never both.
            // Codes 2 and 3 count here only when simplified, and code 0 or any other code adds
            // nothing here.
            foreach(var item in sv.svodSumPril5_Dop.UniList)
            {
                switch(item.TypePension)
                {
                    case 2:
                    case 3:
                        if(item.IsSimplified)
                        {
                            // DeductSum already holds the share left under the shared pension
                            // limit by SvodSumPril5_Dop.MakeList, not the full payment.
                            this.S182 += item.DeductSum;
                            this.S_Vozv += item.SimplifiedReturnSum;
                        }
                        break;
                    case 1:
                        if(item.IsSimplified)
                        {
                            this.S270 += item.Sum;
                            this.S_Vozv += item.SimplifiedReturnSum;
                            this.S235 += item.Sum;
                        }
                        else
                        {
                            this.S235 += item.Sum;
                        }
                        break;
                    case 4:
                        if (item.IsSimplified)
                        {
                            this.S270 += item.Sum;
                            this.S_Vozv += item.SimplifiedReturnSum;
                            this.S240 += item.Sum;
                        }
                        else
                        {
                            this.S240 += item.Sum;
                        }
                        break;
                    case 5:
                        if (item.IsSimplified)
                        {
                            this.S270 += item.Sum;
                            this.S_Vozv += item.SimplifiedReturnSum;
                            this.S255 += item.Sum;
                        }
                        else
                        {
                            this.S255 += item.Sum;
                        }
                        break;
                    case 11:
                        if (item.IsSimplified)
                        {
                            this.S230 += item.Sum;
                            this.S_Vozv += item.SimplifiedReturnSum;
                        }
                        else
                        {
                            this.S210 += item.Sum;
                        }
                        break;
                    case 12:
                        if (item.IsSimplified)
                        {
                            this.S270 += item.Sum;
                            this.S_Vozv += item.SimplifiedReturnSum;
                            this.S250 += item.Sum;
                        }
                        else
                        {
                            this.S250 += item.Sum;
                        }
                        break;

                }
            }

            // S220 also enters BlagIncome in the isSimple block, so it has to be set before that
            // block.
            S220 = iv.P2Return;                                    // Сумма взносов для перечислений из стр 220

            // Entries of every income source are pooled, so the same code from two sources adds up
            // before any cap; codes not listed are ignored.
            foreach (SourseInfo item in si)
            {
                foreach(var item2 in item.SSCDeductList)
                {
                    switch(item2.SubtractCod)
                    {
                        case "105":
                            this.S10 += item2.SubtractSum;
                            break;
                        case "104":
                            this.S20 += item2.SubtractSum;
                            break;
                        case "150":
                            this.S25 += item2.SubtractSum;
                            break;
                        case "126":
                        case "127":
                        case "128":
                        case "130":
                        case "131":
                        case "132":
                            this.S30 += item2.SubtractSum;
                            break;
                        case "134":
                        case "135":
                        case "136":
                        case "137":
                        case "138":
                        case "139":
                        case "142":
                        case "143":
                        case "144":
                        case "145":
                        case "146":
                        case "147":
                            this.S40 += item2.SubtractSum;
                            break;
                        case "129":
                        case "133":
                            this.S50 += item2.SubtractSum;
                            break;
                        case "140":
                        case "141":
                        case "148":
                        case "149":
                            this.S60 += item2.SubtractSum;
                            break;

                        case "320":                             // Сумма, для ограничения по строке 311
                            a += item2.SubtractSum;
                            break;
                        case "321":                             // Сумма, для ограничения по строке 311
                            b += item2.SubtractSum;
                            break;
                        case "323":                             // Сумма, для ограничения по строке 311
                            c += item2.SubtractSum;
                            break;
                        case "324":                             // Сумма, для ограничения по строке 311
                            e += item2.SubtractSum;
                            break;
                        case "325":                             // Сумма, для ограничения по строке 311
                            g += item2.SubtractSum;
                            break;
                        case "326":                             // Сумма, для ограничения по строке 311
                            i += item2.SubtractSum;
                            break;
                        case "328":                             // Сумма, для ограничения по строке 311
                            k += item2.SubtractSum;
                            break;
                        case "329":                             // Сумма, для ограничения по строке 311
                            p += item2.SubtractSum;
                            break;
                        case "331":                             // Сумма, для ограничения по строке 311
                            r += item2.SubtractSum;
                            break;
                        case "332":                             // Сумма, для ограничения по строке 311
                            s += item2.SubtractSum;
                            break;
                        case "515":                             // Сумма, для ограничения по строке 313
                            x += item2.SubtractSum;
                            break;
                        case "516":                             // Сумма, для ограничения по строке 313
                            y += item2.SubtractSum;
                            break;

                    }

                }
            }

            // Caps apply to the pooled totals, e.g. 30000 and 12000 under code 105 give 42000,
            // kept as 36000. S30 to S60 get no cap here.
            S10 = S10 > new decimal(36000) ? new decimal(36000) : S10;
            S20 = S20 > new decimal(6000) ? new decimal(6000) : S20;
            S25 = S25 > new decimal(18000) ? new decimal(18000) : S25;
            this.S70 = this.S10 + this.S20 + this.S25 + this.S30 + this.S40 + this.S50 + this.S60;

            // With a recount, S10 to S60 are replaced by the recount figures while S70 keeps the
            // code-based sum. Exactly one of S71 and S80 can get a value: with S70 5000 and
            // SumStWithLim 3000, S71 is 2000 and S80 stays 0; with S70 1000, S80 is 2000.
            if (sv.svodSumE.IsRecount)
            {
                this.S10 = sv.svodSumE.SumStandVych2_1;
                this.S20 = sv.svodSumE.SumStandVych2_2;
                this.S25 = sv.svodSumE.SumStandVych2_2dot1;
                this.S30 = sv.svodSumE.SumStVychRebenok;
                this.S40 = sv.svodSumE.SumStVychRebenokOdinRoditel;
                this.S50 = sv.svodSumE.SumStVychRebenokInvalid;
                this.S60 = sv.svodSumE.SumStVychRebenokInvalidOdinRoditel;
                if (this.S70 > sv.svodSumE.SumStWithLim)
                {
                    this.S71 = this.S70 - sv.svodSumE.SumStWithLim;
                }
                else
                {
                    this.S80 = sv.svodSumE.SumStWithLim - this.S70;
                }
                this.SumST_IP = sv.svodSumE.SumST_kv1 + sv.svodSumE.SumST_kv2 +
                                sv.svodSumE.SumST_kv3 + sv.svodSumE.SumST_kv4;

                if (this.SumST_IP > sv.svodSumE.SumStWithLim)
                {
                    this.SumST_IP = sv.svodSumE.SumStWithLim;
                }

                // Example: a limit of 10000, quarters summing to 4000 and S70 3000 give 10000 -
                // 4000 - 3000 = 3000; quarters of 12000 are capped to 10000 and the result of
                // -3000 is floored to 0.
                this.SumST_FL = sv.svodSumE.SumStWithLim - this.SumST_IP;
                this.SumST_FL = this.SumST_FL - this.S70; ;

                if (this.SumST_FL < 0)
                {
                    this.SumST_FL = 0;
                }
            }
            else
            {
                // S71 also stays zero from Reset here, so nothing of the recount reaches S200.
                this.SumST_IP = 0;
                this.SumST_FL = 0;
                this.S80 = 0;
            }


            // When isSimple is false, S90 to S180 stay zero from Reset, which also pulls the later
            // caps on a, b, c, e, g, i and p down to at most zero.
            if (isSimple)
            {
                // Base for the charity limits: two Sum_For_Blag amounts, SumDohItogo and S220,
                // less S120 of svodSumPril4.
                decimal BlagIncome = sv.svodSumPril1.Sum_For_Blag +
                                    sv.svodSumPril2.Sum_For_Blag +
                                    sv.svodSumPril3.SumDohItogo + this.S220 - sv.svodSumPril4.S120;

                // Math.Round with ToZero cuts BlagIncome times 25 to a whole number, and dividing
                // by 100 leaves 25 percent truncated to two decimals: 1000.55 gives 25013.75, then
                // 25013, then 250.13.
                this.S90_25 = Math.Min(sd.CharitySum, Math.Round(BlagIncome * 25, MidpointRounding.ToZero) / 100);

                this.S90_30 = Math.Min(sd.Charity30Sum, Math.Round(BlagIncome * 30, MidpointRounding.ToZero) / 100);

                // The two charity parts together are capped again by the 30 percent figure, e.g.
                // 250 and 300 against a limit of 300 give S90 of 300.
                this.S90 = Math.Min(this.S90_25 + this.S90_30, Math.Round(BlagIncome * 30, MidpointRounding.ToZero) / 100);

                // Per child, the domestic amount is capped at 110000 and the foreign amount may
                // only use what is left of that 110000: RFSum 80000 and ForeignSum 50000 add 80000
                // to S100 and 30000 to S105.
                foreach (ChildEducationInfo item in sd.ChildEducation)
                {
                    t = Math.Min(item.RFSum, 110000);
                    this.S100 += t;
                    t = Math.Min(item.ForeignSum, 110000 - t);
                    this.S105 += t;
                }

                this.S110 = sd.ExpensiveMedicalSum;

                this.S120 = this.S90 + this.S100 + this.S110 + this.S105;

                this.S130 = sd.SelfEducationSum;

                this.S135 = sd.SelfEducationForeignSum;

                this.S140 = sd.MedicalSum;

                this.S141 = sd.MedicamentSum;

                this.S150 = sd.SimplePensionSum;

                // S160 and S161 come from the pension totals of SvodSumPril5_Dop: N80 equals N60
                // there, the limited amounts of types 2 and 3, and N70 holds the limited type 0
                // amounts.
                this.S160 = sv.svodSumPril5_Dop.N80;

                this.S161 = sv.svodSumPril5_Dop.N70;

                this.S170 = sd.QualificationSum;

                this.S171 = sd.PhysicalAndWellnessSum;

                // These nine totals share a single 150000 cap; S90, S100, S105 and S110 stay
                // outside it, in S120.
                this.S180 = Math.Min(150000, this.S130 + this.S135 + this.S140 + this.S141 + 
                                            this.S150 + this.S160 + this.S161 + this.S170 + this.S171);
            }

            // Each code sum is capped by its matching total and most also by 150000, so each part
            // of S181 is at most what was declared. a, c, e, g and p compare with totals set only
            // under isSimple, while k, r and s use the pension figures of SvodSumPril5_Dop.
            a = Math.Min(150000, Math.Min(S130 + S135, a));            

            b = Math.Min(this.S100, b);

            c = Math.Min(150000, Math.Min(this.S141, c));

            e = Math.Min(150000, Math.Min(this.S140, e));

            g = Math.Min(150000, Math.Min(this.S150, g));

            i = Math.Min(this.S110, i);

            r = Math.Min(150000, Math.Min(sv.svodSumPril5_Dop.N331, r));

            s = Math.Min(150000, Math.Min(sv.svodSumPril5_Dop.N332, s));

            k = Math.Min(150000, Math.Min(sv.svodSumPril5_Dop.N70,k));

            p = Math.Min(150000, Math.Min(this.S171, p));

            // x and y are each capped at 400000 against the non-simplified long-term sums N515 and
            // N516, then S260 caps their total at 400000 again.
            x = Math.Min(400000, Math.Min(sv.svodSumPril5_Dop.N515, x));

            y = Math.Min(400000, Math.Min(sv.svodSumPril5_Dop.N516, y));


            // x and y are left out here; they only reach S260.
            this.S181 = a + b + c + e + g + i + k + p + r + s;
            
            // Adds to the simplified pension amounts collected from UniList above, which is why
            // this uses += after Reset.
            this.S182 += sd.SimplifiedDeductSum + sd.SimplifiedOver150DeductSum;
            this.S_Vozv += sd.SimplifiedReturnSum + sd.SimplifiedOver150ReturnSum;

            this.S260 = Math.Min(400000, x + y);

            // Example: contributions of 600000 are cut to 500000, and less S260 of 100000 and S270
            // of 50000 that gives 350000; a negative result becomes 0.
            this.S280 = System.Math.Max(0, System.Math.Min(500000, this.S235 + this.S240 + this.S250 + this.S255) - this.S260 - this.S270);

            // S181 may not exceed the social total, e.g. S120 20000, S180 30000 and code sums of
            // 70000 give S181 50000.
            if (this.S181 > this.S120 + this.S180)
            {
                this.S181 = this.S120 + this.S180;
            }

            // S182 is subtracted with no clamp, so S190 follows it directly; S200 then adds S80,
            // the standard remainder from the recount branch.
            this.S190 = this.S120 + this.S180 - this.S181 - this.S182;
            this.S200 = this.S190 + this.S80;
        }
        /// <summary>
        /// Zeroes every total that either build sets before it starts; S_Vozv_DS is not touched.
        /// </summary>
        private void Reset()
        {
            this.S10 =  decimal.Zero;
            this.S20 = decimal.Zero;
            this.S25 = decimal.Zero;
            this.S30 = decimal.Zero;
            this.S40 = decimal.Zero;
            this.S50 = decimal.Zero;
            this.S60 = decimal.Zero;
            this.S70 = decimal.Zero;
            this.S71 = decimal.Zero;
            this.S80 = decimal.Zero;
            this.S90 = decimal.Zero;
            this.S90_25 = decimal.Zero;
            this.S90_30 = decimal.Zero;
            this.S100 = decimal.Zero;
            this.S105 = decimal.Zero;
            this.S110 = decimal.Zero;
            this.S120 = decimal.Zero;
            this.S130 = decimal.Zero;
            this.S135 = decimal.Zero;
            this.S141 = decimal.Zero;
            this.S140 = decimal.Zero;
            this.S150 = decimal.Zero;
            this.S160 = decimal.Zero;
            this.S161 = decimal.Zero;
            this.S170 = decimal.Zero;
            this.S180 = decimal.Zero;
            this.S171 = decimal.Zero;
            this.S181 = decimal.Zero;
            this.S182 = decimal.Zero;
            this.S190 = decimal.Zero;
            this.S200 = decimal.Zero;
            this.S210 = decimal.Zero;
            this.S220 = decimal.Zero;
            this.S230 = decimal.Zero;
            this.S235 = decimal.Zero;
            this.S240 = decimal.Zero;
            this.S250 = decimal.Zero;
            this.S255 = decimal.Zero;
            this.S260 = decimal.Zero;
            this.S270 = decimal.Zero;
            this.S280 = decimal.Zero;
            S_Vozv = decimal.Zero;
            this.SumST_IP = decimal.Zero;
            this.SumST_FL = decimal.Zero;
        }
    }
}
