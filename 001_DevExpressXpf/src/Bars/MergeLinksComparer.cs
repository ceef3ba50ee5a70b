/*
 * Orders link merge entries by their link's MergeOrder ascending, then by Index, giving a total
 * order for sorting.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Xpf.Bars
{
    public class MergeLinksComparer : IComparer<BarItemLinkMergeInfo>
    {
        int IComparer<BarItemLinkMergeInfo>.Compare(BarItemLinkMergeInfo link1, BarItemLinkMergeInfo link2)
        {
            if ((object)link1 == (object)link2)
                return 0;

            int result = link1.Link.MergeOrder.CompareTo(link2.Link.MergeOrder);
            if (result != 0)
                return result;

            // Ties fall to Index, so equal MergeOrder with Index 3 against 5 yields negative.
            return link1.Index.CompareTo(link2.Index);
        }
    }
}
