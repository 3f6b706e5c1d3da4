/*
 * Lets the user pick an inspection from the "Insp" list by typing the start of its number. The
 * typed digits are kept in _buf and shown in the "Info" text block. Form_KeyDown edits the buffer
 * and moves the selection to the first item whose text begins with it. Enter, or a tap on the
 * list, runs the OK button's command if one is bound. Escape, or erasing the whole buffer, shows
 * the selected item's text in Info again.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;

namespace Declaration2025.Views.Dialogs
{
    public partial class InspectionsDialogWindow : Window
    {
        /// <summary>
        /// Holds the digits typed so far. It never grows past four characters.
        /// </summary>
        private string _buf = "";
        public InspectionsDialogWindow()
        {
            InitializeComponent();
        }

        public void Form_KeyDown(object sender, KeyEventArgs e)
        {
            // Поиск по номеру инспекции
            var Info = this.FindControl<TextBlock>("Info");
            if (Info == null) return;
            var Insp = this.FindControl<ListBox>("Insp");
            if (Insp == null) return;

            switch (e.KeySymbol)
            {
                case null:
                    return;

                case "\r":
                    this.FindControl<Button>("OK")?.Command?.Execute(null);
                    return;

                case "\b": // Backspace - стираем последний символ
                    if (_buf.Length > 0)
                        _buf = _buf.Substring(0, _buf.Length - 1);
                    if (_buf.Length > 0)
                        Info.Text = $"Ищем инспекцию {_buf}";
                    else
                        Info.Text = Insp.SelectedItem != null ? Insp.SelectedItem.ToString() : "";
                    break;

                case "\x1b" : // Escape
                    _buf = "";
                    Info.Text = Insp.SelectedItem != null ? Insp.SelectedItem.ToString() : "";
                    break;

                default: if (char.TryParse(e.KeySymbol, out var ch))
                    {
                        if (char.IsDigit(ch))
                        {
                            // A fifth digit starts a new search, so buffer "7701" plus "2" becomes
                            // "2".
                            if (_buf.Length == 4) { _buf = ""; Info.Text = Insp.SelectedItem != null ? Insp.SelectedItem.ToString() : ""; }
                            _buf += ch;
                            // Selects the first match in list order. If no item matches, the
                            // previous selection stays.
                            for (int i = 0; i < Insp.Items.Count; i++)
                                if (Insp.Items[i]?.ToString()?.StartsWith(_buf) == true)
                                {
                                    Insp.SelectedIndex = i;
                                    break;
                                }
                            Info.Text = $"Ищем инспекцию {_buf}";
                            return;
                        }
                    }
                    // Only non-digit keys other than Enter, Backspace and Escape reach this line.
                    e.Handled = true; // Чтобы ListBox не реагировал на нажатия любых символов
                    break;
            }
        }

        public void TappedInsp(object sender, TappedEventArgs e)
        {
            this.FindControl<Button>("OK")?.Command?.Execute(null);
        }
    }
}
