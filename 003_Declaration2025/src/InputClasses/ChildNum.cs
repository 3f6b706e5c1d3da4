/*
 * Ordinal child position, with First through Third numbered from 1.
 */
namespace InputClasses
{
    public enum ChildNum
    {
        First = 1,
        Second = 2,
        Third = 3
    }
}
