/*
 * Builds the child-deduction dialog in code. BuildLayout sets the window properties and stacks
 * bordered sections into a scrollable StackPanel, using AddSection, AddRadioButton and
 * AddMonthGrid to fill them. Every named control is registered in one NameScope, which is attached
 * to the window and completed once all controls exist. Values flow through bindings resolved
 * against the window's DataContext, and three radio groups also raise the class's Checked
 * handlers. Each month grid is shown or hidden by its own bound flag.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Platform;
using Avalonia.Styling;

namespace Declaration2025.Views.Dialogs;

public partial class AddEditChildInfo : Window
{
    /// <summary>
    /// ARGB value shared by the section borders and the month-grid borders so both kinds of frame
    /// look the same.
    /// </summary>
    private const uint SectionBorderColor = 0xFFD3D3D3;

    /// <summary>
    /// Used to build both control names and binding paths, so order matters: index 0 with suffix
    /// "2" gives "IsJan2".
    /// </summary>
    private static readonly string[] MonthKeys =
    {
        "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"
    };

    /// <summary>
    /// Checkbox captions, matched to MonthKeys by index, so both arrays must keep the same order
    /// and length.
    /// </summary>
    private static readonly string[] MonthTitles =
    {
        "Январь", "Февраль", "Март", "Апрель", "Май", "Июнь",
        "Июль", "Август", "Сентябрь", "Октябрь", "Ноябрь", "Декабрь"
    };

    /// <summary>
    /// Replaces the window's Content with a freshly built tree and a new name scope; nothing is
    /// read from existing controls.
    /// </summary>
    internal void BuildLayout()
    {
        // Every Register call in this method and its helpers goes into this single scope, so
        // control names must be unique across the whole window.
        var nameScope = new NameScope();

        Width = 800;
        Height = 770;
        Icon = new WindowIcon(AssetLoader.Open(new Uri("avares://Declaration2025/Assets/Logo.png")));
        RequestedThemeVariant = ThemeVariant.Light;
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
        Title = "Данные по ребенку";

        var root = new StackPanel { Margin = new Thickness(10, 10, 10, 10) };
        // The ScrollViewer lets content grow past the fixed 770-pixel height when month grids
        // become visible.
        Content = new ScrollViewer { Content = root };

        // Child identifier
        var idPanel = AddSection(root, "i", new Thickness(13, 0, 13, 0), nameScope);
        idPanel.Orientation = Orientation.Vertical;
        idPanel.Children.Add(new TextBlock
        {
            TextWrapping = TextWrapping.WrapWithOverflow,
            Text = "Идентификатор ребенка (можно оставить как есть, а можно для удобства заменить на настоящее имя - в любом случае это значение на печатную форму Декларации не попадет)",
            Margin = new Thickness(5, 5, 5, 5)
        });
        var nameBox = new TextBox
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            Name = "Name",
            MaxLength = 60,
            Width = 300,
            Margin = new Thickness(5, 5, 5, 5)
        };
        nameScope.Register("Name", nameBox);
        // With no explicit Source, the path "Name" resolves against the DataContext, not against
        // the window's own Name property.
        nameBox.Bind(TextBox.TextProperty, new Binding("Name"));
        idPanel.Children.Add(nameBox);

        // Child status
        var statusPanel = AddSection(root, "a", new Thickness(13, 10, 13, 0), nameScope);
        statusPanel.Children.Add(new TextBlock { Text = "Статус ребенка", Margin = new Thickness(5, 5, 5, 5) });
        // No GroupName is set, so these radios are mutually exclusive only because they share the
        // same parent panel; each section forms its own group.
        AddRadioButton(statusPanel, "RB_1", "Первый", "IsFirst", new Thickness(20, 5, 10, 0), nameScope, null);
        AddRadioButton(statusPanel, "RB_2", "Второй", "IsSecond", new Thickness(20, 5, 10, 0), nameScope, null);
        AddRadioButton(statusPanel, "RB_3", "Третий или последующий", "IsThird", new Thickness(20, 5, 10, 0), nameScope, null);

        // Deduction period
        var periodPanel = AddSection(root, "g", new Thickness(13, 10, 13, 0), nameScope);
        periodPanel.Children.Add(new TextBlock
        {
            Text = "Период, в котором есть право на вычет по ребенку (в большинстве случаев это весь год, но есть возможность указать сокращенный диапазон на тот случай, если ребенок появился не с начала отчетного года или до его окончания завершил обучение в ВУЗе)",
            Margin = new Thickness(5, 5, 5, 5),
            TextWrapping = TextWrapping.WrapWithOverflow
        });
        AddRadioButton(periodPanel, "RB_10", "Весь год", "IsYear", new Thickness(20, 5, 20, 0), nameScope, RB4_Checked);
        AddRadioButton(periodPanel, "RB_11", "Определенные месяцы", "IsDif0", new Thickness(20, 5, 20, 0), nameScope, RB4_Checked);
        // Suffix "0" yields names and paths IsJan0 through IsDec0, and the grid is visible only
        // while IsVisibleDif0 is true.
        AddMonthGrid(periodPanel, "IsVisibleDif0", "0", nameScope);

        // Disability
        var disabilityPanel = AddSection(root, "b", new Thickness(13, 10, 13, 0), nameScope);
        disabilityPanel.Children.Add(new TextBlock { Text = "Данные об инвалидности ребенка", Margin = new Thickness(5, 5, 5, 5) });
        AddRadioButton(disabilityPanel, "RB_4", "Инвалидность отсутствует", "IsNone", new Thickness(20, 5, 20, 0), nameScope, RB2_Checked);
        AddRadioButton(disabilityPanel, "RB_5", "Инвалид", "IsInvalid", new Thickness(20, 5, 20, 0), nameScope, RB2_Checked);
        AddRadioButton(disabilityPanel, "RB_6", "Статус в течение года менялся и ребенок был инвалидом только в следующие месяцы...", "IsDif", new Thickness(20, 5, 20, 0), nameScope, RB2_Checked);
        // The empty suffix gives IsJan through IsDec. The three grids use distinct suffixes so
        // their twelve names never collide in the shared scope.
        AddMonthGrid(disabilityPanel, "IsVisibleDif", "", nameScope);

        // Data affecting the deduction amount
        var parentPanel = AddSection(root, "c", new Thickness(13, 10, 13, 0), nameScope);
        parentPanel.Children.Add(new TextBlock { Text = "Данные, влияющие на размер вычета на ребенка", Margin = new Thickness(5, 5, 5, 5) });
        var guardianBox = new CheckBox
        {
            Name = "IsOpek",
            Content = "Являюсь попечителем, опекуном или приемным родителем",
            Margin = new Thickness(20, 5, 20, 5)
        };
        nameScope.Register("IsOpek", guardianBox);
        guardianBox.Bind(ToggleButton.IsCheckedProperty, new Binding("IsOpek"));
        // Visibility comes from the data, so this option can be hidden while its checked state
        // stays bound.
        guardianBox.Bind(Visual.IsVisibleProperty, new Binding("IsOpekVisible"));
        parentPanel.Children.Add(guardianBox);
        AddRadioButton(parentPanel, "RB_7", "Родитель", "IsSimple", new Thickness(20, 5, 20, 0), nameScope, RB_Checked);
        AddRadioButton(parentPanel, "RB_8", "Одинокий родитель (либо второй родитель оформил отказ от вычета)", "IsAlone", new Thickness(20, 5, 20, 0), nameScope, RB_Checked);
        AddRadioButton(parentPanel, "RB_9", "Статус в течение года менялся, был одиноким родителем только в следующие месяцы...", "IsDif2", new Thickness(20, 5, 20, 0), nameScope, RB_Checked);
        AddMonthGrid(parentPanel, "IsVisibleDif2", "2", nameScope);

        // Dialog buttons
        var buttonPanel = new StackPanel
        {
            Name = "TextBl",
            Orientation = Orientation.Horizontal,
            HorizontalAlignment = HorizontalAlignment.Right,
            Margin = new Thickness(0, 10, 8, 0)
        };
        Grid.SetRow(buttonPanel, 3);
        nameScope.Register("TextBl", buttonPanel);
        root.Children.Add(buttonPanel);

        var cancelButton = new Button { Content = "Отмена", Margin = new Thickness(5, 5, 5, 5) };
        cancelButton.Bind(Button.CommandProperty, new Binding("CancelCommand"));
        buttonPanel.Children.Add(cancelButton);

        var okButton = new Button
        {
            Name = "OK",
            Content = "Готово",
            Margin = new Thickness(5, 5, 5, 5),
            Background = new ImmutableSolidColorBrush(0xFF0057FF),
            Foreground = new ImmutableSolidColorBrush(0xFFFFFFFF)
        };
        nameScope.Register("OK", okButton);
        okButton.Bind(Button.CommandProperty, new Binding("OkCommand"));
        buttonPanel.Children.Add(okButton);

        // Attaching the scope to the window makes the registered names findable from it. Complete
        // is called last, after every registration in this method has run.
        NameScope.SetNameScope(this, nameScope);
        nameScope.Complete();
    }

    /// <summary>
    /// Wraps a new named StackPanel in a rounded Border inside a one-cell Grid, appends that Grid
    /// to the parent and returns the inner panel for the caller to fill. The margin argument
    /// applies to the border; the panel itself always gets a 1-pixel margin.
    /// </summary>
    private static StackPanel AddSection(Panel parent, string name, Thickness margin, NameScope nameScope)
    {
        var panel = new StackPanel { Name = name, Margin = new Thickness(1, 1, 1, 1) };
        nameScope.Register(name, panel);

        var border = new Border
        {
            BorderBrush = new ImmutableSolidColorBrush(SectionBorderColor),
            BorderThickness = new Thickness(1, 1, 1, 1),
            CornerRadius = new CornerRadius(5, 5, 5, 5),
            Padding = new Thickness(4, 4, 4, 4),
            Margin = margin,
            Child = panel
        };

        var grid = new Grid();
        grid.Children.Add(border);
        parent.Children.Add(grid);
        return panel;
    }

    /// <summary>
    /// Binds IsChecked to bindingPath and attaches the Checked handler only when one is given; the
    /// status radios pass null.
    /// </summary>
    private static void AddRadioButton(Panel parent, string name, string content, string bindingPath, Thickness margin,
        NameScope nameScope, EventHandler<RoutedEventArgs>? checkedHandler)
    {
        var button = new RadioButton { Content = content, Margin = margin, Name = name };
        button.Bind(ToggleButton.IsCheckedProperty, new Binding(bindingPath));
        if (checkedHandler != null)
            button.Checked += checkedHandler;
        nameScope.Register(name, button);
        parent.Children.Add(button);
    }

    /// <summary>
    /// Lays out twelve month checkboxes in two rows: five fixed 100-pixel columns plus one
    /// auto-sized column. Each column holds two consecutive months, so Jan/Feb share column 0 and
    /// Nov/Dec fall into the sixth, auto-sized column.
    /// </summary>
    private static void AddMonthGrid(Panel parent, string visibilityPath, string suffix, NameScope nameScope)
    {
        var grid = new Grid();
        for (int column = 0; column < 5; column++)
            grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(100, GridUnitType.Pixel)));
        grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(0, GridUnitType.Auto)));
        grid.RowDefinitions.Add(new RowDefinition(new GridLength(0, GridUnitType.Auto)));
        grid.RowDefinitions.Add(new RowDefinition(new GridLength(0, GridUnitType.Auto)));

        for (int month = 0; month < MonthKeys.Length; month++)
        {
            // The same string serves as control name and binding path, so the DataContext needs
            // one property per month and suffix.
            var name = "Is" + MonthKeys[month] + suffix;
            var box = new CheckBox
            {
                Name = name,
                Content = MonthTitles[month],
                Margin = new Thickness(5, 5, 0, 0)
            };
            // Integer division pairs months by column and the remainder picks the row. For
            // example, month index 9 (Oct) lands at column 4, row 1, and index 10 (Nov) at column
            // 5, row 0.
            Grid.SetColumn(box, month / 2);
            Grid.SetRow(box, month % 2);
            nameScope.Register(name, box);
            box.Bind(ToggleButton.IsCheckedProperty, new Binding(name));
            grid.Children.Add(box);
        }

        var border = new Border
        {
            BorderBrush = new ImmutableSolidColorBrush(SectionBorderColor),
            BorderThickness = new Thickness(1, 1, 1, 1),
            CornerRadius = new CornerRadius(5, 5, 5, 5),
            Padding = new Thickness(4, 4, 4, 4),
            Margin = new Thickness(13, 10, 13, 0),
            Child = grid
        };
        // Only the border's visibility is bound. Hidden checkboxes keep their bound checked values
        // rather than being cleared.
        border.Bind(Visual.IsVisibleProperty, new Binding(visibilityPath));
        parent.Children.Add(border);
    }
}
