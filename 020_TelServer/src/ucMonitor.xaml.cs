using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TelServer
{
    /// <summary>
    ///     ucMonitor.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ucMonitor : UserControl
    {
        public ucMonitor()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     데이터 표시
        /// </summary>
        /// <param name="sData"></param>
        public void SetDataValue(string sData)
        {
            // Invoke lets any thread call this, and it blocks until the UI thread applies the
            // value.
            lData.Dispatcher.Invoke(new Action(() => { lData.Content = sData; }));
        }

        /// <summary>
        ///     리스트 박스에 데이터 추가
        /// </summary>
        /// <param name="sData"></param>
        public void AddMonitorData(string sData)
        {
            lbMonitorData.Dispatcher.Invoke(new Action(() =>
            {
                // The list is held at fifty entries. At fifty, the oldest entry is dropped before
                // the new one is added, so this only works while this method is the only thing
                // adding items.
                if (lbMonitorData.Items.Count == 50)
                    lbMonitorData.Items.RemoveAt(0);
                lbMonitorData.Items.Add(sData.Trim());
            }));
        }

        /// <summary>
        ///     리스트 박스 데이터 마지막 아이템 sCid일 경우 true 반환
        /// </summary>
        /// <param name="sCid"></param>
        /// <returns></returns>
        public bool getCompareMonitorData(string sCid)
        {
            var isCompare = false;

            lbMonitorData.Dispatcher.Invoke(new Action(() =>
            {
                if (lbMonitorData.Items.Count == 0)
                    return;
                var item = lbMonitorData.Items.GetItemAt(lbMonitorData.Items.Count - 1);
                // This is a substring match against the newest entry only, not an equality test.
                if (item.ToString().Contains(sCid))
                    isCompare = true;
            }));

            // Invoke runs synchronously, so isCompare is already set when it is read here.
            return isCompare;
        }

        /// <summary>
        ///     ServerIp 설정
        /// </summary>
        /// <param name="sIp"></param>
        public void SetServerIp(string sIp)
        {
            lIP.Dispatcher.Invoke(new Action(() => { lIP.Content = sIp; }));
        }

        /// <summary>
        ///     ServerPort 설정
        /// </summary>
        /// <param name="sPort"></param>
        public void SetServerPort(string sPort)
        {
            lPort.Dispatcher.Invoke(new Action(() => { lPort.Content = sPort; }));
        }

        /// <summary>
        ///  Client 개수 표시
        /// </summary>
        public void SetClientCounter()
        {
            var cnt = 0;
            lCount.Dispatcher.Invoke(new Action(() =>
            {
                // Clients whose Type is "NEW" are left out of the count. The list is read on the
                // UI thread.
                for (var i = 0; i < ClientList.cl.Count; i++)
                    if (!ClientList.cl[i].Type.Equals("NEW"))
                        cnt++;
                var strCnt = string.Format("{0}", cnt);
                lCount.Content = strCnt;
                ((Storyboard)Resources["AnimateCount"]).Begin();
            }));
        }

        /// <summary>
        ///     Client Type 표시
        /// </summary>
        /// <param name="_type"></param>
        public void SetClientType(string _type)
        {
            // The AnimateCount storyboard scales the lCount label, not lCounter.
            lCounter.Dispatcher.Invoke(new Action(() =>
            {
                lCounter.Content = _type;
                ((Storyboard)Resources["AnimateCount"]).Begin();
            }));
        }
    }
}
