namespace Valrozo.ReqMan.Infrastructure.UI {
    using System;
    using System.Diagnostics.Contracts;
    using System.Windows;
    using Infralution.Licensing;
    using Microsoft.Practices.Prism.Commands;
    using Source.Licensing;

    /// <summary>
    /// Represents a view model for <see cref="RegistrationForm"/>.
    /// </summary>
    public class RegistrationFormModel : ViewModelBase {
        /// <summary>
        /// Path to license file.
        /// </summary>
        private readonly string licenseFilePath;

        /// <summary>
        /// Parameters for license checking.
        /// </summary>
        private readonly string licenseParameters;

        /// <summary>
        ///  Name of company.
        /// </summary>
        private string companyName;

        /// <summary>
        /// True if license information is valid, otherwise false.
        /// </summary>
        private bool licenseInformationIsValid;

        /// <summary>
        /// License key.
        /// </summary>
        private string licenseKey;

        /// <summary>
        /// Object for checking of license.
        /// </summary>
        private EncryptedLicenseProvider licenseProvider;

        /// <summary>
        /// Status message.
        /// </summary>
        private string statusMessage;

        /// <summary>
        /// User name.
        /// </summary>
        private string userName;

        /// <summary>
        /// Current user session object.
        /// </summary>
        private IUserSession userSession;

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistrationFormModel"/> class.
        /// </summary>
        /// <param name="userSession">Current user session.</param>
        /// <param name="licensePath">Path to license file.</param>
        /// <param name="licenseParameters">Parameters for license checking.</param>
        public RegistrationFormModel(IUserSession userSession, string licensePath, string licenseParameters) {
            Contract.Requires(userSession != null, "userSession is null.");
            Contract.Requires(!string.IsNullOrEmpty(licensePath), "licensePath is null or empty.");
            Contract.Requires(!string.IsNullOrEmpty(licenseParameters), "licenseParameters is null or empty.");

            // The commands must exist before UserSession is assigned. Assigning the session runs
            // CheckLicenseData, which raises CanExecuteChanged on RegisterCommand.
            this.RegisterCommand = new DelegateCommand<EmptyCommandParameter>(this.OnRegisterCommandExecute, this.OnCanRegisterCommand);
            this.CancelCommand = new DelegateCommand<EmptyCommandParameter>(this.OnCancelCommandExecute, this.OnCanCancelCommand);
            this.RemoveCurrentLicenseCommand = new DelegateCommand<EmptyCommandParameter>(this.OnRemoveCurrentLicenseExecute, this.OnCanRemoveCurrentLicenseCommand);

            // The licence parameters must also be set before UserSession, because validating the
            // key uses them.
            this.licenseFilePath = licensePath;
            this.licenseParameters = licenseParameters;
            this.UserSession = userSession;
        }

        /// <summary>
        /// Occurs when the dialog must be closed.
        /// </summary>
        public event EventHandler<EventArgs> CloseDialogRequest;

        /// <summary>
        /// Gets object for canceling operation.
        /// </summary>
        public DelegateCommand<EmptyCommandParameter> CancelCommand { get; private set; }

        /// <summary>
        /// Gets or sets a company name.
        /// </summary>
        public string CompanyName {
            get {
                // The raw text is stored so the bound TextBox shows exactly what was typed.
                // Validation and saving see the trimmed form, so "Acme " is treated as "Acme".
                return this.companyName == null ? null : this.companyName.Trim();
            }

            set {
                // The comparison is against the trimmed value. Typing a trailing space still
                // counts as a change and runs validation again.
                if (value == this.CompanyName) {
                    return;
                }

                this.companyName = value;
                this.CheckLicenseData();
                this.NotifyPropertyChanged("CompanyName");
            }
        }

        /// <summary>
        /// Gets a value indicating whether a license was registered or not.
        /// </summary>
        public bool HasRegistered { get; private set; }

        /// <summary>
        /// Gets a value indicating whether a license is valid or not.
        /// </summary>
        public bool LicenseInformationIsValid {
            get {
                return this.licenseInformationIsValid;
            }

            private set {
                if (value == this.LicenseInformationIsValid) {
                    return;
                }

                this.licenseInformationIsValid = value;
                // This lets the Register button re-query CanExecute as soon as validity flips.
                this.RegisterCommand.RaiseCanExecuteChanged();
                this.NotifyPropertyChanged("LicenseInformationIsValid");
            }
        }

        /// <summary>
        /// Gets or sets a license key.
        /// </summary>
        public string LicenseKey {
            get {
                return this.licenseKey == null ? null : this.licenseKey.Trim();
            }

            set {
                if (value == this.LicenseKey) {
                    return;
                }

                this.licenseKey = value;
                this.CheckLicenseData();
                this.NotifyPropertyChanged("LicenseKey");
            }
        }

        /// <summary>
        /// Gets license checker object.
        /// </summary>
        internal EncryptedLicenseProvider LicenseProvider {
            get {
                // The provider is created lazily on first use and then reused for every validation
                // in this dialog.
                if (this.licenseProvider == null) {
                    this.licenseProvider = this.GetLicenseProvider();
                }

                return this.licenseProvider;
            }

            private set { this.licenseProvider = value; }
        }

        /// <summary>
        /// Gets object for registration.
        /// </summary>
        public DelegateCommand<EmptyCommandParameter> RegisterCommand { get; private set; }

        /// <summary>
        /// Gets object for removing current license.
        /// </summary>
        public DelegateCommand<EmptyCommandParameter> RemoveCurrentLicenseCommand { get; private set; }

        /// <summary>
        /// Gets status message.
        /// </summary>
        public string StatusMessage {
            get {
                return this.statusMessage;
            }

            private set {
                if (value != this.StatusMessage) {
                    this.statusMessage = value;
                    this.NotifyPropertyChanged("StatusMessage");
                }
            }
        }

        /// <summary>
        /// Gets or sets a user name.
        /// </summary>
        public string UserName {
            get {
                return this.userName == null ? null : this.userName.Trim();
            }

            set {
                if (value == this.UserName) {
                    return;
                }

                this.userName = value;
                this.CheckLicenseData();
                this.NotifyPropertyChanged("UserName");
            }
        }

        /// <summary>
        /// Gets a current user session.
        /// </summary>
        public IUserSession UserSession {
            get {
                return this.userSession;
            }

            private set {
                this.userSession = value;
                // Each assignment runs CheckLicenseData. Until LicenseKey is set, the status stays
                // on the missing-fields message. UserInfo must be non-null here.
                this.UserName = this.UserSession.UserInfo.UserName;
                this.CompanyName = this.UserSession.UserInfo.CompanyName;
                this.LicenseKey = this.UserSession.UserInfo.LicenseKey;
            }
        }

        /// <summary>
        /// Raises <see cref="CloseDialogRequest"/> event.
        /// </summary>
        /// <param name="e">Contains event data.</param>
        protected virtual void OnCloseDialogRequestRaised(EventArgs e) {
            // The handler is copied to a local first, because OnCloseRequest unsubscribes while
            // the event is being raised.
            var handler = this.CloseDialogRequest;
            if (handler != null) {
                handler(this, e);
            }
        }

        /// <summary>
        /// Checks if license key is valid.
        /// </summary>
        /// <param name="licenseKey">Licence key for checking.</param>
        /// <returns>True if license is valid, otherwise false.</returns>
        private bool CheckIfKeyIsValid(string licenseKey) {
            return this.LicenseProvider.ValidateLicenseKey(this.licenseParameters, licenseKey) == null ? false : true;
        }

        /// <summary>
        /// Checks license data: user name, company name and license key.
        /// </summary>
        private void CheckLicenseData() {
            // The checks run in order: missing fields, then key validity, then name checksum. The
            // status shows only the first failure.
            if (string.IsNullOrEmpty(this.UserName) || string.IsNullOrEmpty(this.CompanyName) || string.IsNullOrEmpty(this.LicenseKey)) {
                this.StatusMessage = LicensingResource.MissingFieldsMessage;
                this.LicenseInformationIsValid = false;
                return;
            }

            if (!this.CheckIfKeyIsValid(this.LicenseKey)) {
                this.StatusMessage = LicensingResource.InvalidLicenseKeyMessage;
                this.LicenseInformationIsValid = false;
                return;
            }

            // This checks the checksum of the current company and user names, so editing either
            // name after entering a key can invalidate it.
            if (!this.LicenseCorrespondsToCompanyAndUserName(this.LicenseKey)) {
                this.StatusMessage = LicensingResource.CompanyOwnerNameDifferFromLicenseMessage;
                this.LicenseInformationIsValid = false;
                return;
            }

            this.StatusMessage = LicensingResource.InCorrectDataMessage;
            this.LicenseInformationIsValid = true;
        }

        /// <summary>
        /// Gets license provider.
        /// </summary>
        /// <returns>License checker object.</returns>
        private EncryptedLicenseProvider GetLicenseProvider() {
            return new EncryptedLicenseProvider();
        }

        /// <summary>
        /// Installs license.
        /// </summary>
        /// <param name="key">License key.</param>
        /// <returns>True if license was installed, otherwise false.</returns>
        private bool InstallLicenseKey(string key) {
            // Validation runs again before installing, so the decision uses the current field
            // values rather than whatever was last checked.
            this.CheckLicenseData();
            var encryptedlicense = this.LicenseProvider.ValidateLicenseKey(this.licenseParameters, key);

            if (!this.LicenseInformationIsValid || encryptedlicense == null) {
                MessageBox.Show(LicensingResource.RegistrationFailureMessage, LicensingResource.RegistrationFailureCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
            } else {
                // The names are saved together with the key. On the next start, LicenseManager
                // checks the licence checksum against these saved names.
                this.LicenseProvider.InstallLicense(this.licenseFilePath, encryptedlicense);
                this.UserSession.UserInfo.LicenseKey = key;
                this.UserSession.UserInfo.IsEvaluating = false;
                this.UserSession.UserInfo.CompanyName = this.CompanyName;
                this.UserSession.UserInfo.UserName = this.UserName;
                this.UserSession.UserInfo.Save();
            }

            return encryptedlicense != null;
        }

        /// <summary>
        /// Checks that license corresponds to company name and user name.
        /// </summary>
        /// <param name="key">License key.</param>
        /// <returns>True if checksum of license corresponds to company name and user name, otherwise false.</returns>
        private bool LicenseCorrespondsToCompanyAndUserName(string key) {
            var license = this.LicenseProvider.ValidateLicenseKey(this.licenseParameters, key);

            if (license == null || license.ProductInfo == null || license.ProductInfo.Length < 3) {
                return false;
            }

            // This must stay identical to the check in LicenseManager: same concatenation order,
            // length 3, and culture-invariant, case-sensitive comparison.
            string checkSum = LicenseUtilities.Checksum(this.CompanyName + this.UserName, 3, true);
            return license.ProductInfo.Substring(0, 3).Equals(checkSum, StringComparison.InvariantCulture);
        }

        /// <summary>
        /// Checks if cancel command can be executed.
        /// </summary>
        /// <param name="arg">The parameter is not being used. Can be null.</param>
        /// <returns>True if cancel command can be executed, otherwise false.</returns>
        private bool OnCanCancelCommand(EmptyCommandParameter arg) {
            return true;
        }

        /// <summary>
        /// Checks if register command can be executed.
        /// </summary>
        /// <param name="arg">The parameter is not being used. Can be null.</param>
        /// <returns>True if register command can be executed, otherwise false.</returns>
        private bool OnCanRegisterCommand(EmptyCommandParameter arg) {
            return this.LicenseInformationIsValid;
        }

        /// <summary>
        /// Checks if remove command can be executed.
        /// </summary>
        /// <param name="arg">The parameter is not being used. Can be null.</param>
        /// <returns>True if remove command can be executed, otherwise false.</returns>
        private bool OnCanRemoveCurrentLicenseCommand(EmptyCommandParameter arg) {
            // This reads the licence file every time WPF asks whether the command can execute.
            return (this.LicenseProvider.GetLicense(this.licenseParameters, this.licenseFilePath) == null) ? false : true;
        }

        /// <summary>
        /// Cancels operation.
        /// </summary>
        /// <param name="obj">The parameter is not being used. Can be null.</param>
        private void OnCancelCommandExecute(EmptyCommandParameter obj) {
            this.OnCloseDialogRequestRaised(EventArgs.Empty);
        }

        /// <summary>
        /// Executes registration.
        /// </summary>
        /// <param name="obj">The parameter is not being used. Can be null.</param>
        private void OnRegisterCommandExecute(EmptyCommandParameter obj) {
            // The dialog closes whether or not installation succeeded. The result travels back to
            // the caller only through HasRegistered.
            this.HasRegistered = this.InstallLicenseKey(this.LicenseKey);
            this.OnCloseDialogRequestRaised(EventArgs.Empty);
        }

        /// <summary>
        /// Removes current license.
        /// </summary>
        /// <param name="obj">The parameter is not being used. Can be null.</param>
        private void OnRemoveCurrentLicenseExecute(EmptyCommandParameter obj) {
            this.LicenseProvider.UninstallLicense(this.licenseFilePath);
            // Clearing the key runs validation, which disables Register. HasRegistered stays
            // false, so LicenseManager shows the evaluation dialog again.
            this.LicenseKey = string.Empty;
            this.UserSession.UserInfo.LicenseKey = string.Empty;
            this.UserSession.UserInfo.IsEvaluating = true;
            this.OnCloseDialogRequestRaised(EventArgs.Empty);
        }
    }
}
