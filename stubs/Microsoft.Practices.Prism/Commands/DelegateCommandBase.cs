// Stub: stands in for Prism 5's Microsoft.Practices.Prism.Commands.DelegateCommandBase (an ICommand over delegates;
// callers cast to it to call RaiseCanExecuteChanged).
using System;
using System.Threading;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly Action<object> _executeMethod;
        private readonly Func<object, bool> _canExecuteMethod;
        private readonly SynchronizationContext _synchronizationContext;

        protected DelegateCommandBase(Action<object> executeMethod, Func<object, bool> canExecuteMethod)
        {
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
            // Commands are made on the UI thread; CanExecuteChanged is raised there, as WPF controls re-query on it.
            _synchronizationContext = SynchronizationContext.Current;
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged();
        }

        protected virtual void OnCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler == null)
            {
                return;
            }

            if (_synchronizationContext != null && _synchronizationContext != SynchronizationContext.Current)
            {
                _synchronizationContext.Post(state => handler(this, EventArgs.Empty), null);
            }
            else
            {
                handler(this, EventArgs.Empty);
            }
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecuteCore(parameter);
        }

        void ICommand.Execute(object parameter)
        {
            ExecuteCore(parameter);
        }

        protected bool CanExecuteCore(object parameter)
        {
            return _canExecuteMethod == null || _canExecuteMethod(parameter);
        }

        protected void ExecuteCore(object parameter)
        {
            _executeMethod(parameter);
        }
    }
}
