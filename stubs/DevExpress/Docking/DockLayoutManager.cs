// Stand-in for DevExpress WPF (DevExpress.Xpf.Docking.DockLayoutManager): the docking layout,
// here a plain items control showing its panels one after the other.
namespace DevExpress.Xpf.Docking
{
    using System.Windows.Controls;

    public class DockLayoutManager : ItemsControl
    {
    }
}
