/*
 * Holds an ordered list of TableRowData rows under a TableData parent, offered as
 * IList<TableRowData> with collection-change events on top of the storage inherited from
 * TableRowGroupData. Single additions from the constructors, Add, AddRange, DeepClone and
 * ReadXElement all funnel into Insert, which calls InternalInsert with true; the indexer setter
 * instead inserts and removes with false and then raises one Replace event. Serialisation writes
 * an element named TableHeaderRowGroupData with one child per row, and reading turns each
 * TableRowData child element back into a row. Except for that element name and the cloned type,
 * its code is the same as the footer row group above.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Specialized;
using System.Collections;

namespace Valrozo.Document.Model
{
    /// <summary>
    /// 表示表开始处出现的行数据项组。
    /// </summary>
    public class TableHeaderRowGroupData : TableRowGroupData, IList<TableRowData>, INotifyCollectionChanged, IDocumentVisitorVisitable
    {
        /// <summary>
        /// 确定类型可具有的子项。
        /// </summary>
        /// <param name="childs">可具有的子项定义列表。</param>
        void OnSpecifyChildElements(List<ChildElementDefinition<TableRowData>> childs)
        {
            // Only elements named TableRowData become rows; the factory creates an empty row for
            // each one found.
            childs.Add(new ChildElementDefinition<TableRowData>(nameof(TableRowData), () => new TableRowData()));
        }
        /// <summary>
        /// 默认构造函数。
        /// </summary>
        public TableHeaderRowGroupData() : this(null) { }
        /// <summary>
        /// 创建新的行数据项组<see cref="TableHeaderRowGroupData"/>对象。
        /// </summary>
        /// <param name="items">行数据项列表。</param>
        public TableHeaderRowGroupData(params TableRowData[] items)
        {
            // When called from the parameterless constructor, items is null and AddRange returns
            // at once, leaving no rows.
            this.AddRange(items);
        }
        /// <summary>
        /// 返回表行数据项的集合。
        /// </summary>
        public IEnumerable<TableRowData> Children
        {
            get
            {
                // A group that has never held a row has null storage, and this then yields
                // nothing.
                if (children != null)
                {
                    foreach (TableRowData item in children)
                    {
                        yield return item;
                    }
                }
                yield break;
            }
        }
        /// <summary>
        /// 获取或设置上级项。
        /// </summary>
        public new TableData Parent
        {
            get { return (TableData)base.parent; }
            set
            {
                // Setting the current parent again is a no-op; SetParent runs only on a change.
                if (value != this.Parent)
                    this.SetParent(value);
            }
        }
        /// <summary>
        /// 返回或设置表行数据项。
        /// </summary>
        /// <param name="index">从零开始的索引，项的位置。</param>
        /// <returns>表行数据项。</returns>
        public new TableRowData this[int index]
        {
            get
            {
                // Indexes outside 0 to Count - 1 throw before any change, so an empty group
                // rejects every index.
                if (index < 0 || index >= this.Count) throw new ArgumentOutOfRangeException(nameof(index));
                return (TableRowData)children[index];
            }
            set
            {
                if (index < 0 || index >= this.Count) throw new ArgumentOutOfRangeException(nameof(index));
                // Kept before the insert because the insert below moves the old row to index + 1.
                var oldItem = (TableRowData)this.children[index];
                // Insert first, then remove by reference: rows P, Q set at 0 to R pass through R,
                // P, Q and end as R, Q. Passing false differs from Insert, and the Replace event
                // with the new and old rows is raised once afterwards.
                this.InternalInsert(index, value, false);
                this.InternalRemove(oldItem, false);
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldItem));
                this.NotifyPropertyChanged(nameof(Children));
            }
        }
        /// <summary>
        /// 接受访问者对象的访问。
        /// </summary>
        /// <param name="visitor">访问者。</param>
        /// <returns>文档访问者对访问过程控制的返回值。</returns>
        public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
        {
            // Hands this group to the visitor's overload for its type and returns the visitor's
            // action unchanged.
            return visitor.Visit(this);
        }
        /// <summary>
        /// 将表行数据项添加到表行数据项组。
        /// </summary>
        /// <param name="item">待添加的表行数据项。</param>
        public void Add(TableRowData item)
        {
            // Adding appends by inserting at Count, so it follows the same path as Insert.
            this.Insert(this.Count, item);
        }
        /// <summary>
        /// 将指定数据项集合中的表行数据项添加到表行数据项组。
        /// </summary>
        /// <param name="items">待添加的表行数据项集合。</param>
        public void AddRange(params TableRowData[] items)
        {
            // Null means nothing to add; each element is then added in order through Add.
            if (items == null) return;
            Array.ForEach(items, Add);
        }
        /// <summary>
        /// 返回子类型项集合。
        /// </summary>
        /// <typeparam name="T">子类型。</typeparam>
        /// <returns>子类型项集合。</returns>
        public new IEnumerable<T> ChildrenByType<T>() where T : TableRowData
        {
            if (this.children != null)
            {
                foreach (var item in this.children)
                {
                    // Entries that are not T, including null ones, are skipped rather than cast.
                    var target = item as T;
                    if (target != null) yield return target;
                }
            }
            yield break;
        }
        /// <summary>
        /// 确定指定的表行数据项是否在表行数据项组中。
        /// </summary>
        /// <param name="child">表行数据项。</param>
        /// <returns>如果指定表行数据项在表行数据项组中返回true，否则返回false。</returns>
        public bool Contains(TableRowData child)
        {
            return base.Contains(child);
        }
        /// <summary>
        /// 从特定的 Array 索引开始，将表行数据项组的元素复制到一个 Array 中。
        /// </summary>
        /// <param name="array">作为从 ArrayList 复制的元素的目标的一维 Array。Array 必须具有从零开始的索引。</param>
        /// <param name="arrayIndex">array 中从零开始的索引，从此索引处开始进行复制。</param>
        public void CopyTo(TableRowData[] array, int arrayIndex)
        {
            // Empty storage copies nothing and leaves the target array untouched.
            if (children != null)
                this.children.CopyTo(array, arrayIndex);
        }
        /// <summary>
        /// 将此文档数据项对象及所包含的所有数据信息写入XML元素对象。
        /// </summary>
        /// <returns>XML元素对象</returns>
        public override XElement CreateXElement()
        {
            // One child element per row is added in list order under a root named after this
            // class.
            var xmlElement = new XElement(nameof(TableHeaderRowGroupData));
            if (this.HasChildren)
            {
                this.children.ForEach(item => xmlElement.Add(item.CreateXElement()));
            }
            return xmlElement;
        }
        /// <summary>
        /// 制作一个包含所有相关数据的副本。
        /// </summary>
        public override object DeepClone()
        {
            // Rows are cloned one by one into a fresh group through Add; the new group has no
            // parent set.
            var obj = new TableHeaderRowGroupData();
            if (this.children != null)
            {
                foreach (var item in this.Children)
                {
                    obj.Add(item.DeepClone() as TableRowData);
                }
            }
            return obj;
        }
        /// <summary>
        /// 返回循环访问集合的枚举数。
        /// </summary>
        /// <returns>IEnumerator对象，可用于循环访问集合。</returns>
        public IEnumerator<TableRowData> GetEnumerator()
        {
            // Enumeration reuses Children, so a group with null storage enumerates as empty.
            return this.Children.GetEnumerator();
        }
        /// <summary>
        /// 返回循环访问集合的枚举数。
        /// </summary>
        /// <returns>IEnumerator对象，可用于循环访问集合。</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Children.GetEnumerator();
        }
        /// <summary>
        /// 搜索指定的表行数据项，并返回整个表行数据项组中第一个匹配项的从零开始的索引。
        /// </summary>
        /// <param name="item">要在表行数据项组中定位的表行数据项。</param>
        /// <returns>如果在表行数据项组中找到 value 参数的从零开始的索引；否则为 -1。</returns>
        public int IndexOf(TableRowData item)
        {
            return base.IndexOf(item);
        }
        /// <summary>
        /// 将表行数据项组的指定索引处插入表行数据项。
        /// </summary>
        /// <param name="index">从零开始的索引，应在该位置插入 value。</param>
        /// <param name="item">要添加到的表行数据项。</param>
        public void Insert(int index, TableRowData item)
        {
            // Insert is the common path for Add, AddRange and ReadXElement, always with the true
            // flag.
            this.InternalInsert(index, item, true);
        }
        /// <summary>
        /// 从表行数据项组移除特定对象的第一个匹配项。
        /// </summary>
        /// <param name="child">要从表行数据项组中移除的表行数据项。</param>
        /// <returns>如果已从表行数据项组中成功移除指定表行数据项，则返回true；否则返回false。</returns>
        public bool Remove(TableRowData child)
        {
            return base.Remove(child);
        }
        /// <summary>
        /// 从XML元素对象读取并设置数据项。
        /// </summary>
        /// <param name="element">XML元素对象。</param>
        public override void ReadXElement(XElement element)
        {
            // The definitions are built on each call; the root element's name and attributes are
            // not read.
            var childs = new List<ChildElementDefinition<TableRowData>>();
            this.OnSpecifyChildElements(childs);
            foreach (var xe in element.Elements())
            {
                foreach (var item in childs)
                {
                    // An element is matched by name against each definition, and unknown names are
                    // passed over silently.
                    if (xe.Name == item.Name)
                    {
                        var child = item.Create();
                        child.ReadXElement(xe);
                        // Rows read here are added after existing ones, so reading into a
                        // non-empty group keeps the old rows.
                        this.Add(child);
                        break;
                    }
                }
            }
        }
    }
}
