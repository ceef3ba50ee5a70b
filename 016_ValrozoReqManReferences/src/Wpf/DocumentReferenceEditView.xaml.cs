/*
 * Edits one document reference. The constructor that takes a view model binds it as DataContext,
 * and ViewModel reads it back.
 */
using System.Diagnostics.Contracts;
using Valrozo.ReqMan.Core.Wpf;
using Valrozo.ReqMan.References.Model;

namespace Valrozo.ReqMan.References.Wpf
{
    public partial class DocumentReferenceEditView : IEditItemView<ReferenceItem>
    {
        public DocumentReferenceEditView()
        {
            InitializeComponent();
        }

        public DocumentReferenceEditView(DocumentReferenceEditViewModel viewModel)
            : this()
        {
            Contract.Requires(viewModel != null, "viewmodel is null.");
            DataContext = viewModel;
        }

        public IEditItemViewModel<ReferenceItem> ViewModel
        {
            // The as cast gives null when DataContext is unset or of another type, for example
            // after the parameterless constructor.
            get { return DataContext as IEditItemViewModel<ReferenceItem>; }
        }
    }
}
