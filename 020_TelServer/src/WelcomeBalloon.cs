using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TelServer
{
    /// <summary>
    /// 시작 알림 풍선: shown from the tray icon when the server window has loaded.
    /// </summary>
    public class WelcomeBalloon : UserControl
    {
        public WelcomeBalloon()
        {
            Width = 260;
            Content = new Border
            {
                Margin = new Thickness(5),
                Padding = new Thickness(15),
                CornerRadius = new CornerRadius(8),
                BorderThickness = new Thickness(1),
                BorderBrush = new SolidColorBrush(Color.FromRgb(0x7F, 0x9D, 0xB9)),
                Background = new SolidColorBrush(Color.FromRgb(0xF4, 0xF8, 0xFC)),
                Child = new TextBlock { Text = "텔서버가 시작되었습니다.", TextWrapping = TextWrapping.Wrap }
            };
        }
    }
}
