/*
 * Implements type-to-search in a currency list dialog. Key presses build a search buffer, the
 * first list item whose uppercased text contains it is selected, and a text block shows either the
 * search prompt or the current selection. Enter and tapping the list both run the OK button's
 * command.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Declaration2025.Utilities;
using System;

namespace Declaration2025.Views.Dialogs
{
    public partial class CountryCodesDialogWindow : Window
    {
        /// <summary>
        /// Search text typed so far, kept across key events; Escape or reaching the length limit
        /// clears it.
        /// </summary>
        private string _buf = "";
        public CountryCodesDialogWindow()
        {
            this.InitializeComponent();
        }
        public void Form_KeyDown(object sender, KeyEventArgs e)
        {
            // Both controls are looked up on every key press, and the key is ignored if either is
            // missing.
            TextBlock? info = this.FindControl<TextBlock>("Info");
            if (info == null) return;

            ListBox? curr = this.FindControl<ListBox>("Curr");
            if (curr == null) return;

            if (e.KeySymbol == null) return;

            switch (e.KeySymbol)
            {
                case "\r":
                    this.FindControl<Button>("OK")?.Command?.Execute(null);
                    break;
                case "\b":
                    // Backspace trims one character; once the buffer is empty, the info text shows
                    // the selected item again.
                    if (_buf.Length > 0) { _buf = _buf.Substring(0, _buf.Length - 1); }
                    if (_buf.Length > 0) { info.Text = "Ищем валюту "+ _buf; } else { info.Text = curr.SelectedItem is null ? "" : curr.SelectedItem.ToString(); }
                    break;
                case "\x1b":
                    _buf = "";
                    info.Text = curr.SelectedItem is null ? "" : curr.SelectedItem.ToString();
                    break;
                default:
                    char k = Conv.Convert(e.Key);
                    // Only letters, digits and space extend the search; any other key is marked
                    // handled.
                    if (char.IsLetter(k) || k==' ' || char.IsDigit(k))
                    {
                        // At 15 characters the buffer is reset before appending, so the 16th key
                        // starts a new one-character search.
                        if (_buf.Length == 15)
                        {
                            _buf = "";
                            info.Text = curr.SelectedItem is null ? "" : curr.SelectedItem.ToString();
                        }
                        _buf += k;
                        // The scan stops at the first match, so for "EU" the earliest item
                        // containing "EU" wins; with no match the selection stays unchanged.
                        for (int i = 0; i < curr.Items.Count; i++)
                        {
                            string? item = curr.Items[i]?.ToString()?.ToUpper();
                            if (item is not null && item.Contains(_buf))
                            {
                                curr.SelectedIndex = i;
                                break;
                            }
                        }
                        info.Text = "Ищем валюту "+_buf;
                    } else { e.Handled = true; }
                    break;
            }
        }
        public void TappedCurr(object sender, TappedEventArgs e)
        {
            this.FindControl<Button>("OK")?.Command?.Execute(null);
        }
    }
}
