using System;
using InputClasses;

namespace LogicClasses
{
    /// <summary>
    /// Класс для итогов Приложения 3 и 4. Считает что базовый элемент (кв1 , кв2, кв3, кв4) учитывается в самом переборе
    /// </summary>
    public class SvodSumPril3_Dop
    {
        //Строка 010
        public decimal N11 { get; set; }
        public decimal N12 { get; set; }
        public decimal N13 { get; set; }
        public decimal N14 { get; set; }
        //Строка 020
        public decimal N21 { get; set; }
        public decimal N22 { get; set; }
        public decimal N23 { get; set; }
        public decimal N24 { get; set; }
        //Строка 030
        public decimal N31 { get; set; }
        public decimal N32 { get; set; }
        public decimal N33 { get; set; }
        public decimal N34 { get; set; }
        //Строка 040
        public decimal N41 { get; set; }
        public decimal N42 { get; set; }
        public decimal N43 { get; set; }
        public decimal N44 { get; set; }
        //Строка 050
        public decimal N51 { get; set; }
        public decimal N52 { get; set; }
        public decimal N53 { get; set; }
        public decimal N54 { get; set; }

        public SvodSumPril3_Dop()
        {
            Reset();
        }

        /// <summary>
        /// Сводим нарастающий итог к кварталам
        /// </summary>
        public void FormSvodSum(SvodSumPril3 sv, TypeDeclEnum type, SvodSumE st, decimal Vych)
        {
            Reset();
            //Строка 010
            N11 = Math.Round(sv.SumDoh1kv);
            N12 = Math.Round(sv.SumDoh1kv + sv.SumDoh2kv);
            N13 = Math.Round(sv.SumDoh1kv + sv.SumDoh2kv + sv.SumDoh3kv);
            N14 = sv.SumDoh1kv + sv.SumDoh2kv + sv.SumDoh3kv + sv.SumDoh4kv;
            //Строка 020
            N21 = Math.Round(sv.SumRash1kv);
            N22 = Math.Round(sv.SumRash1kv + sv.SumRash2kv);
            N23 = Math.Round(sv.SumRash1kv + sv.SumRash2kv + sv.SumRash3kv);
            N24 = sv.SumRash1kv + sv.SumRash2kv + sv.SumRash3kv + sv.SumRash4kv;
            //Строка 030
            if (st != null)
            {
                N31 = Math.Round(st.SumST_kv1);
                N32 = Math.Round(st.SumST_kv1 + st.SumST_kv2);
                N33 = Math.Round(st.SumST_kv1 + st.SumST_kv2 + st.SumST_kv3);
            }
            N34  = Vych - N24 > 0 ?  Vych - N24 : 0;
            //Строка 040
            N41 = N11 - N21 - N31 > 0 ? N11 - N21 - N31 : 0;
            N42 = N12 - N22 - N32 > 0 ? N12 - N22 - N32 : 0;
            N43 = N13 - N23 - N33 > 0 ? N13 - N23 - N33 : 0;
            N44 = N14 - N24 - N34 > 0 ? N14 - N24 - N34 : 0;
            //Строка 050
            if (type == TypeDeclEnum.NeRez)
            {
                // NeRez pays a flat 30% rounded away from zero: a base of 500 gives 150.
                N51 = Math.Round(N41 * 0.3M, MidpointRounding.AwayFromZero);
                N52 = Math.Round(N42 * 0.3M, MidpointRounding.AwayFromZero);
                N53 = Math.Round(N43 * 0.3M, MidpointRounding.AwayFromZero);
                N54 = Math.Round(N44 * 0.3M, MidpointRounding.AwayFromZero);
            }
            else
            {
                // Other declaration types take the tax from Common_Func.TakeNal on the same base.
                N51 = Common_Func.TakeNal(N41);
                N52 = Common_Func.TakeNal(N42);
                N53 = Common_Func.TakeNal(N43);
                N54 = Common_Func.TakeNal(N44);
            }
        }
        
        private void Reset()
        {
            N11 = 0;
            N12 = 0;
            N13 = 0;
            N14 = 0;
            N21 = 0;
            N22 = 0;
            N23 = 0;
            N24 = 0;
            N31 = 0;
            N32 = 0;
            N33 = 0;
            N34 = 0;
            N41 = 0;
            N42 = 0;
            N43 = 0;
            N44 = 0;
            N51 = 0;
            N52 = 0;
            N53 = 0;
            N54 = 0;
        }

        /// <summary>
        /// Fills the first three periods of each line with sample values; the full-year figures
        /// keep whatever they held.
        /// </summary>
        public void FakeList()
        {
            N11 = 1;
            N12 = 2;
            N13 = 3;
            N21 = 5;
            N22 = 6;
            N23 = 7;
            N31 = 9;
            N32 = 10;
            N33 = 11;
            N41 = 13;
            N42 = 14;
            N43 = 15;
            N51 = 17;
            N52 = 18;
            N53 = 19;
        }
    }
}
