namespace Valrozo.ReqMan.Infrastructure {
    using System.Xml.Linq;
    using System.Xml.XPath;

    /// <summary>
    /// Represents the performance settings.
    /// </summary>
    public class PerformanceSettings : SettingsBase {
        private const string ApplyUIAutomationWorkaroundElementName = "ApplyUIAutomationWorkaround";
        private const string ForceSoftwareRenderingElementName = "ForceSoftwareRendering";
        private const string PerformanceElementName = "Performance";

        /// <summary>
        /// Initializes a new instance of the PerformanceSettings class.
        /// </summary>
        /// <param name="provider">The settings file provider.</param>
        public PerformanceSettings(ISettingsFileProvider provider)
            : base(provider) {
        }

        /// <summary>
        /// Gets or sets whether to apply the UI automation workaround.
        /// </summary>
        public bool ApplyUIAutomationWorkaround { get; set; }

        /// <summary>
        /// Gets or sets whether to force software rendering to the application.
        /// </summary>
        public bool ForceSoftwareRendering { get; set; }

        /// <summary>
        /// Save the current performance settings to the settings file.
        /// </summary>
        public override void Save() {
            // Both values are written inside one update callback; the Performance element is
            // created when absent.
            Provider.UpdateSettingsElement(settingsElement => {
                XElement performanceSettingsElement =
                    SettingsHelper.EnforceElement(settingsElement, PerformanceElementName);

                performanceSettingsElement.SetElementValue(ForceSoftwareRenderingElementName, this.ForceSoftwareRendering);
                performanceSettingsElement.SetElementValue(ApplyUIAutomationWorkaroundElementName,
                    this.ApplyUIAutomationWorkaround);
            });
        }

        /// <summary>
        /// Load performance settings from the settings file.
        /// </summary>
        protected override void Load() {
            // A missing Performance element or child reads as false.
            XElement settingsElement = Provider.LoadSettingsElement();
            this.ForceSoftwareRendering = (bool?)settingsElement.XPathSelectElement(
                string.Format("{0}/{1}", PerformanceElementName, ForceSoftwareRenderingElementName)
                ) ?? false;
            this.ApplyUIAutomationWorkaround = (bool?)settingsElement.XPathSelectElement(
                string.Format("{0}/{1}", PerformanceElementName, ApplyUIAutomationWorkaroundElementName)
                ) ?? false;
        }
    }
}
