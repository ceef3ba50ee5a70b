namespace Valrozo.ReqMan.Infrastructure.UI
{
    using System;
    using System.Windows;

    /// <summary>
    /// Defines evaluation registration form.
    /// </summary>
    public partial class EvaluationForm
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EvaluationForm"/> class.
        /// </summary>
        /// <param name="viewModel">View model.</param>
        /// <exception cref="ArgumentException">
        /// Exception is thrown when <paramref name="viewModel"/> is <c>null</c>
        /// </exception>
        public EvaluationForm(EvaluationFormModel viewModel)
        {
            // The null check comes before InitializeComponent so no XAML is loaded for a form that
            // cannot be bound.
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel", "viewModel is null.");
            }

            this.InitializeComponent();

            // The DataContext must be set before subscribing, because the subscription reads the
            // model back from DataContext.
            this.DataContext = viewModel;

            // subscribe to the view model close event
            (this.DataContext as EvaluationFormModel).CloseDialogRequest += OnCloseRequest;
        }

        /// <summary>
        /// Shows as dialog.
        /// </summary>
        /// <returns>Action result.</returns>
        public EvaluationFormResult ShowDialog()
        {
            base.ShowDialog();
            // If the window was closed without a command, this is still the ExitApplication value
            // set in the model's constructor.
            return (this.DataContext as EvaluationFormModel).RequiredAction;
        }

        #region Private methods
        
        /// <summary>
        /// Handles the close request from view model.
        /// </summary>
        private void OnCloseRequest(object sender, EventArgs e)
        {
            (this.DataContext as EvaluationFormModel).CloseDialogRequest-= OnCloseRequest;
            // Unsubscribing before Close means the model no longer holds a reference to this form
            // once it has closed.
            this.Close();
        }
        #endregion
    }
}
