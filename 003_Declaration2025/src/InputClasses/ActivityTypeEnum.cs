namespace InputClasses
{
    /// <summary>
    /// Numbering starts at 1 with no zero member, so default(ActivityTypeEnum) matches no named
    /// value.
    /// </summary>
    public enum ActivityTypeEnum  // Вид деятельности в UI для ПО (ФНС)
    {
        Predp = 1,
        Notarius = 2,
        Advokat = 3,
        Arbitr = 4,
        Fermer = 5,
        Valuer = 6,
        PatentAgent = 7,
        Mediator = 8,
        Other = 9,
        Mining = 10, // майнинг
        ValuteTrade = 11, //валюта
        NoFrac = 12, // без дробных значений
    }
}
