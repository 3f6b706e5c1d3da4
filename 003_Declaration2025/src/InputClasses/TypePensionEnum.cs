/*
 * Pension type codes; SVNP_additional is 0 and the default, and no member uses 1.
 */
namespace InputClasses
{
    public enum TypePensionEnum
    {
        SVNP_additional = 0,
        DPS_agreement = 2,
        DSZh_agreement = 3
    }
}
