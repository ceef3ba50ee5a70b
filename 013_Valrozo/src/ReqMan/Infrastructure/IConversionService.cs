namespace Valrozo.ReqMan.Infrastructure
{
	/// <summary>
	/// Brings a project file from its version up to the version the application requires.
	/// </summary>
	public interface IConversionService
	{
		ProjectFileConverterResult Convert(string projectFilePath, int actualVersion, int requiredVersion);
	}
}
