namespace Valrozo.ReqMan.Core.Wpf.Views
{
    using System.Resources;

    /// <summary>
    /// The localized strings of the product information view.
    /// </summary>
    internal static class ProductInformationViewResource
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("Valrozo.ReqMan.Core.Wpf.Views.ProductInformationViewResource", typeof(ProductInformationViewResource).Assembly);

        internal static string Caption
        {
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
    }
}
