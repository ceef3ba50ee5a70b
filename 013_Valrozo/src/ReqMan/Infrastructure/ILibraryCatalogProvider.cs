namespace Valrozo.ReqMan.Infrastructure
{
	/// <summary>
	/// The checklist libraries installed with the application.
	/// </summary>
	public interface ILibraryCatalogProvider
	{
		LibraryCatalogus Catalogus { get; }
	}
}
