using System;
using System.Windows.Input;

namespace Evrania.Services.Outlook.UI.Infrastructure.Behaviors
{
    /// <summary>
    /// A command that runs an action with its parameter, such as the event arguments a view hands on (a new rating,
    /// a navigation about to start). It can always execute.
    /// </summary>
    public class ActionCommand<T> : ICommand
    {
        private readonly Action<T> _action;

        public ActionCommand(Action<T> action)
        {
            _action = action;
        }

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
            _action?.Invoke((T)parameter);
        }
    }
}
