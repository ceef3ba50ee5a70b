/*
 * A user control whose two click handlers act on the whole application: one shuts it down, and the
 * other makes the hidden main window visible again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TelServer
{
    /// <summary>
    /// FancyPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FancyPopup : UserControl
    {
        public FancyPopup()
        {
            InitializeComponent();
        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void OnShowClick(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.Visibility = Visibility.Visible;
        }
    }
}
