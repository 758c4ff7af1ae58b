/*
 * Command that delegates to two callbacks; a null canExecute makes it never executable.
 * CanExecuteChanged rides on CommandManager.RequerySuggested, so WPF re-queries CanExecute on its
 * own input events rather than on explicit notification.
 */
using System;
using System.Windows.Input;

namespace QualeRo.Views
{
    internal class RelayCommand : ICommand
    {
        private Predicate<object> _canExecute;
        private Action<object> _execute;

        public RelayCommand(Predicate<object> canExecute, Action<object> execute)
        {
            _canExecute = canExecute;
            _execute = execute;
        }

        public event System.EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute != null && _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
