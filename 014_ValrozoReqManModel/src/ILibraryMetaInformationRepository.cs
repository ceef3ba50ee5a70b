/*
 * Contract that returns the manifest describing a library.
 */
namespace Valrozo.ReqMan.Model
{
    public interface ILibraryMetaInformationRepository
    {
        LibraryManifest GetManifest();
    }
}
