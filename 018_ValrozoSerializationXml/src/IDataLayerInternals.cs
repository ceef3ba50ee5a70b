/*
 * Internal view of a data layer that exposes its registered type information.
 */
#region Using Directives
#endregion

namespace Valrozo.Serialization.Xml
{
    internal interface IDataLayerInternals
    {
        #region Public Properties

        RegisteredTypeInfoCollection RegisteredTypes { get; }

        #endregion
    }
}
