/*
 * Holds one row of two string codes and two decimal amounts, all starting empty or zero so a new
 * row holds no nulls.
 */
namespace LogicClasses
{
    public class TList1
    {
        public string KBK { get; set; }
        public string OKTMO { get; set; }
        public decimal Uplata { get; set; }
        public decimal Vozvrat { get; set; }
        public TList1()
        {
            KBK = string.Empty;
            OKTMO = string.Empty;
            Uplata = decimal.Zero;
            Vozvrat = decimal.Zero;
        }
    }
}
