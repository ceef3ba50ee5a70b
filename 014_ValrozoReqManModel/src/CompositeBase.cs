/*
 * Base for a tree of nodes that notify listeners of changes. Each node keeps a parent reference
 * and a child list that is created on first insert, and all the navigation queries (first/last
 * child, siblings, ancestors, descendants, by id or by type) read only these two fields. Changes
 * go through InternalInsert, InternalRemove and SetParent, which keep the child's parent link in
 * step with the parent's list and raise CollectionChanged plus a "Children" property change.
 * OnPropertyChanged raises PropertyChanged and then passes the property name up the parent chain,
 * where each ancestor raises DescendantPropertyChangedEvent until a handler sets Handled.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Valrozo.Document.Model;

namespace Valrozo.ReqMan.Model
{
    public abstract class CompositeBase : INotifyPropertyChanged, INotifyCollectionChanged
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        /// <summary>
        /// Raised on the ancestors of the node whose property changed, never on that node itself;
        /// see BubbleDescendantPropertyChangedEvent.
        /// </summary>
        public event EventHandler<DescendantPropertyChangedEventEventArgs> DescendantPropertyChangedEvent;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stays null until EnsureChildrenCollectionIsAvailable runs, and every reader in this
        /// class treats null the same as an empty list.
        /// </summary>
        protected List<CompositeBase> children;
        protected string id;
        /// <summary>
        /// Null marks a root. InternalInsert and SetParent set it, and InternalRemove clears it.
        /// </summary>
        protected CompositeBase parent;

        public CompositeBase FirstChild()
        {
            return children == null
                       ? null
                       : children.FirstOrDefault();
        }

        public CompositeBase FirstChild(Func<CompositeBase, bool> predicate)
        {
            return children == null
                       ? null
                       : children.FirstOrDefault(predicate);
        }

        public T FirstChildOfType<T>() where T : class
        {
            return children == null
                       ? null
                       : children.OfType<T>().FirstOrDefault();
        }

        public T FirstChildOfType<T>(Func<T, bool> predicate) where T : class
        {
            return children == null
                       ? null
                       : children.OfType<T>().FirstOrDefault(predicate);
        }

        public CompositeBase LastChild()
        {
            return children == null
                       ? null
                       : children.LastOrDefault();
        }

        public CompositeBase LastChild(Func<CompositeBase, bool> predicate)
        {
            return children == null
                       ? null
                       : children.LastOrDefault(predicate);
        }

        public T LastChildOfType<T>() where T : class
        {
            return children == null
                       ? null
                       : children.OfType<T>().LastOrDefault();
        }

        public T LastChildOfType<T>(Func<T, bool> predicate) where T : class
        {
            return children == null
                       ? null
                       : children.OfType<T>().LastOrDefault(predicate);
        }


        public CompositeBase NextSibbling()
        {
            if (parent == null || parent.children == null)
            {
                return null;
            }

            // Example: with this node at index 2 of three children, index becomes 3, which is not
            // below Count 3, so the result is null.
            int index = parent.children.IndexOf(this) + 1;

            return index < parent.Count
                       ? parent.children[index]
                       : null;
        }

        public CompositeBase NextSibbling(Func<CompositeBase, bool> predicate)
        {
            if (parent == null || parent.children == null)
            {
                return null;
            }

            // Scans forward from the slot after this node and returns the nearest later sibling
            // that matches, in list order.
            for (int index = parent.children.IndexOf(this) + 1; index < parent.Count; index++)
            {
                CompositeBase child = parent.children[index];
                if (predicate(child))
                {
                    return child;
                }
            }

            return null;
        }

        public T NextSibblingOfType<T>() where T : class
        {
            if (parent == null || parent.children == null)
            {
                return null;
            }

            for (int index = parent.children.IndexOf(this) + 1; index < parent.Count; index++)
            {
                // The as T cast skips siblings that are not of type T, so the nearest T may lie
                // several slots away.
                var child = parent.children[index] as T;
                if (child != null)
                {
                    return child;
                }
            }

            return null;
        }

        public T NextSibblingOfType<T>(Func<T, bool> predicate) where T : class
        {
            if (parent == null || parent.children == null)
            {
                return null;
            }

            for (int index = parent.children.IndexOf(this) + 1; index < parent.Count; index++)
            {
                var child = parent.children[index] as T;
                if (child != null && predicate(child))
                {
                    return child;
                }
            }

            return null;
        }


        public CompositeBase PreviousSibbling()
        {
            if (parent == null || parent.children == null)
            {
                return null;
            }

            // Example: for the first child, index becomes -1 and the result is null.
            int index = parent.children.IndexOf(this) - 1;

            return index >= 0
                       ? parent.children[index]
                       : null;
        }

        public CompositeBase PreviousSibbling(Func<CompositeBase, bool> predicate)
        {
            if (parent == null || parent.children == null)
            {
                return null;
            }

            // Walks backward, so the result is the closest preceding sibling that matches rather
            // than the first one in the list.
            for (int index = parent.children.IndexOf(this) - 1; index >= 0; index--)
            {
                CompositeBase child = parent.children[index];
                if (predicate(child))
                {
                    return child;
                }
            }

            return null;
        }

        public T PreviousSibblingOfType<T>() where T : class
        {
            if (parent == null || parent.children == null)
            {
                return null;
            }

            for (int index = parent.children.IndexOf(this) - 1; index >= 0; index--)
            {
                var child = parent.children[index] as T;
                if (child != null)
                {
                    return child;
                }
            }

            return null;
        }

        public T PreviousSibblingOfType<T>(Func<T, bool> predicate) where T : class
        {
            if (parent == null || parent.children == null)
            {
                return null;
            }

            for (int index = parent.children.IndexOf(this) - 1; index >= 0; index--)
            {
                var child = parent.children[index] as T;
                if (child != null && predicate(child))
                {
                    return child;
                }
            }

            return null;
        }

        /// <summary>
        /// Yields the parent first, then the grandparent and so on up to the root, evaluated
        /// lazily. Each level wraps another iterator, so the cost of reaching an element grows with
        /// its depth.
        /// </summary>
        public IEnumerable<CompositeBase> Anchestors
        {
            get
            {
                if (parent != null)
                {
                    yield return parent;

                    foreach (var anchestor in parent.Anchestors)
                    {
                        yield return anchestor;
                    }
                }

                yield break;
            }
        }

        /// <summary>
        /// Same sequence as Anchestors, with this node put in front.
        /// </summary>
        public IEnumerable<CompositeBase> AnchestorsAndSelf
        {
            get
            {
                yield return this;

                foreach (var anchestor in Anchestors)
                {
                    yield return anchestor;
                }
            }
        }

        public int Count
        {
            get
            {
                return children == null
                           ? 0
                           : children.Count;
            }
        }

        /// <summary>
        /// Depth-first pre-order: each child is followed by its whole subtree before the next
        /// sibling. Example: A with children B (which holds C) and D yields B, C, D. Changing a
        /// child list while enumerating makes the List enumerator throw.
        /// </summary>
        public IEnumerable<CompositeBase> Descendants
        {
            get
            {
                if (children != null)
                {
                    foreach (CompositeBase child in children)
                    {
                        yield return child;

                        foreach (CompositeBase descendant in child.Descendants)
                        {
                            yield return descendant;
                        }
                    }
                }

                yield break;
            }
        }

        public IEnumerable<CompositeBase> DescendantsAndSelf
        {
            get
            {
                yield return this;

                foreach (CompositeBase child in Descendants)
                {
                    yield return child;
                }
            }
        }

        public bool HasChildren
        {
            get
            {
                return children != null && children.Count > 0;
            }
        }

        public string Id
        {
            get { return id; }

            set
            {
                // string.Equals does an ordinal compare, so assigning the current value raises
                // nothing. A real change notifies and also bubbles to the ancestors.
                if (string.Equals(value, id) == false)
                {
                    id = value;
                    NotifyPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Always false; nothing in this class checks it before changing the tree.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool IsRoot
        {
            get { return parent == null; }
        }

        public CompositeBase Root
        {
            // Recurses up the parent chain; a parentless node returns itself.
            get { return parent == null ? this : parent.Root; }
        }

        /// <summary>
        /// Throws on a null or empty id before searching. This node itself is never matched, and
        /// the nearest ancestor with an ordinally equal Id wins.
        /// </summary>
        public CompositeBase AnchestorById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("id is null or empty.", "id");
            }

            foreach (var x in Anchestors)
            {
                if (x.Id == id)
                {
                    return x;
                }
            }

            return null;
        }

        /// <summary>
        /// This node comes first if it is a T, followed by its T ancestors, nearest first.
        /// </summary>
        public IEnumerable<T> AnchestorsAndSelfByType<T>() where T : CompositeBase
        {
            if (this as T != null)
            {
                yield return (T)this;
            }

            foreach (var anchestor in AnchestorsByType<T>())
            {
                yield return anchestor;
            }
        }

        /// <summary>
        /// Ancestors that are not T are skipped, but the walk continues past them to the root.
        /// </summary>
        public IEnumerable<T> AnchestorsByType<T>() where T : CompositeBase
        {
            if (parent != null)
            {
                T anchestor = parent as T;
                if (anchestor != null)
                {
                    yield return anchestor;
                }

                foreach (var x in parent.AnchestorsByType<T>())
                {
                    yield return x;
                }
            }
        }

        /// <summary>
        /// Does nothing on an empty or missing list, so no events fire in that case.
        /// </summary>
        public void Clear()
        {
            if (children == null || children.Count < 1)
            {
                return;
            }

            // ToArray takes a snapshot because InternalRemove changes the list during the loop.
            // Events are suppressed for each child so that listeners get a single Reset and one
            // "Children" change afterwards.
            foreach (CompositeBase child in children.ToArray())
            {
                InternalRemove(child, false);
            }

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            NotifyPropertyChanged("Children");
        }

        /// <summary>
        /// Looks only at direct children, using List.Contains and therefore the object's Equals.
        /// </summary>
        public bool Contains(CompositeBase child)
        {
            if (child == null || children == null || children.Count < 1)
            {
                return false;
            }

            return children.Contains(child);
        }

        /// <summary>
        /// Tests the direct children first, then searches each child's subtree in order.
        /// </summary>
        public bool ContainsDescendant(CompositeBase child)
        {
            if (child == null || children == null || children.Count < 1)
            {
                return false;
            }

            if (children.Contains(child))
            {
                return true;
            }

            foreach (var descendant in children)
            {
                if (descendant.ContainsDescendant(child))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Pre-order search: each child's own Id is checked before its subtree, and the first match
        /// wins. The id argument is checked even when there are no children.
        /// </summary>
        public CompositeBase DescendantById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("id is null or empty.", "id");
            }

            if (children == null)
            {
                return null;
            }

            foreach (var x in children)
            {
                if (x.Id == id)
                {
                    return x;
                }

                var y = x.DescendantById(id);
                if (y != null)
                {
                    return y;
                }
            }

            return null;
        }

        /// <summary>
        /// This node is yielded first if it is a T, then the T nodes of the subtree in pre-order.
        /// </summary>
        public IEnumerable<T> DescendantsAndSelfByType<T>() where T : CompositeBase
        {
            if (this as T != null)
            {
                yield return (T)this;
            }

            foreach (var descendant in DescendantsByType<T>())
            {
                yield return descendant;
            }
        }

        public IEnumerable<T> DescendantsByType<T>() where T : CompositeBase
        {
            if (children != null)
            {
                foreach (CompositeBase child in children)
                {
                    T descendant = child as T;
                    if (descendant != null)
                    {
                        yield return descendant;
                    }

                    // The recursion into the child runs even when the child itself is not a T, so
                    // T nodes below other types are still found.
                    foreach (T x in child.DescendantsByType<T>())
                    {
                        yield return x;
                    }
                }
            }

            yield break;
        }

        /// <summary>
        /// Returns false for null and for this node itself, because Anchestors excludes self.
        /// </summary>
        public bool IsDescendantOf(CompositeBase item)
        {
            if (item == null)
            {
                return false;
            }

            foreach (var anchestor in Anchestors)
            {
                if (anchestor == item)
                {
                    return true;
                }
            }

            return false;
        }

        public void RemoveAt(int index)
        {
            // Count is 0 when the list is null, so any index throws in that case. A valid index
            // removes through Remove, which raises events.
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            Remove(children[index]);
        }

        /// <summary>
        /// Called with origin set to the node whose property changed. The origin skips its own
        /// event, and each ancestor raises the event with a fresh args object. Example: C under B
        /// under A; a change to C's Id makes B raise the event, and if B's handler sets Handled, A
        /// never sees it.
        /// </summary>
        protected void BubbleDescendantPropertyChangedEvent(string property, object origin)
        {
            var ea = new DescendantPropertyChangedEventEventArgs(property, origin);

            if (origin != this)
            {
                OnDescendantPropertyChangedEvent(ea);
            }

            if (ea.Handled == false && parent != null)
            {
                parent.BubbleDescendantPropertyChangedEvent(property, origin);
            }
        }

        protected void EnsureChildrenCollectionIsAvailable()
        {
            if (children == null)
            {
                children = new List<CompositeBase>();
            }
        }

        protected int IndexOf(CompositeBase item)
        {
            return children == null
                       ? -1
                       : children.IndexOf(item);
        }

        /// <summary>
        /// A null item is ignored without error. An item equal to this node or to any of its
        /// ancestors throws, because it would make a cycle. Valid indexes run from 0 to Count, and
        /// others make List.Insert throw.
        /// </summary>
        protected void InternalInsert(int index, CompositeBase item, bool raiseEvents)
        {
            if (item == null)
            {
                return;
            }

            if (item == this)
            {
                throw new InvalidOperationException("Cannot add item to this object. Item cannot be added to itself");
            }

            if (Anchestors.Any(x => x == item))
            {
                throw new InvalidOperationException("Cannot add item to this object. Item is a ancestor of the object");
            }

            EnsureChildrenCollectionIsAvailable();

            // Worked out before the insert, since Count grows by one afterwards. Example: Count 3
            // and index 3 is an append.
            bool addOperation = index == Count;

            children.Insert(index, item);
            item.parent = this;

            if (raiseEvents)
            {
                // An append raises Add with the item. An insert in the middle raises Reset, since
                // these Add args carry no index.
                if (addOperation)
                {
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
                    NotifyPropertyChanged("Children");
                }
                else
                {
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    NotifyPropertyChanged("Children");
                }
            }
        }

        /// <summary>
        /// Returns false for null, for an empty list, or for a child that is not held here. On
        /// success it clears the child's parent and optionally raises Remove and "Children".
        /// </summary>
        protected bool InternalRemove(CompositeBase child, bool raiseEvents)
        {
            if (child == null)
            {
                return false;
            }

            if (children == null || children.Count < 1)
            {
                return false;
            }

            if (children.Contains(child) == false)
            {
                return false;
            }

            if (children.Remove(child))
            {
                child.parent = null;

                if (raiseEvents)
                {
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, child));
                    NotifyPropertyChanged("Children");
                }

                return true;
            }

            return false;
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnDescendantPropertyChangedEvent(DescendantPropertyChangedEventEventArgs e)
        {
            var handler = DescendantPropertyChangedEvent;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Runs for every change notice, including the "Children" notices from collection changes,
        /// so ancestors hear about them as DescendantPropertyChangedEvent with this node as origin.
        /// An override that skips the base call stops that bubbling.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            var handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, args);
            }

            BubbleDescendantPropertyChangedEvent(args.PropertyName, this);
        }

        /// <summary>
        /// Public code reaches this only through RemoveAt and Clear; it always raises events.
        /// </summary>
        protected bool Remove(CompositeBase child)
        {
            return InternalRemove(child, true);
        }

        /// <summary>
        /// A null parent just detaches this node. Setting the current parent again removes the node
        /// and appends it, so it moves to the last position.
        /// </summary>
        protected void SetParent(CompositeBase parent)
        {
            if (parent == this)
            {
                throw new InvalidOperationException("Cannot set Parent. Parent cannot be set to itself");
            }

            // Walks the whole subtree to refuse a new parent that lies below this node, which
            // would create a cycle.
            if (Descendants.Any(x => x == parent))
            {
                throw new InvalidOperationException("Cannot set Parent. Specified Parent is a child of the object");
            }

            if (this.parent != null)
            {
                // Detaching from the old parent raises Remove and "Children" there and clears
                // this.parent before the node is attached to the new parent.
                this.parent.Remove(this);
            }

            if (parent != null)
            {
                parent.EnsureChildrenCollectionIsAvailable();
                // Always appends at the end, and it skips the ancestor check that InternalInsert
                // makes, relying on the descendant check above.
                parent.children.Add(this);
                parent.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, this));
                parent.NotifyPropertyChanged("Children");
            }

            this.parent = parent;
        }
    }
}
