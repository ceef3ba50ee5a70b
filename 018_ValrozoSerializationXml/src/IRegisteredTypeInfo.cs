/*
 * Internal record of one registered type, holding its item, collection and serializer types with
 * their instances, root, singleton and value-item flags, and dependencies. Its methods serialize
 * and deserialize a whole root collection, give a resource name, reset serializers and check
 * referenced items.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Xml.Linq;
#endregion

namespace Valrozo.Serialization.Xml
{
    internal interface IRegisteredTypeInfo
    {
        #region Public Properties

        object CollectionSerializerInstance { get; }

        Type CollectionSerializerType { get; }

        Type CollectionType { get; }

        IEnumerable<Type> DependsOnTypes { get; }

        bool IsRoot { get; }

        bool IsSingleton { get; }

        bool IsValueItem { get; }

        Type ItemType { get; }

        object SerializerInstance { get; }

        Type SerializerType { get; }

        #endregion

        #region Public Methods

        void CheckIfAllItemsSavedAsReferenceAreSerialized();

        object DeserializeRootCollection(XElement root);

        string GetResourceName();

        void ResetSerializers();

        XElement SerializeRootCollection(object rootContent);

        #endregion
    }
}
