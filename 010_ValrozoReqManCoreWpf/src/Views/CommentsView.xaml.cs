/*
 * Code-behind for the comments panel: it binds to the view model, opens a hyperlink's context menu
 * when that link is clicked in the document, and scrolls back to the top whenever the view model
 * replaces its comments document.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;

namespace Valrozo.ReqMan.Core.Wpf.Views
{
    using System.Diagnostics.CodeAnalysis;

    public partial class CommentsView
    {
        public CommentsView(CommentsViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        private void FlowDocument_Click(object sender, RoutedEventArgs e)
        {
            var hyperlink = (e.OriginalSource as Hyperlink);
            // Clicks on anything other than a hyperlink that has a context menu are ignored.
            if (hyperlink == null || hyperlink.ContextMenu == null) return;

            hyperlink.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Set scrollbar to top
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CommentsDocument")
            {
                // The inner scroll viewer can only be found once the template has built its visual
                // tree; before that, the scroll is skipped.
                if (Viewer == null || Viewer.ScrollViewer == null)
                {
                    return;
                }
                Viewer.ScrollViewer.ScrollToTop();
            }
        }
    }
}
