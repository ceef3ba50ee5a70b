namespace Valrozo.ReqMan.Infrastructure
{
	public enum CustomDialogIcons
	{
		None,
		Information,
		Question,
		Warning,
		Error
	}

	public enum CustomDialogResults
	{
		None,
		OK,
		Cancel,
		Yes,
		No
	}

	/// <summary>
	/// Shows messages to the user and returns the button that was chosen.
	/// </summary>
	public interface IMessageBoxService
	{
		void ShowError(string message);

		void ShowInformation(string message);

		CustomDialogResults ShowOkCancel(string message, CustomDialogIcons icon);

		void ShowWarning(string message);

		CustomDialogResults ShowYesNo(string message, CustomDialogIcons icon);
	}
}
