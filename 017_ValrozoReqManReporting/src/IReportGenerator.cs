namespace Valrozo.ReqMan.Reporting
{
	/// <summary>
	/// Turns a template and report data into a document of type T and saves it.
	/// </summary>
	public interface IReportGenerator<T> where T : class
	{
		string OutputFolder { get; set; }
		/// <summary>
		/// Image files are written here, and templates refer to it through the "$ResourcesFolder$"
		/// placeholder.
		/// </summary>
		string ResourcesFolder { get; set; }
		string RelativePathToResourcesFolder { get; set; }

		/// <summary>
		/// Generates a report based on the data returned from <paramref name="reportDataService"/><br/>
		/// using the template located at <paramref name="templateFileName"/>.
		/// </summary>
		ReportGenerationResult<T> Generate(string templateFileName, ReportDataService reportDataService, StaticText staticText);
		/// <summary>
		/// The result tells whether the document was saved.
		/// </summary>
		SaveReportResult Save(T document, string targetFileName);
	}
}
