/*
 * Backs the dialog that enters a child's education amounts: a name, an RFSum and a ForeignSum. One
 * constructor loads an existing ChildEducationInfo for editing, the other starts from a name only
 * with both sums empty. Saving builds a new ChildEducationInfo and closes the window with it as
 * the result; cancelling closes it with none.
 */
#region
using System.Windows.Input;
using Avalonia.Controls;
using InputClasses;
using ReactiveUI;

#endregion

namespace Declaration2025.ViewModels.DialogViewModels
{
    /// <summary>
    /// Модель представления диалога для добавления и редактирования сумм за обучение ребенка
    /// </summary>
    
    public class AddEditChildEducationSumViewModel : ReactiveObject
    {
        #region Поля класса
        private readonly Window _window;
        private string? _name;
        /// <summary>
        /// Nullable, so an empty input box stays empty instead of showing 0; AddItem turns null
        /// into 0.
        /// </summary>
        private decimal? _sum;
        private decimal? _sumIn;
        #endregion

        #region Команды
        public ICommand AddItemCommand { get; }
        public ICommand CloseCommand { get; }
        #endregion

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="window">Родительское окно</param>
        /// <param name="chinfo">Обуч за любого РО</param>
        public AddEditChildEducationSumViewModel(Window window, ChildEducationInfo chinfo)
        {
            _window = window;
            _name = chinfo.Name;
            _sum = chinfo.RFSum;
            _sumIn = chinfo.ForeignSum;
            AddItemCommand = ReactiveCommand.Create(AddItem);
            CloseCommand = ReactiveCommand.Create(Close);
        }

        /// <summary>
        /// Add mode: only the name is set, so both sums start as null.
        /// </summary>
        public AddEditChildEducationSumViewModel(Window window, string N)
        {
            _window = window;
            _name = N;
            AddItemCommand = ReactiveCommand.Create(AddItem);
            CloseCommand = ReactiveCommand.Create(Close);
        }

        #region Свойства
        public string? Name
        {
            get => _name;
            set => this.RaiseAndSetIfChanged(ref _name, value);
        }

        public decimal? Sum
        {
            get => _sum;
            set => this.RaiseAndSetIfChanged(ref _sum, value);
        }

        public decimal? SumIn
        {
            get => _sumIn;
            set => this.RaiseAndSetIfChanged(ref _sumIn, value);
        }

        #endregion

        /// <summary>
        /// Добавление элемента
        /// </summary>
        private void AddItem()
        {
            ChildEducationInfo chinfo = new ChildEducationInfo();
            // A null name is replaced by the placeholder "РебенокN"; an empty string is kept as
            // is.
            if (Name is not null) chinfo.Name = Name;
            else chinfo.Name = "РебенокN";
            chinfo.RFSum = Sum ?? 0;
            chinfo.ForeignSum = SumIn ?? 0;
            // The new object is the dialog result; the ChildEducationInfo passed for editing is
            // not changed.
            _window.Close(chinfo);
        }

        /// <summary>
        /// Закрытие формы без добавления
        /// </summary>
        private void Close()
        {
            _window.Close();
        }
    }
}
