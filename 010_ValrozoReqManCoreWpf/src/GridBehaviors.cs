/*
 * Lets XAML bind a command to double-clicks on a DevExpress grid view. Setting the attached
 * DoubleClickToEditCommand property on a GridViewBase subscribes one shared static
 * MouseDoubleClick handler to it. On a double-click, the handler dispatches on the view type and
 * hit-tests the clicked element. When that element lies in a data row, it executes the command
 * with that row's object as the parameter. The command is read from the view at click time, so the
 * subscription only tracks whether a command is set.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;


namespace Valrozo.ReqMan.Core.Wpf
{
    public static class GridBehaviors
    {
        public static ICommand GetDoubleClickToEditCommand(DependencyObject element)
        {
            return (ICommand)(element.GetValue(DoubleClickToEditCommandProperty));
        }

        public static void SetDoubleClickToEditCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(DoubleClickToEditCommandProperty, value);
        }

        public static readonly DependencyProperty DoubleClickToEditCommandProperty =
            DependencyProperty.RegisterAttached("DoubleClickToEditCommand", typeof(ICommand), typeof(GridBehaviors),
            new PropertyMetadata(null, OnDoubleClickToEditCommandPropertyChanged));

        /// <summary>
        /// Unsubscribing before subscribing keeps exactly one handler per view when one command
        /// replaces another, and setting null only unsubscribes. Targets that are not a
        /// GridViewBase are ignored.
        /// </summary>
        private static void OnDoubleClickToEditCommandPropertyChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            GridViewBase gridViewBase = obj as GridViewBase;
            if (gridViewBase == null)
                return;

            ICommand oldCommand = args.OldValue as ICommand;
            if (oldCommand != null)
            {
                gridViewBase.MouseDoubleClick -= TableView_MouseDoubleClick;
            }

            ICommand newCommand = args.NewValue as ICommand;
            if (newCommand != null)
            {
                gridViewBase.MouseDoubleClick += TableView_MouseDoubleClick;
            }
        }

        private static void HandleDoubleClickInTableView(Object sender, MouseButtonEventArgs e)
        {
            TableView tvb = sender as TableView;

            TableViewHitInfo hitInfo = tvb.CalcHitInfo(e.OriginalSource as DependencyObject);
            // Negative row handles are skipped, so only rows with a handle of zero or above pass
            // their object to the command.
            if (hitInfo.InRow && hitInfo.RowHandle >= 0)
            {
                var row = tvb.Grid.GetRow(hitInfo.RowHandle);
                if (row != null)
                {
                    ICommand doubleClickCommand = tvb.GetValue(DoubleClickToEditCommandProperty) as ICommand;
                    if (doubleClickCommand != null)
                    {
                        doubleClickCommand.Execute(row);
                    }
                }
            }
        }

        private static void HandleDoubleClickInCardView(Object sender, MouseButtonEventArgs e)
        {
            CardView tvb = sender as CardView;

            // Same row lookup as the table view path, but through CardViewHitInfo.
            CardViewHitInfo hitInfo = tvb.CalcHitInfo(e.OriginalSource as DependencyObject);
            if (hitInfo.InRow && hitInfo.RowHandle >= 0)
            {
                var row = tvb.Grid.GetRow(hitInfo.RowHandle);

                if (row != null)
                {
                    ICommand doubleClickCommand = tvb.GetValue(DoubleClickToEditCommandProperty) as ICommand;
                    if (doubleClickCommand != null)
                    {
                        doubleClickCommand.Execute(row);
                    }
                }
            }
        }

        /// <summary>
        /// TableView and CardView use separate hit-info types, which is why this handler dispatches
        /// by type. Any other GridViewBase subclass with the property set gets an
        /// InvalidOperationException on double-click.
        /// </summary>
        private static void TableView_MouseDoubleClick(Object sender, MouseButtonEventArgs e)
        {
            if (sender is TableView)
            {
                HandleDoubleClickInTableView(sender, e);
                return;
            }

            if (sender is CardView)
            {
                HandleDoubleClickInCardView(sender, e);
                return;
            }

            throw new InvalidOperationException("Sender has unsupported type");
        }
    }
}
