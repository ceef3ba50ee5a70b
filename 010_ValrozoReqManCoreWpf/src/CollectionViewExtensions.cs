namespace Valrozo.ReqMan.Core.Wpf
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Data;

    /// <summary>
    /// Wraps a list in a collection view that keeps a current item for the view to select.
    /// </summary>
    public static class CollectionViewExtensions
    {
        public static ListCollectionView ToListCollectionView<T>(this IList<T> list)
        {
            return new ListCollectionView((IList)list);
        }
    }
}
