/*
 * Deduction codes are stored as their literal numbers 104, 105 and 209; None is 0.
 */
namespace InputClasses
{
    public enum Deduct218
    {
        None = 0,
        Is104 = 104,
        Is105 = 105,
        Dif = 209,
    }
}
