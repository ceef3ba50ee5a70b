namespace Valrozo.ReqMan.Core.Wpf
{
    using System.Diagnostics.Contracts;

    /// <summary>
    /// The checklists of the library to start a new project from, with the project's name and
    /// folder.
    /// </summary>
    public partial class ChecklistSelectionView
    {
        public ChecklistSelectionView(ChecklistSelectionViewModel viewModel)
        {
            Contract.Requires(viewModel != null, "viewModel is null.");

            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
