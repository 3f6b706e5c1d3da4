/*
 * Backs a dialog that offers inspection numbers loaded from an XML file and returns the chosen
 * one. Selecting an item copies it into TextBlockText for display. OK closes the window with
 * SelectedItem as the result, and Cancel closes it with none.
 */
using Avalonia.Controls;
using Declaration2025.input_classes;
using Declaration2025.Views;
using ReactiveUI;
using System.Collections.Generic;
using System.Windows.Input;

namespace Declaration2025.ViewModels.DialogViewModels
{
    public class InspectionDialogViewModel : ReactiveUI.ReactiveObject
    {

        private readonly Window _window;
        private readonly XmlDataLoader _xmlDataLoader;

        private List<string> _inspectionList;
        private int _selectedIndex;
        private string _textBlockText;
        private string _selectedItem;
        /// <summary>
        /// Each change also mirrors the selected string into TextBlockText.
        /// </summary>
        public string SelectedItem
        {
            get => _selectedItem;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedItem, value);
                TextBlockText = SelectedItem;
            }
        }

        public List<string> InspectionList
        {
            get => _inspectionList;
            set
            {
                this.RaiseAndSetIfChanged(ref _inspectionList, value);
            }
        }

        public string TextBlockText
        {
            get => _textBlockText;
            set
            {
                this.RaiseAndSetIfChanged(ref _textBlockText, value);
            }
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedIndex, value);
            }
        }

      
        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }
        
        /// <summary>
        /// The list is loaded once here and is not refreshed. The commands use _window only when
        /// invoked, so assigning it after creating them is enough.
        /// </summary>
        public InspectionDialogViewModel(XmlDataLoader xmlDataLoader, string filePath, Window window)
        {
            _xmlDataLoader = xmlDataLoader;
            InspectionList = _xmlDataLoader.LoadInspectionNumbersFromXML(filePath);
            OkCommand = ReactiveCommand.Create(SelectItem);
            CancelCommand = ReactiveCommand.Create(CloseDialog);
            _window = window; 
            if (SelectedIndex <= 0)
                SelectedIndex = 0;
        }

        private void SelectItem()
        {
            // SelectedItem is null until the user picks something.
            _window.Close(SelectedItem);
        }

        private void CloseDialog()
        {
            _window.Close();
        }
    }
}
