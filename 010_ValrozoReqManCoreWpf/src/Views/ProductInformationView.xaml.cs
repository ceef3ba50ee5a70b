namespace Valrozo.ReqMan.Core.Wpf.Views
{
    /// <summary>
    /// Workspace of the product information: the product, manufacturer and persons views shown in
    /// its region.
    /// </summary>
    public partial class ProductInformationView
    {
        public ProductInformationView()
        {
            InitializeComponent();
        }
    }
}
