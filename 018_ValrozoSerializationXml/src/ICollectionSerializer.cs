/*
 * Declares a typed serializer for collections of T: Serialize turns an ICollection<T> into a named
 * XElement, and Deserialize passes the rebuilt result to a callback.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Xml.Linq;
#endregion

namespace Valrozo.Serialization.Xml
{
    public interface ICollectionSerializer<T> : ISerializer
    {
        #region Public Methods

        void Deserialize(XElement item, Action<T> setDeserializedObject);

        XElement Serialize(ICollection<T> item, string name, Type currentRootType);

        #endregion
    }
}
