/*
 * Gives the manufacturer view's heading and the captions of its business name and contact fields,
 * each read by key from an embedded resource table.
 */
namespace Valrozo.ReqMan.Core.Wpf.Source.Views.ProductInformation.Manufacturer
{
    using System.Resources;

    /// <summary>
    /// The localized strings of the manufacturer view.
    /// </summary>
    internal static class ManufacturerViewModelResource
    {
        /// <summary>
        /// The long base name repeats the namespace; if it no longer matches the embedded resource,
        /// GetString throws because no resource set fits.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Valrozo.ReqMan.Core.Wpf.Source.Views.ProductInformation.Manufacturer.ManufacturerViewModelResource", typeof(ManufacturerViewModelResource).Assembly);

        /// <summary>
        /// Read anew on each access, so the text follows the current UI culture.
        /// </summary>
        internal static string Manufacturer
        {
            get { return ResourceManager.GetString("Manufacturer"); }
        }

        internal static string BusinessName
        {
            get { return ResourceManager.GetString("BusinessName"); }
        }

        internal static string Address
        {
            get { return ResourceManager.GetString("Address"); }
        }

        internal static string Telephone
        {
            get { return ResourceManager.GetString("Telephone"); }
        }

        internal static string Fax
        {
            get { return ResourceManager.GetString("Fax"); }
        }

        internal static string Email
        {
            get { return ResourceManager.GetString("Email"); }
        }

        internal static string Website
        {
            get { return ResourceManager.GetString("Website"); }
        }
    }
}
