/*
 * Builds the consolidated summary of a tax declaration from a DeclarationClass. The constructor
 * creates one builder object for each section, appendix and group. MakeSvodSum then runs those
 * builders in a fixed order for a Simple, NeRez or NextYear declaration, feeding earlier results
 * and this object into later steps. Balances of deductions left for the declarant, the agent and
 * the two tax-office routes are set from the Pril5 and Pril7 results. Later steps draw those
 * balances down through the Make_* methods, each of which grants the smaller of the request and
 * what is left.
 */
#pragma warning disable



using System.Linq;
using static System.Runtime.InteropServices.JavaScript.JSType;
using InputClasses;
using Avalonia;
using System.Security.Cryptography.X509Certificates;
using Avalonia.Controls.Primitives;
using Avalonia.Controls;
using LogicClasses;
using Newtonsoft.Json;
using System.Diagnostics.Metrics;
using System.Transactions;


namespace LogicClasses
{
    // Класс для формирования сводной декларации

    public class SvodSum
    {
        /// <summary>
        /// Section 1 builder; its ListP1 rows decide MakeSvodSum's return value and are passed to
        /// bank.
        /// </summary>
        public SvodSumR1 svodSumR1;
        public SvodSumR1_P2 svodSumR1_P2;
        /// <summary>
        /// These 24 numbered builders (1 to 25, skipping 7) are created in the constructor; within
        /// this class only svodSumR2_10 is touched, by FakeSum.
        /// </summary>
        public SvodSumR2 svodSumR2_1;
        public SvodSumR2 svodSumR2_2;
        public SvodSumR2 svodSumR2_3;
        public SvodSumR2 svodSumR2_4;
        public SvodSumR2 svodSumR2_5;
        public SvodSumR2 svodSumR2_6;
        public SvodSumR2 svodSumR2_8;
        public SvodSumR2 svodSumR2_9;
        public SvodSumR2 svodSumR2_10;
        public SvodSumR2 svodSumR2_11;
        public SvodSumR2 svodSumR2_12;
        public SvodSumR2 svodSumR2_13;
        public SvodSumR2 svodSumR2_14;
        public SvodSumR2 svodSumR2_15;
        public SvodSumR2 svodSumR2_16;
        public SvodSumR2 svodSumR2_17;
        public SvodSumR2 svodSumR2_18;
        public SvodSumR2 svodSumR2_19;
        public SvodSumR2 svodSumR2_20;
        public SvodSumR2 svodSumR2_21;
        public SvodSumR2 svodSumR2_22;
        public SvodSumR2 svodSumR2_23;
        public SvodSumR2 svodSumR2_24;
        public SvodSumR2 svodSumR2_25;

        /// <summary>
        /// Group01 to Group05 and Group01_007 are filled for Simple declarations; Group06_IPNR and
        /// Group06 to Group11 are filled for NeRez; NextYear uses only Group01 and Group01_007.
        /// </summary>
        public SvodSumR2 Group01;
        public SvodSumR2 Group01_007;
        public SvodSumR2 Group06_IPNR;
        public SvodSumR2 Group02;
        public SvodSumR2 Group03;
        public SvodSumR2 Group04;
        public SvodSumR2 Group05;
        public SvodSumR2 Group06;
        public SvodSumR2 Group07;
        public SvodSumR2 Group08;
        public SvodSumR2 Group09;
        public SvodSumR2 Group10;
        public SvodSumR2 Group11;
        /// <summary>
        /// Filled after svodSumR1 and built from it.
        /// </summary>
        public SvodSumR1_Bank bank;
        
        public SvodSumPril1 svodSumPril1;
        public SvodSumPril1_Dop svodSumPril1_Dop;

        public SvodSumPril2 svodSumPril2;

        /// <summary>
        /// svodSumGPH is built from the source list, while svodSumGPH_In is built by FormSvodSum_In
        /// from the currency income list.
        /// </summary>
        public SvodSumGPH svodSumGPH;
        public SvodSumGPH svodSumGPH_In;

        public SvodSumPril3 svodSumPril3;
        public SvodSumPril3_Dop svodSumPril3_Dop;

        public SvodSumPril4 svodSumPril4;
        public SvodSumE svodSumE;

        public SvodSumPril5 svodSumPril5;
        public SvodSumPril5_Dop svodSumPril5_Dop;
        public SvodSumPril6 svodSumPril6;

        public SvodSumPril7 svodSumPril7;

        public SvodSumPril8 svodSumPril8;

        // Приложение 9. Расчет НДФЛ с доходов в виде выигрыша
        public SvodSumI svodSumI;

        // Приложение 10. Расчет НДФЛ с иных видов доходов
        public SvodSumJ svodSumJ;
        // Приложение 10_IIS. Расчет НДФЛ с иных видов доходов
        public SvodSumJ svodSumJiis;

        //Остаток базы для возможных вычетов по доходам выберите ук
        public decimal Base_13_ost { get; set; }
        //Сумма для уменьшения ДВ в приложении 2 
        public decimal SumFor13InPril2 { get; set; }

        
        //Размер базы до вычетов проф вычетов в 3 ндфл (заполняется при формировании группы 1)
        public decimal BaseBeforeInGroup01 { get; set; }

        /// <summary>
        /// Unlike the deduction balances below, neither BaseBeforeIn property is cleared by Reset.
        /// </summary>
        public decimal BaseBeforeInGroup02 { get; set; }


        // Переменная для отслеживания прерывания формирования дополнительного приложения
        public string BreakVid { get; set; }


        /// <summary>
        /// Drawn down by Make_DeclV; in the Simple branch it is first set from Pril5 and Pril7
        /// rows, and SumST_FL is added later.
        /// </summary>
        public decimal Decl_Vych_ost { get; set; } //остаток вычетов на декларанта
        public decimal Decl_Vych_ost_without_INV_i_DSG { get; set; } //остаток вычетов на декларанта без Инвестиционного вычета и долгосрочных сбережений 

        /// <summary>
        /// Drawn down by Make_AgentV.
        /// </summary>
        public decimal Agent_Vych_ost { get; set; } //остаток вычетов на работодателем

        /// <summary>
        /// Drawn down by Make_UprV, which also applies a per-call limit.
        /// </summary>
        public decimal Upr_Vych_ost { get; set; } //остаток вычетов через ВнВ

        /// <summary>
        /// Drawn down by Make_UprVozvr; set from svodSumPril5.S_Vozv plus the two simplified return
        /// sums of the construction deduction.
        /// </summary>
        public decimal Upr_Vozvr_ost { get; set; } //остаток вычетов через ВнВ

        /// <summary>
        /// Creates every builder, so no field is null when MakeSvodSum or FakeSum runs; Reset
        /// depends on svodSumR1 existing because it clears its ListP1.
        /// </summary>
        public SvodSum()
        {
            // инициализация группы 1
            Group01 = new SvodSumR2();
            // инициализация группы 1-4 отдельно только суммы
            Group01_007 = new SvodSumR2();
            // инициализация группы 6_ИПНР 
            Group06_IPNR = new SvodSumR2();

            //инициализация группы 2
            Group02 = new SvodSumR2();

            //инициализация группы 3
            Group03 = new SvodSumR2();

            //инициализация группы 4
            Group04 = new SvodSumR2();

            //инициализация группы 5
            Group05 = new SvodSumR2();
            Group06 = new SvodSumR2();
            Group07 = new SvodSumR2();
            Group08 = new SvodSumR2();
            Group09 = new SvodSumR2();
            Group10 = new SvodSumR2();
            Group11 = new SvodSumR2();

            // инициализация свод1
            svodSumR1 = new SvodSumR1();

            // инициализация для ИПНР
            svodSumR1_P2 = new SvodSumR1_P2();

            // инициализация для ИПНР группы 2
            svodSumR2_1 = new SvodSumR2();
            svodSumR2_2 = new SvodSumR2();
            svodSumR2_3 = new SvodSumR2();
            svodSumR2_4 = new SvodSumR2();
            svodSumR2_5 = new SvodSumR2();
            svodSumR2_6 = new SvodSumR2();
            svodSumR2_8 = new SvodSumR2();
            svodSumR2_9 = new SvodSumR2();
            svodSumR2_10 = new SvodSumR2();
            svodSumR2_11 = new SvodSumR2();
            svodSumR2_12 = new SvodSumR2();
            svodSumR2_13 = new SvodSumR2();
            svodSumR2_14 = new SvodSumR2();
            svodSumR2_15 = new SvodSumR2();
            svodSumR2_16 = new SvodSumR2();
            svodSumR2_17 = new SvodSumR2();
            svodSumR2_18 = new SvodSumR2();
            svodSumR2_19 = new SvodSumR2();
            svodSumR2_20 = new SvodSumR2();
            svodSumR2_21 = new SvodSumR2();
            svodSumR2_22 = new SvodSumR2();
            svodSumR2_23 = new SvodSumR2();
            svodSumR2_24 = new SvodSumR2();
            svodSumR2_25 = new SvodSumR2();

            // инициализация приложения 1
            svodSumPril1 = new SvodSumPril1();

            //инициализация приложения 1   доп. стр.
            svodSumPril1_Dop = new SvodSumPril1_Dop();

            // инициализация приложения 2
            svodSumPril2 = new SvodSumPril2();

            // инициализация приложения 3
            svodSumPril3 = new SvodSumPril3();

            //инициализация приложения 3   доп. стр.
            svodSumPril3_Dop = new SvodSumPril3_Dop();

            // инициализация раздела Н
            svodSumGPH = new SvodSumGPH();
            svodSumGPH_In = new SvodSumGPH();

            // инициализация приложения 4
            svodSumPril4 = new SvodSumPril4();
            svodSumE = new SvodSumE();

            // инициализация приложения 5
            svodSumPril5 = new SvodSumPril5();

            // инициализация приложения 5 для доп.страниц
            svodSumPril5_Dop = new SvodSumPril5_Dop();

            // инициализация приложения 6
            svodSumPril6 = new SvodSumPril6();

            // инициализация приложения 7
            svodSumPril7 = new SvodSumPril7();

            // инициализация приложения 9
            svodSumI = new SvodSumI();

            // инициализация приложения 10
            svodSumJ = new SvodSumJ();
            svodSumJiis = new SvodSumJ();

            // инициализация приложения 8
            svodSumPril8 = new SvodSumPril8();

            // инициализация раздела 1 филиала
            bank = new SvodSumR1_Bank();

        }




        /// <summary>
        /// Calls FakeList on the section and appendix builders and on svodSumR2_10 (with 10). It
        /// does not touch the Group objects, svodSumE, svodSumI or the two svodSumJ builders, and
        /// it does not call Reset.
        /// </summary>
        public void FakeSum()
        {
            svodSumR1.FakeList();
            svodSumR1_P2.FakeList();

            bank.FakeList();
            
            svodSumR2_10.FakeList(10);

            svodSumPril1.FakeList();
            svodSumPril1_Dop.FakeList();
            svodSumPril2.FakeList();
            svodSumPril3.FakeList();
            svodSumPril3_Dop.FakeList();
            svodSumGPH.FakeList();
            svodSumGPH_In.FakeList();
            svodSumPril4.FakeList();
            svodSumPril5.FakeList();
            svodSumPril5_Dop.FakeList();
            svodSumPril6.FakeList();
            svodSumPril7.FakeList();


            svodSumPril8.FakeList();

        }

        /// <summary>
        /// Returns true only when a Simple or NeRez build leaves at least one Section 1 row with a
        /// positive Vozvrat; NextYear and any other type return false.
        /// </summary>
        public bool MakeSvodSum(DeclarationClass decl)
        {
            // Clears balances from a previous run so the Make_* draws start from the values set
            // below.
            Reset();
            if (decl.DeclType == TypeDeclEnum.Simple )
            {
                // Passes true here and false in the NeRez branch.
                svodSumPril1.MakeList(decl.SourseInfoList, true);
                svodSumPril1_Dop.FormSvodSum(decl.SourseInfoList);
                svodSumPril3.MakeList(decl.Business);
                svodSumGPH.FormSvodSum(decl.SourseInfoList);
                svodSumGPH_In.FormSvodSum_In(decl.CurrencyIncomeList);
                svodSumPril6.MakeList(decl.SourseInfoList, decl.CurrencyIncomeList);


                // svodSumI runs before both svodSumJ builders because they take its Ub_6 and
                // Ub_6is results.
                svodSumI.FormSvodSum(decl.SourseInfoList, decl.InvestmentDeduct, decl.PastYearSecurities);

                svodSumJ.FormSvodSum(decl.SourseInfoList, decl.CurrencyIncomeList, svodSumI.Ub_6, decl.InvestmentDeduct, decl.PastYearSecurities);

                svodSumJiis.FormSvodSumIIS(decl.SourseInfoList, decl.CurrencyIncomeList, svodSumI.Ub_6is, decl.InvestmentDeduct);

                // Built from the three results above, so it has to follow them.
                svodSumPril8.MakeList(svodSumI, svodSumJ, svodSumJiis);

                // Needs svodSumJ.Ogr_to_Pril4, so it runs after svodSumJ.
                svodSumPril4.MakeList(decl.SourseInfoList, decl.CurrencyIncomeList, svodSumJ.Ogr_to_Pril4);

                // Appendix 2 is built in two steps: this one uses only the currency income list,
                // and MakeList_Step2 runs after Group01, Group03 and Group02.
                svodSumPril2.MakeList_Step1(decl.CurrencyIncomeList);
                svodSumE.FormSvodSum(decl.SourseInfoList, decl.Business, decl.StandartDeduct, decl.IsStandartDeducts);
                svodSumPril5_Dop.MakeList(decl.InvestmentDeduct, decl.SocialDeduct, decl.LongTermDeduct);
                // Pril5 and Pril7 receive this object; they must finish before the balances below
                // read their S fields.
                svodSumPril5.MakeList(decl.SocialDeduct, decl.SourseInfoList, decl.InvestmentDeduct, this, true);

                svodSumPril7.MakeList(decl.ConstructionDeduct, decl.SourseInfoList, this);
            
                // Example: S190 100, S210 300, S280 200, S150 400 and S160 0 give a declarant
                // balance of 1000.
                Decl_Vych_ost = svodSumPril5.S190 + svodSumPril5.S210 + svodSumPril5.S280
                                + svodSumPril7.S150 + svodSumPril7.S160; //остаток вычетов на декларанта

                // S71 is the only term subtracted; the other five are added.
                Agent_Vych_ost = svodSumPril5.S181 + svodSumPril5.S260 + svodSumPril5.S70 - svodSumPril5.S71
                                 + svodSumPril7.S120 + svodSumPril7.S130; //остаток вычетов на Страхователем

                Upr_Vych_ost = svodSumPril5.S230 + svodSumPril7.S121 + svodSumPril7.S131
                                + svodSumPril5.S270 + svodSumPril5.S182;//остаток вычетов через ФНС


                Upr_Vozvr_ost = svodSumPril5.S_Vozv + decl.ConstructionDeduct.SimplifiedReturnSum + decl.ConstructionDeduct.SimplifiedCreditReturnSum; // остаток вычетов через ФНС

                // Must precede svodSumPril3_Dop, which takes Group01_007.N4.
                Group01_007.FormSvodSumR2_007(this, decl.Business);
                svodSumPril3_Dop.FormSvodSum(svodSumPril3, decl.DeclType, svodSumE, Group01_007.N4);

                // Added only after Group01_007 and svodSumPril3_Dop have run, so those steps saw
                // the balance without SumST_FL.
                Decl_Vych_ost += svodSumPril5.SumST_FL;

                // Example: a balance of 1000 that includes S210 300 and S280 200 gives 500. If
                // those two exceed the balance, the result is clamped to 0.
                Decl_Vych_ost_without_INV_i_DSG = Decl_Vych_ost - (svodSumPril5.S210 + svodSumPril5.S280);
                if (Decl_Vych_ost_without_INV_i_DSG < 0)
                {
                    Decl_Vych_ost_without_INV_i_DSG = 0;
                }

                // Each group gets this object, so this order (01, 03, 02, then Pril2 step 2, 04,
                // 05) decides which balances and results each later step sees.
                Group01.FormSvodSumR2_Group01(this);

                Group03.FormSvodSumR2_Group03(this);

                Group02.FormSvodSumR2_Group02(this);

                svodSumPril2.MakeList_Step2(this);

                Group04.FormSvodSumR2_Group04(this);

                Group05.FormSvodSumR2_Group05(this);

                // The second steps run after every first step; Group01 also receives the
                // declaration's fixed payment sum.
                Group01.FormSvodSumR2_Group01_SecondStep(this, decl.FixedPaymentSum);
                Group02.FormSvodSumR2_Group02_SecondStep(this);


                // R1_P2 is built from svodSumPril3_Dop. svodSumR1 is built and then rebalanced by
                // DopSaldo before bank reads it.
                svodSumR1_P2.MakeList(decl, svodSumPril3_Dop);
                svodSumR1.MakeList(decl, this);
                svodSumR1.DopSaldo();

                bank.MakeList(decl, svodSumR1);

                // Any positive Vozvrat row is enough to return true.
                if (svodSumR1.ListP1.Where(x => x.Vozvrat > 0).Any())
                    return true;

            }
            else if (decl.DeclType == TypeDeclEnum.NeRez)
            {
                // Non-resident branch: false is passed here, and currency income, investment data
                // and past-year securities are passed as null throughout.
                svodSumPril1.MakeList(decl.SourseInfoList, false);
                svodSumPril1_Dop.FormSvodSum(decl.SourseInfoList);
                svodSumPril3.MakeList(decl.Business);
                svodSumGPH.FormSvodSum(decl.SourseInfoList);
                svodSumPril6.MakeList(decl.SourseInfoList, null);
                svodSumI.FormSvodSum(decl.SourseInfoList,null,null);

                svodSumJ.FormSvodSum(decl.SourseInfoList, null, svodSumI.Ub_6, null, null);
                svodSumJiis.FormSvodSumIIS(decl.SourseInfoList, null, svodSumI.Ub_6is, null);

                svodSumPril8.MakeList(svodSumI, svodSumJ, svodSumJiis);

                svodSumPril4.MakeList(decl.SourseInfoList, null, svodSumJ.Ogr_to_Pril4);

                // Group06_IPNR must precede svodSumPril3_Dop, which takes its N4; svodSumE is
                // passed as null because it is never built in this branch.
                Group06_IPNR.FormSvodSumR2_IPNR(this);
                svodSumPril3_Dop.FormSvodSum(svodSumPril3, decl.DeclType, null, Group06_IPNR.N4);

                Group06.FormSvodSumR2_Group06(this);

                Group07.FormSvodSumR2_Group07(this);

                // Only Group08 receives the fixed payment sum in this branch.
                Group08.FormSvodSumR2_Group08(this, decl.FixedPaymentSum);

                Group09.FormSvodSumR2_Group09(this);

                Group10.FormSvodSumR2_Group10(this);

                Group11.FormSvodSumR2_Group11(this);

                svodSumR1_P2.MakeList(decl, svodSumPril3_Dop);
                // Uses MakeListNR instead of MakeList, followed by the same DopSaldo and bank
                // steps as the Simple branch.
                svodSumR1.MakeListNR(decl, this);
                svodSumR1.DopSaldo();

                bank.MakeList(decl, svodSumR1);
                if (svodSumR1.ListP1.Where(x => x.Vozvrat > 0).Any())
                    return true;
            }
            else if (decl.DeclType == TypeDeclEnum.NextYear)
            {
                // Next-year branch: only business data and standard deductions are used, and
                // svodSumE gets null in place of the source list.
                svodSumPril3.MakeList(decl.Business);
                
                svodSumE.FormSvodSum(null, decl.Business, decl.StandartDeduct, decl.IsStandartDeducts);

                // Uses MakeList_For_NY with this object instead of the deduction lists, and no
                // balances are set in this branch.
                svodSumPril5.MakeList_For_NY(this);
                Group01_007.FormSvodSumR2_007(this, decl.Business);
                Group01.FormSvodSumR2_Group01(this);
                // Passes 0 where the Simple branch passes the fixed payment sum.
                Group01.FormSvodSumR2_Group01_SecondStep(this, 0);
                svodSumPril3_Dop.FormSvodSum(svodSumPril3, decl.DeclType, svodSumE, Group01_007.N4);

                // svodSumR1 and bank are not built here, so this branch always falls through to
                // return false.
                svodSumR1_P2.MakeList(decl, svodSumPril3_Dop);

            }
            // Also reached when DeclType matches none of the three branches; in that case only
            // Reset has run.
            return false;
        }

        /// <summary>
        /// Resets the shared balances and Section 1 rows that MakeSvodSum rebuilds.
        /// </summary>
        private void Reset()
        {
            BreakVid = "00";
            SumFor13InPril2 = 0;
            // Starts at a fixed value on every build rather than at 0.
            Base_13_ost = 5000000;
            Decl_Vych_ost = 0; //остаток вычетов на декларанта
            Decl_Vych_ost_without_INV_i_DSG = 0; //остаток вычетов на декларанта без Инвестиционного вычета и долгосрочных сбережений 
            Agent_Vych_ost = 0; //остаток вычетов на работодателем
            Upr_Vych_ost = 0; //остаток вычетов через ВнВ
            Upr_Vozvr_ost = 0; //остаток вычетов через ВнВ
            // Section 1 rows add up across its MakeList calls, so they start empty on every build.
            svodSumR1.ListP1.Clear();
        }

        /// <summary>
        /// Grants the smaller of sum and the agent balance, then reduces the balance by the amount
        /// granted. Example: a balance of 1000 and sum 300 return 300 and leave 700; a sum of 1500
        /// then returns 700 and leaves 0. A zero balance or a sum of zero or less returns 0 without
        /// a change.
        /// </summary>
        public decimal Make_AgentV(decimal sum)
        {
            decimal _sum = 0;
            if (Agent_Vych_ost == 0)
                return _sum;
            if (sum <= 0)
                return _sum;

            if (Agent_Vych_ost >= sum)
            {
                Agent_Vych_ost -= sum;
                return sum;
            }
            else
            {
                _sum = Agent_Vych_ost;
                Agent_Vych_ost = 0;
                return _sum;
            }
        }

        /// <summary>
        /// Same draw rule as Make_AgentV but against Decl_Vych_ost; successive calls share one
        /// balance, so earlier callers are served first.
        /// </summary>
        public decimal Make_DeclV(decimal sum)
        {
            decimal _sum = 0;
            if (Decl_Vych_ost == 0)
                return _sum;
            if (sum <= 0)
                return _sum;

            if (Decl_Vych_ost >= sum)
            {
                Decl_Vych_ost -= sum;
                return sum;
            }
            else
            {
                _sum = Decl_Vych_ost;
                Decl_Vych_ost = 0;
                return _sum;
            }
        }

        /// <summary>
        /// Caps sum at lim first, then grants the smaller of that and Upr_Vych_ost. Example: sum
        /// 800, lim 500 and a balance of 300 cap to 500 and return 300, leaving 0. A zero balance,
        /// or a lim or sum of zero or less, returns 0.
        /// </summary>
        public decimal Make_UprV(decimal sum, decimal lim)
        {
            decimal aval_sum = sum;

            if (Upr_Vych_ost == 0) return 0;
            if (lim <= 0) return 0;
            if (aval_sum <= 0) return 0;
            if (aval_sum >= lim) aval_sum = lim;

            if (Upr_Vych_ost >= aval_sum)
            {
                Upr_Vych_ost -= aval_sum;
                return aval_sum;
            }
            else
            {
                aval_sum = Upr_Vych_ost;
                Upr_Vych_ost = 0;
                return aval_sum;
            }
        }

        /// <summary>
        /// Same rule as Make_UprV, applied to Upr_Vozvr_ost.
        /// </summary>
        public decimal Make_UprVozvr(decimal sum, decimal lim)
        {
            decimal aval_sum = sum;

            if (Upr_Vozvr_ost == 0) return 0;
            if (lim <= 0) return 0;
            if (aval_sum <= 0) return 0;
            if (aval_sum >= lim) aval_sum = lim;

            if (Upr_Vozvr_ost >= aval_sum)
            {
                Upr_Vozvr_ost -= aval_sum;
                return aval_sum;
            }
            else
            {
                aval_sum = Upr_Vozvr_ost;
                Upr_Vozvr_ost = 0;
                return aval_sum;
            }
        }


    }

}
