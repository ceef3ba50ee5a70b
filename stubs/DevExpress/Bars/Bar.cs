// Stand-in for DevExpress WPF (DevExpress.Xpf.Bars): a bar (main menu, tool bar or status bar)
// with its links and where it is docked, and the control that holds bars docked to it by name.
namespace DevExpress.Xpf.Bars
{
    using System.Collections.ObjectModel;
    using System.Windows.Controls;

    public class Bar
    {
        public string Caption { get; set; }

        public bool IsMainMenu { get; set; }

        public bool IsStatusBar { get; set; }

        public BarDockInfo DockInfo { get; set; }

        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
    }

    public enum BarContainerType
    {
        None,
        Top,
        Bottom,
        Left,
        Right
    }

    public class BarDockInfo
    {
        public BarContainerType ContainerType { get; set; }

        public string ContainerName { get; set; }
    }

    public class BarCollection : ObservableCollection<Bar>
    {
    }

    public class BarContainerControl : StackPanel
    {
    }
}
