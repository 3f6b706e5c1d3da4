/*
 * Members take the implicit values 0, 1 and 2, so NotUse is the default.
 */
namespace InputClasses
{
    public enum KIKIncomeTypeEnum
    {
        NotUse = 0,
        FinReport,
        RFOrgRules,
    }
}
