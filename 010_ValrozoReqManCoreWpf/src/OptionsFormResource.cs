/*
 * Gives the options form's title and restart message, each read by key from an embedded resource
 * table on every access.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
    using System.Resources;

    /// <summary>
    /// The localized strings of the options form.
    /// </summary>
    internal static class OptionsFormResource
    {
        /// <summary>
        /// Shared by both getters for the life of the program.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Valrozo.ReqMan.Core.Wpf.OptionsFormResource", typeof(OptionsFormResource).Assembly);

        internal static string Options
        {
            get { return ResourceManager.GetString("Options"); }
        }

        internal static string RestartMessage
        {
            get { return ResourceManager.GetString("RestartMessage"); }
        }
    }
}
