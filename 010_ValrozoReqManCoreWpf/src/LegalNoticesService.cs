using System;
using System.Diagnostics.Contracts;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Valrozo.ReqMan.Core.Wpf.Resources;
using Valrozo.ReqMan.Infrastructure;
using System.Windows;

namespace Valrozo.ReqMan.Core.Wpf
{
    /// <summary>
    /// Represents the service to display the legal notices form.
    /// </summary>
    public class LegalNoticesService
    {
        #region Constants

        /// <summary>
        /// This pack URI points to an image compiled into this assembly as a Resource. The path
        /// must match the project folder layout.
        /// </summary>
        private const string STR_IconUri = "pack://application:,,,/Valrozo.ReqMan.Core.Wpf;component/source/images/ticket.png";

        #endregion Constants

        #region Variables

        /// <summary>
        /// Represents a func delegate.
        /// </summary>
        private readonly Func<LegalNoticesView> getLegalNoticesView;

        #endregion Variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LegalNoticesService"/> class.
        /// </summary>
        /// <param name="getLegalNoticesView">Represents a func delegate.</param>
        public LegalNoticesService(Func<LegalNoticesView> getLegalNoticesView)
        {
            Contract.Requires(getLegalNoticesView != null, "getLegalNoticesView is null.");
            
            // Store values
            this.getLegalNoticesView = getLegalNoticesView;


            // The command is exposed so menus or buttons can bind to it and open the legal notices
            // dialog.
            ShowLegalNoticesFormCommand = new DelegateCommand(OnShowLegalNoticesFormCommandExecute);
        }

        #endregion Constructors

        #region Properties

        public DelegateCommand ShowLegalNoticesFormCommand { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets the minimum size of the edit item window.
        /// </summary>
        /// <returns>Returns the minimum window size.</returns>
        private static Size GetMinimumSizeOfEditItemWindow()
        {
            // These 600x400 values become the edit window's minimum size and also its initial
            // size, because EditWindow sizes itself to the minimums on load.
            return new Size(600, 400);
        }


        #endregion Methods

        #region Event handlers

        /// <summary>
        /// Represents the event handler raised when the <see cref="ShowLegalNoticesFormCommand"/> is executed.
        /// </summary>
        private void OnShowLegalNoticesFormCommandExecute()
        {
            ShowLegalNoticesForm();
        }

        /// <summary>
        /// Shows the legal notices form in an edit window.
        /// </summary>
        private void ShowLegalNoticesForm()
        {
            // Get minimum height from view (hack)
            var minSize = GetMinimumSizeOfEditItemWindow();

            // Get view
            var legalNoticesView = getLegalNoticesView();

            // Setup editWindowModel
            var editWindowModel = new EditWindowModel
                {
                    Title = LegalNotices.Licenses,
                    View = legalNoticesView,
                    MinWidth = minSize.Width,
                    MinHeight = minSize.Height,
                    WindowIconUri = STR_IconUri,
                    ShowCancelButton = false,
                    OnOkCallback = () => { }
                };

            // Setup and show editWindow
            var editWindow = new EditWindow(editWindowModel);
            // ShowDialog needs an owner that is already shown. The main window serves for
            // centering and modality.
            editWindow.Owner = Application.Current.MainWindow;
            // This call blocks until the dialog closes. Only OK is visible, and it raises
            // FinishEditingEvent, which closes the window.
            editWindow.ShowDialog();

            editWindow.Close();
        }

        #endregion Event handlers
    }
}
