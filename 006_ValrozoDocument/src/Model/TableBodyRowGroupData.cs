using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Valrozo.Document.Model
{
    /// <summary>
    /// Represents element of the table body
    /// </summary>
    public class TableBodyRowGroupData : TableRowGroupData, IList<TableRowData>, IDocumentVisitorVisitable
    {
        #region Partial Methods

        /// <summary>
        /// TableRowData is the only child element name loaded; any other child element of a body
        /// row group is skipped without error.
        /// </summary>
        private void OnSpecifyChildElements(List<ChildElementDefinition<TableRowData>> childs)
        {
            childs.Add(new ChildElementDefinition<TableRowData>("TableRowData", () => { return new TableRowData(); }));
        }

        #endregion

        #region Constructors

        public TableBodyRowGroupData()
            : this(null)
        {
        }

        /// <summary>
        /// A null array from the parameterless constructor leaves the group empty.
        /// </summary>
        public TableBodyRowGroupData(params TableRowData[] items)
        {
            this.AddRange(items);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Yields nothing when the backing list has never been created; each item is cast to
        /// TableRowData.
        /// </summary>
        public IEnumerable<TableRowData> Children
        {
            get
            {
                if (this.children != null)
                {
                    foreach (var item in this.children)
                    {
                        yield return (TableRowData)item;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the base Parent with a TableData-typed getter; SetParent runs only when the value
        /// differs.
        /// </summary>
        new public TableData Parent
        {
            get { return (TableData)base.parent; }

            set
            {
                if (value != this.Parent)
                {
                    this.SetParent(value);
                }
            }
        }

        /// <summary>
        /// Both getter and setter accept only 0 to Count - 1; the setter replaces an item and
        /// cannot append.
        /// </summary>
        new public TableRowData this[int index]
        {
            get
            {
                if (index < 0 || index >= this.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                return (TableRowData)this.children[index];
            }

            set
            {
                if (index < 0 || index >= this.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                var item = (TableRowData)this.children[index];

                // Inserting first moves the old row one place down; removing it by reference
                // leaves the new row at index.
                this.InternalInsert(index, value, false);
                // Both calls pass false, so no Add or Remove notifications are raised; the single
                // Replace event below stands in for both.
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

        #region IList<TableRowData> Members

        /// <summary>
        /// Adds the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        public void Add(TableRowData item)
        {
            this.Insert(this.Count, item);
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="items">The items.</param>
        public void AddRange(params TableRowData[] items)
        {
            // A null array is ignored; null entries inside it are still passed to Add one by one.
            if (items != null)
            {
                Array.ForEach(items, this.Add);
            }
        }

        /// <summary>
        /// Childrens the by type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IEnumerable<T> ChildrenByType<T>()
            where T : TableRowData
        {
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
        public bool Contains(TableRowData child)
        {
            return base.Contains(child);
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">Index of the array.</param>
        public void CopyTo(TableRowData[] array, int arrayIndex)
        {
            // Leaves the target array untouched when there are no rows.
            if (this.children != null)
            {
                this.children.CopyTo(array, arrayIndex);
            }
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<TableRowData> GetEnumerator()
        {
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
        public int IndexOf(TableRowData item)
        {
            return base.IndexOf(item);
        }

        /// <summary>
        /// Inserts the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        public void Insert(int index, TableRowData item)
        {
            this.InternalInsert(index, item, true);
        }

        /// <summary>
        /// Removes the specified child.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <returns></returns>
        public bool Remove(TableRowData child)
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
            // The group has no attributes of its own; only its rows are written, in order.
            var xmlElement = new XElement("TableBodyRowGroupData");

            if (this.HasChildren)
            {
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
            var target = new TableBodyRowGroupData();

            // Each row is cloned into the new group; this type has no properties of its own to
            // copy.
            if (this.children != null)
            {
                foreach (var item in this.Children)
                {
                    target.Add(item.DeepClone() as TableRowData);
                }
            }

            return target;
        }

        /// <summary>
        /// Reads the XElement.
        /// </summary>
        /// <param name="element">The element.</param>
        public override void ReadXElement(XElement element)
        {
            // Existing rows are not cleared first, so reading into a non-empty group appends to
            // it.
            List<ChildElementDefinition<TableRowData>> defitions = new List<ChildElementDefinition<TableRowData>>();

            this.OnSpecifyChildElements(defitions);

            foreach (var xmlElement in element.Elements())
            {
                foreach (var def in defitions)
                {
                    // The first matching definition wins; break stops a second match from adding
                    // the same element twice.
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
