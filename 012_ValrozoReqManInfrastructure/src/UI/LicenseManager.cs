namespace Valrozo.ReqMan.Infrastructure.UI {
    using System;
    using System.IO;
    using System.Windows;
    using Infralution.Licensing;
    using Unity;
    using Source.Licensing;

    /// <summary>
    /// Represents an object for licence checking.
    /// </summary>
    public class LicenseManager {
        /// <summary>
        /// Unity container.
        /// </summary>
        private IUnityContainer iocContainer;

        /// <summary>
        /// Path to license file.
        /// </summary>
        private string licenseFilePath;

        /// <summary>
        /// Parameters for license checking.
        /// </summary>
        private string licenseParameters;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseManager"/> class.
        /// </summary>
        /// <param name="container">Unity container.</param>
        /// <param name="licensePath">Path to license file.</param>
        /// <param name="licenseParameters">Parameters for license checking.</param>
        public LicenseManager(IUnityContainer container, string licensePath, string licenseParameters) {
            // The checks run in the same order as the parameters, so a null container is reported
            // before the path or the parameters are looked at.
            if (container == null) {
                throw new ArgumentNullException("container", "container is null.");
            }

            if (string.IsNullOrEmpty(licensePath)) {
                throw new ArgumentException("licensePath is null or empty.", "licensePath");
            }

            if (string.IsNullOrEmpty(licenseParameters)) {
                throw new ArgumentException("licenseParameters is null or empty.", "licenseParameters");
            }

            this.iocContainer = container;
            this.licenseFilePath = licensePath;
            this.licenseParameters = licenseParameters;
        }

        /// <summary>
        /// Checks current license.
        /// </summary>
        /// <param name="userSession">Current user session.</param>
        /// <returns>Result telling whether the application may continue.</returns>
        public CheckLicenseResult CheckLicense(IUserSession userSession) {
            if (userSession == null) {
                throw new ArgumentNullException("userSession", "userSession is null.");
            }

            // ReadLicense returns null when no licence at the path passes validation against
            // licenseParameters, so that case leads into the evaluation and registration dialogs.
            var license = this.ReadLicense();

            // The loop ends only by reading a licence or by returning. A cancelled or failed
            // registration leaves license null and brings the evaluation dialog back.
            while (license == null) {
                // This is resolved again on every pass because a WPF window cannot be shown again
                // once it has been closed.
                var evaluationForm = this.iocContainer.Resolve<EvaluationForm>();

                switch (evaluationForm.ShowDialog()) {
                    case EvaluationFormResult.ExitApplication:
                        return CheckLicenseResult.Stop;

                    case EvaluationFormResult.ContinueEvaluation:
                        // The evaluation day counts come from the dialog's model, so they reflect
                        // what that dialog showed.
                        var evaluationFormModel = evaluationForm.DataContext as EvaluationFormModel;
                        userSession.UserInfo.IsEvaluating = true;
                        userSession.UserInfo.DaysLeftInEvaluationPeriod = evaluationFormModel.DaysLeftInEvaluationPeriod;
                        userSession.UserInfo.DaysLeftInExtendedEvaluationPeriod = evaluationFormModel.DaysLeftInExtendedEvaluationPeriod;
                        return CheckLicenseResult.CanContinue;

                    case EvaluationFormResult.Register:
                        // The licence is read again from the file rather than taken from the
                        // dialog, so only a licence actually installed at licenseFilePath ends the
                        // loop.
                        if (this.iocContainer.Resolve<RegistrationForm>().ShowDialog().Value) {
                            license = this.ReadLicense();
                        }

                        break;
                }
            }

            if (license != null) {
                // A licence that decrypts and validates is still rejected when its checksum does
                // not match the session's company and user names.
                if (!this.LicenseCorrespondsToCompanyAndUserName(license.ProductInfo, userSession)) {
                    // The file is deleted before the message is shown, so the next start finds no
                    // licence and offers evaluation or registration again.
                    this.RemoveLicense();
                    MessageBox.Show(
                        LicensingResource.IvalidLicenseMessage,
                        "Onjuiste licentie",
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand,
                        MessageBoxResult.OK);
                    return CheckLicenseResult.Stop;
                }

                // Clearing the evaluation flag here overrides any evaluation state left in the
                // session from an earlier run.
                userSession.UserInfo.IsEvaluating = false;

                userSession.UserInfo.LicenseKey = license.LicenseKey;
            }

            return license == null ? CheckLicenseResult.Stop : CheckLicenseResult.CanContinue;
        }

        /// <summary>
        /// Checks if licence corresponds to specified company name and user name.
        /// </summary>
        /// <param name="productInfo">Product info key stored in license.</param>
        /// <param name="userSession">Current user session.</param>
        /// <returns>True if license checksum corresponds company name and user name, otherwise false.</returns>
        private bool LicenseCorrespondsToCompanyAndUserName(string productInfo, IUserSession userSession) {
            // The first three characters of ProductInfo hold the name checksum, so anything
            // shorter can never match.
            if (productInfo == null || productInfo.Length < 3) {
                return false;
            }

            // Missing names count as a mismatch, so the licence is removed rather than accepted.
            if (userSession == null || userSession.UserInfo == null || string.IsNullOrEmpty(userSession.UserInfo.CompanyName) || string.IsNullOrEmpty(userSession.UserInfo.UserName)) {
                return false;
            }

            // The names are joined with no separator, so company "Acme" with user "Jan" is
            // checksummed as "AcmeJan". "Acm" with "eJan" gives the same input. The comparison is
            // case-sensitive.
            return productInfo.Substring(0, 3).Equals(LicenseUtilities.Checksum(userSession.UserInfo.CompanyName + userSession.UserInfo.UserName, 3, true), StringComparison.InvariantCulture);
        }

        /// <summary>
        /// Reads license from file.
        /// </summary>
        /// <returns>Encrypted license if license is valid, otherwise null.</returns>
        private EncryptedLicense ReadLicense() {
            var licenseProvider = new EncryptedLicenseProvider();
            // A new provider is created for each read, so nothing is kept between calls.
            return licenseProvider.GetLicense(this.licenseParameters, this.licenseFilePath);
        }

        /// <summary>
        /// Removes license from file.
        /// </summary>
        private void RemoveLicense() {
            // Any failure to delete is only reported to the user. The caller still returns Stop
            // afterwards.
            try {
                if (File.Exists(this.licenseFilePath)) {
                    File.Delete(this.licenseFilePath);
                }
            } catch {
                MessageBox.Show(LicensingResource.CantDeleteFileMessage, "Error", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
            }
        }
    }
}
