/*
 * Lets the keyboard drive the country list. Form_KeyDown keeps the typed search in _buf between
 * key presses, moves the ListBox selection to the first matching item and shows the search in the
 * Info text block. Enter runs the OK button's command, as a tap routed to TappedOKSM does. The
 * controls are looked up by name on every key press, so the AXAML must keep the names Info, OKSM
 * and OK.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Declaration2025.Utilities;

namespace Declaration2025.Views.Dialogs
{
    /// <summary>
    /// Country (OKSM) picker over OKSMViewModel; typing searches the list like the currency picker.
    /// </summary>
    public partial class OKSMDialogWindow : Window
    {
        private string _buf = "";
        public OKSMDialogWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Letters, digits and spaces typed so far (at most 15) select the first item that contains
        /// them; Enter confirms, Backspace and Escape shorten or clear the search.
        /// </summary>
        public void Form_KeyDown(object sender, KeyEventArgs e)
        {
            TextBlock? info = this.FindControl<TextBlock>("Info");
            ListBox? list = this.FindControl<ListBox>("OKSM");
            // A key that reports no symbol is ignored.
            if (info == null || list == null || e.KeySymbol == null) return;

            switch (e.KeySymbol)
            {
                case "\r":
                    this.FindControl<Button>("OK")?.Command?.Execute(null);
                    break;
                case "\b":
                    if (_buf.Length > 0) { _buf = _buf.Substring(0, _buf.Length - 1); }
                    info.Text = _buf.Length > 0 ? "Ищем страну " + _buf : list.SelectedItem?.ToString() ?? "";
                    break;
                case "\x1b":
                    _buf = "";
                    info.Text = list.SelectedItem?.ToString() ?? "";
                    break;
                default:
                    char k = Conv.Convert(e.Key);
                    if (char.IsLetter(k) || k == ' ' || char.IsDigit(k))
                    {
                        // A sixteenth character starts a new search: the buffer is emptied before
                        // that character is added, so typing goes on from that character alone.
                        if (_buf.Length == 15) { _buf = ""; }
                        _buf += k;
                        for (int i = 0; i < list.Items.Count; i++)
                        {
                            // Items are compared upper-cased, and the buffer may match anywhere in
                            // an item's text. The first item that contains it wins, and the
                            // selection stays where it was when no item matches.
                            string? item = list.Items[i]?.ToString()?.ToUpper();
                            if (item is not null && item.Contains(_buf))
                            {
                                list.SelectedIndex = i;
                                break;
                            }
                        }
                        info.Text = "Ищем страну " + _buf;
                    } else { e.Handled = true; }
                    break;
            }
        }

        public void TappedOKSM(object sender, TappedEventArgs e)
        {
            this.FindControl<Button>("OK")?.Command?.Execute(null);
        }
    }
}
