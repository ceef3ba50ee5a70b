namespace Valrozo.Document.Model
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Valrozo.Infrastructure;
    using System;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Represents a Hyperlink of a document.
    /// </summary>
    public partial class HyperlinkData : RunData, IList<HyperlinkTargetData>, IDocumentVisitorVisitable
    {
        /// <summary>
        /// The capture "number" is a dotted number with at least two parts, such as "2.3" or
        /// "1.2.4", or "artikel" plus digits, or "bijlage" plus Roman numerals. The text is
        /// lowercase and is matched case-sensitively here, so "Artikel 5" does not match this
        /// branch.
        /// </summary>
        static Regex targetRegex = new Regex(@"(?<number>(?:\d\.)+\d)|(?<number>artikel \d+)|(?<number>bijlage [IVX]+)", RegexOptions.Multiline);

        /// <summary>
        /// Finds the section whose number matches the hyperlink text.
        /// </summary>
        public SectionData FindDirectiveTarget()
        {
            if (!string.IsNullOrEmpty(this.Text))
            {
                // Every InfoData under the root, including the root itself, is checked in document
                // order, and the first section whose info Number starts with the captured text is
                // returned.
                foreach (InfoData info in this.Root.DescendantsAndSelfByType<InfoData>())
                {
                    // The match depends only on Text, so it gives the same result on each loop
                    // pass. Only the first match in Text is used.
                    var match = targetRegex.Match(this.Text);

                    if (match.Success)
                    {
                        var number = match.Groups["number"].Value;
                        
                        // This is a prefix test, so "artikel 1" also matches an info numbered
                        // "artikel 12". Because the order of the descendants decides the result,
                        // the first prefix hit wins.
                        if (!string.IsNullOrEmpty(number) && !string.IsNullOrEmpty(info.Number) && info.Number.StartsWith(number, StringComparison.OrdinalIgnoreCase))
                        {
                            return info.Parent;
                        }
                    }
                }
            }
            
            return null;
        }

        /// <summary>
        /// Copies the hyperlink data's properties to another hyperlink data.
        /// </summary>
        /// <param name="target">The hyperlink data to receive the properties.</param>
        private void OnCopyProperties(HyperlinkData target)
        {
            target.Text = this.Text;
            target.Role = this.Role;
        }

        /// <summary>
        /// Converts the hyperlink data and its properties and members to an xml element for serialization purposes.
        /// </summary>
        /// <param name="element">The target XElement.</param>
        private void OnCreateXElement(XElement element)
        {
            element.Add(RepositoryHelpers.CreateXAttribute(this.Role, "role"));
            // Text is written as a child element named "Text", not as the element value.
            // ReadXElement then meets this element among the children, and because no definition
            // matches it, it is skipped.
            element.Add(RepositoryHelpers.CreateXElement(this.Text, "Text"));
        }

        /// <summary>
        /// Reads the properties for the hyperlink data from an xml element.
        /// </summary>
        /// <param name="element">The origin XElement.</param>
        private void OnReadXElement(XElement element)
        {
            this.Text = RepositoryHelpers.ReadElementAsString(element, "Text");
            this.Role = RepositoryHelpers.ReadAttributeAsString(element, "role");
        }

        /// <summary>
        /// Allows the specification of the child elements that are to be read from an xml representation.
        /// </summary>
        /// <param name="childs">A list of child definitions.</param>
        private void OnSpecifyChildElements(List<ChildElementDefinition<HyperlinkTargetData>> childs)
        {
            // Only HyperlinkTargetData elements are loaded as children. Any other child element,
            // including "Text", is ignored during the child pass.
            childs.Add(new ChildElementDefinition<HyperlinkTargetData>("HyperlinkTargetData", () => new HyperlinkTargetData()));
        }
    }

    /// <summary>
    /// Public class HyperlinkData partial.
    /// Represents a Hyperlink of a document.
    /// </summary>
    public partial class HyperlinkData
    {
        /// <summary>
        /// Initializes a new instance of the HyperlinkData class.
        /// </summary>
        public HyperlinkData() : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the HyperlinkData class.
        /// </summary>
        /// <param name="items">Initial hyperlink target items</param>
        public HyperlinkData(params HyperlinkTargetData[] items)
        {
            this.AddRange(items);
        }

        /// <summary>
        /// Gets an enumerable collection to the document childs.
        /// </summary>
        public IEnumerable<HyperlinkTargetData> Children
        {
            get
            {
                if (this.children != null)
                {
                    foreach (var item in this.children)
                    {
                        var target = item as HyperlinkTargetData;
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
        public ParaData Parent
        {
            get { return (ParaData)this.parent; }
            set { if (value != this.Parent) this.SetParent(value); }
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>The hyperlink target data at the specified index</returns>
        public HyperlinkTargetData this[int index]
        {
            get
            {
                if (index < 0 || index >= this.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                return (HyperlinkTargetData)this.children[index];
            }

            set
            {
                if (index < 0 || index >= this.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                var old = (HyperlinkTargetData)this.children[index];
                // The new target is inserted before the old one is removed, so it ends up at the
                // same index. false suppresses per-step events in favour of the single Replace
                // event below.
                this.InternalInsert(index, value, false);
                this.InternalRemove(old, false);

                this.OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                    System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, old));
                this.NotifyPropertyChanged("Children");
            }
        }

        /// <summary>
        /// Accept a visitor. 
        /// <see cref="IDocumentVisitor.Visit(HyperlinkData)"/> method preform visit operation.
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
        /// <param name="item">Hyperlink target item to add</param>
        public void Add(HyperlinkTargetData item)
        {
            this.Insert(this.Count, item);
        }

        /// <summary>
        /// Adds a range of items to the list
        /// </summary>
        /// <param name="items">Items to add</param>
        public void AddRange(params HyperlinkTargetData[] items)
        {
            if (items != null)
            {
                Array.ForEach(items, this.Add);
            }
        }

        /// <summary>
        /// Gets an enumerable collection to the hyperlink target data childs.
        /// </summary>
        /// <typeparam name="T">Type of the childs</typeparam>
        /// <returns>List of child objects</returns>
        public IEnumerable<T> ChildrenByType<T>()
            where T : HyperlinkTargetData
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
        public bool Contains(HyperlinkTargetData child)
        {
            return base.Contains(child);
        }

        /// <summary>
        ///  Copies the members to an array, starting at a particular index. 
        /// </summary>
        /// <param name="array">The target array</param>
        /// <param name="arrayIndex">Target array index</param>
        public void CopyTo(HyperlinkTargetData[] array, int arrayIndex)
        {
            if (this.children != null)
            {
                this.children.CopyTo(array, arrayIndex);
            }
        }

        /// <summary>
        /// Converts the source and its properties and members to an xml element for serialization purposes.
        /// </summary>
        /// <returns>XElement representing the hyperlink</returns>
        public override XElement CreateXElement()
        {
            XElement xmlElement = new XElement(typeof(HyperlinkData).Name);

            this.OnCreateXElement(xmlElement);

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
        /// Create a deep copy of this hyperlink instance.
        /// </summary>
        /// <returns>A deep copy.</returns>
        public override object DeepClone()
        {
            HyperlinkData clonedObject = new HyperlinkData();

            // Only children that are HyperlinkTargetData are cloned. Text and Role are copied
            // after the children.
            if (this.children != null)
            {
                foreach (var item in this.Children)
                {
                    clonedObject.Add(item.DeepClone() as HyperlinkTargetData);
                }
            }

            this.OnCopyProperties(clonedObject);

            return clonedObject;
        }

        /// <summary>
        /// Gets an enumerator for enumeration
        /// </summary>
        /// <returns>The enumerator to the list object</returns>
        public IEnumerator<HyperlinkTargetData> GetEnumerator()
        {
            return this.Children.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the hyperlink target collection.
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
        public int IndexOf(HyperlinkTargetData item)
        {
            return base.IndexOf(item);
        }

        /// <summary>
        /// Inserts a new object to the list at the given position
        /// </summary>
        /// <param name="index">Index at which to perform the insert operation</param>
        /// <param name="item">The item to insert</param>
        public void Insert(int index, HyperlinkTargetData item)
        {
            this.InternalInsert(index, item, true);
        }

        /// <summary>
        /// Removes an item from the list
        /// </summary>
        /// <param name="child">Object to remove</param>
        /// <returns>True if the item was removed</returns>
        public bool Remove(HyperlinkTargetData child)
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

            List<ChildElementDefinition<HyperlinkTargetData>> childDefinitions = new List<ChildElementDefinition<HyperlinkTargetData>>();
            this.OnSpecifyChildElements(childDefinitions);

            HyperlinkTargetData item;

            // Add appends, so reading into a hyperlink that already has targets keeps the old ones
            // and adds the ones read.
            foreach (XElement childElement in element.Elements())
            {
                foreach (var childDef in childDefinitions)
                {
                    if (childElement.Name == childDef.Name)
                    {
                        item = childDef.Create();
                        item.ReadXElement(childElement);
                        this.Add(item);
                        break;
                    }
                }
            }
        }
    }
}
