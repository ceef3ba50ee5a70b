using System;
using System.Diagnostics.Contracts;
using System.Windows;
using Valrozo.ReqMan.Infrastructure;

namespace Valrozo.ReqMan.Core.Wpf
{
    /// <summary>
    /// Asks for the name and folder of a project in an edit window; OK stays disabled until both
    /// name a folder that does not exist yet.
    /// </summary>
    public class RequestNewProjectFileInfoService : IRequestNewProjectFileInfoService
    {
        private const string STR_IconUri = "pack://application:,,,/Valrozo.ReqMan.Core.Wpf;component/source/images/document.png";
        private readonly Func<RequestNewProjectFileView> getRequestNewProjectFileView;

        public RequestNewProjectFileInfoService(Func<RequestNewProjectFileView> getRequestNewProjectFileView)
        {
            Contract.Requires(getRequestNewProjectFileView != null);

            this.getRequestNewProjectFileView = getRequestNewProjectFileView;
        }

        /// <summary>
        /// Returns null when the dialog is cancelled.
        /// </summary>
        public ProjectFileInfo Show(ProjectFileInfo projectFileInfo)
        {
            ProjectFileInfo result = null;
            var view = getRequestNewProjectFileView();
            var model = (RequestNewProjectFileViewModel)view.DataContext;

            var windowModel = new EditWindowModel
            {
                Title = RequestNewProjectFileResource.WindowTitle,
                View = view,
                MinWidth = 450,
                MinHeight = 160,
                WindowIconUri = STR_IconUri,
                IsToolWindow = true,
                OnOkCallback = () => { result = model.GetProjectFileInfo(); },
                OnCancelCallback = () => { }
            };

            // The proposal fills the fields after the validation is wired, so OK starts in the
            // state the proposal deserves.
            model.SetOkEnabledAction = windowModel.SetIsOkEnabled;
            model.SetProjectFileInfo(projectFileInfo);

            var window = new EditWindow(windowModel) { Owner = Application.Current.MainWindow };
            window.ShowDialog();
            window.Close();

            return result;
        }
    }
}
