/*
 * Contract for a project: its checklist catalog entry, data connection string and its own service
 * locator.
 */
using CommonServiceLocator;

namespace Valrozo.ReqMan.Model
{
    public interface IProject
    {
        LibraryCatalogEntry ChecklistInfo { get; set; }
        string ProjectDataConnectionString { get; set; }
        IServiceLocator ProjectServiceLocator { get; }
    }
}
