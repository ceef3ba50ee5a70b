using System;
using Microsoft.Practices.Prism.Commands;
using Valrozo.ReqMan.Infrastructure.UI;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Valrozo.ReqMan.Core.Wpf
{
    /// <summary>
    /// Represents the view model for the <see cref="EditWindow"/>.
    /// </summary>
    public class EditWindowModel : ViewModelBase
    {
        #region Variables

        /// <summary>
        /// This flag backs CancelCommand's CanExecute. Change it only through SetIsCancelEnabled so
        /// the bound button refreshes.
        /// </summary>
        private bool cancelEnabled;

        private bool okEnabled;

        #endregion Variables

        #region Events

        /// <summary>
        /// Subscribe to receive updates raised when the edit window is finished.
        /// </summary>
        public event EventHandler<EventArgs> FinishEditingEvent;

        #endregion Events

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EditWindowModel"/> class.
        /// </summary>
        public EditWindowModel()
        {
            // Create commands
            OKCommand = new DelegateCommand(OKCommandOnExecute, OKCommandOnCanExecute);
            // Both commands exist from construction on, so SetIsOkEnabled and SetIsCancelEnabled
            // can raise CanExecuteChanged at any time.
            CancelCommand = new DelegateCommand(CancelCommandOnExecute, CancelCommandOnCanExecute);
            // These 200x75 defaults also become the starting size, because EditWindow sets Width
            // and Height to the minimums on load.
            MinHeight = 75;
            MinWidth = 200;
            okEnabled = true;
            cancelEnabled = true;
            // These are plain auto-properties with no change notification, so callers must set
            // them before the window binds to the model.
            ShowCancelButton = true;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Represents the text for the cancel button.
        /// </summary>
        public static string CancelButtonCaption
        {
            get
            {
                return EditWindowModelResource.CancelButtonCaption;
            }
        }

        /// <summary>
        /// Represents the text for the ok button.
        /// </summary>
        public static string OkButtonCaption
        {
            get
            {
                return EditWindowModelResource.OkButtonCaption;
            }
        }

        /// <summary>
        /// Represents the handler for the cancel button.
        /// </summary>
        public DelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// Gets the window icon.
        /// </summary>
        public object Icon
        {
            get
            {
                // An empty WindowIconUri yields null and keeps the default icon. Otherwise the
                // string may be relative or absolute, and BitmapFrame.Create loads it each time
                // the getter runs.
                return string.IsNullOrEmpty(WindowIconUri) ? (object)null : BitmapFrame.Create(new Uri(WindowIconUri, UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// Represents the flag indicating whether the window is displayed as a tool window.
        /// </summary>
        public bool IsToolWindow { get; set; }

        /// <summary>
        /// Represents the minimal height of the dialog window.
        /// </summary>
        public double MinHeight { get; set; }

        /// <summary>
        /// Represents the minimal width of the dialog window.
        /// </summary>
        public double MinWidth { get; set; }

        /// <summary>
        /// Represents the handler for the ok button.
        /// </summary>
        public DelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// Represents the callback function for the cancel button.
        /// </summary>
        public Action OnCancelCallback { get; set; }

        /// <summary>
        /// Represents the callback function for the ok button.
        /// </summary>
        public Action OnOkCallback { get; set; }

        /// <summary>
        /// Flag indicating whether we should Show cancel button
        /// </summary>
        public bool ShowCancelButton { get; set; }

        /// <summary>
        /// Represents the title of the dialog window.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Represents the view whose content is displayed in the <see cref="EditWindow"/>.
        /// </summary>
        public object View { get; set; }

        /// <summary>
        /// Represents the width of the dialog window.
        /// </summary>
        public double Width
        {
            get { return 350; }
        }

        /// <summary>
        /// Gets resource identifier for the window icon.
        /// </summary>
        public string WindowIconUri { get; set; }

        /// <summary>
        /// Gets the window style.
        /// </summary>
        public WindowStyle WindowStyle
        {
            // This is computed from IsToolWindow without notification, so IsToolWindow has to be
            // set before the window is shown.
            get { return IsToolWindow ? WindowStyle.ToolWindow : WindowStyle.SingleBorderWindow; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Sets the enabled state for the cancel button.
        /// </summary>
        /// <param name="value">Indication of whether the cancel button is enabled.</param>
        public void SetIsCancelEnabled(bool value)
        {
            cancelEnabled = value;
            // Raising CanExecuteChanged makes the bound button query CancelCommandOnCanExecute
            // again and update its enabled state.
            CancelCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Sets the enabled state for the ok button.
        /// </summary>
        /// <param name="value">Indication of whether the ok button is enabled.</param>
        public void SetIsOkEnabled(bool value)
        {
            okEnabled = value;
            OKCommand.RaiseCanExecuteChanged();
        }

        #endregion Methods

        #region Event methods

        /// <summary>
        /// Raises the <see cref="FinishEditingEvent"/>.
        /// </summary>
        /// <param name="e">The arguments for the event.</param>
        protected virtual void OnFinishEditingEvent(EventArgs e)
        {
            // Copying the handler to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            var handler = FinishEditingEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion Event methods

        #region Event handlers

        private bool CancelCommandOnCanExecute()
        {
            return cancelEnabled;
        }

        private void CancelCommandOnExecute()
        {
            // The finish event runs first, so the hosting window is already closing when
            // OnCancelCallback runs.
            OnFinishEditingEvent(EventArgs.Empty);

            if (OnCancelCallback != null)
            {
                OnCancelCallback();
            }
        }

        private bool OKCommandOnCanExecute()
        {
            return okEnabled;
        }

        private void OKCommandOnExecute()
        {
            // The finish event runs first here too, so OnOkCallback runs after the window has been
            // asked to close.
            OnFinishEditingEvent(EventArgs.Empty);

            if (OnOkCallback != null)
            {
                OnOkCallback();
            }
        }

        #endregion Event handlers
    }
}
