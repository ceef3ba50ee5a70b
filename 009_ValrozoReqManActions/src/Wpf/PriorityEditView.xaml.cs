/*
 * Edit view for one priority; its DataContext holds the view model, which ViewModel returns as
 * IEditItemViewModel.
 */
using System.Diagnostics.Contracts;
using System.Windows.Controls;
using Valrozo.ReqMan.Actions.Model;
using Valrozo.ReqMan.Core.Wpf;

namespace Valrozo.ReqMan.Actions.Wpf
{
    public partial class PriorityEditView : UserControl, IEditItemView<Priority>
    {
        public PriorityEditView()
        {
            InitializeComponent();
        }

        public PriorityEditView(PriorityEditViewModel viewModel)
            : this()
        {
            // InitializeComponent has already run through this(), so the view model lands on a
            // finished view.
            Contract.Requires(viewModel != null, "viewModel is null.");
            DataContext = viewModel;
        }

        public IEditItemViewModel<Priority> ViewModel
        {
            // Null when the DataContext is not a priority edit view model.
            get { return DataContext as IEditItemViewModel<Priority>; }
        }
    }
}
