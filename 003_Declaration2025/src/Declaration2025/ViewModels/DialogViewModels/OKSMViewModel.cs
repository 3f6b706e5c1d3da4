/*
 * Backs a dialog listing entries loaded from an XML file by LoadOKSMFromXml and returns the chosen
 * string. The No999 argument is passed to the loader unchanged and governs how that loader treats
 * the 999 entry. The selection is mirrored into TextBlockText. OK closes the window with the
 * selection, and Cancel closes it without one.
 */
using Avalonia.Controls;
using Declaration2025.input_classes;
using Declaration2025.Views;
using ReactiveUI;
using System.Collections.Generic;
using System.Windows.Input;

namespace Declaration2025.ViewModels.DialogViewModels
{
    public class OKSMViewModel : ReactiveUI.ReactiveObject
    {
        private readonly Window _window;
        private readonly XmlDataLoader _xmlDataLoader;

        private List<string> _listOKSM;

        private string _selectedItem;
        private int _selectedIndex;
        private string _textBlockText;
        /// <summary>
        /// Every change also copies the value into TextBlockText, including null.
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

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedIndex, value);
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

        public List<string> ListOKSM
        {
            get => _listOKSM;
            set
            {
                this.RaiseAndSetIfChanged(ref _listOKSM, value);
            }
        }


        
        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand KeyDownCommand { get; }

        /// <summary>
        /// Loads the list once at construction. The window passed in is the one both commands
        /// close.
        /// </summary>
        public OKSMViewModel(XmlDataLoader xmlDataLoader, string filePath, Window window, XmlDataLoader.WhatDoWith999Type No999)
        {
            _xmlDataLoader = xmlDataLoader;
            ListOKSM = _xmlDataLoader.LoadOKSMFromXml(filePath, No999);
            OkCommand = ReactiveCommand.Create(SelectItem);
            CancelCommand = ReactiveCommand.Create(CloseDialog);
            _window = window;
            if (SelectedIndex <= 0)
                SelectedIndex = 0;
        }

        private void SelectItem()
        {
            // Gives the caller the selected string, or null if none was chosen.
            _window.Close(SelectedItem);
        }

        private void CloseDialog()
        {
            _window.Close();
        }
    }
}
