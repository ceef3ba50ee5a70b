/*
 * Builds a WPF tree view of document parts on the generic tree base. It tells the base how to find
 * children, parents and a unique key for each part. It raises ItemDoubleClicked for the selected
 * node's part. It also expands the first level whenever the item source is replaced, and expands
 * the node of each newly selected part.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using Hardcodet.Wpf.GenericTreeView;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Core.Wpf.Views
{
    public class DocumentTree : CustomTreeViewBase<IDocumentPart>
    {
        public event EventHandler<ItemDoubleClickedEventArgs> ItemDoubleClicked;

        public override ICollection<IDocumentPart> GetChildItems(IDocumentPart parent)
        {
            // Copies the children into a new list, so the tree holds its own collection rather
            // than the part's.
            return new List<IDocumentPart>(parent.Children);
        }

        public override string GetItemKey(IDocumentPart item)
        {
            // Tree nodes are keyed by Id, so parts sharing an Id cannot be told apart.
            return item.Id;
        }

        public override IDocumentPart GetParentItem(IDocumentPart item)
        {
            return item.Parent;
        }

        protected override TreeViewItem CreateTreeViewItem(IDocumentPart item)
        {
            var createTreeViewItem = base.CreateTreeViewItem(item);
            // Each node gets its double-click handler when the base creates it.
            createTreeViewItem.MouseDoubleClick += createTreeViewItem_MouseDoubleClick;
            return createTreeViewItem;
        }

        private void createTreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = sender as TreeViewItem;
            // Other items can receive the same double click, so the IsSelected check lets only the
            // selected node raise the event.
            if (item != null && item.IsSelected)
            {
                var documentPart = item.Header as IDocumentPart;
                if (documentPart != null)
                {
                    OnItemDoubleClicked(new ItemDoubleClickedEventArgs(documentPart));
                }
            }
        }

        protected virtual void OnItemDoubleClicked(ItemDoubleClickedEventArgs e)
        {
            // Copies the delegate to a local, so a handler removed between the null check and the
            // call cannot cause a null call.
            var handler = ItemDoubleClicked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        ///     Expand ALL first level sub items when the source changed
        /// </summary>
        protected override void OnItemsPropertyChanged(
            IEnumerable<IDocumentPart> oldItems, IEnumerable<IDocumentPart> newItems)
        {
            // Calls the base first so the nodes exist before ExpandFirstLevel runs.
            base.OnItemsPropertyChanged(oldItems, newItems);
            ExpandFirstLevel();
        }

        protected override void OnSelectedItemPropertyChanged(
            IDocumentPart newValue, IDocumentPart oldValue)
        {
            // Do Base
            base.OnSelectedItemPropertyChanged(newValue, oldValue);

            // Expand node corresponded
            if (newValue == null)
            {
                return;
            }

            // Find node corresponded
            var node = TryFindNode(newValue);
            if (node == null)
            {
                return;
            }

            node.IsExpanded = true;
        }
    }
}
