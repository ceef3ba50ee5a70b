/*
 * Declares a registry that pairs item types with serializers: Register<T, S> adds a pair, and
 * lookups find item serializers by type, element name or dependent type, and collection
 * serializers by type, in untyped or generic form.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
#endregion

namespace Valrozo.Serialization.Xml
{
    public interface IDataLayer
    {
        #region Public Methods

        object GetCollectionSerializerFor(Type itemType);

        ICollectionSerializer<T> GetCollectionSerializerFor<T>();

        IItemSerializer GetItemSerializerByElementName(string name);

        IItemSerializer GetItemSerializerByType(Type type);

        IItemSerializer<T> GetSerializer<T>();

        IEnumerable<IItemSerializer> GetSerializersForDependentTypes(Type type);

        void Register<T, S>() where T : new() where S : ISerializer;

        IItemSerializer<T> TryGetSerializer<T>();

        #endregion
    }
}
