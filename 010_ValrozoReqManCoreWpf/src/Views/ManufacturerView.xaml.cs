namespace Valrozo.ReqMan.Core.Wpf.Views
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls;

    public partial class ManufacturerView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ManufacturerView"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="viewModel"/> is null.</exception>
        public ManufacturerView(ManufacturerViewModel viewModel)
        {
            // Checked before InitializeComponent so a missing view model fails before any control
            // is built.
            if (viewModel == null)
                throw new ArgumentNullException("viewModel", "viewModel is null.");

            this.InitializeComponent();
            // Bindings such as BusinessName resolve against this view model once it is set.
            this.DataContext = viewModel;
        }
    }
}
