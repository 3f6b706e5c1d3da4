using Avalonia.Controls;
using Avalonia.Input;

namespace Declaration2025.Views.Dialogs
{
    public partial class IncomeCodesWindow : Window
    {
        public IncomeCodesWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A double-click confirms the choice through the OK button's command.
        /// </summary>
        public void TappedCode(object sender, TappedEventArgs e)
        {
            this.FindControl<Button>("OK")?.Command?.Execute(null);
        }
    }
}
