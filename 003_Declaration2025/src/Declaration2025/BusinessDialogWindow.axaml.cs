/*
 * Lets the user pick an activity type from a fixed combo list and returns it with a display label.
 * List position and enum value differ by one: the constructor selects value minus one, and the
 * selection handler stores position plus one. OK closes the window with a tuple of that stored
 * value and the label.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using InputClasses;
using System.Collections.ObjectModel;
using System.Linq;

namespace Declaration2025;

public partial class BusinessDialogWindow : Window
{
    public ActivityTypeEnum SelectedEnum { get; set; }
    public BusinessDialogWindow()
    {
        InitializeComponent();

        DataContext = this;
        EnumComboBox.ItemsSource = new ObservableCollection<string>(["Предпринимательская", "Нотариальная", "Адвокатская", "Арбитражного управляющего", "Главы КФХ", "Оценщика", "Патентного поверенного", "Медиатора", "Иная деятельность", "Майнинг", "Торговля цифровой валютой", "Предпринимательская при отказе от дробления"]);
    }

    public BusinessDialogWindow(ActivityTypeEnum activityType)
    {
        InitializeComponent();

        DataContext = this;
        EnumComboBox.ItemsSource = new ObservableCollection<string>(["Предпринимательская", "Нотариальная", "Адвокатская", "Арбитражного управляющего", "Главы КФХ", "Оценщика", "Патентного поверенного", "Медиатора", "Иная деятельность", "Майнинг", "Торговля цифровой валютой", "Предпринимательская при отказе от дробления"]);
        
        // The list follows ActivityTypeEnum, so the stored type selects its own entry whatever
        // text the activity is shown with.
        EnumComboBox.SelectedIndex = (int)activityType - 1;
    }
    
    private void OnOkClick(object sender, RoutedEventArgs e)
    {
        // With no entry chosen, OK does nothing and the window stays open.
        if (EnumComboBox.SelectedItem is not string selectedItem)
            return;

        var res = "деятельность";

        // The first three entries are adjectives, so the noun follows, as in "Предпринимательская
        // деятельность"; entry 8 already reads "Иная деятельность" and is used whole.
        if (EnumComboBox.SelectedIndex <= 2)
        {
            res = $"{selectedItem} {res}";
        }
        else if (EnumComboBox.SelectedIndex == 8)
        {
            res = EnumComboBox.SelectedItem.ToString()!;
        }
        else
        {
            // Other entries are genitive phrases, so the noun leads, capitalised, and the entry's
            // first letter is lowered: "Арбитражного управляющего" becomes "Деятельность
            // арбитражного управляющего".
            res = $"{res.First().ToString().ToUpper()}{res[1..]} {selectedItem.First().ToString().ToLower()}{selectedItem[1..]}";
        }
        
        Close((SelectedEnum, res));
    }
}

public partial class BusinessDialogWindow
{
    private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // An empty selection has index -1, which stores 0.
        SelectedEnum = (InputClasses.ActivityTypeEnum)(EnumComboBox.SelectedIndex + 1);
    }
}
