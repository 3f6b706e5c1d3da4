using Avalonia;
using Declaration2025.ViewModels;
using Declaration2025.Views;

namespace Declaration2025.input_classes
{
    /// <summary>
    /// Describes one deduction option loaded from XML. The string fields start empty, never null,
    /// and the flags start false.
    /// </summary>
    public class DeductionXML
    {
        public DeductionXML()
        {
            Code = string.Empty;
            Name = string.Empty;
            Stav = string.Empty;
        }

        public string Code { get; set; } // Код выбираемого для вычета дохода
        public string Name { get; set; } // Название выбранного для вычета дохода
        public string Stav { get; set; } // Ставка
        /// <summary>
        /// Visible decides whether the deduction is offered at all. Enabled decides whether the
        /// user can change it.
        /// </summary>
        public bool Visible { get; set; } // Доступен ли вычет
        public bool Enabled { get; set; } // Доступен ли пользователю
        public bool Equivalent { get; set; }

        /// <summary>
        /// Upper limit for the deduction amount. It defaults to 0.
        /// </summary>
        public decimal MaxSum { get; set; }
    }




}
