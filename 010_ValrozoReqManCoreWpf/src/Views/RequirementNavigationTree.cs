/*
 * Adapts the generic tree view to table-of-contents items, reading each node's children, key and
 * parent from the item's own Children, Id and Parent. Whenever the bound item collection is
 * replaced, the first level is expanded again. Whenever a non-null selected item is set, the
 * matching node is looked up and expanded, so selecting an entry also opens its branch.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Hardcodet.Wpf.GenericTreeView;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Core.Wpf.Views
{
    public class RequirementNavigationTree : CustomTreeViewBase<ITableOfContentItem>
    {
        public override ICollection<ITableOfContentItem> GetChildItems(ITableOfContentItem parent)
        {
            // The children are copied into a new list, so the collection handed to the tree is
            // separate from the item's own Children.
            return new List<ITableOfContentItem>(parent.Children);
        }

        public override string GetItemKey(ITableOfContentItem item)
        {
            return item.Id;
        }

        public override ITableOfContentItem GetParentItem(ITableOfContentItem item)
        {
            return item.Parent;
        }

        protected override void OnItemsPropertyChanged(IEnumerable<ITableOfContentItem> oldItems, IEnumerable<ITableOfContentItem> newItems)
        {
            base.OnItemsPropertyChanged(oldItems, newItems);

            // Runs after the base handler has rebuilt the nodes, so the expansion applies to the
            // new items.
            ExpandFirstLevel();
        }

        protected override void OnSelectedItemPropertyChanged(ITableOfContentItem newValue, ITableOfContentItem oldValue)
        {
            base.OnSelectedItemPropertyChanged(newValue, oldValue);

            if (newValue == null)
            {
                return;
            }

            // No node may match the item, for example when it is not part of the current tree; in
            // that case nothing is expanded.
            TreeViewItem newSelected = TryFindNode(newValue);

            if (newSelected == null)
            {
                return;
            }

            // When setting selected TOC item call expand this node
            newSelected.IsExpanded = true;
        }
    }
}
