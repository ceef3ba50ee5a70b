/*
 * Loads, hands out and saves the root collections of every registered root type, each stored as an
 * XML document in an IDataStore under the type's resource name. Load fills a per-type table of
 * deserialized collections, lets entity serializers resolve references, and hooks removal events
 * so dependent serializers hear about deleted items. GetRootSet, GetSingleton and SetSingleton
 * load lazily on first use and then work on the collections in that table. Commit serializes each
 * collection back to the store, then checks references and resets the serializers.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Specialized;
using System.Diagnostics.Contracts;

namespace Valrozo.Serialization.Xml
{
    public class DataContext : IDataContext
    {
        #region SerializationData nested class
        /// <summary>
        /// Holds one root type's loaded collection; InstanceData is whatever
        /// DeserializeRootCollection returned, and the accessors later cast it to RootSet&lt;T&gt;
        /// or Collection&lt;T&gt;.
        /// </summary>
        private sealed class SerializationData
        {
            public SerializationData(Type itemType)
            {
                Contract.Requires(itemType != null, "itemType is null.");

                ItemType = itemType;
            }

            public object InstanceData
            {
                get;
                set;
            }

            public Type ItemType
            {
                get;
                private set;
            }
        }
        #endregion

        #region SerializationDataCollection nested class
        /// <summary>
        /// Keyed by ItemType, so each root type has at most one entry; adding a second entry for
        /// the same type throws, which is why Load clears the collection before refilling it.
        /// </summary>
        private sealed class SerializationDataCollection : KeyedCollection<Type, SerializationData>
        {
            protected override Type GetKeyForItem(SerializationData item)
            {
                return item.ItemType;
            }
        }
        #endregion

        private readonly IDataLayer dataLayer;
        private readonly IDataStore dataStore;
        private readonly SerializationDataCollection serializationData;
        /// <summary>
        /// Set only as the last step of Load, so if Load throws it stays false and the next
        /// accessor call tries to load again.
        /// </summary>
        private bool isLoaded;

        public DataContext(IDataLayer dataLayer, IDataStore dataStore)
        {
            Contract.Requires(dataLayer != null, "dataLayer is null.");
            Contract.Requires(dataStore != null, "dataStore is null.");

            this.dataLayer = dataLayer;
            this.dataStore = dataStore;
            serializationData = new SerializationDataCollection();
        }

        public IDataStore DataStore
        {
            get
            {
                return dataStore;
            }
        }

        private RegisteredTypeInfoCollection RegisteredTypes
        {
            get
            {
                return (dataLayer as IDataLayerInternals).RegisteredTypes;
            }
        }

        /// <summary>
        /// Works only on the collections held in serializationData; if Load has never run, that
        /// table is empty and no document is written or removed.
        /// </summary>
        public void Commit()
        {
            DataStore.OpenForWriting();
            try
            {
                foreach (var eachPair in serializationData)
                {
                    var typeInfo = RegisteredTypes[eachPair.ItemType];
                    var rootElement = typeInfo.SerializeRootCollection(eachPair.InstanceData);
                    // A null root element means the type has nothing to store, so its resource is
                    // removed instead of keeping the previously saved document.
                    if (rootElement != null)
                    {
                        DataStore.SaveDocument(new XDocument(rootElement), typeInfo.GetResourceName());
                    }
                    else
                    {
                        DataStore.Remove(typeInfo.GetResourceName());
                    }
                }
            }
            finally
            {
                // Close runs even if a save throws; the reference check and reset below run only
                // when every save succeeded.
                DataStore.Close();
            }
            CheckIfRefencedItemsAreSaved();
            ResetSerializers();
        }

        /// <summary>
        /// Fails if T has no registered serializer or is not a root type; otherwise returns the
        /// collection Load created for T.
        /// </summary>
        public RootSet<T> GetRootSet<T>()
        {
            if (!isLoaded)
            {
                Load();
            }
            var key = typeof(T);
            if (!RegisteredTypes.Contains(key))
            {
                throw new SerializationException(string.Format("There is no serializer registerd for type '{0}'.'"
                    , key.FullName));   
            }
            if (!RegisteredTypes[key].IsRoot)
            {
                throw new SerializationException(string.Format("Type '{0}' is not registerd as a root item.", key.FullName));
            }
            // The 'as' cast gives null rather than an exception when the stored collection is not
            // a RootSet<T>.
            return serializationData[key].InstanceData as RootSet<T>;
        }


        /// <summary>
        /// Returns the single item of a root singleton type. With an empty set and createNew false
        /// it returns default(T); with createNew true it builds a new T and adds it, so the next
        /// Commit saves it.
        /// </summary>
        public T GetSingleton<T>(bool createNew = false)
            where T : new()
        {
            if (!isLoaded)
            {
                Load();
            }

            var key = typeof(T);
            if (RegisteredTypes.Contains(key))
            {
                if (!RegisteredTypes[key].IsRoot)
                {
                    throw new SerializationException(string.Format("Type '{0}' is not a root item.", key.FullName));
                }
                if (!RegisteredTypes[key].IsSingleton)
                {
                    throw new SerializationException(string.Format("Type '{0}' is not a singleton. Call method GetCollection instead.", key.FullName));
                }

                var set = serializationData[key].InstanceData as Collection<T>;
                var result = set.FirstOrDefault();
                if (result == null)
                {
                    if (createNew)
                    {
                        result = new T();
                        set.Add(result);
                    }
                }
                return result;
            }
            else
            {
                throw new SerializationException(string.Format("There is no serializer registered for type '{0}'", key.FullName));
            }
        }
        
        /// <summary>
        /// Replaces the content of a root singleton type's set: Clear then Add keeps at most one
        /// item, and passing null leaves the set empty.
        /// </summary>
        public void SetSingleton<T>(T item)
        {
            if (!isLoaded)
            {
                Load();
            }

            var key = typeof(T);
            if (RegisteredTypes.Contains(key))
            {
                if (!RegisteredTypes[key].IsRoot)
                {
                    throw new SerializationException(string.Format("Type '{0}' is not a root item.", key.FullName));
                }
                if (!RegisteredTypes[key].IsSingleton)
                {
                    throw new SerializationException(string.Format("Type '{0}' is not a singleton.", key.FullName));
                }

                var set = serializationData[key].InstanceData as Collection<T>;
                set.Clear();
                if (item != null)
                {
                    set.Add(item);
                }
            }
            else
            {
                throw new SerializationException(string.Format("There is no serializer registered for type '{0}'", key.FullName));
            }
        }

        /// <summary>
        /// Rebuilds the whole table, so collections returned by earlier accessor calls are no
        /// longer the ones Commit writes.
        /// </summary>
        public void Load()
        {
            serializationData.Clear();
            // If the store cannot be read, every root type still gets an entry built from
            // DeserializeRootCollection(null), so the accessors always find a collection for it.
            var canRead = DataStore.CanRead;
            if (canRead)
            {
                DataStore.OpenForReading();
            }
            try
            {
                foreach (var eachItem in RegisteredTypes.Where(x => x.IsRoot))
                {
                    var xDocument = canRead ? DataStore.LoadDocument(eachItem.GetResourceName()) : null;
                    var deserialized = eachItem.DeserializeRootCollection(xDocument == null ? null : xDocument.Root);
                    serializationData.Add(new SerializationData(eachItem.ItemType) { InstanceData = deserialized });
                }
            }
            finally
            {
                DataStore.Close();
            }
            // Runs after the loop above, so every root collection is already deserialized when
            // SetReferedItems is called.
            foreach (var eachItem in RegisteredTypes)
            {
                var entityItem = eachItem.SerializerInstance as IEntititySerializer;
                if (entityItem != null)
                {
                    entityItem.SetReferedItems();
                }
            }

            foreach (var eachItem in serializationData)
            {
                // ToArray fixes the set of dependent serializers once per root type; the handler
                // below captures that array.
                var serializers = dataLayer.GetSerializersForDependentTypes(eachItem.ItemType).ToArray();
                var itemSet = eachItem.InstanceData as INotifyCollectionChanged;
                itemSet.CollectionChanged += delegate(object sender, NotifyCollectionChangedEventArgs e)
                                                 {
                                                     // Only removals are passed on: each removed item
                                                     // goes to each dependent serializer together with
                                                     // that serializer's root collection, looked up when
                                                     // the event fires. Removing 2 items with 3
                                                     // dependents makes 6 calls.
                                                     if (e.Action == NotifyCollectionChangedAction.Remove)
                                                     {
                                                         foreach (var eachSerializer in serializers)
                                                         {
                                                             foreach (var eachEntry in e.OldItems)
                                                             {
                                                                 eachSerializer.OnDeletionOfReferenceObject(eachEntry, serializationData[eachSerializer.ItemType].InstanceData);
                                                             }
                                                         }
                                                     }
                                                 };
            }
            // Reset happens before isLoaded is set, so the serializers start clean for the next
            // Commit.
            ResetSerializers();
            isLoaded = true;
        }

        private void CheckIfRefencedItemsAreSaved()
        {
            foreach (var eachType in RegisteredTypes)
            {
                eachType.CheckIfAllItemsSavedAsReferenceAreSerialized();
            }
        }

        private void ResetSerializers()
        {
            foreach (var eachType in RegisteredTypes)
            {
                eachType.ResetSerializers();
            }
        }
    }
}
