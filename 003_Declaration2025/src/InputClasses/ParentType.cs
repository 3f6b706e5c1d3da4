/*
 * Parent type codes run from 5 to 7; the default value 0 matches no member.
 */
namespace InputClasses
{
    public enum ParentType // 4.2.37.
    {
        Simple = 5,
        Alone = 6,
        Dif2 = 7,
    }
}
