using System;
using System.Windows.Input;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// A command that runs an action on its parameter (the frame list's delete button).
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Predicate<T> canExecute;

        public RelayCommand(Action<T> execute, Predicate<T> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter is T t ? t : default(T));
        }

        public void Execute(object parameter)
        {
            execute(parameter is T t ? t : default(T));
        }
    }
}
