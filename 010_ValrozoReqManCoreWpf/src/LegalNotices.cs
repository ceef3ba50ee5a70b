/*
 * Returns the legal notices form's headers, captions, a file-open failure message and some stored
 * file and resource names. Each text is read by key from an embedded resource table on every
 * access.
 */
namespace Valrozo.ReqMan.Core.Wpf.Resources
{
    using System.Resources;

    /// <summary>
    /// The localized strings of the legal notices form.
    /// </summary>
    internal static class LegalNotices
    {
        /// <summary>
        /// The base name carries this class's namespace, which must be the full name of the
        /// embedded table for lookups to work.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Valrozo.ReqMan.Core.Wpf.Resources.LegalNotices", typeof(LegalNotices).Assembly);

        internal static string CanNotOpenFile
        {
            // Like every getter here, this returns null when no culture along the fallback chain
            // has an entry for the key.
            get { return ResourceManager.GetString("CanNotOpenFile"); }
        }

        internal static string EulaHeader
        {
            get { return ResourceManager.GetString("EulaHeader"); }
        }

        internal static string EulaPdfFileName
        {
            get { return ResourceManager.GetString("EulaPdfFileName"); }
        }

        internal static string EulaResourceName
        {
            get { return ResourceManager.GetString("EulaResourceName"); }
        }

        internal static string Licenses
        {
            get { return ResourceManager.GetString("Licenses"); }
        }

        internal static string ShowAsPdfCaption
        {
            get { return ResourceManager.GetString("ShowAsPdfCaption"); }
        }

        internal static string ThirdPartyLicencesResourceName
        {
            get { return ResourceManager.GetString("ThirdPartyLicencesResourceName"); }
        }

        internal static string ThirdPartyLicensesHeader
        {
            get { return ResourceManager.GetString("ThirdPartyLicensesHeader"); }
        }
    }
}
