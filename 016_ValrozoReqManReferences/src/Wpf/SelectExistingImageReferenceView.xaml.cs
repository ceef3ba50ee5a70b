namespace Valrozo.ReqMan.References.Wpf
{
    using System.Windows.Controls;

    /// <summary>
    /// Lists the project's images to link one to the active requirement.
    /// </summary>
    public partial class SelectExistingImageReferenceView : UserControl
    {
        public SelectExistingImageReferenceView()
        {
            this.InitializeComponent();
        }

        public SelectExistingImageReferenceView(SelectExistingImageReferenceViewModel model)
            : this()
        {
            this.DataContext = model;
        }
    }
}
