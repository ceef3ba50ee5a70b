namespace Valrozo.ReqMan.Infrastructure {
    using System.Xml.Linq;
    using System.Xml.XPath;

    /// <summary>
    /// Represents the user info settings.
    /// </summary>
    public class UserInfoSettings : SettingsBase {
        private const string CompanyNameElementName = "CompanyName";
        private const string UserInfoElementName = "UserInfo";
        private const string UserNameElementName = "UserName";

        /// <summary>
        /// Initializes a new instance of the UserInfoSettings class.
        /// </summary>
        /// <param name="provider">The settings file provider.</param>
        public UserInfoSettings(ISettingsFileProvider provider)
            : base(provider) {
        }

        /// <summary>
        /// Gets or sets the name of the company
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// Gets or sets the name of the user
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Save the current user info settings to the settings file.
        /// </summary>
        public override void Save() {
            // UserInfo is created if absent, and both names are written in the same update.
            Provider.UpdateSettingsElement(settingsElement => {
                XElement userInfoSettingsElement = SettingsHelper.EnforceElement(settingsElement, UserInfoElementName);

                userInfoSettingsElement.SetElementValue(UserNameElementName, this.UserName);
                userInfoSettingsElement.SetElementValue(CompanyNameElementName, this.CompanyName);
            });
        }

        /// <summary>
        /// Load user info settings from the settings file.
        /// </summary>
        protected override void Load() {
            // Missing elements read as empty strings, so loaded names are never null.
            XElement settingsElement = Provider.LoadSettingsElement();

            this.UserName = (string)settingsElement.XPathSelectElement(
                string.Format("{0}/{1}", UserInfoElementName, UserNameElementName)
                ) ?? string.Empty;

            this.CompanyName = (string)settingsElement.XPathSelectElement(
                string.Format("{0}/{1}", UserInfoElementName, CompanyNameElementName)
                ) ?? string.Empty;
        }
    }
}
