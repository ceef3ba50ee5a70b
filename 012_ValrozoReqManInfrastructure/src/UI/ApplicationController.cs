/*
 * Exposes four Prism commands for application-level actions: showing the about box, opening the
 * help file, showing the options form and showing the registration form. The constructor creates
 * all four commands once. Each command's handler resolves its form or service from the Unity
 * container only when it runs, so each run gets whatever instance the container's registration
 * gives. Only the help command has a can-execute check, and it depends on the help file existing
 * on disk.
 */
namespace Valrozo.ReqMan.Infrastructure.UI {
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;
    using Microsoft.Practices.Prism.Commands;
    using Unity;
    using Valrozo.ReqMan.Infrastructure.UI.Properties;
    using Valrozo.ReqMan.Infrastructure.UI.Resources;
    using Valrozo.ReqMan.Infrastructure.UI.Source.Controllers;

    public class ApplicationController : IApplicationController {
        IUnityContainer container;
        public ApplicationController(IUnityContainer container) {
            this.container = container;

            this.ShowAboutWindowCommand = new DelegateCommand<EmptyCommandParameter>(this.OnShowAboutWindowCommandExecute);
            // The can-execute delegate is what the UI queries to enable or disable help, so help
            // is unavailable whenever the file at PathHelper.HelpPath is missing.
            this.ShowHelpCommand = new DelegateCommand<EmptyCommandParameter>(this.OnShowHelpCommandExecute, this.OnShowHelpCommandCanExecute);
            this.ShowOptionFormCommand = new DelegateCommand<EmptyCommandParameter>(this.OnShowOptionFormCommandExecute);
            this.ShowRegistrationFormCommand = new DelegateCommand<EmptyCommandParameter>(this.OnShowRegistrationFormCommandExecute);
        }

        public DelegateCommand<EmptyCommandParameter> ShowAboutWindowCommand { get; private set; }
        public DelegateCommand<EmptyCommandParameter> ShowHelpCommand { get; private set; }
        public DelegateCommand<EmptyCommandParameter> ShowOptionFormCommand { get; private set; }
        public DelegateCommand<EmptyCommandParameter> ShowRegistrationFormCommand { get; private set; }

        private void OnShowAboutWindowCommandExecute(EmptyCommandParameter obj) {
            container.Resolve<IAboutForm>().ShowDialog();
        }

        private bool OnShowHelpCommandCanExecute(EmptyCommandParameter obj) {
            return File.Exists(PathHelper.HelpPath);
        }

        private void OnShowHelpCommandExecute(EmptyCommandParameter obj) {
            // Execute can be invoked without a prior can-execute query, and the file may be
            // removed between the two, so existence is checked again here.
            if (!File.Exists(PathHelper.HelpPath)) {
                return;
            }

            // Disposing the Process object releases only this object's resources; the program that
            // opened the help file keeps running.
            using (Process process = new Process()) {
                process.StartInfo.FileName = PathHelper.HelpPath;
                // A launch failure surfaces as Win32Exception and is shown as a message box
                // instead of propagating; other exception types are not caught here.
                try {
                    process.Start();
                } catch (Win32Exception) {
                    MessageBox.Show(ApplicationControllerResource.CannotOpenHelpMessage, ApplicationControllerResource.CannotOpenHelpCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        private void OnShowOptionFormCommandExecute(EmptyCommandParameter obj) {
            container.Resolve<IOptionFormService>().ShowOptionsForm();
        }

        private void OnShowRegistrationFormCommandExecute(EmptyCommandParameter obj) {
            // RegistrationForm is registered without a lifetime manager in InfrastructureUIModule,
            // so each execution gets a new form instance.
            container.Resolve<RegistrationForm>().ShowDialog();
        }
    }
}
