// Stand-in for DevExpress WPF (DevExpress.Xpf.Printing): a printing link builds a document of a
// printable control (here a flow document with the title and one paragraph per row of a grid
// view), and the preview window shows the document of the link its model holds.
namespace DevExpress.Xpf.Printing
{
    using System.Drawing.Printing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using DevExpress.Xpf.Grid;

    public abstract class LinkBase
    {
        // A4 in device-independent units (1/96 inch).
        private const double A4Width = 793.7;
        private const double A4Height = 1122.5;

        public bool Landscape { get; set; }

        public PaperKind PaperKind { get; set; }

        public FlowDocument Document { get; private set; }

        public void CreateDocument(bool buildPagesInBackground)
        {
            FlowDocument document = BuildDocument();
            if (PaperKind == PaperKind.A4)
            {
                document.PageWidth = Landscape ? A4Height : A4Width;
                document.PageHeight = Landscape ? A4Width : A4Height;
            }

            Document = document;
        }

        protected abstract FlowDocument BuildDocument();
    }

    public class PrintableControlLink : LinkBase
    {
        private readonly DataViewBase view;
        private readonly string title;

        public PrintableControlLink(DataViewBase view, string title)
        {
            this.view = view;
            this.title = title;
        }

        protected override FlowDocument BuildDocument()
        {
            var document = new FlowDocument(new Paragraph(new Bold(new Run(title))));
            foreach (object row in view.Items)
            {
                document.Blocks.Add(new Paragraph(new Run(row == null ? string.Empty : row.ToString())));
            }

            return document;
        }
    }

    public class LinkPreviewModel
    {
        public LinkPreviewModel(LinkBase link)
        {
            Link = link;
        }

        public LinkBase Link { get; private set; }
    }

    public class DocumentPreviewWindow : Window
    {
        public LinkPreviewModel Model { get; set; }

        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);
            Content = new FlowDocumentReader { Document = Model == null ? null : Model.Link.Document };
        }
    }
}
