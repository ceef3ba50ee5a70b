/*
 * Contract for storing and reading back the libraries a project uses.
 */
using System.Collections.Generic;

namespace Valrozo.ReqMan.Model
{
    public interface ILibraryInformationRepository
    {
        void SetUsedLibraries(IEnumerable<LibraryInformation> libraries);
        IEnumerable<LibraryInformation> GetUsedLibraries();
    }
}
