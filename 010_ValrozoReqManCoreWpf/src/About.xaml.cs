/*
 * Shows an AboutModel as a modal dialog owned by the application's main window, exposed to callers
 * through IAboutForm, and closes when its left-button-up handler runs.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valrozo.ReqMan.Infrastructure.UI;

namespace Valrozo.ReqMan.Core.Wpf
{
    public partial class About : IAboutForm
    {
        public About(AboutModel viewModel)
        {
            // The check comes before InitializeComponent, so a null model throws before any window
            // content is built.
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel", "viewModel is null.");
            }

            InitializeComponent();

            Owner = Application.Current.MainWindow;
            DataContext = viewModel;
        }

        bool? IAboutForm.ShowDialog()
        {
            return ShowDialog();
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Closing here ends the modal ShowDialog call, which then returns to the caller.
            Close();
        }
    }
}
