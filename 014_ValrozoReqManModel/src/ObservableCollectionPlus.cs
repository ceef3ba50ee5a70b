/*
 * Extends ObservableCollection so that property changes on contained items surface as one
 * collection-level event. Add subscribes each item that implements INotifyPropertyChanged to a
 * shared handler, and Remove unsubscribes it. The handler wraps the sender and the changed
 * property name in CollectionItemChangedEventArgs and raises CollectionItemChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Valrozo.ReqMan.Model
{
    public class CollectionItemChangedEventArgs : EventArgs
    {
        public CollectionItemChangedEventArgs(object item, string property)
        {
            Item = item;
            Property = property;
        }

        public object Item { get; private set; }
        public string Property { get; private set; }
    }

    public class ObservableCollectionPlus<T> : ObservableCollection<T>
    {
        public event EventHandler<CollectionItemChangedEventArgs> CollectionItemChanged;

        /// <summary>
        /// Hides rather than overrides the base Add, so the subscription happens only when called
        /// through an ObservableCollectionPlus reference. Items that do not implement
        /// INotifyPropertyChanged are added without it.
        /// </summary>
        public new void Add(T item)
        {
            if(item is INotifyPropertyChanged)
            {
                (item as INotifyPropertyChanged).PropertyChanged += OnItemPropertyChanged;
            }
            base.Add(item);
        }

        public new bool Remove(T item)
        {
            if (item is INotifyPropertyChanged)
            {
                (item as INotifyPropertyChanged).PropertyChanged -= OnItemPropertyChanged;
            }
            return base.Remove(item);
        }

        protected virtual void RaiseCollectionItemChangedEvent(CollectionItemChangedEventArgs e)
        {
            EventHandler<CollectionItemChangedEventArgs> handler = CollectionItemChanged;
            if(handler != null)
            {
                handler(this, e);
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseCollectionItemChangedEvent(new CollectionItemChangedEventArgs(sender, e.PropertyName));
        }
    }
}
