namespace Valrozo.ReqMan.Infrastructure.UI {
    using System;
    using System.Windows;

    /// <summary>
    /// Represents a dialog for user registration.
    /// </summary>
    public partial class RegistrationForm : Window {
        /// <summary>
        /// Initializes a new instance of the <see cref="RegistrationForm"/> class.
        /// </summary>
        /// <param name="viewModel"><see cref="RegistrationFormModel"/> object.</param>
        public RegistrationForm(RegistrationFormModel viewModel) {
            if (viewModel == null) {
                throw new ArgumentNullException("viewModel", "viewModel is null.");
            }

            this.InitializeComponent();
            this.DataContext = viewModel;
            (this.DataContext as RegistrationFormModel).CloseDialogRequest += this.OnCloseRequest;
        }

        /// <summary>
        /// Shows dialog.
        /// </summary>
        /// <returns>True if license was registered, otherwise false.</returns>
        public new bool? ShowDialog() {
            // This hides Window.ShowDialog, so a caller holding the form as a plain Window gets
            // the base result instead of the registration outcome.
            base.ShowDialog();
            // HasRegistered is a plain bool, so the result is never null. It stays false when the
            // dialog is cancelled or closed from the title bar.
            return (this.DataContext as RegistrationFormModel).HasRegistered;
        }

        /// <summary>
        /// Event handler when <see cref="RegistrationFormModel.CloseDialogRequest"/> is raised.
        /// </summary>
        /// <param name="sender">Sender of request.</param>
        /// <param name="e">Contains event data.</param>
        private void OnCloseRequest(object sender, EventArgs e) {
            (this.DataContext as RegistrationFormModel).CloseDialogRequest -= this.OnCloseRequest;
            // The handler is detached before closing, so the model no longer keeps a reference to
            // a closed window.
            this.Close();
        }
    }
}
