// Stand-in for DevExpress WPF (DevExpress.Xpf.Bars.BarManager): holds the bar items and the bars
// of the content it wraps, and shows each bar as a plain WPF menu, tool bar or status bar, docked
// at its side or in the bar container control it names.
namespace DevExpress.Xpf.Bars
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;

    public class BarManager : DockPanel
    {
        public static readonly DependencyProperty ShowScreenTipsProperty =
            DependencyProperty.Register("ShowScreenTips", typeof(bool), typeof(BarManager), new PropertyMetadata(true));

        private readonly Dictionary<Bar, FrameworkElement> barControls = new Dictionary<Bar, FrameworkElement>();
        private bool barsShown;
        private int dockedBarCount;

        public BarManager()
        {
            Bars.CollectionChanged += Bars_CollectionChanged;
            // The items stand outside the element tree; like the bars' controls, they take the
            // manager's data context, so their bindings reach the view's model.
            Items.CollectionChanged += (sender, e) =>
            {
                foreach (BarItem item in e.NewItems ?? new BarItem[0])
                {
                    item.SetBinding(FrameworkContentElement.DataContextProperty, new Binding("DataContext") { Source = this });
                }
            };
            Loaded += (sender, e) => ShowBars();
        }

        public BarItemCollection Items { get; } = new BarItemCollection();

        public BarCollection Bars { get; } = new BarCollection();

        public bool ShowScreenTips
        {
            get { return (bool)GetValue(ShowScreenTipsProperty); }
            set { SetValue(ShowScreenTipsProperty, value); }
        }

        private void ShowBars()
        {
            if (barsShown)
            {
                return;
            }

            barsShown = true;
            foreach (Bar bar in Bars)
            {
                ShowBar(bar);
            }
        }

        private void Bars_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!barsShown)
            {
                return;
            }

            foreach (Bar bar in e.OldItems ?? new Bar[0])
            {
                FrameworkElement barControl;
                if (barControls.TryGetValue(bar, out barControl))
                {
                    var parent = (Panel)barControl.Parent;
                    if (parent == this)
                    {
                        dockedBarCount--;
                    }

                    parent.Children.Remove(barControl);
                    barControls.Remove(bar);
                }
            }

            foreach (Bar bar in e.NewItems ?? new Bar[0])
            {
                ShowBar(bar);
            }
        }

        private void ShowBar(Bar bar)
        {
            // A bar's controls are built once, when the bar is shown: links added to or removed
            // from bar.ItemLinks afterwards do not change it, unlike DevExpress, whose bars follow
            // their link collections. Only a sub-item's menu is rebuilt when its links change.
            ItemsControl barControl = bar.IsMainMenu ? new Menu() : bar.IsStatusBar ? (ItemsControl)new StatusBar() : new ToolBar { Header = bar.Caption };
            // Links keep their collection order, and this stub does no bar merging, so a link's
            // MergeOrder is never read, unlike DevExpress, which orders merged links by it.
            foreach (BarItemLink link in bar.ItemLinks)
            {
                FrameworkElement linkControl = CreateLinkControl(link, bar.IsMainMenu);
                if (linkControl != null)
                {
                    barControl.Items.Add(linkControl);
                }
            }

            barControls.Add(bar, barControl);
            BarDockInfo dockInfo = bar.DockInfo ?? new BarDockInfo();
            var container = dockInfo.ContainerName == null ? null : FindName(dockInfo.ContainerName) as BarContainerControl;
            if (container != null)
            {
                container.Children.Add(barControl);
                return;
            }

            // Docked bars go before the wrapped content, which stays the last child and fills the
            // rest.
            switch (dockInfo.ContainerType)
            {
                case BarContainerType.Bottom:
                    SetDock(barControl, Dock.Bottom);
                    break;
                case BarContainerType.Left:
                    SetDock(barControl, Dock.Left);
                    break;
                case BarContainerType.Right:
                    SetDock(barControl, Dock.Right);
                    break;
                default:
                    SetDock(barControl, Dock.Top);
                    break;
            }

            Children.Insert(dockedBarCount++, barControl);
        }

        /// <summary>
        /// The control of the linked item (none where no item has the link's name): a menu item in
        /// a menu or for a sub-item, else a button, a toggle button for a check item. Its caption,
        /// tool tip, visibility, check mark, command and command parameter follow the item's.
        /// </summary>
        private FrameworkElement CreateLinkControl(BarItemLink link, bool inMenu)
        {
            BarItem item = Items[link.BarItemName];
            if (item == null)
            {
                return null;
            }

            var subItem = item as BarSubItem;
            var checkItem = item as BarCheckItem;
            Control control;
            if (inMenu || subItem != null)
            {
                var menuItem = new MenuItem();
                menuItem.SetBinding(HeaderedItemsControl.HeaderProperty, Bind(item, "Content"));
                if (subItem != null)
                {
                    FillSubMenu(menuItem, subItem);
                    subItem.ItemLinks.CollectionChanged += (sender, e) => FillSubMenu(menuItem, subItem);
                }
                else
                {
                    menuItem.SetBinding(MenuItem.CommandProperty, Bind(item, "Command"));
                    menuItem.SetBinding(MenuItem.CommandParameterProperty, Bind(item, "CommandParameter"));
                    menuItem.Click += (sender, e) => item.OnItemClick(link);
                    if (checkItem != null)
                    {
                        menuItem.IsCheckable = true;
                        menuItem.SetBinding(MenuItem.IsCheckedProperty, Bind(checkItem, "IsChecked"));
                    }
                }

                control = menuItem;
            }
            else
            {
                ButtonBase button = checkItem == null ? new Button() : (ButtonBase)new ToggleButton();
                if (checkItem != null)
                {
                    button.SetBinding(ToggleButton.IsCheckedProperty, Bind(checkItem, "IsChecked"));
                }

                button.SetBinding(ContentControl.ContentProperty, Bind(item, "Content"));
                button.SetBinding(ButtonBase.CommandProperty, Bind(item, "Command"));
                button.SetBinding(ButtonBase.CommandParameterProperty, Bind(item, "CommandParameter"));
                button.Click += (sender, e) => item.OnItemClick(link);
                control = button;
            }

            control.SetBinding(ToolTipProperty, Bind(item, "ToolTip"));
            control.SetBinding(ToolTipService.IsEnabledProperty, Bind(this, "ShowScreenTips"));
            control.SetBinding(VisibilityProperty, new Binding("IsVisible") { Source = item, Converter = new BooleanToVisibilityConverter() });
            if (inMenu || subItem == null)
            {
                return control;
            }

            var menu = new Menu();
            menu.Items.Add(control);
            return menu;
        }

        private void FillSubMenu(MenuItem menuItem, BarSubItem subItem)
        {
            menuItem.Items.Clear();
            foreach (BarItemLink link in subItem.ItemLinks)
            {
                FrameworkElement linkControl = CreateLinkControl(link, true);
                if (linkControl != null)
                {
                    menuItem.Items.Add(linkControl);
                }
            }
        }

        private static Binding Bind(object source, string path)
        {
            return new Binding(path) { Source = source };
        }
    }
}
