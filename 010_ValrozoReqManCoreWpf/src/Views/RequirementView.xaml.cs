namespace Valrozo.ReqMan.Core.Wpf.Views
{
    using System;

    /// <summary>
    /// The active section as a tree of its parts, with the selected part's text, its verdict and
    /// the section's check level.
    /// </summary>
    public partial class RequirementView
    {
        public RequirementView(RequirementViewModel viewModel)
        {
            if (viewModel == null)
                throw new ArgumentNullException("viewModel", "viewModel is null.");

            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
