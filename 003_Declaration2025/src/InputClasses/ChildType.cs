/*
 * Child type codes; None is 0, so it is the default value.
 */
namespace InputClasses
{
    public enum ChildType // 4.2.38.
    {
        None = 0,
        Invalid = 3,
        Dif = 4,
    }
}
