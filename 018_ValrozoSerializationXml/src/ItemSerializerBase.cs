namespace Valrozo.Serialization.Xml
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Linq;

    /// <summary>
    /// Provides a base for serializing and deserializing instances of a type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the item that should be serialized and deserialized.
    /// </typeparam>
    public abstract class ItemSerializerBase<T> where T : new()
    {
        #region Fields (2) 

        /// <summary>
        /// Holds the default name of the root element that will hold the item.
        /// </summary>
        private readonly string defaultName;

        /// <summary>
        /// Holds the collection of properties of the item.
        /// </summary>
        private readonly SerializationPropertyCollection<T> properties;

        #endregion Fields

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemSerializerBase&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="dataLayer">The data layer the serializer serves.</param>
        protected ItemSerializerBase(IDataLayer dataLayer)
        {
            #region Contract 

            Contract.Requires(dataLayer != null, "dataLayer is null.");
            #endregion

            // The collection starts empty. It is filled by RegisterProperties through Initialize,
            // which runs after the derived constructor has finished.
            properties = new SerializationPropertyCollection<T>(dataLayer);
            // The default element name is the bare type name, e.g. "Order".
            defaultName = typeof(T).Name;
        }

        #endregion Constructors 

        #region Properties (3) 

        /// <summary>
        /// Gets a collection of the types (of types) that are used to serialize root objects of type <see cref="T"/>.
        /// </summary>
        public IEnumerable<Type> DependsOnTypes
        {
            get
            {
                // A deferred query that is evaluated again on each enumeration. It is empty until
                // Initialize has registered the properties.
                return from p in Properties
                       where !p.IsPrimative
                       select p.ItemType;
            }
        }

        /// <summary>
        /// Gets the type of the item this serializer serializes.
        /// </summary>
        public Type ItemType
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// Gets the properties of the item this serializer serializes.
        /// </summary>
        public SerializationPropertyCollection<T> Properties
        {
            get { return properties; }
        }

        #endregion Properties 

        #region Methods (9) 

        // Public Methods (5) 

        /// <summary>
        /// Gets the default name used when serializing this item.
        /// </summary>
        /// <returns>The default name used when serializing this item.</returns>
        public virtual string GetDefaultName()
        {
            return defaultName;
        }

        /// <summary>
        /// Helper method for getting the resource name of this serialized item.
        /// </summary>
        /// <returns>The resource name of this item.</returns>
        public virtual string GetResourceName()
        {
            // Unless overridden, the resource name is the same as the element name.
            return GetDefaultName();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemSerializerBase&lt;T&gt;"/> class.
        /// </summary>
        public void Initialize()
        {
            // Must be called before serializing; without it the properties collection is empty.
            RegisterProperties();
        }

        /// <summary>
        /// Calls the method that handles the deletion of reference object as soon
        /// as the object has been deleted.
        /// </summary>
        /// <param name="objectToDelete">The object that will be deleted.</param>
        /// <param name="items">The item.</param>
        public void OnDeletionOfReferenceObject(object objectToDelete, object items)
        {
            // The "as" cast turns anything that is not an IEnumerable<T> into null before it is
            // passed on.
            HandleDeletionOfReferenceObject(objectToDelete, items as IEnumerable<T>);
        }

        /// <summary>
        /// When implemented in a inherited class, all properties and their 
        /// serialization methods are to be registered in this method.
        /// </summary>
        protected abstract void RegisterProperties();

        // Protected Methods (1) 

        /// <summary>
        /// If a <see cref="EntityObjectSerializerBase&lt;T&gt;">entity object</see> (eg. an object with a unique id)
        /// that is being deserialized is itself a reference to another referenced object, this method should
        /// be used delete the referenced object if needed. It is only used for value objects.
        /// Called by <see cref="OnDeletionOfReferenceObject"/>.
        /// </summary>
        /// <param name="objectToDelete">The object that is to be deleted.</param>
        /// <param name="items">The items of the collection this object is being saved in.</param>
        protected virtual void HandleDeletionOfReferenceObject(object objectToDelete, IEnumerable<T> items)
        {
        }

        #endregion Methods 
    }
}
