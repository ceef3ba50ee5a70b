/*
 * Tree node base for the links model, where each node holds a parent reference, a child list
 * created on first insert and an id generated on first read. Insert and reparent keep the parent
 * pointer and the child list in step, and they refuse to build cycles. Structural changes raise
 * CollectionChanged plus a "Children" property change. Property changes raised through
 * NotifyPropertyChanged also travel up the parent chain as DescendantPropertyChangedEvent until a
 * handler marks them handled. Ancestor and descendant queries are lazy iterators, and subclasses
 * supply cloning and optionally XML reading and writing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;


namespace Valrozo.Document.Links.Model
{
    public abstract class LinksCompositeBase : INotifyPropertyChanged, INotifyCollectionChanged, ILinksVisitorVisitable
    {
        /// <summary>
        /// Stays null until the first insert; Count, HasChildren, Contains and the traversals all
        /// treat null as empty.
        /// </summary>
        protected List<LinksCompositeBase> children;
        /// <summary>
        /// A null or empty value here makes the Id getter generate a GUID.
        /// </summary>
        protected string id;
        /// <summary>
        /// Null means this node is a root.
        /// </summary>
        protected LinksCompositeBase parent;


        /// <summary>
        /// Subclasses decide what is copied; the base offers no cloning logic.
        /// </summary>
        public abstract object DeepClone();

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event EventHandler<DescendantPropertyChangedEventEventArgs> DescendantPropertyChangedEvent;
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Yields the nearest ancestor first and then each one up to the root; it is empty for a
        /// root and never includes this node.
        /// </summary>
        public IEnumerable<LinksCompositeBase> Anchestors
        {
            get
            {
                if (parent != null)
                {
                    yield return parent;
                    foreach (LinksCompositeBase child in parent.Anchestors)
                        yield return child;
                }
            }
        }

        public IEnumerable<LinksCompositeBase> AnchestorsAndSelf
        {
            get
            {
                yield return this;
                foreach (LinksCompositeBase child in Anchestors)
                    yield return child;
            }
        }


        public int Count
        {
            get { return (children == null) ? 0 : children.Count; }
        }

        /// <summary>
        /// Depth-first pre-order, with each child yielded before its own subtree: for children A
        /// (holding A1) and B the order is A, A1, B.
        /// </summary>
        public IEnumerable<LinksCompositeBase> Descendants
        {
            get
            {
                if (children != null)
                {
                    foreach (var child in children)
                    {
                        yield return child;
                        foreach (var item in child.Descendants)
                            yield return item;
                    }
                }
            }
        }

        public IEnumerable<LinksCompositeBase> DescendantsAndSelf
        {
            get
            {
                yield return this;
                foreach (var item in Descendants)
                    yield return item;                
            }
        }

        public bool HasChildren
        {
            get { return (children != null) && (children.Count > 0); }
        }

        public string Id
        {
            // The first read assigns a new GUID string without raising PropertyChanged, so after
            // that the id stays fixed until the setter changes it.
            get
            {
                if (String.IsNullOrEmpty(id))
                    id = Guid.NewGuid().ToString();
                return id;
            }
            // Raises "Id" only when the value differs; setting null or empty means the next read
            // generates a fresh GUID.
            set
            {
                if (value != id)
                {
                    id = value;
                    NotifyPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Always false, so this member never blocks edits.
        /// </summary>
        public bool IsReadOnly { get { return false; } }
        public bool IsRoot { get { return parent == null; } }

        /// <summary>
        /// Recurses up the parent chain; a root returns itself.
        /// </summary>
        public LinksCompositeBase Root
        {
            get { return (parent == null) ? this : parent.Root; }
        }


        /// <summary>
        /// Returns whatever action the visitor's Visit reports for this node.
        /// </summary>
        public virtual LinksVisitorAction Accept(ILinksVisitor visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Checks ancestors only, nearest first, so this node's own id never matches; reading Id on
        /// each ancestor may assign GUIDs along the way.
        /// </summary>
        public LinksCompositeBase AnchestorById(string id)
        {
            if (String.IsNullOrEmpty(id))
                throw new ArgumentException("id is null or empty.", "id");

            foreach (var item in Anchestors)
                if (item.Id == id)
                    return item;
            return null;
        }

        /// <summary>
        /// Same order as AnchestorsByType, with this node first when it is a T.
        /// </summary>
        public IEnumerable<T> AnchestorsAndSelfByType<T>() where T : LinksCompositeBase
        {
            if (this is T)
            {
                T x = this as T;
                yield return x;
            }
            foreach (var item in AnchestorsByType<T>())
                yield return item;
        }

        public IEnumerable<T> AnchestorsByType<T>() where T : LinksCompositeBase
        {
            if (parent != null)
            {
                if (parent is T)
                {
                    T x = parent as T;
                    yield return x;
                }
                foreach (var item in parent.AnchestorsByType<T>())
                    yield return item;
            }
        }

        /// <summary>
        /// Iterates a copy because InternalRemove mutates the list; children are detached silently,
        /// then a single Reset and a single "Children" change are raised.
        /// </summary>
        public void Clear()
        {
            if ((children == null) || (children.Count < 1))
                return;

            foreach (var child in children.ToArray())
                InternalRemove(child, false);

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            NotifyPropertyChanged("Children");
        }

        /// <summary>
        /// Looks at direct children before recursing into each child's subtree; it returns false
        /// for null and never matches this node itself.
        /// </summary>
        public bool ContainsDescendant(LinksCompositeBase child)
        {
            if ((child == null) || (children == null) || (children.Count < 1))
                return false;

            if (children.Contains(child))
                return true;
            foreach (var item in children)
                if (item.ContainsDescendant(child))
                    return true;

            return false;
        }

        /// <summary>
        /// Pre-order search that returns the first match; every node it visits without an id gets a
        /// GUID assigned by the Id getter.
        /// </summary>
        public LinksCompositeBase DescendantById(string id)
        {
            if (String.IsNullOrEmpty(id))
                throw new ArgumentException("id is null or empty.", "id");

            if (children == null)
                return null;

            foreach (var item in children)
            {
                if (item.Id == id)
                    return item;
                LinksCompositeBase result = item.DescendantById(id);
                if (result != null)
                    return result;
            }
            return null;
        }

        public IEnumerable<T> DescendantsAndSelfByType<T>() where T : LinksCompositeBase
        {
            if (this is T)
            {
                T x = this as T;
                yield return x;
            }
            foreach (var item in DescendantsByType<T>())
                yield return item;
        }

        /// <summary>
        /// Filters the Descendants pre-order by type while keeping the recursion through
        /// non-matching nodes.
        /// </summary>
        public IEnumerable<T> DescendantsByType<T>() where T : LinksCompositeBase
        {
            if (children != null)
            {
                foreach (var child in children)
                {
                    if (child is T)
                    {
                        var x = child as T;
                        yield return x;
                    }
                    foreach (var item in child.DescendantsByType<T>())
                        yield return item;
                }
            }
        }

        /// <summary>
        /// Compares references along the ancestor chain, so a node is not a descendant of itself.
        /// </summary>
        public bool IsDescendantOf(LinksCompositeBase item)
        {
            if (item == null)
                return false;
            foreach (var ancestor in this.Anchestors)
                if (ancestor == item)
                    return true;
            return false;
        }

        public void RemoveAt(int index)
        {
            // Count yields 0 when no list exists, so any index on an empty node throws here
            // instead of dereferencing null.
            if ((index < 0) || (index >= Count))
                throw new ArgumentOutOfRangeException("index");

            Remove(children[index]);
        }

        /// <summary>
        /// Each level builds fresh args, and Handled only stops the climb past the level whose
        /// handler set it. For example, when grandchild C changes, C skips its own event (origin is
        /// itself), parent B raises one, and if B's handler sets Handled, grandparent A never hears
        /// of it.
        /// </summary>
        protected void BubbleDescendantPropertyChangedEvent(string property, object origin)
        {
            var args = new DescendantPropertyChangedEventEventArgs(property, origin);
            if (origin != this)
                OnDescendantPropertyChangedEvent(args);
            if (!args.Handled && parent != null)
                parent.BubbleDescendantPropertyChangedEvent(property, origin);
        }

        public bool Contains(LinksCompositeBase child)
        {
            if ((child == null) || (children == null) || (children.Count < 1))
                return false;
            return children.Contains(child);
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }


        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var temp = CollectionChanged;
            if (temp != null)
                CollectionChanged(this, e);
        }

        protected virtual void OnDescendantPropertyChangedEvent(DescendantPropertyChangedEventEventArgs e)
        {
            var temp = DescendantPropertyChangedEvent;
            if (temp != null)
                temp(this, e);
        }

        /// <summary>
        /// Local listeners are notified first, then the change bubbles to ancestors; an override
        /// that skips the base loses the bubbling.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            var temp = PropertyChanged;
            if (temp != null)
                PropertyChanged(this, args);
            
            BubbleDescendantPropertyChangedEvent(args.PropertyName, this);
        }

        protected void EnsureChildrenCollectionIsAvailable()
        {
            if (children == null)
                children = new List<LinksCompositeBase>();            
        }

        protected int IndexOf(LinksCompositeBase item)
        {
            if (children == null)
                return -1;
            return children.IndexOf(item);
        }

        /// <summary>
        /// Null is ignored. Adding itself or any ancestor throws, because that would create a
        /// cycle. The index must lie in 0..Count or List.Insert throws after the list has been
        /// created.
        /// </summary>
        protected void InternalInsert(int index, LinksCompositeBase item, bool raiseEvents)
        {
            if (item == null)
                return;

            if (item == this)
                throw new InvalidOperationException("Cannot add item to this object. Item cannot be added to itself");
            if (Anchestors.Any(x => x == item))
                throw new InvalidOperationException("Cannot add item to this object. Item is a ancestor of the object");

            EnsureChildrenCollectionIsAvailable();

            // Computed before inserting: with Count 2, index 2 reports Add, while index 0 reports
            // Reset, since an Add event at an arbitrary position is not used.
            bool isAdd = (index == Count);
            children.Insert(index, item);
            // The parent link is set only after the list insert succeeds.
            item.parent = this;

            if (raiseEvents)
            {
                if (isAdd)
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
        /// Returns false for null, an empty list or a child not held here; the child's parent is
        /// cleared only when the removal succeeds.
        /// </summary>
        protected bool InternalRemove(LinksCompositeBase child, bool raiseEvents)
        {
            if (child == null)
                return false;

            if ((children == null) || (children.Count < 1))
                return false;

            if (!children.Contains(child))
                return false;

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

        /// <summary>
        /// The raising variant; Clear uses the silent one so it can report one Reset.
        /// </summary>
        protected bool Remove(LinksCompositeBase child)
        {
            return InternalRemove(child, true);
        }

        /// <summary>
        /// Refuses itself or any descendant as parent. It detaches from the old parent with Remove
        /// events, then appends at the end of the new parent with Add events. Calling it with the
        /// current parent therefore moves the node to the last position, and null just detaches.
        /// </summary>
        protected void SetParent(LinksCompositeBase parent)
        {
            if (parent == this)
                throw new InvalidOperationException("Cannot set Parent. Parent cannot be set to itself");

            if (Descendants.Any(x => x == parent))
                throw new InvalidOperationException("Cannot set Parent. Specified Parent is a child of the object");

            if (this.parent != null)
                this.parent.Remove(this);

            if (parent != null)
            {
                parent.EnsureChildrenCollectionIsAvailable();
                parent.children.Add(this);
                parent.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, this));
                parent.NotifyPropertyChanged("Children");
            }

            // Assigned last because Remove above has already set the field to null.
            this.parent = parent;
        }

        #region XML
        /// <summary>
        /// The base writes nothing and returns null; subclasses override this to serialize.
        /// </summary>
        public virtual XElement CreateXElement()
        {
            return null;
        }

        /// <summary>
        /// The base ignores the element.
        /// </summary>
        public virtual void ReadXElement(XElement element)
        {
            return;
        }
        #endregion
    }
}
