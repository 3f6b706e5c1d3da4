namespace InputClasses
{
    public enum TypeHousePurchaseEnum
    {
        /// <summary>
        /// None is 0, so the default value means no purchase type is chosen.
        /// </summary>
        None = 0,
        Build = 1, // постройка дома
        Buy = 2 // покупка дома
    }
}
