/*
 * Backs an Avalonia dialog that creates or edits one InputClasses.ChildInfo. Four radio groups
 * (child number, child type, period, parent type) each write an enum field when one of their
 * buttons is checked. Three sets of twelve month flags belong to the ChildType.Dif,
 * ChildPeriod.Dif0 and ParentType.Dif2 choices, and visibility flags show or hide each set. One
 * constructor starts from default choices and the other loads an existing item through the same
 * setters. OkCommand builds a new ChildInfo from the backing fields and returns it as the window's
 * dialog result. CancelCommand closes the window with no result.
 */
using System.Windows.Input;
using Avalonia.Controls;
using ReactiveUI;

namespace Declaration2025.ViewModels.DialogViewModels;

public class AddEditChildInfoViewModel:ReactiveObject
{
    /// <summary>
    /// The dialog window that both commands close; AddItem passes its result through it.
    /// </summary>
    private readonly Window _window;
    private string _name;
    /// <summary>
    /// The four enum fields hold the current choice of each radio group. They are written only by
    /// the Is* radio setters, or left at their default value, and AddItem reads them directly.
    /// </summary>
    private InputClasses.ChildType _ct;
    private InputClasses.ChildPeriod _cp;
    private InputClasses.ParentType _pt;
    private InputClasses.ChildNum _childNum;
    private bool _isFirst;
    private bool _isSecond;
    private bool _isOpekVisible;
    private bool _isYear;
    private bool _isThird;
    private bool _isInvalid;
    private bool _isDif;
    private bool _isVisibleDif;
    private bool _isNone;
    private bool _isSimple;
    private bool _isAlone;
    private bool _isDif2;
    private bool _isDif0;
    private bool _isOpek;
    private bool _isVisibleDif2;
    private bool _isVisibleDif0;
    /// <summary>
    /// Month flags with suffix 0 go with ChildPeriod.Dif0. The edit constructor loads them only in
    /// that case.
    /// </summary>
    private bool _isJan0;
    private bool _isFeb0;
    private bool _isMar0;
    private bool _isApr0;
    private bool _isMay0;
    private bool _isJun0;
    private bool _isJul0;
    private bool _isAug0;
    private bool _isSep0;
    private bool _isOct0;
    private bool _isNov0;
    private bool _isDec0;
    
    /// <summary>
    /// Month flags without a suffix go with ChildType.Dif and are loaded only when the edited item
    /// has that type.
    /// </summary>
    private bool _isJan;
    private bool _isFeb;
    private bool _isMar;
    private bool _isApr;
    private bool _isMay;
    private bool _isJun;
    private bool _isJul;
    private bool _isAug;
    private bool _isSep;
    private bool _isOct;
    private bool _isNov;
    private bool _isDec;
    
    /// <summary>
    /// Month flags with suffix 2 go with ParentType.Dif2 and are loaded only when the edited item
    /// has that parent type.
    /// </summary>
    private bool _isJan2;
    private bool _isFeb2;
    private bool _isMar2;
    private bool _isApr2;
    private bool _isMay2;
    private bool _isJun2;
    private bool _isJul2;
    private bool _isAug2;
    private bool _isSep2;
    private bool _isOct2;
    private bool _isNov2;
    private bool _isDec2;
    /// <summary>
    /// Both commands are created in each constructor, so they are never null once the view model
    /// exists.
    /// </summary>
    public ICommand OkCommand { get; }
    public ICommand CancelCommand { get; }

    /// <summary>
    /// New-item constructor. It sets the defaults through the property setters rather than the
    /// fields, so the enums and visibility flags are derived as well. For example, IsNone = true
    /// stores ChildType.None, clears IsOpek and hides both the Opek option and the month panel, and
    /// IsYear = true hides the period month panel.
    /// </summary>
    public AddEditChildInfoViewModel(Window window, string N)
    {
        _window = window;
        IsFirst = true;
        IsYear = true;
        IsNone = true;
        IsSimple = true;
        Name = N;
        OkCommand = ReactiveCommand.Create(AddItem);
        CancelCommand = ReactiveCommand.Create(Close);
    }
    
    /// <summary>
    /// Edit constructor. Each switch checks exactly one option per group through its setter, so the
    /// enum fields and visibility flags come out the same way a user click would leave them.
    /// </summary>
    public AddEditChildInfoViewModel(Window window, InputClasses.ChildInfo item)
    {
        _window = window;
        // The field is written directly here. Nothing can be bound to the object yet, so no change
        // notification is needed.
        _name = item.Name;
        switch (item.ChildNum)
        {
            case InputClasses.ChildNum.First:
                IsFirst = true;
                break;
            case InputClasses.ChildNum.Second:
                IsSecond = true;
                break;
            case InputClasses.ChildNum.Third:
                IsThird = true;
                break;
            // Any ChildNum value other than the three listed is shown and later saved as First.
            default:
                IsFirst = true;
                break;
        }

        switch (item.ChildPeriod)
        {
            case InputClasses.ChildPeriod.Year:
                IsYear = true;
                break;
            // The period month flags are copied only in this case. For a Year item they stay
            // false, so AddItem writes them back as false.
            case InputClasses.ChildPeriod.Dif0:
                IsDif0 = true;
                IsVisibleDif0 = true;
                _isApr0 = item.IsApr0;
                _isMay0 =item.IsMay0;
                _isAug0 =item.IsAug0;
                _isSep0 = item.IsSep0;
                _isOct0 = item.IsOct0;
                _isDec0 = item.IsDec0;
                _isFeb0 = item.IsFeb0;
                _isJan0 = item.IsJan0;
                _isJul0 =item.IsJul0;
                _isJun0 = item.IsJun0;
                _isMar0 = item.IsMar0;
                _isNov0 = item.IsNov0;
                break;
            default:
                IsYear = true;
                break;
        }

        // IsInvalid and IsDif make the Opek option visible, while IsNone hides it. Only Dif also
        // copies the item's month flags and shows their panel.
        switch (item.ChildType)
        {
            case InputClasses.ChildType.Invalid:
                IsInvalid = true;
                break;
            case InputClasses.ChildType.None:
                IsNone = true;
                break;
            case InputClasses.ChildType.Dif:
                IsDif = true;
                IsVisibleDif = true;
                _isApr = item.IsApr;
                _isMay =item.IsMay;
                _isAug =item.IsAug;
                _isSep = item.IsSep;
                _isOct = item.IsOct;
                _isDec = item.IsDec;
                _isFeb = item.IsFeb;
                _isJan = item.IsJan;
                _isJul =item.IsJul;
                _isJun = item.IsJun;
                _isMar = item.IsMar;
                _isNov = item.IsNov;
                break;
            default:
                IsNone = true;
                break;
        }

        // The Dif2 case is the only one that copies the parent month flags and shows their panel.
        // Simple and Alone keep that panel hidden.
        switch (item.ParentType)
        {
            case InputClasses.ParentType.Simple:
                IsSimple = true;
                break;
            case InputClasses.ParentType.Alone:
                IsAlone = true;
                break;
            case InputClasses.ParentType.Dif2:
                IsDif2 = true;
                IsVisibleDif2 = true;
                _isApr2 = item.IsApr2;
                _isMay2 =item.IsMay2;
                _isAug2 =item.IsAug2;
                _isSep2 = item.IsSep2;
                _isOct2 = item.IsOct2;
                _isDec2 = item.IsDec2;
                _isFeb2 = item.IsFeb2;
                _isJan2 = item.IsJan2;
                _isJul2 =item.IsJul2;
                _isJun2 = item.IsJun2;
                _isMar2 = item.IsMar2;
                _isNov2 = item.IsNov2;
                break;
            default:
                IsSimple = true;
                break;
        }
        OkCommand = ReactiveCommand.Create(AddItem);
        CancelCommand = ReactiveCommand.Create(Close);
    }
    
    /// <summary>
    /// The edited name, returned as ChildInfo.Name by AddItem.
    /// </summary>
    public string Name
    {
        get => _name;
        set => this.RaiseAndSetIfChanged(ref _name, value);
    }

    /// <summary>
    /// Each radio setter writes its enum only when the value is true. The stored choice is
    /// therefore the checked option, whatever order the group unchecks and checks its buttons in.
    /// </summary>
    public bool IsFirst
    {
        get => _isFirst;
        set
        {
            this.RaiseAndSetIfChanged(ref _isFirst, value);
            if (value) _childNum = InputClasses.ChildNum.First;
        }
    } 
    public bool IsSecond
    {
        get => _isSecond;
        set
        {
            this.RaiseAndSetIfChanged(ref _isSecond, value);
            if (value) _childNum = InputClasses.ChildNum.Second;
        }
    } 
    public bool IsThird
    {
        get => _isThird;
        set
        {
            this.RaiseAndSetIfChanged(ref _isThird, value);
            if (value) _childNum = InputClasses.ChildNum.Third;
        }
    } 
    
    /// <summary>
    /// Plain bindable flags: setting one derives nothing else. AddItem reads their backing fields.
    /// </summary>
    public bool IsJan0
    {
        get => _isJan0;
        set => this.RaiseAndSetIfChanged(ref _isJan0, value);
    } 
    
    public bool IsFeb0
    {
        get => _isFeb0;
        set => this.RaiseAndSetIfChanged(ref _isFeb0, value);
    } 
    
    public bool IsMar0
    {
        get => _isMar0;
        set => this.RaiseAndSetIfChanged(ref _isMar0, value);
    } 
    
    public bool IsApr0
    {
        get => _isApr0;
        set => this.RaiseAndSetIfChanged(ref _isApr0, value);
    }  
    
    public bool IsMay0
    {
        get => _isMay0;
        set => this.RaiseAndSetIfChanged(ref _isMay0, value);
    }  
    
    public bool IsJun0
    {
        get => _isJun0;
        set => this.RaiseAndSetIfChanged(ref _isJun0, value);
    }  
    
    public bool IsJul0
    {
        get => _isJul0;
        set => this.RaiseAndSetIfChanged(ref _isJul0, value);
    }  
    
    public bool IsAug0
    {
        get => _isAug0;
        set => this.RaiseAndSetIfChanged(ref _isAug0, value);
    } 
    
    public bool IsSep0
    {
        get => _isSep0;
        set => this.RaiseAndSetIfChanged(ref _isSep0, value);
    } 
    
    public bool IsOct0
    {
        get => _isOct0;
        set => this.RaiseAndSetIfChanged(ref _isOct0, value);
    } 
    
    public bool IsNov0
    {
        get => _isNov0;
        set => this.RaiseAndSetIfChanged(ref _isNov0, value);
    } 
    
    public bool IsDec0
    {
        get => _isDec0;
        set => this.RaiseAndSetIfChanged(ref _isDec0, value);
    } 
    
    /// <summary>
    /// Same pattern as the period flags, for the ParentType.Dif2 month set.
    /// </summary>
    public bool IsJan2
    {
        get => _isJan2;
        set => this.RaiseAndSetIfChanged(ref _isJan2, value);
    } 
    
    public bool IsFeb2
    {
        get => _isFeb2;
        set => this.RaiseAndSetIfChanged(ref _isFeb2, value);
    } 
    
    public bool IsMar2
    {
        get => _isMar2;
        set => this.RaiseAndSetIfChanged(ref _isMar2, value);
    } 
    
    public bool IsApr2
    {
        get => _isApr2;
        set => this.RaiseAndSetIfChanged(ref _isApr2, value);
    }  
    
    public bool IsMay2
    {
        get => _isMay2;
        set => this.RaiseAndSetIfChanged(ref _isMay2, value);
    }  
    
    public bool IsJun2
    {
        get => _isJun2;
        set => this.RaiseAndSetIfChanged(ref _isJun2, value);
    }  
    
    public bool IsJul2
    {
        get => _isJul2;
        set => this.RaiseAndSetIfChanged(ref _isJul2, value);
    }  
    
    public bool IsAug2
    {
        get => _isAug2;
        set => this.RaiseAndSetIfChanged(ref _isAug2, value);
    } 
    
    public bool IsSep2
    {
        get => _isSep2;
        set => this.RaiseAndSetIfChanged(ref _isSep2, value);
    } 
    
    public bool IsOct2
    {
        get => _isOct2;
        set => this.RaiseAndSetIfChanged(ref _isOct2, value);
    } 
    
    public bool IsNov2
    {
        get => _isNov2;
        set => this.RaiseAndSetIfChanged(ref _isNov2, value);
    } 
    
    public bool IsDec2
    {
        get => _isDec2;
        set => this.RaiseAndSetIfChanged(ref _isDec2, value);
    } 
    
    /// <summary>
    /// Same pattern, for the ChildType.Dif month set.
    /// </summary>
    public bool IsJan
    {
        get => _isJan;
        set => this.RaiseAndSetIfChanged(ref _isJan, value);
    } 
    
    public bool IsFeb
    {
        get => _isFeb;
        set => this.RaiseAndSetIfChanged(ref _isFeb, value);
    } 
    
    public bool IsMar
    {
        get => _isMar;
        set => this.RaiseAndSetIfChanged(ref _isMar, value);
    } 
    
    public bool IsApr
    {
        get => _isApr;
        set => this.RaiseAndSetIfChanged(ref _isApr, value);
    }  
    
    public bool IsMay
    {
        get => _isMay;
        set => this.RaiseAndSetIfChanged(ref _isMay, value);
    }  
    
    public bool IsJun
    {
        get => _isJun;
        set => this.RaiseAndSetIfChanged(ref _isJun, value);
    }  
    
    public bool IsJul
    {
        get => _isJul;
        set => this.RaiseAndSetIfChanged(ref _isJul, value);
    }  
    
    public bool IsAug
    {
        get => _isAug;
        set => this.RaiseAndSetIfChanged(ref _isAug, value);
    } 
    
    public bool IsSep
    {
        get => _isSep;
        set => this.RaiseAndSetIfChanged(ref _isSep, value);
    } 
    
    public bool IsOct
    {
        get => _isOct;
        set => this.RaiseAndSetIfChanged(ref _isOct, value);
    } 
     
    public bool IsNov
    {
        get => _isNov;
        set => this.RaiseAndSetIfChanged(ref _isNov, value);
    } 
    
    public bool IsDec
    {
        get => _isDec;
        set => this.RaiseAndSetIfChanged(ref _isDec, value);
    } 
    
    /// <summary>
    /// IsOpek is cleared on every set, checked or unchecked. The two visibility flags are also
    /// written on both check and uncheck, unlike the enum. When the user moves from None to Dif,
    /// unchecking None sets both to true and checking Dif sets them true again. For the visibility
    /// flags, the last setter to run decides the result.
    /// </summary>
    public bool IsNone
    {
        get => _isNone;
        set
        {
            this.RaiseAndSetIfChanged(ref _isNone, value);
            if (value) _ct = InputClasses.ChildType.None;
            IsOpek=false;
            IsOpekVisible = !value;
            IsVisibleDif = !value;
        }
    }  
    /// <summary>
    /// Invalid shows the Opek option but hides the month panel. The month panel belongs to Dif
    /// only.
    /// </summary>
    public bool IsInvalid
    {
        get => _isInvalid;
        set
        {
            this.RaiseAndSetIfChanged(ref _isInvalid, value);
            if (value) _ct = InputClasses.ChildType.Invalid;
            IsOpekVisible = value;
            IsVisibleDif = !value;
        }
    } 
    
    /// <summary>
    /// Dif shows both the Opek option and its month panel. Unchecking it hides both.
    /// </summary>
    public bool IsDif
    {
        get => _isDif;
        set
        {
            this.RaiseAndSetIfChanged(ref _isDif, value);
                if (value) _ct = InputClasses.ChildType.Dif;

                IsOpekVisible = value;
                IsVisibleDif = value;
        }
    } 
    
    /// <summary>
    /// Bound to the ChildType month panel. It is only changed by the three child-type setters.
    /// </summary>
    public bool IsVisibleDif
    {
        get => _isVisibleDif;
        set => this.RaiseAndSetIfChanged(ref _isVisibleDif, value);
    } 
    
    /// <summary>
    /// Checking Year hides the period month panel. Unchecking it shows the panel, which IsDif0 then
    /// confirms.
    /// </summary>
    public bool IsYear
    {
        get => _isYear;
        set
        {
            this.RaiseAndSetIfChanged(ref _isYear, value);
                if (value) _cp = InputClasses.ChildPeriod.Year;
                IsVisibleDif0 = !value;
        }
    } 
    
    /// <summary>
    /// The period month panel follows this button directly: it is visible exactly when Dif0 was the
    /// last of the two period setters to run.
    /// </summary>
    public bool IsDif0
    {
        get => _isDif0;
        set
        {
            this.RaiseAndSetIfChanged(ref _isDif0, value);
            if (value) _cp = InputClasses.ChildPeriod.Dif0;

            IsVisibleDif0 = value;
        }
    }
    
    public bool IsVisibleDif0
    {
        get => _isVisibleDif0;
        set => this.RaiseAndSetIfChanged(ref _isVisibleDif0, value);
    }

    /// <summary>
    /// Simple and Alone both hide the parent month panel when checked and show it when unchecked.
    /// </summary>
    public bool IsSimple
    {
        get => _isSimple;
        set
        {
            this.RaiseAndSetIfChanged(ref _isSimple, value);
                if (value) _pt = InputClasses.ParentType.Simple;
                IsVisibleDif2 = !value;
        }
    } 
    
    public bool IsAlone
    {
        get => _isAlone;
        set
        {
            this.RaiseAndSetIfChanged(ref _isAlone, value);
                if (value) _pt = InputClasses.ParentType.Alone;
                IsVisibleDif2 = !value;
        }
    } 
    
    /// <summary>
    /// Checking Dif2 shows the parent month panel, and unchecking it hides the panel again.
    /// </summary>
    public bool IsDif2
    {
        get => _isDif2;
        set
        {
            this.RaiseAndSetIfChanged(ref _isDif2, value);
            if (value) _pt = InputClasses.ParentType.Dif2;

            IsVisibleDif2 = value;
        }
    } 
    
    public bool IsVisibleDif2
    {
        get => _isVisibleDif2;
        set => this.RaiseAndSetIfChanged(ref _isVisibleDif2, value);
    } 
    
    /// <summary>
    /// Only IsNone writes this flag in code, always to false. Otherwise it changes only through its
    /// binding.
    /// </summary>
    public bool IsOpek 
    {
        get => _isOpek;
        set => this.RaiseAndSetIfChanged(ref _isOpek, value);
    } 
    /// <summary>
    /// Written by the IsNone, IsInvalid and IsDif setters to show or hide the Opek option.
    /// </summary>
    public bool IsOpekVisible 
    {
        get => _isOpekVisible;
        set => this.RaiseAndSetIfChanged(ref _isOpekVisible, value);
    } 
    /// <summary>
    /// Builds the result from the backing fields, not the public properties. All 36 month flags are
    /// copied whatever options are chosen. For example, if the user picks Dif0, ticks March, then
    /// switches to Year, IsMar0 = true is still saved alongside ChildPeriod.Year.
    /// </summary>
    private void AddItem()
    {
        InputClasses.ChildInfo res = new()
        {
        Name = Name, 
        ChildNum = _childNum, 
        ChildType = _ct,
        ParentType = _pt, 
        ChildPeriod = _cp,
        IsApr0 = _isApr0,
        IsAug0 = _isAug0,
        IsDec0 = _isDec0,
        IsFeb0 = _isFeb0,
        IsJan0 = _isJan0,
        IsJul0 = _isJul0,
        IsJun0 = _isJun0,
        IsMar0 = _isMar0,
        IsMay0 = _isMay0,
        IsNov0 = _isNov0,
        IsOct0 = _isOct0,
        IsSep0 = _isSep0,
        IsApr = _isApr,
        IsAug = _isAug,
        IsDec = _isDec,
        IsFeb = _isFeb,
        IsJan = _isJan,
        IsJul = _isJul,
        IsJun = _isJun,
        IsMar = _isMar,
        IsMay = _isMay,
        IsNov = _isNov,
        IsOct = _isOct,
        IsSep = _isSep,
        IsApr2 = _isApr2,
        IsAug2 = _isAug2,
        IsDec2 = _isDec2,
        IsFeb2 = _isFeb2,
        IsJan2 = _isJan2,
        IsJul2 = _isJul2,
        IsJun2 = _isJun2,
        IsMar2 = _isMar2,
        IsMay2 = _isMay2,
        IsNov2 = _isNov2,
        IsOct2 = _isOct2,
        IsSep2 = _isSep2
        };
        // Closing with res hands the new ChildInfo to the code awaiting ShowDialog. The caller
        // stores this new object; the edited item is not modified here.
        _window.Close(res);
    }

    /// <summary>
    /// Closes without a dialog result, so the awaiting caller receives the default value instead of
    /// a ChildInfo.
    /// </summary>
    private void Close()
    {
        _window.Close();
    }
    
}
