/*
 * Both gets the implicit value 0, while UInn and FInn are fixed at 10 and 12.
 */
namespace MathFunc
{
    public enum CheckInnTypeEnum
    {
        Both,
        UInn = 10,
        FInn = 12,

    }
}
