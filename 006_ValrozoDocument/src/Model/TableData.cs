/*
 * Models a table as an ordered list of definition items: column definitions plus header, body and
 * footer row groups. The list operations route into the base class, and Add and the constructors
 * append through Insert at Count. CreateXElement writes role and id and then each item's element
 * in order. ReadXElement rebuilds the items by matching element names against the four factories
 * from OnSpecifyChildElements. Because TableData is itself a BlockData, a table can sit inside a
 * TableCellData, whose child definitions include it.
 */
namespace Valrozo.Document.Model
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Xml.Linq;
    using Valrozo.Infrastructure;

    public class TableData : BlockData, IList<TableDefinitionItemData>, ICollection<TableDefinitionItemData>, IEnumerable<TableDefinitionItemData>, IEnumerable, INotifyCollectionChanged, IDocumentVisitorVisitable
    {
        #region Worker methods

        /// <summary>
        /// Only Role and Id exist at table level; DeepClone clones the items separately, and the
        /// parent is not copied.
        /// </summary>
        private void OnCopyProperties(TableData target)
        {
            target.Role = this.Role;
            target.Id = this.Id;
        }

        /// <summary>
        /// These attribute names must match the ones OnReadXElement reads.
        /// </summary>
        private void OnCreateXElement(XElement element)
        {
            element.Add(RepositoryHelpers.CreateXAttribute(this.Role, "role"));
            element.Add(RepositoryHelpers.CreateXAttribute(this.Id, "id"));
        }

        private void OnReadXElement(XElement element)
        {
            this.Role = RepositoryHelpers.ReadAttributeAsString(element, "role");
            this.id = RepositoryHelpers.ReadAttributeAsString(element, "id");
        }

        /// <summary>
        /// Four element names map to the four item types a table accepts, and any other child
        /// element is ignored on read. Each name must equal what that type's CreateXElement writes,
        /// as TableColumnDefinitionData does.
        /// </summary>
        private void OnSpecifyChildElements(List<ChildElementDefinition<TableDefinitionItemData>> childs)
        {
            childs.Add(new ChildElementDefinition<TableDefinitionItemData>("TableColumnDefinitionData", () => new TableColumnDefinitionData()));
            childs.Add(new ChildElementDefinition<TableDefinitionItemData>("TableHeaderRowGroupData", () => new TableHeaderRowGroupData()));
            childs.Add(new ChildElementDefinition<TableDefinitionItemData>("TableBodyRowGroupData", () => new TableBodyRowGroupData()));
            childs.Add(new ChildElementDefinition<TableDefinitionItemData>("TableFooterRowGroupData", () => new TableFooterRowGroupData()));
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The null array reaches AddRange, which returns early, so the table starts with no items.
        /// </summary>
        public TableData() : this(null) { }

        public TableData(params TableDefinitionItemData[] items)
        {
            this.AddRange(items);
        }

        #endregion

        #region IEnumerable<TableDefinitionItemData> Members


        /// <summary>
        /// Yields each child cast to TableDefinitionItemData, or nothing when the backing list has
        /// not been created.
        /// </summary>
        public IEnumerable<TableDefinitionItemData> Children
        {
            get
            {
                if (children == null)
                    yield break;

                foreach (CompositeBase item in children) yield return (TableDefinitionItemData)item;
            }
        }

        /// <summary>
        /// Typed as DocumentBase, which covers a TableCellData parent, since that class derives
        /// from DocumentBase and accepts TableData children. The setter calls SetParent only for a
        /// different reference.
        /// </summary>
        public DocumentBase Parent
        {
            get { return (DocumentBase)parent; }
            set { if (value != this.Parent) SetParent(value); }
        }

        #endregion

        #region IList<TableDefinitionItemData> Members


        public TableDefinitionItemData this[int index]
        {
            get
            {
                // The index must lie in 0..Count-1; Count itself is rejected, so Add is the way to
                // append.
                if (index < 0 || index >= this.Count)
                    throw new ArgumentOutOfRangeException("index");

                return (TableDefinitionItemData)children[index];
            }
            set
            {
                if (index < 0 || index >= this.Count)
                    throw new ArgumentOutOfRangeException("index");

                // Inserting the new item pushes the old one to index + 1, and the old one is then
                // removed by reference. For example, [Col, Body] with [1] = Footer becomes [Col,
                // Footer, Body] and then [Col, Footer]. Listeners see one Replace event followed
                // by a Children property change.
                TableDefinitionItemData original = (TableDefinitionItemData)children[index];
                InternalInsert(index, value, false);
                InternalRemove(original, false);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, original));
                NotifyPropertyChanged("Children");
            }
        }

        #endregion

        #region IDocumentVisitorVisitable Members

        public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
        {
            return visitor.Visit(this);
        }

        #endregion

        #region ICollection<TableDefinitionItemData> Members


        /// <summary>
        /// Appending is Insert at Count, which the constructors, AddRange, DeepClone and
        /// ReadXElement all go through.
        /// </summary>
        public void Add(TableDefinitionItemData item)
        {
            this.Insert(this.Count, item);
        }

        /// <summary>
        /// Null is accepted and ignored; items go to the end one at a time in array order.
        /// </summary>
        public void AddRange(params TableDefinitionItemData[] items)
        {
            if (items == null)
                return;

            Array.ForEach(items, Add);
        }

        /// <summary>
        /// Filters by runtime type: ChildrenByType&lt;TableColumnDefinitionData&gt;() returns only
        /// the column definitions, in list order.
        /// </summary>
        public IEnumerable<T> ChildrenByType<T>() where T : TableDefinitionItemData
        {
            if (children == null)
                yield break;

            foreach (CompositeBase item in children)
                if (item is T)
                    yield return item as T;
        }

        public bool Contains(TableDefinitionItemData child)
        {
            return base.Contains(child);
        }

        /// <summary>
        /// Nothing is written to the array when the table has no backing list.
        /// </summary>
        public void CopyTo(TableDefinitionItemData[] array, int arrayIndex)
        {
            if (children != null)
                children.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Items are written only when HasChildren is true; otherwise the element carries just the
        /// role and id attributes.
        /// </summary>
        public override XElement CreateXElement()
        {
            XElement xmlElement = new XElement("TableData");
            this.OnCreateXElement(xmlElement);

            // Save children
            if (this.HasChildren)
            {
                children.ForEach(item => xmlElement.Add(item.CreateXElement()));
            }

            return xmlElement;
        }

        /// <summary>
        /// Each item is cloned and appended to the new table first, and then Role and Id are
        /// copied.
        /// </summary>
        public override object DeepClone()
        {
            TableData target = new TableData();

            // Clone child items
            if (children != null)
            {
                foreach (var item in this.Children)
                {
                    target.Add(item.DeepClone() as TableDefinitionItemData);
                }
            }

            OnCopyProperties(target);

            return target;
        }

        public IEnumerator<TableDefinitionItemData> GetEnumerator()
        {
            return this.Children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Children.GetEnumerator();
        }

        public int IndexOf(TableDefinitionItemData item)
        {
            return base.IndexOf(item);
        }

        /// <summary>
        /// Passes true to InternalInsert, while the indexer setter passes false and raises one
        /// Replace event itself.
        /// </summary>
        public void Insert(int index, TableDefinitionItemData item)
        {
            InternalInsert(index, item, true);
        }

        public bool Remove(TableDefinitionItemData child)
        {
            return base.Remove(child);
        }

        /// <summary>
        /// Reading appends to any existing items rather than replacing them.
        /// </summary>
        public override void ReadXElement(XElement element)
        {
            this.OnReadXElement(element);

            // Restore child IList
            List<ChildElementDefinition<TableDefinitionItemData>> definedChilds = new List<ChildElementDefinition<TableDefinitionItemData>>();
            this.OnSpecifyChildElements(definedChilds);

            // For each child element the definitions are scanned in order, and the first with the
            // same name creates the item. That item reads its own subtree before it is added, and
            // elements with unknown names are skipped.
            foreach (XElement childElement in element.Elements())
            {
                foreach (ChildElementDefinition<TableDefinitionItemData> def in definedChilds)
                {
                    if (childElement.Name == def.Name)
                    {
                        TableDefinitionItemData item = def.Create();
                        item.ReadXElement(childElement);
                        this.Add(item);
                        break;
                    }
                }
            }
        }

        #endregion
    }
}
