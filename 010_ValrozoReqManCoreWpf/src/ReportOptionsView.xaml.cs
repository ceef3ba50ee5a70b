/*
 * Code-behind for a WPF report-options view: the constructor taking a view model builds the XAML
 * parts and makes the model the DataContext, and double-clicking a panel bound to an OptionalBlock
 * flips that block's selection.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Input;

using Valrozo.ReqMan.Reporting;

namespace Valrozo.ReqMan.Core.Wpf
{
    /// <summary>
    /// Interaction logic for ReportOptionsView.xaml
    /// </summary>
    public partial class ReportOptionsView
    {

        #region Data members

        #endregion

        #region Constructors

        public ReportOptionsView()
        {
            InitializeComponent();
        }

        public ReportOptionsView(ReportOptionsViewModel viewModel)
            : this()
        {
            // A null model throws before DataContext is touched.
            if (viewModel == null)
                throw new ArgumentNullException("viewModel", "viewModel is null.");
            DataContext = viewModel;
        }

        #endregion

        #region Event handlers

        private void Part_MouseDoubleClick(Object sender, MouseButtonEventArgs e)
        {
            // Any other sender, or a panel not bound to an OptionalBlock, is ignored without
            // error.
            StackPanel source = sender as StackPanel;
            if (source == null) return;
            OptionalBlock block = source.DataContext as OptionalBlock;
            if (block == null) return;

            block.Selected = !block.Selected;
        }

        #endregion

    }

}
