namespace Valrozo.ReqMan.Infrastructure
{
	using Valrozo.ReqMan.Model;

	/// <summary>
	/// Compares the open project file with the running application and the installed libraries.
	/// </summary>
	public interface IVersioningService
	{
		int ActualProjectFileVersion { get; }

		int RequiredProjectFileVersion { get; }

		VersionCheckResult CanOpenFile();

		LibraryCatalogEntry GetUsedChecklistInfo();
	}
}
