/*
 * Wraps a delegate as a WPF command, where CanExecute asks the optional predicate and a missing
 * predicate means always enabled, while requery notifications come from CommandManager rather than
 * from the command itself.
 */
using System;
using System.Windows.Input;

namespace BRASATEC.Windows.Application
{
    /// <summary>
    /// A command that runs an action, when its optional condition allows it.
    /// </summary>
    public class BasicCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public BasicCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            // A null action fails here at construction instead of on the first Execute.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers join CommandManager.RequerySuggested, so bound controls re-check CanExecute
            // whenever WPF suggests a requery.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);

        public void Execute(object parameter) => _execute(parameter);
    }
}
