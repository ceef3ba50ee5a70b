namespace Valrozo.ReqMan.Core.Wpf
{
    using System.Collections.Specialized;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// The options form: a tab per options page of the OptionsViewTabControl region.
    /// </summary>
    public partial class OptionFormView
    {
        private readonly OptionFormViewModel viewModel;

        public OptionFormView(OptionFormViewModel viewModel)
        {
            Contract.Requires(viewModel != null, "viewModel is null.");

            InitializeComponent();
            this.viewModel = viewModel;
            DataContext = viewModel;
            ((INotifyCollectionChanged)guiOptionPages.Items).CollectionChanged += OptionPages_CollectionChanged;
        }

        /// <summary>
        /// Each page that joins the region lends its view model's SaveCommand to the form's
        /// SaveAllOptionsCommand, so OK saves every page.
        /// </summary>
        private void OptionPages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
            {
                return;
            }

            foreach (var page in e.NewItems.OfType<FrameworkElement>().Where(page => page.DataContext != null))
            {
                var saveCommandProperty = page.DataContext.GetType().GetProperty("SaveCommand");
                var saveCommand = saveCommandProperty == null ? null : saveCommandProperty.GetValue(page.DataContext, null) as ICommand;
                if (saveCommand != null)
                {
                    viewModel.SaveAllOptionsCommand.RegisterCommand(saveCommand);
                }
            }
        }
    }
}
