/*
 * Abstract tree node that holds an ordered list of children, a pointer to its parent and a string
 * id created on first read, and raises change notifications as the tree is edited. The navigation
 * members walk up the parent chain or down through the children recursively, using deferred
 * iterators. Structural edits go through InternalInsert, InternalRemove and SetParent, which keep
 * the child list and the parent pointer in step and refuse edits that would create a cycle. The
 * base OnPropertyChanged also passes each property change up the parent chain as
 * DescendantPropertyChangedEvent until an ancestor marks it handled. Cloning and XML reading and
 * writing are left to subclasses.
 */
namespace Valrozo.Document.Model
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Xml.Linq;

    public abstract class CompositeBase
        : INotifyPropertyChanged, INotifyCollectionChanged, IDocumentVisitorVisitable
    {
        /// <summary>
        /// Stays null until the first insert; Count, HasChildren, Contains and the traversals treat
        /// null as empty, and EnsureChildrenCollectionIsAvailable creates the list.
        /// </summary>
        protected List<CompositeBase> children;

        /// <summary>
        /// Backing value for Id; may hold null or empty until Id is first read.
        /// </summary>
        protected string id;
        
        /// <summary>
        /// Null marks a root; set by InternalInsert and SetParent, cleared by InternalRemove.
        /// </summary>
        protected CompositeBase parent;

        public abstract object DeepClone();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event EventHandler<DescendantPropertyChangedEventEventArgs> DescendantPropertyChangedEvent;

        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Yields the parent first, then the grandparent, and so on up to the root; a root yields
        /// nothing. Each level nests one more enumerator, so the cost grows with depth.
        /// </summary>
        public IEnumerable<CompositeBase> Anchestors
        {
            get
            {
                if (this.parent != null)
                {
                    yield return this.parent;
                    foreach (var item in this.parent.Anchestors)
                    {
                        yield return item;
                    }
                }
            }
        }

        public IEnumerable<CompositeBase> AnchestorsAndSelf
        {
            get
            {
                yield return this;
                foreach (var item in this.Anchestors)
                {
                    yield return item;
                }
            }
        }

        public int Count
        {
            get
            {
                if (this.children == null)
                {
                    return 0;
                }

                return this.children.Count;
            }
        }

        /// <summary>
        /// Pre-order, depth-first: each child is followed by its whole subtree before the next
        /// sibling. For A with children B (which has child C) and D, this yields B, C, D. Being
        /// lazy, it reads the live lists, so changing a child list during enumeration makes List
        /// throw.
        /// </summary>
        public IEnumerable<CompositeBase> Descendants
        {
            get
            {
                if (this.children != null)
                {
                    foreach (var child in this.children)
                    {
                        yield return child;
                        foreach (var item in child.Descendants)
                        {
                            yield return item;
                        }
                    }
                }
            }
        }

        public IEnumerable<CompositeBase> DescendantsAndSelf
        {
            get
            {
                yield return this;
                foreach (var item in this.Descendants)
                {
                    yield return item;
                }
            }
        }

        public bool HasChildren
        {
            get { return this.children != null && this.children.Count > 0; }
        }

        /// <summary>
        /// The getter stores a new GUID string when the id is null or empty, so a node's id stays
        /// the same once read; this assignment raises no PropertyChanged. The setter notifies only
        /// on a real change, and storing null or empty makes the next read generate a fresh GUID.
        /// </summary>
        public string Id
        {
            get
            {
                if (string.IsNullOrEmpty(this.id))
                {
                    this.id = Guid.NewGuid().ToString();
                }

                return this.id;
            }

            set
            {
                if (value != this.id)
                {
                    this.id = value;
                    this.NotifyPropertyChanged("Id");
                }
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool IsRoot
        {
            get { return this.parent == null; }
        }

        /// <summary>
        /// Recurses up the parent chain and returns the node that has no parent, which is this node
        /// when it is a root.
        /// </summary>
        public CompositeBase Root
        {
            get
            {
                if (this.parent == null)
                {
                    return this;
                }

                return this.parent.Root;
            }
        }

        public virtual DocumentVisitorAction Accept(IDocumentVisitor visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Searches only ancestors, never this node, and returns the nearest match or null. Reading
        /// Id on ancestors that have no id gives them GUIDs as a side effect.
        /// </summary>
        public CompositeBase AnchestorById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("id is null or empty.", "id");
            }

            foreach (var item in this.Anchestors)
            {
                if (item.Id == id)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Filters with "as", so subclasses of T match too; yields this node first and then the
        /// matching ancestors, nearest first.
        /// </summary>
        public IEnumerable<T> AnchestorsAndSelfByType<T>() where T : CompositeBase
        {
            var type = this as T;
            if (type != null)
            {
                yield return type;
            }

            foreach (var item in this.AnchestorsByType<T>())
            {
                yield return item;
            }
        }

        public IEnumerable<T> AnchestorsByType<T>() where T : CompositeBase
        {
            if (this.parent != null)
            {
                var type = this.parent as T;
                if (type != null)
                {
                    yield return type;
                }

                foreach (var item in this.parent.AnchestorsByType<T>())
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Detaches children without per-item events, iterating over an array snapshot because
        /// InternalRemove shrinks the list. It then raises one Reset and one "Children"
        /// notification, and an empty or null list raises nothing.
        /// </summary>
        public void Clear()
        {
            if (this.children == null || this.children.Count < 1)
            {
                return;
            }

            foreach (var item in this.children.ToArray())
            {
                this.InternalRemove(item, false);
            }

            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            this.NotifyPropertyChanged("Children");
        }

        public bool Contains(CompositeBase child)
        {
            if (child == null || this.children == null || this.children.Count < 1)
            {
                return false;
            }

            return this.children.Contains(child);
        }

        /// <summary>
        /// Checks direct children first, then recurses into each subtree, so the whole subtree
        /// below this node is searched; this node itself never counts.
        /// </summary>
        public bool ContainsDescendant(CompositeBase child)
        {
            if (child == null || this.children == null || this.children.Count < 1)
            {
                return false;
            }

            if (children.Contains(child))
            {
                return true;
            }

            foreach (var item in this.children)
            {
                if (item.ContainsDescendant(child))
                {
                    return true;
                }
            }

            return false;
        }

        public virtual XElement CreateXElement()
        {
            return null;
        }

        /// <summary>
        /// Depth-first search that returns the first match in pre-order, or null. As with
        /// AnchestorById, nodes without an id get a GUID when compared.
        /// </summary>
        public CompositeBase DescendantById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("id is null or empty.", "id");
            }

            if (this.children == null)
            {
                return null;
            }

            CompositeBase result;

            foreach (var item in this.children)
            {
                if (item.Id == id)
                {
                    return item;
                }
                else if ((result = item.DescendantById(id)) != null)
                {
                    return result;
                }
            }

            return null;
        }

        public IEnumerable<T> DescendantsAndSelfByType<T>() where T : CompositeBase
        {
            var type = this as T;
            if (type != null)
            {
                yield return type;
            }

            foreach (var item in DescendantsByType<T>())
            {
                yield return item;
            }
        }

        public IEnumerable<T> DescendantsByType<T>() where T : CompositeBase
        {
            if (this.children != null)
            {
                foreach (var child in this.children)
                {
                    var type = child as T;
                    if (type != null)
                    {
                        yield return type;
                    }

                    foreach (var item in child.DescendantsByType<T>())
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Walks the ancestors and compares by reference; a node is not its own descendant.
        /// </summary>
        public bool IsDescendantOf(CompositeBase item)
        {
            if (item == null)
            {
                return false;
            }

            foreach (var i in this.Anchestors)
            {
                if (i == item)
                {
                    return true;
                }
            }

            return false;
        }

        public virtual void ReadXElement(XElement element)
        {
        }

        /// <summary>
        /// Count is 0 while the list is null, so every index throws then; otherwise it removes
        /// through Remove, which raises events.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (index < 0 || index >= this.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            this.Remove(this.children[index]);
        }

        /// <summary>
        /// Does nothing for a root.
        /// </summary>
        public void RemoveFromParent()
        {
            if (this.parent != null)
            {
                this.parent.Remove(this);
            }
        }

        /// <summary>
        /// Builds a new args object at each level and passes only the property and origin upward,
        /// so Handled set at one level stops the climb from there. The origin skips its own event.
        /// Example: C under B under A, C's Id changes; C raises nothing, B raises, and A raises
        /// only if B's handlers left Handled false.
        /// </summary>
        protected void BubbleDescendantPropertyChangedEvent(string property, object origin)
        {
            var args = new DescendantPropertyChangedEventEventArgs(property, origin);
            
            if (origin != this)
            {
                this.OnDescendantPropertyChangedEvent(args);
            }

            if (!args.Handled && this.parent != null)
            {
                this.parent.BubbleDescendantPropertyChangedEvent(property, origin);
            }
        }

        protected void EnsureChildrenCollectionIsAvailable()
        {
            if (this.children == null)
            {
                this.children = new List<CompositeBase>();
            }
        }

        /// <summary>
        /// Returns -1 when there is no list, as List.IndexOf does for a missing item.
        /// </summary>
        protected int IndexOf(CompositeBase item)
        {
            if (this.children == null)
            {
                return -1;
            }

            return this.children.IndexOf(item);
        }

        /// <summary>
        /// A null item is silently ignored.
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

            // Inserting an ancestor of this node would make the tree cyclic, so the ancestor chain
            // is checked by reference before anything changes.
            if (this.Anchestors.Any(x => x == item))
            {
                throw new InvalidOperationException("Cannot add item to this object. Item is a ancestor of the object");
            }

            this.EnsureChildrenCollectionIsAvailable();
            // Computed before the insert because Count grows afterwards. An index outside 0..Count
            // makes List.Insert throw after the checks above have passed.
            var addToEnd = index == this.Count;
            this.children.Insert(index, item);
            item.parent = this;

            if (raiseEvents)
            {
                // An append raises Add with the item; an insert elsewhere raises Reset, because
                // the Add args built here carry no position and listeners must rebuild.
                if (addToEnd)
                {
                    this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
                    this.NotifyPropertyChanged("Children");
                }
                else
                {
                    this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    this.NotifyPropertyChanged("Children");
                }
            }
        }

        protected bool InternalRemove(CompositeBase child, bool raiseEvents)
        {
            if (child == null)
            {
                return false;
            }

            if (this.children == null || this.children.Count < 1)
            {
                return false;
            }

            if (!this.children.Contains(child))
            {
                return false;
            }

            if (this.children.Remove(child))
            {
                // The detached node becomes the root of its own subtree.
                child.parent = null;

                if (raiseEvents)
                {
                    // The Remove args carry the child but no index.
                    this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, child));
                    this.NotifyPropertyChanged("Children");
                }

                return true;
            }

            return false;
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, e);
            }
        }

        protected virtual void OnDescendantPropertyChangedEvent(DescendantPropertyChangedEventEventArgs e)
        {
            if (this.DescendantPropertyChangedEvent != null)
            {
                this.DescendantPropertyChangedEvent(this, e);
            }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, args);
            }

            // Bubbles after local handlers run, with this node as origin, so its own
            // DescendantPropertyChangedEvent is skipped and only ancestors raise it.
            this.BubbleDescendantPropertyChangedEvent(args.PropertyName, this);
        }

        protected bool Remove(CompositeBase child)
        {
            return this.InternalRemove(child, true);
        }

        /// <summary>
        /// Attaches this node from the child side. It rejects itself and its own descendants,
        /// detaches from the current parent first (raising Remove there), then appends to the end
        /// of the new parent with an Add event. A null parent only detaches. Setting the same
        /// parent again moves the node to the end.
        /// </summary>
        protected void SetParent(CompositeBase parent)
        {
            if (parent == this)
            {
                throw new InvalidOperationException("Cannot set Parent. Parent cannot be set to itself");
            }

            if (this.Descendants.Any(x => x == parent))
            {
                throw new InvalidOperationException("Cannot set Parent. Specified Parent is a child of the object");
            }

            if (this.parent != null)
            {
                this.parent.Remove(this);
            }

            if (parent != null)
            {
                parent.EnsureChildrenCollectionIsAvailable();
                parent.children.Add(this);
                parent.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, this));
                parent.NotifyPropertyChanged("Children");
            }

            // Assigned last; the earlier Remove call has already cleared it through
            // InternalRemove.
            this.parent = parent;
        }
    }
}
