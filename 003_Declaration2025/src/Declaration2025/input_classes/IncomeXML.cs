namespace Declaration2025.input_classes
{
    /// <summary>
    /// Describes one income code entry. The strings start empty, so sorting and display never see
    /// null.
    /// </summary>
    public class IncomeXML
    {
        public IncomeXML()
        {
            Stav = string.Empty; 
            Code = string.Empty; 
            Name = string.Empty; 
            BasicPriority = string.Empty;
            AdditionalPriority = string.Empty;  
        }

        public string Stav { get; set; } // Ставка
        public string Code { get; set; } // Код выбираемого дохода
        /// <summary>
        /// RF, Foreign and NRez are separate flags. A code can be available to more than one group.
        /// </summary>
        public bool RF { get; set; } // Доступен ли код для резидента
        public bool Foreign { get; set; }
        public bool NRez { get; set; } // Доступен ли код для нерезидента
        public string Name { get; set; } // Название выбранного дохода
        /// <summary>
        /// The priorities are text. Sort orders them as strings, not as numbers.
        /// </summary>
        public string BasicPriority { get; set; } // Базовый приоритет
        public string AdditionalPriority { get; set; } // Дополнительный приоритет
        public bool HasDeduct { get; set; } // Есть ли у дохода вычет
        /// <summary>
        /// Not consulted by IncomeCodesViewModel.CheckCanBeZero, which uses its own fixed code
        /// list.
        /// </summary>
        public bool Free { get; set; } // Может ли доход быть с нулевой суммой?
    }
}
