using System.Diagnostics.Contracts;
using System.Windows.Controls;

namespace Valrozo.ReqMan.Actions.Wpf
{
    /// <summary>
    /// The priorities of the project, shown from the action list.
    /// </summary>
    public partial class PrioritiesListView : UserControl
    {
        public PrioritiesListView()
        {
            InitializeComponent();
        }

        public PrioritiesListView(PrioritiesListViewModel model)
            : this()
        {
            Contract.Requires(model != null, "model is null.");
            DataContext = model;
        }
    }
}
