using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Diagnostics;
using H.NotifyIcon;
using System.Windows.Controls.Primitives;

namespace TelServer
{
    /// <summary>
    /// FancyBalloon.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FancyBalloon : UserControl
    {
        #region Fields

        public static readonly DependencyProperty BalloonTextProperty =
            DependencyProperty.Register("BalloonText", typeof(string), typeof(FancyBalloon),
                new FrameworkPropertyMetadata(""));

        #endregion

        private bool isClosing = false;

        public FancyBalloon()
        {
            this.InitializeComponent();

            // Subscribing to the closing event lets OnBalloonClosing keep the balloon open, so the
            // FadeOut storyboard can play before the popup goes away.
            TaskbarIcon.AddBalloonClosingHandler(this, OnBalloonClosing);
        }

        /// <summary>
        /// BalloonText 보여줄 text.
        /// </summary>
        public string BalloonText
        {
            get { return (string)GetValue(BalloonTextProperty); }
            set { SetValue(BalloonTextProperty, value); }
        }

        /// <summary>
        /// 닫힘 요청을 처리하고 닫는 중으로 표시.
        /// </summary>
        private void OnBalloonClosing(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops the tray icon from closing the popup itself.
            // OnFadeOutCompleted closes it once the fade has ended.
            e.Handled = true;
            // Once this is set, grid_MouseEnter no longer restarts the close timer after the
            // fade-out has begun.
            isClosing = true;
        }
        /// <summary>
        /// Resolves the TaskbarIcon that displayed
        /// the balloon and requests a close action.
        /// </summary>
        private void imgClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //the tray icon assigned this attached property to simplify access
            TaskbarIcon taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
            taskbarIcon.CloseBalloon();
        }

        /// <summary>
        /// If the users hovers over the balloon, we 
        /// don't close it.
        /// </summary>
        private void grid_MouseEnter(object sender, MouseEventArgs e)
        {
            //if we're already running the fade-out animation, do not interrupt anymore
            if (isClosing) return;

            //the tray icon assigned this attached property to simplify access
            TaskbarIcon taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
            // Restarts the auto-close countdown while the pointer is over the balloon, so hovering
            // keeps it on screen.
            taskbarIcon.ResetBalloonCloseTimer();
        }

        /// <summary>
        /// Closes the popup once the fade-out animation completed.
        /// </summary>
        private void OnFadeOutCompleted(object sender, EventArgs e)
        {
            // The parent is the Popup that hosts the balloon. The cast throws if the control is
            // placed anywhere else.
            Popup pp = (Popup)this.Parent;
            pp.IsOpen = false;
        }

        private void bOpen_Click(object sender, RoutedEventArgs e)
        {
            // Shows the main window again, then closes the popup directly, without playing the
            // fade-out.
            Application.Current.MainWindow.Visibility = Visibility.Visible;
            Popup pp = (Popup)this.Parent;
            pp.IsOpen = false;
        }

        /// <summary>
        /// Shut Down application.
        /// </summary>
        private void bClose_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).Close();
            Application.Current.Shutdown();
            //make sure the remaining process ends.
            Process[] procs = Process.GetProcessesByName("TelServer");
            if (procs.Length > 0)
            {
                procs[0].Kill();
            }
        }
    }
}
