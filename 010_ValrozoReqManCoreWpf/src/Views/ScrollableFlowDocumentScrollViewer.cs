/*
 * A FlowDocumentScrollViewer that exposes the ScrollViewer inside its template, so the comments
 * view can scroll it to the top.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Valrozo.ReqMan.Core.Wpf.Views
{
    public class ScrollableFlowDocumentScrollViewer : FlowDocumentScrollViewer
    {
        private ScrollViewer scrollViewer;

        /// <summary>
        /// Get scrollbar.
        /// http://social.msdn.microsoft.com/Forums/en-US/wpf/thread/aee9bbcc-ec71-43fc-971c-571e44d0581f/
        /// </summary>
        public ScrollViewer ScrollViewer
        {
            get
            {
                if (scrollViewer == null)
                {
                    DependencyObject element = this;

                    // Walks down the first child at each level until it meets a ScrollViewer. A
                    // dead end returns null without caching, so a later call can retry once the
                    // template is applied.
                    while (true)
                    {
                        if (VisualTreeHelper.GetChildrenCount(element) > 0)
                        {
                            element = VisualTreeHelper.GetChild(element as Visual, 0);
                        }
                        else
                        {
                            return null;
                        }

                        if (element is ScrollViewer)
                        {
                            break;
                        }
                    }
                    // Cached once found, so later calls skip the walk.
                    scrollViewer = element as ScrollViewer;
                }

                return scrollViewer;
            }
        }
    }
}
