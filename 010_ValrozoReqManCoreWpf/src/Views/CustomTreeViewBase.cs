using System.Windows.Controls;
using Hardcodet.Wpf.GenericTreeView;

namespace Valrozo.ReqMan.Core.Wpf.Views
{
    /// <summary>
    /// Tree view base of the application's trees: finds the node of an item and opens the first
    /// level of the tree.
    /// </summary>
    public abstract class CustomTreeViewBase<T> : TreeViewBase<T> where T : class
    {
        /// <summary>
        /// Expands every top-level node, so the children of the top-level items show.
        /// </summary>
        public void ExpandFirstLevel()
        {
            foreach (TreeViewItem node in Tree.Items)
            {
                node.IsExpanded = true;
            }
        }

        /// <summary>
        /// The node of the item, or null when the tree holds none for it.
        /// </summary>
        public TreeViewItem TryFindNode(T item)
        {
            return FindNode(item);
        }
    }
}
