// Stand-in for DevExpress WPF (DevExpress.Xpf.Bars): links that place a bar item, named by
// BarItemName, on a bar or in a sub-item, and the merge position of a link.
namespace DevExpress.Xpf.Bars
{
    using System.Collections.ObjectModel;

    public class BarItemLink
    {
        public string BarItemName { get; set; }

        public int MergeOrder { get; set; }
    }

    public class BarButtonItemLink : BarItemLink
    {
    }

    public class BarCheckItemLink : BarItemLink
    {
    }

    public class BarSubItemLink : BarItemLink
    {
    }

    public class BarStaticItemLink : BarItemLink
    {
    }

    public class BarItemLinkCollection : ObservableCollection<BarItemLink>
    {
    }

    public class BarItemLinkMergeInfo
    {
        public BarItemLinkMergeInfo(BarItemLink link, int index)
        {
            Link = link;
            Index = index;
        }

        public BarItemLink Link { get; private set; }

        public int Index { get; private set; }
    }
}
