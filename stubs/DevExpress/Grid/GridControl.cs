// Stand-in for DevExpress WPF (DevExpress.Xpf.Grid.GridControl): shows its ItemsSource through its
// view (a table view unless another is set) and hands out rows by row handle, here the row's index.
namespace DevExpress.Xpf.Grid
{
    using System;
    using System.Collections;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    public class GridControl : ContentControl
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(GridControl));

        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof(DataViewBase), typeof(GridControl), new PropertyMetadata(null, OnViewChanged));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataViewBase View
        {
            get { return (DataViewBase)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        /// <summary>
        /// The row at the handle, or null where no row has it.
        /// </summary>
        public object GetRow(int rowHandle)
        {
            if (View == null || rowHandle < 0 || rowHandle >= View.Items.Count)
            {
                return null;
            }

            return View.Items[rowHandle];
        }

        /// <summary>
        /// Reads the rows from the items source again.
        /// </summary>
        public void RefreshData()
        {
            if (View != null)
            {
                View.Items.Refresh();
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (View == null)
            {
                View = new TableView();
            }
        }

        private static void OnViewChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridControl)element;
            var oldView = e.OldValue as DataViewBase;
            if (oldView != null)
            {
                oldView.Grid = null;
                BindingOperations.ClearBinding(oldView, ItemsControl.ItemsSourceProperty);
            }

            var newView = e.NewValue as DataViewBase;
            if (newView != null)
            {
                newView.Grid = grid;
                newView.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ItemsSource") { Source = grid });
            }

            grid.Content = newView;
        }
    }
}
