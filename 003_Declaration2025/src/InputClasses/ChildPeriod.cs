/*
 * Child period codes start at 8, so default value 0 matches no member.
 */
namespace InputClasses
{
    public enum ChildPeriod
    {
        Year = 8,
        Dif0 = 9,
    }
}
