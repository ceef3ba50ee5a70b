/*
 * A WPF user control that loads its markup when constructed and can optionally take a view model
 * as its data context.
 */
namespace Valrozo.ReqMan.References.Wpf
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class SelectExistingDocumentReferenceView : UserControl
    {
        public SelectExistingDocumentReferenceView()
        {
            this.InitializeComponent();
        }

        public SelectExistingDocumentReferenceView(SelectExistingDocumentReferenceViewModel model)
            : this()
        {
            // The this() chain runs InitializeComponent before the model becomes the binding
            // source.
            this.DataContext = model;
        }
    }
}
