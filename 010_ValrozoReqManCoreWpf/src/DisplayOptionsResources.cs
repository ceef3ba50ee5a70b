/*
 * Holds the display options page's header, language names and start-up option texts, each fetched
 * by key from an embedded resource table.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
    using System.Resources;

    /// <summary>
    /// The localized strings of the display options page.
    /// </summary>
    internal static class DisplayOptionsResources
    {
        /// <summary>
        /// Looks in the assembly that holds this type and falls back from the current UI culture to
        /// the neutral resources when a culture has no entry.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Valrozo.ReqMan.Core.Wpf.DisplayOptionsResources", typeof(DisplayOptionsResources).Assembly);

        internal static string DisplayOptionsHeader
        {
            get { return ResourceManager.GetString("DisplayOptionsHeader"); }
        }

        internal static string Dutch
        {
            get { return ResourceManager.GetString("Dutch"); }
        }

        internal static string English
        {
            get { return ResourceManager.GetString("English"); }
        }

        internal static string FullscreenAtStart
        {
            get { return ResourceManager.GetString("FullscreenAtStart"); }
        }

        internal static string Language
        {
            get { return ResourceManager.GetString("Language"); }
        }
    }
}
