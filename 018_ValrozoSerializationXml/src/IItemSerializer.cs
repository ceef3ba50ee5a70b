/*
 * Untyped counterpart of the item serializer that takes object arguments and also reports its item
 * type, the types it depends on and a resource name, and accepts notice that a referenced object
 * is being deleted.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Xml.Linq;
#endregion

namespace Valrozo.Serialization.Xml
{
    public interface IItemSerializer : ISerializer
    {
        #region Public Properties

        Type ItemType { get; }

        IEnumerable<Type> DependsOnTypes { get; }

        #endregion

        #region Public Methods

        void Deserialize(XElement item, object setDeserializedItem);

        string GetResourceName();

        void OnDeletionOfReferenceObject(object objectToDelete, object items);

        XElement Serialize(object item, string name, Type currentRootType);

        #endregion
    }
}
