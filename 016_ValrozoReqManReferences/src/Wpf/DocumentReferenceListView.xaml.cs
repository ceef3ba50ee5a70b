/*
 * A WPF user control shows a list of document references and takes its view model as DataContext.
 * Files dragged over the grid are read from the file drop list. The drag shows a copy effect only
 * when at least one path is non-empty, and the drop passes the paths to the view model's drop
 * command. A print-preview button renders the table view as a landscape A4 document in a separate
 * preview window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Printing;

namespace Valrozo.ReqMan.References.Wpf
{
    /// <summary>
    /// Interaction logic for DocumentReferenceListView.xaml
    /// </summary>
    public partial class DocumentReferenceListView : UserControl
    {
        public DocumentReferenceListView()
        {
            InitializeComponent();
        }

        public DocumentReferenceListView(DocumentReferenceListViewModel model)
            : this()
        {
            Contract.Requires(model != null, "model is null.");
            DataContext = model;
        }

        /// <summary>
        /// Returns an empty sequence, not null, when the data is not a DataObject or holds no file
        /// drop list, so both drag handlers can enumerate it without checks.
        /// </summary>
        private static IEnumerable<string> GetFilesFromDragDropData(object data)
        {
            DataObject dataObject = data as DataObject;
            if (dataObject == null || !dataObject.ContainsFileDropList())
            {
                return Enumerable.Empty<string>();
            }

            return dataObject.GetFileDropList().OfType<string>();
        }

        private void bPrintPreview_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            var documentPreviewWindow = new DocumentPreviewWindow();
            var printableControlLink = new PrintableControlLink(TableView, "List of references")
            {
                Landscape = true,
                PaperKind = System.Drawing.Printing.PaperKind.A4
            };
            var linkPreviewModel = new LinkPreviewModel(printableControlLink);
            documentPreviewWindow.Model = linkPreviewModel;
            // The document is built from the table view before the window is shown, so the preview
            // has content to display.
            printableControlLink.CreateDocument(true);
            documentPreviewWindow.Show();
        }

        private void grid_DragOver(object sender, DragEventArgs e)
        {
            var filenames = GetFilesFromDragDropData(e.Data);
            bool isAcceptable = filenames.Any(filename => !String.IsNullOrEmpty(filename));
            e.Effects = isAcceptable ? DragDropEffects.Copy : DragDropEffects.None;
            // Marking the event handled keeps the chosen effect from being replaced by later
            // handling of the same event.
            e.Handled = true;
        }

        private void grid_Drop(object sender, DragEventArgs e)
        {
            var model = DataContext as DocumentReferenceListViewModel;
            // Expects DataContext to be a DocumentReferenceListViewModel, as set by the
            // constructor that takes a model.
            model.DropDocumentCommand.Execute(GetFilesFromDragDropData(e.Data));
        }
    }
}
