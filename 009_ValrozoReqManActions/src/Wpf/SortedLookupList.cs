/*
 * A read-only enumerable view that runs a sort function over a source sequence each time it is
 * enumerated, and passes on the source's change notifications. Nothing is cached: GetEnumerator
 * calls sort on the live items, so the result matches the source at enumeration time and the sort
 * runs on every pass. If the source implements INotifyCollectionChanged, the constructor
 * subscribes once and raises each change again as a Reset with this list as the sender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.Contracts;

namespace Valrozo.ReqMan.Actions.Wpf
{
    public sealed class SortedLookupList<T> : System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable, System.Collections.Specialized.INotifyCollectionChanged
    {
        /// <summary>
        /// Holds the source by reference; it is not copied.
        /// </summary>
        private readonly System.Collections.Generic.IEnumerable<T> items;

        /// <summary>
        /// Takes the whole source and returns it in order, for example a LINQ OrderBy over the
        /// items.
        /// </summary>
        private readonly System.Func<System.Collections.Generic.IEnumerable<T>, System.Collections.Generic.IEnumerable<T>> sort;

        public SortedLookupList(System.Collections.Generic.IEnumerable<T> items, System.Func<System.Collections.Generic.IEnumerable<T>, System.Collections.Generic.IEnumerable<T>> sort)
        {
            System.Diagnostics.Contracts.Contract.Requires(!(items == null), "items is null.");
            System.Diagnostics.Contracts.Contract.Requires(!(sort == null), "sort is null.");
            System.Collections.Specialized.NotifyCollectionChangedEventHandler notifyCollectionChangedEventHandler = null;
            this.sort = sort;
            this.items = items;
            System.Collections.Specialized.INotifyCollectionChanged notifyCollectionChanged = this.items as System.Collections.Specialized.INotifyCollectionChanged;
            if (notifyCollectionChanged != null)
            {
                System.Collections.Specialized.INotifyCollectionChanged source = notifyCollectionChanged;
                if (notifyCollectionChangedEventHandler == null)
                {
                    notifyCollectionChangedEventHandler = new System.Collections.Specialized.NotifyCollectionChangedEventHandler((object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) =>
                    {
                        // Each source change is raised as a reset, since source indexes do not
                        // match the sorted order a listener enumerates.
                        this.OnCollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
                    });
                }
                // Nothing here unsubscribes, so the source's event keeps a reference to this list
                // while the source is alive.
                source.CollectionChanged += notifyCollectionChangedEventHandler;
            }
        }

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            // The sort runs again on each enumeration, so a listener that enumerates again after a
            // Reset gets a freshly sorted sequence.
            return this.sort(this.items).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.sort(this.items).GetEnumerator();
        }

        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Copying the delegate to a local means a subscriber leaving between the null check
            // and the call cannot cause a null invocation.
            System.Collections.Specialized.NotifyCollectionChangedEventHandler collectionChanged = this.CollectionChanged;
            if (collectionChanged != null)
            {
                collectionChanged(sender, e);
            }
        }
    }
}
