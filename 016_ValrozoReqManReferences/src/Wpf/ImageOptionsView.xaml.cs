namespace Valrozo.ReqMan.References.Wpf
{
    using System.Diagnostics.Contracts;

    /// <summary>
    /// Options page; the options form saves it through its view model's SaveCommand.
    /// </summary>
    public partial class ImageOptionsView
    {
        public ImageOptionsView(ImageOptionsViewModel viewModel)
        {
            Contract.Requires(viewModel != null, "viewModel is null.");

            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
