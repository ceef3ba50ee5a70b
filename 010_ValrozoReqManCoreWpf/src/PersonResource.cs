/*
 * Serves the singular and plural titles of the person views and the captions of the name and
 * company properties, each read by key from an embedded resource table.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
    using System.Resources;

    /// <summary>
    /// The localized strings of the person list and edit views.
    /// </summary>
    internal static class PersonResource
    {
        /// <summary>
        /// Built once; the culture used is the current UI culture at each GetString call, so a
        /// language change shows on the next read.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Valrozo.ReqMan.Core.Wpf.PersonResource", typeof(PersonResource).Assembly);

        internal static string CompanyNamePropertyTitle
        {
            get { return ResourceManager.GetString("CompanyNamePropertyTitle"); }
        }

        internal static string FirstNamePropertyTitle
        {
            get { return ResourceManager.GetString("FirstNamePropertyTitle"); }
        }

        internal static string LastNamePropertyTitle
        {
            get { return ResourceManager.GetString("LastNamePropertyTitle"); }
        }

        internal static string Person
        {
            get { return ResourceManager.GetString("Person"); }
        }

        internal static string Persons
        {
            get { return ResourceManager.GetString("Persons"); }
        }
    }
}
