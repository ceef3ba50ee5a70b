/*
 * Models a list block whose children are list items, and exposes them through IList<ListItemData>
 * over a children store kept by the base class. Every add path ends in InternalInsert: Add appends
 * through Insert at Count, and AddRange and the params constructor add in array order. The indexer
 * setter replaces an item in place and raises its own Replace event. CreateXElement writes role,
 * id and listType attributes followed by each child's element, and ReadXElement rebuilds items
 * from child elements named ListItemData. DeepClone copies the children recursively before copying
 * the list's own properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml.Linq;
using Valrozo.Infrastructure;

namespace Valrozo.Document.Model
{
    /// <summary>
    /// Контейнер для разных element
    /// </summary>
    public class ListData : BlockData, IList<ListItemData>, INotifyCollectionChanged, IDocumentVisitorVisitable
    {
        /// <summary>
        /// Passing null picks the params overload with a null array, which AddRange ignores, so a
        /// new list starts empty.
        /// </summary>
        public ListData()
            : this(null)
        {
        }

        public ListData(params ListItemData[] items)
        {
            AddRange(items);
        }

        public ListType ListType { get; set; }

        #region IItemsHolder Members

        public IEnumerable<ListItemData> Children
        {
            get
            {
                // When there is no children store the sequence is empty. Each stored child is cast
                // to ListItemData, so a child of any other type throws during enumeration.
                if (children != null)
                    foreach (ListItemData li in children)
                        yield return li;
            }
        }

        #endregion

        #region IList<ListItemData> Members


        /// <summary>
        /// Получение ListItemData по индексу
        /// </summary>
        /// <param name="index">Индекс ListItemData</param>
        /// <returns>ListItemData</returns>
        public ListItemData this[int index]
        {
            get
            {
                // Valid indices run from 0 to Count - 1, so an empty list rejects every index.
                if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");

                return (ListItemData) children[index];
            }
            set
            {
                if (index < 0 || index >= Count) throw new ArgumentOutOfRangeException("index");

                var oldItem = (ListItemData) children[index];
                // Inserting before removing puts the new item at index and pushes the old one to
                // index + 1. For [A, B, C] with index 1 and X, the list becomes [A, X, B, C] and
                // then [A, X, C]. Both calls pass false, and the single Replace event and Children
                // notification below are raised instead.
                InternalInsert(index, value, false);
                InternalRemove(oldItem, false);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value,
                                                                         oldItem));
                NotifyPropertyChanged("Children");
            }
        }

        /// <summary>
        /// Добавил в конец списка ListItemData, который содержит блоковые элементы
        /// </summary>
        /// <param name="item">ListItemData</param>
        public void Add(ListItemData item)
        {
            // Inserting at Count appends, so on an empty list the item goes to index 0.
            Insert(Count, item);
        }

        /// <summary>
        /// Добавил в конец srlssl список ListItemData'ов
        /// </summary>
        /// <param name="items"></param>
        public void AddRange(params ListItemData[] items)
        {
            if (items == null) return;
            // Items are added one at a time in array order, and each one takes the same path as a
            // single Add.
            Array.ForEach(items, Add);
        }

        /// <summary>
        /// Поиск в коллекции ListItemData
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>ListItemData</returns>
        public IEnumerable<T> ChildrenByType<T>() where T : ListItemData
        {
            if (children != null)
                foreach (CompositeBase item in children)
                {
                    // The as cast skips children that are not T, so only items of the requested
                    // type come back, in their stored order.
                    var li = item as T;
                    if (li != null) yield return li;
                }
        }

        /// <summary>
        /// Проверка на существование в списке ListItemData
        /// </summary>
        /// <param name="target">ListItemData</param>
        /// <returns></returns>
        public bool Contains(ListItemData child)
        {
            return base.Contains(child);
        }

        /// <summary>
        /// Копирование списка ListItemData
        /// </summary>
        /// <param name="array">Массив</param>
        /// <param name="arrayIndex">Индекс в массиве</param>
        public void CopyTo(ListItemData[] array, int arrayIndex)
        {
            // When there is no children store, nothing is copied and the target array is left
            // unchanged.
            if (children != null) children.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Возвращает ListItemData для перебора
        /// </summary>
        /// <returns></returns>
        public IEnumerator<ListItemData> GetEnumerator()
        {
            // Enumerating through Children means a list with no children store still enumerates as
            // empty.
            return Children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Children.GetEnumerator();
        }

        /// <summary>
        /// Поиск ListItemData']
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int IndexOf(ListItemData item)
        {
            return base.IndexOf(item);
        }

        /// <summary>
        /// Вставка ListItemData куда-то в середину
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, ListItemData item)
        {
            // Passes true as the third argument, unlike the indexer setter, which passes false and
            // raises its own event.
            InternalInsert(index, item, true);
        }


        /// <summary>
        /// Удаление по одному ListItemData
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        public bool Remove(ListItemData child)
        {
            return base.Remove(child);
        }

        #endregion

        #region IList Members

        /// <summary>
        /// Родитель
        /// </summary>
        public DocumentBase Parent
        {
            // The cast throws InvalidCastException when the stored parent is not a DocumentBase.
            // The setter calls SetParent only when the value changes.
            get { return (DocumentBase) parent; }
            set
            {
                if (value != Parent) SetParent(value);
            }
        }

        #endregion

        private void OnCopyProperties(ListData target)
        {
            target.Role = Role;
            target.Id = Id;
            target.ListType = ListType;
        }

        private void OnCreateXElement(XElement element)
        {
            element.Add(RepositoryHelpers.CreateXAttribute(Role, "role"));
            element.Add(RepositoryHelpers.CreateXAttribute(Id, "id"));
            element.Add(RepositoryHelpers.CreateXAttribute(ListType, "listType"));
        }

        private void OnReadXElement(XElement element)
        {
            Role = RepositoryHelpers.ReadAttributeAsString(element, "role");
            Id = RepositoryHelpers.ReadAttributeAsString(element, "id");
            // ListType.None is passed as the fallback for the listType attribute.
            ListType = RepositoryHelpers.ReadAttributeAsEnum<ListType>(element, "listType", ListType.None);
        }

        private void OnSpecifyChildElements(List<ChildElementDefinition<ListItemData>> childs)
        {
            // ListItemData is the only child element name that ReadXElement turns into an item.
            childs.Add(new ChildElementDefinition<ListItemData>("ListItemData", () => new ListItemData()));
        }
        
        public override DocumentVisitorAction Accept(IDocumentVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override XElement CreateXElement()
        {
            var xmlElement = new XElement("ListData");
            OnCreateXElement(xmlElement);
            // Children are written after the list's attributes and in stored order, so
            // ReadXElement restores them in the same order.
            if (HasChildren)
                children.ForEach(item => xmlElement.Add(item.CreateXElement()));
            return xmlElement;
        }

        public override object DeepClone()
        {
            var target = new ListData();
            if (children != null)
                foreach (ListItemData li in Children)
                    target.Add(li.DeepClone() as ListItemData);
            OnCopyProperties(target);
            return target;
        }

        public override void ReadXElement(XElement element)
        {
            OnReadXElement(element);
            var childs = new List<ChildElementDefinition<ListItemData>>();
            OnSpecifyChildElements(childs);
            // Each XML child is matched by name against the definitions. The first match creates
            // an item, reads it and appends it after any existing children, and elements with no
            // matching name are skipped.
            foreach (XElement xChildElement in element.Elements())
            {
                foreach (ChildElementDefinition<ListItemData> desc in childs)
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
