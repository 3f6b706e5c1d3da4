/*
 * Backs a dialog for picking one deduction from a list loaded from an XML file. Whenever the view
 * sets SelectedItem, its Name is copied into SelectedText. OK closes the window and returns the
 * chosen DeductionXML object itself, and Cancel closes it with no result.
 */
using Avalonia.Controls;
using Declaration2025.ViewModels.DialogViewModels;
using ReactiveUI;
using System.Collections.Generic;
using System.Reactive;
using System.Windows.Input;
using Declaration2025.input_classes;

namespace Declaration2025.ViewModels.DialogViewModels;

/// <summary>
/// Класс ViewModel для диалогового окна, работающего со вычетами.
/// </summary>
public class DeductionViewModel : ReactiveObject
{
    private readonly Window _window;
    private readonly XmlDataLoader _xmlDeductionLoader;
    private List<DeductionXML>? _deductions;
    private string? _selectedText;
    private DeductionXML _selectedItem;
    
    public DeductionXML SelectedItem
    {
        get => _selectedItem;
        set
        {
            this.RaiseAndSetIfChanged(ref _selectedItem, value);
            // A null selection clears SelectedText to null instead of failing.
            SelectedText = value?.Name;
        }
    }

    public string? SelectedText
    {
        get => _selectedText;
        set => this.RaiseAndSetIfChanged(ref _selectedText, value);
    }

    public List<DeductionXML> Deductions
    {
        get => _deductions;
        set => this.RaiseAndSetIfChanged(ref _deductions, value);
    }

    public ICommand OkCommand { get; }
    public ICommand CancelCommand { get; }
    
    public DeductionViewModel(XmlDataLoader xmlDeductionLoader, string filePath, Window window)
    {
        _xmlDeductionLoader = xmlDeductionLoader;
        Deductions = _xmlDeductionLoader.LoadDeductionsFromXml(filePath);
        OkCommand = ReactiveCommand.Create(SelectItem);
        CancelCommand = ReactiveCommand.Create(CloseDialog);
        _window = window;
    }

    /// <summary>
    /// Returns the whole object, not only its name, and returns null if nothing was selected.
    /// </summary>
    private void SelectItem() => _window.Close(SelectedItem);
    private void CloseDialog() => _window.Close();
}
