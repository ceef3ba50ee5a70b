// Stand-in for DevExpress WPF (DevExpress.Xpf.Grid): the views that show a grid's rows (a plain
// list box each) and the hit information that tells which row an element of the view belongs to.
namespace DevExpress.Xpf.Grid
{
    using System.Windows;
    using System.Windows.Controls;

    public abstract class DataViewBase : ListBox
    {
        public GridControl Grid { get; internal set; }
    }

    public abstract class GridViewBase : DataViewBase
    {
        /// <summary>
        /// The handle of the row that holds the element, or -1 where the element is in no row.
        /// </summary>
        protected int GetRowHandle(DependencyObject element)
        {
            DependencyObject container = element == null ? null : ContainerFromElement(this, element);
            return container == null ? -1 : ItemContainerGenerator.IndexFromContainer(container);
        }
    }

    public class TableView : GridViewBase
    {
        public TableViewHitInfo CalcHitInfo(DependencyObject element)
        {
            return new TableViewHitInfo(GetRowHandle(element));
        }
    }

    public class CardView : GridViewBase
    {
        public CardViewHitInfo CalcHitInfo(DependencyObject element)
        {
            return new CardViewHitInfo(GetRowHandle(element));
        }
    }

    public abstract class GridViewHitInfoBase
    {
        protected GridViewHitInfoBase(int rowHandle)
        {
            RowHandle = rowHandle;
        }

        public int RowHandle { get; private set; }

        public bool InRow
        {
            get { return RowHandle >= 0; }
        }
    }

    public class TableViewHitInfo : GridViewHitInfoBase
    {
        public TableViewHitInfo(int rowHandle)
            : base(rowHandle)
        {
        }
    }

    public class CardViewHitInfo : GridViewHitInfoBase
    {
        public CardViewHitInfo(int rowHandle)
            : base(rowHandle)
        {
        }
    }
}
