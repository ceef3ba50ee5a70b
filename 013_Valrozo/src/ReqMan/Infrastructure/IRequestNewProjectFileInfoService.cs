namespace Valrozo.ReqMan.Infrastructure
{
	/// <summary>
	/// Asks the user for a project's name and location, proposing the given one; null when the
	/// user cancels.
	/// </summary>
	public interface IRequestNewProjectFileInfoService
	{
		ProjectFileInfo Show(ProjectFileInfo projectFileInfo);
	}
}
