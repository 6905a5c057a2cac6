/*
 * Adapts a delegate to WPF's ICommand so a view can bind to it; an optional predicate decides
 * whether it may run, and a null action is refused at construction so Execute never calls null.
 */
using System;
using System.Windows.Input;

namespace ZenlaZa.Commands
{
    public class ActionCommand : ICommand
    {
        private readonly Action<object> action;
        private readonly Predicate<object> predicate;

        public ActionCommand(Action<object> action) : this(action, null)
        {
        }

        public ActionCommand(Action<object> action, Predicate<object> predicate)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action", "You must specify an action<T>");
            }

            this.action = action;
            this.predicate = predicate;
        }

        /// <summary>
        /// Handlers are stored on CommandManager.RequerySuggested, so CanExecute is re-checked
        /// whenever WPF requeries all commands.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            if (predicate == null)
            {
                return true;
            }

            return predicate(parameter);
        }

        /// <summary>
        /// Passes null, so the action must cope with a null parameter.
        /// </summary>
        public void Execute()
        {
            Execute(null);
        }

        public void Execute(object parameter)
        {
            this.action(parameter);
        }
    }
}
