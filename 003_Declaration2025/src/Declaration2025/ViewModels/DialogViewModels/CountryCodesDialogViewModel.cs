/*
 * Drives a modal picker of country codes. The constructor fills ListCountryCodes from the XML file
 * through XmlDataLoader, and each selection is echoed to TextBlockText. OK closes the window
 * returning SelectedItem, while Cancel closes it without a result.
 */
using Avalonia.Controls;
using InputClasses;
using ReactiveUI;
using System.Collections.Generic;
using System.Windows.Input;

namespace Declaration2025.ViewModels.DialogViewModels;
public class CountryCodesDialogViewModel : ReactiveObject
{
    #region fields
    private readonly Avalonia.Controls.Window _window;
    private readonly XmlDataLoader _xmlDataLoader;
    private List<string> _listCountryCodes;
    private string _textBlockText;
    private string _selectedItem;

    public string SelectedItem
    {
        get => _selectedItem;

        set
        {
            this.RaiseAndSetIfChanged(ref _selectedItem, value);
            // Mirrors the new selection into TextBlockText, which raises its own change
            // notification for the bound text.
            TextBlockText = SelectedItem;
        }
    }

    public List<string> ListCountryCodes
    {
        get => _listCountryCodes;
        set => this.RaiseAndSetIfChanged(ref _listCountryCodes, value);
    }

    public string TextBlockText
    {
        get => _textBlockText;
        set => this.RaiseAndSetIfChanged(ref _textBlockText, value);
    }
    #endregion
    #region buttons
    public ICommand OkCommand { get; }
    public ICommand CancelCommand { get; }
    #endregion
    public CountryCodesDialogViewModel(XmlDataLoader xmlDataLoader, string filePath, Avalonia.Controls.Window window)
    {
        _xmlDataLoader = xmlDataLoader;
        // The list is loaded once, here, and is not refreshed while the dialog is open.
        ListCountryCodes = _xmlDataLoader.LoadCountryCodesFromXML(filePath);

        OkCommand = ReactiveCommand.Create(SelectItem);
        CancelCommand = ReactiveCommand.Create(CloseDialog);
        _window = window;
    }
    private void SelectItem()
    {
        // SelectedItem is null if OK is pressed before anything is chosen, so the caller receives
        // null in that case.
        _window.Close(SelectedItem);
    }
    private void CloseDialog()
    {
        _window.Close(); // Закрываем диалоговое окно без сохранения
    }
}
