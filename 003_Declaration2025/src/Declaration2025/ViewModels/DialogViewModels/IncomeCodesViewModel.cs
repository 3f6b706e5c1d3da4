/*
 * Backs a dialog that lists income codes loaded from an XML file and returns the one the user
 * picks. One constructor loads the list with a fixed argument, the other filters it by rate,
 * residency, declaration type and a flag. Sort toggles the order between two priority fields and
 * rebuilds Items in place. While it does, the skip flag freezes the selection properties. OK
 * closes the window with SelectedItem as the dialog result; Cancel closes it with none. A static
 * helper checks a code against a fixed list.
 */
using Avalonia.Controls;
using Declaration2025.input_classes;
using Declaration2025.ViewModels;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Declaration2025.ViewModels.DialogViewModels
{
    public class IncomeCodesViewModel : ReactiveUI.ReactiveObject
    {
        private readonly XmlDataLoader _dataLoader;
        private readonly Window _window;
        private IncomeXML _selectedItem;
        private string _selectedText;
        private int _selectedIndex;
        private string _xmlFilePath;
        /// <summary>
        /// While true, the setters of SelectedIndex, SelectedText and SelectedItem ignore every
        /// assignment. Binding writes caused by clearing and refilling Items are therefore dropped.
        /// </summary>
        private bool skip = false;

        public ObservableCollection<IncomeXML> Items { get; set; }

        /// <summary>
        /// When skip is set, the assignment is ignored and no change is raised.
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (!skip)
                {
                    this.RaiseAndSetIfChanged(ref _selectedIndex, value);
                }
            }
        }

        public string SelectedText
        {
            get => _selectedText;
            set
            {
                if (!skip)
                {
                    this.RaiseAndSetIfChanged(ref _selectedText, value);
                }
            }
        } // Название выбранного элемента

        /// <summary>
        /// Choosing an item also copies its Name into SelectedText. A null item sets SelectedText
        /// to null.
        /// </summary>
        public IncomeXML SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (!skip)
                {
                    this.RaiseAndSetIfChanged(ref _selectedItem, value);
                    SelectedText = value?.Name;
                }
            }
        } // Выбранный элемент ComboBox
        public ICommand SortCommand { get; }
        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }
        /// <summary>
        /// Loads the list with the extra argument 1 and keeps the file path. The window must be the
        /// dialog that SelectItem and CloseDialog will close.
        /// </summary>
        public IncomeCodesViewModel(XmlDataLoader dataLoader, string xmlFilePath, Window window)
        {
            _dataLoader = dataLoader;
            _xmlFilePath = xmlFilePath;
            Items = new ObservableCollection<IncomeXML>(_dataLoader.LoadIncomesFromXml(xmlFilePath, 1));
            SortCommand = ReactiveCommand.Create(Sort);
            OkCommand = ReactiveCommand.Create(SelectItem);
            CancelCommand = ReactiveCommand.Create(CloseDialog);
            _window = window;
            // The field starts at 0, so this selects the first entry by index.
            if (SelectedIndex <= 0)
                SelectedIndex = 0;
        }

        /// <summary>
        /// Filtered variant: stav, RF, NRez, the declaration type and isIT all go to the loader.
        /// The file path is not stored.
        /// </summary>
        public IncomeCodesViewModel(XmlDataLoader dataLoader, string xmlFilePath, Window window, string stav, bool? RF, bool? NRez, InputClasses.TypeDeclEnum typeDeclEnum, bool isIT)
        {
            _dataLoader = dataLoader;


            Items = new ObservableCollection<IncomeXML>(_dataLoader.LoadIncomesFromXml(xmlFilePath, stav, RF, NRez, typeDeclEnum, isIT));
            OkCommand = ReactiveCommand.Create(SelectItem);
            SortCommand = ReactiveCommand.Create(Sort);
            CancelCommand = ReactiveCommand.Create(CloseDialog);
            _window = window;
            if (SelectedIndex <= 0)
                SelectedIndex = 0;
        }

        /// <summary>
        /// The result is the current SelectedItem, which may be null if nothing is selected.
        /// </summary>
        private void SelectItem()
        {
            _window.Close(SelectedItem);
        }

        /// <summary>
        /// Closes with no result, so a caller awaiting a typed dialog result gets its default
        /// value.
        /// </summary>
        private void CloseDialog()
        {
            _window.Close();
        }

        /// <summary>
        /// The Sort_bt button's Tag holds the current mode. If the button or its Tag is missing,
        /// nothing happens. Any exception is caught and dropped, so the command never reports
        /// failure.
        /// </summary>
        private void Sort()
        {
            try
            {
                var button = _window.FindControl<Button>("Sort_bt");
                if(button is not null) if(button.Tag is not null)
                {
                        skip = true;
                        ObservableCollection<IncomeXML> sortedItems = new ObservableCollection<IncomeXML>();
                        // Tag "2" switches to "1" and orders by BasicPriority. Any other Tag
                        // switches to "2" and orders by AdditionalPriority.
                        if (button.Tag.ToString() == "2")
                        {
                        button.Tag = "1";
                        button.GetControl<TextBlock>("Sort").Text = " Сортировка по умолчанию";
                            // Priorities are strings, so they compare as text. "10" sorts before
                            // "9".
                            foreach (var item in Items.OrderBy(x => x.BasicPriority))
                            {
                                sortedItems.Add(item);
                            }
                        }
                        else
                        {
                        button.Tag = "2";
                        button.GetControl<TextBlock>("Sort").Text = "Популярные коды в начале";
                            foreach (var item in Items.OrderBy(x => x.AdditionalPriority))
                            {
                                sortedItems.Add(item);
                            }
                        }

                        Items.Clear();

                        // For a list longer than 12, the first sorted entry is dropped and an
                        // empty IncomeXML is appended. For example, 13 items remain 13 items, with
                        // a blank one at the end.
                        if(sortedItems.Count > 12)
                        {
                            sortedItems.RemoveAt(0);
                            IncomeXML s = new IncomeXML();
                            sortedItems.Add(s);
                        }
                        
                        foreach (var item in sortedItems)
                        {
                            Items.Add(item);
                        }

                        
                        // Selection setters work again. An index reset by the refill to below 0 is
                        // then set back to 0.
                        skip = false;

                        if (SelectedIndex <= 0)
                            SelectedIndex = 0;
                    }
            }
            catch { }
        }

        /// <summary>
        /// Exact, case-sensitive income code strings checked by CheckCanBeZero.
        /// </summary>
        private static readonly string[] CanBeZeroCodes = new string[]
        {
            "1530", "1531", "1532", "1533", "1537", "1538", "9537", "9538", "1539", "1541", "1535", "1536", "1544", "1545", "1546", "1547", "1548", "1549", "9551", "9552","1551", "1552", "1553", "1554",
            "5002", "5005", "5009", "5011", "5013", "5014", "5017", "5020", "5024", "5026", "5028", "5029", "2540", "3030", "3031", "3032", "3033", "2792", "2793", "2000", "2010", "3100"
        };

        /// <summary>
        /// Returns true only for an exact match with one of the listed codes. Null or an unlisted
        /// code gives false.
        /// </summary>
        public static bool CheckCanBeZero(string incomeCode)
        {
            return CanBeZeroCodes.Contains(incomeCode);
        }
    }
}
