namespace Valrozo.Serialization.Xml
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Linq;

    /// <summary>
    /// Holds the types registered with their serializers and finds the serializer for a type,
    /// for an element name or for the types that depend on a type.
    /// </summary>
    public class DataLayer : IDataLayer, IDataLayerInternals
    {
        private readonly RegisteredTypeInfoCollection registeredTypes;

        /// <summary>
        /// Collection serializers of element types that have no registration of their own, such
        /// as abstract base types whose items are written by the serializers of their subtypes.
        /// </summary>
        private readonly Dictionary<Type, object> unregisteredCollectionSerializers;

        public DataLayer()
        {
            registeredTypes = new RegisteredTypeInfoCollection();
            unregisteredCollectionSerializers = new Dictionary<Type, object>();
        }

        RegisteredTypeInfoCollection IDataLayerInternals.RegisteredTypes
        {
            get { return registeredTypes; }
        }

        public object GetCollectionSerializerFor(Type itemType)
        {
            Contract.Requires<ArgumentNullException>(itemType != null, "itemType is null.");

            if (registeredTypes.Contains(itemType))
            {
                return registeredTypes[itemType].CollectionSerializerInstance;
            }

            object serializer;
            if (!unregisteredCollectionSerializers.TryGetValue(itemType, out serializer))
            {
                serializer = Activator.CreateInstance(typeof(CollectionSerializer<>).MakeGenericType(itemType), this);
                unregisteredCollectionSerializers.Add(itemType, serializer);
            }
            return serializer;
        }

        public ICollectionSerializer<T> GetCollectionSerializerFor<T>()
        {
            return (ICollectionSerializer<T>)GetCollectionSerializerFor(typeof(T));
        }

        public IItemSerializer GetItemSerializerByElementName(string name)
        {
            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(name), "name is null or empty.");

            var serializer = registeredTypes
                .Select(x => (IItemSerializer)x.SerializerInstance)
                .FirstOrDefault(x => x.GetDefaultName() == name);
            if (serializer == null)
            {
                throw new SerializationException(string.Format("There is no serializer registered for element '{0}'.", name));
            }
            return serializer;
        }

        public IItemSerializer GetItemSerializerByType(Type type)
        {
            Contract.Requires<ArgumentNullException>(type != null, "type is null.");

            if (!registeredTypes.Contains(type))
            {
                throw new SerializationException(string.Format("There is no serializer registered for type '{0}'.", type.FullName));
            }
            return (IItemSerializer)registeredTypes[type].SerializerInstance;
        }

        public IItemSerializer<T> GetSerializer<T>()
        {
            var serializer = TryGetSerializer<T>();
            if (serializer == null)
            {
                throw new SerializationException(string.Format("There is no serializer registered for type '{0}'.", typeof(T).FullName));
            }
            return serializer;
        }

        /// <summary>
        /// Returns the serializers of the root types that hold items of the given type, or of one
        /// of its base types, so they can be told when such an item is deleted.
        /// </summary>
        public IEnumerable<IItemSerializer> GetSerializersForDependentTypes(Type type)
        {
            Contract.Requires<ArgumentNullException>(type != null, "type is null.");

            return registeredTypes
                .Where(x => x.IsRoot && x.DependsOnTypes.Any(dependsOn => dependsOn.IsAssignableFrom(type)))
                .Select(x => (IItemSerializer)x.SerializerInstance)
                .ToList();
        }

        public void Register<T, S>() where T : new() where S : ISerializer
        {
            registeredTypes.Add(new RegisteredTypeInfo<T, S>(this));
        }

        public IItemSerializer<T> TryGetSerializer<T>()
        {
            return registeredTypes.Contains(typeof(T))
                ? (IItemSerializer<T>)registeredTypes[typeof(T)].SerializerInstance
                : null;
        }
    }
}
