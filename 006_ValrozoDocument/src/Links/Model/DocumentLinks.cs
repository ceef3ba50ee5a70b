namespace Valrozo.Document.Links.Model
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Typed list view over the base composite's children. Every child is stored as
    /// LinksCompositeBase and cast back to Link on read, so only Link instances may be inserted.
    /// </summary>
    public class DocumentLinks : LinksCompositeBase, IList<Link>, INotifyCollectionChanged, ILinksVisitorVisitable
    {
        #region Private Members

        /// <summary>
        /// Maps XML element names to factories for ReadXElement. Only "Link" elements are
        /// recognised, and any other child element is skipped silently.
        /// </summary>
        private void OnSpecifyChildElements(List<ChildElementDefinition<Link>> childs)
        {
            childs.Add(new ChildElementDefinition<Link>("Link", () => new Link()));
        }

        #endregion

        #region Construction / Destruction

        /// <summary>
        /// The null array is the same as passing no items, because AddRange returns early on null.
        /// </summary>
        public DocumentLinks() : this((Link[])null)
        {
        }

        public DocumentLinks(params Link[] items)
        {
            this.AddRange(items);
        }

        #endregion

        #region Properties

        /// <summary>
        /// All direct children of this instance.
        /// </summary> 
        public IEnumerable<Link> Children
        {
            get
            {
                // The children list may not exist yet, and then the sequence is empty.
                if (this.children != null)
                {
                    foreach (var item in this.children)
                    {
                        yield return (Link)item;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the Link at the specified index.
        /// </summary>
        /// <param name="index">Zero-based index of the Link to get or set.</param>
        /// <returns>The Link with the given index, or null if not found.</returns>
        public Link this[int index]
        {
            get
            {
                // Count bounds the index, so an empty composite rejects every index, including 0.
                if ((index < 0) || (index >= this.Count))
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                return (Link)this.children[index];
            }
            set
            {
                if ((index < 0) || (index >= this.Count))
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                // The old item is captured first, so the removal and the Replace event both refer
                // to it and not to the new value at the same position.
                var item = (Link)this.children[index];
                // The new value is inserted at index before the old item is removed, and the old
                // item then sits at index + 1. Passing false seems to hold back the usual
                // notifications, so that one Replace event is raised below in place of an Add and
                // a Remove.
                this.InternalInsert(index, value, false);
                this.InternalRemove(item, false);
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, item));
                this.NotifyPropertyChanged("Children");
            }
        }
        #endregion

        #region Methods

        public override LinksVisitorAction Accept(ILinksVisitor visitor)
        {
            return visitor.Visit(this);
        }
        /// <summary>
        /// Adds items to the composite.
        /// </summary>
        /// <param name="item">The items to add, or null.</param>
        public void Add(Link item)
        {
            // Adding always appends, since the insert position is the current Count.
            this.Insert(this.Count, item);
        }

        /// <summary>
        /// Adds items to the composite.
        /// </summary>
        /// <param name="items">The items to add, or null.</param>
        public void AddRange(params Link[] items)
        {
            if (items == null)
            {
                return;
            }
            // Each item goes through Add, so a bulk add raises one notification per item and not a
            // single batch event.
            Array.ForEach(items, item => this.Add(item));
        }

        /// <summary>
        /// Retrieves all children of the given type.
        /// </summary>
        /// <typeparam name="T">The type of the elements to include.</typeparam>
        /// <returns>IEnumerable with children of the specified type.</returns>
        public IEnumerable<T> ChildrenByType<T>() where T : Link
        {
            if (this.children != null)
            {
                foreach (var child in this.children)
                {
                    var result = child as T;
                    if (result != null)
                    {
                        yield return result;
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the composite contains the specific child.
        /// </summary>
        /// <param name="child">The item to locate in the composite.</param>
        /// <returns>
        /// true if child is found in the composite; otherwise, false.
        /// </returns>
        public bool Contains(Link child)
        {
            // The call goes to the base implementation, which matches children by reference or
            // Equals.
            return base.Contains(child);
        }

        /// <summary>
        /// Copies the composite to an array, starting at a particular array index.
        /// </summary>
        /// <param name="array">The one-dimensional array that is the destination of the elements copied from the composite. The array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        /// <exception cref="ArgumentNullException">Array is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">ArrayIndex is less than 0</exception>
        /// <exception cref="ArgumentException">ArrayIndex is equal to or greater than the length of array
        ///  The number of elements in the source ICollection is greater than the available space from the index to the end of the destination array
        ///  Type TComposite cannot be cast automatically to the type of the destination array.</exception>
        public void CopyTo(Link[] array, int arrayIndex)
        {
            if (this.children != null)
            {
                // The Link[] is cast to the base array type through array covariance. Writing
                // anything other than a Link into it would throw ArrayTypeMismatchException.
                this.children.CopyTo((LinksCompositeBase[])array, arrayIndex);
            }
        }


        /// <summary>
        /// Should creates a new XML element instance holding all the data for this instance.
        /// </summary>
        /// <returns>XML element instance holding all the data for this instance.</returns>
        public override XElement CreateXElement()
        {
            var xmlElement = new XElement("DocumentLinks");
            // An empty composite serialises as an empty <DocumentLinks/> element with no children.
            if (this.HasChildren)
            {
                this.children.ForEach(item => xmlElement.Add(item.CreateXElement()));
            }
            return xmlElement;
        }

        /// <summary>
        /// Should create a deep clone of this instance.
        /// </summary>
        /// <returns>Deep clone of this instance.</returns>
        public override object DeepClone()
        {
            var newinstance = new DocumentLinks();
            if (this.children != null)
            {
                // Each child is cloned on its own, so the copy shares no Link instances with the
                // source. Any parent stays with the original.
                foreach (var child in this.Children)
                {
                    newinstance.Add(child.DeepClone() as Link);
                }
            }
            return newinstance;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the composite.
        /// </summary>
        /// <returns>An enumerator that iterates through the composite.</returns>
        public IEnumerator<Link> GetEnumerator()
        {
            return this.Children.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator returns the same typed sequence.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.Children.GetEnumerator();
        }

        /// <summary>
        /// Searches for an item that matches the conditions defined by the specified predicate, and returns the zero-based index of the first occurrence within the entire TList.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        /// The zero-based index of the first occurrence of item within the entire TList, if found; otherwise, -1.
        /// </returns>
        public int IndexOf(Link item)
        {
            return base.IndexOf(item);
        }

        /// <summary>
        /// Inserts the TComposite item at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        public void Insert(int index, Link item)
        {
            this.InternalInsert(index, item, true);
        }

        /// <summary>
        /// Tries to remove the TComposite child from the composite.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <returns>
        /// True if child is successfully removed; otherwise, false. This method also returns false if child was not found in the composite.
        /// </returns>
        public bool Remove(Link child)
        {
            return base.Remove(child);
        }

        /// <summary>
        /// Should re-initialize instance with the data from a XML element.
        /// </summary>
        /// <param name="element">The element to read from.</param>
        public override void ReadXElement(XElement element)
        {
            // The definitions are rebuilt on every read. The first definition with a matching name
            // wins, and the break stops any later match.
            var childs = new List<ChildElementDefinition<Link>>();
            this.OnSpecifyChildElements(childs);
            // Only direct child elements are read. Parsed children are appended after any existing
            // children, since the list is not cleared first.
            foreach (var node in element.Elements())
            {
                foreach (var def in childs)
                {
                    if (node.Name == def.Name)
                    {
                        var child = def.Create();
                        child.ReadXElement(node);
                        this.Add(child);
                        break;
                    }
                }
            }
        }
        #endregion
    }
}
