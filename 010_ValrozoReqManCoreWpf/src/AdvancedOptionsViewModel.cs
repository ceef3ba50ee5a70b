/*
 * Exposes two performance switches from an injected PerformanceSettings object to an options page,
 * with a header and captions read from resources. The bound boolean properties read and write the
 * settings object directly, so the view model keeps no state of its own. The settings' Save method
 * is reached only through SaveCommand.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
    using System.Diagnostics.Contracts;
    using Infrastructure;
    using Infrastructure.UI;
    using Microsoft.Practices.Prism.Commands;

    public class AdvancedOptionsViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplied by the caller and shared with it; every bound switch forwards to this object.
        /// </summary>
        private readonly PerformanceSettings performanceSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedOptionsViewModel"/> class.
        /// </summary>
        public AdvancedOptionsViewModel(PerformanceSettings performanceSettings)
        {
            Contract.Requires(performanceSettings != null, "performanceSettings is null.");

            this.performanceSettings = performanceSettings;
            this.SaveCommand = new DelegateCommand(this.Save);
            base.NotifyPropertyChanged();
        }

        public static string HeaderInfo 
        {
            get { return AdvancedOptionsResources.AdvancedOptionsHeader; }
        }

        public static string ForceSoftwareRenderingCaption
        {
            get { return AdvancedOptionsResources.ForceSoftwareRendering; }
        }

        public static string UIAutomationWorkaroundCaption
        {
            get { return AdvancedOptionsResources.UIAutomationWorkaround; }
        }

        public bool ApplyUIAutomationWorkaround
        {
            // No change notification is raised here; the value is held only by the settings
            // object.
            get { return this.performanceSettings.ApplyUIAutomationWorkaround; }
            set { this.performanceSettings.ApplyUIAutomationWorkaround = value; }
        }

        public bool ForceSoftwareRendering
        {
            get { return this.performanceSettings.ForceSoftwareRendering; }
            set { this.performanceSettings.ForceSoftwareRendering = value; }
        }

        /// <summary>
        /// Exposed so the surrounding form can run the save; this view model calls Save on the
        /// settings nowhere else.
        /// </summary>
        public DelegateCommand SaveCommand { get; private set; }

        private void Save()
        {
            this.performanceSettings.Save();
        }
    }
}
