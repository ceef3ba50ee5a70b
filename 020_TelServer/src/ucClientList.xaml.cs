/*
 * Rebuilds the list box of connected clients from the shared ClientList.cl collection, skipping
 * entries whose Type is "NEW". It then shows the number of listed clients and plays the
 * AnimateCount storyboard.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TelServer
{
    /// <summary>
    /// ucClientList.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ucClientList : UserControl
    {
        public ucClientList()
        {
            InitializeComponent();
        }

        public void RefreshClient()
        {
            int cnt = 0;
            // Invoke runs the block on the UI thread and waits for it to finish, so other threads
            // can call this method.
            lbClientList.Dispatcher.Invoke(() =>
            {
                lbClientList.Items.Clear();
                for (int i = 0; i < ClientList.cl.Count; i++)
                {
                    // For example, with three clients of which one has Type "NEW", two rows are
                    // added and the label shows 2.
                    if (!ClientList.cl[i].Type.Equals("NEW"))
                    {
                        lbClientList.Items.Add(string.Format("{0}\t{1}\t{2}", ClientList.cl[i].ClientIP, ClientList.cl[i].recvInnerLine, ClientList.cl[i].UserId));
                        cnt += 1;
                    }
                }

                lCount.Content = string.Format("{0}", cnt);
                Storyboard sb = (Storyboard)this.Resources["AnimateCount"];
                sb.Begin();
            });

        }
    }
}
