/*
 * A dialog window whose tap handler runs the command bound to its button named "OK".
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace Declaration2025.Views.Dialogs
{
    public partial class DULDialogWindow : Window
    {
        public DULDialogWindow()
        {
            InitializeComponent();
        }
        public void TappedDUL(object sender, TappedEventArgs e)
        {
            Button? OK = this.FindControl<Button>("OK");
            // If the button or its command is missing, nothing happens; otherwise the command runs
            // with a null parameter.
            OK?.Command?.Execute(null);
        }
    }
}
