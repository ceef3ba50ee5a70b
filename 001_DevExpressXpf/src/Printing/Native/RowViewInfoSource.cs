/*
 * Wraps a caller-supplied factory that produces a RowViewInfo on demand, and defines an attached
 * property linking any DependencyObject to a VisualBrick. The factory is checked for null at
 * construction, so GetRowViewInfo can call it without a check.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.XtraPrinting;

namespace DevExpress.Xpf.Printing.Native {
    public class RowViewInfoSource {
        /// <summary>
        /// The default is null, so an element has no associated brick until SetAssociatedBrick is
        /// called on it.
        /// </summary>
        public static readonly DependencyProperty AssociatedBrickProperty =
            DependencyProperty.RegisterAttached("AssociatedBrick", typeof(VisualBrick), typeof(RowViewInfoSource), new PropertyMetadata(null));
        private Func<bool, RowViewInfo> getRowViewInfo;
        public static VisualBrick GetAssociatedBrick(DependencyObject obj) {
            return (VisualBrick)obj.GetValue(AssociatedBrickProperty);
        }
        public static void SetAssociatedBrick(DependencyObject obj, VisualBrick value) {
            obj.SetValue(AssociatedBrickProperty, value);
        }
        /// <summary>
        /// The flag passes unchanged to the factory given at construction.
        /// </summary>
        public RowViewInfo GetRowViewInfo(bool allowContentReuse) {
            return this.getRowViewInfo(allowContentReuse);
        }
        public RowViewInfoSource(Func<bool, RowViewInfo> getRowViewInfo) {
            if(getRowViewInfo == null)
                throw new ArgumentNullException("getRowViewInfo");
            this.getRowViewInfo = getRowViewInfo;
        }
    }
}
