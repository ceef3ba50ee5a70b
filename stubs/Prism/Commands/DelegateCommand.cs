// Stand-in for Prism 4 (Microsoft.Practices.Prism.Commands): commands that hand Execute and
// CanExecute on to the delegates given to them.
namespace Microsoft.Practices.Prism.Commands
{
    using System;

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> executeMethod;
        private readonly Func<T, bool> canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, parameter => true)
        {
        }

        /// <summary>
        /// No check is made on T here; Prism throws InvalidCastException for a T that is a value
        /// type but not Nullable, since a null parameter could not be cast to it.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            if (executeMethod == null || canExecuteMethod == null)
            {
                throw new ArgumentNullException(executeMethod == null ? "executeMethod" : "canExecuteMethod");
            }

            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
        }

        public bool CanExecute(T parameter)
        {
            return canExecuteMethod(parameter);
        }

        public void Execute(T parameter)
        {
            executeMethod(parameter);
        }

        protected override bool CanExecuteParameter(object parameter)
        {
            return CanExecute((T)parameter);
        }

        protected override void ExecuteParameter(object parameter)
        {
            Execute((T)parameter);
        }
    }

    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : base(parameter => executeMethod(), parameter => canExecuteMethod())
        {
            if (executeMethod == null || canExecuteMethod == null)
            {
                throw new ArgumentNullException(executeMethod == null ? "executeMethod" : "canExecuteMethod");
            }
        }

        public bool CanExecute()
        {
            return CanExecute(null);
        }

        public void Execute()
        {
            Execute(null);
        }
    }
}
