// Stand-in for Prism 4 (Microsoft.Practices.Prism.Commands): a command that runs every command
// registered with it, and can run only when each of them can.
namespace Microsoft.Practices.Prism.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;

    public class CompositeCommand : ICommand
    {
        private readonly List<ICommand> registeredCommands = new List<ICommand>();

        public event EventHandler CanExecuteChanged;

        public void RegisterCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // A command registered in itself throws InvalidOperationException here; Prism throws
            // ArgumentException for that case and keeps InvalidOperationException for a command
            // registered twice.
            if (command == this || registeredCommands.Contains(command))
            {
                throw new InvalidOperationException("The command is already registered with this composite command.");
            }

            registeredCommands.Add(command);
            command.CanExecuteChanged += OnRegisteredCommandCanExecuteChanged;
            OnRegisteredCommandCanExecuteChanged(this, EventArgs.Empty);
        }

        public void UnregisterCommand(ICommand command)
        {
            if (registeredCommands.Remove(command))
            {
                command.CanExecuteChanged -= OnRegisteredCommandCanExecuteChanged;
                OnRegisteredCommandCanExecuteChanged(this, EventArgs.Empty);
            }
        }

        public bool CanExecute(object parameter)
        {
            return registeredCommands.Count > 0 && registeredCommands.TrueForAll(command => command.CanExecute(parameter));
        }

        public void Execute(object parameter)
        {
            foreach (ICommand command in registeredCommands.ToArray())
            {
                command.Execute(parameter);
            }
        }

        private void OnRegisteredCommandCanExecuteChanged(object sender, EventArgs e)
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
