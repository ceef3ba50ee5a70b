/*
 * Read-only view over a source sequence that applies the supplied sort function again on every
 * enumeration, so it always shows the source's current contents in sorted order without keeping a
 * copy. If the source raises collection change notifications, each one is re-raised as a Reset
 * with this list as the sender. Bound consumers then re-enumerate and re-sort instead of using
 * source indices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.Contracts;

namespace Valrozo.ReqMan.References.Wpf
{
    public sealed class SortedLookupList<T> : IEnumerable<T>, INotifyCollectionChanged
    {
        public SortedLookupList(IEnumerable<T> items, Func<IEnumerable<T>, IEnumerable<T>> sort)
        {
            Contract.Requires(items != null, "items is null.");
            Contract.Requires(sort != null, "sort is null.");

            this.sort = sort;
            this.items = items;
            var itemsObserver = this.items as INotifyCollectionChanged;
            if (itemsObserver != null)
            {
                // Forwarded events carry this list as the sender. Each source change is raised as a
                // reset, since source indices do not match the sorted order.
                itemsObserver.CollectionChanged += (sender, e) => OnCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public IEnumerator<T> GetEnumerator()
        {
            // No caching: every enumeration runs the sort over the whole source again.
            return sort(items).GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return sort(items).GetEnumerator();
        }
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var tmp = CollectionChanged;
            if (tmp != null)
                tmp(sender, e);
        }
        readonly IEnumerable<T> items;
        readonly Func<IEnumerable<T>, IEnumerable<T>> sort;
    }
}
