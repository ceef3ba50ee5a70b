namespace Valrozo.Serialization.Xml
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Xml.Linq;

    /// <summary>
    /// Implements a dummy data store that holds a dictionary of the resources.
    /// </summary>
    public class DummyDataStore : IDataStore
    {
        #region Fields (1) 

        /// <summary>
        /// Holds the collection of resources.
        /// </summary>
        private readonly Dictionary<string, XDocument> resources;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="DummyDataStore"/> class.
        /// </summary>
        public DummyDataStore()
        {
            // The store starts empty; documents exist only in memory for the life of this
            // instance.
            resources = new Dictionary<string, XDocument>();
        }

        #endregion Constructors 

        #region Properties (5) 

        /// <summary>
        /// Gets a boolean value indicating that this IDataStore supports being read from.
        /// </summary>
        /// <remarks>Is always <value>true</value> when using this data store.</remarks>
        public bool CanRead
        {
            // Reading is always allowed because the dictionary is always available.
            get { return true; }
        }


        /// <summary>
        /// Gets a boolean value indicating that this IDataStore supports being written to.
        /// </summary>
        /// <remarks>Is always <value>true</value> when using this data store.</remarks>
        public bool CanWrite
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the filename where the resources should be stored or loaded from.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets the dictionary with resources that has been loaded.
        /// </summary>
        public Dictionary<string, XDocument> Resources
        {
            // The live dictionary is returned, so changes made by callers affect the store
            // directly.
            get { return resources; }
        }

        #endregion Properties 

        #region Methods (12) 

        // Public Methods (11) 

        /// <summary>
        /// Closes the datastore.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// Determines if the given resource is contained in this datastore.
        /// </summary>
        /// <param name="resourceName">The name of the resource.</param>
        /// <returns>True if the resource is contained in this datastore; otherwise false.</returns>
        /// <exception cref="ArgumentException">If <paramref name="resourceName"/> is null or an empty string.</exception>
        public bool Exists(string resourceName)
        {
            #region Contract 

            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resourceName), "resourceName is null or empty.");
            #endregion
            // A pure key check; nothing is loaded.
            return HasResource(resourceName);
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="resourceName">-</param>
        /// <returns>-</returns>
        public byte[] LoadBytes(string resourceName)
        {
            throw new NotImplementedException(); 
        }
        
        /// <summary>
        /// Loads a resource from this datastore.
        /// </summary>
        /// <param name="resourceName">The name of the resource.</param>
        /// <returns>The loaded resource.</returns>
        /// <exception cref="ArgumentException">If <paramref name="resourceName"/> is null or an empty string.</exception>
        /// <exception cref="SerializationException">If the resource cannot be loaded.</exception>
        public XDocument LoadDocument(string resourceName)
        {
            #region Contract 

            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resourceName), "resourceName is null or empty.");
            #endregion

            XDocument document;
            // A missing resource gives null rather than an exception, so callers must check the
            // result.
            if (!HasResource(resourceName))
                document = null;
            else
                document = Resources[resourceName];

            return document;
        }

        /// <summary>
        /// Opens the data store for reading and / or writing.
        /// </summary>
        public void OpenForReading()
        {
        }

        /// <summary>
        /// Opens the data store for reading and / or writing.
        /// </summary>
        public void OpenForWriting()
        {
        }

        /// <summary>
        /// Removed a resource from this datastore.
        /// </summary>
        /// <param name="resourceName">The name of the resource to remove.</param>
        /// <exception cref="ArgumentException">If <paramref name="resourceName"/> is null or an empty string.</exception>
        /// <exception cref="SerializationException">If the resource cannot be loaded.</exception>
        /// <remarks>If the item is not contained in this datastore, nothing is deleted and no exception is thrown.</remarks>
        public void Remove(string resourceName)
        {
            #region Contract 

            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resourceName), "resourceName is null or empty.");
            #endregion
            // Removing a missing name is a no-op.
            if (HasResource(resourceName))
                Resources.Remove(resourceName);
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="data">-</param>
        /// <param name="resourceName">-</param>
        /// <remarks>-</remarks>
        public void SaveBytes(byte[] data, string resourceName)
        {
            #region Contract

            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resourceName), "resourceName is null or empty.");
            Contract.Requires<ArgumentNullException>(data != null, "data is null.");
            #endregion
            throw new NotImplementedException(); 
        }
 
        /// <summary>
        /// Saves a document as a resource in this datastore. 
        /// </summary>
        /// <param name="document">The document to save.</param>
        /// <param name="resourceName">The name of the resource.</param>
        /// <exception cref="ArgumentException">If <paramref name="resourceName"/> is null or an empty string.</exception>
        /// <exception cref="ArgumentNullException">If <paramref name="document"/> is null.</exception>
        public void SaveDocument(XDocument document, string resourceName)
        {
            #region Contract

            Contract.Requires<ArgumentException>(!string.IsNullOrEmpty(resourceName), "resourceName is null or empty.");
            Contract.Requires<ArgumentNullException>(document != null, "document is null.");
            #endregion
            // Saving under an existing name replaces the document. The document is held by
            // reference, so later changes to it are visible through the store.
            Resources[resourceName] = document;
        }

        // Private Methods (1) 

        private bool HasResource(string resourceName)
        {
            // Uses the dictionary's default comparer, so names are case-sensitive.
            return Resources.ContainsKey(resourceName);
        }

        #endregion Methods 
    }
}
