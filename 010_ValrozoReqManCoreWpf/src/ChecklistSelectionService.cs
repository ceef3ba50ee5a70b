/*
 * Shows a modal window where the user picks a checklist and returns the chosen catalog entry.
 * Select builds the view from the injected factory and uses its DataContext as the view model. It
 * wraps both in an edit window owned by the application's main window and gives the view model a
 * way to enable or disable OK. The OK callback writes the captured result only when no project
 * with the entered name already exists at the entered location. As a result, Select returns null
 * after Cancel or after that warning.
 */
using System;
using System.Diagnostics.Contracts;
using System.Windows;
using Valrozo.ReqMan.Infrastructure;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Core.Wpf
{
    public class ChecklistSelectionService : ILibrarySelectionService
    {
        private const string STR_IconUri = "pack://application:,,,/Valrozo.ReqMan.Core.Wpf;component/source/images/document.png";
        private readonly IMessageBoxService messageBoxService;
        /// <summary>
        /// The view comes from a factory, so each Select call works on the view instance the
        /// factory returns.
        /// </summary>
        private readonly Func<ChecklistSelectionView> getChecklistSelectionView;

        public ChecklistSelectionService(
            Func<ChecklistSelectionView> getChecklistSelectionView,
            IMessageBoxService messageBoxService)
        {
            Contract.Requires(getChecklistSelectionView != null);
            Contract.Requires(messageBoxService != null);

            this.getChecklistSelectionView = getChecklistSelectionView;
            this.messageBoxService = messageBoxService;
        }

        public LibraryCatalogEntry Select()
        {
            LibraryCatalogEntry result = null;
            // Sets the window's minimum size to 750 by 450.
            var windowSize = new Size(750, 450);

            // Prepare View
            var view = getChecklistSelectionView();

            // Prepare Model
            var model = view.DataContext as ChecklistSelectionViewModel;

            // Prepare window
            var editWindow = new EditWindowModel
            {
                Title = ChecklistSelectionResource.WindowTitle,
                View = view,
                MinWidth = windowSize.Width,
                MinHeight = windowSize.Height,
                WindowIconUri = STR_IconUri,
                IsToolWindow = true,
                OnOkCallback = () =>
                {
                    // If a project with this name already exists at this location, a warning is
                    // shown and result is left null.
                    if (ChecklistSelectionViewModel.ProjectExists(model.Projectname, model.ProjectLocation))
                    {
                        messageBoxService.ShowWarning(
                            string.Format(ChecklistSelectionResource.ProjectAlreadyExitsMessage, model.Projectname));
                    }
                    else
                    {
                        // Writes the selection into the local captured by this lambda, which is
                        // how the choice leaves the dialog.
                        result = (view.DataContext as ChecklistSelectionViewModel).GetSelected();
                    }
                }, OnCancelCallback = () => {}
            };

            // Prepare edit window
            var window = new EditWindow(editWindow)
                             {
                                 Owner = Application.Current.MainWindow
                             };

            // Inject OK disabler into ViewModel
            model.SetOkEnabledAction = editWindow.SetIsOkEnabled;

            // Show
            window.ShowDialog();
            window.Close();

            // Null unless OK was pressed for a project name that does not yet exist at the chosen
            // location.
            return result;
        }
    }
}
