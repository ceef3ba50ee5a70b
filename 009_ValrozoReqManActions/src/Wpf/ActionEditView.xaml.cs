/*
 * Edit view for one action; its DataContext holds the view model, which ViewModel hands out as
 * IEditItemViewModel.
 */
using System.Diagnostics.Contracts;
using System.Windows.Controls;
using Valrozo.ReqMan.Actions.Model;
using Valrozo.ReqMan.Core.Wpf;

namespace Valrozo.ReqMan.Actions.Wpf
{
    public partial class ActionEditView : UserControl, IEditItemView<ActionItem>
    {
        public ActionEditView()
        {
            InitializeComponent();
        }

        public ActionEditView(ActionEditViewModel viewModel)
            : this()
        {
            // The chained constructor has already run InitializeComponent, so the view model is
            // set on a view that is fully built.
            Contract.Requires(viewModel != null, "viewModel is null.");
            DataContext = viewModel;
        }

        public IEditItemViewModel<ActionItem> ViewModel
        {
            // Null when the DataContext is not an action edit view model.
            get { return DataContext as IEditItemViewModel<ActionItem>; }
        }
    }
}
