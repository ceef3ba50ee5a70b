/*
 * Builds a DataContext from the IDataLayer and IDataStore that Unity resolves under the
 * registration name "LibraryContext".
 */
using Valrozo.Serialization.Xml;
using Unity;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    public class LibraryContext : DataContext
    {
        public LibraryContext([Dependency("LibraryContext")]IDataLayer dataLayer, [Dependency("LibraryContext")]IDataStore dataStore) : base(dataLayer, dataStore)
        {

        }
    }
}
