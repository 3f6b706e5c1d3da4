/*
 * Backs a modal About dialog whose single OK command closes the window given to the constructor.
 * The view model has no other reference to the view, so it must be built with the window that
 * shows it.
 */
using System.Windows.Input;
using Avalonia.Controls;
using ReactiveUI;
namespace Declaration2025.ViewModels.DialogViewModels
{
    public class AboutViewModel: ReactiveObject
    {
        #region Поля класса
        private readonly Window _window;
        #endregion

        #region Команды
        public ICommand OkCommand { get; }
        #endregion

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="window">Родительское окно</param>
        public AboutViewModel(Window window)
        {
            OkCommand = ReactiveCommand.Create(CloseDialog);
            _window = window;
        }
        /// <summary>
        /// Закрытие диалога
        /// </summary>
        private void CloseDialog()
        {
            _window.Close();
        }        
    }
}
