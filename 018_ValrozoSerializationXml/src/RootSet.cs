namespace Valrozo.Serialization.Xml
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics.Contracts;
    using System.Linq;

    /// <summary>
    /// Holds the deserialized items of one root type. Items are identified by the id that the
    /// id selector gives them, so they can be removed by id.
    /// </summary>
    /// <typeparam name="T">The type of the items in the set.</typeparam>
    public class RootSet<T> : ObservableCollection<T>
    {
        private readonly Func<T, string> getIdForItem;

        public RootSet(Func<T, string> getIdForItem)
        {
            Contract.Requires(getIdForItem != null, "getIdForItem is null.");

            this.getIdForItem = getIdForItem;
        }

        /// <summary>
        /// Removes the first item with the given id.
        /// </summary>
        /// <returns>True if an item was removed; otherwise false.</returns>
        public bool Remove(string id)
        {
            Contract.Requires(!string.IsNullOrEmpty(id), "id is null or empty.");

            var item = this.FirstOrDefault(x => getIdForItem(x) == id);
            return item != null && Remove(item);
        }
    }
}
