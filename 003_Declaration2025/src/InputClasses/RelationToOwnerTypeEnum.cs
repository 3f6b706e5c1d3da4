namespace InputClasses
{
    /// <summary>
    /// разрешение лицу на подачу налоговой декларации 3-НФЛ от имени другого физического лица
    /// </summary>
    public enum RelationToOwnerTypeEnum
    {
        /// <summary>
        /// None is the default when no permission is granted.
        /// </summary>
        None = 0, // нету (обычный вариант, никакого разрешения на декларации сами по себе, не происходит)
        User = 1, // Физ.лицо, от имени которого декларация (User = 1) — разрешение на подачу декларации от своего имени...
        Spouse = 2, // Супруг физического лица (Spouse = 2) — разрешение на подачу декларации от своего имени...
        ParentUnderageUser = 3, // Законный представитель несовершеннолетнего физического лица  (ParentUnderageUser = 3) — разрешение подать декларацию от имени несовершеннолетнего...
        /// <summary>
        /// Combined cases are separate values, not flag sums: 4 is not User | ParentUnderageUser (1
        /// | 3 = 3).
        /// </summary>
        UserAndUnderageUser = 4, // оба разрешения. собственник и несовершеннолетний 
        /// <summary>
        /// Likewise, 5 is not Spouse | ParentUnderageUser (2 | 3 = 3); compare with equality rather
        /// than bit tests.
        /// </summary>
        SpouseAndUnderageUser = 5 // супруг и несовершеннолетний
    }
}
