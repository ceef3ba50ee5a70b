/*
 * Reads the about form's evaluation and licensed texts from an embedded resource table, looking
 * each one up by key on every access.
 */
namespace Valrozo.ReqMan.Core.Wpf.Source.Forms.About
{
    using System.Resources;

    /// <summary>
    /// The localized strings of the about form.
    /// </summary>
    internal static class AboutModelResource
    {
        /// <summary>
        /// The base name must match the embedded resource's full name, or GetString throws because
        /// it can find no resource set.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Valrozo.ReqMan.Core.Wpf.Source.Forms.About.AboutModelResource", typeof(AboutModelResource).Assembly);

        internal static string Evaluation
        {
            get { return ResourceManager.GetString("Evaluation"); }
        }

        internal static string Licensed
        {
            get { return ResourceManager.GetString("Licensed"); }
        }
    }
}
