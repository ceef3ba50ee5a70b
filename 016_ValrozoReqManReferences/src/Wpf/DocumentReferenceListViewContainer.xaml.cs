namespace Valrozo.ReqMan.References.Wpf
{
    using System.Windows.Controls;

    /// <summary>
    /// The document list as a main workspace: its content region takes the DocumentReferenceListView.
    /// </summary>
    public partial class DocumentReferenceListViewContainer : UserControl
    {
        public DocumentReferenceListViewContainer()
        {
            InitializeComponent();
        }
    }
}
