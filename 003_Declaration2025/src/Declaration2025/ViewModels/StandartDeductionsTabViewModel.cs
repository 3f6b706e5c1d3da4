/*
 * Backs the standard-deductions tab. It mirrors the current declaration's StandartDeduct data into
 * bindable properties and writes each edit straight back into a declaration object. Children are
 * held twice: as names in ChildItems for the list, and as ChildInfo objects in _child, which is
 * the declaration's own list. Both must therefore change together at the same index. The deduction
 * type is four radio flags; with Dif chosen, twelve month indexes map 0, 1 and 2 to None, Is104
 * and Is105. LoadToView refills the tab from a declaration, and ValidateAndHandle checks child
 * order numbers during a selection change and can mark that change handled.
 */
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using InputClasses;
using Avalonia.Controls;
using Declaration2025.Views.Dialogs;
using Declaration2025.ViewModels.DialogViewModels;
using Declaration2025.Services;
namespace Declaration2025.ViewModels;
public class StandartDeductionsTabViewModel: ReactiveObject
{
    /// <summary>
    /// Target of most property setters. It is taken from the service in the constructor and
    /// replaced only on the last line of LoadToView.
    /// </summary>
    private DeclarationClass _declaration;
    private readonly MainWindowViewModel _mainWindowViewModel;
    /// <summary>
    /// Owner window for the add and edit child dialogs. Validation dialogs use the window returned
    /// by _windowService instead.
    /// </summary>
    private readonly Window _mainWindow;
    
    private readonly IWindowService _windowService;
    private readonly IService _service;
    
    private bool _enableControls;
    
    /// <summary>
    /// Radio flags for the Deduct218 type. IsVisibleDif is switched on only by IsDif and off by the
    /// other three.
    /// </summary>
    private bool _is104;
    private bool _is105;
    private bool _isNone;
    private bool _isDif;
    private bool _isVisibleDif;
    
    private bool _isGTO;
    /// <summary>
    /// Month combo indexes, where 0 is None, 1 is Is104 and 2 is Is105. Each setter writes the
    /// matching value into the service's current declaration.
    /// </summary>
    private int _Jan;
    private int _Feb;
    private int _Mar;
    private int _Apr;
    private int _May;
    private int _Jun;
    private int _Jul;
    private int _Aug;
    private int _Sep;
    private int _Oct;
    private int _Nov;
    private int _Dec;
    /// <summary>
    /// This is the declaration's ChildInfoList itself, not a copy, so adding, replacing or clearing
    /// here changes the declaration directly. It is kept index-aligned with _childItems.
    /// </summary>
    private List<ChildInfo> _child;
    private ObservableCollection<string> _childItems;
    private string _selectedChildItem;
    private int _selectedChildIndex;
    /// <summary>
    /// Stored as KvGTO. Read as an index into KVComboBoxItems, 0 is the empty entry and 1 to 4 are
    /// the quarter texts.
    /// </summary>
    private int _kVSelected;

    public ObservableCollection<string> KVComboBoxItems { get; set; } = new()
    { "", "в первом квартале",
        "во втором квартале",
        "в третьем квартале",
        "в четвертом квартале"
    };
    
    public StandartDeductionsTabViewModel(IWindowService windowService, IService service,
        MainWindowViewModel mainWindowViewModel, Window window)
    {
        _service = service;
        _mainWindow = window;
        _mainWindowViewModel = mainWindowViewModel;
        _windowService = windowService;
        
        // IsGTO is assigned before KVSelected. With IsGTO false, that setter has already written
        // KvGTO as 0 before the next line reads it.
        _declaration = _service.GetCurrentDeclarationClass();
        IsGTO = _declaration.StandartDeduct.IsGTO;
        KVSelected = _declaration.StandartDeduct.KvGTO;
        // _child aliases the declaration's list, but ChildItems starts empty. Names are filled in
        // only by LoadToView or AddChildItem.
        _child = _declaration.StandartDeduct.ChildInfoList;
        
        _childItems = new ObservableCollection<string>();
        
        AddChildItemCommand = ReactiveCommand.Create(AddChildItem);
        EditChildItemCommand = ReactiveCommand.Create(EditChildItem);
        DeleteChildItemCommand = ReactiveCommand.Create(DeleteChildItem);
    }
    
    public ICommand EditChildItemCommand { get; }
    public ICommand AddChildItemCommand { get; }
    public ICommand DeleteChildItemCommand { get; }
    
    /// <summary>
    /// Removes the selected child from both lists at the same index, then selects the previous
    /// item. For example, removing index 2 of three selects index 1, while removing index 0 leaves
    /// the stored index at 0.
    /// </summary>
    private void DeleteChildItem()
    {
        // The null check skips deletion when nothing is selected, and the Count check keeps
        // RemoveAt and _child[index] in range.
        if (SelectedChildItem != null && SelectedChildIndex < ChildItems.Count)
        {
            int index = SelectedChildIndex;
            ChildItems.RemoveAt(index);
            _child.Remove(_child[index]);

            if (index != 0)
            {
                SelectedChildIndex = index - 1;
            }
        }
    }
    
    /// <summary>
    /// Opens the child dialog on the selected ChildInfo. If it returns a result, both the name and
    /// the object are replaced at the same index; a null result changes nothing.
    /// </summary>
    private async void EditChildItem()
    {
        if (SelectedChildItem != null && _selectedChildIndex < ChildItems.Count)
        {
            AddEditChildInfo addEditChildInfo = new AddEditChildInfo();

            // The index is read before the await, so the replacement goes to the entry the dialog
            // was opened for.
            int index = _selectedChildIndex;
            
            addEditChildInfo.DataContext = new AddEditChildInfoViewModel(addEditChildInfo, _child[SelectedChildIndex]);

            ChildInfo childInfo = await addEditChildInfo.ShowDialog<ChildInfo>(_mainWindow);

            if (childInfo != null && index >= 0)
            {

                ChildItems[index] = childInfo.Name;
                _child[index] = childInfo;
            }
        }
    }
    
    private async void AddChildItem()
    {
        AddEditChildInfo addEditChildInfo = new AddEditChildInfo();
        
        // Suggested name is the fixed prefix plus the next number. For example, with two children
        // listed, it ends in 3.
        string name = "Ребенок" + (_childItems.Count + 1);
        addEditChildInfo.DataContext = new AddEditChildInfoViewModel(addEditChildInfo, name);
        
        ChildInfo childInfo = await addEditChildInfo.ShowDialog<ChildInfo>(_mainWindow);
        
        // A null result from the dialog leaves both lists unchanged.
        if (childInfo != null)
        {
            ChildItems.Add(childInfo.Name);
            _child.Add(childInfo);
            // Selecting the new last index also refreshes SelectedChildItem through the
            // SelectedChildIndex setter.
            SelectedChildIndex = ChildItems.Count - 1;
        }
    }
    
    public string SelectedChildItem
    {
        get { return _selectedChildItem; }
        set { this.RaiseAndSetIfChanged(ref _selectedChildItem, value); }
    }

    public ObservableCollection<string> ChildItems
    {
        get { return _childItems; }
        set { this.RaiseAndSetIfChanged(ref _childItems, value); }
    }
    
    public int SelectedChildIndex
    {
        get { return _selectedChildIndex; }
        set
        {
            // -1, the value list controls use for no selection, is turned into 0, so the stored
            // index never goes negative. SelectedChildItem is refreshed only while ChildItems has
            // items; with an empty list, it keeps its last value.
            int index = (value == -1) ? 0 : value;
            this.RaiseAndSetIfChanged(ref _selectedChildIndex, index);
            if (ChildItems.Count > 0)
            {
                SelectedChildItem = ChildItems[index];
            }
        }
    }
    
    /// <summary>
    /// Clears the tab, sets EnableControls from IsStandartDeducts, then either copies children, GTO
    /// state and deduction type into the view, or empties the declaration's child list when
    /// standard deductions are off.
    /// </summary>
    public void LoadToView(DeclarationClass declaration)
    {
        // _declaration is replaced only at the end. Until then, ClearAll and the setters here
        // write through the object held from the constructor or the previous load.
        ClearAll();

        // When true, this setter turns IsNone on first. The switch below then switches on the
        // stored type.
        EnableControls = declaration.IsStandartDeducts;
        
        if (EnableControls)
        {
            _child = declaration.StandartDeduct.ChildInfoList;
            IsGTO = declaration.StandartDeduct.IsGTO;
            KVSelected = declaration.StandartDeduct.KvGTO;

            // Names are added in list order, so ChildItems stays index-aligned with _child.
            foreach (var child in _child)
            {
                ChildItems.Add(child.Name);
            }
            
            // Each case sets only its own flag to true. The type setters write nothing when given
            // false.
            switch (declaration.StandartDeduct.Deduct218)
            {
                case Deduct218.None:
                    IsNone = true;
                    break;
                case Deduct218.Is104:
                    Is104 = true;
                    break;
                case Deduct218.Is105:
                    Is105 = true;
                    break;
                case Deduct218.Dif:
                    IsDif = true;
                    // For Dif, each month's stored value becomes a combo index: None gives 0,
                    // Is104 gives 1, Is105 gives 2. Any other stored value leaves that month's
                    // index as it was. Each month setter also writes the same value back through
                    // the service.
                    switch (declaration.StandartDeduct.Jan)
                    {
                        case Deduct218.None:
                            Jan = 0;
                            break;
                        case Deduct218.Is104:
                            Jan = 1;
                            break;
                        case Deduct218.Is105:
                            Jan = 2;
                            break;
                        
                    }
                    switch (declaration.StandartDeduct.Feb)
                    {
                        case Deduct218.None:
                            Feb = 0;
                            break;
                        case Deduct218.Is104:
                            Feb = 1;
                            break;
                        case Deduct218.Is105:
                            Feb = 2;
                            break;
                        
                    }
                    switch (declaration.StandartDeduct.Mar)
                    {
                        case Deduct218.None:
                            Mar = 0;
                            break;
                        case Deduct218.Is104:
                            Mar = 1;
                            break;
                        case Deduct218.Is105:
                            Mar = 2;
                            break;
                        
                    }
                    switch (declaration.StandartDeduct.Apr)
                    {
                        case Deduct218.None:
                            Apr = 0;
                            break;
                        case Deduct218.Is104:
                            Apr = 1;
                            break;
                        case Deduct218.Is105:
                            Apr = 2;
                            break;
                        
                    }
                    switch (declaration.StandartDeduct.May)
                    {
                        case Deduct218.None:
                            May = 0;
                            break;
                        case Deduct218.Is104:
                            May = 1;
                            break;
                        case Deduct218.Is105:
                            May = 2;
                            break;
                        
                    }
                    switch (declaration.StandartDeduct.Jun)
                    {
                        case Deduct218.None:
                            Jun = 0;
                            break;
                        case Deduct218.Is104:
                            Jun = 1;
                            break;
                        case Deduct218.Is105:
                            Jun = 2;
                            break;
                        
                    }
                    switch (declaration.StandartDeduct.Jul)
                    {
                        case Deduct218.None:
                            Jul = 0;
                            break;
                        case Deduct218.Is104:
                            Jul = 1;
                            break;
                        case Deduct218.Is105:
                            Jul = 2;
                            break;
                        
                    }
                    switch (declaration.StandartDeduct.Aug)
                    {
                        case Deduct218.None:
                            Aug = 0;
                            break;
                        case Deduct218.Is104:
                            Aug = 1;
                            break;
                        case Deduct218.Is105:
                            Aug = 2;
                            break;
                        
                    }
                    switch (declaration.StandartDeduct.Sep)
                    {
                        case Deduct218.None:
                            Sep = 0;
                            break;
                        case Deduct218.Is104:
                            Sep = 1;
                            break;
                        case Deduct218.Is105:
                            Sep = 2;
                            break;
                        
                    }
                    switch (declaration.StandartDeduct.Oct)
                    {
                        case Deduct218.None:
                            Oct = 0;
                            break;
                        case Deduct218.Is104:
                            Oct = 1;
                            break;
                        case Deduct218.Is105:
                            Oct = 2;
                            break;
                        
                    }
                    switch (declaration.StandartDeduct.Nov)
                    {
                        case Deduct218.None:
                            Nov = 0;
                            break;
                        case Deduct218.Is104:
                            Nov = 1;
                            break;
                        case Deduct218.Is105:
                            Nov = 2;
                            break;
                        
                    }
                    switch (declaration.StandartDeduct.Dec)
                    {
                        case Deduct218.None:
                            Dec = 0;
                            break;
                        case Deduct218.Is104:
                            Dec = 1;
                            break;
                        case Deduct218.Is105:
                            Dec = 2;
                            break;
                        
                    }
                    
                    
                    break;
            }
        }
        else
        {
            // With deductions off, the declaration's child list is cleared in place, so any
            // children it held are dropped on load.
            _child = declaration.StandartDeduct.ChildInfoList;
            _child.Clear();
        }

        _declaration = declaration;
    }

    /// <summary>
    /// Turning off clears the type, GTO state and all children. Turning on resets the type to None,
    /// even if it was already on. The flag is then stored in the declaration's IsStandartDeducts.
    /// </summary>
    public bool EnableControls
    {
        get { return _enableControls; }
        set
        {
            if (!value)
            {
                ClearAll();
            }
            else
            {
                IsNone = true;
            }
            this.RaiseAndSetIfChanged(ref _enableControls, value);
            _declaration.IsStandartDeducts = value;
        }
    }
    
    public int KVSelected
    {
        get { return _kVSelected; }
        set { this.RaiseAndSetIfChanged(ref _kVSelected, value); 
            // The quarter goes straight into KvGTO with no range check.
            _declaration.StandartDeduct.KvGTO = value;}
    }
    public bool IsGTO
    {
        get { return _isGTO; }
        set
        {
            // Turning GTO off sets the quarter to 0 before the flag is stored, so through this
            // setter IsGTO false is always paired with KvGTO 0.
            if (!value)
            {KVSelected = 0;}
            this.RaiseAndSetIfChanged(ref _isGTO, value); _declaration.StandartDeduct.IsGTO = value;}
    }
    
    public int Jan
    {
        get { return _Jan; }
        // Every month setter calls its Select method even when the value is unchanged, so the
        // declaration's month is rewritten on each assignment.
        set { this.RaiseAndSetIfChanged(ref _Jan, value); SelectJan(value); }
    }
    public int Feb
    {
        get { return _Feb; }
        set { this.RaiseAndSetIfChanged(ref _Feb, value);  SelectFeb(value);}
    }
    public int Mar
    {
        get { return _Mar; }
        set { this.RaiseAndSetIfChanged(ref _Mar, value);  SelectMar(value);}
    }
    public int Apr
    {
        get { return _Apr; }
        set { this.RaiseAndSetIfChanged(ref _Apr, value); SelectApr(value); }

    }
    public int May
    {
        get { return _May; }
        set { this.RaiseAndSetIfChanged(ref _May, value);  SelectMay(value);}
    }
    public int Jun
    {
        get { return _Jun; }
        set { this.RaiseAndSetIfChanged(ref _Jun, value);  SelectJun(value);}
    }
    public int Jul
    {
        get { return _Jul; }
        set { this.RaiseAndSetIfChanged(ref _Jul, value);  SelectJul(value);}
    }
    public int Aug
    {
        get { return _Aug; }
        set { this.RaiseAndSetIfChanged(ref _Aug, value);  SelectAug(value);}
    }
    public int Sep
    {
        get { return _Sep; }
        set { this.RaiseAndSetIfChanged(ref _Sep, value);  SelectSep(value);}
    }
    public int Oct
    {
        get { return _Oct; }
        set { this.RaiseAndSetIfChanged(ref _Oct, value);  SelectOct(value);}
    }
    public int Nov
    {
        get { return _Nov; }
        set { this.RaiseAndSetIfChanged(ref _Nov, value); SelectNov(value); }
    }
    public int Dec
    {
        get { return _Dec; }
        set { this.RaiseAndSetIfChanged(ref _Dec, value); SelectDec(value); }
    }
    
    /// <summary>
    /// Writes January's Deduct218 into the service's current declaration, fetched on each call
    /// instead of using _declaration. Indexes other than 0, 1 and 2 write nothing. The eleven
    /// methods below follow the same pattern for their months.
    /// </summary>
    private void SelectJan(int selectedIndex)
    {
        DeclarationClass declaration = _service.GetCurrentDeclarationClass();

        switch (selectedIndex)
        {
            
            case 0:
                declaration.StandartDeduct.Jan = Deduct218.None; break;
            case 1:
                declaration.StandartDeduct.Jan = Deduct218.Is104; break;
            case 2:
                declaration.StandartDeduct.Jan = Deduct218.Is105; break;
        }
    }
    
    /// <summary>
    /// Same mapping as SelectJan, applied to Feb.
    /// </summary>
    private void SelectFeb(int selectedIndex)
    {
        DeclarationClass declaration = _service.GetCurrentDeclarationClass();

        switch (selectedIndex)
        {
            
            case 0:
                declaration.StandartDeduct.Feb = Deduct218.None; break;
            case 1:
                declaration.StandartDeduct.Feb = Deduct218.Is104; break;
            case 2:
                declaration.StandartDeduct.Feb = Deduct218.Is105; break;
        }
    }
    
    private void SelectMar(int selectedIndex)
    {
        DeclarationClass declaration = _service.GetCurrentDeclarationClass();

        switch (selectedIndex)
        {
            
            case 0:
                declaration.StandartDeduct.Mar = Deduct218.None; break;
            case 1:
                declaration.StandartDeduct.Mar = Deduct218.Is104; break;
            case 2:
                declaration.StandartDeduct.Mar = Deduct218.Is105; break;
        }
    }
    
    private void SelectApr(int selectedIndex)
    {
        DeclarationClass declaration = _service.GetCurrentDeclarationClass();

        switch (selectedIndex)
        {
            
            case 0:
                declaration.StandartDeduct.Apr = Deduct218.None; break;
            case 1:
                declaration.StandartDeduct.Apr = Deduct218.Is104; break;
            case 2:
                declaration.StandartDeduct.Apr = Deduct218.Is105; break;
        }
    }
    
    private void SelectMay(int selectedIndex)
    {
        DeclarationClass declaration = _service.GetCurrentDeclarationClass();

        switch (selectedIndex)
        {
            
            case 0:
                declaration.StandartDeduct.May = Deduct218.None; break;
            case 1:
                declaration.StandartDeduct.May = Deduct218.Is104; break;
            case 2:
                declaration.StandartDeduct.May = Deduct218.Is105; break;
        }
    }
    
    /// <summary>
    /// Same mapping as SelectJan, applied to Jun.
    /// </summary>
    private void SelectJun(int selectedIndex)
    {
        DeclarationClass declaration = _service.GetCurrentDeclarationClass();

        switch (selectedIndex)
        {
            
            case 0:
                declaration.StandartDeduct.Jun = Deduct218.None; break;
            case 1:
                declaration.StandartDeduct.Jun = Deduct218.Is104; break;
            case 2:
                declaration.StandartDeduct.Jun = Deduct218.Is105; break;
        }
    }
    
    private void SelectJul(int selectedIndex)
    {
        DeclarationClass declaration = _service.GetCurrentDeclarationClass();

        switch (selectedIndex)
        {
            
            case 0:
                declaration.StandartDeduct.Jul = Deduct218.None; break;
            case 1:
                declaration.StandartDeduct.Jul = Deduct218.Is104; break;
            case 2:
                declaration.StandartDeduct.Jul = Deduct218.Is105; break;
        }
    }
    
    private void SelectAug(int selectedIndex)
    {
        DeclarationClass declaration = _service.GetCurrentDeclarationClass();

        switch (selectedIndex)
        {
            
            case 0:
                declaration.StandartDeduct.Aug = Deduct218.None; break;
            case 1:
                declaration.StandartDeduct.Aug = Deduct218.Is104; break;
            case 2:
                declaration.StandartDeduct.Aug = Deduct218.Is105; break;
        }
    }
    
    private void SelectSep(int selectedIndex)
    {
        DeclarationClass declaration = _service.GetCurrentDeclarationClass();

        switch (selectedIndex)
        {
            
            case 0:
                declaration.StandartDeduct.Sep = Deduct218.None; break;
            case 1:
                declaration.StandartDeduct.Sep = Deduct218.Is104; break;
            case 2:
                declaration.StandartDeduct.Sep = Deduct218.Is105; break;
        }
    }
    
    private void SelectOct(int selectedIndex)
    {
        DeclarationClass declaration = _service.GetCurrentDeclarationClass();

        switch (selectedIndex)
        {
            
            case 0:
                declaration.StandartDeduct.Oct = Deduct218.None; break;
            case 1:
                declaration.StandartDeduct.Oct = Deduct218.Is104; break;
            case 2:
                declaration.StandartDeduct.Oct = Deduct218.Is105; break;
        }
    }
    
    private void SelectNov(int selectedIndex)
    {
        DeclarationClass declaration = _service.GetCurrentDeclarationClass();

        switch (selectedIndex)
        {
            
            case 0:
                declaration.StandartDeduct.Nov = Deduct218.None; break;
            case 1:
                declaration.StandartDeduct.Nov = Deduct218.Is104; break;
            case 2:
                declaration.StandartDeduct.Nov = Deduct218.Is105; break;
        }
    }
    
    /// <summary>
    /// Same mapping as SelectJan, applied to Dec.
    /// </summary>
    private void SelectDec(int selectedIndex)
    {
        DeclarationClass declaration = _service.GetCurrentDeclarationClass();

        switch (selectedIndex)
        {
            
            case 0:
                declaration.StandartDeduct.Dec = Deduct218.None; break;
            case 1:
                declaration.StandartDeduct.Dec = Deduct218.Is104; break;
            case 2:
                declaration.StandartDeduct.Dec = Deduct218.Is105; break;
        }
    }
    
    /// <summary>
    /// Every radio setter writes its Deduct218 value only when the new bool is true, so a setter
    /// called with false, for example when the group unchecks it, leaves the stored type as it is.
    /// </summary>
    public bool IsNone
    {
        get { return _isNone; }
        set { this.RaiseAndSetIfChanged(ref _isNone, value); if (value) { _declaration.StandartDeduct.Deduct218 = Deduct218.None; IsVisibleDif = false; } }
    }

    public bool Is104
    {
        get { return _is104; }
        // Choosing a single type sets IsVisibleDif false.
        set { this.RaiseAndSetIfChanged(ref _is104, value); if (value) { _declaration.StandartDeduct.Deduct218 = Deduct218.Is104; IsVisibleDif = false; } }
    }

    public bool Is105
    {
        get { return _is105; }
        set { this.RaiseAndSetIfChanged(ref _is105, value); if (value) { _declaration.StandartDeduct.Deduct218 = Deduct218.Is105; IsVisibleDif = false; } }
    }

    
    public bool IsDif
    {
        get { return _isDif; }
        // IsDif is the only setter that sets IsVisibleDif true. The month values already stored
        // are kept, not reset.
        set { this.RaiseAndSetIfChanged(ref _isDif, value);  if (value) { _declaration.StandartDeduct.Deduct218 = Deduct218.Dif;  IsVisibleDif = true; } }
    }
    
    public bool IsVisibleDif
    {
        get { return _isVisibleDif; }
        set
        {
            // Driven only by the four type setters.
            this.RaiseAndSetIfChanged(ref _isVisibleDif, value);
        }
    }

    /// <summary>
    /// Counts children in the service's current declaration by ChildNum and returns the first
    /// problem found, checking First before Second. Returns an empty string when counts are fine or
    /// controls are off. For example, children marked First, First, Second yield the message about
    /// several first children.
    /// </summary>
    public string ValidateStandart()
    {
        if (EnableControls)
        {

            int firstChild = 0;
            int secondChild = 0;

            foreach (var child in _service.GetCurrentDeclarationClass().StandartDeduct.ChildInfoList)
            {
                if (child.ChildNum == ChildNum.First)
                {
                    firstChild++;
                }

                if (child.ChildNum == ChildNum.Second)
                {
                    secondChild++;
                }
            }

            if (firstChild > 1)
            {
                return "Несколько детей введены со статусом 'Первый ребенок'";
            }

            if (secondChild > 1)
            {
                return "Несколько детей введены со статусом 'Второй ребенок'";
            }

        }
        return "";
    }
        
    /// <summary>
    /// Meant for a selection change. When validation finds a problem and the dialog is not skipped,
    /// it selects the payout tab and then the standard tab, marks the event handled and returns
    /// true. Otherwise it returns false.
    /// </summary>
    public async Task<bool> ValidateAndHandle(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            if (EnableControls)
            {
                string message = ValidateStandart();
                if (!string.IsNullOrEmpty(message))
                {
                    ValidateDialogWindow dialog = new ValidateDialogWindow { ValidationMessage = message };
                    await dialog.ShowDialog(_windowService.GetMainWindow());

                    // IsSkipped true ends the method with false, so the selection change is left
                    // as it is.
                    if (!dialog.IsSkipped)
                    {
                        TabItem? stdDeductIndex = _windowService.GetMainWindow().GetControl<TabItem>("TabItem_PayOut");
                        TabItem? tabItem = _windowService.GetMainWindow().GetControl<TabItem>("TabItem_Standart");

                        if (stdDeductIndex != null)
                        {
                            stdDeductIndex.IsSelected = true;

                            // The standard tab is selected only when the payout tab was found,
                            // because this check is nested inside that one.
                            if (tabItem != null)
                            {
                                tabItem.IsSelected = true;
                            }
                        }

                        // Marking the routed event handled stops it reaching later handlers that
                        // skip handled events.
                        e.Handled = true;
                        return true;
                    }
                }
            }
        
            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    
    /// <summary>
    /// Writes through _declaration: type set to None, then GTO off, which also zeroes the quarter,
    /// then both child lists emptied together so they stay aligned. Since _child is the
    /// declaration's list, its children are removed as well.
    /// </summary>
    private void ClearAll()
    {
        IsNone = true;
        IsGTO = false;
        ChildItems.Clear();
        _child.Clear();
    }
}
