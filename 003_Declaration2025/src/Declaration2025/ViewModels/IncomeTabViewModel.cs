/*
 * Maintains the income tab of a tax declaration. The tab holds a list of income sources, and each
 * source carries lists of income items at 13%, 15%, 18/20/22% and other rates, plus a list of
 * deductions. The user edits items through modal dialogs, and the per-source totals and
 * withheld-tax amounts sit in page fields on this object. The setter of SourseInfoSelectedIndex is
 * the hub: it writes the page fields back into the previously selected source, then loads the
 * newly selected one. The flags _isInDelete and _isInLoad suppress that write-back while a source
 * is being removed or a whole declaration is being loaded. ValidateSourceInfo, ValidateAndHandle
 * and ShowWarning check the saved data before the user may leave the tab.
 */
using Avalonia.Controls;
using Avalonia.Media;
using Declaration2025.Services;
using Declaration2025.ViewModels.DialogViewModels;
using Declaration2025.Views;
using Declaration2025.Views.Dialogs;
using InputClasses;
using LogicClasses;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Declaration2025.ViewModels
{
    /// <summary>
    /// Per-source totals and withheld sums shown on the page live in nullable fields here and reach
    /// the SourseInfo objects only through SaveSourseInfo. The income and deduction lists, by
    /// contrast, are changed directly on the selected SourseInfo.
    /// </summary>
    public class IncomeTabViewModel : ReactiveObject
    {
        /// <summary>
        /// Supplies the current declaration. GetCurrentDeclarationClass is called at each use
        /// rather than cached, so each method works on whatever declaration the service returns at
        /// that moment.
        /// </summary>
        private readonly IService _service;
        /// <summary>
        /// Gives the main window, which owns every modal dialog here, and gives the income tab
        /// view, whose controls are looked up by name during validation.
        /// </summary>
        private IWindowService _WindowService;

        public IncomeTabViewModel(IService service, IWindowService WindowService)
        {
            _service = service;
            _WindowService = WindowService;

            // The page works on the declaration's own collection, not a copy, so sources added or
            // removed here change the declaration directly.
            SourseInfoList = _service.GetCurrentDeclarationClass().SourseInfoList;
            // No canExecute observable is passed to any command, so the commands do not limit when
            // they run. The methods themselves check list counts, where they check at all.
            AddSourseInfoCommand = ReactiveCommand.Create(() => AddSourseInfo());
            DeleteSourseInfoCommand = ReactiveCommand.Create(() => DeleteSourseInfoItem());
            EditSourseInfoCommand = ReactiveCommand.Create(() => EditSourseInfoItem());
            AddIncome13Command = ReactiveCommand.Create(() => AddIncome13());
            EditIncome13Command = ReactiveCommand.Create(() => EditIncome13());
            CopyIncome13Command = ReactiveCommand.Create(() => CopyIncome13());
            DeleteIncome13Command = ReactiveCommand.Create(() => DeleteIncome13());
            AddIncome15Command = ReactiveCommand.Create(() => AddIncome15());
            EditIncome15Command = ReactiveCommand.Create(() => EditIncome15());
            CopyIncome15Command = ReactiveCommand.Create(() => CopyIncome15());
            DeleteIncome15Command = ReactiveCommand.Create(() => DeleteIncome15());
            AddIncome182022Command = ReactiveCommand.Create(() => AddIncome182022());
            EditIncome182022Command = ReactiveCommand.Create(() => EditIncome182022());
            CopyIncome182022Command = ReactiveCommand.Create(() => CopyIncome182022());
            DeleteIncome182022Command = ReactiveCommand.Create(() => DeleteIncome182022());
            AddIncomeOtherCommand = ReactiveCommand.Create(() => AddIncomeOther());
            EditIncomeOtherCommand = ReactiveCommand.Create(() => EditIncomeOther());
            CopyIncomeOtherCommand = ReactiveCommand.Create(() => CopyIncomeOther());
            DeleteIncomeOtherCommand = ReactiveCommand.Create(() => DeleteIncomeOther());
            AddDeductCommand = ReactiveCommand.Create(() => AddDeduction());
            EditDeductCommand = ReactiveCommand.Create(() => EditDeduction());
            DeleteDeductCommand = ReactiveCommand.Create(() => DeleteDeduction());
            // AddIncomeOther compares TabItem3Text with this "?" marker to choose dialog mode 0
            // instead of 30.
            _tabItem3Text = "?";

            // These captions are written to the backing fields, so no change notification is
            // raised while the object is being constructed.
            _tabItem3SubCaptionText = "Доходы, облагаемые по ставкам, отличным от 13%,"
        + "15%,18%,20%"
        + " и 22% (из справки 2-НДФЛ)";


            _tabItem1SubCaptionText = "Доходы, облагаемые по ставке 13% (из справки 2-НДФЛ" +
                                      ", либо от источников, не являющихся налоговыми агентами)";

            // CanHavePribOrg13 and CanHavePribOrg15 return false at once while this flag is false,
            // so it must be true for the corporate-tax fields to appear at all.
            IsDeductTabVisible = true;
        }

        public ICommand AddSourseInfoCommand { get; }
        public ICommand EditSourseInfoCommand { get; }
        public ICommand DeleteSourseInfoCommand { get; }
        public ICommand AddIncome13Command { get; }

        public ICommand EditIncome13Command { get; }

        public ICommand CopyIncome13Command { get; }

        public ICommand DeleteIncome13Command { get; }
        public ICommand AddIncome15Command { get; }

        public ICommand EditIncome15Command { get; }

        public ICommand CopyIncome15Command { get; }

        public ICommand DeleteIncome15Command { get; }
        public ICommand AddIncome182022Command { get; }

        public ICommand EditIncome182022Command { get; }

        public ICommand CopyIncome182022Command { get; }

        public ICommand DeleteIncome182022Command { get; }
        public ICommand AddIncomeOtherCommand { get; }

        public ICommand EditIncomeOtherCommand { get; }

        public ICommand CopyIncomeOtherCommand { get; }

        public ICommand DeleteIncomeOtherCommand { get; }
        public ICommand AddDeductCommand { get; }

        public ICommand EditDeductCommand { get; }

        public ICommand DeleteDeductCommand { get; }
        private string _tabItem3SubCaptionText;

        public string TabItem3SubCaptionText
        {
            get => _tabItem3SubCaptionText;
            set => this.RaiseAndSetIfChanged(ref _tabItem3SubCaptionText, value);
        }
        private string _tabItem1SubCaptionText;
        public string TabItem1SubCaptionText
        {
            get => _tabItem1SubCaptionText;
            set => this.RaiseAndSetIfChanged(ref _tabItem1SubCaptionText, value);
        }

        private string _tabItem3Text;

        /// <summary>
        /// Besides being displayed, this text selects the dialog mode in AddIncomeOther.
        /// </summary>
        public string TabItem3Text
        {
            get => _tabItem3Text;
            set => this.RaiseAndSetIfChanged(ref _tabItem3Text, value);
        }

        /// <summary>
        /// Определяет: отображается вкладка по вычетам или нет
        /// </summary>
        private bool _isDeductTabVisible;

        /// <summary>
        /// Also gates CanHavePribOrg13 and CanHavePribOrg15, which hide the corporate-tax fields
        /// whenever this is false.
        /// </summary>
        public bool IsDeductTabVisible
        {
            get => _isDeductTabVisible;
            set => this.RaiseAndSetIfChanged(ref _isDeductTabVisible, value);
        }

        /// <summary>
        /// Определяет: отображается ссумма удержанного налога у прибыльной организации по 13% или нет
        /// </summary>
        private bool _isPribOrg13Visible;

        /// <summary>
        /// Recomputed after the 13% list changes and on every switch of source. ClearPage resets it
        /// to false.
        /// </summary>
        public bool IsPribOrg13Visible
        {
            get => _isPribOrg13Visible;
            set => this.RaiseAndSetIfChanged(ref _isPribOrg13Visible, value);
        }

        /// <summary>
        /// Определяет: отображается ссумма удержанного налога у прибыльной организации по 15% или нет
        /// </summary>
        private bool _isPribOrg15Visible;

        /// <summary>
        /// Same rule as IsPribOrg13Visible, computed from the 15% list by CanHavePribOrg15.
        /// </summary>
        public bool IsPribOrg15Visible
        {
            get => _isPribOrg15Visible;
            set => this.RaiseAndSetIfChanged(ref _isPribOrg15Visible, value);
        }

        /// <summary>
        /// Источник
        /// </summary>
        private SourseInfo? _selectedSourseInfo;

        /// <summary>
        /// The source that the Add and Sum methods dereference, so those methods need a selected
        /// source. LoadSourseInfo keeps it equal to SourseInfoList[SourseInfoSelectedIndex],
        /// ClearPage sets it to null, and DeleteSourseInfoItem sets it to null when the last source
        /// is removed.
        /// </summary>
        public SourseInfo? SelectedSourseInfo
        {
            get => _selectedSourseInfo;
            set => this.RaiseAndSetIfChanged(ref _selectedSourseInfo, value);
        }

        private int _income13SelectedIndex;

        /// <summary>
        /// Выбранный харатер дохода 13%
        /// </summary>
        public int Income13SelectedIndex
        {
            get => _income13SelectedIndex;
            // A list control reports -1 when nothing is selected, and this setter stores 0
            // instead. As a result the "!= -1" guard in DeleteIncome13 is met by any stored value.
            set
            {
                if (value == -1) value = 0;

                this.RaiseAndSetIfChanged(ref _income13SelectedIndex, value);
            }
        }

        private bool _enableControls;

        /// <summary>
        /// Выключение/включение элементов, если нет ни одного источника
        /// </summary>
        public bool EnableControls
        {
            get => _enableControls;
            set => this.RaiseAndSetIfChanged(ref _enableControls, value);
        }

        private int _sourseInfoSelectedIndex;

        /// <summary>
        /// Выбранный источник
        /// </summary>
        public int SourseInfoSelectedIndex
        {
            get => _sourseInfoSelectedIndex;
            // Switching source means three steps, in this order: save the page into the old
            // source, record the new index, then load the new source and recompute field
            // visibility. Reading SourseInfoSelectedIndex before RaiseAndSetIfChanged is what
            // makes the save target the old index.
            set
            {
                if (value != -1)
                {
                    // The save is skipped while deleting, because the old index may already point
                    // past the end of the shortened list, and while loading, because the page
                    // fields then belong to no source.
                    if (!_isInDelete && !_isInLoad)
                        this.SaveSourseInfo(SourseInfoSelectedIndex);

                    this.RaiseAndSetIfChanged(ref _sourseInfoSelectedIndex, value);
                    // Loading happens even when the index is unchanged, so writing the same index
                    // again reloads the page from the source.
                    LoadSourseInfo(value);
                    // Indexes the list directly, so any value other than -1 must lie within
                    // 0..Count-1 or this throws.
                    IsPribOrg13Visible = CanHavePribOrg13(SourseInfoList[value]);
                    IsPribOrg15Visible = CanHavePribOrg15(SourseInfoList[value]);
                }
                else
                {
                    // A -1 outside of deletion is ignored, and the page keeps its values. During
                    // DeleteSourseInfoItem it clears every per-source field but keeps
                    // FixedPaymentSum.
                    if (_isInDelete)
                        ClearPage(false);
                }
            }
        }

        /// <summary>
        /// An auto-property with no change notification, so LoadToView raises PropertyChanged by
        /// hand after replacing the collection.
        /// </summary>
        public ObservableCollection<SourseInfo> SourseInfoList { get; set; }

        private decimal? _incomeSum13;

        /// <summary>
        /// Filled by SumIncome13 from the item list, not typed by the user, and saved to the source
        /// as IncomeSum13.
        /// </summary>
        public decimal? IncomeSum13
        {
            get => _incomeSum13;
            set => this.RaiseAndSetIfChanged(ref _incomeSum13, value);
        }

        private decimal? _holdSum13;

        public decimal? HoldSum13
        {
            get => _holdSum13;
            // Any new value, including one set by LoadSourseInfo or ClearPage, returns the
            // highlight to white. This removes the pink marking that ValidateAndHandle applies
            // when income is less than withheld tax.
            set
            {
                this.RaiseAndSetIfChanged(ref _holdSum13, value);
                ColorHoldSum13 = Brushes.White;
            }
        }

        private decimal? _fixedPaymentSum;

        public decimal? FixedPaymentSum
        {
            get => _fixedPaymentSum;
            // Unlike the per-source sums, this value is declaration-wide. It is written straight
            // through to the declaration, with null stored as 0, unless a load is in progress.
            set
            {
                this.RaiseAndSetIfChanged(ref _fixedPaymentSum, value);
                // During LoadToView this setter receives the declaration's own value, so writing
                // it back is skipped.
                if (!_isInLoad)
                    _service.GetCurrentDeclarationClass().FixedPaymentSum = value == null ? 0 : (decimal)value;
            }
        }

        private decimal? _pribOrg13;

        /// <summary>
        /// Saved to the source as CorpIncomeTaxSum. It is shown only when IsPribOrg13Visible is
        /// true.
        /// </summary>
        public decimal? PribOrg13
        {
            get => _pribOrg13;
            set => this.RaiseAndSetIfChanged(ref _pribOrg13, value);
        }

        /// <summary>
        /// Перед удалением источника - сохранять данные не надо (нет такого индекса, ошибка).
        /// </summary>
        private bool _isInDelete;

        /// <summary>
        /// True only inside LoadToView. It stops the SourseInfoSelectedIndex setter from saving
        /// stale page values into a source and stops FixedPaymentSum from writing back to the
        /// declaration.
        /// </summary>
        private bool _isInLoad;

        /// <summary>
        /// Returns a warning text, or an empty string, for the SubtractSum total of 13% and 15%
        /// items whose code pairs are 6014/914 or 6015/915. The total runs across all sources and
        /// is checked after each source. For example, 150 000 in the first source and 80 000 in the
        /// second give 230 000 after the second source, so the message is returned at that point.
        /// </summary>
        public string ShowWarning()
        {
            decimal transferToIIS = 0;

            foreach (SourseInfo SI in SourseInfoList)
            {
                foreach (var income13 in SI.Income13List)
                {
                    if (income13.IncomeCod == "6014" && income13.SubtractCod == "914")
                    {
                        transferToIIS += income13.SubtractSum;
                    }

                    if (income13.IncomeCod == "6015" && income13.SubtractCod == "915")
                    {
                        transferToIIS += income13.SubtractSum;
                    }
                }

                foreach (var income15 in SI.Income15List)
                {
                    if (income15.IncomeCod == "6014" && income15.SubtractCod == "914")
                    {
                        transferToIIS += income15.SubtractSum;
                    }

                    if (income15.IncomeCod == "6015" && income15.SubtractCod == "915")
                    {
                        transferToIIS += income15.SubtractSum;
                    }
                }

                // Because this check sits inside the outer loop, the method returns as soon as the
                // running total passes 210 000. Sources after that point are never examined.
                if (transferToIIS > 210000)
                {
                    return
        "Сумма вычета по процентам по вкладам превышает 210 000 рублей. Проверьте соответствие вклада условиям (абз. 2 п. 1 ст. 214.2 НК РФ)";
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// Runs when a tab selection change is raised. It returns true when validation failed and
        /// the user did not skip it, which keeps the user on the income tab. It returns false when
        /// there are no sources, when the data is valid, when the user skips, or when any exception
        /// is thrown.
        /// </summary>
        public async Task<bool> ValidateAndHandle(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (SourseInfoList.Count > 0)
                {
                    // ValidateSourceInfo reads only the SourseInfo objects, so the page fields
                    // must first be saved into the selected source. Otherwise unsaved edits would
                    // go unchecked.
                    SaveSourseInfo(SourseInfoSelectedIndex);
                    string validationMessage = ValidateSourceInfo();

                    if (!string.IsNullOrEmpty(validationMessage))
                    {
                        _WindowService.GetIncomeTab();
                        var dialog = new ValidateDialogWindow
                        {
                            ValidationMessage = validationMessage
                        };

                        // Awaited, so the steps below run only after the user closes the
                        // validation dialog.
                        await dialog.ShowDialog(_WindowService.GetMainWindow());

                        // IsSkipped comes from the dialog. When it is false, the income tab is
                        // selected again and the selection-change event is marked handled.
                        if (!dialog.IsSkipped)
                        {
                            _WindowService.GetMainWindow().FindControl<TabItem>("TabItem_Income").IsSelected = true;
                            e.Handled = true;

                            // Only the "income less than withheld tax" messages start with this
                            // phrase, so only they lead to a withheld-tax field being highlighted.
                            if (validationMessage.Contains("Общая сумма дохода"))
                            {
                                // Reads the inner tab control's current index. 0 highlights the
                                // 13% field, 1 the 15% field, 2 the 18/20/22% fields and 3 the
                                // other-rate field. Any other index changes nothing.
                                switch (_WindowService.GetIncomeTab().Find<TabControl>("IncomesTabControl").SelectedIndex)
                                {
                                    case 0:
                                        ColorHoldSum13 = new SolidColorBrush(Color.Parse("#ffcbc8"));
                                        break;
                                    case 1:
                                        ColorHoldSum15 = new SolidColorBrush(Color.Parse("#ffcbc8"));
                                        break;
                                    case 2:
                                        ColorHoldSum182022 = new SolidColorBrush(Color.Parse("#ffcbc8"));
                                        break;
                                    case 3:
                                        ColorHoldSumOther = new SolidColorBrush(Color.Parse("#ffcbc8"));
                                        break;
                                    default:
                                        break;
                                }
                            }

                            return true;
                        }
                    }
                }
                // Reached when there are no sources, when validation returned an empty string, or
                // when the user skipped the dialog.
                return false;
            }
            catch (Exception)
            {
                // Any failure, for example a control not found by name, is treated as "do not
                // block".
                return false;
            }
        }
        /// <summary>
        /// Checks each source in list order and returns the message of the first failed rule, or an
        /// empty string when every source passes. Before returning, it selects the failing source,
        /// and it may also pick an income sub-tab or open the source dialog. It relies on values
        /// already saved into the SourseInfo objects.
        /// </summary>
        public string ValidateSourceInfo()
        {
            for (int i = 0; i < SourseInfoList.Count; i++)
            {
                // Доходы не указаны.
                if (SourseInfoList[i].Income13List.Count == 0 &&
                    SourseInfoList[i].Income15List.Count == 0 &&
                    SourseInfoList[i].Income182022List.Count == 0 &&
                    SourseInfoList[i].IncomeOtherList.Count == 0)
                {
                    // Setting the index runs the setter, which saves the page into the previously
                    // selected source and loads source i, so the user sees the offending source.
                    SourseInfoSelectedIndex = i;
                    return "По данному источнику не указаны доходы";
                }

                // Both bases are reset to 0 before use further down, so their values do not carry
                // over from one source to the next.
                decimal BaseSSCDeduct, BaseBaseDeduct;
                bool IsInvestsByNDFLFET = false, IsOtherIncomeByNDFLFET = false;

                // Classifies the 13% and 15% items by code. Any 6014 or 6015 sets the deposit
                // flag, and any other code sets the other flag. Items at 18/20/22% and other rates
                // are not considered.
                foreach (var item in SourseInfoList[i].Income13List)
                    if (item.IncomeCod == "6014" || item.IncomeCod == "6015")
                        IsInvestsByNDFLFET = true;
                    else
                        IsOtherIncomeByNDFLFET = true;

                foreach (var item in SourseInfoList[i].Income15List)
                    if (item.IncomeCod == "6014" || item.IncomeCod == "6015")
                        IsInvestsByNDFLFET = true;
                    else
                        IsOtherIncomeByNDFLFET = true;

                // Доходы в виде процентов по вкладам (код 6014(6015)) должны вводиться в отдельном источнике
                if (IsInvestsByNDFLFET && IsOtherIncomeByNDFLFET)
                {
                    // Reached when one source mixes 6014/6015 items with any other code in its 13%
                    // or 15% lists.
                    SourseInfoSelectedIndex = i;
                    return
                        "Доходы в виде процентов по вкладам (код 6014(6015)) должны вводиться в отдельном источнике";
                }

                // С таких доходов налог к удержанию НЕ УДЕРЖИВАЕТСЯ
                if (IsInvestsByNDFLFET &&
                    SourseInfoList[i].HoldSum13 +
                    SourseInfoList[i].HoldSum15 +
                    SourseInfoList[i].HoldSum18 +
                    SourseInfoList[i].HoldSum20 +
                    SourseInfoList[i].HoldSum22 > 0)
                {
                    // Reached when a source holding 6014/6015 items reports a total greater than 0
                    // across the five withheld sums HoldSum13 through HoldSum22.
                    SourseInfoSelectedIndex = i;
                    return
                        "С дохода в виде процентов по вкладам (код 6014(6015)) налог не мог быть удержан у источника";
                }

                // В таком случае - должен быть указан ОКТМО и ИНН
                if (!IsInvestsByNDFLFET && IsOtherIncomeByNDFLFET &&
                    string.IsNullOrWhiteSpace(SourseInfoList[i].OKTMO) &&
                    string.IsNullOrWhiteSpace(SourseInfoList[i].INN) &&
                    (SourseInfoList[i].HoldSum13 +
                     SourseInfoList[i].HoldSum15 +
                     SourseInfoList[i].HoldSum18 +
                     SourseInfoList[i].HoldSum20 +
                     SourseInfoList[i].HoldSum22) > 0
                   )
                {
                    // Reached when a source has only non-6014/6015 items in its 13% and 15% lists,
                    // some withheld tax, and blank OKTMO and INN. The check runs before the
                    // OKTMO-only rule, so a source missing both gets this message.
                    SourseInfoSelectedIndex = i;
                    // EditSourseInfoItem is async void, so the source dialog is started and this
                    // method returns its message without waiting for the dialog to close.
                    EditSourseInfoItem();
                    return "По данному источнику нужно указать ОКТМО и ИИН (а если источник - ЮЛ, то и КПП)";
                }

                // В таком случае - должен быть указан ОКТМО 
                if (!IsInvestsByNDFLFET && IsOtherIncomeByNDFLFET &&
                    string.IsNullOrWhiteSpace(SourseInfoList[i].OKTMO) &&
                    (SourseInfoList[i].HoldSum13 +
                     SourseInfoList[i].HoldSum15 +
                     SourseInfoList[i].HoldSum18 +
                     SourseInfoList[i].HoldSum20 +
                     SourseInfoList[i].HoldSum22) > 0
                   )
                {
                    // Same conditions as above, except that INN is present and only OKTMO is
                    // blank.
                    SourseInfoSelectedIndex = i;
                    EditSourseInfoItem();
                    return "По данному источнику нужно указать ОКТМО";
                }

                // Сумма удержанного налога не должна превышать общий доход
                if (SourseInfoList[i].IncomeSum13 < SourseInfoList[i].HoldSum13)
                {
                    // Reached when the saved 13% income is less than the 13% withheld tax. The
                    // rate groups are checked in the order 13, 15, other, 18/20/22.
                    // TabControlIncomeSelectedIndex is set to the matching sub-tab, where
                    // ValidateAndHandle later highlights the field.
                    SourseInfoSelectedIndex = i;
                    TabControlIncomeSelectedIndex = 0;
                    return "Общая сумма дохода должна быть больше суммы удержанного налога.";
                }
                if (SourseInfoList[i].IncomeSum15 < SourseInfoList[i].HoldSum15)
                {
                    SourseInfoSelectedIndex = i;
                    TabControlIncomeSelectedIndex = 1;
                    return "Общая сумма дохода должна быть больше суммы удержанного налога.";
                }
                if (SourseInfoList[i].IncomeSumOther < SourseInfoList[i].HoldSumOther)
                {
                    SourseInfoSelectedIndex = i;
                    TabControlIncomeSelectedIndex = 3;
                    return "Общая сумма дохода должна быть больше суммы удержанного налога.";
                }
                // The 18/20/22% group has one income total, which is compared with the sum of its
                // three withheld amounts. For example, income 1 000 against withheld amounts 400 +
                // 300 + 400 = 1 100 fails.
                if (SourseInfoList[i].IncomeSum182022 < (SourseInfoList[i].HoldSum18 + SourseInfoList[i].HoldSum20 + SourseInfoList[i].HoldSum22))
                {
                    SourseInfoSelectedIndex = i;
                    TabControlIncomeSelectedIndex = 2;
                    return "Общая сумма дохода должна быть больше сумм удержанных налогов.";
                }

                // BaseSSCDeduct is the total SubtractSum of this source's SSCDeductList. The 13%
                // and 15% checks below both subtract it.
                BaseSSCDeduct = 0;
                BaseBaseDeduct = 0;
                // здесь складываются суммы вычетов выбранного источника
                foreach (var SSCDeduct in SourseInfoList[i].SSCDeductList)
                    BaseSSCDeduct += SSCDeduct.SubtractSum;

                // здесь выясняется база 8/10 выбранного источника
                foreach (var income13 in SourseInfoList[i].Income13List)
                    if (Common_Func.Is8or10Vid(income13.IncomeCod) && !Common_Func.IsFullNeobl(income13.IncomeCod))
                        BaseBaseDeduct += income13.IncomeSum - income13.SubtractSum;

                // BaseBaseDeduct adds IncomeSum minus SubtractSum over 13% items for which
                // Common_Func.Is8or10Vid returns true and Common_Func.IsFullNeobl returns false.
                // For example, 1 500 000 + 1 000 000 with no subtraction, less deductions of 50
                // 000, gives 2 450 000. That is above 2 400 000, so the check fails.
                if ((BaseBaseDeduct - BaseSSCDeduct) > 2400000)
                {
                    SourseInfoSelectedIndex = i;
                    TabControlIncomeSelectedIndex = 0;
                    return "В данном источнике в разделе 13% суммарная база по видам 008 и 010 превысила 2,4 миллиона"
                        + " рублей. Либо справка 2-НДФЛ некорректно сформирована работодателем, либо данные " +
                             "со справки 2-НДФЛ введены в ПО Декларация с ошибкой";
                }

                // The base is reset here, but the same deduction total is subtracted again for the
                // 15% check against 2 600 000.
                BaseBaseDeduct = 0;

                // здесь выясняется база 8/10 выбранного источника
                foreach (var income15 in SourseInfoList[i].Income15List)
                    if (Common_Func.Is8or10Vid(income15.IncomeCod) && !Common_Func.IsFullNeobl(income15.IncomeCod))
                        BaseBaseDeduct += income15.IncomeSum - income15.SubtractSum;

                if ((BaseBaseDeduct - BaseSSCDeduct) > 2600000)
                {
                    SourseInfoSelectedIndex = i;
                    TabControlIncomeSelectedIndex = 1;
                    return "В данном источнике в разделе 15% суммарная база по видам 008 и 010 превысила 2,6 миллиона"
                        + " рублей. Либо справка 2-НДФЛ некорректно сформирована работодателем, либо данные " +
                             "со справки 2-НДФЛ введены в ПО Декларация с ошибкой";
                }
            }

            // An empty string tells ValidateAndHandle that nothing failed.
            return "";
        }

        private int _tabControlIncomeSelectedIndex;

        /// <summary>
        /// Selects the income sub-tab (0 = 13%, 1 = 15%, 2 = 18/20/22%, 3 = other).
        /// ValidateSourceInfo sets it to point at the failing group.
        /// </summary>
        public int TabControlIncomeSelectedIndex
        {
            get => _tabControlIncomeSelectedIndex;
            set => this.RaiseAndSetIfChanged(ref _tabControlIncomeSelectedIndex, value);
        }

        /// <summary>
        /// Opens the source dialog on the selected source, then copies the six header fields from
        /// the result back onto that same object. The income and deduction lists are untouched. A
        /// null result means the dialog was cancelled, and nothing changes.
        /// </summary>
        private async void EditSourseInfoItem()
        {
            if (SourseInfoList.Count > 0)
            {
                var dialog = new AddEditSourseInfoDialogWindow();
                // The index is captured before the dialog opens, and it is reused after the dialog
                // closes to update the source.
                var item = SourseInfoSelectedIndex;
                dialog.DataContext = new AddEditSourseInfoDialogViewModel
                (
                    dialog,
                    SourseInfoList[item],
                    _service.GetCurrentDeclarationClass().DeclType == TypeDeclEnum.Simple
                );
                // Awaiting the dialog returns control to the UI. The method is async void, so its
                // callers do not wait for it.
                var newSI = await dialog.ShowDialog<SourseInfo?>(_WindowService.GetMainWindow());

                if (newSI != null && item >= 0)
                {
                    // The existing object is updated in place rather than replaced, so its income
                    // lists, sums and deductions are kept.
                    var updatedSourseInfo = SourseInfoList[item];
                    updatedSourseInfo.SourseName = newSI.SourseName;
                    updatedSourseInfo.INN = newSI.INN;
                    updatedSourseInfo.KPP = newSI.KPP;
                    updatedSourseInfo.OKTMO = newSI.OKTMO;
                    updatedSourseInfo.IsPrimaryWork = newSI.IsPrimaryWork;
                    updatedSourseInfo.IsInvestTov = newSI.IsInvestTov;

                    // Removing and reinserting the same object makes the ObservableCollection
                    // raise Remove and Add notifications, so views of the list pick up the changed
                    // header fields.
                    SourseInfoList.RemoveAt(item);
                    SourseInfoList.Insert(item, updatedSourseInfo);

                    // Selecting the index again runs the setter, which saves the page into this
                    // source and reloads it.
                    SourseInfoSelectedIndex = item;
                }
            }
        }

        /// <summary>
        /// Removes the selected source, then selects a neighbour. Removing index 2 of 3 selects
        /// index 1. Removing index 0 of 3 selects the new index 0. Removing the only source clears
        /// SelectedSourseInfo.
        /// </summary>
        private void DeleteSourseInfoItem()
        {
            if (SourseInfoList.Count > 0)
            {
                // While this flag is set, the SourseInfoSelectedIndex setter does not save into
                // the old index, and a -1 written to the index clears the page instead.
                _isInDelete = true;
                var item = SourseInfoSelectedIndex;
                // Whatever the page held for this source is not saved before removal.
                SourseInfoList.RemoveAt(item);

                EnableControls = SourseInfoList.Count != 0;

                // A non-zero index always has an earlier neighbour, so item - 1 is in range after
                // the removal.
                if (item != 0)
                    SourseInfoSelectedIndex = item - 1;
                else
                {
                    if (SourseInfoList.Count > 0) SourseInfoSelectedIndex = item;
                    else SelectedSourseInfo = null;
                }
            }

            // Reset outside the if, so the flag is cleared even when the list was empty.
            _isInDelete = false;
        }

        /// <summary>
        /// Opens the source dialog for a new source. On OK it appends the result and selects it.
        /// Cancel changes nothing except refreshing EnableControls.
        /// </summary>
        public async void AddSourseInfo()
        {
            var dialog = new AddEditSourseInfoDialogWindow();
            dialog.DataContext = new AddEditSourseInfoDialogViewModel
            (
                dialog,
                _service.GetCurrentDeclarationClass().DeclType == TypeDeclEnum.Simple
            );
            var newSI = await dialog.ShowDialog<SourseInfo?>(_WindowService.GetMainWindow());

            if (newSI != null)
            {
                SourseInfoList.Add(newSI);
                _WindowService.GetIncomeTab();
                // Selecting the new last index saves the page into the previously selected index,
                // then loads the new source. Loading also sets SelectedSourseInfo, so the next
                // line only reassigns the same object.
                SourseInfoSelectedIndex = SourseInfoList.Count - 1;
                SelectedSourseInfo = SourseInfoList[SourseInfoSelectedIndex];
            }

            EnableControls = SourseInfoList.Count != 0;
        }

        /// <summary>
        /// Set to pink by ValidateAndHandle and reset to white by any write to HoldSum13.
        /// </summary>
        private IBrush _colorHoldSum13 = Brushes.White;

        public IBrush ColorHoldSum13
        {
            get => _colorHoldSum13;
            set => this.RaiseAndSetIfChanged(ref _colorHoldSum13, value);
        }

        /// <summary>
        /// Adds IncomeSum over every item of the selected source's 13% list. An empty list gives 0,
        /// which LoadSourseInfo later shows as blank.
        /// </summary>
        private void SumIncome13()
        {
            var sumIncome = SelectedSourseInfo.Income13List.Sum(i => i.IncomeSum);
            IncomeSum13 = sumIncome;
        }

        /// <summary>
        /// Opens the income dialog in mode 13, with the declaration type and the source's
        /// IsInvestTov flag. On OK it appends the item, selects it, then recomputes the total and
        /// the 13% corporate-tax visibility.
        /// </summary>
        public async void AddIncome13()
        {
            var dialog = new FlexIncomeDialogWindow();

            dialog.DataContext = new FlexIncomeDialogWindowViewModel
            (
                dialog,
                13,
                _service.GetCurrentDeclarationClass().DeclType,
                SelectedSourseInfo.IsInvestTov
            );

            // A null result means the dialog was cancelled, and nothing is added.
            var newIncome = await dialog.ShowDialog<Income13?>(_WindowService.GetMainWindow());

            if (newIncome != null)
            {
                SelectedSourseInfo.Income13List.Add(newIncome);
                // Selects the new item as the last one in the list. This assumes
                // SelectedSourseInfo and the list entry at SourseInfoSelectedIndex are the same
                // object, which LoadSourseInfo ensures.
                Income13SelectedIndex = SourseInfoList[SourseInfoSelectedIndex].Income13List.Count - 1;
                SumIncome13();
                IsPribOrg13Visible = CanHavePribOrg13(SelectedSourseInfo);
            }
        }

        /// <summary>
        /// Appends a duplicate of the selected 13% item dated one month later, selects it and
        /// recomputes the total. The visibility of the corporate-tax field is not recomputed,
        /// because the copy keeps the same income code.
        /// </summary>
        public void CopyIncome13()
        {
            if (SourseInfoList.Any() && SourseInfoList[SourseInfoSelectedIndex].Income13List.Count > 0)
            {
                var income = SourseInfoList[SourseInfoSelectedIndex].Income13List[Income13SelectedIndex];
                // The month is advanced by one and capped at 12: a month of 5 becomes 6, and a
                // month of 12 stays 12.
                var month = (byte)(income.Month == 12 ? 12 : income.Month + 1);

                // Only the listed properties are copied. Any other property of Income13 keeps the
                // default given by a new object.
                SourseInfoList[SourseInfoSelectedIndex].Income13List.Add(new Income13
                {
                    IncomeCod = income.IncomeCod,
                    IncomeSum = income.IncomeSum,
                    Month = month,
                    SubtractSum = income.SubtractSum,
                    SubtractCod = income.SubtractCod,
                    AgreementPrice = income.AgreementPrice,
                    CadastralNumber = income.CadastralNumber,
                    CadastralPrice = income.CadastralPrice,
                    CadastralMult = income.CadastralMult,
                    AgrNumber = income.AgrNumber,
                    AgrDate = income.AgrDate,
                    TransportCode = income.TransportCode,
                    TransportModel = income.TransportModel,
                    TransportStateRegistrationNumber = income.TransportStateRegistrationNumber
                });

                Income13SelectedIndex = SourseInfoList[SourseInfoSelectedIndex].Income13List.Count - 1;
                SumIncome13();
            }
        }

        /// <summary>
        /// Opens the income dialog on the selected 13% item. On OK it replaces that list slot with
        /// a new Income13 built from the result, keeps the selection and recomputes the total and
        /// the field visibility.
        /// </summary>
        public async void EditIncome13()
        {
            {
                if (SourseInfoList.Any() && SourseInfoList[SourseInfoSelectedIndex].Income13List.Count > 0)
                {
                    var dialog = new FlexIncomeDialogWindow();
                    // This overload takes the existing item instead of a rate, so the dialog edits
                    // that item's values.
                    dialog.DataContext = new FlexIncomeDialogWindowViewModel
                    (
                        dialog,
                        SourseInfoList[SourseInfoSelectedIndex].Income13List[Income13SelectedIndex],
                        SourseInfoList[SourseInfoSelectedIndex].IsInvestTov
                    );
                    var newIncome = await dialog.ShowDialog<Income13?>(_WindowService.GetMainWindow());

                    // The index is read after the dialog closes, and the replacement goes into
                    // that slot.
                    var item = Income13SelectedIndex;
                    if (newIncome != null)
                    {
                        // A fresh object built from the listed properties of the result is stored,
                        // so later edits to the dialog's object do not reach the list.
                        SourseInfoList[SourseInfoSelectedIndex].Income13List[item] = new Income13
                        {
                            IncomeCod = newIncome.IncomeCod,
                            IncomeSum = newIncome.IncomeSum,
                            Month = newIncome.Month,
                            SubtractSum = newIncome.SubtractSum,
                            SubtractCod = newIncome.SubtractCod,
                            AgreementPrice = newIncome.AgreementPrice,
                            CadastralNumber = newIncome.CadastralNumber,
                            CadastralPrice = newIncome.CadastralPrice,
                            CadastralMult = newIncome.CadastralMult,
                            AgrNumber = newIncome.AgrNumber,
                            AgrDate = newIncome.AgrDate,
                            TransportCode = newIncome.TransportCode,
                            TransportModel = newIncome.TransportModel,
                            TransportStateRegistrationNumber = newIncome.TransportStateRegistrationNumber
                        };
                        Income13SelectedIndex = item;
                        // Recomputed because the edited item's sum may have changed. The
                        // visibility check follows because its income code may have changed.
                        SumIncome13();
                        IsPribOrg13Visible = CanHavePribOrg13(SourseInfoList[SourseInfoSelectedIndex]);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the selected 13% item, recomputes the total and the visibility, then selects the
        /// previous item, or the first when index 0 was removed.
        /// </summary>
        private void DeleteIncome13()
        {
            if (SourseInfoList[SourseInfoSelectedIndex].Income13List.Count > 0 && Income13SelectedIndex != -1)
            {
                var item = Income13SelectedIndex;
                // Remove is given the item found at the selected index, so the entry at that
                // position is the one taken out.
                SourseInfoList[SourseInfoSelectedIndex].Income13List.Remove(SourseInfoList[SourseInfoSelectedIndex].Income13List[item]);
                SumIncome13();
                IsPribOrg13Visible = CanHavePribOrg13(SourseInfoList[SourseInfoSelectedIndex]);
                if (item > 0)
                    Income13SelectedIndex = item - 1;
                else
                    Income13SelectedIndex = 0;
            }
        }

        #region Доходы по ставке 15%

        /// <summary>
        /// Same role as ColorHoldSum13, for the 15% withheld sum and sub-tab 1.
        /// </summary>
        private IBrush _colorHoldSum15 = Brushes.White;

        public IBrush ColorHoldSum15
        {
            get => _colorHoldSum15;
            set => this.RaiseAndSetIfChanged(ref _colorHoldSum15, value);
        }

        private int _income15SelectedIndex;

        /// <summary>
        /// Выбранный харатер дохода 15%
        /// </summary>
        public int Income15SelectedIndex
        {
            get => _income15SelectedIndex;
            set
            {
                if (value == -1) value = 0;
                this.RaiseAndSetIfChanged(ref _income15SelectedIndex, value);
            }
        }

        private decimal? _incomeSum15;

        public decimal? IncomeSum15
        {
            get => _incomeSum15;
            set => this.RaiseAndSetIfChanged(ref _incomeSum15, value);
        }

        private decimal? _holdSum15;

        public decimal? HoldSum15
        {
            get => _holdSum15;
            set
            {
                this.RaiseAndSetIfChanged(ref _holdSum15, value);
                ColorHoldSum15 = Brushes.White;
            }
        }

        private decimal? _pribOrg15;

        public decimal? PribOrg15
        {
            get => _pribOrg15;
            set => this.RaiseAndSetIfChanged(ref _pribOrg15, value);
        }

        /// <summary>
        /// Same as SumIncome13, over the 15% list.
        /// </summary>
        private void SumIncome15()
        {
            var sumIncome = SelectedSourseInfo.Income15List.Sum(i => i.IncomeSum);
            IncomeSum15 = sumIncome;
        }


        /// <summary>
        /// Same flow as AddIncome13, with dialog mode 15 and the 15% list.
        /// </summary>
        public async void AddIncome15()
        {
            var dialog = new FlexIncomeDialogWindow();
            dialog.DataContext = new FlexIncomeDialogWindowViewModel
            (
                dialog,
                15,
                _service.GetCurrentDeclarationClass().DeclType,
                SelectedSourseInfo.IsInvestTov
            );
            var newIncome = await dialog.ShowDialog<Income15?>(_WindowService.GetMainWindow());

            if (newIncome != null)
            {
                SelectedSourseInfo.Income15List.Add(newIncome);
                Income15SelectedIndex = SourseInfoList[SourseInfoSelectedIndex].Income15List.Count - 1;
                SumIncome15();
                IsPribOrg15Visible = CanHavePribOrg15(SelectedSourseInfo);
            }
        }

        /// <summary>
        /// Same as CopyIncome13, with the month advanced and capped at 12. Only the seven listed
        /// properties are carried over.
        /// </summary>
        public void CopyIncome15()
        {
            if (SourseInfoList.Any() && SourseInfoList[SourseInfoSelectedIndex].Income15List.Count > 0)
            {
                var income = SourseInfoList[SourseInfoSelectedIndex].Income15List[Income15SelectedIndex];
                var month = (byte)(income.Month == 12 ? 12 : income.Month + 1);
                SourseInfoList[SourseInfoSelectedIndex].Income15List.Add(new Income15
                {
                    IncomeCod = income.IncomeCod,
                    IncomeSum = income.IncomeSum,
                    Month = month,
                    AgrNumber = income.AgrNumber,
                    AgrDate = income.AgrDate,
                    SubtractSum = income.SubtractSum,
                    SubtractCod = income.SubtractCod
                });
                Income15SelectedIndex = SourseInfoList[SourseInfoSelectedIndex].Income15List.Count - 1;
                SumIncome15();
            }
        }

        /// <summary>
        /// Same as EditIncome13 for the 15% list: the slot at the selected index is replaced with a
        /// new Income15 built from the result.
        /// </summary>
        public async void EditIncome15()
        {
            if (SourseInfoList.Any() && SourseInfoList[SourseInfoSelectedIndex].Income15List.Count > 0)
            {
                var dialog = new FlexIncomeDialogWindow();

                dialog.DataContext = new FlexIncomeDialogWindowViewModel
                (
                    dialog,
                    SourseInfoList[SourseInfoSelectedIndex].Income15List[Income15SelectedIndex],
                    SourseInfoList[SourseInfoSelectedIndex].IsInvestTov
                );
                var newIncome = await dialog.ShowDialog<Income15?>(_WindowService.GetMainWindow());

                var item = Income15SelectedIndex;

                if (newIncome != null)
                {
                    SourseInfoList[SourseInfoSelectedIndex].Income15List[item] = new Income15
                    {
                        IncomeCod = newIncome.IncomeCod,
                        IncomeSum = newIncome.IncomeSum,
                        Month = newIncome.Month,
                        AgrNumber = newIncome.AgrNumber,
                        AgrDate = newIncome.AgrDate,
                        SubtractSum = newIncome.SubtractSum,
                        SubtractCod = newIncome.SubtractCod
                    };
                    Income15SelectedIndex = item;
                    SumIncome15();
                    IsPribOrg15Visible = CanHavePribOrg15(SourseInfoList[SourseInfoSelectedIndex]);
                }
            }
        }

        /// <summary>
        /// Same as DeleteIncome13 for the 15% list.
        /// </summary>
        private void DeleteIncome15()
        {
            if (SourseInfoList[SourseInfoSelectedIndex].Income15List.Count > 0 && Income15SelectedIndex != -1)
            {
                var item = Income15SelectedIndex;
                SourseInfoList[SourseInfoSelectedIndex].Income15List.Remove(SourseInfoList[SourseInfoSelectedIndex].Income15List[item]);
                SumIncome15();
                IsPribOrg15Visible = CanHavePribOrg15(SourseInfoList[SourseInfoSelectedIndex]);
                if (item > 0)
                    Income15SelectedIndex = item - 1;
                else
                    Income15SelectedIndex = 0;
            }
        }

        #endregion

        #region Доходы по ставкам 18%, 20%, 22%

        /// <summary>
        /// One highlight is shared by the 18%, 20% and 22% withheld sums, because
        /// ValidateSourceInfo compares their total with one income figure.
        /// </summary>
        private IBrush _colorHoldSum182022 = Brushes.White;

        public IBrush ColorHoldSum182022
        {
            get => _colorHoldSum182022;
            set => this.RaiseAndSetIfChanged(ref _colorHoldSum182022, value);
        }

        private int _income182022SelectedIndex;

        /// <summary>
        /// Выбранный харатер дохода 18-20%
        /// </summary>
        public int Income182022SelectedIndex
        {
            get => _income182022SelectedIndex;
            set
            {
                if (value == -1) value = 0;
                this.RaiseAndSetIfChanged(ref _income182022SelectedIndex, value);
            }
        }

        private decimal? _incomeSum182022;

        public decimal? IncomeSum182022
        {
            get => _incomeSum182022;
            set => this.RaiseAndSetIfChanged(ref _incomeSum182022, value);
        }

        /// <summary>
        /// Each of the three withheld sums in this group resets the shared highlight when it
        /// changes.
        /// </summary>
        private decimal? _holdSum18;

        public decimal? HoldSum18
        {
            get => _holdSum18;
            set
            {
                this.RaiseAndSetIfChanged(ref _holdSum18, value);
                ColorHoldSum182022 = Brushes.White;
            }
        }

        private decimal? _holdSum20;

        public decimal? HoldSum20
        {
            get => _holdSum20;
            set
            {
                this.RaiseAndSetIfChanged(ref _holdSum20, value);
                ColorHoldSum182022 = Brushes.White;
            }
        }

        private decimal? _holdSum22;

        public decimal? HoldSum22
        {
            get => _holdSum22;
            set
            {
                this.RaiseAndSetIfChanged(ref _holdSum22, value);
                ColorHoldSum182022 = Brushes.White;
            }
        }

        /// <summary>
        /// Same as SumIncome13, over the 18/20/22% list.
        /// </summary>
        private void SumIncome182022()
        {
            var sumIncome = SelectedSourseInfo.Income182022List.Sum(i => i.IncomeSum);
            IncomeSum182022 = sumIncome;
        }

        /// <summary>
        /// Opens the dialog in mode 18 for the 18/20/22% list. This group has no corporate-tax
        /// field, so no visibility is recomputed.
        /// </summary>
        public async void AddIncome182022()
        {
            var dialog = new FlexIncomeDialogWindow();
            dialog.DataContext = new FlexIncomeDialogWindowViewModel
            (
                dialog,
                18,
                _service.GetCurrentDeclarationClass().DeclType,
                SelectedSourseInfo.IsInvestTov
            );
            var newIncome = await dialog.ShowDialog<Income182022?>(_WindowService.GetMainWindow());

            if (newIncome != null)
            {
                SelectedSourseInfo.Income182022List.Add(newIncome);
                Income182022SelectedIndex = SourseInfoList[SourseInfoSelectedIndex].Income182022List.Count - 1;

                SumIncome182022();
            }
        }

        /// <summary>
        /// Same as CopyIncome13 for the 18/20/22% list, with the month advanced and capped at 12.
        /// </summary>
        public void CopyIncome182022()
        {
            if (SourseInfoList.Any() && SourseInfoList[SourseInfoSelectedIndex].Income182022List.Count > 0)
            {
                var income = SourseInfoList[SourseInfoSelectedIndex].Income182022List[Income182022SelectedIndex];
                var month = (byte)(income.Month == 12 ? 12 : income.Month + 1);
                SourseInfoList[SourseInfoSelectedIndex].Income182022List.Add(new Income182022
                {
                    IncomeCod = income.IncomeCod,
                    IncomeSum = income.IncomeSum,
                    Month = month,
                    SubtractSum = income.SubtractSum,
                    AgrNumber = income.AgrNumber,
                    AgrDate = income.AgrDate,
                    SubtractCod = income.SubtractCod
                });
                Income182022SelectedIndex = SourseInfoList[SourseInfoSelectedIndex].Income182022List.Count - 1;
                SumIncome182022();
            }
        }

        /// <summary>
        /// Same as EditIncome13 for the 18/20/22% list, without the visibility step.
        /// </summary>
        public async void EditIncome182022()
        {
            if (SourseInfoList.Any() && SourseInfoList[SourseInfoSelectedIndex].Income182022List.Count > 0)
            {
                var dialog = new FlexIncomeDialogWindow();
                dialog.DataContext = new FlexIncomeDialogWindowViewModel
                (
                    dialog,
                    SourseInfoList[SourseInfoSelectedIndex].Income182022List[Income182022SelectedIndex],
                    SourseInfoList[SourseInfoSelectedIndex].IsInvestTov
                );
                var newIncome = await dialog.ShowDialog<Income182022?>(_WindowService.GetMainWindow());

                var item = Income182022SelectedIndex;
                if (newIncome != null)
                {
                    SourseInfoList[SourseInfoSelectedIndex].Income182022List[item] = new Income182022
                    {
                        IncomeCod = newIncome.IncomeCod,
                        IncomeSum = newIncome.IncomeSum,
                        Month = newIncome.Month,
                        AgrNumber = newIncome.AgrNumber,
                        AgrDate = newIncome.AgrDate,
                        SubtractSum = newIncome.SubtractSum,
                        SubtractCod = newIncome.SubtractCod
                    };
                    Income182022SelectedIndex = item;
                    SumIncome182022();
                }
            }
        }

        /// <summary>
        /// Same as DeleteIncome13 for the 18/20/22% list.
        /// </summary>
        private void DeleteIncome182022()
        {
            if (SourseInfoList[SourseInfoSelectedIndex].Income182022List.Count > 0 && Income182022SelectedIndex != -1)
            {
                var item = Income182022SelectedIndex;
                SourseInfoList[SourseInfoSelectedIndex].Income182022List
                    .Remove(SourseInfoList[SourseInfoSelectedIndex].Income182022List[item]);
                SumIncome182022();
                if (item > 0)
                    Income182022SelectedIndex = item - 1;
                else
                    Income182022SelectedIndex = 0;
            }
        }

        #endregion

        #region Иные доходы

        /// <summary>
        /// Highlighted when the other-rate income is less than HoldSumOther, that is, sub-tab 3.
        /// </summary>
        private IBrush _colorHoldSumOther = Brushes.White;

        public IBrush ColorHoldSumOther
        {
            get => _colorHoldSumOther;
            set => this.RaiseAndSetIfChanged(ref _colorHoldSumOther, value);
        }

        private decimal? _holdSumOther;

        public decimal? HoldSumOther
        {
            get => _holdSumOther;
            set
            {
                this.RaiseAndSetIfChanged(ref _holdSumOther, value);
                ColorHoldSumOther = Brushes.White;
            }
        }

        private int _incomeOtherSelectedIndex;

        /// <summary>
        /// Выбранный харатер иных доходов
        /// </summary>
        public int IncomeOtherSelectedIndex
        {
            get => _incomeOtherSelectedIndex;
            set
            {
                if (value == -1) value = 0;
                this.RaiseAndSetIfChanged(ref _incomeOtherSelectedIndex, value);
            }
        }

        private decimal? _incomeSumOther;

        public decimal? IncomeSumOther
        {
            get => _incomeSumOther;
            set => this.RaiseAndSetIfChanged(ref _incomeSumOther, value);
        }

        /// <summary>
        /// Same as SumIncome13, over the other-rate list.
        /// </summary>
        private void SumIncomeOther()
        {
            var sumIncome = SelectedSourseInfo.IncomeOtherList.Sum(i => i.IncomeSum);
            IncomeSumOther = sumIncome;
        }

        /// <summary>
        /// Opens the income dialog for the other-rate list, then appends the result, selects it and
        /// recomputes the total.
        /// </summary>
        public async void AddIncomeOther()
        {
            var dialog = new FlexIncomeDialogWindow();
            // The dialog mode is 0 while TabItem3Text still holds its initial "?" and 30 for any
            // other text.
            var tabID = TabItem3Text == "?" ? 0 : 30;
            dialog.DataContext = new FlexIncomeDialogWindowViewModel
            (
                dialog,
                tabID,
                _service.GetCurrentDeclarationClass().DeclType,
                SelectedSourseInfo.IsInvestTov
            );
            var newIncome = await dialog.ShowDialog<IncomeOther?>(_WindowService.GetMainWindow());

            if (newIncome != null)
            {
                SelectedSourseInfo.IncomeOtherList.Add(newIncome);
                IncomeOtherSelectedIndex = SourseInfoList[SourseInfoSelectedIndex].IncomeOtherList.Count - 1;

                SumIncomeOther();
            }
        }

        /// <summary>
        /// Appends a duplicate of the selected other-rate item and recomputes the total. Unlike the
        /// other Copy methods, no month is set, and HoldSum and TaxRate are carried over.
        /// </summary>
        public void CopyIncomeOther()
        {
            if (SourseInfoList.Any() && SourseInfoList[SourseInfoSelectedIndex].IncomeOtherList.Count > 0)
            {
                var income = SourseInfoList[SourseInfoSelectedIndex].IncomeOtherList[IncomeOtherSelectedIndex];
                var holdsum = income.HoldSum;
                SourseInfoList[SourseInfoSelectedIndex].IncomeOtherList.Add(
                    new IncomeOther
                    {
                        IncomeCod = income.IncomeCod,
                        IncomeSum = income.IncomeSum,
                        HoldSum = holdsum,
                        SubtractSum = income.SubtractSum,
                        SubtractCod = income.SubtractCod,
                        AgreementPrice = income.AgreementPrice,
                        CadastralNumber = income.CadastralNumber,
                        CadastralPrice = income.CadastralPrice,
                        CadastralMult = income.CadastralMult,
                        TransportCode = income.TransportCode,
                        TransportModel = income.TransportModel,
                        AgrNumber = income.AgrNumber,
                        AgrDate = income.AgrDate,
                        TransportStateRegistrationNumber = income.TransportStateRegistrationNumber,
                        TaxRate = income.TaxRate
                    });
                IncomeOtherSelectedIndex = SourseInfoList[SourseInfoSelectedIndex].IncomeOtherList.Count - 1;
                SumIncomeOther();
            }
        }

        /// <summary>
        /// Same as EditIncome13 for the other-rate list. The dialog overload used here also
        /// receives the declaration type and a flag that is true for a simple declaration.
        /// </summary>
        public async void EditIncomeOther()
        {
            if (SourseInfoList.Any() && SourseInfoList[SourseInfoSelectedIndex].IncomeOtherList.Count > 0)
            {
                var dialog = new FlexIncomeDialogWindow();
                dialog.DataContext = new FlexIncomeDialogWindowViewModel
                (
                    dialog,
                    _service.GetCurrentDeclarationClass().DeclType,
                    SourseInfoList[SourseInfoSelectedIndex].IncomeOtherList[IncomeOtherSelectedIndex],
                     _service.GetCurrentDeclarationClass().DeclType == TypeDeclEnum.Simple,
                     SourseInfoList[SourseInfoSelectedIndex].IsInvestTov
                );
                var newIncome = await dialog.ShowDialog<IncomeOther?>(_WindowService.GetMainWindow());

                var item = IncomeOtherSelectedIndex;
                if (newIncome != null)
                {
                    SourseInfoList[SourseInfoSelectedIndex].IncomeOtherList[item] = new IncomeOther
                    {
                        IncomeCod = newIncome.IncomeCod,
                        IncomeSum = newIncome.IncomeSum,
                        HoldSum = newIncome.HoldSum,
                        SubtractSum = newIncome.SubtractSum,
                        SubtractCod = newIncome.SubtractCod,
                        TaxRate = newIncome.TaxRate,
                        TransportCode = newIncome.TransportCode,
                        TransportModel = newIncome.TransportModel,
                        TransportStateRegistrationNumber = newIncome.TransportStateRegistrationNumber,
                        AgreementPrice = newIncome.AgreementPrice,
                        CadastralNumber = newIncome.CadastralNumber,
                        CadastralPrice = newIncome.CadastralPrice,
                        CadastralMult = newIncome.CadastralMult,
                        AgrNumber = newIncome.AgrNumber,
                        AgrDate = newIncome.AgrDate
                    };
                    IncomeOtherSelectedIndex = item;
                    SumIncomeOther();
                }
            }
        }

        /// <summary>
        /// Same as DeleteIncome13 for the other-rate list.
        /// </summary>
        private void DeleteIncomeOther()
        {
            if (SourseInfoList[SourseInfoSelectedIndex].IncomeOtherList.Count > 0 && IncomeOtherSelectedIndex != -1)
            {
                var item = IncomeOtherSelectedIndex;
                SourseInfoList[SourseInfoSelectedIndex].IncomeOtherList.
                    Remove(SourseInfoList[SourseInfoSelectedIndex].IncomeOtherList[item]);
                SumIncomeOther();
                if (item > 0)
                    IncomeOtherSelectedIndex = item - 1;
                else
                    IncomeOtherSelectedIndex = 0;
            }
        }

        #endregion

        #region Применённые вычеты

        private int _deductionSelectedIndex;

        /// <summary>
        /// Like the income indexes, -1 is stored as 0.
        /// </summary>
        public int DeductionSelectedIndex
        {
            get => _deductionSelectedIndex;
            set
            {
                if (value == -1) value = 0;
                this.RaiseAndSetIfChanged(ref _deductionSelectedIndex, value);
            }
        }


        private decimal? _holdSumDeduction;

        public decimal? HoldSumDeduction
        {
            get => _holdSumDeduction;
            set => this.RaiseAndSetIfChanged(ref _holdSumDeduction, value);
        }

        /// <summary>
        /// Opens the dialog in mode 1 with TypeDeclEnum.Simple, whatever the current declaration
        /// type. A non-null result is appended to the selected source's SSCDeductList, which
        /// ValidateSourceInfo subtracts from the 13% and 15% bases.
        /// </summary>
        public async void AddDeduction()
        {
            var dialog = new FlexIncomeDialogWindow();
            dialog.DataContext = new FlexIncomeDialogWindowViewModel
            (
                dialog,
                1,
                TypeDeclEnum.Simple,
                SelectedSourseInfo.IsInvestTov
            );
            var newItem = await dialog.ShowDialog<Deduct?>(_WindowService.GetMainWindow());

            if (newItem != null)
            {
                SelectedSourseInfo.SSCDeductList.Add(newItem);
                DeductionSelectedIndex = SourseInfoList[SourseInfoSelectedIndex].SSCDeductList.Count - 1;
            }
        }

        /// <summary>
        /// Replaces the selected deduction with a new Deduct that carries only SubtractSum and
        /// SubtractCod from the dialog result.
        /// </summary>
        public async void EditDeduction()
        {
            if (SourseInfoList.Any() && SourseInfoList[SourseInfoSelectedIndex].SSCDeductList.Count > 0)
            {
                var dialog = new FlexIncomeDialogWindow();
                dialog.DataContext = new FlexIncomeDialogWindowViewModel
                (
                    dialog,
                    SourseInfoList[SourseInfoSelectedIndex].SSCDeductList[DeductionSelectedIndex]
                );
                var newItem = await dialog.ShowDialog<Deduct?>(_WindowService.GetMainWindow());

                var item = DeductionSelectedIndex;
                if (newItem != null)
                {
                    SourseInfoList[SourseInfoSelectedIndex].SSCDeductList[item] = new Deduct
                    {
                        SubtractSum = newItem.SubtractSum,
                        SubtractCod = newItem.SubtractCod
                    };
                    DeductionSelectedIndex = item;
                }
            }
        }

        /// <summary>
        /// Removes the selected deduction and selects the previous one, or the first.
        /// </summary>
        private void DeleteDeduction()
        {
            if (SourseInfoList[SourseInfoSelectedIndex].SSCDeductList.Count > 0 && DeductionSelectedIndex != -1)
            {
                var item = DeductionSelectedIndex;
                SourseInfoList[SourseInfoSelectedIndex].SSCDeductList.Remove(SourseInfoList[SourseInfoSelectedIndex].SSCDeductList[item]);
                if (item > 0)
                    DeductionSelectedIndex = item - 1;
                else
                    DeductionSelectedIndex = 0;
            }
        }

        #endregion

        /// <summary>
        /// Writes the page's sums and withheld amounts into the source at index, with null stored
        /// as 0. It also writes FixedPaymentSum to the declaration. The index must be in range
        /// whenever the list is not empty.
        /// </summary>
        public void SaveSourseInfo(int index)
        {
            if (SourseInfoList.Count != 0)
            {
                SourseInfoList[index].IncomeSum13 = IncomeSum13 == null ? 0 : (decimal) IncomeSum13;
                SourseInfoList[index].HoldSum13 = HoldSum13 == null ? 0 : (decimal) HoldSum13;

                SourseInfoList[index].IncomeSum182022 = IncomeSum182022 == null ? 0 : (decimal) IncomeSum182022;
                SourseInfoList[index].HoldSum18 = HoldSum18 == null ? 0 : (decimal) HoldSum18;
                SourseInfoList[index].HoldSum20 = HoldSum20 == null ? 0 : (decimal) HoldSum20;
                SourseInfoList[index].HoldSum22 = HoldSum22 == null ? 0 : (decimal) HoldSum22;
                // The page's PribOrg13 and PribOrg15 fields are stored as CorpIncomeTaxSum and
                // CorpIncomeTaxSum15.
                SourseInfoList[index].CorpIncomeTaxSum = PribOrg13 == null ? 0 : (decimal) PribOrg13;

                SourseInfoList[index].IncomeSum15 = IncomeSum15 == null ? 0 : (decimal) IncomeSum15;
                SourseInfoList[index].HoldSum15 = HoldSum15 == null ? 0 : (decimal) HoldSum15;
                SourseInfoList[index].CorpIncomeTaxSum15 = PribOrg15 == null ? 0 : (decimal) PribOrg15;

                SourseInfoList[index].IncomeSumOther = IncomeSumOther == null ? 0 : (decimal)IncomeSumOther;
                SourseInfoList[index].HoldSumOther = HoldSumOther == null ? 0 : (decimal)HoldSumOther;
            }

            // Runs even when there are no sources, because this value belongs to the declaration
            // rather than to any one source.
            _service.GetCurrentDeclarationClass().FixedPaymentSum = FixedPaymentSum == null ? 0 : (decimal) FixedPaymentSum;
        }

        /// <summary>
        /// The reverse of SaveSourseInfo. Each stored 0 becomes null, so the field shows blank
        /// rather than 0. For example, HoldSum13 = 0 loads as null, and 1 200 loads as 1 200. An
        /// empty list leaves the page unchanged.
        /// </summary>
        public void LoadSourseInfo(int index)
        {
            if (SourseInfoList.Count != 0)
            {
                IncomeSum13 = SourseInfoList[index].IncomeSum13 == 0 ? null : SourseInfoList[index].IncomeSum13;
                // Writing the withheld sums here also resets their highlight colours to white.
                HoldSum13 = SourseInfoList[index].HoldSum13 == 0 ? null : SourseInfoList[index].HoldSum13;
                IncomeSum15 = SourseInfoList[index].IncomeSum15 == 0 ? null : SourseInfoList[index].IncomeSum15;
                HoldSum15 = SourseInfoList[index].HoldSum15 == 0 ? null : SourseInfoList[index].HoldSum15;
                IncomeSum182022 = SourseInfoList[index].IncomeSum182022 == 0 ? null : SourseInfoList[index].IncomeSum182022;
                HoldSum18 = SourseInfoList[index].HoldSum18 == 0 ? null : SourseInfoList[index].HoldSum18;
                HoldSum20 = SourseInfoList[index].HoldSum20 == 0 ? null : SourseInfoList[index].HoldSum20;
                HoldSum22 = SourseInfoList[index].HoldSum22 == 0 ? null : SourseInfoList[index].HoldSum22;
                IncomeSumOther = SourseInfoList[index].IncomeSumOther == 0 ? null : SourseInfoList[index].IncomeSumOther;
                HoldSumOther = SourseInfoList[index].HoldSumOther == 0 ? null : SourseInfoList[index].HoldSumOther;
                PribOrg13 = SourseInfoList[index].CorpIncomeTaxSum == 0 ? null : SourseInfoList[index].CorpIncomeTaxSum;
                PribOrg15 = SourseInfoList[index].CorpIncomeTaxSum15 == 0 ? null : SourseInfoList[index].CorpIncomeTaxSum15;

                // Set last, so SelectedSourseInfo always matches the index whose values the page
                // now shows.
                SelectedSourseInfo = SourseInfoList[index];
            }
        }

        /// <summary>
        /// Replaces the page's data with a declaration's. _isInLoad is set around the whole method
        /// so that no setter saves the old page into a source or writes FixedPaymentSum back to the
        /// declaration.
        /// </summary>
        public void LoadToView(DeclarationClass declaration)
        {
            _isInLoad = true;
            // Clears every page field, including FixedPaymentSum, before the new data arrives.
            ClearPage(true);
            this.SourseInfoList.Clear();
            SourseInfoList = declaration.SourseInfoList;
            // Needed because SourseInfoList does not notify on its own when the reference changes.
            this.RaisePropertyChanged(nameof(SourseInfoList));

            // Fills the page from the first source, if there is one.
            LoadSourseInfo(0);

            EnableControls = SourseInfoList.Count != 0;
            if (SourseInfoList.Count > 0)
            {
                // Selecting index 0 loads that source again, and the save step is skipped because
                // _isInLoad is set. Each item index starts at the first entry.
                SourseInfoSelectedIndex = 0;
                Income13SelectedIndex = 0;
                Income15SelectedIndex = 0;
                Income182022SelectedIndex = 0;
                IncomeOtherSelectedIndex = 0;
                DeductionSelectedIndex = 0;
            }

            // Written while _isInLoad is still true, so the value is only shown and not written
            // back.
            FixedPaymentSum = declaration.FixedPaymentSum;
            _isInLoad = false;
        }

        /// <summary>
        /// Clears all per-source fields and hides both corporate-tax fields. FixedPaymentSum is
        /// cleared only when full is true, because it is declaration-wide and deleting a source
        /// must not erase it.
        /// </summary>
        public void ClearPage(bool full)
        {
            SelectedSourseInfo = null;

            IncomeSum13 = null;
            IncomeSum15 = null;
            IncomeSum182022 = null;
            IncomeSumOther = null;

            HoldSum13 = null;
            HoldSum18 = null;
            HoldSum20 = null;
            HoldSum22 = null;
            HoldSum15 = null;
            HoldSumOther = null;

            if (full)
                FixedPaymentSum = null;

            PribOrg13 = null;
            PribOrg15 = null;

            // Hidden here because no source is loaded. LoadSourseInfo does not set these flags, so
            // the SourseInfoSelectedIndex setter recomputes them after each load.
            IsPribOrg13Visible = false;
            IsPribOrg15Visible = false;
        }

        /// <summary>
        /// Проверяет, содержатся ли доходы, по которым может быть удержан налог от прибыли организации,
        /// В таком случае - есть смысл показывать таки поля или нет
        /// </summary>
        private bool CanHavePribOrg13(SourseInfo si)
        {
            // Returns true only when the deduction tab is visible and the source's 13% list holds
            // at least one item with code 1010 or 3031. Otherwise it returns false, including for
            // an empty list.
            bool result = false;
            if (!IsDeductTabVisible) return result;

            // Stops at the first matching item, since one match is enough.
            foreach (var income13 in si.Income13List)
                if (income13.IncomeCod == "1010" || income13.IncomeCod == "3031")
                {
                    result = true;
                    break;
                }

            return result;
        }

        /// <summary>
        /// Проверяет, содержатся ли доходы, по которым может быть удержан налог от прибыли организации,
        /// В таком случае - есть смысл показывать таки поля или нет
        /// </summary>
        private bool CanHavePribOrg15(SourseInfo si)
        {
            // Same rule as CanHavePribOrg13, applied to the 15% list.
            bool result = false;
            if (!IsDeductTabVisible) return result;

            foreach (var income15 in si.Income15List)
                if (income15.IncomeCod == "1010" || income15.IncomeCod == "3031")
                {
                    result = true;
                    break;
                }

            return result;
        }
    }
}
