/*
 * Code-behind that turns the view model's expand and collapse request events into calls on the
 * navigationTree control. It then uses the view model as DataContext for the bindings.
 */
namespace Valrozo.ReqMan.Core.Wpf.Views
{
    /// <summary>
    /// Interaction logic for RequirementNavigationView.xaml
    /// </summary>
    public partial class RequirementNavigationView
    {
        public RequirementNavigationView(RequirementNavigationViewModel viewmodel)
        {
            InitializeComponent();
            viewmodel.CollapseTocRequestEvent += Viewmodel_CollapseTocRequestEvent;
            viewmodel.ExpandTocRequestEvent+= Viewmodel_ExpandTocRequestEvent;

            DataContext = viewmodel;
        }

        private void Viewmodel_CollapseTocRequestEvent(object sender, System.EventArgs e)
        {
            navigationTree.CollapseAll();
            // After collapsing, the selection is cleared so no node stays selected inside the
            // folded tree.
            navigationTree.SelectedItem = null;
        }

        private void Viewmodel_ExpandTocRequestEvent(object sender, System.EventArgs e)
        {
            navigationTree.ExpandAll();
        }
    }
}
