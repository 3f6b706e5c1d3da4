namespace InputClasses
{
    /// <summary>
    /// Kind of a long-term agreement: non-state pension (NPO), long-term savings (DS), long-term life insurance (DSZh).
    /// </summary>
    public enum TypeDSEnum
    {
        NPO_agreement,
        DS_agreement,
        DSZh_agreement
    }
}
