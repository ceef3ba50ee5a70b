// Stand-in for Prism 4 (Microsoft.Practices.Prism.Commands): the shared part of the delegate
// commands, which lets the owner tell bound controls that CanExecute may have changed.
namespace Microsoft.Practices.Prism.Commands
{
    using System;
    using System.Windows.Input;

    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecuteParameter(parameter);
        }

        void ICommand.Execute(object parameter)
        {
            ExecuteParameter(parameter);
        }

        protected abstract bool CanExecuteParameter(object parameter);

        protected abstract void ExecuteParameter(object parameter);
    }
}
