/*
 * Holds one string and one decimal; both the constructor and the internal Reset set them to empty
 * and zero.
 */
namespace LogicClasses
{
    public class bmUbRec
    {
        public string P51 { get; set; } = string.Empty;
        public decimal P52 { get; set; }
        public bmUbRec()
        {
            P51 = string.Empty;
            P52 = decimal.Zero;
        }
        internal void Reset()
        {
            P51 = string.Empty;
            P52 = decimal.Zero;
        }
    }
}
