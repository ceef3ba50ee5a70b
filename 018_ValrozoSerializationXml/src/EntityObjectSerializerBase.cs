namespace Valrozo.Serialization.Xml
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Xml.Linq;

    /// <summary>
    /// Provides an serializer base for object that are indendified by a unique id.
    /// </summary>
    /// <typeparam name="T">The type the item this serializer serializes.</typeparam>
    public abstract class EntityObjectSerializerBase<T> : ItemSerializerBase<T>, IItemSerializer<T>, IEntititySerializer, IItemSerializer, ISerializer
        where T : new()
    {
        #region Fields (3) 

        /// <summary>
        /// Holds the name of the XML attribute that holds the reference id.
        /// </summary>
        protected const string ReferenceIdAttributeName = "refId";
        
        /// <summary>
        /// Holds the serializer data object that is recreated after each serialization and
        /// for each datalayer this serializer item is being registered to.
        /// </summary>
        private SerializerData<T> data;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityObjectSerializerBase&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="dataLayer">The data layer where this serializer is registered.</param>
        protected EntityObjectSerializerBase(IDataLayer dataLayer)
            : base(dataLayer)
        {
            // Creates the per-operation data, so Serialize and Deserialize can be used straight
            // after construction. GetIdForItem is only captured as a delegate here, not called.
            Reset();
        }

        #endregion Constructors 

        #region Properties (3) 

        /// <summary>
        /// Gets a boolean value indicating that this type can be deserialized on its own.
        /// </summary>
        public virtual bool IsRootCollection
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a boolean value indicating that this type should be deserialized as a singleton.
        /// </summary>
        public virtual bool IsSingleton
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the kind of serializer this is.
        /// </summary>
        public SerializerKind Kind
        {
            get { return SerializerKind.EntityObject; }
        }

        #endregion Properties 
        #region Methods (13) 

        // Public Methods (9) 

        /// <summary>
        /// Checks if all the items that has been references from other items as eg. 
        /// referenced objects, has also been serialized.
        /// </summary>
        /// <exception cref="SerializationException">If an item has not been serialized.</exception>
        public void CheckIfAllItemsSavedAsReferenceAreSerialized()
        {
            // Throws for the first referenced id that was never written in full during this
            // operation.
            data.CheckIfAllItemsSavedAsReferenceAreSerialized();
        }

        /// <summary>
        /// Deserializes an item from an XML element.
        /// </summary>
        /// <param name="item">The XML element that holds the serialized item.</param>
        /// <param name="setDeserializedItem">The action that sets deserialized items in the collection.</param>
        /// <exception cref="SerializationException">If the item could not be deserialized.</exception>
        public void Deserialize(XElement item, Action<T> setDeserializedItem)
        {
            #region Contract 

            Contract.Requires(item != null, "item is null.");
            Contract.Requires(setDeserializedItem != null, "setDeserializedItem is null.");
            #endregion

            // Has this item been processed?
            string refId = (string)item.Attribute(ReferenceIdAttributeName);
            // An element with no refId holds the full object. An element with a refId is only a
            // reference to an object written elsewhere.
            if (string.IsNullOrEmpty(refId))
            {
                // Deserialize the entries
                var deserializedItem = Properties.DeserializeEntries(item);

                // Register this item so it can be found later
                data.RegisterProcessedItem(deserializedItem);

                // Set the deserialized item
                setDeserializedItem(deserializedItem);
            }
            else
            {
                // Let's see if the item has been deserialized already
                if (data.InCache(refId))
                {
                    // Set the deserialized item
                    setDeserializedItem(data.GetProcessedItem(refId));
                }
                else
                {
                    //if the item hasn't been deserialized yet, register a deserialized item callback, so it isn't lost...
                    data.RegisterSetDeserializedItemCallback(refId, setDeserializedItem);
                }
            }
        }

        void IItemSerializer.Deserialize(XElement item, object setDeserializedItem)
        {
            // A delegate of the wrong type becomes null here and then fails the contract on
            // setDeserializedItem.
            Deserialize(item, setDeserializedItem as Action<T>);
        }

        /// <summary>
        /// Serializes an item to an XElement.
        /// </summary>
        /// <param name="item">The item that should be serialized.</param>
        /// <param name="name">The name of the XML element that should holt this item.</param>
        /// <param name="currentRootType">The type of the item that currently is in the root of 
        /// the current context. This is the root the item is being serialized.</param>
        /// <returns>The xml serialized form of the item.</returns>
        XElement IItemSerializer.Serialize(object item, string name, Type currentRootType)
        {
            // Throws InvalidCastException if the object is not a T.
            return Serialize((T)item, name, currentRootType);
        }

        /// <summary>
        /// Gets the id that is used to indentify this item.
        /// </summary>
        /// <param name="item">The object to serialize.</param>
        /// <returns>The id of the object.</returns>
        public abstract string GetIdForItem(T item);

        /// <summary>
        /// Resets the serializer.
        /// </summary>
        public void Reset()
        {
            // A fresh data object drops all cached items, pending reference callbacks and recorded
            // references from the previous operation.
            data = new SerializerData<T>(GetIdForItem);
        }

        /// <summary>
        /// Serializes an item to an XElement.
        /// </summary>
        /// <param name="item">The item that should be serialized.</param>
        /// <param name="name">The name of the XML element that should holt this item.</param>
        /// <param name="currentRootType">The type of the item that currently is in the root of 
        /// the current context. This is the root the item is being serialized.</param>
        /// <returns>The xml serialized form of the item.</returns>
        public XElement Serialize(T item, string name, Type currentRootType)
        {
            #region Contract

            Contract.Requires(currentRootType != null, "currentRootType is null.");
            #endregion

            // A null item produces no element rather than an exception.
            if (item == null)
                return null;

            var itemId = GetIdForItem(item);
            // The id is needed both for the reference attribute and as the cache key.
            if (string.IsNullOrEmpty(itemId))
                throw new SerializationException("Entity object does not have an id.");

            if (string.IsNullOrEmpty(name))
                name = GetDefaultName();

            // If this is a root collection and the root type is different
            // than the item serializers root type -> make reference
            // We also need the ignore the reference if its already been serialized,
            // as there might be other object referencing this object thru its root collection.
            if ((IsRootCollection && currentRootType != typeof(T)) || data.IsProcessedItem(item))
            {
                // Records the id so CheckIfAllItemsSavedAsReferenceAreSerialized can later confirm
                // that its own root collection wrote the full copy.
                data.RegisterItemThatNeedsToBeSerialized(itemId);
                return new XElement(name, new XAttribute(ReferenceIdAttributeName, itemId));
            }
            else
            {
                // The item is registered before its full element is built, so every later
                // occurrence in this operation, also one nested inside it, is written as a reference.
                data.RegisterProcessedItem(item);
                return Properties.SerializeEntries(name, item, currentRootType);
            }
        }

        /// <summary>
        /// Should be called from the DataLayerled deserialization Read()'er method to perform setting of
        /// properties that could not be deserialized because the item that was referenced
        /// was not deserialized at time of the BeginElementEndElement event.
        /// </summary>        
        public void SetReferedItems()
        {
            // Run only after all elements have been read, otherwise ids still missing from the
            // cache make this throw. Pending callbacks are not cleared, so calling this again runs
            // them again.
            data.ExecuteSetItemCallbacks();
        }

        #endregion Methods 

        /// <summary>
        /// Holds temporary data that is used when serializing and deserializing item.
        /// </summary>
        /// <typeparam name="SDT">
        /// The type of the item that when being serialized or deserialized.
        /// </typeparam>
        /// <remarks>
        /// An new instance of this type is created after each serialization/deserialization.
        /// </remarks>
        private sealed class SerializerData<SDT>
        {
            #region Fields (5) 

            /// <summary>
            /// Holds a delegate that is used to determine the id of the item being serilized.
            /// </summary>
            private readonly Func<SDT, string> getIdCallBack;

            /// <summary>
            /// Holds an collection of items that has been proccessed.
            /// </summary>
            private readonly EntityCollection itemCache;

            /// <summary>
            /// Holds a collection of ids that needs to be serialized.
            /// </summary>
            private readonly HashSet<string> itemsThatNeedsToBeSaved;

            /// <summary>
            /// deferred setItem actions.
            /// </summary>
            private readonly Dictionary<string, List<Action<SDT>>> setItemsCallbacks;

            #endregion Fields 

            #region Constructors (1) 

            /// <summary>
            /// Initializes a new instance of the SerializerData class.
            /// </summary>
            /// <param name="getIdCallBack">A delegate that is used to retrieve an id from a type.</param>
            public SerializerData(Func<SDT, string> getIdCallBack)
            {
                #region Contract

                Contract.Requires(getIdCallBack != null, "getIdCallBack is null.");
                #endregion

                this.getIdCallBack = getIdCallBack;
                // The cache shares the id function, so cache keys always match what Serialize
                // writes as refId.
                itemCache = new EntityCollection(getIdCallBack);
                setItemsCallbacks = new Dictionary<string, List<Action<SDT>>>();
                itemsThatNeedsToBeSaved = new HashSet<string>();
            }

            #endregion Constructors 

            #region Methods (14) 

            // Public Methods (10) 

            /// <summary>
            /// Checks if all the items that has been references from other items as eg. 
            /// referenced objects, has also been serialized.
            /// </summary>
            /// <exception cref="SerializationException">If an item has not been serialized.</exception>
            public void CheckIfAllItemsSavedAsReferenceAreSerialized()
            {
                // HashSet order is unspecified, so which missing id is reported first can vary.
                foreach (var itemId in itemsThatNeedsToBeSaved)
                {
                    if (!itemCache.Contains(itemId))
                    {
                        throw new SerializationException(string.Format("Item of type '{0}' with id '{1}' is referenced, but not saved by it's root collection.",
                            typeof(SDT), itemId));
                    }
                }
            }

            /// <summary>
            /// Executes the SetItem callbacks for all items that has been registered earlier by
            /// RegisterSetDeserializedItemCallback().
            /// </summary>
            public void ExecuteSetItemCallbacks()
            {
                // All callbacks registered for an id receive the same cached instance, in the
                // order they were registered.
                foreach (var entry in setItemsCallbacks)
                {
                    var itemId = entry.Key;
                    SDT item;
                    try
                    {
                        // The KeyedCollection indexer throws KeyNotFoundException for an unknown
                        // key; that is turned into a SerializationException that names the id.
                        item = itemCache[itemId];
                    }
                    catch (KeyNotFoundException)
                    {
                        throw new SerializationException(string.Format("Cannot perform SetItemCallBack for item with '{0}'. This item does not exist.", itemId));
                    }
                    var callbacks = entry.Value;
                    callbacks.ForEach(callback => callback(item));
                }
            }

            /// <summary>
            /// Gets an already processed item.
            /// </summary>
            /// <param name="id">The id of the item.</param>
            /// <returns>The item</returns>
            public SDT GetProcessedItem(string id)
            {
                // Throws KeyNotFoundException if the id is absent, so InCache should be checked
                // first.
                return itemCache[id];
            }

            /// <summary>
            /// Determines if an item exist in the cache of already served items.
            /// </summary>
            /// <param name="id">The id of the item.</param>
            /// <returns>True if the item is in cache; otherwise false.</returns>
            public bool InCache(string id)
            {
                #region Contract

                Contract.Requires(!string.IsNullOrEmpty(id), "id is null or empty.");
                #endregion

                return itemCache.Contains(id);
            }

            /// <summary>
            /// Determines if an item has been precessed.
            /// </summary>
            /// <param name="item">The item.</param>
            /// <returns>True if the item has already been processed; otherwise false.</returns>
            public bool IsProcessedItem(SDT item)
            {
                // An item is matched first by id and then by reference. A different instance with
                // the same id is treated as an error, not as the same item.
                var id = getIdCallBack(item);

                var exists = itemCache.Contains(id);
                if (!exists)
                    return false;


                var item2 = itemCache[id];
                if (!ReferenceEquals(item2, item))
                    throw new SerializationException("There are two or more items with the same id.");
                return true;
            }

            /// <summary>
            /// Registers an item as one that definitly needs to serialized at a later stage.
            /// </summary>
            /// <param name="itemId">The key Id uniquely identifying the item.</param>
            public void RegisterItemThatNeedsToBeSerialized(string itemId)
            {
                itemsThatNeedsToBeSaved.Add(itemId);
            }

            /// <summary>
            /// Registers an item that has been processed.
            /// </summary>
            /// <param name="item">The item.</param>
            public void RegisterProcessedItem(SDT item)
            {
                // Registering the same instance twice is ignored. A different instance with an
                // already cached id throws through IsProcessedItem.
                if (!IsProcessedItem(item))
                {
                    itemCache.Add(item);
                }
            }

            /// <summary>
            /// Utilized on any direct object graph, where several objects have the same reference.
            /// The first instance of the query, is registered serialized, and an object reference graph is created.
            /// Other places is can be referenced must set its referenced item AFTER the referenced item has been serialized.
            /// So ordering in serialization is important for correctness when using this callback.
            /// </summary>
            /// <param name="itemId">The id of the referenced item.</param>
            /// <param name="setItemAction">An action that sets the referenced item.</param>
            public void RegisterSetDeserializedItemCallback(string itemId, Action<SDT> setItemAction)
            {
                #region Contract

                Contract.Requires(!string.IsNullOrEmpty(itemId), "itemId is null or empty.");
                Contract.Requires(setItemAction != null, "setItemAction is null.");
                #endregion

                // Several references to the same id are kept, and each one is set when the
                // callbacks run.
                if (setItemsCallbacks.ContainsKey(itemId))
                    setItemsCallbacks[itemId].Add(setItemAction);
                else
                    setItemsCallbacks.Add(itemId, new List<Action<SDT>> { setItemAction });
            }
            #endregion Methods 

            /// <summary>
            /// Provides a keyed-collection that uses an item's id as its key when
            /// storing and retrieving items from the collection.
            /// </summary>
            private sealed class EntityCollection : System.Collections.ObjectModel.KeyedCollection<string, SDT>
            {
                #region Fields (1) 

                /// <summary>
                /// Holds a delegate that can be used to retrieve an items id.
                /// </summary>
                private readonly Func<SDT, string> GetIdFromItem;

                #endregion Fields 

                #region Constructors (1) 

                /// <summary>
                /// Initializes a new instance of the <see cref="EntityCollection"/> class.
                /// </summary>
                /// <param name="getIdFromItem">A delegate that is used to retrieve an item's id.</param>
                public EntityCollection(Func<SDT, string> getIdFromItem)
                {
                    #region Contract

                    Contract.Requires(getIdFromItem != null, "getIdFromItem is null.");
                    #endregion

                    GetIdFromItem = getIdFromItem;
                }

                #endregion Constructors 

                #region Methods (1) 

                // Protected Methods (1) 

                /// <summary>
                /// When implemented in a derived class, extracts the key from the specified element.
                /// </summary>
                /// <param name="item">The element from which to extract the key.</param>
                /// <returns>The key for the specified element.</returns>
                protected override string GetKeyForItem(SDT item)
                {
                    // The key comes from the id function, so an item's id must not change while it
                    // is in the collection.
                    return GetIdFromItem(item);
                }

                #endregion Methods 
            }
        }
    }
}
