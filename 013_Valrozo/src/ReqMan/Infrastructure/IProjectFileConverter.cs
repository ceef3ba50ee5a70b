namespace Valrozo.ReqMan.Infrastructure
{
	/// <summary>
	/// Converts a project file of InputVersion into a new file of OutputVersion.
	/// </summary>
	public interface IProjectFileConverter
	{
		int InputVersion { get; }

		int OutputVersion { get; }

		ProjectFileConverterResult Convert(string fileName, IMessageBoxService messageBoxService);
	}
}
