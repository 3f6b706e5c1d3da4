/*
 * Holds a flat set of string, decimal and bool fields plus exactly six nested bmUbRec entries. The
 * constructor fills the array and then calls the private Reset, so every field ends up empty, zero
 * or false.
 */
namespace LogicClasses
{
    public class bmPr8Rec
    {
        /// <summary>
        /// Public field, not a property, so callers can replace the array or its slots; the
        /// constructor always sizes it to six.
        /// </summary>
        public bmUbRec[] Rec;
        public string N10 { get; set; } = string.Empty;

        public decimal N20 { get; set; }

        public decimal N30 { get; set; }

        public decimal N40 { get; set; }
        public bool N50 { get; set; }

        public string N51_1 { get; set; } = string.Empty;

        public string N51_2 { get; set; } = string.Empty;

        public string N51_3 { get; set; } = string.Empty;

        public decimal N52_1 { get; set; }
        public decimal N52_2 { get; set; }
        public decimal N52_3 { get; set; }

        public decimal N60 { get; set; }
        public decimal N70 { get; set; }
        public decimal N80 { get; set; }

        public decimal N90 { get; set; }
        public bmPr8Rec()
        {
            Rec = new bmUbRec[6];
            // The bound of six must match the array size; Reset calls a method on each slot, so an
            // unfilled slot would throw a NullReferenceException there.
            for (int i = 0; i < 6; i++)
            {
                bmUbRec rec = new ();
                Rec[i] = rec;
            }
            N10 = string.Empty;
            N51_1 = string.Empty;
            N51_2 = string.Empty;
            N51_3 = string.Empty;
            // Must run after the array is filled, because it resets each nested entry.
            Reset();
        }
        private void Reset()
        {
            foreach (var rec in Rec)
            {
                rec.Reset();
            }
            N10 = string.Empty;
            N20 = decimal.Zero;
            N30 = decimal.Zero;
            N40 = decimal.Zero;
            N50 = false;
            N51_1 = string.Empty;
            N51_2 = string.Empty;
            N51_3 = string.Empty;
            N52_1 = decimal.Zero;
            N52_2 = decimal.Zero;
            N52_3 = decimal.Zero;
            N60 = decimal.Zero;
            N70 = decimal.Zero;
            N80 = decimal.Zero;
            N90 = decimal.Zero;
        }
    }
}
