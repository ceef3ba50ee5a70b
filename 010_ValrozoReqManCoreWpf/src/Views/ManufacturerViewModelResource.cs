namespace Valrozo.ReqMan.Core.Wpf.Source.Views.ProductInformation.Manufacturer
{
    using System.Resources;

    /// <summary>
    /// The localized strings of the manufacturer view.
    /// </summary>
    internal static class ManufacturerViewModelResource
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("Valrozo.ReqMan.Core.Wpf.Source.Views.ProductInformation.Manufacturer.ManufacturerViewModelResource", typeof(ManufacturerViewModelResource).Assembly);

        internal static string Manufacturer
        {
            get { return ResourceManager.GetString("Manufacturer"); }
        }
    }
}
