/*
 * Declares a context that exposes an IDataStore, Load and Commit operations, typed root sets, and
 * get and set access to singletons of a type T.
 */
#region Using Directives
using System.Diagnostics.Contracts;
#endregion

namespace Valrozo.Serialization.Xml
{
    public interface IDataContext
    {
        #region Public Properties

        IDataStore DataStore { get; }

        #endregion

        #region Public Methods

        void Commit();
        RootSet<T> GetRootSet<T>();

        T GetSingleton<T>(bool createNewIfNotExists = false) where T : new();

        void Load();

        void SetSingleton<T>(T item);

        #endregion
    }
}
