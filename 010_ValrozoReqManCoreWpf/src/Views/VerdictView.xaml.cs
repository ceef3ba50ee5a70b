namespace Valrozo.ReqMan.Core.Wpf.Views
{
    /// <summary>
    /// Interaction logic for VerdictView.xaml
    /// </summary>
    public partial class VerdictView
    {
        /// <summary>
        /// The view model comes from the constructor; the view keeps no other state.
        /// </summary>
        public VerdictView(VerdictViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
        }
    }
}
