/*
 * Serves the three texts of the advanced options page, each looked up by key in an embedded
 * resource table for the current UI culture.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
    using System.Resources;

    /// <summary>
    /// The localized strings of the advanced options page.
    /// </summary>
    internal static class AdvancedOptionsResources
    {
        /// <summary>
        /// Built once per type; it loads the resource set for each culture as needed and caches it
        /// for later calls.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Valrozo.ReqMan.Core.Wpf.AdvancedOptionsResources", typeof(AdvancedOptionsResources).Assembly);

        internal static string AdvancedOptionsHeader
        {
            get { return ResourceManager.GetString("AdvancedOptionsHeader"); }
        }

        internal static string ForceSoftwareRendering
        {
            get { return ResourceManager.GetString("ForceSoftwareRendering"); }
        }

        internal static string UIAutomationWorkaround
        {
            get { return ResourceManager.GetString("UIAutomationWorkaround"); }
        }
    }
}
