/*
 * Gives the new project file dialog's title, its folder browse description, and the labels and
 * empty-field texts of its name and location fields. Each is read by key from an embedded resource
 * table.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
    using System.Resources;

    /// <summary>
    /// The localized strings of the new project file dialog.
    /// </summary>
    internal static class RequestNewProjectFileResource
    {
        /// <summary>
        /// One static manager serves all six getters; it caches the resource sets it has loaded, so
        /// repeated reads do not reload the table.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Valrozo.ReqMan.Core.Wpf.RequestNewProjectFileResource", typeof(RequestNewProjectFileResource).Assembly);

        internal static string FolderBrowseDescription
        {
            get { return ResourceManager.GetString("FolderBrowseDescription"); }
        }

        internal static string ProjectLocationPropertyLabelText
        {
            get { return ResourceManager.GetString("ProjectLocationPropertyLabelText"); }
        }

        internal static string ProjectLocationPropertyNullText
        {
            get { return ResourceManager.GetString("ProjectLocationPropertyNullText"); }
        }

        /// <summary>
        /// Keys are matched case-sensitively, so this key must stay exactly as it is written in the
        /// table.
        /// </summary>
        internal static string ProjectnamePropertyLabelText
        {
            get { return ResourceManager.GetString("ProjectnamePropertyLabelText"); }
        }

        internal static string ProjectnamePropertyNullText
        {
            get { return ResourceManager.GetString("ProjectnamePropertyNullText"); }
        }

        internal static string WindowTitle
        {
            get { return ResourceManager.GetString("WindowTitle"); }
        }
    }
}
