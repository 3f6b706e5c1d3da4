/*
 * Backs a dialog for choosing an entry from the DUL reference list loaded from an XML file. Each
 * loaded entry is split at its first "$": the part before it fills the visible list, while the
 * whole entry stays in ListDULFull. When the view sets SelectedItem, the matching full entry is
 * looked up and kept in ReturnedItem. OK closes the window with that full entry as the dialog
 * result, and Cancel closes it with no result.
 */
using System.Collections.Generic;
using Avalonia.Controls;
using ReactiveUI;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Windows.Input;
using Declaration2025.input_classes;

namespace Declaration2025.ViewModels.DialogViewModels;

/// <summary>
/// Класс ViewModel для диалогового окна, работающего со справочником Дул.
/// </summary>
public class DULViewModel : ReactiveObject
{
    /// <summary>
    /// While true, the SelectedItem and SelectedIndex setters ignore every assignment.
    /// </summary>
    private bool skip;
    private readonly Window _window;
    private readonly XmlDataLoader _xmlDataLoader;
    private ObservableCollection<string>? _listDUL;
    private List<string>? _listDULFull;
    private string? _selectedItem;
    private string _returnedItem;
    private int _selectedIndex;

    public string? SelectedItem
    {
        get => _selectedItem;
        set
        {
            if (!skip)
            {
                this.RaiseAndSetIfChanged(ref _selectedItem, value);

                // Maps the shown prefix back to the first full entry that starts with it, so list
                // order decides ties: with "12$a" before "1$b", selecting "1" returns "12$a"; null
                // or no match gives "".
                ReturnedItem = _selectedItem == null ? "" : ListDULFull.FirstOrDefault(x => x.StartsWith(_selectedItem)) ?? "";
            }
        }
    }

    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            if (!skip)
                this.RaiseAndSetIfChanged(ref _selectedIndex, value);
        }
    }

    public string ReturnedItem
    {
        get => _returnedItem;
        // Raises no change notification, so the view is not told when this value changes.
        set => _returnedItem = value;
    }

    public ObservableCollection<string> ListDUL
    {
        get => _listDUL;
        set => this.RaiseAndSetIfChanged(ref _listDUL, value);
    }
    
    public List<string> ListDULFull
    {
        get => _listDULFull;
        set => this.RaiseAndSetIfChanged(ref _listDULFull, value);
    }
    
    public ICommand OkCommand { get; }
    public ICommand CancelCommand { get; }
    
    public DULViewModel(XmlDataLoader xmlDataLoader, string filePath, Window window)
    {
        _xmlDataLoader = xmlDataLoader;
        ListDULFull = _xmlDataLoader.LoadDULFromXML(filePath);
        ListDUL = new();

        foreach (var l in ListDULFull)
        {
            // The display text is the entry up to its first "$"; an entry with no "$" makes
            // Substring throw, which stops the dialog from being built.
            ListDUL.Add(l.Substring(0, l.IndexOf("$")));    
        }
        
        OkCommand = ReactiveCommand.Create(SelectItem);
        CancelCommand = ReactiveCommand.Create(CloseDialog);
        _window = window;

        // The field already starts at 0, so this assignment leaves it unchanged and raises no
        // notification.
        if (SelectedIndex <= 0)
        {
            SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Passes the full entry, or "" when nothing matched, to whoever awaits the dialog.
    /// </summary>
    private void SelectItem() => _window.Close(ReturnedItem);
    private void CloseDialog() => _window.Close();
}
