/*
 * Models a table row as a node whose children are cells, exposing them as an IList<TableCellData>
 * over the child storage of DocumentBase. Insertion goes through InternalInsert, removal and
 * lookup through the base class, and the indexer setter combines both and raises a single Replace
 * notification. Serialization writes a TableRowData element holding each cell's element, and
 * ReadXElement rebuilds cells only from child elements named TableCellData. DeepClone copies the
 * cells recursively into a new row, and Accept hands the row to a visitor for double dispatch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;

namespace Valrozo.Document.Model {
   public class TableRowData : DocumentBase, IList<TableCellData> {
      /// <summary>
      /// The only recognized child element is TableCellData, with a factory that creates an empty
      /// cell; ReadXElement uses this list to map element names to new cells.
      /// </summary>
      private void OnSpecifyChildElements(System.Collections.Generic.List<ChildElementDefinition<TableCellData>> childs) {
         childs.Add(new ChildElementDefinition<TableCellData>("TableCellData", () => new TableCellData()));
      }
      #region ctor
      /// <summary>
      /// Passes null as the params array; AddRange returns early on null, so the row starts with no
      /// cells.
      /// </summary>
      public TableRowData()
         :this(null) {
      }

      public TableRowData(params TableCellData[] items) {
         AddRange(items);
      }
      #endregion

      #region Children
      /// <summary>
      /// Получает дочерние узлы
      /// </summary>
      public IEnumerable<TableCellData> Children {
         // Yields lazily and gives an empty sequence while the child storage is still null.
         get {
            if (children != null) {
               foreach (var item in children) {
                  yield return (TableCellData)item;
               }
            }
         }
      }

      /// <summary>
      /// Получает дочерние узлы заданного типа
      /// </summary>
      public IEnumerable<T> ChildrenByType<T>() where T : TableCellData {
         // The as cast drops children that are not of type T instead of throwing.
         if (children != null) {
            foreach (var item in children) {
               T t = item as T;
               if (t != null) {
                  yield return t;
               }
            }
         }
      }
      #endregion

      #region Parent
      /// <summary>
      /// Получает или задает родительский узел
      /// </summary>
      public new TableRowGroupData Parent {
         get { return (TableRowGroupData)base.parent; }
         set {
            // Assigning the current parent again does nothing, so SetParent runs only on a real
            // change.
            if (value == this.Parent) { return; }
            SetParent(value);
         }
      }
      #endregion

      #region Index
      /// <summary>
      /// Получает или задает дочерний узел по указаному индексу
      /// </summary>
      /// <param name="index">Индекс дочернего узла</param>
      public TableCellData this[int index] {
         get {
            // Valid range is 0 to Count-1; the check runs before the child storage is touched.
            if (index < 0 || index >= Count) { throw new ArgumentOutOfRangeException("index"); }
            return (TableCellData)children[index];
         }
         set {
            if (index < 0 || index >= Count) { throw new ArgumentOutOfRangeException("index"); }
            // Inserts the new cell at index, which pushes the old cell to index+1, then removes
            // the old cell. For example, cells A,B,C with [1]=X become A,X,B,C and then A,X,C. The
            // false flag differs from the true that Insert passes; the Replace event and the
            // Children notification are raised here after both steps.
            TableCellData prev = (TableCellData)children[index];
            InternalInsert(index, value, false);
            InternalRemove(prev, false);

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, prev));
            NotifyPropertyChanged("Children");
         }
      }

      /// <summary>
      /// Возвращает индекс дочернего узла
      /// </summary>
      /// <param name="item">Дочерний узел</param>
      public int IndexOf(TableCellData item) {
         return base.IndexOf(item);
      }

      /// <summary>
      /// Добавляет дочерний узел в указаный индекс
      /// </summary>
      /// <param name="item">Дочерний узел</param>
      public void Insert(int index, TableCellData item) {
         // Inserting at Count appends; the index range InternalInsert accepts is not checked here.
         InternalInsert(index, item, true);
      }
      #endregion

      #region Add, Remove
      /// <summary>
      /// Добавляет дочерний узел
      /// </summary>
      /// <param name="item">Дочерний узел</param>
      public void Add(TableCellData item) {
         // Always appends after the current last cell.
         Insert(this.Count, item);
      }

      /// <summary>
      /// Добавляет список дочерних элементов
      /// </summary>
      /// <param name="items">Добавляемые дочерние элементы</param>
      public void AddRange(params TableCellData[] items) {
         if (items == null) { return; }
         // Cells are added in array order; a null array adds nothing.
         Array.ForEach(items, Add);
      }

      /// <summary>
      /// Удаляет дочерний узел
      /// </summary>
      /// <param name="child">Дочерний узел</param>
      public new bool Remove(TableCellData child) {
         return base.Remove(child);
      }
      #endregion

      #region Contains
      /// <summary>
      /// Проверяет наличие дочернего узла
      /// </summary>
      /// <param name="child">Дочерний узел</param>
      /// <returns>True, если дочерний узел найдено иначе False</returns>
      public bool Contains(TableCellData child) {
         return base.Contains(child);
      }
      #endregion

      #region CopyTo
      public void CopyTo(TableCellData[] array, int arrayIndex) {
         if (children != null) {
            // With no child storage nothing is copied and the array is left untouched.
            children.CopyTo(array, arrayIndex);
         }
      }
      #endregion

      #region DeepClone
      public override object DeepClone() {
         // The clone starts with no parent; each cell is copied through its own DeepClone, so a
         // change to the clone does not reach the original cells.
         TableRowData tableRowData = new TableRowData();
         if (children != null) {
            foreach (TableCellData item in this.Children) {
               tableRowData.Add(item.DeepClone() as TableCellData);
            }
         }
         return tableRowData;
      }
      #endregion

      #region CreateXElement
      public override XElement CreateXElement() {
         XElement xmlElement = new XElement("TableRowData");
         // Each cell writes its own element, in stored order; a row without cells becomes an empty
         // TableRowData element.
         if (HasChildren) { children.ForEach(item => xmlElement.Add(item.CreateXElement())); }
         return xmlElement;
      }
      #endregion

      #region IEnumerable<TableCellData>
      public IEnumerator<TableCellData> GetEnumerator() {
         return this.Children.GetEnumerator();
      }
      #endregion

      #region IEnumerable
      IEnumerator IEnumerable.GetEnumerator() {
         return this.Children.GetEnumerator();
      }
      #endregion

      #region IDocumentVisitorVisitable
      /// <summary>
      /// Calls the visitor's TableRowData overload, which walks the cells.
      /// </summary>
      public override DocumentVisitorAction Accept(IDocumentVisitor visitor) {
         return visitor.Visit(this);
      }
      #endregion

      #region IXmlReadable
      public override void ReadXElement(XElement element) {
         List<ChildElementDefinition<TableCellData>> childs = new System.Collections.Generic.List<ChildElementDefinition<TableCellData>>();
         OnSpecifyChildElements(childs);

         // Elements with names not in the list are skipped silently. A matched cell is fully read
         // before Add attaches it, and break stops after the first matching definition. Existing
         // cells are not cleared, so reading into a non-empty row appends.
         foreach (var item in element.Elements()) {
            foreach (var child in childs) {
               if (item.Name == child.Name) {
                  TableCellData newItem = child.Create();
                  newItem.ReadXElement(item);
                  this.Add(newItem);
                  break;
               }
            }
         }
      }

      #endregion IXmlReadable
   }
}
