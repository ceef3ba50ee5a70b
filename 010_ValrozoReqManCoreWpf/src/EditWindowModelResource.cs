/*
 * Gives the edit window's OK and Cancel captions, read by key from an embedded resource table each
 * time they are asked for.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
    using System.Resources;

    /// <summary>
    /// The localized strings of the edit window.
    /// </summary>
    internal static class EditWindowModelResource
    {
        /// <summary>
        /// One manager for the whole type, built when the class is first used.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Valrozo.ReqMan.Core.Wpf.EditWindowModelResource", typeof(EditWindowModelResource).Assembly);

        internal static string CancelButtonCaption
        {
            get { return ResourceManager.GetString("CancelButtonCaption"); }
        }

        internal static string OkButtonCaption
        {
            get { return ResourceManager.GetString("OkButtonCaption"); }
        }
    }
}
