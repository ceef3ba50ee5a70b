/*
 * Binds the main view to a supplied view model and, once the view has loaded, has that view model
 * preload its workspace views.
 */
using System;
using System.Windows;
using System.Diagnostics.Contracts;

namespace Valrozo.ReqMan.Core.Wpf.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView
    {
        public MainView()
        {
            InitializeComponent();
        }

        // view constructor
        public MainView(MainViewModel viewModel)
            : this()
        {
            Contract.Requires<ArgumentNullException>(viewModel != null, "viewModel is null.");

            DataContext = viewModel;
            // Preloading waits for Loaded rather than running in the constructor.
            Loaded += MainView_Loaded;
        }

        /// <summary>
        /// Relies on DataContext still holding the MainViewModel set in the constructor when Loaded
        /// fires.
        /// </summary>
        void MainView_Loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as MainViewModel).PreloadWorkspaceViews();
        }
    }
}
