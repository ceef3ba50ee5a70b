/*
 * Hosts the edit form for a reference type; the view-model constructor first loads the XAML, then
 * sets the data context that ViewModel reads back.
 */
using System.Diagnostics.Contracts;
using Valrozo.ReqMan.Core.Wpf;
using Valrozo.ReqMan.References.Model;

namespace Valrozo.ReqMan.References.Wpf
{
    public partial class DocumentCategoryEditView : IEditItemView<ReferenceType>
    {
        public DocumentCategoryEditView()
        {
            InitializeComponent();
        }

        public DocumentCategoryEditView(DocumentCategoryEditViewModel viewModel)
            : this()
        {
            Contract.Requires(viewModel != null, "viewmodel is null.");
            DataContext = viewModel;
        }

        public IEditItemViewModel<ReferenceType> ViewModel
        {
            // Yields null when no data context is set or when it does not implement the edit
            // view-model interface.
            get { return DataContext as IEditItemViewModel<ReferenceType>; }
        }
    }
}
