/*
 * Models a table cell as an ordered list of block items, such as paragraphs, lists, nested tables
 * and images, and keeps it in step with XML and cloning. Add appends through Insert at Count, so
 * the constructors, reading and cloning all share one insertion path into the base class.
 * CreateXElement writes the cell attributes and then each child's own element, in order.
 * ReadXElement reverses this by matching child element names against the factory list from
 * OnSpecifyChildElements. DeepClone rebuilds the children through Add and then copies the scalar
 * properties.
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

    public class TableCellData : DocumentBase, IList<BlockData>, ICollection<BlockData>, IEnumerable<BlockData>, IEnumerable, INotifyCollectionChanged, IDocumentVisitorVisitable
    {
        /// <summary>
        /// Width is kept as the raw attribute string; nothing here parses or checks it, so any text
        /// round-trips unchanged.
        /// </summary>
        public string Width { get; set; }

        #region Worker methods

        /// <summary>
        /// Copies only the scalar properties; DeepClone clones the children separately, and the
        /// parent is not copied here.
        /// </summary>
        private void OnCopyProperties(TableCellData target)
        {
            target.Role = this.Role;
            target.Id = this.Id;
            target.Width = this.Width;
        }

        /// <summary>
        /// Writes the same three attribute names, role, id and width, that OnReadXElement reads
        /// back, so both lists must change together when a property is added.
        /// </summary>
        private void OnCreateXElement(XElement element)
        {
            element.Add(RepositoryHelpers.CreateXAttribute(this.Role, "role"));
            element.Add(RepositoryHelpers.CreateXAttribute(this.Id, "id"));
            element.Add(RepositoryHelpers.CreateXAttribute(this.Width, "width"));

        }

        private void OnReadXElement(XElement element)
        {
            this.Role = RepositoryHelpers.ReadAttributeAsString(element, "role");
            this.id = RepositoryHelpers.ReadAttributeAsString(element, "id");
            this.Width = RepositoryHelpers.ReadAttributeAsString(element, "width");
        }

        /// <summary>
        /// Maps each accepted child element name to a factory for that block type. A name must
        /// equal the element name its type writes (TableData writes "TableData"), or ReadXElement
        /// skips that child. The first matching entry wins.
        /// </summary>
        private void OnSpecifyChildElements(List<ChildElementDefinition<BlockData>> childs)
        {
            childs.Add(new ChildElementDefinition<BlockData>("BridgeheadData", () => new BridgeheadData()));
            childs.Add(new ChildElementDefinition<BlockData>("CitateBlockData", () => new CitateBlockData()));
            childs.Add(new ChildElementDefinition<BlockData>("ListData", () => new ListData()));
            childs.Add(new ChildElementDefinition<BlockData>("ParaData", () => new ParaData()));
            childs.Add(new ChildElementDefinition<BlockData>("TableData", () => new TableData()));
            childs.Add(new ChildElementDefinition<BlockData>("ImageData", () => new ImageData()));
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Passes a null array to the params constructor, and AddRange ignores null, so the cell
        /// starts empty.
        /// </summary>
        public TableCellData() : this(null) { }

        /// <summary>
        /// Items are appended in the given order through Add.
        /// </summary>
        public TableCellData(params BlockData[] items)
        {
            this.AddRange(items);
        }

        #endregion

        #region IEnumerable<BlockData> Members


        /// <summary>
        /// Yields each child cast to BlockData; when the backing list was never created the
        /// sequence is simply empty, and both GetEnumerator overloads rely on that.
        /// </summary>
        public IEnumerable<BlockData> Children
        {
            get
            {
                if (children == null)
                    yield break;

                foreach (CompositeBase item in children) yield return (BlockData)item;
            }
        }


        /// <summary>
        /// The getter casts the stored parent, so it throws if the cell's parent is some other
        /// non-null type; the setter skips SetParent when the same row is assigned again.
        /// </summary>
        public TableRowData Parent
        {
            get { return (TableRowData)parent; }
            set { if (value != this.Parent) SetParent(value); }
        }

        #endregion

        #region IList<BlockData> Members


        /// <summary>
        /// Both accessors reject any index outside 0..Count-1 with ArgumentOutOfRangeException, so
        /// the setter cannot append.
        /// </summary>
        public BlockData this[int index]
        {
            get
            {
                if (index < 0 || index >= this.Count)
                    throw new ArgumentOutOfRangeException("index");

                return (BlockData)children[index];
            }
            set
            {
                if (index < 0 || index >= this.Count)
                    throw new ArgumentOutOfRangeException("index");

                // Inserts the new block at the index first and then removes the old one by
                // reference. For example, children [A, B] with [0] = C become [C, A, B] and then
                // [C, B]. Both calls pass false, and afterwards one Replace event and one Children
                // change are raised.
                BlockData original = (BlockData)children[index];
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

        #region ICollection<BlockData> Members


        /// <summary>
        /// Appends by inserting at Count, so it takes the same InternalInsert path as Insert.
        /// </summary>
        public void Add(BlockData item)
        {
            this.Insert(this.Count, item);
        }

        /// <summary>
        /// A null array is ignored; otherwise each item is added to the end in turn.
        /// </summary>
        public void AddRange(params BlockData[] items)
        {
            if (items == null)
                return;

            Array.ForEach(items, Add);
        }

        /// <summary>
        /// Yields only the children of runtime type T, in list order, and skips the rest; a list
        /// that was never created yields nothing.
        /// </summary>
        public IEnumerable<T> ChildrenByType<T>() where T : BlockData
        {
            if (children == null)
                yield break;

            foreach (CompositeBase item in children)
                if (item is T)
                    yield return item as T;
        }

        public bool Contains(BlockData child)
        {
            return base.Contains(child);
        }

        /// <summary>
        /// When the cell has no backing list the target array is left untouched.
        /// </summary>
        public void CopyTo(BlockData[] array, int arrayIndex)
        {
            if (children != null)
                children.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Attributes are written before the children, and children keep their list order, so
        /// ReadXElement restores the same order.
        /// </summary>
        public override XElement CreateXElement()
        {
            XElement xmlElement = new XElement("TableCellData");
            this.OnCreateXElement(xmlElement);

            // Save children
            if (this.HasChildren)
            {
                children.ForEach(item => xmlElement.Add(item.CreateXElement()));
            }

            return xmlElement;
        }

        /// <summary>
        /// Each child is deep-cloned and appended in order before the scalar properties are copied,
        /// so the new cell holds clones rather than this cell's child objects.
        /// </summary>
        public override object DeepClone()
        {
            TableCellData target = new TableCellData();

            // Clone child BlockData
            if (children != null)
            {
                foreach (var item in this.Children)
                {
                    target.Add(item.DeepClone() as BlockData);
                }
            }

            OnCopyProperties(target);

            return target;
        }

        public IEnumerator<BlockData> GetEnumerator()
        {
            return this.Children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Children.GetEnumerator();
        }

        public int IndexOf(BlockData item)
        {
            return base.IndexOf(item);
        }

        /// <summary>
        /// Passes true to InternalInsert, while the indexer setter passes false and raises its own
        /// Replace event.
        /// </summary>
        public void Insert(int index, BlockData item)
        {
            InternalInsert(index, item, true);
        }

        public bool Remove(BlockData child)
        {
            return base.Remove(child);
        }

        /// <summary>
        /// Blocks read here are appended after any children already present; nothing is cleared
        /// first.
        /// </summary>
        public override void ReadXElement(XElement element)
        {
            this.OnReadXElement(element);

            // Restore child IList
            List<ChildElementDefinition<BlockData>> definedChilds = new List<ChildElementDefinition<BlockData>>();
            this.OnSpecifyChildElements(definedChilds);

            // For each child element the definitions are scanned in order, and the first name
            // match creates the block, lets it read its own subtree and appends it. Elements whose
            // names match no definition are dropped without error.
            foreach (XElement childElement in element.Elements())
            {
                foreach (ChildElementDefinition<BlockData> def in definedChilds)
                {
                    if (childElement.Name == def.Name)
                    {
                        BlockData item = def.Create();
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
