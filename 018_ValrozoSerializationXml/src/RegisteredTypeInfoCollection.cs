namespace Valrozo.Serialization.Xml
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Holds a collection of types that have been registered in a data layer.
    /// </summary>
    /// <remarks>The key's of the collection are based on the type property of the items.</remarks>
    internal sealed class RegisteredTypeInfoCollection : KeyedCollection<Type, IRegisteredTypeInfo>
    {
        #region Methods (1) 

        // Protected Methods (1) 

        /// <summary>
        /// When implemented in a derived class, extracts the key from the specified element.
        /// </summary>
        /// <param name="item">The element from which to extract the key.</param>
        /// <returns>The key for the specified element.</returns>
        protected override Type GetKeyForItem(IRegisteredTypeInfo item)
        {
            // Keyed by item type, so registering the same item type twice throws ArgumentException
            // from KeyedCollection.
            return item.ItemType;
        }

        #endregion Methods 
    }
}
