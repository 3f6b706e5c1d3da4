/*
 * Backs the construction property deduction tab. It keeps a display list of construction objects,
 * recalculates capped totals from them, and writes each edited value straight through to the
 * declaration's ConstructionDeduct section. The objects themselves live in the list on
 * _service.GetCurrentDeclarationClass(), and ConstructionItems holds one label per object at the
 * same index, so add, edit and delete change both lists together. After each list change, CountSum
 * recomputes the totals and enables or clears the dependent field groups, and CanAdd decides
 * whether another object may be added. LoadToView fills the tab from a declaration, while
 * ValidateFields, ShowWarning and ValidateAndHandle check the entered sums before the user leaves
 * the tab.
 */
using Avalonia.Controls;
using Avalonia.Media;
using Declaration2025.Services;
using Declaration2025.Views.Dialogs;
using InputClasses;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia.Controls.Primitives;
using System.Threading.Tasks;
using System.Windows.Input;
using Declaration2025.ViewModels.DialogViewModels;
using Avalonia.Media.Imaging;

namespace Declaration2025.ViewModels
{
    public class ConstructionDeductionsTabViewModel : ReactiveObject
    {
        private readonly MainWindowViewModel _mainWindowViewModel;
        private readonly IWindowService _windowService;
        private readonly IService _service;
        private readonly Window _mainWindow;
        /// <summary>
        /// Display labels, one per construction object, in the same order as
        /// ConstructionObjectsList; the index of a label is used as the index into that list.
        /// </summary>
        private ObservableCollection<string> _constructionItems;
        /// <summary>
        /// Target of each setter's write-through; taken from the service in the constructor and
        /// replaced at the end of LoadToView.
        /// </summary>
        private DeclarationClass _declaration;
        private bool _enableControls;
        /// <summary>
        /// Enables the totals and simplified-deduction group; turning it off clears those fields
        /// through Clear2.
        /// </summary>
        private bool _enableControls2;
        /// <summary>
        /// Enables the previous-years group; turning it off clears those fields through Clear3.
        /// </summary>
        private bool _enableControls3;
        private bool _enableAdd;
        private int _selectedConstructionIndex;
        private String _selectedConstructionItem;
        private bool _isPensioner;
        private decimal? _totalSum;
        private decimal? _totalCreditSum;
        private decimal? _lastYearsSum;
        private decimal? _lastYearsCreditSum;
        private decimal? _simplifiedDeductSum;
        private decimal? _simplifiedCreditDeductSum;
        private decimal? _simplifiedReturnSum;
        private decimal? _simplifiedCreditReturnSum;
        /// <summary>
        /// Background brushes of the four simplified-sum inputs. ValidateAndHandle turns one light
        /// red to mark an error, and the matching sum setter resets it to white on the next edit.
        /// </summary>
        private IBrush _colorSimplifiedDeductSum = Brushes.White;
        private IBrush _colorSimplifiedCreditDeductSum = Brushes.White;
        private IBrush _colorSimplifiedReturnSum = Brushes.White;
        private IBrush _colorSimplifiedCreditReturnSum = Brushes.White;
        /// <summary>
        /// True while LoadToView runs, so ClearAll only empties the display list and leaves the
        /// declaration's objects and sums untouched.
        /// </summary>
        private bool _inLoad;

        /// <summary>
        /// _declaration must be non-null before any property setter runs, because each setter
        /// writes into it; it is read from the service as the last step here.
        /// </summary>
        public ConstructionDeductionsTabViewModel(IService service, MainWindowViewModel mainWindowViewModel, Window window, Declaration2025.Services.IWindowService windowService)
        {
            _service = service;
            _mainWindow = window;
            _windowService = windowService;
            _mainWindowViewModel = mainWindowViewModel;
            _selectedConstructionItem = string.Empty;
            _constructionItems = new ObservableCollection<string>();

            //Add Command
            AddConstructionItemCommand = ReactiveCommand.Create(AddConstructionItem);

            //Edit Command
            EditConstructionItemCommand = ReactiveCommand.Create(EditConstructionItem);

            //Delete Command
            DeleteConstructionItemCommand = ReactiveCommand.Create(DeleteConstructionItem);

            _declaration = _service.GetCurrentDeclarationClass();
        }

        public ICommand EditConstructionItemCommand { get; }
        public ICommand AddConstructionItemCommand { get; }
        public ICommand DeleteConstructionItemCommand { get; }

        /// <summary>
        /// Sets _inLoad so that ClearAll, called here and from the EnableControls setter, only
        /// empties the labels; otherwise turning EnableControls off would wipe the object list
        /// being loaded.
        /// </summary>
        public void LoadToView(DeclarationClass declaration)
        {
            _inLoad = true;
            ClearAll();

            // If the section is off, the setter clears the labels and resets IsPensioner and
            // EnableAdd, and none of the stored sums below are read.
            EnableControls = declaration.IsConstructionDeducts;
            if (EnableControls)
            {
                IsPensioner = declaration.ConstructionDeduct.IsPensioner;
                // Stored zeros are shown as empty fields; the setters map null back to zero, so a
                // round trip keeps the stored value.
                LastYearsSum = declaration.ConstructionDeduct.LastYearsSum == 0 ? null : declaration.ConstructionDeduct.LastYearsSum;
                LastYearsCreditSum = declaration.ConstructionDeduct.LastYearsCreditSum == 0 ? null : declaration.ConstructionDeduct.LastYearsCreditSum;
                SimplifiedDeductSum = declaration.ConstructionDeduct.SimplifiedDeductSum == 0 ? null : declaration.ConstructionDeduct.SimplifiedDeductSum;
                SimplifiedCreditDeductSum = declaration.ConstructionDeduct.SimplifiedCreditDeductSum == 0 ? null : declaration.ConstructionDeduct.SimplifiedCreditDeductSum;
                SimplifiedReturnSum = declaration.ConstructionDeduct.SimplifiedReturnSum == 0 ? null : declaration.ConstructionDeduct.SimplifiedReturnSum;
                SimplifiedCreditReturnSum = declaration.ConstructionDeduct.SimplifiedCreditReturnSum == 0 ? null : declaration.ConstructionDeduct.SimplifiedCreditReturnSum;
                // Labels are built from the service's current declaration, not from the argument,
                // so they match the argument only when it is that same object.
                foreach (var item in _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList)
                {
                    ConstructionItems.Add(ToStr(item.ObjectName) + " " + item.ObjectNumber);
                }

                // Recomputes totals and group switches from the loaded objects before deciding
                // whether another object may be added.
                CountSum();
                EnableAdd = CanAdd();
            }
            _inLoad = false;
            // Assigned only now, so the setters above wrote into the instance _declaration held on
            // entry.
            _declaration = declaration;
        }

        /// <summary>
        /// Master switch of the tab. Turning it off empties the objects and sums (outside a load),
        /// clears IsPensioner and blocks adding; turning it on re-evaluates CanAdd.
        /// </summary>
        public bool EnableControls
        {
            get { return _enableControls; }
            set
            {
                if (!value)
                {
                    ClearAll();
                    IsPensioner = false;
                    EnableAdd = false;
                }
                else
                {
                    EnableAdd = CanAdd();
                }
                // The side effects above run before the field changes, and IsConstructionDeducts
                // is written even when the value is unchanged.
                this.RaiseAndSetIfChanged(ref _enableControls, value);
                _declaration.IsConstructionDeducts = value;
            }
        }

        public bool EnableControls2
        {
            get { return _enableControls2; }
            set
            {
                if (!value)
                {
                    Clear2();
                }
                this.RaiseAndSetIfChanged(ref _enableControls2, value);
            }
        }

        public bool EnableControls3
        {
            get { return _enableControls3; }
            set
            {
                if (!value)
                {
                    Clear3();
                }
                this.RaiseAndSetIfChanged(ref _enableControls3, value);
            }
        }

        public bool EnableAdd
        {
            get { return _enableAdd; }
            set { this.RaiseAndSetIfChanged(ref _enableAdd, value); }
        }

        /// <summary>
        /// Written through to the declaration. When cleared, any act or registration date later
        /// than the last second of 2025 is moved back to that second, e.g. an ActDate in 2026.
        /// CountSum then reruns because the pensioner flag alone can enable the previous-years
        /// group.
        /// </summary>
        public bool IsPensioner
        {
            get { return _isPensioner; }
            set
            {
                this.RaiseAndSetIfChanged(ref _isPensioner, value);
                _declaration.ConstructionDeduct.IsPensioner = value;

                //Проверка дат на то, что дата не должны выходить за рамки 2025 года
                if (!value)
                {
                    // Only objects in the service's current declaration are adjusted, in place.
                    foreach (var CObj in _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList)
                    {
                        DateTime DateTemp = new DateTime(2025, 12, 31, 23, 59, 59);
                        if (CObj.RegRightDate > DateTemp)
                        {
                            CObj.RegRightDate = DateTemp;
                        }
                        if (CObj.ActDate > DateTemp)
                        {
                            CObj.ActDate = DateTemp;
                        }
                    }
                }

                CountSum();
            }
        }

        public string SelectedConstructionItem
        {
            get { return _selectedConstructionItem; }
            set { this.RaiseAndSetIfChanged(ref _selectedConstructionItem, value); }
        }

        /// <summary>
        /// Computed by CountSum, not typed; null is stored as 0 in the declaration. TotalCreditSum
        /// below works the same way.
        /// </summary>
        public decimal? TotalSum
        {
            get { return _totalSum; }
            set
            {
                this.RaiseAndSetIfChanged(ref _totalSum, value);
                _declaration.ConstructionDeduct.TotalSum = value ?? default;
            }
        }

        public decimal? TotalCreditSum
        {
            get { return _totalCreditSum; }
            set
            {
                this.RaiseAndSetIfChanged(ref _totalCreditSum, value);
                _declaration.ConstructionDeduct.TotalCreditSum = value ?? default;
            }
        }

        /// <summary>
        /// Previous-years amount: shown empty for zero, stored as zero for null, and cleared by
        /// Clear3 when the previous-years group turns off.
        /// </summary>
        public decimal? LastYearsSum
        {
            get { return _lastYearsSum; }
            set
            {
                this.RaiseAndSetIfChanged(ref _lastYearsSum, value);
                _declaration.ConstructionDeduct.LastYearsSum = value ?? default;
            }
        }

        public decimal? LastYearsCreditSum
        {
            get { return _lastYearsCreditSum; }
            set
            {
                this.RaiseAndSetIfChanged(ref _lastYearsCreditSum, value);
                _declaration.ConstructionDeduct.LastYearsCreditSum = value ?? default;
            }
        }

        public IBrush ColorSimplifiedDeductSum
        {
            get => _colorSimplifiedDeductSum;
            set => this.RaiseAndSetIfChanged(ref _colorSimplifiedDeductSum, value);
        }

        public IBrush ColorSimplifiedCreditDeductSum
        {
            get => _colorSimplifiedCreditDeductSum;
            set => this.RaiseAndSetIfChanged(ref _colorSimplifiedCreditDeductSum, value);
        }
        public IBrush ColorSimplifiedReturnSum
        {
            get => _colorSimplifiedReturnSum;
            set => this.RaiseAndSetIfChanged(ref _colorSimplifiedReturnSum, value);
        }

        public IBrush ColorSimplifiedCreditReturnSum
        {
            get => _colorSimplifiedCreditReturnSum;
            set => this.RaiseAndSetIfChanged(ref _colorSimplifiedCreditReturnSum, value);
        }

        /// <summary>
        /// Every set, even to the same value, resets the error brush that ValidateAndHandle may
        /// have set; the three setters below do the same for their own fields.
        /// </summary>
        public decimal? SimplifiedDeductSum
        {
            get { return _simplifiedDeductSum; }
            set
            {
                this.RaiseAndSetIfChanged(ref _simplifiedDeductSum, value);
                _declaration.ConstructionDeduct.SimplifiedDeductSum = value ?? default;
                ColorSimplifiedDeductSum = Brushes.White;
            }
        }

        public decimal? SimplifiedCreditDeductSum
        {
            get { return _simplifiedCreditDeductSum; }
            set
            {
                this.RaiseAndSetIfChanged(ref _simplifiedCreditDeductSum, value);
                _declaration.ConstructionDeduct.SimplifiedCreditDeductSum = value ?? default;
                ColorSimplifiedCreditDeductSum = Brushes.White;
            }
        }

        public decimal? SimplifiedReturnSum
        {
            get { return _simplifiedReturnSum; }
            set
            {
                this.RaiseAndSetIfChanged(ref _simplifiedReturnSum, value);
                _declaration.ConstructionDeduct.SimplifiedReturnSum = value ?? default;
                ColorSimplifiedReturnSum = Brushes.White;
            }
        }

        public decimal? SimplifiedCreditReturnSum
        {
            get { return _simplifiedCreditReturnSum; }
            set
            {
                this.RaiseAndSetIfChanged(ref _simplifiedCreditReturnSum, value);
                _declaration.ConstructionDeduct.SimplifiedCreditReturnSum = value ?? default;
                ColorSimplifiedCreditReturnSum = Brushes.White;
            }
        }

        public ObservableCollection<string> ConstructionItems
        {
            get => _constructionItems;
            set => this.RaiseAndSetIfChanged(ref _constructionItems, value);
        }

        /// <summary>
        /// A cleared selection (-1) is stored as 0, so the first row counts as selected whenever
        /// the list is non-empty. The label at the new index is copied into
        /// SelectedConstructionItem, which Edit and Delete check, and this happens only when there
        /// is at least one row.
        /// </summary>
        public int SelectedConstructionIndex
        {
            get { return _selectedConstructionIndex; }
            set
            {
                int newValue = value == -1 ? 0 : value;
                this.RaiseAndSetIfChanged(ref _selectedConstructionIndex, newValue);
                if (ConstructionItems.Count > 0)
                {
                    SelectedConstructionItem = ConstructionItems[newValue];
                }
            }
        }

        /// <summary>
        /// Classifies the existing objects into a state from 0 to 5 and forbids adding only in
        /// state 5. Each object runs three checks in order. An investment one (PriceSum above zero,
        /// both years after 2014) moves 0→1, 2→3 and 4→5. One with interest (CreditSum above zero)
        /// moves 0→2, 1→3 and 4→5. An old one (either year before 2014) moves 0→4 and any other
        /// state to 5.
        /// </summary>
        private bool CanAdd()
        {
            int count = 0;
            //Проверяем объекты уже введенные пользователем:
            // 0 - Объекты ни одного типа
            // 1 - Есть инвестиционные объекты
            // 2 - Есть НЕ инвестиционны объекты
            // 3 - Есть как инвестиционные так и НЕ инвестиционные объекты
            // 4 - Есть объект где дата Создание или Регистрации ранее 2014-го года
            // 5 - Есть инвестиционный объект и объект НЕ регистрации созданный в 2013-году и раннее - больше ввести нельзя

            //Перебираем все объекты и сравниваем
            foreach (var obj in _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList)
            {
                //Инвестиционные
                if (obj.PriceSum > 0m)
                {
                    // Years of exactly 2014 fall into neither this branch nor the old-object
                    // branch below.
                    if (obj.ActDate.Year > 2014)
                    {
                        if (obj.RegRightDate.Year > 2014)
                        {
                            switch (count)
                            {
                                case 0:
                                    count = 1;
                                    break;
                                case 2:
                                    count = 3;
                                    break;
                                case 4:
                                    count = 5;
                                    break;

                            }
                            // This break leaves the foreach, not the switch: state 5 is final.
                            if (count == 5) break;
                        }

                    }
                }
                //НЕ инвестиционные
                if (obj.CreditSum > 0m)
                {
                    // Example: a single object with CreditSum 50,000 and ActDate in 2010 goes 0→2
                    // here and then 2→5 in the old-object check, so nothing more may be added.
                    switch (count)
                    {
                        case 0:
                            count = 2;
                            break;
                        case 1:
                            count = 3;
                            break;
                        case 4:
                            count = 5;
                            break;
                    }
                    if (count == 5) break;
                }
                //Старые
                if (obj.ActDate.Year < 2014 || obj.RegRightDate.Year < 2014)
                {
                    //Переход к 4 варианту
                    if (count == 0)
                    {
                        // A first old object only marks state 4; a second old object, or an old
                        // object after any other state, ends the scan at 5.
                        count = 4;
                    }
                    else
                    {
                        count = 5;
                        break;
                    }
                }
            }

            // Every state except 5 allows adding; AddConstructionItem repeats this scan because it
            // also needs the state value itself.
            bool canDo = count switch
            {
                5 => false,
                _ => true
            };

            return canDo;

        }


        /// <summary>
        /// Repeats CanAdd's classification because the dialog model is given the state value, not
        /// just a yes/no answer. As an async void method, it returns to the command at the first
        /// await.
        /// </summary>
        private async void AddConstructionItem()
        {
            int count = 0;
            //Проверяем объекты уже введенные пользователем:
            // 0 - Объекты ни одного типа
            // 1 - Есть инвестиционные объекты
            // 2 - Есть НЕ инвестиционны объекты
            // 3 - Есть как инвестиционные так и НЕ инвестиционные объекты
            // 4 - Есть объект где дата Создание или Регистрации ранее 2014-го года
            // 5 - Есть инвестиционный объект и объект НЕ регистрации созданный в 2013-году и раннее - больше ввести нельзя

            //Перебираем все объекты и сравниваем
            foreach (var obj in _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList)
            {
                //Инвестиционные
                if (obj.PriceSum > 0m)
                {
                    if (obj.ActDate.Year > 2014)
                    {
                        if (obj.RegRightDate.Year > 2014)
                        {
                            switch (count)
                            {
                                case 0:
                                    count = 1;
                                    break;
                                case 2:
                                    count = 3;
                                    break;
                                case 4:
                                    count = 5;
                                    break;

                            }
                            if (count == 5) break;
                        }

                    }
                }
                //НЕ инвестиционные
                if (obj.CreditSum > 0m)
                {
                    switch (count)
                    {
                        case 0:
                            count = 2;
                            break;
                        case 1:
                            count = 3;
                            break;
                        case 4:
                            count = 5;
                            break;

                    }
                    if (count == 5) break;
                }
                //Старые
                if (obj.ActDate.Year < 2014 || obj.RegRightDate.Year < 2014)
                {
                    //Переход к 4 варианту
                    if (count == 0)
                    {
                        count = 4;
                    }
                    else 
                    {
                        count = 5;
                        break;
                    }

                }

            }

            // State 5 leaves without opening the dialog or refreshing EnableAdd.
            switch (count)
            {
                case 5:
                    return;
                default: break;
            }

            var dlg = new AddEditConstructionDialogWindow();
            dlg.DataContext = new AddEditConstructionDialogModel(dlg, IsPensioner, count);
            // A null result leaves both lists unchanged; only EnableAdd is refreshed.
            var result = await dlg.ShowDialog<ConstructionObject?>(_mainWindow);
            if (result != null)
            {
                // Label and object are appended together so their indexes stay aligned, and the
                // new last row is then selected.
                ConstructionItems.Add(ToStr(result.ObjectName) + " " + result.ObjectNumber);
                _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList.Add(result);

                SelectedConstructionIndex = ConstructionItems.Count - 1;
                CountSum();
            }
            EnableAdd = CanAdd();
        }

        /// <summary>
        /// Runs the same classification but skips the object being edited, so the state describes
        /// the other objects only. For example, with an old object at index 0 and a new investment
        /// one at index 1, editing index 1 sees only the old one and gets state 4 instead of 5, so
        /// the dialog still opens.
        /// </summary>
        private async void EditConstructionItem()
        {
            // A row must be selected and in range; the index is compared with the label count,
            // which matches the object count.
            if (SelectedConstructionItem != null && SelectedConstructionIndex < ConstructionItems.Count)
            {
                int count = 0;
                //Проверяем объекты уже введенные пользователем:
                // 0 - Объекты ни одного типа
                // 1 - Есть инвестиционные объекты
                // 2 - Есть НЕ инвестиционныe объекты
                // 3 - Есть как инвестиционные так и НЕ инвестиционные объекты
                // 4 - Есть объект где дата Создание или Регистрации ранее 2014-го года
                // 5 - Есть инвестиционный объект и объект НЕ регистрации созданный в 2013-году и раннее - больше ввести нельзя

                //Перебираем все объекты и сравниваем
                for (int i = 0; i < _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList.Count; i++)
                {
                    //Исключаем редактируемый объект
                    if (i == _selectedConstructionIndex) continue;
                    // Objects are read from the service on each pass; the edited index was skipped
                    // just above.
                    var obj = _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList[i];
                    //Инвестиционные
                    if (obj.PriceSum > 0m)
                    {
                        if (obj.ActDate.Year > 2014)
                        {
                            if (obj.RegRightDate.Year > 2014)
                            {
                                switch (count)
                                {
                                    case 0:
                                        count = 1;
                                        break;
                                    case 2:
                                        count = 3;
                                        break;
                                    case 4:
                                        count = 5;
                                        break;

                                }
                                if (count == 5) break;
                            }

                        }
                    }
                    //НЕ инвестиционные
                    if (obj.CreditSum > 0m)
                    {
                        switch (count)
                        {
                            case 0:
                                count = 2;
                                break;
                            case 1:
                                count = 3;
                                break;
                            case 4:
                                count = 5;
                                break;

                        }
                        if (count == 5) break;
                    }
                    //Старые
                    if (obj.ActDate.Year < 2014 || obj.RegRightDate.Year < 2014)
                    {
                        //Переход к 4 варианту
                        if (count == 0)
                        {
                            count = 4;
                        }
                        else
                        {
                            count = 5;
                            break;
                        }

                    }

                }

                // In state 5 the edit dialog is not opened and EnableAdd is not refreshed.
                switch (count)
                {
                    case 5:
                        return;
                    default: break;
                }


                var dlg = new AddEditConstructionDialogWindow();
                // The result is written back at the index captured here, before the await, not at
                // whatever SelectedConstructionIndex holds afterwards.
                int index = _selectedConstructionIndex;
                // The existing object is handed to the dialog, and a non-null returned
                // ConstructionObject replaces it in both lists.
                dlg.DataContext = new AddEditConstructionDialogModel(dlg, _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList[SelectedConstructionIndex], IsPensioner, count);
                var result = await dlg.ShowDialog<ConstructionObject?>(_mainWindow);
                if (result != null)
                {
                    // The guard skips the write-back when the captured index is negative.
                    if (index >= 0)
                    {
                        ConstructionItems[index] = ToStr(result.ObjectName) + " " + result.ObjectNumber;
                        _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList[index] = result;
                    }
                    CountSum();
                }
                EnableAdd = CanAdd();
            }
        }

        /// <summary>
        /// Removes the selected label and the object at the same index from both lists, then moves
        /// the selection one row up.
        /// </summary>
        private void DeleteConstructionItem()
        {
            if (SelectedConstructionItem != null && SelectedConstructionIndex < ConstructionItems.Count)
            {
                var index = SelectedConstructionIndex;
                ConstructionItems.RemoveAt(index);

                _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList.Remove(_service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList[index]);

                // For example, deleting row 3 selects row 2; deleting row 0 keeps index 0, which
                // now refers to the former row 1.
                if (index != 0) SelectedConstructionIndex = index - 1;
                // Totals and the add permission are recomputed after every deletion, also when the
                // list becomes empty.
                CountSum();
                EnableAdd = CanAdd();
            }
        }

        /// <summary>
        /// Rebuilds TotalSum and TotalCreditSum and sets each object's PrintPriceSum, the capped
        /// price used in the total. An object before 2014 gets its own cap of 2,000,000, or
        /// 1,000,000 before 2008, scaled by its ownership share. Later objects share one 2,000,000
        /// cap in list order. Every write to TotalSum goes through the setter into the declaration.
        /// </summary>
        private void CountSum()
        {
            // Final limit on TotalSum; MaxValue2 is what remains of the shared cap for objects
            // from 2014 on.
            int MaxValue = 2_000_000;
            // Becomes true if any object's relevant year is before 2025 or the user is a
            // pensioner; it then enables the previous-years group.
            bool flag5 = false;
            decimal MaxValue2 = 2_000_000m;

            // With no objects, both totals become empty and both dependent groups are switched
            // off, which clears their fields through Clear2 and Clear3.
            if (_service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList.Count == 0)
            {
                TotalSum = null;
                TotalCreditSum = null;

                EnableControls2 = false;
                EnableControls3 = false;
                return;
            }
            // Turning group 2 on clears nothing. The totals start from zero rather than null,
            // because adding to a null decimal? would stay null.
            EnableControls2 = true;
            TotalSum = 0;
            TotalCreditSum = 0;
            foreach (var item in _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList)
            {
                // b1 marks an object dated before 2014 and b2 one dated before 2008; the date used
                // is ActDate for investment objects and RegRightDate for the others.
                bool b1 = false, b2 = false;
                if (item.IsInvestment)
                {
                    if (item.ActDate.Year < 2014) { b1 = true; }
                }
                else if (item.RegRightDate.Year < 2014)
                {
                    b1 = true;
                }
                if (b1)
                {
                    if (item.IsInvestment)
                    {
                        if (item.ActDate.Year < 2008) { b2 = true; }
                    }
                    else if (item.RegRightDate.Year < 2008)
                    {
                        b2 = true;
                    }
                    decimal Max3 = 1_000_000m;
                    if (!b2) Max3 *= 2m; 
                    // A share is applied only when both parts are non-zero. Example: a 2010 object
                    // with share 1/2 and PriceSum 1,500,000 gets cap 2,000,000 × 1/2 = 1,000,000,
                    // so PrintPriceSum is 1,000,000; before 2008 the cap would be 500,000.
                    if (item.ShareDenominator != 0 && item.ShareNumerator != 0)
                    { Max3 = Math.Round(Max3 * item.ShareNumerator / item.ShareDenominator, 2, MidpointRounding.AwayFromZero); }
                    item.PrintPriceSum = item.PriceSum > Max3 ? Max3 : item.PriceSum;
                }
                else
                {
                    // Objects from 2014 on draw from the shared cap. Example: prices 1,500,000
                    // then 800,000 give PrintPriceSum 1,500,000, leaving 500,000, then 500,000,
                    // leaving 0; any further such object prints 0.
                    item.PrintPriceSum = item.PriceSum > MaxValue2 ? MaxValue2 : item.PriceSum;
                    item.PrintPriceSum = item.PrintPriceSum > MaxValue2 ? MaxValue2 : item.PrintPriceSum;
                    // The remaining cap never goes below zero.
                    MaxValue2 = (MaxValue2 - item.PrintPriceSum) > 0m ? MaxValue2 - item.PrintPriceSum : 0m;
                }

                // Interest is summed without a cap here; its 3,000,000 limit is only reported by
                // ShowWarning.
                TotalSum = TotalSum + item.PrintPriceSum;
                TotalCreditSum = TotalCreditSum + item.CreditSum;
                if (item.IsInvestment)
                {
                    if (item.ActDate.Year < 2025) flag5 = true;
                }
                else if (item.RegRightDate.Year < 2025)
                {
                    flag5 = true;
                }
            }
            // Caps the combined total of old and new objects. For example, an old object printed
            // at 1,000,000 plus new ones at 2,000,000 gives 2,000,000.
            if (TotalSum > MaxValue) TotalSum = MaxValue;
            if (_isPensioner) flag5 = true;
            // Turning group 3 off clears the previous-years sums through Clear3.
            EnableControls3 =  flag5;
        }

        /// <summary>
        /// Returns the message of the first failed check, or null when every check passes or the
        /// tab is switched off; empty sums count as zero.
        /// </summary>
        public string ValidateFields()
        {
            if (EnableControls)
            {
                decimal dSimplifiedDeductSum = SimplifiedDeductSum == null ? 0m : SimplifiedDeductSum.Value;
                decimal dTotalSum = TotalSum == null ? 0m : TotalSum.Value;
                decimal dSimplifiedCreditDeductSum = SimplifiedCreditDeductSum == null ? 0m : SimplifiedCreditDeductSum.Value;
                decimal dTotalCreditSum = TotalCreditSum == null ? 0m : TotalCreditSum.Value;
                decimal dSimplifiedReturnSum = SimplifiedReturnSum == null ? 0m : SimplifiedReturnSum.Value;
                decimal dSimplifiedCreditReturnSum = SimplifiedCreditReturnSum == null ? 0m : SimplifiedCreditReturnSum.Value;
                // The simplified deduction may not exceed the object total, itself limited to
                // 2,000,000.
                if (dSimplifiedDeductSum > Math.Min(dTotalSum, 2_000_000m))
                {
                    return "Вычет, предоставленный в упрощенном порядке не может превышать совокупной стоимости объектов и/или установленный законом предел имущественного вычета";
                }
                if (dSimplifiedCreditDeductSum > dTotalCreditSum)
                {
                    return "Вычет, предоставленный в упрощенном порядке в отношении процентов не может превышать общей суммы выплаченных процентов";
                }
                // Refunds must lie between 13% and 22% of the matching deduction, each bound
                // rounded to a whole number away from zero. Example: a deduction of 100,000 allows
                // 13,000 to 22,000; a deduction of 0 allows only 0.
                if (dSimplifiedReturnSum < Math.Round(0.13m * dSimplifiedDeductSum, MidpointRounding.AwayFromZero) || dSimplifiedReturnSum > Math.Round(0.22m * dSimplifiedDeductSum, MidpointRounding.AwayFromZero))
                {
                    return "Сумма средств, возвращенных в упрощенном порядке обязана находиться в диапазоне от 13% до 22% от предоставленного в упрощенном порядке вычета";
                }
                if (dSimplifiedCreditReturnSum < Math.Round(0.13m * dSimplifiedCreditDeductSum, MidpointRounding.AwayFromZero) || dSimplifiedCreditReturnSum > Math.Round(0.22m * dSimplifiedCreditDeductSum, MidpointRounding.AwayFromZero))
                {
                    // This message reads the same as the one above but differs in one letter of
                    // its second word; ValidateAndHandle tells the two apart by that letter.
                    return "Сумма срeдств, возвращенных в упрощенном порядке обязана находиться в диапазоне от 13% до 22% от предоставленного в упрощенном порядке вычета";
                }

            }
            // null! hides the null from the non-nullable return type; ValidateAndHandle tests the
            // result for null, not for an empty string.
            return null!;
        }

        /// <summary>
        /// Sums interest over all objects directly, independently of TotalCreditSum, and returns a
        /// warning above 3,000,000. Unlike ValidateFields, it returns an empty string, not null,
        /// when there is nothing to report.
        /// </summary>
        public string ShowWarning()
        {
            decimal dTotalCreditSum;
            dTotalCreditSum = 0m;
            foreach (var item in _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList)
            {
                dTotalCreditSum = dTotalCreditSum + item.CreditSum;
            }
            if (dTotalCreditSum > 3_000_000m)
            {
                return "Сумма имущественного вычета в части процентов не может превышать 3 миллиона рублей по кредитным договорам (договорам займа), заключенным после 01.01.2014";
            }

            return "";
        }

        /// <summary>
        /// Returns true when the user chose to fix an error: the construction tab is selected again
        /// and the failing field is highlighted. Returns false when everything is valid or the user
        /// skipped the message in the dialog.
        /// </summary>
        public async Task<bool> ValidateAndHandle(object sender, SelectionChangedEventArgs e)
        {
            var view = _windowService.GetConstructionDeductionsTabView();

            string? validationMessage = ValidateFields();
            if (validationMessage != null)
            {
                var dialog = new ValidateDialogWindow
                {
                    ValidationMessage = validationMessage
                };

                // Waits for the modal dialog to close before reading IsSkipped.
                await dialog.ShowDialog(_windowService.GetMainWindow());
                if (dialog.IsSkipped)
                {
                    return false;
                }
                else
                {
                    // The payout tab is selected first and the construction tab last, so the
                    // construction tab ends up active.
                    _windowService.GetMainWindow().GetControl<TabItem>("TabItem_PayOut").IsSelected = true;
                    _windowService.GetMainWindow().GetControl<TabItem>("TabItem_Construction").IsSelected = true;
                    // Fields are matched by message text, so these texts must stay in step with
                    // ValidateFields; each highlight lasts until that field's setter runs again.
                    if (validationMessage.Contains("Вычет, предоставленный в упрощенном порядке не может превышать совокупной стоимости объектов и/или установленный законом предел имущественного вычета"))
                        ColorSimplifiedDeductSum = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    if (validationMessage.Contains("Вычет, предоставленный в упрощенном порядке в отношении процентов не может превышать общей суммы выплаченных процентов"))
                        ColorSimplifiedCreditDeductSum = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    // These two prefixes differ in one letter, matching the two refund messages,
                    // so each picks only its own field.
                    if (validationMessage.Contains("Сумма средств, "))
                        ColorSimplifiedReturnSum = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    if (validationMessage.Contains("Сумма срeдств, "))
                        ColorSimplifiedCreditReturnSum = new SolidColorBrush(Color.Parse("#ffcbc8"));
                    return true;
                }
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Maps an object type to its Russian label for the list row; any value not listed falls
        /// back to the same label as None.
        /// </summary>
        private string ToStr(TypeBuyObjectEnum val)
        {
            if (val == TypeBuyObjectEnum.None) { return "Не выбран"; }
            if (val == TypeBuyObjectEnum.House) { return "Жилой дом"; }
            if (val == TypeBuyObjectEnum.Flat) { return "Квартира"; }
            if (val == TypeBuyObjectEnum.Room) { return "Комната"; }
            if (val == TypeBuyObjectEnum.LandForConstruction) { return "Земельный участок под строительство"; }
            if (val == TypeBuyObjectEnum.LandWithBuildind) { return "Земельный участок, на котором расположен приобретенный дом"; }
            if (val == TypeBuyObjectEnum.PartOfHouse) { return "Доля в жилом доме"; }
            if (val == TypeBuyObjectEnum.PartOfFlatRoomLand) { return "Доля в квартире, комнате, земельном участке"; }
            return "Не выбран";
        }


        /// <summary>
        /// Always empties the labels. Outside a load, it also empties the service's object list and
        /// all sums, which writes zeros into the declaration through the setters.
        /// </summary>
        private void ClearAll()
        {
            ConstructionItems.Clear();
            if (!_inLoad)
            {
                _service.GetCurrentDeclarationClass().ConstructionDeduct.ConstructionObjectsList.Clear();
                Clear2();
                Clear3();
            }
        }

        /// <summary>
        /// Nulls the totals and the four simplified sums; each setter stores 0 in the declaration,
        /// and the simplified ones also reset their brushes.
        /// </summary>
        private void Clear2()
        {
            TotalSum = null;
            TotalCreditSum = null;
            SimplifiedCreditDeductSum = null;
            SimplifiedCreditReturnSum = null;
            SimplifiedDeductSum = null;
            SimplifiedReturnSum = null;
        }

        /// <summary>
        /// Nulls the previous-years sums, storing 0 in the declaration.
        /// </summary>
        private void Clear3()
        {
            LastYearsCreditSum = null;
            LastYearsSum = null;
        }
    }
}
