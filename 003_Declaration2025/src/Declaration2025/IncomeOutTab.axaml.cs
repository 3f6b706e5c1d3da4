using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.VisualTree;
using Declaration2025.Views;
using Declaration2025.Utilities;
using Declaration2025.ViewModels;
using System.Text.Json;
using Avalonia.Controls.Presenters;


namespace Declaration2025;

using UserControl = Avalonia.Controls.UserControl;

public partial class IncomeOutTab : UserControl
{
    #region Конструктор и служебные переменные
    private List<int> RangeRub = new List<int> { 15, 20, 30 };

    public IncomeOutTab()
    {
        InitializeComponent();
    }
    #endregion

    #region Элементы разметки
    internal Button EditSourse;
    internal ListBox LB_PaySource;
    internal CalendarDatePicker IncomeDate;
    internal CalendarDatePicker HoldDate;
    internal NumericUpDown NUB_CurrentSumForeign;
    internal NumericUpDown NUB_CurrentSumRU;
    internal NumericUpDown NUB_TaxRate;
    internal Button Btn_OpenDeductionDialog;
    internal NumericUpDown NUB_DeductionSum;
    internal NumericUpDown NUB_CurrentTaxForeign;
    internal NumericUpDown NUB_CurrentTaxRU;
    internal TextBox TB_NumberKIK;
    internal NumericUpDown NUB_TaxKIK;

    /// <summary>
    /// Построение разметки вкладки
    /// </summary>
    private void InitializeComponent()
    {
        var nameScope = new NameScope();
        NameScope.SetNameScope(this, nameScope);

        Background = new SolidColorBrush(Color.Parse("#FFF4F5F5"));
        CornerRadius = new CornerRadius(10);

        var mainGrid = new Grid
        {
            Margin = new Thickness(15),
            RowDefinitions = new RowDefinitions("Auto,Auto,Auto,Auto,Auto,Auto")
        };
        Content = new ScrollViewer { Content = mainGrid };

        //источники выплат
        var sourcesButtons = new StackPanel
        {
            Orientation = Orientation.Vertical,
            Children =
            {
                new Button
                {
                    [!Button.CommandProperty] = new Binding("OpenAddItemWindowCommand"),
                    Margin = new Thickness(5),
                    Width = 30,
                    Background = Brushes.White,
                    Content = CreateImageContent("/Assets/AddItemImage.png")
                },
                new Button
                {
                    [!Button.CommandProperty] = new Binding("DeleteItemCommand"),
                    Margin = new Thickness(5),
                    Width = 30,
                    Background = Brushes.White,
                    Content = CreateImageContent("/Assets/DeleteItemImage.png")
                }
            }
        };

        EditSourse = new Button
        {
            [!Button.CommandProperty] = new Binding("EditItemCommand"),
            Margin = new Thickness(5),
            Width = 30,
            Name = "EditSourse",
            Background = Brushes.White,
            Content = CreateImageContent("/Assets/pen.png")
        };
        nameScope.Register("EditSourse", EditSourse);
        sourcesButtons.Children.Add(EditSourse);

        sourcesButtons.Children.Add(new Button
        {
            [!Button.CommandProperty] = new Binding("CopyItemCommand"),
            Width = 30,
            Margin = new Thickness(5),
            Background = Brushes.White,
            Content = CreateImageContent("/Assets/copy_files 2.png")
        });

        LB_PaySource = new ListBox
        {
            [!SelectingItemsControl.SelectedIndexProperty] = new Binding("SelectedIndex"),
            [!ItemsControl.ItemsSourceProperty] = new Binding("CurrencyIncomes"),
            Name = "LB_PaySource",
            Height = 120,
            [Grid.ColumnProperty] = 1,
            Margin = new Thickness(5),
            CornerRadius = new CornerRadius(10),
            ItemTemplate = new FuncDataTemplate<object>((item, _) => new Border
            {
                Name = "MainBorder",
                Child = new TextBlock { [!TextBlock.TextProperty] = new Binding("SourseName") }
            })
        };
        nameScope.Register("LB_PaySource", LB_PaySource);
        LB_PaySource.DoubleTapped += TappedSourse;

        var selectedStyle = new Style(x => x.OfType<ListBoxItem>().Class(":selected").Template().OfType<ContentPresenter>());
        selectedStyle.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new SolidColorBrush(Color.Parse("#FFCCDDFF"))));
        LB_PaySource.Styles.Add(selectedStyle);

        var pointerOverStyle = new Style(x => x.OfType<ListBoxItem>().Class(":pointerover").Template().OfType<ContentPresenter>());
        pointerOverStyle.Setters.Add(new Setter(ContentPresenter.BackgroundProperty, new SolidColorBrush(Color.Parse("#FFEBF1FF"))));
        LB_PaySource.Styles.Add(pointerOverStyle);

        var sourcesGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*") };
        sourcesGrid.Children.Add(sourcesButtons);
        sourcesGrid.Children.Add(LB_PaySource);

        mainGrid.Children.Add(CreateSection(0, "Источники выплат", sourcesGrid, 2));

        //сведения о полученном доходе
        var incomeGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,2*"),
            RowDefinitions = new RowDefinitions("Auto,Auto,Auto,Auto,Auto,Auto,Auto")
        };

        incomeGrid.Children.Add(new TextBlock { Text = "Дата получения дохода", [Grid.RowProperty] = 0, Margin = new Thickness(5, 5, 0, 5) });

        IncomeDate = new CalendarDatePicker
        {
            Name = "IncomeDate",
            [!CalendarDatePicker.SelectedDateProperty] = new Binding("IncomeGetDate"),
            [!InputElement.IsEnabledProperty] = new Binding("EnableControls"),
            [Grid.RowProperty] = 0,
            Width = 200,
            Margin = new Thickness(5, 5, 0, 5)
        };
        nameScope.Register("IncomeDate", IncomeDate);
        IncomeDate.SelectedDateChanged += DatePicker_SelectedDateChanged;

        incomeGrid.Children.Add(new StackPanel
        {
            [Grid.ColumnProperty] = 1,
            Orientation = Orientation.Horizontal,
            Children =
            {
                IncomeDate,
                new Button
                {
                    [!InputElement.IsEnabledProperty] = new Binding("EnableControls"),
                    [Grid.ColumnProperty] = 1,
                    [!Button.CommandProperty] = new Binding("CopyDateCommand"),
                    Margin = new Thickness(5),
                    Background = Brushes.White,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Content = new StackPanel
                    {
                        Children =
                        {
                            new Image { Source = LoadAsset("/Assets/copy_files 2.png"), Width = 20, Height = 20 }
                        }
                    }
                }
            }
        });

        incomeGrid.Children.Add(new TextBlock { Text = "Дата уплаты налога", [Grid.RowProperty] = 2, Margin = new Thickness(5, 0, 5, 5) });

        HoldDate = new CalendarDatePicker
        {
            Name = "HoldDate",
            [!CalendarDatePicker.SelectedDateProperty] = new Binding("HoldDate"),
            [!InputElement.IsEnabledProperty] = new Binding("EnableControls"),
            Width = 200,
            [Grid.RowProperty] = 2,
            [Grid.ColumnProperty] = 1,
            Margin = new Thickness(5, 0, 5, 5)
        };
        nameScope.Register("HoldDate", HoldDate);
        HoldDate.SelectedDateChanged += DatePicker_SelectedDateChanged;
        incomeGrid.Children.Add(HoldDate);

        incomeGrid.Children.Add(new TextBlock { Text = "Код и наименование валюты", [Grid.RowProperty] = 3, Margin = new Thickness(5) });

        incomeGrid.Children.Add(new StackPanel
        {
            Orientation = Orientation.Horizontal,
            [Grid.RowProperty] = 3,
            [Grid.ColumnProperty] = 1,
            Children =
            {
                new TextBox
                {
                    [!TextBox.TextProperty] = new Binding("CurrencyCode"),
                    IsEnabled = false,
                    Margin = new Thickness(5),
                    Width = 50
                },
                new Button
                {
                    Margin = new Thickness(5),
                    [!InputElement.IsEnabledProperty] = new Binding("EnableControls"),
                    Content = "...",
                    [!Button.CommandProperty] = new Binding("OpenCountryCodesDialogCommand")
                },
                new TextBox
                {
                    [!TextBox.TextProperty] = new Binding("CurrencyName"),
                    IsEnabled = false,
                    Margin = new Thickness(5),
                    Width = 200
                }
            }
        });

        incomeGrid.Children.Add(new CheckBox
        {
            [!InputElement.IsEnabledProperty] = new Binding("EnableControls"),
            [!ToggleButton.IsCheckedProperty] = new Binding("CheckAutoRate"),
            Content = "Автоматическое определение курса валют",
            [Grid.RowProperty] = 4,
            [Grid.ColumnSpanProperty] = 3,
            Margin = new Thickness(5)
        });

        var unitsPanel = new StackPanel { Orientation = Orientation.Horizontal, [Grid.RowProperty] = 5 };
        unitsPanel.Children.Add(new TextBlock { Text = "За", Margin = new Thickness(5) });
        unitsPanel.Children.Add(CreateRateBox("CurrencyUnits", "N0", new Thickness(5, 5, 30, 5), W_OnKeyDown7));
        unitsPanel.Children.Add(new TextBlock { Text = "у.е", Margin = new Thickness(5) });
        unitsPanel.Children.Add(CreateRateBox("CurrencyUnitsHoldDate", "N0", new Thickness(5), W_OnKeyDown7));
        incomeGrid.Children.Add(unitsPanel);

        var ratePanel = new StackPanel { [Grid.RowProperty] = 6, Orientation = Orientation.Horizontal };
        ratePanel.Children.Add(CreateRateBox("CurrencyExchange", "N2", new Thickness(32, 5, 30, 5), W_OnKeyDown52));
        ratePanel.Children.Add(new TextBlock { Text = "руб.", Margin = new Thickness(-4, 5, 5, 5) });
        ratePanel.Children.Add(CreateRateBox("CurrencyExchangeHoldDate", "N2", new Thickness(5), W_OnKeyDown52));
        incomeGrid.Children.Add(ratePanel);

        mainGrid.Children.Add(CreateSection(1, "Сведения о полученном доходе", incomeGrid));

        //полученный доход
        var receivedGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,2*"),
            RowDefinitions = new RowDefinitions("Auto,Auto,Auto,Auto")
        };

        receivedGrid.Children.Add(new TextBlock { Text = "Код дохода", [Grid.RowProperty] = 0, Margin = new Thickness(5) });

        receivedGrid.Children.Add(new StackPanel
        {
            [Grid.RowProperty] = 0,
            [Grid.ColumnProperty] = 1,
            Orientation = Orientation.Horizontal,
            Children =
            {
                new TextBox
                {
                    Margin = new Thickness(5),
                    Width = 120,
                    [!TextBox.TextProperty] = new Binding("SelectedCode"),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    IsEnabled = false
                },
                new Button
                {
                    [!InputElement.IsEnabledProperty] = new Binding("EnableControls"),
                    Content = "...",
                    Margin = new Thickness(5),
                    [!Button.CommandProperty] = new Binding("OpenDialogCommand")
                }
            }
        });

        receivedGrid.Children.Add(new TextBlock { Text = "В иностранной валюте", [Grid.RowProperty] = 1, Margin = new Thickness(5) });

        NUB_CurrentSumForeign = new NumericUpDown
        {
            [!TemplatedControl.BackgroundProperty] = new Binding("ColorSumForeign"),
            Name = "NUB_CurrentSumForeign",
            ShowButtonSpinner = false,
            Increment = 0,
            [!InputElement.IsEnabledProperty] = new Binding("EnableControlIncomeSum"),
            [!NumericUpDown.ValueProperty] = new Binding("CurrentSumForeign"),
            FormatString = "N2",
            [Grid.RowProperty] = 1,
            [Grid.ColumnProperty] = 1,
            Margin = new Thickness(5),
            Width = 250,
            Watermark = "Укажите доход (в валюте)",
            HorizontalAlignment = HorizontalAlignment.Left
        };
        nameScope.Register("NUB_CurrentSumForeign", NUB_CurrentSumForeign);
        NUB_CurrentSumForeign.KeyDown += W_OnKeyDown;
        NUB_CurrentSumForeign.ValueChanged += RK_12_ValChange;
        NUB_CurrentSumForeign.GotFocus += GotFocus_RK;
        receivedGrid.Children.Add(NUB_CurrentSumForeign);

        receivedGrid.Children.Add(new TextBlock { Text = "В рублях по курсу ЦБ", [Grid.RowProperty] = 2, Margin = new Thickness(5) });

        NUB_CurrentSumRU = new NumericUpDown
        {
            Name = "NUB_CurrentSumRU",
            ShowButtonSpinner = false,
            Increment = 0,
            [!NumericUpDown.ValueProperty] = new Binding("CurrentSumRU"),
            FormatString = "N2",
            IsEnabled = false,
            [Grid.RowProperty] = 2,
            [Grid.ColumnProperty] = 1,
            Margin = new Thickness(5),
            Width = 250,
            HorizontalAlignment = HorizontalAlignment.Left
        };
        nameScope.Register("NUB_CurrentSumRU", NUB_CurrentSumRU);
        NUB_CurrentSumRU.KeyDown += W_OnKeyDown;
        receivedGrid.Children.Add(NUB_CurrentSumRU);

        receivedGrid.Children.Add(new TextBlock
        {
            Text = "Особая налоговая ставка",
            [Grid.RowProperty] = 3,
            [!Visual.IsVisibleProperty] = new Binding("IsTaxRate"),
            Margin = new Thickness(5)
        });

        NUB_TaxRate = new NumericUpDown
        {
            Name = "NUB_TaxRate",
            ShowButtonSpinner = false,
            Increment = 0,
            [!NumericUpDown.ValueProperty] = new Binding("TaxRate"),
            [Grid.RowProperty] = 3,
            [Grid.ColumnProperty] = 1,
            Margin = new Thickness(5),
            Width = 30,
            [!Visual.IsVisibleProperty] = new Binding("IsTaxRate"),
            HorizontalAlignment = HorizontalAlignment.Left
        };
        nameScope.Register("NUB_TaxRate", NUB_TaxRate);
        NUB_TaxRate.KeyDown += W_KeyDown_99;
        NUB_TaxRate.ValueChanged += R_2_ValChange;
        receivedGrid.Children.Add(NUB_TaxRate);

        mainGrid.Children.Add(CreateSection(2, "Полученный доход", receivedGrid));

        //вычеты
        var deductionGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,2*"),
            RowDefinitions = new RowDefinitions("Auto,Auto")
        };

        deductionGrid.Children.Add(new TextBlock { Text = "Код вычета(расхода)", Margin = new Thickness(5) });

        Btn_OpenDeductionDialog = new Button
        {
            Content = "...",
            Name = "Btn_OpenDeductionDialog",
            [!Button.CommandProperty] = new Binding("OpenDeductionDialogCommand"),
            Margin = new Thickness(5),
            [!InputElement.IsEnabledProperty] = new Binding("EnableDeduction")
        };
        nameScope.Register("Btn_OpenDeductionDialog", Btn_OpenDeductionDialog);

        deductionGrid.Children.Add(new StackPanel
        {
            Orientation = Orientation.Horizontal,
            [Grid.ColumnProperty] = 1,
            Children =
            {
                new TextBox
                {
                    [!TextBox.TextProperty] = new Binding("SelectedDeduction"),
                    Margin = new Thickness(5),
                    Width = 120,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    IsEnabled = false
                },
                Btn_OpenDeductionDialog
            }
        });

        deductionGrid.Children.Add(new TextBlock
        {
            [Grid.RowProperty] = 1,
            Text = "Сумма вычета(расхода)",
            Margin = new Thickness(5),
            TextWrapping = TextWrapping.Wrap
        });

        NUB_DeductionSum = new NumericUpDown
        {
            Name = "NUB_DeductionSum",
            ShowButtonSpinner = false,
            Increment = 0,
            FormatString = "N2",
            [!NumericUpDown.ValueProperty] = new Binding("DeductionSum"),
            [!InputElement.IsEnabledProperty] = new Binding("EnableControlDeductSum"),
            [Grid.ColumnProperty] = 1,
            [Grid.RowProperty] = 1,
            Margin = new Thickness(5),
            Width = 250,
            Watermark = "Укажите сумму вычета (в рублях)",
            HorizontalAlignment = HorizontalAlignment.Left
        };
        nameScope.Register("NUB_DeductionSum", NUB_DeductionSum);
        NUB_DeductionSum.KeyDown += W_OnKeyDown_Deduct;
        NUB_DeductionSum.ValueChanged += SumCodV_ValChange;
        NUB_DeductionSum.GotFocus += GotFocus_RK;
        deductionGrid.Children.Add(NUB_DeductionSum);

        mainGrid.Children.Add(CreateSection(3, "Вычеты", deductionGrid));

        //налог, уплаченный в иностранном государстве
        var foreignTaxGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,2*"),
            RowDefinitions = new RowDefinitions("Auto,Auto")
        };

        foreignTaxGrid.Children.Add(new TextBlock { Text = "В иностранной валюте", [Grid.RowProperty] = 0, Margin = new Thickness(5) });

        NUB_CurrentTaxForeign = new NumericUpDown
        {
            Name = "NUB_CurrentTaxForeign",
            ShowButtonSpinner = false,
            Increment = 0,
            [!NumericUpDown.ValueProperty] = new Binding("CurrentTaxForeign"),
            FormatString = "N2",
            [!InputElement.IsEnabledProperty] = new Binding("EnableControlIncomeSum"),
            [Grid.RowProperty] = 0,
            [Grid.ColumnProperty] = 1,
            Margin = new Thickness(5),
            Width = 250,
            HorizontalAlignment = HorizontalAlignment.Left,
            Watermark = "Укажите налог (в валюте)"
        };
        nameScope.Register("NUB_CurrentTaxForeign", NUB_CurrentTaxForeign);
        NUB_CurrentTaxForeign.KeyDown += W_OnKeyDown;
        NUB_CurrentTaxForeign.ValueChanged += RK_12_ValChange;
        NUB_CurrentTaxForeign.GotFocus += GotFocus_RK;
        foreignTaxGrid.Children.Add(NUB_CurrentTaxForeign);

        foreignTaxGrid.Children.Add(new TextBlock { Text = "В рублях по курсу ЦБ", [Grid.RowProperty] = 1, Margin = new Thickness(5) });

        NUB_CurrentTaxRU = new NumericUpDown
        {
            Name = "NUB_CurrentTaxRU",
            ShowButtonSpinner = false,
            Increment = 0,
            [!NumericUpDown.ValueProperty] = new Binding("CurrentTaxRU"),
            FormatString = "N2",
            IsEnabled = false,
            [Grid.RowProperty] = 1,
            [Grid.ColumnProperty] = 1,
            Margin = new Thickness(5),
            Width = 250,
            HorizontalAlignment = HorizontalAlignment.Left
        };
        nameScope.Register("NUB_CurrentTaxRU", NUB_CurrentTaxRU);
        NUB_CurrentTaxRU.KeyDown += W_OnKeyDown;
        foreignTaxGrid.Children.Add(NUB_CurrentTaxRU);

        mainGrid.Children.Add(CreateSection(4, "Налог, уплаченный в иностранном государстве", foreignTaxGrid));

        //информация о КИК
        var kikGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,2*"),
            RowDefinitions = new RowDefinitions("Auto,Auto,Auto,Auto,Auto")
        };

        kikGrid.Children.Add(new TextBlock
        {
            Text = "Номер КИК",
            [Grid.RowProperty] = 0,
            Margin = new Thickness(5),
            HorizontalAlignment = HorizontalAlignment.Left
        });

        TB_NumberKIK = new TextBox
        {
            [!TemplatedControl.BackgroundProperty] = new Binding("ColorNumberKIK"),
            Name = "TB_NumberKIK",
            [!TextBox.TextProperty] = new Binding("NumberKIK"),
            [!InputElement.IsEnabledProperty] = new Binding("EnableControlNumberKIK"),
            [Grid.RowProperty] = 0,
            [Grid.ColumnProperty] = 1,
            Margin = new Thickness(5),
            Width = 250,
            HorizontalAlignment = HorizontalAlignment.Left,
            Watermark = "ББ 99999"
        };
        nameScope.Register("TB_NumberKIK", TB_NumberKIK);
        TB_NumberKIK.KeyDown += NumDoc_KeyDown;
        TB_NumberKIK.PastingFromClipboard += NumDoc_Paste;
        TB_NumberKIK.CuttingToClipboard += NumDoc_Cut;
        kikGrid.Children.Add(TB_NumberKIK);

        kikGrid.Children.Add(new TextBlock
        {
            Text = "Налоги с доходов КИК, удержанные в РФ",
            [Grid.RowProperty] = 1,
            Margin = new Thickness(5),
            TextWrapping = TextWrapping.Wrap,
            Height = 40
        });

        NUB_TaxKIK = new NumericUpDown
        {
            Name = "NUB_TaxKIK",
            ShowButtonSpinner = false,
            Increment = 0,
            [!NumericUpDown.ValueProperty] = new Binding("TaxKIK"),
            FormatString = "N0",
            [!InputElement.IsEnabledProperty] = new Binding("EnableControlTaxKIK"),
            [Grid.RowProperty] = 1,
            [Grid.ColumnProperty] = 1,
            Height = 20,
            Margin = new Thickness(5),
            Width = 250,
            HorizontalAlignment = HorizontalAlignment.Left,
            Watermark = "Укажите сумму налога"
        };
        nameScope.Register("NUB_TaxKIK", NUB_TaxKIK);
        NUB_TaxKIK.KeyDown += W_OnKeyDown_Rub;
        NUB_TaxKIK.ValueChanged += R_12_ValChange;
        NUB_TaxKIK.GotFocus += GotFocus_Rub;
        kikGrid.Children.Add(NUB_TaxKIK);

        kikGrid.Children.Add(new StackPanel
        {
            Orientation = Orientation.Vertical,
            [Grid.RowProperty] = 2,
            Children =
            {
                new TextBlock { Text = "Порядок определения", Margin = new Thickness(5) },
                new TextBlock { Text = "прибыли КИК", Margin = new Thickness(5) }
            }
        });

        kikGrid.Children.Add(new StackPanel
        {
            [Grid.RowProperty] = 2,
            [Grid.ColumnProperty] = 1,
            Orientation = Orientation.Vertical,
            Children =
            {
                new RadioButton
                {
                    [!InputElement.IsEnabledProperty] = new Binding("EnableRB"),
                    [!ToggleButton.IsCheckedProperty] = new Binding("FinReport"),
                    Content = "По данным фин. отчетности КИК",
                    Margin = new Thickness(5, 5, 0, 5)
                },
                new RadioButton
                {
                    [!InputElement.IsEnabledProperty] = new Binding("EnableRB"),
                    [!ToggleButton.IsCheckedProperty] = new Binding("RFOrgRules"),
                    Content = "По правилам для российских организаций",
                    Margin = new Thickness(5, 0, 5, 5)
                }
            }
        });

        mainGrid.Children.Add(CreateSection(5, "Информация о контролируемой иностранной компании", kikGrid));

        nameScope.Complete();
    }

    /// <summary>
    /// Белый блок с заголовком
    /// </summary>
    /// <param name="row">Строка основной сетки</param>
    /// <param name="header">Заголовок блока</param>
    /// <param name="body">Содержимое блока</param>
    /// <param name="panelRow">Строка сетки для внутренней панели</param>
    private static Border CreateSection(int row, string header, Control body, int? panelRow = null)
    {
        var panel = new StackPanel { Margin = new Thickness(10) };
        if (panelRow.HasValue)
        {
            // The row is set only when panelRow has a value; the caller that passes 2 places the
            // panel in that row of the sources grid.
            Grid.SetRow(panel, panelRow.Value);
        }
        panel.Children.Add(new TextBlock { Text = header, FontWeight = FontWeight.Bold, Margin = new Thickness(5) });
        panel.Children.Add(body);

        var border = new Border
        {
            Background = Brushes.White,
            CornerRadius = new CornerRadius(10),
            Margin = new Thickness(5),
            Child = panel
        };
        // Each section goes into its own row of the six-row main grid; row numbers 0 to 5 match
        // the order in which sections are added.
        Grid.SetRow(border, row);
        return border;
    }

    /// <summary>
    /// Поле курса валюты
    /// </summary>
    private static NumericUpDown CreateRateBox(string valuePath, string format, Thickness margin, EventHandler<KeyEventArgs> keyDown)
    {
        var box = new NumericUpDown
        {
            [!TemplatedControl.BackgroundProperty] = new Binding("ColorCurrencyRate"),
            ShowButtonSpinner = false,
            Increment = 0,
            FormatString = format,
            [!InputElement.IsEnabledProperty] = new Binding("AutoRateControlIsEnabled"),
            [!NumericUpDown.ValueProperty] = new Binding(valuePath),
            Width = 100,
            Margin = margin
        };
        // The key handler is attached here, so units boxes use W_OnKeyDown7 and rate boxes use
        // W_OnKeyDown52 as passed in by the caller.
        box.KeyDown += keyDown;
        return box;
    }

    private static StackPanel CreateImageContent(string path)
    {
        return new StackPanel { Children = { new Image { Source = LoadAsset(path) } } };
    }

    private static Bitmap LoadAsset(string path)
    {
        // Asset paths begin with a slash and are joined straight onto the avares scheme and
        // assembly name, for example "/Assets/pen.png".
        return new Bitmap(AssetLoader.Open(new Uri("avares://Declaration2025" + path)));
    }
    #endregion


    /// <summary>
    /// Заполнение элементов на форме для ввода при событиях
    /// </summary>
    /// <param name="MainWindow">Главное окно для доступа</param>
    /// <param name="index">Текущий выбранный индекс</param>
#if DOCLIST_XML // another program's document model (README)
    public void FillingElementOnEventPay(MainWindow MainWindow, int index)
    {
        //поиск элемента в базе
        var xel = Node.ElementsAtrributeValue(MainWindow.DoclistXML, NodesName.IncomingOutgoingPaymentSources, NodesName.OKTMO, index);
        var xel2 = Node.ElementsAtrributeValue(MainWindow.DoclistXML, NodesName.IncomingOutgoingPaymentSources, NodesName.INN, index);
        var xel3 = Node.ElementsAtrributeValue(MainWindow.DoclistXML, NodesName.IncomingOutgoingPaymentSources, NodesName.KPP, index);
        var xel4 = Node.ElementsAtrributeValue(MainWindow.DoclistXML, NodesName.IncomingOutgoingPaymentSources, NodesName.Name, index);
        var xel5 = Node.ElementsAtrributeValue(MainWindow.DoclistXML, NodesName.IncomingOutgoingPaymentSources, NodesName.ForAddition, index);
        // Only the OKTMO lookup is null-checked; the name and addition lookups are read inside
        // this block on the assumption that they exist whenever OKTMO does.
        if (xel != null)
        {
            //добавление элементов на форму
            CheckBox cb = new CheckBox();
            cb.DataContext = MainWindow.DataContext;
            cb.Classes.Add("ControlsMainStyle");
            cb.Tag = (index + 1).ToString();
            // An empty source name falls back to an "ОКТМО " label built from the OKTMO value.
            cb.Content = xel4.Value != "" ? xel4.Value : "ОКТМО " + xel.Value;
            // The box starts checked only when the addition attribute equals "1502"; the binding
            // below then applies at LocalValue priority.
            cb.IsChecked = xel5.Value == "1502" ? true : false;
            cb.IsEnabled = false;
            cb.Bind(CheckBox.IsCheckedProperty, new Avalonia.Data.Binding
            {
                Source = ((MainWindow)((cb.DataContext as MainViewModel).Window)).DoclistXML
                .Descendants(NodesName.IncomingOutgoingPaymentSources).ToList()[index].Attribute(NodesName.ForAddition),
                Converter = new GridConverters.CheckBoxForAddEnabledConverter(),
                ConverterParameter = ((MainWindow)((cb.DataContext as MainViewModel).Window)).DoclistXML,
                Path = "Value",
                Mode = Avalonia.Data.BindingMode.Default,
                Priority = Avalonia.Data.BindingPriority.LocalValue
            });
            if (this.LB_PaySource.ContainerFromIndex(index) is Control container
                && container.GetVisualDescendants().OfType<Border>().FirstOrDefault(b => b.Name == "MainBorder") is Border mainBorder)
            {
                mainBorder.Child = cb;
            }

        }
    }
#endif

    #region Часто используемые методы
    /// <summary>
    /// Фильтр для защиты от ввода строковых значений
    /// </summary>
    /// <param name="e"></param>
    /// <param name="blockNumpad">Блокировать ли NumPad</param>
    public static void FilterStringSymbols(KeyEventArgs e, bool blockNumpad)
    {
        // Digit keys on the numeric keypad are swallowed only when blockNumpad is true, and the
        // check runs before the general filter so those keys are rejected outright.
        if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) && blockNumpad)
        {
            e.Handled = true;
            return;
        }
        else if (((e.Key < Key.D0 || e.Key > Key.D9) && (e.Key < Key.NumPad0 || e.Key > Key.NumPad9)) && e.Key != Key.OemPeriod
        && e.Key != Key.Decimal && e.Key != Key.Delete && (e.Key < Key.Left || e.Key > Key.Right) && e.Key != Key.Back)
        {
            e.Handled = true;
            return;
        }
    }

    /// <summary>
    /// Фильтр для защиты от вставки строковых значений
    /// </summary>
    /// <param name="e"></param>
    /// <param name="blockNumpad">Блокировать ли NumPad</param>
    public static void FilterPastingStringSymbols(KeyEventArgs e, bool blockNumpad = false)
    {
        // This filter matches FilterStringSymbols except that the period and decimal keys are not
        // allowed through, so only whole numbers get past the key check.
        if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) && blockNumpad)
        {
            e.Handled = true;
            return;
        }
        else if (((e.Key < Key.D0 || e.Key > Key.D9) && (e.Key < Key.NumPad0 || e.Key > Key.NumPad9))
        && e.Key != Key.Delete && (e.Key < Key.Left || e.Key > Key.Right) && e.Key != Key.Back)
        {
            e.Handled = true;
            return;
        }
    }

#if DOCLIST_XML
    public void FindSourseByIndex(MainWindow MainWindow, int index)
    {
        // The loop runs NodesINCOutLeftCounter times and takes the selection mark off each shown row.
        for (int i = 0; i < (MainWindow.DataContext as MainViewModel).NodesINCOutLeftCounter; i++)
        {
                if (this.LB_PaySource.ContainerFromIndex(i) is Control container
                    && container.GetVisualDescendants().OfType<Border>().FirstOrDefault(b => b.Name == "MainBorder") is Border mainBorder)
                {
                    mainBorder.Classes.Remove("BorderTemplateForSelected");
                }
            }

            // The row for the given index is rebuilt once, after the loop.
            FillingElementOnEventPay(MainWindow, index);
        }
#endif
    #endregion

    private void DatePicker_SelectedDateChanged(object? sender, SelectionChangedEventArgs e)
    {
#if DOCLIST_XML
        if (sender is CalendarDatePicker s)
        {
            if (this.DataContext is MainViewModel vM)
            {
                vM.SaveVM(s);
            }
        }
#endif
    }

    private void R_2_ValChange(object? sender, NumericUpDownValueChangedEventArgs e)
    {
#if DOCLIST_XML
        if (sender is NumericUpDown s)
        {
            if (this.DataContext is MainViewModel vM)
            {
                vM.SaveVM(s);
            }
        }
#endif
    }

    private void W_KeyDown_99(object? sender, KeyEventArgs e)
    {
#if DOCLIST_XML
        if (sender is NumericUpDown s)
        {
            if (this.DataContext is MainViewModel vM)
            {
                vM.SaveVM(s);
            }
        }
#endif

        // The value is saved to the view model before the key is filtered, so a key this filter
        // rejects still triggers a save.
        FilterStringSymbols(e, true);
    }

    private void TappedSourse(object? sender, TappedEventArgs e)
    {
#if DOCLIST_XML
        // The handler does nothing while no sources are counted, so a double tap on an empty list
        // never reaches the view model.
        if((this.DataContext as MainViewModel).NodesINCOutLeftCounter > 0)
        {
            
        
        if (sender is ListBox L && this.DataContext is MainViewModel vM)
        {
            if (vM?.Window is MainWindow mainWindow)
            {
                // The index is read from the list itself, not from the bound SelectedSourceIndex,
                // so it is whatever the ListBox holds when the tap event fires.
                var ind = this.LB_PaySource.SelectedIndex;
               
                // The view model is updated before FindSourseByIndex rebuilds the row from
                // DoclistXML, so the form reads the new selection.
                vM.UpConstNoIncomeOfPayScreen(ind);

                FindSourseByIndex(mainWindow, ind);
            }
        }
        }
#endif
    }

    private void GotFocus_RK(object? sender, GotFocusEventArgs e)
    {
#if DOCLIST_XML
        if (sender is NumericUpDown s && this.DataContext is MainViewModel vM)
        {
            // The tuple records Enter as the key, the focused box, and 0 for foreign-currency
            // fields; GotFocus_Rub sends the same tuple with 1 for rouble fields.
            vM.CheckPresenceConvert = new Tuple<Key, object, int>(Key.Enter, s, 0);
        }
#endif
    }

    private void GotFocus_Rub(object? sender, GotFocusEventArgs e)
    {
#if DOCLIST_XML
        if (sender is NumericUpDown s && this.DataContext is MainViewModel vM)
        {
            vM.CheckPresenceConvert = new Tuple<Key, object, int>(Key.Enter, s, 1);
        }
#endif
    }

    #region Фильтры ввода полей вкладки
    private void W_OnKeyDown(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2);
    private void W_OnKeyDown7(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 7);
    private void W_OnKeyDown52(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 5, 2);
    private void W_OnKeyDown_Rub(object? sender, KeyEventArgs e) => ControlHandlers.HandleNumericKeyDown(sender, e, 12);
    private void RK_12_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) => ControlHandlers.HandleRK_ValChange(sender, e, 12);
    private void R_12_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) => ControlHandlers.HandleRub_ValChange(sender, e, 12);

    // The deduction sum is limited by the chosen deduction, as in FlexIncomeDialogWindow.
    private void W_OnKeyDown_Deduct(object? sender, KeyEventArgs e)
    {
        var maxSum = IncomeOutTabViewModel._maxSum;
        ControlHandlers.HandleNumericUpDownKeyDown(sender, e, 12, 2, maxSum == 0 || maxSum == 999999999999.99m ? null : maxSum);
    }
    private void SumCodV_ValChange(object? sender, NumericUpDownValueChangedEventArgs e) =>
        ControlHandlers.HandleRK_ValChange(sender, e, 12, IncomeOutTabViewModel._maxSum == 0 ? null : IncomeOutTabViewModel._maxSum);

    // The KIK number keeps the mask "ББ 99999"; pasting or cutting would break it.
    private void NumDoc_KeyDown(object? sender, KeyEventArgs e) => ControlHandlers.HandleMaskKeyDown(sender, e, "ББ 99999");
    private void NumDoc_Paste(object? sender, RoutedEventArgs e) => e.Handled = true;
    private void NumDoc_Cut(object? sender, RoutedEventArgs e) => e.Handled = true;
    #endregion

    private async void DoubleTapped(object? sender, TappedEventArgs e)
    {
        if (this.LB_PaySource.SelectedItem != null)
        {
            TappedSourse(sender, e);
        }
    }
}
