/*
 * Splits the successive amounts N51, N52, N53 and N54 of a SvodSumPril3_Dop into five bands and
 * fills the KBK, OKTMO and amount fields for each band. MakeList first calls Reset, then sets
 * fixed KBK codes and takes OKTMO codes from the business or person data. Each step from one
 * amount to the next becomes either an increase (A100, A130, A160 fields), which fills the bands
 * from the lowest upward, or a decrease (V110, V140, V170 fields), which is removed from the
 * highest band downward. Local running totals carry each band's filled amount between steps. For
 * the NeRez declaration type a single band is used and the method returns early.
 */
using System;
using InputClasses;

namespace LogicClasses
{
    public class SvodSumR1_P2 
    {
        public string KBK { get; set; }
        public string KBK_15 { get; set; }
        public string KBK_18 { get; set; }
        public string KBK_20 { get; set; }
        public string KBK_22 { get; set; }

        public string OKTMO_70 { get; set; }
        public string OKTMO_90 { get; set; }
        public string OKTMO_120 { get; set; }
        public string OKTMO_150 { get; set; }

        public bool Has_15 { get; set; }
        public bool Has_18 { get; set; }
        public bool Has_20 { get; set; }
        public bool Has_22 { get; set; }


        public decimal A80 { get; set; }
        public decimal A100 { get; set; }
        public decimal A130 { get; set; }
        public decimal A160 { get; set; }

        public decimal A80_15 { get; set; }
        public decimal A100_15 { get; set; }
        public decimal A130_15 { get; set; }
        public decimal A160_15 { get; set; }

        public decimal A80_18 { get; set; }
        public decimal A100_18 { get; set; }
        public decimal A130_18 { get; set; }
        public decimal A160_18 { get; set; }

        public decimal A80_20 { get; set; }
        public decimal A100_20 { get; set; }
        public decimal A130_20 { get; set; }
        public decimal A160_20 { get; set; }

        public decimal A80_22 { get; set; }
        public decimal A100_22 { get; set; }
        public decimal A130_22 { get; set; }
        public decimal A160_22 { get; set; }

        public decimal V110 { get; set; }
        public decimal V140 { get; set; }
        public decimal V170 { get; set; }

        public decimal V110_15 { get; set; }
        public decimal V140_15 { get; set; }
        public decimal V170_15 { get; set; }

        public decimal V110_18 { get; set; }
        public decimal V140_18 { get; set; }
        public decimal V170_18 { get; set; }

        public decimal V110_20 { get; set; }
        public decimal V140_20 { get; set; }
        public decimal V170_20 { get; set; }

        public decimal V110_22 { get; set; }
        public decimal V140_22 { get; set; }
        public decimal V170_22 { get; set; }



        public SvodSumR1_P2 () 
        {
            // Only KBK, KBK_15 and the OKTMO fields get empty strings here; KBK_18, KBK_20 and
            // KBK_22 stay null until MakeList runs, and all amounts stay zero.
            KBK = string.Empty;
            KBK_15 = string.Empty;
            OKTMO_70 = string.Empty;
            OKTMO_90 = string.Empty;
            OKTMO_120 = string.Empty;
            OKTMO_150 = string.Empty;
        }

        /// <summary>
        /// Zeroes every amount and band flag but leaves the KBK and OKTMO strings; MakeList calls
        /// it first, so fields that a branch does not assign hold zero rather than results from an
        /// earlier run.
        /// </summary>
        public void Reset()
        {
            Has_15 = false;
            Has_18 = false;
            Has_20 = false;
            Has_22 = false;

            A80 = 0;
            A100 = 0;
            A130 = 0;
            A160 = 0;

            A80_15 = 0;
            A100_15 = 0;
            A130_15 = 0;
            A160_15 = 0;

            A80_18 = 0;
            A100_18 = 0;
            A130_18 = 0;
            A160_18 = 0;

            A80_20 = 0;
            A100_20 = 0;
            A130_20 = 0;
            A160_20 = 0;

            A80_22 = 0;
            A100_22 = 0;
            A130_22 = 0;
            A160_22 = 0;

            V110 = 0;
            V140 = 0;
            V170 = 0;

            V110_15 = 0;
            V140_15 = 0;
            V170_15 = 0;

            V110_18 = 0;
            V140_18 = 0;
            V170_18 = 0;

            V110_20 = 0;
            V140_20 = 0;
            V170_20 = 0;

            V110_22 = 0;
            V140_22 = 0;
            V170_22 = 0;
        }
        /// <summary>
        /// Fills sample values for the base and _15 bands only; the other bands keep whatever they
        /// held.
        /// </summary>
        public void FakeList ()
        {
            KBK = "12345678901234567890";
            KBK_15 = "12345678901234567890";
            OKTMO_70 = "12345678901";
            OKTMO_90 = "12345678901";
            OKTMO_120 = "12345678901";
            OKTMO_150 = "12345678901";

            A80 = 80;
            A100 = 100;
            A130 = 130;
            A160 = 160;

            A80_15 = 815;
            A100_15 = 1015;
            A130_15 = 1315;
            A160_15 = 1615;
            Has_15 = true;


            V110 = 110;
            V140 = 140;
            V170 = 170;

            V110_15 = 1115;
            V140_15 = 1415;
            V170_15 = 1715;
        }

        public void MakeList (DeclarationClass decl, SvodSumPril3_Dop sv) 
        {
     

            // Running totals of how much of each band is already filled: increases add to them and
            // decreases subtract, so each later step sees the room left in, and the amount held
            // by, every band.
            decimal SumStaryDohodCurrentRate = 0;
            decimal SumStaryDohodCurrentRate18 = 0;
            decimal SumStaryDohodCurrentRate20 = 0;
            decimal SumStaryDohodCurrentRate15 = 0;
            decimal SumStaryDohodCurrentRate22 = 0;
            Reset();
            KBK = "18210102020011000110";
            KBK_15 = "18210102021011000110";
            KBK_18 = "18210102022011000110";
            KBK_20 = "18210102023011000110";
            KBK_22 = "18210102024011000110";
            

            // With IsDifferentOKTMO set, the three step codes come from Business.OKTMO1 to OKTMO3;
            // otherwise all three take the person's OKTMO, and OKTMO_150 always does.
            if (decl.Business.IsDifferentOKTMO)
            {
                OKTMO_70 = decl.Business.OKTMO1;
                OKTMO_90 = decl.Business.OKTMO2;
                OKTMO_120 = decl.Business.OKTMO3;               
            }
            else
            {
                OKTMO_70 = decl.PersonInfo.OKTMO;
                OKTMO_90 = decl.PersonInfo.OKTMO;
                OKTMO_120 = decl.PersonInfo.OKTMO;
            }
                
            OKTMO_150 = decl.PersonInfo.OKTMO;
            
           // The NeRez path has no band split: each step's increase or decrease goes to the base A
           // or V field. The last increase is reduced by the patent and trade tax sums and floored
           // at zero, while V170 is not reduced. Example: N53 100000, N54 150000 and patent 20000
           // give A160 30000 and V170 0.
           if (decl.DeclType == TypeDeclEnum.NeRez ) 
            {
                Has_15 = false;
                Has_18 = false;
                Has_20 = false;
                Has_22 = false;
                A80  = sv.N51;
                A100 =  Math.Max(0, sv.N52 - sv.N51);
                V110 =  Math.Max(0, sv.N51 - sv.N52);

                A130 =  Math.Max(0, sv.N53 - sv.N52);
                V140 =  Math.Max(0, sv.N52 - sv.N53);

                A160 =  Math.Max(0, sv.N54 - sv.N53 - decl.Business.PatentPaymentSum - decl.Business.TradeTaxSum);
                V170 =  Math.Max(0, sv.N53 - sv.N54);

                // Returns before the banded logic, so every _15 to _22 amount stays at the zero
                // left by Reset.
                return;

            }               
            // N51 fills the bands in order: base up to 312000, _15 up to 390000, _18 up to
            // 2700000, _20 up to 6000000, and _22 takes the rest. Example: N51 1000000 gives
            // 312000, 390000, 298000, 0 and 0.
            A80  = Math.Min (312000, sv.N51);

            A80_15  = Math.Min (390000, Math.Max(0, sv.N51  - 312000));
            A80_18  = Math.Min (2700000, Math.Max(0,(sv.N51  - 312000 - 390000)));
            A80_20  = Math.Min (6000000, Math.Max(0,(sv.N51  - 312000 - 390000 - 2700000)));
            A80_22  = Math.Max(0,(sv.N51  - 312000 - 390000 - 2700000 - 6000000));

            SumStaryDohodCurrentRate = A80;
            SumStaryDohodCurrentRate15 = A80_15;
            SumStaryDohodCurrentRate18 = A80_18;
            SumStaryDohodCurrentRate20 = A80_20;
            SumStaryDohodCurrentRate22 = A80_22;

            // An increase fills each band only up to its remaining room, lowest band first.
            // Example: after N51 1000000, an N52 of 1100000 gives A100 0, A100_15 0 and A100_18
            // 100000, since only the _18 band has room.
            if (sv.N52 > sv.N51)
            {
                A100 = Math.Max(0, Math.Min(312000 - SumStaryDohodCurrentRate, sv.N52 - sv.N51));

                A100_15 = Math.Max(0, Math.Min(390000 - SumStaryDohodCurrentRate15, sv.N52 - sv.N51 - A100));
                A100_18 = Math.Max(0, Math.Min(2700000 - SumStaryDohodCurrentRate18, sv.N52 - sv.N51 - A100 - A100_15));
                A100_20 = Math.Max(0, Math.Min(6000000 - SumStaryDohodCurrentRate20, sv.N52 - sv.N51 - A100 - A100_15 - A100_18));
                A100_22 = Math.Max(0, sv.N52 - sv.N51 - A100 - A100_15 - A100_18 - A100_20);

                SumStaryDohodCurrentRate += A100;
                SumStaryDohodCurrentRate15 += A100_15;
                SumStaryDohodCurrentRate18 += A100_18;
                SumStaryDohodCurrentRate20 += A100_20;
                SumStaryDohodCurrentRate22 += A100_22;

            }
            else
            {


                // A decrease, or no change (which yields all zeros), is taken from the highest
                // band first, each part capped by that band's running total; the base band V110
                // takes any remainder without a cap. Example: N51 1000000 and N52 900000 give
                // V110_18 100000 and zero elsewhere.
                V110_22 = Math.Max(0, Math.Min(SumStaryDohodCurrentRate22, sv.N51 - sv.N52));
                V110_20 = Math.Max(0, Math.Min(SumStaryDohodCurrentRate20, sv.N51 - sv.N52 - V110_22));
                V110_18 = Math.Max(0, Math.Min(SumStaryDohodCurrentRate18, sv.N51 - sv.N52 - V110_22 - V110_20));
                V110_15 = Math.Max(0, Math.Min(SumStaryDohodCurrentRate15, sv.N51 - sv.N52 - V110_22 - V110_20 - V110_18));
                V110 = Math.Max(0, sv.N51 - sv.N52 - V110_22 - V110_20 - V110_18 - V110_15);


                // Lowering the running totals keeps the next step's room and removal limits in
                // line with what remains in each band.
                SumStaryDohodCurrentRate22 -= V110_22;
                SumStaryDohodCurrentRate20 -= V110_20;
                SumStaryDohodCurrentRate18 -= V110_18;
                SumStaryDohodCurrentRate15 -= V110_15;
                SumStaryDohodCurrentRate -= V110;

            }

            // The same fill-or-remove pattern applies to the step from N52 to N53, using the
            // running totals left by the previous step.
            if (sv.N53 > sv.N52)
            {
                A130 = Math.Max(0, Math.Min(312000 - SumStaryDohodCurrentRate, sv.N53 - sv.N52));

                A130_15 = Math.Max(0, Math.Min(390000 - SumStaryDohodCurrentRate15, sv.N53 - sv.N52 - A130));
                A130_18 = Math.Max(0, Math.Min(2700000 - SumStaryDohodCurrentRate18, sv.N53 - sv.N52 - A130 - A130_15));
                A130_20 = Math.Max(0, Math.Min(6000000 - SumStaryDohodCurrentRate20, sv.N53 - sv.N52 - A130 - A130_15 - A130_18));
                A130_22 = Math.Max(0, sv.N53 - sv.N52 - A130 - A130_15 - A130_18 - A130_20);

                SumStaryDohodCurrentRate += A130;
                SumStaryDohodCurrentRate15 += A130_15;
                SumStaryDohodCurrentRate18 += A130_18;
                SumStaryDohodCurrentRate20 += A130_20;
                SumStaryDohodCurrentRate22 += A130_22;
            }
            else
            {
                V140_22 = Math.Max(0, Math.Min(SumStaryDohodCurrentRate22, sv.N52 - sv.N53));
                V140_20 = Math.Max(0, Math.Min(SumStaryDohodCurrentRate20, sv.N52 - sv.N53 - V140_22));
                V140_18 = Math.Max(0, Math.Min(SumStaryDohodCurrentRate18, sv.N52 - sv.N53 - V140_22 - V140_20));
                V140_15 = Math.Max(0, Math.Min(SumStaryDohodCurrentRate15, sv.N52 - sv.N53 - V140_22 - V140_20 - V140_18));
                V140 = Math.Max(0, sv.N52 - sv.N53 - V140_22 - V140_20 - V140_18 - V140_15);


                SumStaryDohodCurrentRate22 -= V140_22;
                SumStaryDohodCurrentRate20 -= V140_20;
                SumStaryDohodCurrentRate18 -= V140_18;
                SumStaryDohodCurrentRate15 -= V140_15;
                SumStaryDohodCurrentRate -= V140;
            }

            if (sv.N54 > sv.N53)
            {
                // The last step subtracts the patent and trade tax sums inside every band's
                // formula; because earlier bands' shares are subtracted too, the total placed
                // across all bands is the increase minus those sums, floored at zero. Example: an
                // increase of 500000 with 100000 of such sums and an empty base band places 312000
                // in the base band and 88000 in _15.
                A160 = Math.Max(0, Math.Min(312000 - SumStaryDohodCurrentRate, sv.N54 - sv.N53 - decl.Business.PatentPaymentSum - decl.Business.TradeTaxSum));

                A160_15 = Math.Max(0, Math.Min(390000 - SumStaryDohodCurrentRate15, sv.N54 - sv.N53 - A160 - decl.Business.PatentPaymentSum - decl.Business.TradeTaxSum));
                A160_18 = Math.Max(0, Math.Min(2700000 - SumStaryDohodCurrentRate18, sv.N54 - sv.N53 - A160 - A160_15 - decl.Business.PatentPaymentSum - decl.Business.TradeTaxSum));
                A160_20 = Math.Max(0, Math.Min(6000000 - SumStaryDohodCurrentRate20, sv.N54 - sv.N53 - A160 - A160_15 - A160_18 - decl.Business.PatentPaymentSum - decl.Business.TradeTaxSum));
                A160_22 = Math.Max(0, sv.N54 - sv.N53 - A160 - A160_15 - A160_18 - A160_20 - decl.Business.PatentPaymentSum - decl.Business.TradeTaxSum);
            }
            else
            {

                // A decrease at the last step is not reduced by the patent or trade tax sums, and
                // the running totals are not updated afterwards because no later step reads them.
                V170_22 = Math.Max(0, Math.Min(SumStaryDohodCurrentRate22, sv.N53 - sv.N54));
                V170_20 = Math.Max(0, Math.Min(SumStaryDohodCurrentRate20, sv.N53 - sv.N54 - V170_22));
                V170_18 = Math.Max(0, Math.Min(SumStaryDohodCurrentRate18, sv.N53 - sv.N54 - V170_22 - V170_20));
                V170_15 = Math.Max(0, Math.Min(SumStaryDohodCurrentRate15, sv.N53 - sv.N54 - V170_22 - V170_20 - V170_18));
                V170 = Math.Max(0, sv.N53 - sv.N54 - V170_22 - V170_20 - V170_18 - V170_15);
            }
            // A band is flagged only when it received some increase; decreases in the V fields
            // neither set nor clear these flags.
            if (A80_15 + A100_15 + A130_15 + A160_15 > 0) 
            {
                Has_15 = true;
            }
            if (A80_18 + A100_18 + A130_18 + A160_18 > 0) 
            {
                Has_18 = true;
            }
            if (A80_20 + A100_20 + A130_20 + A160_20 > 0) 
            {
                Has_20 = true;
            }
            if (A80_22 + A100_22 + A130_22 + A160_22 > 0) 
            {
                Has_22 = true;
            }
            
        }
    }
}
