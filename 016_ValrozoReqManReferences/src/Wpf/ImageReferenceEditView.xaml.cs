/*
 * Code-behind of the image reference editor: the parameterless constructor only builds the XAML
 * content, the other also sets the given view model as DataContext, which ViewModel reads back.
 */
using System.Diagnostics.Contracts;
using Valrozo.ReqMan.Core.Wpf;
using Valrozo.ReqMan.References.Model;

namespace Valrozo.ReqMan.References.Wpf
{
    public partial class ImageReferenceEditView : IEditItemView<ReferenceItem>
    {
        public ImageReferenceEditView()
        {
            InitializeComponent();
        }

        public ImageReferenceEditView(ImageReferenceEditViewModel viewModel)
            : this()
        {
            Contract.Requires(viewModel != null, "viewmodel is null.");
            DataContext = viewModel;
        }

        public IEditItemViewModel<ReferenceItem> ViewModel
        {
            // The "as" cast gives null when no DataContext was set, as after the parameterless
            // constructor, or when it is of another type.
            get { return DataContext as IEditItemViewModel<ReferenceItem>; }
        }
    }
}
