/*
 * Reads the product information captions from the assembly's embedded resource set by key, so each
 * property returns the string for the current UI culture at the moment it is read.
 */
namespace Valrozo.ReqMan.Core.Wpf.Views
{
    using System.Resources;

    /// <summary>
    /// The localized strings of the product information view.
    /// </summary>
    internal static class ProductInformationViewResource
    {
        /// <summary>
        /// The base name must match the full name of the embedded .resources file in this assembly;
        /// if it does not, every getter throws MissingManifestResourceException on its first read.
        /// </summary>
        private static readonly ResourceManager ResourceManager = new ResourceManager("Valrozo.ReqMan.Core.Wpf.Views.ProductInformationViewResource", typeof(ProductInformationViewResource).Assembly);

        /// <summary>
        /// Nothing is cached here: each read looks the key up again, so a change of
        /// CurrentUICulture shows in later reads.
        /// </summary>
        internal static string Caption
        {
            // GetString returns null rather than throwing when the key is found in no culture.
            get { return ResourceManager.GetString("Caption"); }
        }

        internal static string Tooltip
        {
            get { return ResourceManager.GetString("Tooltip"); }
        }

        internal static string Product
        {
            get { return ResourceManager.GetString("Product"); }
        }

        internal static string ProductName
        {
            get { return ResourceManager.GetString("ProductName"); }
        }

        internal static string CommercialName
        {
            get { return ResourceManager.GetString("CommercialName"); }
        }

        internal static string Model
        {
            get { return ResourceManager.GetString("Model"); }
        }

        internal static string Series
        {
            get { return ResourceManager.GetString("Series"); }
        }

        internal static string SerialNumber
        {
            get { return ResourceManager.GetString("SerialNumber"); }
        }

        internal static string Function
        {
            get { return ResourceManager.GetString("Function"); }
        }

        internal static string YearOfManufacturing
        {
            get { return ResourceManager.GetString("YearOfManufacturing"); }
        }
    }
}
