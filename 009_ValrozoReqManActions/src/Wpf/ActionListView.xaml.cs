using System.Diagnostics.Contracts;
using System.Windows.Controls;
using DevExpress.Xpf.Printing;

namespace Valrozo.ReqMan.Actions.Wpf
{
    /// <summary>
    /// The action list: all actions of the project in the main workspace, the active
    /// requirement's actions in the assessment panel.
    /// </summary>
    public partial class ActionListView : UserControl
    {
        public ActionListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model becomes the DataContext, which ActionModule2 reads to make the list
        /// follow the active requirement.
        /// </summary>
        public ActionListView(ActionListViewModel model)
            : this()
        {
            Contract.Requires(model != null, "model is null.");
            DataContext = model;
        }

        private void PrintPreview_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var documentPreviewWindow = new DocumentPreviewWindow();
            var printableControlLink = new PrintableControlLink(TableView, ActionListViewModel.HeaderInfo)
            {
                Landscape = true,
                PaperKind = System.Drawing.Printing.PaperKind.A4
            };
            documentPreviewWindow.Model = new LinkPreviewModel(printableControlLink);
            printableControlLink.CreateDocument(true);
            documentPreviewWindow.Show();
        }
    }
}
