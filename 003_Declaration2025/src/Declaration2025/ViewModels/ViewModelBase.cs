/*
 * Implements INotifyPropertyChanged. Set assigns a field and raises PropertyChanged with the given
 * name only when the value differs by the default equality comparer, and returns whether it
 * changed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Declaration2025.ViewModels;

public class ViewModelBase : INotifyPropertyChanged
{    
    public event PropertyChangedEventHandler? PropertyChanged;

    protected bool Set<T>(ref T field, T value, string propName)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
            return false;
        field = value;
        OnPropertyChanged(propName);
        return true;
    }
    
    private void OnPropertyChanged(string propName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
    }
}
