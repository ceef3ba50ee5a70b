/*
 * Base contract for all serializers: each reports its kind and its root-collection and singleton
 * flags, gives a default name, and can be initialized and reset.
 */
#region Using Directives
using System.Diagnostics.Contracts;
#endregion

namespace Valrozo.Serialization.Xml
{
    public interface ISerializer
    {
        #region Public Properties

        bool IsRootCollection { get; }

        bool IsSingleton { get; }

        SerializerKind Kind { get; }

        #endregion

        #region Public Methods

        string GetDefaultName();

        void Initialize();

        void Reset();

        #endregion
    }
}
