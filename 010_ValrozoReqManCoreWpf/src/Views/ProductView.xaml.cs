/*
 * Shows the product editor bound to the ProductViewModel given by the caller, which becomes its
 * DataContext.
 */
namespace Valrozo.ReqMan.Core.Wpf.Views
{
    using System;

    public partial class ProductView
    {
        public ProductView(ProductViewModel viewModel)
        {
            if (viewModel == null)
                throw new ArgumentNullException("viewModel", "viewModel is null.");

            this.InitializeComponent();
            this.DataContext = viewModel;
        }
    }
}
