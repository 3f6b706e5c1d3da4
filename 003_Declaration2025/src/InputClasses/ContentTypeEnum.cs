using System;

namespace InputClasses
{
    /// <summary>
    /// Какой контент сейчас показываем
    /// </summary>
    [Flags]
    public enum ContentTypeEnum
    {
        /// <summary>
        /// Values are decimal powers (1, 10, 100, ...), not binary bits, yet the type is marked
        /// [Flags].
        /// </summary>
        None = 0, // нету
        Inquiry = 1, // Вопросы (было UI_inquiry)
        Foreign = 10, // Иностранцы (UI_foreign)
        Business = 100, // Бизнес (UI_business)
        Deduction = 1000, // Вычеты (UI_deduction)
        Account = 10000, // Счета (банк.счета+доход.кап.)
        /// <summary>
        /// Numerically equals Inquiry | Deduction, because 1000 | 1 = 1001.
        /// </summary>
        Start_Simple = 1001, // Стартовый, Без бизнеса, Без иностранцев, Без Сч.Бан/Д.Кап
    }
}
