namespace Valrozo.Document.Model
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Valrozo.Infrastructure;
    using System;

    /// <summary>
    /// Represents a footnote content of a document.
    /// </summary>
    public partial class FootnoteContentData : SectionContentData, IList<ParaData>, IDocumentVisitorVisitable
    {
        /// <summary>
        /// Gets or sets the number property.
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Copies the footnote content data's properties to another footnote content data.
        /// </summary>
        /// <param name="target">The footnote content data to receive the properties.</param>
        private void OnCopyProperties(FootnoteContentData target)
        {
            // Only Number and Role are copied here; the caller DeepClone copies children
            // separately. Id is not copied, so a clone starts without the source's id.
            target.Number = this.Number;
            target.Role = this.Role;
        }

        /// <summary>
        /// Converts the footnote content data and its properties and members to an xml element for serialization purposes.
        /// </summary>
        /// <param name="element">The target XElement.</param>
        private void OnCreateXElement(XElement element)
        {
            // Attributes are written in the order id, role, number. OnReadXElement reads them by
            // name, so the order carries no meaning for the round trip.
            element.Add(RepositoryHelpers.CreateXAttribute(this.Id, "id"));
            element.Add(RepositoryHelpers.CreateXAttribute(this.Role, "role"));
            element.Add(RepositoryHelpers.CreateXAttribute(this.Number, "number"));
        }

        /// <summary>
        /// Reads the properties for the footnote content data from an xml element.
        /// </summary>
        /// <param name="element">The origin XElement.</param>
        private void OnReadXElement(XElement element)
        {
            // Each attribute is read by name, so an attribute missing from the element yields
            // whatever ReadAttributeAsString returns for a missing one.
            this.Id = RepositoryHelpers.ReadAttributeAsString(element, "id");
            this.Role = RepositoryHelpers.ReadAttributeAsString(element, "role");
            this.Number = RepositoryHelpers.ReadAttributeAsString(element, "number");
        }

        /// <summary>
        /// Allows the specification of the child elements that are to be read from an xml representation.
        /// </summary>
        /// <param name="childs">A list of child definitions.</param>
        private void OnSpecifyChildElements(List<ChildElementDefinition<ParaData>> childs)
        {
            // The name must match the element name that ParaData.CreateXElement writes; otherwise
            // ReadXElement skips every paragraph.
            childs.Add(new ChildElementDefinition<ParaData>("ParaData", () => new ParaData()));
        }
    }

    /// <summary>
    /// Public class FootnoteContentData partial.
    /// Represents a footnote content of a document.
    /// </summary>
    public partial class FootnoteContentData
    {
        /// <summary>
        /// Initializes a new instance of the FootnoteContentData class.
        /// </summary>
        public FootnoteContentData() : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the FootnoteContentData class.
        /// </summary>
        /// <param name="items">Initial paradata items</param>
        public FootnoteContentData(params ParaData[] items)
        {
            // The parameterless constructor passes null here, and AddRange ignores null, so a new
            // instance starts with no children.
            this.AddRange(items);
        }

        /// <summary>
        /// Gets an enumerable collection to the document childs.
        /// </summary>
        public IEnumerable<ParaData> Children
        {
            get
            {
                // The children list may be null before anything is added, and then the sequence is
                // empty. Items that are not ParaData are skipped, so this count can be lower than
                // Count.
                if (this.children != null)
                {
                    foreach (var item in this.children)
                    {
                        var target = item as ParaData;
                        if (target != null)
                        {
                            yield return target;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the parent object of this composed element.
        /// </summary>
        public SectionData Parent
        {
            get { return (SectionData)this.parent; }
            set { if (value != this.Parent) this.SetParent(value); }
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>The paragraph data at the specified index</returns>
        public ParaData this[int index]
        {
            get
            {
                // Bounds are checked against Count, so only an existing slot can be read or
                // replaced. Appending goes through Add or Insert.
                if (index < 0 || index >= this.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                return (ParaData)this.children[index];
            }

            set
            {
                if (index < 0 || index >= this.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                var old = (ParaData)this.children[index];
                // The new item is inserted at the old item's slot before the old one is removed,
                // so the old item shifts to index+1 and its removal leaves the new item at index.
                // Both calls pass false so that one Replace event is raised below instead of
                // separate add and remove events.
                this.InternalInsert(index, value, false);
                this.InternalRemove(old, false);

                this.OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                    System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, old));
                this.NotifyPropertyChanged("Children");
            }
        }

        /// <summary>
        /// Accept a visitor. 
        /// <see cref="IDocumentVisitor.Visit(FootnoteContentData)"/> method preform visit operation.
        /// </summary>
        /// <param name="visitor">Visitor to accept</param>
        /// <returns>Action</returns>
        public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Adds a new child to the end of the collection
        /// </summary>
        /// <param name="item">Paradata item to add</param>
        public void Add(ParaData item)
        {
            // Appending is an insert at Count, so it goes through the same InternalInsert path as
            // Insert and raises its notification.
            this.Insert(this.Count, item);
        }

        /// <summary>
        /// Adds a range of items to the list
        /// </summary>
        /// <param name="items">Items to add</param>
        public void AddRange(params ParaData[] items)
        {
            if (items != null)
            {
                // A null array is ignored rather than rejected. Null entries inside the array are
                // still passed to Add.
                Array.ForEach(items, this.Add);
            }
        }

        /// <summary>
        /// Gets an enumerable collection to the paragraph data childs.
        /// </summary>
        /// <typeparam name="T">Type of the childs</typeparam>
        /// <returns>List of child objects</returns>
        public IEnumerable<T> ChildrenByType<T>()
            where T : ParaData
        {
            if (this.children != null)
            {
                foreach (var item in this.children)
                {
                    var spec = item as T;
                    if (spec != null)
                    {
                        yield return spec;
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the composition contains a specific value.
        /// </summary>
        /// <param name="child">The object to locate</param>
        /// <returns>True if found; false otherwise</returns>
        public bool Contains(ParaData child)
        {
            return base.Contains(child);
        }

        /// <summary>
        ///  Copies the members to an array, starting at a particular index. 
        /// </summary>
        /// <param name="array">The target array</param>
        /// <param name="arrayIndex">Target array index</param>
        public void CopyTo(ParaData[] array, int arrayIndex)
        {
            if (this.children != null)
            {
                this.children.CopyTo(array, arrayIndex);
            }
        }

        /// <summary>
        /// Converts the source and its properties and members to an xml element for serialization purposes.
        /// </summary>
        /// <returns>XElement representing the footnote content</returns>
        public override XElement CreateXElement()
        {
            XElement xmlElement = new XElement(typeof(FootnoteContentData).Name);

            this.OnCreateXElement(xmlElement);

            // Children are written after the attributes, and only CompositeBase items with their
            // own CreateXElement are written, in list order.
            if (this.HasChildren)
            {
                this.children.ForEach(delegate(CompositeBase item)
                {
                    xmlElement.Add(item.CreateXElement());
                });
            }

            return xmlElement;
        }

        /// <summary>
        /// Create a deep copy of this footnote content instance.
        /// </summary>
        /// <returns>A deep copy.</returns>
        public override object DeepClone()
        {
            FootnoteContentData clonedObject = new FootnoteContentData();

            // Only ParaData children are cloned, because Children filters by type. A child whose
            // DeepClone does not return ParaData is added as null.
            if (this.children != null)
            {
                foreach (var item in this.Children)
                {
                    clonedObject.Add(item.DeepClone() as ParaData);
                }
            }

            // Properties are copied after the children, so Number and Role do not affect how the
            // children are added.
            this.OnCopyProperties(clonedObject);

            return clonedObject;
        }

        /// <summary>
        /// Gets an enumerator for enumeration
        /// </summary>
        /// <returns>The enumerator to the list object</returns>
        public IEnumerator<ParaData> GetEnumerator()
        {
            return this.Children.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the paradatacollection.
        /// </summary>
        /// <returns>An IEnumerator object that can be used to iterate through the collection.</returns>
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Children.GetEnumerator();
        }

        /// <summary>
        /// Gets the position of the given object in this list
        /// </summary>
        /// <param name="item">Object to find</param>
        /// <returns>The index of the specified object</returns>
        public int IndexOf(ParaData item)
        {
            return base.IndexOf(item);
        }

        /// <summary>
        /// Inserts a new object to the list at the given position
        /// </summary>
        /// <param name="index">Index at which to perform the insert operation</param>
        /// <param name="item">The item to insert</param>
        public void Insert(int index, ParaData item)
        {
            // true asks InternalInsert to raise the change notification itself, unlike the indexer
            // setter.
            this.InternalInsert(index, item, true);
        }

        /// <summary>
        /// Removes an item from the list
        /// </summary>
        /// <param name="child">Object to remove</param>
        /// <returns>True if the item was removed</returns>
        public bool Remove(ParaData child)
        {
            return base.Remove(child);
        }

        /// <summary>
        /// Reads the source and its properties and members from an xml element for serialization purposes.
        /// </summary>
        /// <param name="element">Element from which to read</param>
        public override void ReadXElement(XElement element)
        {
            this.OnReadXElement(element);

            List<ChildElementDefinition<ParaData>> childDefinitions = new List<ChildElementDefinition<ParaData>>();
            this.OnSpecifyChildElements(childDefinitions);

            ParaData item;

            // Children are matched by element name against the definitions. An unknown element is
            // skipped silently, and break stops a child from being created twice if two
            // definitions share a name.
            foreach (XElement childElement in element.Elements())
            {
                foreach (var childDef in childDefinitions)
                {
                    if (childElement.Name == childDef.Name)
                    {
                        item = childDef.Create();
                        item.ReadXElement(childElement);
                        // Add appends, so this reads into the existing content. Calling
                        // ReadXElement on a filled instance keeps its old paragraphs.
                        this.Add(item);
                        break;
                    }
                }
            }
        }
    }
}
