// Stand-in for DevExpress WPF (DevExpress.Xpf.Core.DXWindow): the themed window, here a plain
// WPF window.
namespace DevExpress.Xpf.Core
{
    using System.Windows;

    public class DXWindow : Window
    {
    }
}
