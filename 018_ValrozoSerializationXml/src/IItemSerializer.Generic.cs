/*
 * Typed item serializer: Serialize writes one T as a named XElement for the current root type, and
 * Deserialize passes the result to a callback.
 */
#region Using Directives
using System;
using System.Diagnostics.Contracts;
using System.Xml.Linq;
#endregion

namespace Valrozo.Serialization.Xml
{
    public interface IItemSerializer<T> : ISerializer
    {
        #region Public Methods

        void Deserialize(XElement item, Action<T> setDeserializedItem);

        XElement Serialize(T item, string name, Type currentRootType);

        #endregion
    }
}
