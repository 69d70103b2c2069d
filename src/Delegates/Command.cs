/*
 * Wraps an action as a WPF ICommand: Execute hands the command parameter to the action, and
 * CanExecute always answers true, so the command is never disabled.
 */
using System;
using System.Windows.Input;

namespace ElnoBex.Delegates
{
    /// <summary>
    /// Command that runs the given action; it can always execute.
    /// </summary>
    public class Command : ICommand
    {
        private readonly Action<object> _action;

        public Command(Action<object> action)
        {
            _action = action;
        }

        /// <summary>
        /// Handlers are dropped because CanExecute never changes and the event is never raised.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action(parameter);
        }
    }
}
