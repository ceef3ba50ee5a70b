namespace Valrozo.Serialization.Xml
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Xml.Linq;
    using System.Linq;

    /// <summary>
    /// Holds the information about a type that has been registered in the data layer.
    /// </summary>
    /// <typeparam name="T">The type of the item that has been registered.</typeparam>
    /// <typeparam name="S">The type of the serializer that has been used to register the item.</typeparam>
    internal sealed class RegisteredTypeInfo<T, S> : IRegisteredTypeInfo
        where T : new()
        where S : ISerializer
    {
        #region Fields (3) 

        /// <summary>
        /// Holds the instance of the collection serializer if it has been created.
        /// </summary>
        private readonly Lazy<ICollectionSerializer<T>> collectionSerializerInstance;
        /// <summary>
        /// Holds the reference to the application's data layer.
        /// </summary>
        private readonly DataLayer datalayer;
        /// <summary>
        /// Holds the instance of the item serializer if it has been created.
        /// </summary>
        private IItemSerializer<T> itemSerializerInstance;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="RegisteredTypeInfo&lt;T, S&gt;"/> class.
        /// </summary>
        /// <param name="datalayer">The data layer where the registered item has been registered.</param>
        public RegisteredTypeInfo(DataLayer datalayer)
        {
            #region Contract 

            // The data layer is passed to each serializer's constructor, so it is required here
            // rather than when a serializer is first created.
            Contract.Requires(datalayer != null, "datalayer is null.");

            #endregion

            ItemType = typeof(T);
            SerializerType = typeof(S);
            this.datalayer = datalayer;
            // The closed collection type for this item type, e.g. Collection<Order> when T is
            // Order.
            CollectionType = typeof(System.Collections.ObjectModel.Collection<>).MakeGenericType(new Type[] { ItemType });
            // The closed collection serializer type, e.g. CollectionSerializer<Order>; it is built
            // by reflection from this type.
            CollectionSerializerType = typeof(CollectionSerializer<>).MakeGenericType(new Type[] { ItemType });
            // Nothing is built here. The collection serializer is only created when
            // CollectionSerializerInstance is first read, so constructor failures surface at that
            // point.
            collectionSerializerInstance = new Lazy<ICollectionSerializer<T>>(CreateCollectionSerializerInstance);
        }

        #endregion Constructors 

        #region Properties (10) 

        /// <summary>
        /// Gets the instance of the serializer that has been created for the type of the item.
        /// </summary>
        public ICollectionSerializer<T> CollectionSerializerInstance
        {
            // The first read runs CreateCollectionSerializerInstance. With the default Lazy mode,
            // an exception from that factory is cached and thrown again on later reads.
            get { return collectionSerializerInstance.Value; }
        }

        /// <summary>
        /// Gets the type of the collection serializer that has been created for the type of the item.
        /// </summary>
        public Type CollectionSerializerType { get; private set; }

        /// <summary>
        /// Gets the type of the collection that holds the items of the type of the registered item.
        /// </summary>
        public Type CollectionType { get; private set; }

        /// <summary>
        /// Gets a collection of the types (of types) that are used to serialize root objects of type <see cref="T"/>.
        /// </summary>
        public IEnumerable<Type> DependsOnTypes
        {
            // The non-generic interface is used to reach DependsOnTypes. Reading this creates and
            // initializes the item serializer if needed.
            get { return (SerializerInstance as IItemSerializer).DependsOnTypes; }
        }

        /// <summary>
        /// Gets a boolean value indicating that this type can be deserialized on its own.
        /// </summary>
        public bool IsRoot
        {
            get
            {
                // Like IsSingleton and IsValueItem, this forces the item serializer to be created
                // and initialized.
                return SerializerInstance.IsRootCollection;
            }
        }

        /// <summary>
        /// Gets a boolean value indicating that this type should be deserialized as a singleton.
        /// </summary>
        public bool IsSingleton
        {
            get
            {
                // Other methods read this before they use itemSerializerInstance directly, which
                // guarantees the field has been set.
                return SerializerInstance.IsSingleton;
            }
        }

        /// <summary>
        /// Gets a boolean value indicating that this type is serialized as a value item.
        /// </summary>
        public bool IsValueItem
        {
            get
            {
                return SerializerInstance.Kind == SerializerKind.ValueObject;
            }
        }

        /// <summary>
        /// Gets the type of the item that has been registered.
        /// </summary>
        public Type ItemType { get; private set; }

        /// <summary>
        /// Gets the instance of the serializer that has been created for this item.
        /// </summary>
        public IItemSerializer<T> SerializerInstance
        {
            get 
            {
                if (itemSerializerInstance == null)
                {
                    try
                    {
                        // SerializerType must have a public constructor that takes the data layer.
                        // Initialize runs straight after construction, and for ItemSerializerBase
                        // subclasses that is when properties are registered.
                        itemSerializerInstance = Activator.CreateInstance(SerializerType, new object[] { datalayer }) as IItemSerializer<T>;
                        itemSerializerInstance.Initialize();
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        // Reflection wraps constructor exceptions in TargetInvocationException.
                        // Only an inner exception of exactly the SerializationException type is
                        // unwrapped for callers; anything else is rethrown still wrapped.
                        if (e.InnerException != null && e.InnerException.GetType() == typeof(SerializationException))
                            throw e.InnerException as SerializationException;
                        else
                            throw;
                    }
                }
                return itemSerializerInstance;
            }
        }

        /// <summary>
        /// Gets the type of the serializer that has been created for the type of the item.
        /// </summary>
        public Type SerializerType { get; private set; }

        /// <summary>
        /// Gets the instance of the serializer that has been created for the type of the item.
        /// </summary>
        object IRegisteredTypeInfo.CollectionSerializerInstance
        {
            get { return CollectionSerializerInstance; }
        }

        /// <summary>
        /// Gets the instance of the serializer that has been created for this item.
        /// </summary>
        object IRegisteredTypeInfo.SerializerInstance
        {
            get { return SerializerInstance; }
        }

        #endregion Properties 

        #region Methods (7) 

        // Public Methods (7) 

        /// <summary>
        /// Checks if all the items that has been references from other items as eg. 
        /// referenced objects, has also been serialized.
        /// </summary>
        /// <exception cref="SerializationException">If an item has not been serialized.</exception>
        public void CheckIfAllItemsSavedAsReferenceAreSerialized()
        {
            // Only entity serializers track items written as references, so for other kinds this
            // check does nothing.
            if (SerializerInstance is IEntititySerializer)
                (SerializerInstance as IEntititySerializer).CheckIfAllItemsSavedAsReferenceAreSerialized();
        }

        /// <summary>
        /// Creates a root set where items of type <see cref="T"/> can be added.
        /// </summary>
        /// <returns>A root set where items of type <see cref="T"/> can be added.</returns>
        /// <remarks>Used by <see cref="DeserializeRootCollection"/>.</remarks>
        public RootSet<T> CreateRootSet()
        {
            Func<T, string> getIdForItem;
            // Entity items are keyed by their own id. Every other item gets a new GUID on each
            // call, so those keys never collide.
            if (SerializerInstance.Kind == SerializerKind.EntityObject)
                getIdForItem = (SerializerInstance as EntityObjectSerializerBase<T>).GetIdForItem;
            else
                getIdForItem = x => Guid.NewGuid().ToString();

            // The RootSet is built by reflection with the id function as its only constructor
            // argument.
            return Activator.CreateInstance(typeof(RootSet<>).MakeGenericType(new Type[] { typeof(T) }), new object[] { getIdForItem }) as RootSet<T>;
        }

        /// <summary>
        /// Deserializes the contents of a root element.
        /// </summary>
        /// <param name="root">The root element that holds the serialized content.</param>
        /// <returns>
        /// An instance of a collection with the deserialized object in it.
        /// This can either be a list or simply an instance of the singleton.
        /// </returns>
        /// <exception cref="SerializationException">If a serilised item cannot be deserliased.</exception>
        public object DeserializeRootCollection(XElement root)
        {
            // The set is created before the null check, so a missing root gives an empty set
            // rather than null.
            var rootCollection = CreateRootSet();

            if (root == null)
                return rootCollection;

            // IsSingleton makes sure itemSerializerInstance has been created before the singleton
            // branch uses the field directly.
            if (IsSingleton)
                itemSerializerInstance.Deserialize(root, x => rootCollection.Add(x));
            else
                CollectionSerializerInstance.Deserialize(root, x => rootCollection.Add(x));

            return rootCollection;
        }

        /// <summary>
        /// Gets the resource name for this serialization item.
        /// </summary>
        /// <returns>The resource name of this item.</returns>
        public string GetResourceName()
        {
            var resourceName = ((IItemSerializer)SerializerInstance).GetResourceName();
            // The name is used as a resource key, and DummyDataStore rejects null or empty names,
            // so the error is raised here with the serializer's type name.
            if (string.IsNullOrEmpty(resourceName))
                throw new SerializationException(string.Format("Serializer '{0}' returned null or an empty string as resource name", SerializerInstance.GetType().FullName));

            return resourceName;
        }

        /// <summary>
        /// Resets the serializers after an operation (eg. serializing or deserializing).
        /// </summary>
        public void ResetSerializers()
        {
            // The item serializer is reset only if it already exists, so a reset never creates one
            // just to clear it.
            if (itemSerializerInstance != null)
                SerializerInstance.Reset();
            if (collectionSerializerInstance != null)
                CollectionSerializerInstance.Reset();
        }

        /// <summary>
        /// Serializes a collection that has been submitted.
        /// </summary>
        /// <param name="collection">The collection that should be serialized.</param>
        /// <returns>The xml represented content of the collection</returns>
        /// <exception cref="SerializationException">If the collection cannot be serialized.</exception>
        public XElement SerializeRootCollection(object collection)
        {
            // If the argument is not an ICollection<T>, typedCollection is null.
            var typedCollection = collection as ICollection<T>;
            XElement root;

            // A singleton is written as one element named after the type, using only the first
            // item. An empty collection passes default(T).
            if (IsSingleton)
                root = itemSerializerInstance.Serialize(typedCollection.FirstOrDefault(), ItemType.Name, ItemType);
            else
                root = CollectionSerializerInstance.Serialize(typedCollection, null, ItemType);

            return root;
        }

        #endregion Methods 

        #region Methods (1) 

        // Private Methods (1)

        private ICollectionSerializer<T> CreateCollectionSerializerInstance()
        {
            try
            {
                // Unwraps a SerializationException thrown by the constructor in the same way as
                // SerializerInstance does.
                return Activator.CreateInstance(CollectionSerializerType, new object[] { datalayer }) as ICollectionSerializer<T>;
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                if (e.InnerException != null && e.InnerException.GetType() == typeof(SerializationException))
                    throw e.InnerException as SerializationException;
                else
                    throw;
            }
        }

        #endregion Methods 
    }
}
