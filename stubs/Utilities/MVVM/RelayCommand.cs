// Stand-in for the Utilities library: commands that call a view model's methods.
using System;
using System.Windows.Input;

namespace Utilities.MVVM
{
    /// <summary>
    /// Команда с параметром типа T
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Predicate<T> canExecute;

        public RelayCommand(Action<T> execute) : this(execute, null)
        {
        }

        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(Cast(parameter));
        }

        public void Execute(object parameter)
        {
            execute(Cast(parameter));
        }

        private static T Cast(object parameter)
        {
            return parameter is T ? (T) parameter : default(T);
        }
    }

    /// <summary>
    /// Команда с параметром произвольного типа
    /// </summary>
    public class ObjectRelayCommand : RelayCommand<object>
    {
        public ObjectRelayCommand(Action<object> execute) : base(execute)
        {
        }

        public ObjectRelayCommand(Action<object> execute, Predicate<object> canExecute) : base(execute, canExecute)
        {
        }
    }
}
