namespace InputClasses
{
    /// <summary>
    /// This class holds one child for the standard deduction. It keeps the child's order of birth,
    /// the deduction period, the child and parent flags, and a per-month flag for each deduction
    /// set.
    /// </summary>
    public class ChildInfo
    {
        public string Name { get; set; }               //Имя ребенка
        public ChildNum ChildNum { get; set; }         //Очередность рождения ребенка
        public ChildPeriod ChildPeriod { get; set; }   //Период действия вычета на ребенка в год
        public ChildType ChildType { get; set; }       //Признак ребенка из малоимущей семьи или имеет ограниченные возможности здоровья, или является учащимся дневной формы обучения
        public ParentType ParentType { get; set; }     //У родителя ребенка нет дохода или его удержание НДФЛ производится по ставке 0%

        /// <summary>
        /// The month flags come in three sets of twelve, with suffix 0, none and 2. The existing
        /// comments call both the 0 set and the unsuffixed set "1 вычет", so the names, not those
        /// comments, tell the sets apart. Every flag starts false.
        /// </summary>
        public bool IsJan0 { get; set; } = false;      //Январь 1 вычет
        public bool IsFeb0 { get; set; } = false;      //Февраль 1 вычет
        public bool IsMar0 { get; set; } = false;      //Март 1 вычет
        public bool IsApr0 { get; set; } = false;      //Апрель 1 вычет
        public bool IsMay0 { get; set; } = false;      //Май 1 вычет
        public bool IsJun0 { get; set; } = false;      //Июнь 1 вычет
        public bool IsJul0 { get; set; } = false;      //Июль 1 вычет
        public bool IsAug0 { get; set; } = false;      //Август 1 вычет
        public bool IsSep0 { get; set; } = false;      //Сентябрь 1 вычет
        public bool IsOct0 { get; set; } = false;      //Октябрь 1 вычет
        public bool IsNov0 { get; set; } = false;      //Ноябрь 1 вычет
        public bool IsDec0 { get; set; } = false;      //Декабрь 1 вычет

        public bool IsJan { get; set; } = false;       //Январь 1 вычет
        public bool IsFeb { get; set; } = false;       //Февраль 1 вычет
        public bool IsMar { get; set; } = false;       //Март 1 вычет
        public bool IsApr { get; set; } = false;       //Апрель 1 вычет
        public bool IsMay { get; set; } = false;       //Май 1 вычет
        public bool IsJun { get; set; } = false;       //Июнь 1 вычет
        public bool IsJul { get; set; } = false;       //Июль 1 вычет
        public bool IsAug { get; set; } = false;       //Август 1 вычет
        public bool IsSep { get; set; } = false;       //Сентябрь 1 вычет
        public bool IsOct { get; set; } = false;       //Октябрь 1 вычет
        public bool IsNov { get; set; } = false;       //Ноябрь 1 вычет
        public bool IsDec { get; set; } = false;       //Декабрь 1 вычет

        /// <summary>
        /// This set is the "2 вычет" month flags. Each set needs all twelve months, so a thirteenth
        /// flag or a missing one would leave the sets out of step.
        /// </summary>
        public bool IsJan2 { get; set; } = false;      //Январь 2 вычет
        public bool IsFeb2 { get; set; } = false;      //Февраль 2 вычет
        public bool IsMar2 { get; set; } = false;      //Март 2 вычет
        public bool IsApr2 { get; set; } = false;      //Апрель 2 вычет
        public bool IsMay2 { get; set; } = false;      //Май 2 вычет
        public bool IsJun2 { get; set; } = false;      //Июнь 2 вычет
        public bool IsJul2 { get; set; } = false;      //Июль 2 вычет
        public bool IsAug2 { get; set; } = false;      //Август 2 вычет
        public bool IsSep2 { get; set; } = false;      //Сентябрь 2 вычет
        public bool IsOct2 { get; set; } = false;      //Октябрь 2 вычет
        public bool IsNov2 { get; set; } = false;      //Ноябрь 2 вычет
        public bool IsDec2 { get; set; } = false;      //Декабрь 2 вычет

        /// <summary>
        /// Name starts as an empty string, not null. The four enum properties keep their default
        /// value, which is the member equal to zero.
        /// </summary>
        public ChildInfo()
        {
            Name = string.Empty;
        }

    }
}
