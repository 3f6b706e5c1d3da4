/*
 * View model for the main window of an income tax declaration editor: it owns the tab view models
 * and binds the toolbar commands to saving and loading `.de5` files, creating a new declaration,
 * exporting XML, previewing or printing through an external program, and opening help. The current
 * declaration lives in the injected service. Saving first writes the condition-tab flags into the
 * declaration's ContentSet bitmask, then commits the selected rows of several tabs and serializes
 * the whole object to indented JSON. Loading puts a declaration into the service, applies its type
 * and ContentSet, and then calls LoadToView on each tab in a fixed order. Preview, print and XML
 * export all require FullValidating to return false before they go on.
 */
using Avalonia.Controls;
using Avalonia.Threading;
using Declaration2025.Views;
using InputClasses;
using LogicClasses;
using System.Net.Http.Json;
using DynamicData;
using Avalonia.Platform.Storage;
using Avalonia.Controls.ApplicationLifetimes;
using System.Diagnostics;
using MsBox.Avalonia;
using System.Runtime.InteropServices.JavaScript;
using System.Net.NetworkInformation;
using System.Security;
using Avalonia;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Metadata;
using MsBox.Avalonia.Enums;
using Newtonsoft.Json;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.SymbolStore;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection.Metadata;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using Avalonia.Controls.Chrome;
using Avalonia.Controls.Presenters;
using Avalonia.Themes.Fluent;
using Declaration2025.ViewModels.DialogViewModels;
using Declaration2025.Views.Dialogs;
using Declaration2025.Services;

namespace Declaration2025.ViewModels
{
    public class MainWindowViewModel : ReactiveObject
    {
        #region Подкомпоненты класса
        /// <summary>
        /// The tab view models are not assigned by this class's constructor. SaveFileAsync,
        /// LoadDeclaration, ChangeDeclType and LaunchApp dereference them, so they have to be set
        /// before any of those run.
        /// </summary>
        public IncomeOutTabViewModel IncomeOutTabViewModel { get; set; }
        public IncomeTabViewModel IncomeTabViewModel { get; set; } //  вкладка источников Доходов
        public ConditionTabViewModel ConditionTabViewModel { get; set; } // Вкладка условий заполнения
        public SocialDeductionsTabViewModel SocialDeductionsTabViewModel { get; set; }
        public StandartDeductionsTabViewModel StandartDeductionsTabViewModel { get; set; }
        public InvestDeductionsTabViewModel InvestDeductionsTabViewModel { get; set; }
        public LongTermDeductionsTabViewModel LongTermDeductionsTabViewModel { get; set; }
        public CBDeductionsTabViewModel CBDeductionsTabViewModel { get; set; }
        public ConstructionDeductionsTabViewModel ConstructionDeductionsTabViewModel { get; set; }
        public BankTabViewModel BankTabViewModel { get; set; }
        public XmlTabModel XmlTabModel { get; set; }
        public PersonInfoTabViewModel PersonInfoTabViewModel { get; set; }
        public BusinessTabViewModel BusinessTabViewModel { get; set; }
        #endregion

        #region Команды кнопок главного окна
        /// <summary>
        /// Команда кнопки Просмотр формы ндфл 3
        /// </summary>
        public ICommand PreviewCommand { get; }
        /// <summary>
        /// Команда кнопки Создать Новый
        /// </summary>
        public ICommand CreateCommand { get; }
        /// <summary>
        /// Команда кнопки Сохранить файл
        /// </summary>
        public ICommand OpenDialogSaveDeclaration { get; }
        /// <summary>
        /// Команда кнопки Открыть файл
        /// </summary>
        public ICommand OpenDialogLoadDeclaration { get; }
        /// <summary>
        /// Команда кнопки Выгрузить xml
        /// </summary>
        public ICommand MakeXML { get; }
        /// <summary>
        /// Команда кнопки Печать
        /// </summary>
        public ICommand OpenPrintForm { get; }
        /// <summary>
        /// Команда кнопки Справка
        /// </summary>
        public ICommand OpenHelpForm { get; }
        /// <summary>
        /// Команда кнопки О программе
        /// </summary>
        public ICommand About { get; }

        #endregion 

        #region Свойства для привязки Вью к ВьюМодели
        /// <summary>
        /// Активация вкладок режима редактирования 
        /// </summary>
        private bool _isTabItemEnabled;
        /// <summary>
        /// Controls whether the editing tabs are enabled. RaiseAndSetIfChanged raises
        /// PropertyChanged only when the new value differs from the stored one.
        /// </summary>
        public bool IsTabItemEnabled
        {
            get
            {
                return _isTabItemEnabled;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _isTabItemEnabled, value);
            }
        }
        #endregion
        /// <summary>
        /// Holds the current DeclarationClass. Save, load, export and preview all read it from here
        /// rather than keeping their own copy.
        /// </summary>
        private IService _service;
        /// <summary>
        /// Gives access to the main window and to specific tab views and view models, which this
        /// class changes directly through FindControl and property setters.
        /// </summary>
        private readonly IWindowService _WindowService;
        /// <summary>
        /// Tabs start enabled. Asynchronous handlers are wrapped with CreateFromTask and
        /// synchronous ones with Create, and each button binds to one of these commands.
        /// </summary>
        public MainWindowViewModel(IService service, IWindowService WindowService)
        {
            _WindowService = WindowService;
            _service = service;
            IsTabItemEnabled = true;
            OpenDialogSaveDeclaration = ReactiveCommand.CreateFromTask(SaveFileAsync);
            OpenDialogLoadDeclaration = ReactiveCommand.CreateFromTask(GetFilePathAndLoad);
            MakeXML = ReactiveCommand.CreateFromTask(UploadXML);
            PreviewCommand = ReactiveCommand.Create(OpenPreWatching);
            CreateCommand = ReactiveCommand.Create(CreateNew);
            OpenPrintForm = ReactiveCommand.Create(OpenPrint);
            About = ReactiveCommand.Create(ShowAbout);
            OpenHelpForm = ReactiveCommand.Create(OpenHelp);

        }
        /// <summary>
        /// Метод для открытия файла Справки
        /// </summary>
        public void OpenHelp()
        {
            // Stays empty if the main module is unavailable. In that case the help file is started
            // without a working directory, and the error message shows an empty path.
            string directory = "";
            var fileName = "Decl2025.chm";
            try 
            {
                // The help file is looked for next to the running executable, so the directory
                // comes from the main module's file name, not from the current directory.
                ProcessModule? mainModule = Process.GetCurrentProcess().MainModule;
                if (mainModule != null)
                {
                    string? d = Path.GetDirectoryName(mainModule.FileName);
                    directory = d ;
                }
                // On Windows the .chm file is handed to the shell, which opens it with whatever
                // program is associated with that extension.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    if (string.IsNullOrWhiteSpace(directory))
                    { Process.Start(new ProcessStartInfo(){ FileName = fileName, UseShellExecute = true}); }
                    else
                    { Process.Start(new ProcessStartInfo(){ FileName = fileName ,WorkingDirectory= directory, UseShellExecute = true}); }
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    // On Linux the external xchm viewer is started with the file name as its
                    // argument, and the executable's directory is used as the working directory
                    // when it is known.
                    if (string.IsNullOrWhiteSpace(directory))
                    { Process.Start(new ProcessStartInfo(){ FileName = "xchm", Arguments = fileName, UseShellExecute = false}); }
                    else
                    { Process.Start(new ProcessStartInfo(){ FileName = "xchm", Arguments = fileName, WorkingDirectory = directory, UseShellExecute = false });}
                }
                else
                { Console.WriteLine("Справка недоступна на этой платформе."); }
            }
            catch (Exception)
            {
                // Any failure to start the help viewer ends up here. That covers both a missing
                // file and a missing viewer, and the message names both possibilities.
                ValidateDialogWindow window = new ValidateDialogWindow();
                window.ValidationMessage = $"Файл {fileName} со Справкой отсутствует по пути {directory}, либо Справка недоступна ввиду отсутствия пакета для работы с файлами .chm ";
                window.Title = "Ошибка";
                window.Button1.Content = "Закрыть";
                window.ShowDialog(_WindowService.GetMainWindow()!);
            }
        }
        /// <summary>
        /// Print and preview share one path and differ only in the mode argument passed to
        /// LaunchApp. A true result from FullValidating stops the action before any file is
        /// written.
        /// </summary>
        private async void OpenPrint()
        {
            
            var window = _WindowService.GetMainWindow();
            if (! await window.FullValidating(window.Sender, window.E))
            {
                await window.ShowWarning();
                await LaunchApp("/print");
            }
        }
        private async void OpenPreWatching()
        {
            // The Sender and E values stored on the main window are passed back into its own
            // validation routine.
            var window = _WindowService.GetMainWindow();
           
            if (!await window.FullValidating(window.Sender, window.E))
            {
                await window.ShowWarning();
                await LaunchApp("/view");
            }
        }
        // метод для создания новой декларации после отображения главного окна
        bool _isLaunch;
        /// <summary>
        /// Waits for the main window to become visible, polling every 10 ms, before showing the
        /// new-declaration dialogs, because those dialogs need a visible owner window. _isLaunch
        /// stays true for the duration so that CreateNew skips its "save first?" prompt.
        /// </summary>
        public async void LaunchCreateNew()
        {
            _isLaunch = true;
            while (!_WindowService.GetMainWindow().IsVisible)
            { await Task.Delay(10); }
            CreateNew();
            _isLaunch = false;
        }
        /// <summary>
        /// Метод для активации вкладок в ходе работы приложения
        /// </summary>
        /// <param name="isEnabled"></param>
        public void SetTabItemEnabled(bool isEnabled)
        {
            // Goes through the IsTabItemEnabled property so that bound views receive the change
            // notification.
            IsTabItemEnabled = isEnabled;
        }
        public void ChangeTitle(string filename)
        {
            // For example, a file saved as return.de5 produces the title "return - Декларация
            // 2025".
            _WindowService.GetMainWindow().Title = $"{filename}" + " - Декларация 2025";
        }
        public void ClearTitle()
        {
            _WindowService.GetMainWindow().Title = "Декларация 2025";
        }
        public bool IsSaved { get; private set; }
        /// <summary>
        /// Sets IsSaved to true only after the file has been written and flushed. It stays false
        /// when the dialog is cancelled or an error occurs, and CreateNew relies on that to abort.
        /// The two catch blocks separate write failures on the chosen path from failures in the
        /// steps before the dialog.
        /// </summary>
        public async Task SaveFileAsync()
        {
            IsSaved = false;
            DeclarationClass declaration = _service.GetCurrentDeclarationClass();
            MainWindow window = _WindowService.GetMainWindow();
            try
            {
                // ContentSet is rebuilt from the condition tab before serializing, so the saved
                // flags always match the checkboxes at save time.
                SaveContentSet(declaration);
                // The selected row of each list tab is committed into the declaration first, so
                // that edits still held only in the tab's fields are included in the file. Each
                // commit runs only when its list is non-empty, because an empty list has no valid
                // selected index.
                if (IncomeOutTabViewModel.CurrencyIncomes.Count > 0)
                { IncomeOutTabViewModel.SaveIncome(declaration.CurrencyIncomeList[IncomeOutTabViewModel.SelectedIndex]); }
                if (IncomeTabViewModel.SourseInfoList.Count > 0)
                { IncomeTabViewModel.SaveSourseInfo(IncomeTabViewModel.SourseInfoSelectedIndex); }
                if (BusinessTabViewModel.BusinessIncomes.Count > 0)
                { BusinessTabViewModel.SaveBusinessIncome(BusinessTabViewModel.BusinessIncomeSelectedIndex); }
                var openfile = new SaveFileDialog() { DefaultExtension = "de5" };
                openfile.Filters = new List<FileDialogFilter>()
                {
                  new FileDialogFilter()
                  { Name = "Declaration Files",
                    Extensions = new List<string>() { "de5" }
                  }
                };
                // A cancelled dialog returns null, and the file write below is then skipped.
                string? result = await openfile.ShowAsync(window);
                if ((result != null) && (!string.IsNullOrEmpty(result)))
                {
                    try
                    {
                        using FileStream fileStream = File.Create(result);
                        string strResults = JsonConvert.SerializeObject(declaration, Formatting.Indented);
                        // UTF8.GetByteCount equals the length of the array from GetBytes, so the
                        // whole serialized text is written and no byte order mark is added.
                        await fileStream.WriteAsync(Encoding.UTF8.GetBytes(strResults), 0, Encoding.UTF8.GetByteCount(strResults));
                        await fileStream.FlushAsync();
                        ChangeTitle(Path.GetFileNameWithoutExtension(result));
                        IsSaved = true;
                    }
                    catch
                    {
                        // Any exception while creating, writing or flushing the file is reported
                        // as a permissions problem on that path.
                        var messageWindow = new ValidateDialogWindow() { ValidationMessage = $"Не хватает прав для записи файла {result}. Попробуйте сохранение в другой каталог или настройте права доступа." };
                        await messageWindow.ShowDialog(window);
                    }
                }
            }
            catch
            {
                var messageWindow = new ValidateDialogWindow() { ValidationMessage = "Неизвестная ошибка при сохранении. Свяжитесть с разработчиком ПО." };
                await messageWindow.ShowDialog(window);
            }
        }
        /// <summary>
        /// Only the first selected path is used. Exceptions from the dialog itself are caught and
        /// dropped without a message.
        /// </summary>
        private async Task GetFilePathAndLoad()
        {
            try
            {
                {
                    var openfile = new OpenFileDialog();
                    openfile.Filters = new List<FileDialogFilter>()
                    {
                        new FileDialogFilter()
                        { Name = "Declaration Files (*.de5)",
                          Extensions = new List<string>() { "de5" }
                        }
                    };
                    var window = _WindowService.GetMainWindow();
                    string[]? result = await openfile.ShowAsync(window);
                    if (result != null)
                    {
                        if (result.Any())
                        {
                            // DeserializeFileAndLoadAsync reports its own failures in a dialog and
                            // does not rethrow, so the title below is updated in either case.
                            DeserializeFileAndLoadAsync(result[0]);
                            ChangeTitle(Path.GetFileNameWithoutExtension(result[0]));
                        }
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Runs synchronously. It reads the whole file, deserializes it with Json.NET into
        /// DeclarationClass, and loads it with isLoaded set to true so that the stored declaration
        /// type is applied. Any failure in reading or parsing shows the broken-structure message.
        /// </summary>
        public void DeserializeFileAndLoadAsync(string filepath)
        {
            try 
            {
                using FileStream fileStream = File.OpenRead(filepath);
                using StreamReader streamReader = new StreamReader(fileStream);
                string strResults = streamReader.ReadToEnd();
                var declaration = JsonConvert.DeserializeObject<DeclarationClass>(strResults);
                LoadDeclaration(declaration,true);
            }
            catch
            {
                ValidateDialogWindow validateDialogWindow = new ValidateDialogWindow() { ValidationMessage = "Нарушена структура de5-файла. Прочесть данные не удалось", Title = "Ошибка" };
                validateDialogWindow.Button1.Content = "Закрыть";
                validateDialogWindow.ShowDialog(_WindowService.GetMainWindow()!);
            }

        }



        /// <summary>
        /// True for the duration of LoadDeclaration and reset to false both on success and in the
        /// catch block. Other code can read it to tell loading apart from user edits.
        /// </summary>
        public bool IsLoaded = false;
        /// <summary>
        /// Метод загрузки данных декларации из файла во ViewModels
        /// </summary>
        /// <param name="declaration">Декларация</param>
        public void LoadDeclaration(DeclarationClass declaration, bool isLoaded)
        {
            // The order matters. The declaration goes into the service first, then its type is
            // applied, then ContentSet is pushed into the condition flags, and only then does each
            // tab read its data through LoadToView. A null declaration skips the service update,
            // then fails in LoadContentSet and ends in the catch branch with the partial-load
            // message.
            try
            {
                IsLoaded = true;
                if (declaration != null)
                {
                    _service.UpdateDeclarationClass(declaration);
                    // When isLoaded is false the caller is ChangeDeclType itself, which already
                    // reset the declaration. Skipping the call here is what prevents the two
                    // methods from calling each other in a loop.
                    if (isLoaded)
                    { ChangeDeclType(declaration.DeclType, isLoaded); }
                }
                
                
                LoadContentSet(declaration);
                XmlTabModel.SelectedType = 0;
                // When the declaration contains currency incomes, the foreign-income controls are
                // enabled and the condition tab's foreign-currency checkbox is ticked directly
                // through the view.
                if (declaration.CurrencyIncomeList.Count !=0)
                {
                    IncomeOutTabViewModel.EnableControls = true;
                    var _check = _WindowService.GetConditionTabView().FindControl<CheckBox>($"Check_ForeignCurrency");
                    _check.IsChecked = true;
                }

                SocialDeductionsTabViewModel.LoadToView(declaration);
                StandartDeductionsTabViewModel.LoadToView(declaration);
                ConstructionDeductionsTabViewModel.LoadToView(declaration);
                InvestDeductionsTabViewModel.LoadToView(declaration);
                LongTermDeductionsTabViewModel.LoadToView(declaration);  
                CBDeductionsTabViewModel.LoadToView(declaration);
                ConditionTabViewModel.LoadToView(declaration);
                PersonInfoTabViewModel.LoadToView(declaration);
                BankTabViewModel.LoadToView(declaration);
                BusinessTabViewModel.LoadToView(declaration);
                IncomeTabViewModel.LoadToView(declaration);
                IncomeOutTabViewModel.LoadToView(declaration);
                IsLoaded = false;
            }
            catch
            {
                // Any exception from the steps above, including one thrown from a tab's
                // LoadToView, ends here. Tabs already loaded keep their data, and IsLoaded is
                // still reset to false.
                ValidateDialogWindow validateDialogWindow = new ValidateDialogWindow() { ValidationMessage = "В процессе чтения данных возникла ошибка. Часть данных не загрузилась. Отправьте ваш файл *.de5  разработчику для анализа ситуации", Title = "Ошибка" };

                validateDialogWindow.Button1.Content = "Закрыть";
                validateDialogWindow.ShowDialog(_WindowService.GetMainWindow()!);
                IsLoaded = false;
            }

        }
        /// <summary>
        /// The About dialog is shown with the main window as its owner. The method returns a
        /// completed task without waiting for the dialog to close.
        /// </summary>
        private  Task ShowAbout()
        {
            var window = new AboutWindow();
            var viewModel = new AboutViewModel(window);
            window.DataContext = viewModel;
            window.ShowDialog<string?>(_WindowService.GetMainWindow()!);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Метод для создания Файлов вывода Xml 
        /// </summary>
        private async Task UploadXML()
        {
            var window = _WindowService.GetMainWindow();
            // FullValidating returning true means the export stops. The declaration is read from
            // the service only after validation passes.
            if (!await window.FullValidating(window.Sender, window.E))
            {
                DeclarationClass declaration = _service.GetCurrentDeclarationClass();
                SvodSum _svSum = new SvodSum();
                SvodSum svSum = _svSum;
                // When MakeSvodSum returns true for a first version (NumberDeclVersion 0) that
                // does not have the Account flag, IsReturnPayment is switched on and validation
                // runs again. If that second check fails, the export is abandoned.
                if ((svSum.MakeSvodSum(declaration))
                && ((declaration.ContentSet & ContentTypeEnum.Account) != ContentTypeEnum.Account)
                && (declaration.NumberDeclVersion == 0))
                {
                    _WindowService.GetConditionTabViewModel().IsReturnPayment = true;
                    if (await window.FullValidating(window.Sender, window.E))
                    { return; }  
                }
                await window.ShowWarning();
                var storageProvider = _WindowService.GetMainWindow().StorageProvider;
                var options = new FolderPickerOpenOptions() { Title = "Выбор каталога", AllowMultiple = false };
                // A cancelled picker yields null or an empty list, and nothing is written in that
                // case.
                var result = await storageProvider.OpenFolderPickerAsync(options);
                if (result != null && (result.Count > 0))
                {
                    String _path = result[0].Path.LocalPath;
                    // A trailing separator is ensured because the folder path is used as a prefix.
                    // For example, /home/u/out becomes /home/u/out/, and the success message then
                    // reads /home/u/out/<name>.xml.
                    if (!_path.EndsWith(Path.DirectorySeparatorChar))
                    { _path += Path.DirectorySeparatorChar; }
                    try
                    {
                        // MakeXML_25_1 returns the file name without its extension, which is why
                        // .xml is appended in the message. Any exception it throws is reported as
                        // a failure to write to the chosen folder.
                        string fname = ExportXML.MakeXML_25_1(declaration, svSum, _path);
                        var messageWindow = new ValidateDialogWindow() { ValidationMessage = $"Создан файл {_path}{fname}.xml", Title = "Сохранение XML" };
                        messageWindow.Button1.Content = "Закрыть";
                        await messageWindow.ShowDialog(_WindowService.GetMainWindow()!);
                    }
                    catch
                    {
                        var messageWindow = new ValidateDialogWindow() { ValidationMessage = $"Не удалось создать файл по указанному пути {_path}. Попробуйте выбрать другой каталог.", Title = "Сохранение XML" };
                        messageWindow.Button1.Content = "Закрыть";
                        await messageWindow.ShowDialog(_WindowService.GetMainWindow()!);
                    }
                }
            }
            
        }

        // метод для сохранения настроек вьюмодели условий
        public void SaveContentSet(DeclarationClass declaration)
        {
            // ContentSet is cleared first and then rebuilt with OR, so flags from earlier saves
            // never linger. For example, IsPhysicalFace and IsReturnPayment being true produces
            // Inquiry | Account.
            declaration.ContentSet = ContentTypeEnum.None;
            var condition = _WindowService.GetConditionTabViewModel();
            if (condition.IsPhysicalFace) 
            { declaration.ContentSet |= ContentTypeEnum.Inquiry; }
            if (condition.IsForeignCurrency)
            { declaration.ContentSet |= ContentTypeEnum.Foreign; }
            if (condition.IsBusinessActivity)
            { declaration.ContentSet |= ContentTypeEnum.Business; }
            if (condition.IsReturnPayment)
            { declaration.ContentSet |= ContentTypeEnum.Account; }
        }
        // метод для загрузки настроек вьюмодели условий
        private void LoadContentSet(DeclarationClass declaration)
        {
            // The reverse of SaveContentSet: each boolean is true only when its own bit is set.
            // For example, Foreign | Business gives IsForeignCurrency and IsBusinessActivity true
            // and the other two false. IsInLoad is true only while these four assignments run.
            var condition = _WindowService.GetConditionTabViewModel();
            condition.IsInLoad = true;
            condition.IsPhysicalFace = (declaration.ContentSet & ContentTypeEnum.Inquiry) == ContentTypeEnum.Inquiry;
            condition.IsForeignCurrency = (declaration.ContentSet & ContentTypeEnum.Foreign) == ContentTypeEnum.Foreign;
            condition.IsBusinessActivity = (declaration.ContentSet & ContentTypeEnum.Business) == ContentTypeEnum.Business;
            condition.IsReturnPayment = (declaration.ContentSet & ContentTypeEnum.Account) == ContentTypeEnum.Account;
            condition.IsInLoad = false;
        }
        /// <summary>
        /// Метод для работы кнопки Новый
        /// </summary>
        public async void CreateNew()
        {
            // The "save first?" prompt appears only for user-initiated creation. During startup
            // LaunchCreateNew sets _isLaunch, so it goes straight to type selection.
            if (!_isLaunch)
            {
                var messageWindow = new ValidateDialogWindow() { ValidationMessage = "Вы хотите сохранить декларацию?" };
                messageWindow.SP_Validate.IsVisible = false;
                messageWindow.SP_Message.IsVisible = true;
                await messageWindow
                .ShowDialog<bool?>(_WindowService.GetMainWindow()!);
                // Yes saves and goes on to create a new declaration only if the save succeeded. Cancel aborts. Any other
                // result goes on without saving.
                switch (messageWindow.Result)
                {
                    case ValidateDialogWindow.ResultEnum.Yes:
                    await SaveFileAsync();
                    if (!IsSaved) { return; }
                    break;
                    case ValidateDialogWindow.ResultEnum.Cancel:
                        return;   // выходим без создания новой декларации
                    default: break;
                }
            }
            // The type chosen in SelectNDFLView drives ChangeDeclType with isLoaded set to false.
            // That replaces the current declaration with a fresh DeclarationClass before the title
            // and the business and income tabs are cleared.
            var selectNDFLViewModel = new SelectNDFLView(_service);
            TypeDeclEnum selectType = await selectNDFLViewModel.ShowDialog<TypeDeclEnum>(_WindowService.GetMainWindow()!);
            ChangeDeclType(selectType,false);
            ClearTitle();
            BusinessTabViewModel.ClearIncomes();
            BusinessTabViewModel.ClearOther();
            _WindowService.GetIncomeTabViewModel().ClearPage(true);
        }

        /// <summary>
        /// Метод переключения типа декларации (резидент, нерезидент, завершение деятельности ИП)
        /// </summary>
        /// <param name="value"></param>
        public void ChangeDeclType(TypeDeclEnum value,bool isLoaded)
        {
            // For a new declaration, an empty DeclarationClass is loaded and then given the chosen
            // type. For a loaded file this step is skipped, so the file's data and its own
            // DeclType are kept.
            if (!isLoaded)
            {
                LoadDeclaration(new DeclarationClass(), isLoaded);  
                _service.GetCurrentDeclarationClass().DeclType = value;
            }
            // выбираем первую вкладку в разделе источники выплат 
            var _sourList = _WindowService.GetIncomeTab().FindControl<TabControl>($"IncomesTabControl");
            _sourList.SelectedIndex = 0;
            //выбираем первую вкладку в  меню
            var mw = _WindowService.GetMainWindow();
            var menu = mw.FindControl<TabControl>("MenuTab");
            menu.SelectedIndex = 0;
            // Simple keeps the PayOut tab and the foreign and physical-person options enabled.
            // NeRez disables PayOut, the foreign option and the deduction tab, and switches the
            // third income tab to the 30% rate. NextYear disables the Income and IncomeOut tabs
            // and forces business activity on. In every case the IncomeOut tab is disabled.
            if (value == TypeDeclEnum.Simple)
            {
                var _t1 = mw.FindControl<TabItem>("TabItem_IncomeOut");
                _t1.IsEnabled = false;
                var _t2 = mw.FindControl<TabItem>("TabItem_PayOut");
                _t2.IsEnabled = true;
                ConditionTabViewModel.IsForeignEnabled = true;
                ConditionTabViewModel.IsPhysicalFaceEnabled = true;
                ConditionTabViewModel.CurrentDeclTypeText = "Вы находитесь в режиме заполнения декларации 3-НДФЛ Резидента.";
                IncomeTabViewModel.IsDeductTabVisible = true; 
                IncomeTabViewModel.TabItem3Text = "?"; 
                IncomeTabViewModel.TabItem3SubCaptionText= "Доходы, облагаемые по ставкам, отличным от 13%,15%,18%,20% и 22% (из справки 2-НДФЛ)";
                IncomeTabViewModel.TabItem1SubCaptionText = "Доходы, облагаемые по ставке 13% (из справки 2-НДФЛ, либо от источников, не являющихся налоговыми агентами)";
            }
            else if (value == TypeDeclEnum.NeRez)
            {
                var _t1 = mw.FindControl<TabItem>("TabItem_IncomeOut");
                _t1.IsEnabled = false;
                var _t2 = mw.FindControl<TabItem>("TabItem_PayOut");
                _t2.IsEnabled = false;
                ConditionTabViewModel.IsForeignEnabled = false;
                // For a new declaration the foreign-currency flag is cleared as well. When a file
                // is loaded, the stored flag is left to LoadContentSet.
                if (!isLoaded) { ConditionTabViewModel.IsForeignCurrency = false; }
                ConditionTabViewModel.IsPhysicalFaceEnabled = true;
                ConditionTabViewModel.CurrentDeclTypeText = "Вы находитесь в режиме заполнения декларации 3-НДФЛ Нерезидента.";
                IncomeTabViewModel.IsDeductTabVisible = false;
                IncomeTabViewModel.TabItem3Text = "30";
                IncomeTabViewModel.TabItem3SubCaptionText = "Доходы, облагаемые по ставке 30% (из справки 2-НДФЛ, либо от источников, не являющихся налоговыми агентами)";
                IncomeTabViewModel.TabItem1SubCaptionText = "Доходы, облагаемые по ставке 13% (из справки 2-НДФЛ)";
            }
            else if (value == TypeDeclEnum.NextYear)
            {
                var _t1 = mw.FindControl<TabItem>("TabItem_IncomeOut");
                _t1.IsEnabled = false;
                var _t2 = mw.FindControl<TabItem>("TabItem_Income");
                _t2.IsEnabled = false;
                var _t3 = mw.FindControl<TabItem>("TabItem_PayOut");
                _t3.IsEnabled = true;
                ConditionTabViewModel.IsForeignEnabled = false;
                if (!isLoaded) { ConditionTabViewModel.IsForeignCurrency = false; }
                ConditionTabViewModel.IsPhysicalFaceEnabled = false;
                // As with the foreign flag, the physical-person flag is cleared only for a new
                // declaration. Business activity is set to true in both cases.
                if (!isLoaded) { ConditionTabViewModel.IsPhysicalFace = false; }
                ConditionTabViewModel.IsBusinessActivity = true;
                ConditionTabViewModel.CurrentDeclTypeText = "Вы находитесь в режиме заполнения декларации 3-НДФЛ при завершении деятельности ИП.";
                IncomeTabViewModel.TabItem3SubCaptionText = "Доходы, облагаемые по ставкам, отличным от 13%,15%,18%,20% и 22% (из справки 2-НДФЛ)";  
            }
        }

        /// <summary>
        /// Метод для просмотра деклараци в окне и печати декларации 
        /// </summary>
        private async Task LaunchApp(String type)
        {
            // The selected business income row is committed first so that its unsaved edits are
            // included in the temporary XML.
            if (BusinessTabViewModel.BusinessIncomes.Count > 0)
            { BusinessTabViewModel.SaveBusinessIncome(BusinessTabViewModel.BusinessIncomeSelectedIndex); }
            try
            {
                DeclarationClass declaration = _service.GetCurrentDeclarationClass();
                var _svSum = new SvodSum();
                var svSum = _svSum;
                var window = _WindowService.GetMainWindow();
                // The same check as in UploadXML. IsReturnPayment may be switched on here, and a
                // failed revalidation ends the preview without writing any file.
                if ((svSum.MakeSvodSum(declaration))
                && ((declaration.ContentSet & ContentTypeEnum.Account) != ContentTypeEnum.Account)
                && (declaration.NumberDeclVersion == 0))
                {
                    _WindowService.GetConditionTabViewModel().IsReturnPayment = true;
                    if (await window.FullValidating(window.Sender, window.E))
                    { return; }
                }
                // The temporary XML goes into a temp folder under the user's profile, which is
                // created if missing, and is passed to the viewer by full path.
                String TempDirectory = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                if (!Directory.Exists(Path.Combine(TempDirectory, "temp")))
                { Directory.CreateDirectory(Path.Combine(TempDirectory, "temp")); }
                string fname = ExportXML.MakeXML_25_1(_service.GetCurrentDeclarationClass(), svSum, Path.Combine(TempDirectory, "temp") + Path.DirectorySeparatorChar);
                // The main window is disabled while ViewFile blocks waiting for the external
                // program, and the finally block re-enables it whether the viewer succeeds or
                // throws.
                _WindowService.GetMainWindow().IsEnabled = false;
                string fullfilename = Path.Combine(TempDirectory, "temp", fname + ".xml");
                ViewFile(fullfilename, type);
            }
            catch (Exception e)
            {
                // Exceptions from XML creation and from ViewFile, such as a missing viewer or a
                // non-zero exit code, are shown to the user with their own message text.
                var messageWindow = new ValidateDialogWindow() { ValidationMessage = $"{e.Message}", Title = "Ошибка" };
                messageWindow.Button1.Content = "Закрыть";
                await messageWindow.ShowDialog(_WindowService.GetMainWindow()!);
            }
            finally
            {
                _WindowService.GetMainWindow().IsEnabled = true;
            }
        }


        /// <summary>
        /// Runs the external viewer synchronously and returns only after it exits. It throws
        /// FileNotFoundException for a missing data file or viewer, NotSupportedException on
        /// platforms other than Windows and Linux, and a plain Exception when the viewer exits with
        /// a non-zero code.
        /// </summary>
        public void ViewFile(string filePath, string type)
        {
            // Проверка, что файл существует
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("Отсутствует файл данных или доступ к нему " + filePath);
            }
            string appPath;
            // UTF-16 on Windows and UTF-8 on Linux. The same encoding is set for the redirected
            // streams and passed to the child as /output-encoding:utf-16 or
            // /output-encoding:utf-8, so both sides read the streams the same way.
            Encoding enc = Encoding.Unicode;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // BaseDirectory ends with a separator, so the viewer is expected to sit right next
                // to the application's files, with an .exe name only on Windows.
                appPath = AppDomain.CurrentDomain.BaseDirectory + "PrintNdPdf417App.exe";
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                appPath = AppDomain.CurrentDomain.BaseDirectory + "PrintNdPdf417App";
                enc = Encoding.UTF8;
            }
            else
            {
                throw new NotSupportedException("Операционная система не поддерживается.#3");
            }
            if (!File.Exists(appPath))
            {
                throw new FileNotFoundException("Отсутствует программа просмотра или доступ к ней " + appPath);
            }
            var startInfo = new ProcessStartInfo
            {
                ErrorDialog = true,
                FileName = $"{appPath}",
                UseShellExecute = false,
                CreateNoWindow = false,
                WindowStyle = ProcessWindowStyle.Normal,
                StandardInputEncoding = enc,
                StandardErrorEncoding = enc,
                StandardOutputEncoding = enc,
                RedirectStandardInput = true,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };
            // ArgumentList passes each value as a separate argument, so a path containing spaces
            // arrives intact. The order is data file, then mode (/view or /print), then encoding.
            startInfo.ArgumentList.Add($"{filePath}");
            startInfo.ArgumentList.Add($"{type}");
            startInfo.ArgumentList.Add($"/output-encoding:{enc.WebName}");
            using (Process process = new Process() { StartInfo = startInfo })
            {
                process.Start();
                // Blocks the calling thread, which is the UI thread when called from LaunchApp,
                // until the viewer closes.
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                  // On failure, the first line and the remainder of standard error are read but
                  // not used. The exception message is the second line of the viewer's error
                  // output.
                  String txt = process.StandardError.ReadLine();
                  String txt2 = process.StandardError.ReadLine();
                  String txt1 = process.StandardError.ReadToEnd();
                  throw new Exception($"{txt2}");
                }
            }
        }


    }
}
