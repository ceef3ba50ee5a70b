/*
 * Shows the window resolved from the command parameter, and can execute only while that window
 * exists and is hidden.
 */
using System.Windows;
using System.Windows.Input;

namespace TelServer.Commands
{
	/// <summary>
	/// A command to show the main window
	/// </summary>
	public class ShowMainWindowCommand : CommandBase<ShowMainWindowCommand>
	{
		public override void Execute(object parameter)
		{
			Window window = GetTaskbarWindow(parameter);
			window.Show();
			// After Show, re-querying makes CanExecute return false because the window is now
			// visible.
			CommandManager.InvalidateRequerySuggested();
		}

		public override bool CanExecute(object parameter)
		{
			Window window = GetTaskbarWindow(parameter);
			return window != null && !window.IsVisible;
		}
	}
}
