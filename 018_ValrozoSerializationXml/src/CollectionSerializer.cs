namespace Valrozo.Serialization.Xml
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Provides a default collection serializer that can be used with <see cref="DefaultDataLayer"/>.
    /// </summary>
    /// <typeparam name="T">The type of the objects that should be serialized or deserialized.</typeparam>
    public sealed class CollectionSerializer<T> : ICollectionSerializer<T>
    {
        #region Fields (4) 

        /// <summary>
        /// Holds the reference to the owner <see cref="DataLayer"/>.
        /// </summary>
        private readonly IDataLayer dataLayer;
        /// <summary>
        /// Holds the default name of the XML element that will make up the collection.
        /// </summary>
        private readonly string defaultName;
        /// <summary>
        /// Holds reference to serializers that have already been retrieved.
        /// </summary>
        private readonly Dictionary<string, IItemSerializer> itemSerializerByNameCache;
        /// <summary>
        /// Holds reference to serializers that have already been retrieved.
        /// </summary>
        private readonly Dictionary<Type, IItemSerializer> itemSerializerByTypeCache;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionSerializer&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="dataLayer">The data layer this serializer should use.</param>
        public CollectionSerializer(IDataLayer dataLayer)
        {
            #region Contract 

            Contract.Requires<ArgumentNullException>(dataLayer != null, "dataLayer is null.");
            #endregion

            // The element name, e.g. "OrderCollection" for Order.
            defaultName = typeof(T).Name + "Collection";
            this.dataLayer = dataLayer;
            itemSerializerByNameCache = new Dictionary<string, IItemSerializer>();
            itemSerializerByTypeCache = new Dictionary<Type, IItemSerializer>();

            // Reset does nothing. The serializer lookup caches are kept for the lifetime of this
            // instance.
            Reset();
        }

        #endregion Constructors 

        #region Properties (4) 

        /// <summary>
        /// Gets a boolean value indicating that this type can be deserialized on its own.
        /// </summary>
        public bool IsRootCollection
        {
            // A collection serializer is never a root on its own; the registered item type decides
            // that.
            get { return false; }
        }

        /// <summary>
        /// Gets a boolean value indicating that this type should be deserialized as a singleton.
        /// </summary>
        public bool IsSingleton
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the kind of serializer.
        /// </summary>
        public SerializerKind Kind
        {
            get { return SerializerKind.Collection; }
        }

        #endregion Properties 

        #region Methods (7) 

        // Public Methods (7) 

        /// <summary>
        /// Deserializes a collection from an XElement.
        /// </summary>
        /// <param name="item">The collection.</param>
        /// <param name="setDeserializedObject">The action that sets deserialized items.</param>
        /// <exception cref="ArgumentNullException">
        /// When item or setDeserializedObject is null.
        /// </exception>
        public void Deserialize(XElement item, Action<T> setDeserializedObject)
        {
            #region Contract 

            Contract.Requires(item != null, "item is null.");
            Contract.Requires(setDeserializedObject != null, "setDeserializedObject is null.");
            #endregion

            // Each child element's local name picks the item serializer, so the XML namespace
            // takes no part in the lookup.
            var serializedItems = item.Elements();
            foreach (var serializedItem in serializedItems)
            {
                // Child elements are handled in document order, and that order decides which
                // entity references can be resolved at once and which must wait for a callback.
                GetSerializer(serializedItem.Name.LocalName)
                    .Deserialize(serializedItem, setDeserializedObject);
            }
        }

        /// <summary>
        /// Gets the name of this serializer.
        /// </summary>
        /// <returns>The name of this serializer.</returns>
        public string GetDefaultName()
        {
            return defaultName;
        }

        /// <summary>
        /// Initializes the serializer.
        /// </summary>
        public void Initialize()
        { }

        /// <summary>
        /// Resets the serializer.
        /// </summary>
        public void Reset()
        { }

        /// <summary>
        /// Serializes a collection to an XElement.
        /// </summary>
        /// <param name="item">The item that should be serialized.</param>
        /// <param name="name">The name of the XML element that should holt this item.</param>
        /// <param name="currentRootType">The type of the item that currently is in the root of 
        /// the current context. This is the root the item is being serialized.</param>
        /// <returns>The xml serialized form of the item.</returns>
        /// <exception cref="ArgumentNullException">When currentRootType is null.</exception>
        public XElement Serialize(ICollection<T> item, string name, Type currentRootType)
        {
            #region Contract 

            Contract.Requires(currentRootType != null, "currentRootType is null.");

            #endregion
            // Null or empty collections produce no element, so callers must handle a null result.
            if (item == null || item.Count == 0)
                return null;

            if (string.IsNullOrEmpty(name))
                name = GetDefaultName();

            // The serializer is chosen by each item's runtime type, so derived types use their own
            // registered serializer. A null entry would throw on GetType.
            return new XElement(name,
                item.Select(collectionItem =>
                    GetSerializer(collectionItem.GetType())
                        .Serialize(collectionItem, null, currentRootType)
                    )
                );
        }

        #endregion Methods 

        #region Methods (2) 

        // Private Methods (2) 

        /// <summary>
        /// Gets an item serializer used to serilize an item in the collection.S
        /// </summary>
        /// <param name="name">The name of the item.</param>
        /// <returns>An item serilizer or null if not found.</returns>
        private IItemSerializer GetSerializer(string name)
        {
            IItemSerializer serializer = null;
            // The lookup result is cached even when it is null, so the data layer is asked only
            // once per name.
            if (itemSerializerByNameCache.ContainsKey(name))
            {
                serializer = itemSerializerByNameCache[name];
            }
            else
            {
                serializer = dataLayer.GetItemSerializerByElementName(name);
                itemSerializerByNameCache.Add(name, serializer);
            }
            return serializer;
        }

        /// <summary>
        /// Gets an item serializer used to serilize an item in the collection.S
        /// </summary>
        /// <param name="type">The type of the item.</param>
        /// <returns>An item serilizer or null if not found.</returns>
        private IItemSerializer GetSerializer(Type type)
        {
            IItemSerializer serializer = null;
            // The lookup result is cached even when it is null, so the data layer is asked only
            // once per type.
            if (itemSerializerByTypeCache.ContainsKey(type))
            {
                serializer = itemSerializerByTypeCache[type];
            }
            else
            {
                serializer = dataLayer.GetItemSerializerByType(type);
                itemSerializerByTypeCache.Add(type, serializer);
            }
            return serializer;
        }

        #endregion Methods 
    }
}
