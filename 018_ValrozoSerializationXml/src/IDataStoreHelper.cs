/*
 * Declares a single hook, BeforeCommit, with no arguments and no result.
 */
#region Using Directives
#endregion

namespace Valrozo.Serialization.Xml
{
    public interface IDataStoreHelper
    {
        #region Public Methods

        void BeforeCommit();

        #endregion
    }
}
