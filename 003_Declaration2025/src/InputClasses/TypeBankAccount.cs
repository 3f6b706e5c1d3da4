/*
 * Account type codes 0, 2 and 7 use lowercase names; none is the default.
 */
namespace InputClasses
{
    public enum TypeBankAccount
    {
        none = 0,
        // текущий
        running = 2,
        // вклад
        deposit = 7,
    }
}
