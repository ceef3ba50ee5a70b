/*
 * Models one list item as an ordered container of block elements, exposed through
 * IList<BlockData>. Its collection code follows the same pattern as ListData: each add path
 * reaches InternalInsert through Insert, and the indexer setter replaces a block and raises one
 * Replace event. ReadXElement accepts six child element names. ListData is one of them, and
 * ListData in turn accepts ListItemData, so lists nest to any depth, and reading, writing and
 * DeepClone all recurse through that nesting. The item also carries an integer Number, stored as
 * the number attribute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;
using Valrozo.Infrastructure;

namespace Valrozo.Document.Model
{
    /// <summary>
    /// Элемент ListData
    /// </summary>
    public class ListItemData : DocumentBase
        , IList<BlockData>, INotifyCollectionChanged, IDocumentVisitorVisitable
    {
        /// <summary>
        /// The null argument becomes a null params array, which AddRange ignores, so the item
        /// starts empty.
        /// </summary>
        public ListItemData()
            : this(null)
        {
        }

        /// <summary>
        /// Инициализирует экземпляр ListItemData, который содержит блоковые элементы
        /// </summary>
        /// <param name="elements">BlockData</param>
        public ListItemData(params BlockData[] items)
        {
            AddRange(items);
        }

        #region IItemsHolder<ListItemData> Members

        public IEnumerable<BlockData> Children
        {
            get
            {
                // When there is no children store nothing is yielded. Each stored child is cast to
                // BlockData, so a child of any other type throws during enumeration.
                if (children != null)
                    foreach (BlockData elem in children)
                        yield return elem;
            }
        }

        #endregion

        #region IList<ListItemData> Members

        /// <summary>
        /// Получение BlockData по индексу
        /// </summary>
        /// <param name="index">Индекс BlockData</param>
        /// <returns>BlockData</returns>
        public BlockData this[int index]
        {
            get
            {
                // Valid indices are 0 to Count - 1, so an empty item rejects every index.
                if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");

                return (BlockData) children[index];
            }
            set
            {
                if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");

                var oldItem = (BlockData) children[index];
                // The new block is inserted at index first, pushing the old one to index + 1, and
                // then the old one is removed. For [P, T] with index 0 and I, the list goes to [I,
                // P, T] and then [I, T]. One Replace event and a Children notification are raised
                // here rather than by the two calls that pass false.
                InternalInsert(index, value, false);
                InternalRemove(oldItem, false);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value,
                                                                         oldItem));
                NotifyPropertyChanged("Children");
            }
        }

        /// <summary>
        /// Добавил в конец списка BlockData
        /// </summary>
        /// <param name="item">DocumentElementData</param>
        public void Add(BlockData item)
        {
            // Inserting at Count appends the block to the end.
            Insert(Count, item);
        }

        /// <summary>
        /// Добавил в конец списка ListItemData'ов
        /// </summary>
        /// <param name="items"></param>
        public void AddRange(params BlockData[] items)
        {
            if (items == null) return;
            // Blocks are added through Add in array order, and a null array adds nothing.
            Array.ForEach(items, Add);
        }

        /// <summary>
        /// Поиск в коллекции DocumentElementData
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>DocumentElementData</returns>
        public IEnumerable<T> ChildrenByType<T>() where T : BlockData
        {
            if (children != null)
                foreach (CompositeBase item in children)
                {
                    // The as cast filters by T, so ChildrenByType<ParaData>() returns only the
                    // ParaData blocks, in stored order.
                    var li = item as T;
                    if (li != null) yield return li;
                }
        }

        /// <summary>
        /// Проверка на существование в списке DocumentElement
        /// </summary>
        /// <param name="target">Документ</param>
        /// <returns></returns>
        public bool Contains(BlockData child)
        {
            return base.Contains(child);
        }

        /// <summary>
        /// Копирование списка DocumentElement
        /// </summary>
        /// <param name="array">Массив</param>
        /// <param name="arrayIndex">Индекс в массиве</param>
        public void CopyTo(BlockData[] array, int arrayIndex)
        {
            // Nothing is copied when the children store does not exist.
            if (children != null) children.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Возвращает BlockData для перебора
        /// </summary>
        /// <returns></returns>
        public IEnumerator<BlockData> GetEnumerator()
        {
            // Going through Children means an item with no children store enumerates as empty.
            return Children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Children.GetEnumerator();
        }

        /// <summary>
        /// Поиск BlockDatа
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int IndexOf(BlockData item)
        {
            return base.IndexOf(item);
        }

        /// <summary>
        /// Вставка BlockDatа
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, BlockData item)
        {
            InternalInsert(index, item, true);
        }


        /// <summary>
        /// Удаление по одному BlockDatа
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        public bool Remove(BlockData child)
        {
            return base.Remove(child);
        }

        #endregion

        #region IItem<ListData> Members

        /// <summary>
        /// Родитель
        /// </summary>
        public ListData Parent
        {
            // The explicit cast throws InvalidCastException if the stored parent is not a
            // ListData. The setter calls SetParent only when the value differs.
            get { return (ListData) parent; }
            set
            {
                if (value != Parent) SetParent(value);
            }
        }
        #endregion

        #region properties
        #region Number
        /// <summary>
        /// Number is stored as given, with no range check. It is copied, written and read back
        /// along with Role and Id.
        /// </summary>
        private int number;
        /// <summary>
        /// Порядковый номер блока документе
        /// </summary>
        public int Number
        {
            get { return number; }
            set { number = value; }
        }
        #endregion

        #endregion

        private void OnCopyProperties(ListItemData target)
        {
            target.Role = Role;
            target.Number = Number;
            target.Id = Id;
        }

        private void OnCreateXElement(XElement element)
        {
            element.Add(RepositoryHelpers.CreateXAttribute(Role, "role"));
            element.Add(RepositoryHelpers.CreateXAttribute(Id, "id"));
            // The int Number is written as the number attribute, which OnReadXElement reads back
            // with ReadAttributeAsInt32.
            element.Add(RepositoryHelpers.CreateXAttribute(Number, "number"));
        }

        private void OnReadXElement(XElement element)
        {
            Role = RepositoryHelpers.ReadAttributeAsString(element, "role");
            id = RepositoryHelpers.ReadAttributeAsString(element, "id");
            Number = RepositoryHelpers.ReadAttributeAsInt32(element, "number");
        }

        private void OnSpecifyChildElements(List<ChildElementDefinition<BlockData>> childs)
        {
            // These six names are the only block elements that ReadXElement recreates. The
            // ListData entry is what lets a list sit inside an item.
            childs.Add(new ChildElementDefinition<BlockData>("BridgeheadData", () => new BridgeheadData()));
            childs.Add(new ChildElementDefinition<BlockData>("CitateBlockData", () => new CitateBlockData()));
            childs.Add(new ChildElementDefinition<BlockData>("ListData", () => new ListData()));
            childs.Add(new ChildElementDefinition<BlockData>("ParaData", () => new ParaData()));
            childs.Add(new ChildElementDefinition<BlockData>("TableData", () => new TableData()));
            childs.Add(new ChildElementDefinition<BlockData>("ImageData", () => new ImageData()));
        }

        public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
        {
            return visitor.Visit(this);
        }
        
        public override XElement CreateXElement()
        {
            var xmlElement = new XElement("ListItemData");
            OnCreateXElement(xmlElement);
            // Child blocks are written after the attributes, in stored order, and each produces
            // its own element, so nested lists are written recursively.
            if (HasChildren)
                children.ForEach(item => xmlElement.Add(item.CreateXElement()));
            return xmlElement;
        }

        public override object DeepClone()
        {
            var target = new ListItemData();
            if (children != null)
                foreach (BlockData elem in Children)
                    target.Add(elem.DeepClone() as BlockData);
            OnCopyProperties(target);
            return target;
        }

        public override void ReadXElement(XElement element)
        {
            OnReadXElement(element);
            var childs = new List<ChildElementDefinition<BlockData>>();
            OnSpecifyChildElements(childs);
            // Each XML child is compared with the definitions in order. The first matching name
            // creates the block, reads it and appends it, and any element whose name is not listed
            // is ignored.
            foreach (XElement xChildElement in element.Elements())
            {
                foreach (ChildElementDefinition<BlockData> desc in childs)
                {
                    if (xChildElement.Name == desc.Name)
                    {
                        var item = desc.Create();
                        item.ReadXElement(xChildElement);
                        Add(item);
                        break;
                    }
                }
            }
        }
    }


}
