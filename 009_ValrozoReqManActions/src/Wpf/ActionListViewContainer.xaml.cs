using System.Windows.Controls;

namespace Valrozo.ReqMan.Actions.Wpf
{
    /// <summary>
    /// The main workspace page of the actions: holds the region the action list is shown in.
    /// </summary>
    public partial class ActionListViewContainer : UserControl
    {
        public ActionListViewContainer()
        {
            InitializeComponent();
        }
    }
}
