namespace Valrozo.Infrastructure {
    using System.Diagnostics.Contracts;
    using Valrozo.ReqMan.Infrastructure;

    /// <summary>
    /// Represents the user related information regarding authentication to the portal server.
    /// </summary>
    public class UserInfo : IUserInfo {
        private readonly UserInfoSettings userInfoSettings;

        /// <summary>
        /// Initializes a new instance of the UserInfo class.
        /// </summary>
        public UserInfo(UserInfoSettings userInfoSettings) {
            // Names are kept in the settings object, so Save persists them; the evaluation and
            // license values are never saved here.
            Contract.Requires(userInfoSettings != null, "userInfoSettings is null.");

            this.userInfoSettings = userInfoSettings;
            // Every new instance starts in evaluation mode.
            this.IsEvaluating = true;
        }

        /// <summary>
        /// Gets or sets the company name.
        /// </summary>
        public string CompanyName {
            get { return this.userInfoSettings.CompanyName; }
            set { this.userInfoSettings.CompanyName = value; }
        }

        /// <summary>
        /// Gets or sets the days left in evaluation period.
        /// </summary>
        public int DaysLeftInEvaluationPeriod { get; set; }

        /// <summary>
        /// Gets or sets the days left in extended evaluation period.
        /// </summary>
        public int DaysLeftInExtendedEvaluationPeriod { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the application requires connection to the portal.
        /// </summary>
        public bool IsEvaluating { get; set; }

        /// <summary>
        /// Gets or sets the license key.
        /// </summary>
        public string LicenseKey { get; set; }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        public string UserName {
            get { return this.userInfoSettings.UserName; }
            set { this.userInfoSettings.UserName = value; }
        }

        /// <summary>
        /// Save the user information.
        /// </summary>
        public void Save() {
            this.userInfoSettings.Save();
        }
    }
}
