/*
 * Shows a fixed-text balloon popup on the window resolved from the command parameter; the command
 * can always execute.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TelServer.Commands
{
	/// <summary>
	/// A command to display a balloon 
	/// </summary>
	public class ShowCustomBalloonCommand : CommandBase<ShowCustomBalloonCommand>
	{
		public override void Execute(object parameter)
		{
            FancyBalloon balloon = new FancyBalloon
            {
                BalloonText = "해당 버튼을 눌러주세요."
            };

            MainWindow p = (MainWindow)GetTaskbarWindow(parameter);
            p.tb.ShowCustomBalloon(balloon, PopupAnimation.Slide, 5000);

            // Makes WPF re-query CanExecute on commands so that bound controls refresh their
            // enabled state.
            CommandManager.InvalidateRequerySuggested();
		}

		public override bool CanExecute(object parameter)
		{
			return true;
		}
	}
}
