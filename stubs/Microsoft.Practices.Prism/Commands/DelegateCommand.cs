// Stub: stands in for Prism 5's Microsoft.Practices.Prism.Commands.DelegateCommand and DelegateCommand<T>
// (execute and optional can-execute delegates; Execute/CanExecute with the typed parameter).
using System;

namespace Microsoft.Practices.Prism.Commands
{
    public class DelegateCommand : DelegateCommandBase
    {
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : base(parameter => executeMethod(), canExecuteMethod == null ? (Func<object, bool>)null : parameter => canExecuteMethod())
        {
        }

        public void Execute()
        {
            ExecuteCore(null);
        }

        public bool CanExecute()
        {
            return CanExecuteCore(null);
        }
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : base(parameter => executeMethod(Cast(parameter)), canExecuteMethod == null ? (Func<object, bool>)null : parameter => canExecuteMethod(Cast(parameter)))
        {
        }

        public void Execute(T parameter)
        {
            ExecuteCore(parameter);
        }

        public bool CanExecute(T parameter)
        {
            return CanExecuteCore(parameter);
        }

        // A null parameter (e.g. a binding with no CommandParameter) gives default(T).
        private static T Cast(object parameter)
        {
            return parameter == null ? default(T) : (T)parameter;
        }
    }
}
