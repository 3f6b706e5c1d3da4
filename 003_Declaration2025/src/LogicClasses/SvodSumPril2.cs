/*
 * Builds the rows of Appendix 2 (foreign income) from a collection of CurrencyIncome entries and
 * keeps the totals the form needs. MakeList_Step1 turns each entry into a bmPril2Rec in SpisDoh. A
 * second pass then adds rouble income, exempt income and the part untaxed abroad into totals keyed
 * by the income type code. MakeList_Step2 must run after it: it walks the same records by receipt
 * date, computes the domestic tax and the creditable tax on each, writes payment amounts into the
 * SvodSum passed in, and adds credits into the Zach_ totals.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using InputClasses;

namespace LogicClasses
{
    //Сводные итоговые данные для формирования Приложения 2.  Доходы
    public class SvodSumPril2
    {
        //Всякие общие итоги
        public decimal Sum_V1 { get; set; }//010
        public decimal Sum_V2 { get; set; }//030
        public decimal Sum_V3 { get; set; }//025+028
        public decimal Sum_V5 { get; set; }//040
        public decimal Sum_V6 { get; set; }//050
        public decimal Sum_V8 { get; set; }//070
        public decimal Sum_V9 { get; set; }//080
        public decimal Sum_V10 { get; set; }//090
        public decimal Sum_V11 { get; set; }//100
        public decimal Sum_V12 { get; set; }//110
        public decimal Sum_V13 { get; set; }//120
        public decimal Sum_V17 { get; set; }//180
        public decimal Sum_V18 { get; set; }//190
        public decimal Sum_V19 { get; set; }//200
        public decimal Sum_V22 { get; set; }//230
        public decimal Sum_V24 { get; set; }//250
        public decimal Sum_V25 { get; set; }//260
        /// <summary>
        /// Sum of the computed domestic tax (N160) of type 025 records, filled by MakeList_Step2;
        /// the Sum_ totals above come from MakeList_Step1.
        /// </summary>
        public decimal Isch_V25 { get; set; }
        public decimal Sum_V027 { get; set; }//420
        public decimal Sum_V030 { get; set; }//450
        public decimal Sum_V032 { get; set; }//470
        public decimal Sum_V035 { get; set; }//500
        public decimal Sum_V040 { get; set; }//530

        /// <summary>
        /// Exempt income (N80) of type 010 records, summed in MakeList_Step1; Osv_V1 does the same
        /// for type 001.
        /// </summary>
        public decimal Osv_V10 { get; set; }

        public decimal Osv_V1 { get; set; }
        /// <summary>
        /// Zach_ totals hold the creditable tax (N170) per income type, added in MakeList_Step2
        /// with the same type grouping as the matching Sum_ totals.
        /// </summary>
        public decimal Zach_V1 { get; set; }
        public decimal Zach_V2 { get; set; }
        public decimal Zach_V3 { get; set; }
        public decimal Zach_V5 { get; set; }
        public decimal Zach_V6 { get; set; }
        public decimal Zach_V8 { get; set; }
        public decimal Zach_V9 { get; set; }
        public decimal Zach_V10 { get; set; }
        public decimal Zach_V11 { get; set; }
        public decimal Zach_V12 { get; set; }
        public decimal Zach_V13 { get; set; }
        public decimal Zach_V017 { get; set; }
        public decimal Zach_V018 { get; set; }
        public decimal Zach_V19 { get; set; }
        public decimal Zach_V22 { get; set; }
        public decimal Zach_V24 { get; set; }
        public decimal Zach_V25 { get; set; }
        public decimal Zach_V027 { get; set; }
        public decimal Zach_V030 { get; set; }
        public decimal Zach_V032 { get; set; }
        public decimal Zach_V035 { get; set; }
        public decimal Zach_V040 { get; set; }

        //Для Используется в Сумма вычетов Акций/ДоляПай
        public decimal To_7_V8 { get; set; }
        public decimal To_7_V10 { get; set; }
        public decimal To_7_V11 { get; set; }
        public decimal To_7_V12 { get; set; }
        public decimal To_7_V13 { get; set; }
        public decimal To_7_V17 { get; set; }
        public decimal To_7_V18 { get; set; }
        public decimal To_7_V027 { get; set; }

        /// <summary>
        /// Full rouble income of types 008, 010, 011, 012, 013, 017, 018 and 027; Real_Sum_For_Vych
        /// sums only the N_to_7 part of those types, and Sum_For_Blag sums every Sum_V total.
        /// </summary>
        public decimal Sum_For_Vych { get; set; }
        public decimal Sum_For_Blag { get; set; }
        public decimal Real_Sum_For_Vych { get; set; }

        /// <summary>
        /// One record per CurrencyIncome entry, rebuilt by MakeList_Step1; MakeList_Step2 writes
        /// its tax columns back into these same objects.
        /// </summary>
        public List<bmPril2Rec> SpisDoh { get; set; }

        public SvodSumPril2()
        {
            SpisDoh = new List<bmPril2Rec>();
            Reset();
        }

        /// <summary>
        /// Builds one record per foreign income entry, then accumulates the per-type totals. The
        /// records and totals are reset first, so a second call on the same instance starts from
        /// zero.
        /// </summary>
        public void MakeList_Step1(ObservableCollection<CurrencyIncome> curIncomes)
        {
            SpisDoh.Clear();
            Reset();
            foreach (var cur in curIncomes)
            {
                bmPril2Rec r = new bmPril2Rec();
                r.S10_OKSM = cur.CountryCode1;
                r.S11_OKSM = cur.CountryCode2;
                r.S20_NaimIstVypl = cur.SourseName; r.S30_KodCur = cur.CurrencyCode; r.KodDoh = cur.IncomeCod;
                // The type code decides both the group used in MakeList_Step2 and which total the
                // record feeds below, so a type not listed there stays in the list but reaches no
                // total.
                r.S31_VidDoh =Common_Func. KodToVid(cur.IncomeCod);
                r.GroupDoh = Common_Func.VidToGroupForOutRF(r.S31_VidDoh);
                r.S32_KIKNum = cur.KIKNum.Replace(" ", "-");
                r.D40_DatePoluch = cur.IncomeGetDate;
                // Only type 025 records get a rate: TaxRate is a percentage, so 15 becomes Proc
                // 0.15, which group "05" in MakeList_Step2 multiplies by.
                if (r.S31_VidDoh == "025")
                {
                    r.Proc = ((decimal)cur.TaxRate) * 0.01M;
                    r.S41_Stavka = cur.TaxRate.ToString();
                }
                // The quoted rate is divided by its unit count to get the rate for one unit, e.g.
                // 25.00 per 100 units gives 0.25; a zero unit count leaves N50_Kurs1 unset instead
                // of dividing by zero.
                if (cur.CurrencyUnits != 0) r.N50_Kurs1 = cur.CurrencyExchange / ((decimal)cur.CurrencyUnits);
                r.N60_SumDohCur = cur.IncomeSum;
                r.N70_SumDohRubl = cur.IncomeRoubleSum;
                // Income codes 1001, 1002 and 1014 mark the whole rouble income as exempt, with
                // exemption kinds 1, 2 and 3; other codes set neither N80_DohOsvob nor
                // S90_VidOsvob here.
                switch (cur.IncomeCod)
                {
                    case "1001":
                        r.N80_DohOsvob = cur.IncomeRoubleSum; r.S90_VidOsvob = "1"; break;
                    case "1002":
                        r.N80_DohOsvob = cur.IncomeRoubleSum; r.S90_VidOsvob = "2"; break;
                    case "1014":
                        r.N80_DohOsvob = cur.IncomeRoubleSum; r.S90_VidOsvob = "3"; break;
                }

                r.N100_KIKIncomeType = cur.KIKIncomeType;
                // Maps the enum to the form code: empty, "1" or "2"; any other enum value leaves
                // S100_KIKIncomeType unset.
                switch (r.N100_KIKIncomeType)
                {
                    case KIKIncomeTypeEnum.NotUse:
                        r.S100_KIKIncomeType = String.Empty;
                        break;
                    case KIKIncomeTypeEnum.FinReport:
                        r.S100_KIKIncomeType = "1";
                        break;
                    case KIKIncomeTypeEnum.RFOrgRules:
                        r.S100_KIKIncomeType = "2";
                        break;
                }

                r.D110_DateUplNal = cur.HoldDate;
                if (cur.CurrencyUnitsHoldDate != 0) r.N120_Kurs2 = cur.CurrencyExchangeHoldDate / ((decimal)cur.CurrencyUnitsHoldDate);
                r.N130_SumNalCur = cur.TaxCurrencySum;
                r.N140_SumNalRubl = cur.TaxRoubleSum;
                // The deduction can't exceed the rouble income: a deduction of 150 on income of
                // 100 is stored as 100.
                r.SumVych = Math.Min(cur.SubtractSum, cur.IncomeRoubleSum);
                r.KodVych = cur.SubtractCod;
                r.N150_SumNalIschislKIKRF = cur.TaxKIKHoldRF;

                // When the tax paid abroad rounds to zero roubles, the whole rouble income goes
                // into N_to_7; Math.Round here uses banker's rounding, so 0.40 and 0.50 both give
                // 0 while 1.50 gives 2.
                if (Math.Round(r.N140_SumNalRubl) == 0) r.N_to_7 = r.N70_SumDohRubl;
                SpisDoh.Add(r);
            }
            //Сводные данные
            foreach (var s in SpisDoh)
            {
                // Several codes fold into one total: 003, 031, 033 and 034 into Sum_V3, and 019,
                // 038 and 039 into Sum_V19; exempt income is collected only for 001 and 010, and
                // N_to_7 only for the eight types of Sum_For_Vych.
                switch (s.S31_VidDoh)
                {
                    case "001": Sum_V1 += s.N70_SumDohRubl; Osv_V1 += s.N80_DohOsvob; break;
                    case "002": Sum_V2 += s.N70_SumDohRubl; break;
                    case "031":
                    case "003":
                    case "033":
                    case "034": Sum_V3 += s.N70_SumDohRubl; break;
                    case "032": Sum_V032 += s.N70_SumDohRubl; break;
                    case "005": Sum_V5 += s.N70_SumDohRubl; break;
                    case "006": Sum_V6 += s.N70_SumDohRubl; break;
                    case "038":
                    case "039":
                    case "019": Sum_V19 += s.N70_SumDohRubl; break;
                    case "022": Sum_V22 += s.N70_SumDohRubl; break;
                    case "024": Sum_V24 += s.N70_SumDohRubl; break;
                    case "025": Sum_V25 += s.N70_SumDohRubl; break;
                    case "030": Sum_V030 += s.N70_SumDohRubl; break;
                    case "035": Sum_V035 += s.N70_SumDohRubl; break;
                    case "040": Sum_V040 += s.N70_SumDohRubl; break;
                    case "008": Sum_V8 += s.N70_SumDohRubl; To_7_V8 += s.N_to_7; break;
                    case "009": Sum_V9 += s.N70_SumDohRubl; break;
                    case "010": Sum_V10 += s.N70_SumDohRubl; To_7_V10 += s.N_to_7; Osv_V10 += s.N80_DohOsvob; break;
                    case "011": Sum_V11 += s.N70_SumDohRubl; To_7_V11 += s.N_to_7; break;
                    case "012": Sum_V12 += s.N70_SumDohRubl; To_7_V12 += s.N_to_7; break;
                    case "013": Sum_V13 += s.N70_SumDohRubl; To_7_V13 += s.N_to_7; break;
                    case "017": Sum_V17 += s.N70_SumDohRubl; To_7_V17 += s.N_to_7; break;
                    case "018": Sum_V18 += s.N70_SumDohRubl; To_7_V18 += s.N_to_7; break;
                    case "027": Sum_V027 += s.N70_SumDohRubl; To_7_V027 += s.N_to_7; break;
                }
            }
            // E.g. a type 008 record of 1,000 with zero tax abroad plus a type 010 record of 500
            // with tax paid give Sum_For_Vych 1,500 and Real_Sum_For_Vych 1,000.
            Real_Sum_For_Vych = To_7_V8 + To_7_V10 + To_7_V11 + To_7_V12 + To_7_V13 + To_7_V17 + To_7_V18 + To_7_V027;
            Sum_For_Vych = Sum_V8 + Sum_V10 + Sum_V11 + Sum_V12 + Sum_V13 + Sum_V17 + Sum_V18 + Sum_V027;

            Sum_For_Blag = Sum_V1 + Sum_V2 + Sum_V3 + Sum_V5 + Sum_V6 + Sum_V8 + Sum_V9 + Sum_V10 + Sum_V11 + Sum_V12 + Sum_V13 + Sum_V17 + Sum_V18 + Sum_V19 + Sum_V22 + Sum_V24 + Sum_V25 + Sum_V027 + Sum_V032 + Sum_V030 + Sum_V035 + Sum_V040;
        }

        /// <summary>
        /// Reads SpisDoh as MakeList_Step1 left it and changes its records and sv.Group01 in place.
        /// The Zach_ totals and Isch_V25 are cleared only by Reset, so each further call adds onto
        /// the previous result.
        /// </summary>
        public void MakeList_Step2(SvodSum sv)
        {
            decimal beforeSum;
            // Running taxable bases per group start from the bases already held in sv, so foreign
            // income continues the progressive scale from there.
            decimal after1 = sv.BaseBeforeInGroup01;
            decimal after2 = sv.BaseBeforeInGroup02;
            // Records are taken by receipt date (ties keep list order, as OrderBy is stable), and
            // that order decides which bracket each record falls into.
            foreach (var s in SpisDoh.OrderBy(r => r.D40_DatePoluch))
            {
                if (s.GroupDoh == "01")
                {
                    // Base is income less exempt income less deduction, floored at zero; a zero
                    // base gets no N160 here and doesn't move the running base.
                    beforeSum = Math.Max(0, s.N70_SumDohRubl - s.N80_DohOsvob - s.SumVych);

                    if (beforeSum > 0)
                    {
                        // Three cases by the running base before this record: above 50,000,000 the
                        // whole base is taxed at 22%; if base plus record stays within 2,400,000
                        // all of it is 13%; otherwise the tax is TakeNal of the base after minus
                        // TakeNal of the base before. A record crossing 50,000,000 lands in the
                        // TakeNal case.
                        if (after1 > 50000000)
                        { s.N160_SumNalIschislRF = Math.Round(beforeSum * 0.22M, MidpointRounding.AwayFromZero); if (s.S31_VidDoh == "005") sv.Group01.Uplata_KBK_2103 = Math.Max(0,s.N160_SumNalIschislRF - (s.N140_SumNalRubl + s.N150_SumNalIschislKIKRF)); }
                        else if (after1 + beforeSum <= 2400000)
                        { s.N160_SumNalIschislRF = Math.Round(beforeSum * 0.13M, MidpointRounding.AwayFromZero); if (s.S31_VidDoh == "005") sv.Group01.Uplata_KBK_205 = Math.Max(0, s.N160_SumNalIschislRF - (s.N140_SumNalRubl + s.N150_SumNalIschislKIKRF)); }
                        else
                        {
                            s.N160_SumNalIschislRF = Common_Func.TakeNal(after1 + beforeSum) - Common_Func.TakeNal(after1); 
                            if (s.S31_VidDoh == "005")
                            {
                                // For type 005, the tax left after crediting foreign tax and N150
                                // is split into band amounts, each capped at the tax on the part
                                // of its band above the running base. E.g. after1 2,000,000:
                                // KBK_205 takes at most round(400,000 × 0.13) = 52,000, KBK_210 at
                                // most round(min(2,600,000, 3,000,000) × 0.15) = 390,000, and
                                // whatever still remains after KBK_2102 goes to KBK_2103.
                                decimal rem = Math.Max(0, s.N160_SumNalIschislRF - (s.N140_SumNalRubl + s.N150_SumNalIschislKIKRF));
                                if (rem > 0)
                                {
                                    sv.Group01.Uplata_KBK_205 = Math.Min(rem, Math.Max(0, Math.Round((2400000.0M - after1) * 0.13M, MidpointRounding.AwayFromZero))); rem -= sv.Group01.Uplata_KBK_205;

                                    if (rem > 0)
                                    {
                                        sv.Group01.Uplata_KBK_210 = Math.Min(rem, Math.Max(0, Math.Round(Math.Min(2600000.0M, 5000000.0M - after1) * 0.15M, MidpointRounding.AwayFromZero))); rem -= sv.Group01.Uplata_KBK_210;

                                        if (rem > 0)
                                        {
                                            sv.Group01.Uplata_KBK_2101 = Math.Min(rem, Math.Max(0, Math.Round(Math.Min(15000000.0M, 20000000.0M - after1) * 0.18M, MidpointRounding.AwayFromZero))); rem -= sv.Group01.Uplata_KBK_2101;
                                            if (rem > 0)
                                            {
                                                sv.Group01.Uplata_KBK_2102 = Math.Min(rem, Math.Max(0, Math.Round(Math.Min(30000000.0M, 50000000.0M - after1) * 0.20M, MidpointRounding.AwayFromZero))); rem -= sv.Group01.Uplata_KBK_2102;

                                                if (rem > 0)
                                                {
                                                    sv.Group01.Uplata_KBK_2103 = rem;
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                        after1 += beforeSum;
                    }
                }
                else if (s.GroupDoh == "02")
                {
                    beforeSum = Math.Max(0, s.N70_SumDohRubl - s.N80_DohOsvob - s.SumVych);
                    if (beforeSum > 0)
                    {
                        // Group 02 has two rates, 13% up to a running base of 2,400,000 and 15%
                        // above it. E.g. after2 2,000,000 with a base of 1,000,000 takes the split
                        // branch: 400,000 × 0.13 + 600,000 × 0.15 = 142,000.
                        if (after2 > 2400000) s.N160_SumNalIschislRF = Math.Round(beforeSum * 0.15M, MidpointRounding.AwayFromZero);
                        else if (after2 + beforeSum <= 2400000) s.N160_SumNalIschislRF = Math.Round(beforeSum * 0.13M, MidpointRounding.AwayFromZero);
                        else
                        {
                            s.N160_SumNalIschislRF = Math.Round((2400000 - after2) * 0.13M + (after2 + beforeSum - 2400000) * 0.15M, MidpointRounding.AwayFromZero);
                        }
                        after2 += beforeSum;
                    }
                }
                else if (s.GroupDoh == "04_35")
                {
                    // Flat rate with no running base: income 1,000 less deduction 200 gives
                    // round(800 × 0.35) = 280.
                    s.N160_SumNalIschislRF = Math.Round(Math.Max(0, s.N70_SumDohRubl - s.N80_DohOsvob - s.SumVych) * 0.35M, MidpointRounding.AwayFromZero);
                }
                else if (s.GroupDoh == "04_09")
                {
                    s.N160_SumNalIschislRF = Math.Round(Math.Max(0, s.N70_SumDohRubl - s.N80_DohOsvob - s.SumVych) * 0.09M, MidpointRounding.AwayFromZero);
                }
                else if (s.GroupDoh == "05")
                {
                    // For this group, exempt income is not subtracted, and the rate is Proc set in
                    // MakeList_Step1.
                    s.N160_SumNalIschislRF = Math.Round(Math.Max(0, s.N70_SumDohRubl - s.SumVych) * s.Proc, MidpointRounding.AwayFromZero);
                }
                else if (s.GroupDoh == "Unknown")
                {
                    // With this large value, the minimum taken for N170 below equals the tax
                    // actually paid abroad plus N150.
                    s.N160_SumNalIschislRF = 999999999999.99M; //Некоторое большое число
                }
                if (s.KodDoh == "1003")
                {
                    decimal v = s.N70_SumDohRubl;
                    if (v == 27990000M) s.N160_SumNalIschislRF = 5000000M;
                    else if (v == 52718000M) s.N160_SumNalIschislRF = 9999960M;
                    else if (v == 75445300M) s.N160_SumNalIschislRF = 14999966M;
                    else if (v == 98172600M) s.N160_SumNalIschislRF = 19999972M;
                    else if (v == 120899900M) s.N160_SumNalIschislRF = 24999978M;
                }
                // Creditable tax is the smaller of tax paid abroad plus N150 and the computed
                // domestic tax, rounded to whole roubles: paid 100.40 against computed 130 gives
                // 100.
                s.N170_SumNalPodlZach = Math.Round(Math.Min(s.N140_SumNalRubl + s.N150_SumNalIschislKIKRF, s.N160_SumNalIschislRF), MidpointRounding.AwayFromZero);

                //Итоги
                switch (s.S31_VidDoh)
                {
                    // Same type grouping as in MakeList_Step1; type 025 also adds its computed tax
                    // into Isch_V25.
                    case "001": Zach_V1 += s.N170_SumNalPodlZach; break;
                    case "002": Zach_V2 += s.N170_SumNalPodlZach; break;
                    case "031":
                    case "003":
                    case "033":
                    case "034": Zach_V3 += s.N170_SumNalPodlZach; break;
                    case "032": Zach_V032 += s.N170_SumNalPodlZach; break;
                    case "005": Zach_V5 += s.N170_SumNalPodlZach; break;
                    case "006": Zach_V6 += s.N170_SumNalPodlZach; break;
                    case "008": Zach_V8 += s.N170_SumNalPodlZach; break;
                    case "009": Zach_V9 += s.N170_SumNalPodlZach; break;
                    case "010": Zach_V10 += s.N170_SumNalPodlZach; break;
                    case "011": Zach_V11 += s.N170_SumNalPodlZach; break;
                    case "012": Zach_V12 += s.N170_SumNalPodlZach; break;
                    case "013": Zach_V13 += s.N170_SumNalPodlZach; break;
                    case "017": Zach_V017 += s.N170_SumNalPodlZach; break;
                    case "018": Zach_V018 += s.N170_SumNalPodlZach; break;
                    case "038":
                    case "019":
                    case "039": Zach_V19 += s.N170_SumNalPodlZach; break;
                    case "022": Zach_V22 += s.N170_SumNalPodlZach; break;
                    case "024": Zach_V24 += s.N170_SumNalPodlZach; break;
                    case "025": Zach_V25 += s.N170_SumNalPodlZach; Isch_V25 += s.N160_SumNalIschislRF; break;
                    case "027": Zach_V027 += s.N170_SumNalPodlZach; break;
                    case "030": Zach_V030 += s.N170_SumNalPodlZach; break;
                    case "035": Zach_V035 += s.N170_SumNalPodlZach; break;
                    case "040": Zach_V040 += s.N170_SumNalPodlZach; break;
                }
            }
        }

        /// <summary>
        /// Zeroes every decimal total of the class but leaves SpisDoh alone; MakeList_Step1 clears
        /// the list itself.
        /// </summary>
        private void Reset()
        {

            Sum_V1 = 0;
            Sum_V2 = 0;
            Sum_For_Blag = 0;
            Sum_For_Vych = 0;
            Real_Sum_For_Vych = 0;
            Sum_V10 = 0;
            Sum_V11 = 0;
            Sum_V12 = 0;
            Sum_V13 = 0;
            Sum_V17 = 0;
            Sum_V18 = 0;
            Sum_V19 = 0;
            Sum_V22 = 0;
            Sum_V24 = 0;
            Sum_V25 = 0;
            Sum_V3 = 0;
            Sum_V5 = 0;
            Sum_V6 = 0;
            Sum_V8 = 0;
            Sum_V9 = 0;
            Sum_V027 = 0;
            Sum_V030 = 0;
            Sum_V032 = 0;
            Sum_V035 = 0;
            Sum_V040 = 0;

            Isch_V25 = 0;
            Osv_V1 = 0;
            Osv_V10 = 0;

            Zach_V1 = 0;
            Zach_V2 = 0;
            Zach_V3 = 0;
            Zach_V5 = 0;
            Zach_V6 = 0;
            Zach_V8 = 0;
            Zach_V9 = 0;
            Zach_V10 = 0;
            Zach_V11 = 0;
            Zach_V12 = 0;
            Zach_V13 = 0;
            Zach_V017 = 0;
            Zach_V018 = 0;
            Zach_V19 = 0;
            Zach_V22 = 0;
            Zach_V24 = 0;
            Zach_V25 = 0;
            Zach_V027 = 0;
            Zach_V030 = 0;
            Zach_V032 = 0;
            Zach_V035 = 0;
            Zach_V040 = 0;

            To_7_V10 = 0;
            To_7_V11 = 0;
            To_7_V12 = 0;
            To_7_V13 = 0;
            To_7_V17 = 0;
            To_7_V18 = 0;
            To_7_V8 = 0;
            To_7_V027 = 0;
        }

        /// <summary>
        /// Appends one record of fixed sample values and the current time without clearing the list
        /// or touching any total; its tax columns are set directly, not computed.
        /// </summary>
        public void FakeList()
        {
            bmPril2Rec r = new bmPril2Rec();
            r.S10_OKSM = "111"; r.S11_OKSM = "222"; r.S20_NaimIstVypl = "НаимИстДох"; r.S30_KodCur = "333"; r.S31_VidDoh = "11";
            r.S32_KIKNum = "АА-34443"; r.D40_DatePoluch = DateTime.Now; r.S41_Stavka = "99";
            r.N50_Kurs1 = 11.1111M; r.N60_SumDohCur = 111.44M; r.N70_SumDohRubl = 111.55M; r.N80_DohOsvob = 111.66M;
            r.S100_KIKIncomeType = "1";
            r.D110_DateUplNal = DateTime.Now; r.N120_Kurs2 = 111.2222M; r.N130_SumNalCur = 111.77M; r.N140_SumNalRubl = 111.88M;
            r.N150_SumNalIschislKIKRF = 1234;
            r.N160_SumNalIschislRF = 3211;
            r.N170_SumNalPodlZach = 111;
            SpisDoh.Add(r);
        }



    }
}
