/*
 * Supplies the checklist selection dialog's labels, messages and window title, each read by key
 * from one embedded resource table. Every getter calls GetString afresh, so the text follows the
 * UI culture current at that moment. A key that is missing from the table yields null.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
    using System.Resources;

    /// <summary>
    /// The localized strings of the checklist selection dialog.
    /// </summary>
    internal static class ChecklistSelectionResource
    {
        /// <summary>
        /// Static and readonly, so one manager serves all the getters and keeps the resource sets
        /// it has loaded.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Valrozo.ReqMan.Core.Wpf.ChecklistSelectionResource", typeof(ChecklistSelectionResource).Assembly);

        internal static string All
        {
            get { return ResourceManager.GetString("All"); }
        }

        internal static string DefaultProjectNameFormatString
        {
            get { return ResourceManager.GetString("DefaultProjectNameFormatString"); }
        }

        internal static string FolderBrowseDescription
        {
            get { return ResourceManager.GetString("FolderBrowseDescription"); }
        }

        internal static string LanguageLabel
        {
            get { return ResourceManager.GetString("LanguageLabel"); }
        }

        internal static string ProjectAlreadyExitsMessage
        {
            // The key must match the table's entry character for character, because GetString
            // compares names case-sensitively by default.
            get { return ResourceManager.GetString("ProjectAlreadyExitsMessage"); }
        }

        internal static string ProjectLocationLabelText
        {
            get { return ResourceManager.GetString("ProjectLocationLabelText"); }
        }

        internal static string ProjectNameLabelText
        {
            get { return ResourceManager.GetString("ProjectNameLabelText"); }
        }

        internal static string ProjectNameNullText
        {
            get { return ResourceManager.GetString("ProjectNameNullText"); }
        }

        internal static string SourceLinkLabel
        {
            get { return ResourceManager.GetString("SourceLinkLabel"); }
        }

        internal static string WindowTitle
        {
            get { return ResourceManager.GetString("WindowTitle"); }
        }
    }
}
