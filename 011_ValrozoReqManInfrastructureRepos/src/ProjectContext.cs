/*
 * Builds a DataContext from the IDataLayer and IDataStore that Unity resolves under the
 * registration name "ProjectContext".
 */
using Valrozo.Serialization.Xml;
using Unity;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{

    public class ProjectContext : DataContext
    {
        public ProjectContext([Dependency("ProjectContext")]IDataLayer dataLayer, [Dependency("ProjectContext")]IDataStore dataStore) : base(dataLayer, dataStore)
        {
        }

    }
}
