// Stand-in for Hardcodet's GenericTreeView (Hardcodet.Wpf.GenericTreeView.TreeViewBase<T>): a WPF
// tree view over typed items, which a subclass describes by key, children and parent; the tree
// is rebuilt when Items changes and its selection follows SelectedItem both ways.
namespace Hardcodet.Wpf.GenericTreeView
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    public abstract class TreeViewBase<T> : UserControl where T : class
    {
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register(
            "Items", typeof(IEnumerable<T>), typeof(TreeViewBase<T>),
            new PropertyMetadata(null, (element, e) => ((TreeViewBase<T>)element).OnItemsPropertyChanged((IEnumerable<T>)e.OldValue, (IEnumerable<T>)e.NewValue)));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(T), typeof(TreeViewBase<T>),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (element, e) => ((TreeViewBase<T>)element).OnSelectedItemPropertyChanged((T)e.NewValue, (T)e.OldValue)));

        private readonly Dictionary<string, TreeViewItem> nodes = new Dictionary<string, TreeViewItem>();

        protected TreeViewBase()
        {
            Tree = new TreeView();
            Tree.SelectedItemChanged += (sender, e) =>
                {
                    var node = e.NewValue as TreeViewItem;
                    SelectedItem = node == null ? null : node.Header as T;
                };
            Content = Tree;
        }

        public TreeView Tree { get; }

        public IEnumerable<T> Items
        {
            get { return (IEnumerable<T>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        public T SelectedItem
        {
            get { return (T)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public abstract string GetItemKey(T item);

        public abstract ICollection<T> GetChildItems(T parent);

        public abstract T GetParentItem(T item);

        public void ExpandAll()
        {
            foreach (TreeViewItem node in nodes.Values)
            {
                node.IsExpanded = true;
            }
        }

        public void CollapseAll()
        {
            foreach (TreeViewItem node in nodes.Values)
            {
                node.IsExpanded = false;
            }
        }

        /// <summary>
        /// The node of the item (by its key), or null where the tree has none.
        /// </summary>
        protected TreeViewItem FindNode(T item)
        {
            TreeViewItem node;
            return item != null && nodes.TryGetValue(GetItemKey(item), out node) ? node : null;
        }

        /// <summary>
        /// The node of one item, without its children; its header is the item.
        /// </summary>
        protected virtual TreeViewItem CreateTreeViewItem(T item)
        {
            return new TreeViewItem { Header = item };
        }

        /// <summary>
        /// Builds the nodes of the new items and their descendants, and selects the selected item
        /// again.
        /// </summary>
        protected virtual void OnItemsPropertyChanged(IEnumerable<T> oldItems, IEnumerable<T> newItems)
        {
            nodes.Clear();
            Tree.Items.Clear();
            foreach (T item in newItems ?? new T[0])
            {
                Tree.Items.Add(BuildNode(item));
            }

            OnSelectedItemPropertyChanged(SelectedItem, null);
        }

        /// <summary>
        /// Selects the item's node, with its ancestors expanded, or clears the selection.
        /// </summary>
        protected virtual void OnSelectedItemPropertyChanged(T newValue, T oldValue)
        {
            TreeViewItem node = FindNode(newValue);
            if (node == null)
            {
                var selectedNode = Tree.SelectedItem as TreeViewItem;
                if (newValue == null && selectedNode != null)
                {
                    selectedNode.IsSelected = false;
                }

                return;
            }

            for (T parent = GetParentItem(newValue); parent != null; parent = GetParentItem(parent))
            {
                TreeViewItem parentNode = FindNode(parent);
                if (parentNode != null)
                {
                    parentNode.IsExpanded = true;
                }
            }

            node.IsSelected = true;
        }

        private TreeViewItem BuildNode(T item)
        {
            TreeViewItem node = CreateTreeViewItem(item);
            nodes[GetItemKey(item)] = node;
            foreach (T child in GetChildItems(item) ?? new T[0])
            {
                node.Items.Add(BuildNode(child));
            }

            return node;
        }
    }
}
