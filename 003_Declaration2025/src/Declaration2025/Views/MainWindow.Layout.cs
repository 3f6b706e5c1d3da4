/*
 * Builds the main window in code: window settings, tab and checkbox styles, a toolbar of command
 * buttons, and a left-docked tab control whose pages each host a view bound to a view-model
 * property by path. The deduction pages sit in a nested tab control under one "Вычеты" page and
 * get card headers. Every tab is registered in a name scope that is then attached to the window
 * and completed.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Styling;

namespace Declaration2025.Views
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Root grid with rows "5,42,5,*": the toolbar gets a fixed 42-pixel row 1, and the tab
        /// control in row 3 takes the remaining height.
        /// </summary>
        private Grid ParentContainer;
        private TabControl MenuTab;
        private TabItem ConditionTab;
        private TabItem PersonInfoTab;
        private TabItem TabItem_Income;
        private TabItem TabItem_IncomeOut;
        private TabItem TabItem_Enterprices;
        private TabItem TabItem_PayOut;
        private TabItem TabItem_Construction;
        private TabItem TabItem_Social;
        private TabItem TabItem_Standart;
        private TabItem TabItem_Invest;
        private TabItem TabItem_LongTerm;
        private TabItem TabItem_cb;
        private TabItem TabItem_ReturnPayment;
        private TabItem TabItem_XML;

        private void InitializeComponent()
        {
            MinWidth = 1300;
            MinHeight = 430;
            Icon = new WindowIcon(AssetLoader.Open(new Uri("avares://Declaration2025/Assets/Logo.png")));
            Title = "Декларация 2025";
            RequestedThemeVariant = ThemeVariant.Light;
            Closing += Window_Closing;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Foreground = Brushes.Black;

            // Стили вкладок и флажков
            Styles.Add(new Style(x => x.OfType<TabItem>())
            {
                Setters =
                {
                    new Setter(TemplatedControl.FontSizeProperty, 16d),
                    new Setter(TemplatedControl.PaddingProperty, new Thickness(10, 5, 10, 5)),
                    new Setter(TemplatedControl.FontWeightProperty, FontWeight.Medium)
                }
            });
            Styles.Add(new Style(x => x.OfType<TabItem>().Class(":disabled"))
            {
                Setters =
                {
                    new Setter(TemplatedControl.BackgroundProperty, new SolidColorBrush(Color.FromUInt32(0xFFA9A9A9))),
                    new Setter(TemplatedControl.ForegroundProperty, new SolidColorBrush(Color.FromUInt32(0xFFD3D3D3)))
                }
            });
            Styles.Add(new Style(x => x.OfType<TabItem>().Class(":selected"))
            {
                Setters =
                {
                    new Setter(TemplatedControl.BackgroundProperty, new SolidColorBrush(Color.FromUInt32(0xFFF0F8FF))),
                    new Setter(TemplatedControl.ForegroundProperty, new SolidColorBrush(Color.FromUInt32(0xFF000000)))
                }
            });
            Styles.Add(new Style(x => x.OfType<TabItem>().Class(":selected").Template().OfType<Border>())
            {
                Setters =
                {
                    new Setter(Border.BackgroundProperty, new SolidColorBrush(Color.FromUInt32(0xFFEBF1FF)))
                }
            });
            Styles.Add(new Style(x => x.OfType<CheckBox>().Class(":checked").Template().OfType<Border>().Name("NormalRectangle"))
            {
                Setters =
                {
                    new Setter(Border.BorderBrushProperty, new SolidColorBrush(Color.FromUInt32(0xFF0057FF))),
                    new Setter(Border.BackgroundProperty, new SolidColorBrush(Color.FromUInt32(0xFF0057FF)))
                }
            });

            var nameScope = new NameScope();

            ParentContainer = new Grid { Name = "ParentContainer", RowDefinitions = new RowDefinitions("5,42,5,*") };
            nameScope.Register("ParentContainer", ParentContainer);
            Content = ParentContainer;

            // Панель кнопок
            var toolBar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(5) };
            Grid.SetRow(toolBar, 1);
            Grid.SetColumnSpan(toolBar, 2);
            toolBar.Children.Add(CreateToolButton("CreateCommand", "Icon File (1).png", 30, "Создать"));
            toolBar.Children.Add(CreateToolButton("OpenDialogLoadDeclaration", "Frame 25.png", 40, "Открыть"));
            toolBar.Children.Add(CreateToolButton("OpenDialogSaveDeclaration", "Frame 125.png", 40, "Сохранить"));
            toolBar.Children.Add(CreateToolButton("PreviewCommand", "Icon File (2).png", 40, "Просмотр"));
            toolBar.Children.Add(CreateToolButton("OpenPrintForm", "Frame 126.png", 40, "Печать"));
            toolBar.Children.Add(CreateToolButton("MakeXML", "Frame 27.png", 40, "Файл xml"));
            toolBar.Children.Add(CreateToolButton("OpenHelpForm", "Help.png", 40, "Справка"));
            toolBar.Children.Add(CreateToolButton("About", "About.png", 40, "Контакты"));
            ParentContainer.Children.Add(toolBar);

            // Основные вкладки
            MenuTab = new TabControl { Name = "MenuTab", TabStripPlacement = Dock.Left, Margin = new Thickness(5) };
            nameScope.Register("MenuTab", MenuTab);
            Grid.SetRow(MenuTab, 3);
            MenuTab.SelectionChanged += TabControl_SelectionChanged;
            ParentContainer.Children.Add(MenuTab);

            ConditionTab = CreateTabItem("ConditionTab", "Задание условий", new ConditionTabView(), "ConditionTabViewModel");
            ConditionTab.Focusable = true;
            ConditionTab.IsEnabled = true;

            PersonInfoTab = CreateTabItem("PersonInfoTab", "Сведения о декларанте", new global::Declaration2025.PersonInfoTab(), "PersonInfoTabViewModel");

            TabItem_Income = CreateTabItem("TabItem_Income", "Доходы, полученные в РФ", new IncomeTab(), "IncomeTabViewModel");
            TabItem_Income.IsEnabled = true;

            TabItem_IncomeOut = CreateTabItem("TabItem_IncomeOut", "Доходы за пределами РФ", new IncomeOutTab(), "IncomeOutTabViewModel");
            TabItem_IncomeOut.IsEnabled = false;

            TabItem_Enterprices = CreateTabItem("TabItem_Enterprices", "Предприниматели", new BusinessTabView(), "BusinessTabViewModel");
            TabItem_Enterprices.IsEnabled = false;

            // Вкладки вычетов
            var deductionsTab = new TabControl
            {
                Background = new SolidColorBrush(Color.FromUInt32(0xFFF4F5F5)),
                CornerRadius = new CornerRadius(10, 10, 15, 15)
            };
            TabItem_Construction = CreateTabItem("TabItem_Construction", null, new ConstructionDeductionsTabView(), "ConstructionDeductionsTabViewModel");
            TabItem_Social = CreateTabItem("TabItem_Social", null, new SocialDeductionsTabView(), "SocialDeductionsTabViewModel");
            TabItem_Standart = CreateTabItem("TabItem_Standart", null, new StandartDeductionsTabView(), "StandartDeductionsTabViewModel");
            TabItem_Invest = CreateTabItem("TabItem_Invest", null, new InvestDeductionsTabView(), "InvestDeductionsTabViewModel");
            TabItem_LongTerm = CreateTabItem("TabItem_LongTerm", null, new LongTermDeductionsTabView(), "LongTermDeductionsTabViewModel");
            TabItem_cb = CreateTabItem("TabItem_cb", null, new CBDeductionsTabView(), "CBDeductionsTabViewModel");
            // Sub-tab headers: the cards of MainWindow.cs, plain text where it has none.
            TabItem_Construction.Header = CreatePropertyDeductionHeader();
            TabItem_Social.Header = CreateSocialDeductionHeader();
            TabItem_Standart.Header = CreateStandardDeductionHeader();
            TabItem_Invest.Header = CreateInvestmentDeductionHeader();
            TabItem_LongTerm.Header = CreateCard(new Thickness(5, 15, 5, 15), new TextBlock { Text = "Долгосрочные сбережения", Margin = new Thickness(10) });
            TabItem_cb.Header = CreateCard(new Thickness(5, 15, 5, 15), new TextBlock { Text = "Убытки по ЦБ", Margin = new Thickness(10) });
            deductionsTab.Items.Add(TabItem_Construction);
            deductionsTab.Items.Add(TabItem_Social);
            deductionsTab.Items.Add(TabItem_Standart);
            deductionsTab.Items.Add(TabItem_Invest);
            deductionsTab.Items.Add(TabItem_LongTerm);
            deductionsTab.Items.Add(TabItem_cb);

            TabItem_PayOut = new TabItem { Name = "TabItem_PayOut", Header = "Вычеты", Content = deductionsTab };

            TabItem_ReturnPayment = CreateTabItem("TabItem_ReturnPayment", "Возврат налога", new BankTabView(), "BankTabViewModel");
            TabItem_ReturnPayment.IsEnabled = false;

            TabItem_XML = CreateTabItem("TabItem_XML", "Подготовка справок в XML", new XmlTab(), "XmlTabModel");
            TabItem_XML.IsEnabled = false;

            MenuTab.Items.Add(ConditionTab);
            MenuTab.Items.Add(PersonInfoTab);
            MenuTab.Items.Add(TabItem_Income);
            MenuTab.Items.Add(TabItem_IncomeOut);
            MenuTab.Items.Add(TabItem_Enterprices);
            MenuTab.Items.Add(TabItem_PayOut);
            MenuTab.Items.Add(TabItem_ReturnPayment);
            MenuTab.Items.Add(TabItem_XML);

            foreach (var tab in new[]
                     {
                         ConditionTab, PersonInfoTab, TabItem_Income, TabItem_IncomeOut, TabItem_Enterprices,
                         TabItem_PayOut, TabItem_Construction, TabItem_Social, TabItem_Standart, TabItem_Invest,
                         TabItem_LongTerm, TabItem_cb, TabItem_ReturnPayment, TabItem_XML
                     })
            {
                nameScope.Register(tab.Name!, tab);
            }

            NameScope.SetNameScope(this, nameScope);
            nameScope.Complete();
        }

        // Кнопка панели инструментов с иконкой и подписью
        private static Button CreateToolButton(string commandPath, string iconFile, double iconWidth, string text)
        {
            var content = new StackPanel { Orientation = Orientation.Vertical, VerticalAlignment = VerticalAlignment.Center };
            content.Children.Add(new Image
            {
                Source = new Bitmap(AssetLoader.Open(new Uri("avares://Declaration2025/Assets/" + iconFile))),
                Width = iconWidth,
                Height = 30
            });
            content.Children.Add(new TextBlock
            {
                Text = text,
                VerticalAlignment = VerticalAlignment.Center,
                TextAlignment = TextAlignment.Center
            });

            var button = new Button
            {
                Width = 90,
                Height = 60,
                Margin = new Thickness(5),
                Background = Brushes.White,
                Content = content
            };
            // The command comes from a path binding, so it resolves against the button's inherited
            // DataContext.
            button.Bind(Button.CommandProperty, new Binding(commandPath));
            return button;
        }

        // Вкладка с представлением, привязанным к своей модели
        private static TabItem CreateTabItem(string name, string? header, Control view, string viewModelPath)
        {
            // Binding DataContext by path makes the view's context a property of the window's
            // context, such as IncomeTabViewModel.
            view.Bind(DataContextProperty, new Binding(viewModelPath));
            var tab = new TabItem { Name = name, Content = view };
            // A null header leaves the header unset, so the deduction sub-tabs can be given card
            // headers afterwards.
            if (header != null)
                tab.Header = header;
            return tab;
        }
    }
}
