namespace Valrozo.ReqMan.Core.Wpf
{
    using System.Diagnostics.Contracts;

    /// <summary>
    /// Shows the licence agreement and the third-party licences, both HTML read by the view model.
    /// </summary>
    public partial class LegalNoticesView
    {
        public LegalNoticesView(LegalNoticesViewModel viewModel)
        {
            Contract.Requires(viewModel != null, "viewModel is null.");

            InitializeComponent();
            DataContext = viewModel;
            // The browsers take HTML only by a call, not through a binding, once they are shown.
            Loaded += (sender, e) =>
                {
                    guiEula.NavigateToString(viewModel.Eula);
                    guiThirdPartyLicenses.NavigateToString(viewModel.ThirdPartyLicenses);
                };
        }
    }
}
