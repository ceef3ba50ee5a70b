/*
 * Holds a document section as an ordered, typed list of child content blocks and maps it to and
 * from an XML element. Add, AddRange and both constructors funnel into Insert and then the base
 * InternalInsert, while the indexer setter pairs InternalInsert with InternalRemove. The children
 * field from the base class is the single store that Children, ChildrenByType, CopyTo and
 * serialization read. CreateXElement writes id, role and each child in order. ReadXElement reads
 * those attributes back and rebuilds the children through the factory table from
 * OnSpecifyChildElements, and DeepClone copies the subtree child by child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Valrozo.Infrastructure;

namespace Valrozo.Document.Model
{
    /// <summary>
    /// Represents section content
    /// </summary>
    public class SectionData : SectionContentData, IList<SectionContentData>, IDocumentVisitorVisitable
    {
        #region Public Methods

        /// <summary>
        /// Returns the first InfoData among the direct children, or null when the section has no
        /// children or none of them is InfoData; nested sections are not searched.
        /// </summary>
        public InfoData GetInfo()
        {
            return this.HasChildren ? this.ChildrenByType<InfoData>().FirstOrDefault() : null;
        }

        #endregion

        #region Partial Methods

        /// <summary>
        /// Called by DeepClone after the children are cloned; it carries Role over to the copy.
        /// </summary>
        private void OnCopyProperties(SectionData target)
        {
            target.Role = this.Role;
        }

        /// <summary>
        /// Called by CreateXElement before the children are appended, so the id and role attributes
        /// are added ahead of any child element.
        /// </summary>
        private void OnCreateXElement(XElement element)
        {
            element.Add(RepositoryHelpers.CreateXAttribute(this.Id, "id"));
            element.Add(RepositoryHelpers.CreateXAttribute(this.Role, "role"));
        }

        /// <summary>
        /// Called first in ReadXElement, so Id and Role are set from the element's attributes
        /// before any child element is parsed.
        /// </summary>
        private void OnReadXElement(XElement element)
        {
            this.Id = RepositoryHelpers.ReadAttributeAsString(element, "id");
            this.Role = RepositoryHelpers.ReadAttributeAsString(element, "role");
        }

        /// <summary>
        /// Builds the name-to-factory table that ReadXElement uses: a child XML element whose name
        /// matches an entry is created by that entry's lambda. The SectionData entry lets sections
        /// nest inside sections.
        /// </summary>
        private void OnSpecifyChildElements(List<ChildElementDefinition<SectionContentData>> childs)
        {
            childs.Add(new ChildElementDefinition<SectionContentData>("SectionData", () => { return new SectionData(); }));
            childs.Add(new ChildElementDefinition<SectionContentData>("InfoData", () => { return new InfoData(); }));
            childs.Add(new ChildElementDefinition<SectionContentData>("BridgeheadData", () => { return new BridgeheadData(); }));
            childs.Add(new ChildElementDefinition<SectionContentData>("CitateBlockData", () => { return new CitateBlockData(); }));
            childs.Add(new ChildElementDefinition<SectionContentData>("ListData", () => { return new ListData(); }));
            childs.Add(new ChildElementDefinition<SectionContentData>("ParaData", () => { return new ParaData(); }));
            childs.Add(new ChildElementDefinition<SectionContentData>("TableData", () => { return new TableData(); }));
            childs.Add(new ChildElementDefinition<SectionContentData>("ImageData", () => { return new ImageData(); }));
            childs.Add(new ChildElementDefinition<SectionContentData>("FootnoteContentData", () => { return new FootnoteContentData(); }));
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Chains to the params constructor with a null array, which AddRange ignores, so the
        /// section starts with no children.
        /// </summary>
        public SectionData()
            : this(null)
        {
        }

        /// <summary>
        /// Each item goes through Add, so the items are appended one by one in the given order.
        /// </summary>
        public SectionData(params SectionContentData[] items)
        {
            this.AddRange(items);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Lazily yields each stored child cast to SectionContentData, and yields nothing when the
        /// children field is null.
        /// </summary>
        public IEnumerable<SectionContentData> Children
        {
            get
            {
                if (this.children != null)
                {
                    foreach (var item in this.children)
                    {
                        yield return (SectionContentData)item;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the base Parent with a DocumentBase-typed one; the setter calls SetParent only
        /// when the new parent differs from the current one, so assigning the same parent again
        /// does nothing.
        /// </summary>
        new public DocumentBase Parent
        {
            get { return (DocumentBase)base.parent; }

            set
            {
                if (value != this.Parent)
                {
                    this.SetParent(value);
                }
            }
        }

        /// <summary>
        /// Typed indexer over the children; both accessors reject an index outside 0 to Count minus
        /// 1 with ArgumentOutOfRangeException, so it cannot be used to append.
        /// </summary>
        new public SectionContentData this[int index]
        {
            get
            {
                if (index < 0 || index >= this.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                return (SectionContentData)this.children[index];
            }

            set
            {
                if (index < 0 || index >= this.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                // The old item is captured before the insertion shifts it. For children A, B, C
                // with index 1 set to X, InternalInsert gives A, X, B, C and InternalRemove of B
                // leaves A, X, C.
                var item = (SectionContentData)this.children[index];

                // Both calls pass false, whereas Insert passes true, and the setter then raises
                // one Replace collection change and one Children property change itself.
                this.InternalInsert(index, value, false);
                this.InternalRemove(item, false);

                this.OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Replace, value, item));
                this.NotifyPropertyChanged("Children");
            }
        }

        #endregion

        #region IDocumentVisitorVisitable Members

        /// <summary>
        /// Represents callback for IDocumentVisitor instances
        /// </summary>
        /// <param name="visitor">A visitor to callback</param>
        /// <returns>Visitor's next step action</returns>
        public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
        {
            return visitor.Visit(this);
        }

        #endregion

        #region IList<SectionContentData> Members

        /// <summary>
        /// Adds the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public void Add(SectionContentData item)
        {
            // Appends by inserting at Count, so Add, AddRange and both constructors share Insert's
            // path.
            this.Insert(this.Count, item);
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="items">The items.</param>
        public void AddRange(params SectionContentData[] items)
        {
            if (items != null)
            {
                // A null array is a no-op; null elements inside a non-null array are still passed
                // to Add.
                Array.ForEach(items, this.Add);
            }
        }

        /// <summary>
        /// Childrens the by type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IEnumerable<T> ChildrenByType<T>()
            where T : SectionContentData
        {
            // Filters direct children with an as-cast, yielding those of type T, subclasses
            // included, in list order; a null children field yields nothing.
            if (this.children != null)
            {
                foreach (var item in this.children)
                {
                    T o = item as T;

                    if (o != null)
                    {
                        yield return o;
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether this instance contains the object.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <returns>
        /// 	<c>true</c> if this instance contains the object; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(SectionContentData child)
        {
            return base.Contains(child);
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        public void CopyTo(SectionContentData[] array, int arrayIndex)
        {
            // Copies nothing when the children field is null, leaving the target array untouched.
            if (this.children != null)
            {
                this.children.CopyTo(array, arrayIndex);
            }
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<SectionContentData> GetEnumerator()
        {
            // Both enumerators wrap Children, so enumeration is lazy and yields nothing for a
            // section without children.
            return this.Children.GetEnumerator();
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Children.GetEnumerator();
        }

        /// <summary>
        /// Indexes the of.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public int IndexOf(SectionContentData item)
        {
            return base.IndexOf(item);
        }

        /// <summary>
        /// Inserts the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        public void Insert(int index, SectionContentData item)
        {
            this.InternalInsert(index, item, true);
        }

        /// <summary>
        /// Removes the specified child.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <returns></returns>
        public bool Remove(SectionContentData child)
        {
            return base.Remove(child);
        }

        #endregion

        #region IDocumentBase

        /// <summary>
        /// Creates the XElement.
        /// </summary>
        /// <returns></returns>
        public override XElement CreateXElement()
        {
            // The element name matches the SectionData entry in OnSpecifyChildElements, so a
            // nested section written here can be read back by its parent.
            var xmlElement = new XElement("SectionData");

            this.OnCreateXElement(xmlElement);

            if (this.HasChildren)
            {
                // Children are written in list order, each through its own CreateXElement, so the
                // XML nests the same way as the tree.
                this.children.ForEach(item => xmlElement.Add(item.CreateXElement()));
            }

            return xmlElement;
        }

        /// <summary>
        /// Deeps the clone.
        /// </summary>
        /// <returns></returns>
        public override object DeepClone()
        {
            // Children are cloned and added in order through Add before OnCopyProperties runs, so
            // the copy holds the results of each child's DeepClone rather than the original
            // objects.
            var target = new SectionData();

            if (this.children != null)
            {
                foreach (var item in this.Children)
                {
                    target.Add(item.DeepClone() as SectionContentData);
                }
            }

            OnCopyProperties(target);

            return target;
        }

        /// <summary>
        /// Reads the XElement.
        /// </summary>
        /// <param name="element">The element.</param>
        public override void ReadXElement(XElement element)
        {
            this.OnReadXElement(element);

            // A fresh factory table is built on every call.
            List<ChildElementDefinition<SectionContentData>> defitions = new List<ChildElementDefinition<SectionContentData>>();

            this.OnSpecifyChildElements(defitions);

            // Each XML child is matched against the table in order and the first name match wins;
            // the new item reads its own element before being appended after any children the
            // section already holds, and an element whose name matches no entry is skipped.
            foreach (var xmlElement in element.Elements())
            {
                foreach (var def in defitions)
                {
                    if (xmlElement.Name == def.Name)
                    {
                        var item = def.Create();
                        item.ReadXElement(xmlElement);
                        this.Add(item);
                        break;
                    }
                }
            }
        }

        #endregion
    }
}
