/*
 * Supplies the report options view's caption, tooltip and field captions, each read by key from an
 * embedded resource table. ReportOptionsViewModel turns all of them but Tooltip into its static
 * caption properties.
 */
namespace Valrozo.ReqMan.Core.Wpf.Resource
{
    using System.Resources;

    /// <summary>
    /// The localized strings of the report options view.
    /// </summary>
    internal static class ReportOptionsView
    {
        /// <summary>
        /// The base name follows this class's namespace and name, and it must be the full name of
        /// the embedded table for lookups to succeed.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Valrozo.ReqMan.Core.Wpf.Resource.ReportOptionsView", typeof(ReportOptionsView).Assembly);

        internal static string Caption
        {
            get { return ResourceManager.GetString("Caption"); }
        }

        /// <summary>
        /// Every getter returns null when no culture in the fallback chain has the key.
        /// </summary>
        internal static string Tooltip
        {
            get { return ResourceManager.GetString("Tooltip"); }
        }

        internal static string Title
        {
            get { return ResourceManager.GetString("Title"); }
        }

        internal static string Subtitle
        {
            get { return ResourceManager.GetString("Subtitle"); }
        }

        internal static string Status
        {
            get { return ResourceManager.GetString("Status"); }
        }

        internal static string Introduction
        {
            get { return ResourceManager.GetString("Introduction"); }
        }

        internal static string Conclusion
        {
            get { return ResourceManager.GetString("Conclusion"); }
        }

        internal static string ItemsShown
        {
            get { return ResourceManager.GetString("ItemsShown"); }
        }

        internal static string RequirementText
        {
            get { return ResourceManager.GetString("RequirementText"); }
        }

        internal static string MotivationText
        {
            get { return ResourceManager.GetString("MotivationText"); }
        }
    }
}
