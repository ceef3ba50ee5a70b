/*
 * Relays text messages from the server to its connected socket clients, and handles the main
 * window's tab switching, minimise, hide and exit. It also appends connected and abandoned calls,
 * plus hourly call counts, to per-day XML files, and keeps the reject-number table in step with
 * its text list. Outgoing calls are started through whichever line API is set up, with the PBX as
 * the last resort. Every Send* method builds one SendPacket and holds syncObj while it walks
 * ClientList.cl. They differ only in which clients they pick, using Type "NEW" versus other types,
 * recvInnerLine, UserId and, in some, the socket's Connected flag.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Json;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml;
using AxLGUBASEOPENAPILib;
using AxTASBASEOPENAPILib;
using JulMar.Atapi;

namespace TelServer
{
    public partial class MainWindow : Window
    {
        #region 단말 데이터 송신

        // 정해진 클라이언트만 데이터를 전송
        public void SendData(string sIn, string sData)
        {
            // Holding syncObj for the whole loop keeps concurrent Send* calls in this class from
            // writing their packets to the same sockets at once.
            lock (syncObj)
            {
                // The packet is built once and its first BufferPos bytes of DataBuffer are sent to
                // each chosen client. The using block disposes it after the loop.
                using (SendPacket sendPacket = new SendPacket())
                {
                    sendPacket.AddData(sData);

                    foreach (Client client in ClientList.cl)
                    {
                        bool inChk = false;
                        // Clients of Type "NEW" are served by SendOCXData/SendOCXDataAll instead,
                        // so they are skipped here.
                        if (!client.Type.Equals("NEW"))
                        {
                            // recvInnerLine may hold several extensions separated by ',' or ';'. A
                            // client matches only if one piece equals sIn exactly. For example,
                            // "201,202;203" matches sIn "202" but not "20".
                            if (client.recvInnerLine != null)
                            {
                                // 구분문자는 ",",";"
                                string[] inLine = client.recvInnerLine.Split(new char[] { ',', ';' });

                                foreach (string s in inLine)
                                {
                                    // 해당 단말일경우
                                    if (s.Equals(sIn))
                                    {
                                        inChk = true;
                                        break;
                                    }
                                }
                            }

                            // TelServer, 0000 번의 경우는 무조건 보낸다.
                            if (inChk || client.UserId.Equals("TelServer") || "0000".Equals(client.recvInnerLine))
                            {
                                // There is no Connected check here, unlike SendDataAll. An
                                // exception from Send leaves the loop and the method, so the log
                                // line below is not written.
                                client.clientSocket.Send(sendPacket.DataBuffer, 0, sendPacket.BufferPos, SocketFlags.None);
                            }
                        }
                    }                    
                }
                // The log line is written only after the loop finishes, still inside the lock.
                mUtil.SaveDiffusionLog(string.Format("[Send...Data] {0}", sData));
            }
        }

        /// <summary>
        /// Sends sData to at most the "NEW"-type clients that meet every test below. The client
        /// must have AbsenceState "0" and a UserId, and its recvInnerLine must equal sSendLine as a
        /// whole string, with no splitting. Its UserId must also equal sUserID.
        /// </summary>
        public void SendOCXData(string sSendLine, string sUserID, string sData)
        {
            lock (syncObj)
            {
                using (SendPacket sendPacket = new SendPacket())
                {
                    sendPacket.AddData(sData);


                   foreach (Client client in ClientList.cl)
                   {
                       if (client.Type.Equals("NEW"))
                       {
                           if (client.AbsenceState.Equals("0"))
                           {
                               // The UserId null test comes before the recvInnerLine comparison,
                               // but recvInnerLine itself is not null-checked.
                               if (client.UserId != null)
                               {
                                   if (client.recvInnerLine.Equals(sSendLine))
                                   {
                                       if (client.UserId.Equals(sUserID))
                                       {
                                           client.clientSocket.Send(sendPacket.DataBuffer, 0, sendPacket.BufferPos, SocketFlags.None);
                                       }
                                   }
                               }
                           }
                       }
                   }
                }
                
                mUtil.SaveDiffusionLog(string.Format("[SendOCXData...Data] {0}", sData));
            }
        }

        // 모든 클라이언트에게 데이터를 전송
        public void SendDataAll(string sData)
        {
            lock (syncObj)
            {
                using (SendPacket sendPacket = new SendPacket())
                {
                    sendPacket.AddData(sData);

                    foreach (Client client in ClientList.cl)
                    {
                        if (!client.Type.Equals("NEW"))
                        {
                            if (client.clientSocket.Connected)
                            {
                                client.clientSocket.Send(sendPacket.DataBuffer, 0, sendPacket.BufferPos, SocketFlags.None);
                            }
                        }
                    }
                }
                mUtil.SaveDiffusionLog(string.Format("[SendDataAll] {0}", sData));
            }
        }

        /// <summary>
        /// Inverse of SendData's filter, plus a Connected check. A non-"NEW" client receives the
        /// data only when none of its recvInnerLine pieces equals sIn, its UserId is not
        /// "TelServer" and recvInnerLine is not exactly "0000".
        /// </summary>
        public void SendDataOthers(string sIn, string sData)
        {
            lock (syncObj)
            {
                using (SendPacket sendPacket = new SendPacket())
                {
                    sendPacket.AddData(sData);

                    foreach (Client client in ClientList.cl)
                    {
                        if (!client.Type.Equals("NEW"))
                        {
                            if (client.clientSocket.Connected)
                            {
                                bool inChk = false;

                                // A null recvInnerLine leaves inChk false, so such a client counts
                                // as "other" and is sent the data.
                                if (client.recvInnerLine != null)
                                {
                                    // 구분문자는 ",",";"
                                    string[] inLine = client.recvInnerLine.Split(new char[] { ',', ';' });

                                    foreach (string s in inLine)
                                    {
                                        // 해당 단말 체크
                                        if (s.Equals(sIn))
                                        {
                                            inChk = true;
                                            break;
                                        }
                                    }
                                }

                                // TelServer 번의 경우는 무조건 보낸다.
                                if (!inChk && !client.UserId.Equals("TelServer") && !"0000".Equals(client.recvInnerLine))
                                {
                                    client.clientSocket.Send(sendPacket.DataBuffer, 0, sendPacket.BufferPos, SocketFlags.None);
                                }
                            }
                        }
                    }
                }
                mUtil.SaveDiffusionLog(string.Format("[SendDataOthers] {0}", sData));
            }
        }

        //OCX에 데이타 전송
        public void SendOCXDataAll(string sData)
        {
            lock (syncObj)
            {
                using (SendPacket sendPacket = new SendPacket())
                {
                    sendPacket.AddData(sData);

                    foreach (Client client in ClientList.cl)
                    {
                        if (client.Type.Equals("NEW"))
                        {
                            client.clientSocket.Send(sendPacket.DataBuffer, 0, sendPacket.BufferPos, SocketFlags.None);
                        }
                    }
                }
            }
        }

        // 단말의 내선번호로 Cid 정보를 전송
        public void SendNewOrder(string[] data)
        {            
            //CMD_SEND_NEW_ORDER|TelNumber|memo 정보 index[0]는  inLine, index[1]은 Cid+";"+memo
            string sData = string.Empty;

            sData = string.Format("CMD_SEND_NEW_ORDER|{0}$", data[1]);


            // Unlike the other senders, this loop does not filter on Type, so "NEW" clients are
            // included. The packet is not created in a using block.
            lock (syncObj)
            {
                SendPacket sendPacket = new SendPacket();
                sendPacket.AddData(sData);

                foreach (Client client in ClientList.cl)
                {
                    if (client.recvInnerLine != null)
                    {
                        // The test is a substring search, not a split match. With recvInnerLine
                        // "201;202", both data[0] "202" and "20" exclude the client. Clients with
                        // a null recvInnerLine are never sent the message.
                        if (client.recvInnerLine.IndexOf(data[0]) == -1)
                        {
                            client.clientSocket.Send(sendPacket.DataBuffer, 0, sendPacket.BufferPos, SocketFlags.None);
                        }
                    }
                }
            }
        }
        #endregion

        #region 창 제어부
        /// <summary>
        /// DragMove lets the window be moved by pressing and dragging anywhere that raises this
        /// handler. Marking the event handled stops it from bubbling further.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
            e.Handled = true;
        }
        #endregion
        #region 페이지 이동부
        /// <summary>
        /// Each tab handler follows the same steps. It gives its own tab the selected image and an
        /// orange label, resets the other three to the normal image and white, and swaps the page
        /// in PageGrid. It then plays the "AnimateTarget" storyboard and records the new
        /// _selectedPage. Clicking the tab that is already shown does nothing.
        /// </summary>
        private void tbMonitor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_selectedPage != SelectedPage.Monitor)
            {
                ibMonitor.ImageSource = biSelected;
                tbMonitor.Foreground = System.Windows.Media.Brushes.Orange;
                ibReceived.ImageSource = biNormal;
                tbReceived.Foreground = System.Windows.Media.Brushes.White;
                ibClients.ImageSource = biNormal;
                tbClients.Foreground = System.Windows.Media.Brushes.White;
                ibConfig.ImageSource = biNormal;
                tbConfig.Foreground = System.Windows.Media.Brushes.White;
                // RemoveAt(0) followed by Add keeps the current page at index 0 only while
                // PageGrid holds exactly one child. Any extra child added to PageGrid would shift
                // which element is removed.
                PageGrid.Children.RemoveAt(0);
                PageGrid.Children.Add(_monitor);
                Storyboard sb = (Storyboard)this.Resources["AnimateTarget"];
                sb.Begin();
                _selectedPage = SelectedPage.Monitor;
            }
        }


        private void tbReceived_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_selectedPage != SelectedPage.ReceivedData)
            {
                ibMonitor.ImageSource = biNormal;
                tbMonitor.Foreground = System.Windows.Media.Brushes.White;
                ibReceived.ImageSource = biSelected;
                tbReceived.Foreground = System.Windows.Media.Brushes.Orange;
                ibClients.ImageSource = biNormal;
                tbClients.Foreground = System.Windows.Media.Brushes.White;
                ibConfig.ImageSource = biNormal;
                tbConfig.Foreground = System.Windows.Media.Brushes.White;
                PageGrid.Children.RemoveAt(0);
                PageGrid.Children.Add(_receivedData);
                Storyboard sb = (Storyboard)this.Resources["AnimateTarget"];
                sb.Begin();
                _selectedPage = SelectedPage.ReceivedData;
                // The received-data page is refreshed on every switch to it. The steps run in this
                // order: reset its date to today, reload received and abandoned data, then reset
                // the chart.
                _receivedData.SetToday();
                _receivedData.GetReceivedData();
                _receivedData.GetAbandonedData();
                _receivedData.ResetChart();
            }
        }

        private void tbClients_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_selectedPage != SelectedPage.ClientList)
            {
                ibMonitor.ImageSource = biNormal;
                tbMonitor.Foreground = System.Windows.Media.Brushes.White;
                ibReceived.ImageSource = biNormal;
                tbReceived.Foreground = System.Windows.Media.Brushes.White;
                ibClients.ImageSource = biSelected;
                tbClients.Foreground = System.Windows.Media.Brushes.Orange;
                ibConfig.ImageSource = biNormal;
                tbConfig.Foreground = System.Windows.Media.Brushes.White;
                PageGrid.Children.RemoveAt(0);
                PageGrid.Children.Add(_clientList);
                Storyboard sb = (Storyboard)this.Resources["AnimateTarget"];
                sb.Begin();
                _selectedPage = SelectedPage.ClientList;
            }
        }

        private void tbConfig_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_selectedPage != SelectedPage.Config)
            {
                ibMonitor.ImageSource = biNormal;
                tbMonitor.Foreground = System.Windows.Media.Brushes.White;
                ibReceived.ImageSource = biNormal;
                tbReceived.Foreground = System.Windows.Media.Brushes.White;
                ibClients.ImageSource = biNormal;
                tbClients.Foreground = System.Windows.Media.Brushes.White;
                ibConfig.ImageSource = biSelected;
                tbConfig.Foreground = System.Windows.Media.Brushes.Orange;
                PageGrid.Children.RemoveAt(0);
                PageGrid.Children.Add(_config);
                Storyboard sb = (Storyboard)this.Resources["AnimateTarget"];
                sb.Begin();
                _selectedPage = SelectedPage.Config;
            }
        }
        #endregion

        #region 프로그램 종료부
        private void tbControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Hides the window instead of closing it, so the application and its listeners keep
        /// running.
        /// </summary>
        private void tbClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Full shutdown sequence. Each call state is initialised and released, then the service is
        /// stopped and the window closed. The listening socket is closed and disposed, and the WPF
        /// application is shut down. Last, the first process named "TelServer" is killed.
        /// </summary>
        private void MenuItemExit_Click(object sender, RoutedEventArgs e)
        {
            // Exit
            for (int i = 0; i < callStateArr.Length; i++)
            {
                callStateArr[i].Init();
                // Every element of callStateArr must be non-null here, because Init is called on
                // each one before it is cleared.
                callStateArr[i] = null;
            }
            callStateArr = null;

            StopService();
            this.Close();
            _socketListener.Close();
            _socketListener.Dispose();
            System.Windows.Application.Current.Shutdown();

            // GetProcessesByName matches processes by name only. The array order is not defined,
            // so whichever process comes first is the one killed.
            Process[] procArrary = Process.GetProcessesByName("TelServer");
            if (procArrary.Length > 0)
            {
                procArrary[0].Kill();
            }
        }
        #endregion

        #region 통화정보 저장

        /// <summary>
        /// Appends one Info record to today's ConnectedCall XML file. The record holds the time,
        /// line, caller id and div. Any failure is shown on the monitor and written to the error
        /// log instead of being thrown.
        /// </summary>
        private void SaveConnectedData(string line, string CompletedCid, string div)
        {
            try
            {
                mUtil.MakeDirectory(string.Format("{0}\\ConnectedCall", mCurrentPath));
                string filePath = string.Format(@"{0}\ConnectedCall\{1}.xml", mCurrentPath, GetDateFileName(DateTime.Now));
                // The loop makes sure today's file exists and starts with an XML declaration. If
                // the file is missing, it writes an empty TelInfo document and reads its first
                // line back. If that line lacks "<?xml", it deletes the file and retries after 10
                // ms. An existing file is accepted without checking.
                while (true)
                {
                    if (File.Exists(filePath))
                    {
                        break;
                    }

                    XmlDocument newDayFile = new XmlDocument();
                    newDayFile.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><TelInfo></TelInfo>");
                    newDayFile.PreserveWhitespace = true;
                    newDayFile.Save(filePath);
                    StreamReader reader = File.OpenText(filePath);
                    string sSchema = reader.ReadLine();
                    if (sSchema == null || sSchema.IndexOf("<?xml") < 0)
                    {
                        reader.Close();
                        File.Delete(filePath);
                    }
                    else
                    {
                        reader.Close();
                        break;
                    }
                    System.Threading.Thread.Sleep(10);
                }
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(filePath);
                // New records are appended under the TelInfo root. If the file has a different
                // root, root is null and AppendChild throws into the catch below.
                XmlNode root = xDoc.SelectSingleNode("/TelInfo");

                XmlNode ConnectedCall = xDoc.CreateNode(XmlNodeType.Element, "Info", "");

                // ConnectedCall child
                XmlNode Time = xDoc.CreateNode(XmlNodeType.Element, "Time", "");
                Time.InnerText = DateTime.Now.ToLongTimeString();
                ConnectedCall.AppendChild(Time);

                XmlNode InNum = xDoc.CreateNode(XmlNodeType.Element, "InNum", "");
                InNum.InnerText = line;
                ConnectedCall.AppendChild(InNum);

                XmlNode Cid = xDoc.CreateNode(XmlNodeType.Element, "Cid", "");
                Cid.InnerText = CompletedCid;
                ConnectedCall.AppendChild(Cid);

                XmlNode DivNum = xDoc.CreateNode(XmlNodeType.Element, "DivNum", "");
                DivNum.InnerText = div.ToString();
                ConnectedCall.AppendChild(DivNum);

                root.AppendChild(ConnectedCall);

                xDoc.Save(filePath);
            }
            catch (Exception e)
            {
                showMonitor(e.Message);
                mUtil.SaveErrorLog("SaveConnectedData", e.Message);
            }
        }
        

        /// <summary>
        /// Records an abandoned call in today's AbandonedCall XML file and shows it on the monitor.
        /// The caller id is normalised first, and DivNum is stored as _DivAddNum plus the numeric
        /// div.
        /// </summary>
        private void SavaAbandonData(string cid, string div)
        {
            try
            {
                string TrimCid = string.Empty;

                // A caller id that does not start with "0" gets one prepended. For example,
                // "1012345678" becomes "01012345678". An empty cid makes Substring throw, and the
                // error is logged by the catch.
                if (!cid.Substring(0, 1).Equals("0"))
                {
                    TrimCid = string.Format("0{0}", cid.Trim());
                }
                else
                {
                    TrimCid = cid.Trim();
                }

                // Int32.Parse throws on a non-numeric div, so nothing is written for that call.
                showMonitor(string.Format("Abandoned : {0} [{1}]", TrimCid, _DivAddNum + Int32.Parse(div.ToString())));

                mUtil.MakeDirectory(string.Format("{0}\\AbandonedCall", mCurrentPath));
                string filePath = string.Format(@"{0}\AbandonedCall\{1}.xml", mCurrentPath, GetDateFileName(DateTime.Now));
                // Unlike SaveConnectedData, a new file is created only when missing and is not
                // checked by reading it back.
                if (!File.Exists(filePath))
                {
                    
                    XmlDocument newDayFile = new XmlDocument();
                    newDayFile.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><TelInfo></TelInfo>");
                    newDayFile.PreserveWhitespace = true;
                    newDayFile.Save(filePath);
                }
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(filePath);
                XmlNode root = xDoc.SelectSingleNode("/TelInfo");

                XmlNode AbandonedCall = xDoc.CreateNode(XmlNodeType.Element, "Info", "");

                XmlNode Time = xDoc.CreateNode(XmlNodeType.Element, "Time", "");
                Time.InnerText = DateTime.Now.ToLongTimeString();
                AbandonedCall.AppendChild(Time);

                XmlNode Cid = xDoc.CreateNode(XmlNodeType.Element, "Cid", "");
                Cid.InnerText = TrimCid;
                AbandonedCall.AppendChild(Cid);

                XmlNode DivNum = xDoc.CreateNode(XmlNodeType.Element, "DivNum", "");
                DivNum.InnerText = string.Format("{0}", _DivAddNum + Int32.Parse(div));
                AbandonedCall.AppendChild(DivNum);

                root.AppendChild(AbandonedCall);
                xDoc.Save(filePath);
            }
            catch (Exception e)
            {
                showMonitor(e.Message);
                mUtil.SaveErrorLog("SavaAbandonData", e.Message);
            }
        }


        /// <summary>
        /// Increments today's hourly counter for either connected or abandoned calls, each kept in
        /// its own folder. A new day file is seeded with one Info row per hour, 0 through 23, each
        /// with Count 0.
        /// </summary>
        private void SavaConnectCntData(CallDiv div)
        {
            try
            {
                string folderPath = string.Empty;
                string filePath = string.Empty;
                if (div == CallDiv.Connected)
                {
                    folderPath = string.Format("{0}\\ConnectedCount", mCurrentPath);
                    filePath = string.Format(@"{0}\ConnectedCount\{1}.xml",mCurrentPath, GetDateFileName(DateTime.Now));
                }
                else
                {
                    folderPath = string.Format("{0}\\AbandonedCount", mCurrentPath);
                    filePath = string.Format(@"{0}\AbandonedCount\{1}.xml", mCurrentPath, GetDateFileName(DateTime.Now));
                }
                mUtil.MakeDirectory(folderPath);

                if (!File.Exists(filePath))
                {
                    XmlDocument newDayFile = new XmlDocument();
                    // The two seeds hold the same 24 hours with Count 0. They differ only in which
                    // hour comes first, 8 for BizDiv.Drive and 2 otherwise, which sets the row
                    // order of the file.
                    if (_bizDiv == BizDiv.Drive)
                        newDayFile.LoadXml("<?xml version=\"1.0\" standalone=\"yes\"?><TelInfo><Info><Time>8</Time><Count>0</Count></Info><Info><Time>9</Time><Count>0</Count></Info><Info><Time>10</Time><Count>0</Count></Info><Info><Time>11</Time><Count>0</Count></Info><Info><Time>12</Time><Count>0</Count></Info><Info><Time>13</Time><Count>0</Count></Info><Info><Time>14</Time><Count>0</Count></Info><Info><Time>15</Time><Count>0</Count></Info><Info><Time>16</Time><Count>0</Count></Info><Info><Time>17</Time><Count>0</Count></Info><Info><Time>18</Time><Count>0</Count></Info><Info><Time>19</Time><Count>0</Count></Info><Info><Time>20</Time><Count>0</Count></Info><Info><Time>21</Time><Count>0</Count></Info><Info><Time>22</Time><Count>0</Count></Info><Info><Time>23</Time><Count>0</Count></Info><Info><Time>0</Time><Count>0</Count></Info><Info><Time>1</Time><Count>0</Count></Info><Info><Time>2</Time><Count>0</Count></Info><Info><Time>3</Time><Count>0</Count></Info><Info><Time>4</Time><Count>0</Count></Info><Info><Time>5</Time><Count>0</Count></Info><Info><Time>6</Time><Count>0</Count></Info><Info><Time>7</Time><Count>0</Count></Info></TelInfo>");
                    else
                        newDayFile.LoadXml("<?xml version=\"1.0\" standalone=\"yes\"?><TelInfo><Info><Time>2</Time><Count>0</Count></Info><Info><Time>3</Time><Count>0</Count></Info><Info><Time>4</Time><Count>0</Count></Info><Info><Time>5</Time><Count>0</Count></Info><Info><Time>6</Time><Count>0</Count></Info><Info><Time>7</Time><Count>0</Count></Info><Info><Time>8</Time><Count>0</Count></Info><Info><Time>9</Time><Count>0</Count></Info><Info><Time>10</Time><Count>0</Count></Info><Info><Time>11</Time><Count>0</Count></Info><Info><Time>12</Time><Count>0</Count></Info><Info><Time>13</Time><Count>0</Count></Info><Info><Time>14</Time><Count>0</Count></Info><Info><Time>15</Time><Count>0</Count></Info><Info><Time>16</Time><Count>0</Count></Info><Info><Time>17</Time><Count>0</Count></Info><Info><Time>18</Time><Count>0</Count></Info><Info><Time>19</Time><Count>0</Count></Info><Info><Time>20</Time><Count>0</Count></Info><Info><Time>21</Time><Count>0</Count></Info><Info><Time>22</Time><Count>0</Count></Info><Info><Time>23</Time><Count>0</Count></Info><Info><Time>0</Time><Count>0</Count></Info><Info><Time>1</Time><Count>0</Count></Info></TelInfo>");

                    newDayFile.PreserveWhitespace = true;
                    newDayFile.Save(filePath);
                }

                using (DataSet ds = new DataSet())
                {
                    // InferSchema turns the repeated Info elements into Tables[0], with column 0
                    // as Time and column 1 as Count. Both columns are inferred as strings, which
                    // is why Count is parsed and written back as text.
                    ds.ReadXml(filePath, XmlReadMode.InferSchema);
                    DataTable datTable = ds.Tables[0];

                    DataRow[] matchingRows = datTable.Select("");
                    int nIdx = 0;
                    bool bMark = false;
                    foreach (DataRow DR in matchingRows)
                    {
                        // Every row whose Time equals the current hour, compared as text, is
                        // incremented. For example, at 14:xx a row with Time "14" and Count "3"
                        // becomes "4". If no row matches, a new row with Count "1" is appended.
                        if (DR[0].ToString().Equals(DateTime.Now.Hour.ToString()))
                        {
                            int nCount = Int32.Parse(DR[1].ToString()) + 1;

                            // The row is updated through Rows[nIdx]. This relies on Select("")
                            // returning the rows in the same order as Rows, so nIdx tracks the
                            // position of DR.
                            datTable.Rows[nIdx][1] = nCount.ToString();
                            bMark = true;
                        }

                        nIdx++;
                    }

                    if (!bMark)
                    {
                        DataRow AddRow;
                        AddRow = null;
                        AddRow = datTable.NewRow();

                        AddRow[0] = DateTime.Now.Hour.ToString();
                        AddRow[1] = "1";

                        datTable.Rows.Add(AddRow);
                    }

                    datTable.AcceptChanges();
                    // WriteXml rewrites the whole file from the table, and the chart is then reset
                    // to show the new count.
                    datTable.WriteXml(filePath);

                    _receivedData.ResetChart();
                }
            }
            catch (Exception ex)
            {
                // If the error message contains either root text, the day file is deleted so the
                // next call seeds a fresh one. This loses the counts stored so far. Any other
                // exception is swallowed without logging.
                if (ex.Message.IndexOf("루트") >= 0 || ex.Message.IndexOf("root") >= 0)
                {
                    string filePath = string.Empty;
                    if (div == CallDiv.Connected)
                    {
                        filePath = string.Format(@"{0}\ConnectedCount\{1}.xml", mCurrentPath, GetDateFileName(DateTime.Now));
                    }
                    else
                    {
                        filePath = string.Format(@"{0}\AbandonedCount\{1}.xml", mCurrentPath, GetDateFileName(DateTime.Now));
                    }

                    File.Delete(filePath);
                }
            }
        }

        #endregion

        #region 수신거부 데이터 관리

        /// <summary>
        /// Removes every reject row whose CGCODE and TELNO match data[0] and data[1]. It then
        /// rebuilds rejectPhoneNum and the text list from the rows that remain.
        /// </summary>
        private void DelTelReject(string[] data)
        {
            // Single quotes are doubled so the values cannot break out of the quoted literals in
            // the DataTable.Select filter. A null element is treated as an empty string.
            string cgCode = (data[0] ?? string.Empty).Replace("'", "''");
            string telNo = (data[1] ?? string.Empty).Replace("'", "''");
            DataRow[] dataRow = dsNoTel.Tables["T_TelReject"].Select(" CGCODE = '" + cgCode + "' AND TELNO = '" + telNo + "' ");

            for (int i = 0; i < dataRow.Length; i++)
            {
                dsNoTel.Tables["T_TelReject"].Rows.Remove(dataRow[i]);
            }

            // DelTelRejectList is called before the remaining rows are written back one per line
            // as tab-separated CGCODE and TELNO.
            mUtil.DelTelRejectList();

            rejectPhoneNum = new string[dsNoTel.Tables["T_TelReject"].Rows.Count];

            int cnt = 0;
            foreach (DataRow row in dsNoTel.Tables["T_TelReject"].Rows)
            {
                // rejectPhoneNum holds column 1 (TELNO) of each row, in table order. Its length
                // always equals the table's row count after this rebuild.
                rejectPhoneNum[cnt] = row[1].ToString();

                mUtil.WriteTelRejectList(string.Format("{0}\t{1}", row[0], row[1]));
                cnt++;
            }

            showMonitor(string.Format("수신거부 번호 제거 : CCCODE[{0}] , TELNO[{1}] 총수 : {2} ", data[0], data[1], dsNoTel.Tables["T_TelReject"].Rows.Count));
        }

        /// <summary>
        /// Adds a row without checking for an existing identical pair, so the same CGCODE/TELNO can
        /// appear twice. It then rebuilds rejectPhoneNum and the text list in the same way as
        /// DelTelReject.
        /// </summary>
        private void AddTelReject(string[] data)
        {
            DataRow dataRow = dsNoTel.Tables["T_TelReject"].NewRow();
            dataRow["CGCODE"] = data[0];
            dataRow["TELNO"] = data[1];

            dsNoTel.Tables["T_TelReject"].Rows.Add(dataRow);
            mUtil.DelTelRejectList();

            rejectPhoneNum = new string[dsNoTel.Tables["T_TelReject"].Rows.Count];

            int cnt = 0;
            
            foreach (DataRow row in dsNoTel.Tables["T_TelReject"].Rows)
            {
                rejectPhoneNum[cnt] = row[1].ToString();
                mUtil.WriteTelRejectList(string.Format("{0}\t{1}", row[0], row[1]));
                cnt++;
            }

            showMonitor(string.Format("수신거부 번호 추가 : CCCODE[{0}] , TELNO[{1}] 총수 : {2} ", data[0], data[1], dsNoTel.Tables["T_TelReject"].Rows.Count));
        }
        #endregion

        #region Helper

        /// <summary>
        /// Returns true when any lgOcx control's Name equals in_num. It returns false when there
        /// are no controls or no match.
        /// </summary>
        private bool GetInnerLG070Enabled(string in_num)
        {
            bool chk = false;

            if (lgOcx == null)
            {
                return false;
            }

            for (int i = 0; i < lgOcx.Length; i++)
            {
                if (lgOcx[i].Name.Equals(in_num))
                {
                    chk = true;
                    break;
                }
            }
            return chk;
        }

        /// <summary>
        /// Matches on AccessibleName, not Name as GetInnerLG070Enabled does. The loop does not stop
        /// at a match, so the last matching index is returned, or -1 when lgOcx is null or nothing
        /// matches.
        /// </summary>
        private int GetIndexLG070(string in_num)
        {
            int nIdx = -1;

            if (lgOcx == null)
            {
                return -1;
            }

            for (int i = 0; i < lgOcx.Length; i++)
            {
                if (lgOcx[i].AccessibleName.Equals(in_num))
                {
                    nIdx = i;
                }
            }
            return nIdx;
        }

        /// <summary>
        /// Same lookup as GetIndexLG070, but over lgIMSOcx.
        /// </summary>
        private int GetIndexLGIMS070(string in_num)
        {
            int nIdx = -1;

            if (lgIMSOcx == null)
            {
                return -1;
            }

            for (int i = 0; i < lgIMSOcx.Length; i++)
            {
                if (lgIMSOcx[i].AccessibleName.Equals(in_num))
                {
                    nIdx = i;
                }
            }
            return nIdx;
        }
        #endregion

        #region  자동전화걸기 전화 연결부

        // 071-1111-2222;T;LG;치과;30 (전화번호;타입;브랜드;DB구분;통화시간)

        public bool UserMakeCall(string[] data) // data[0] :Line data[1]:Cid data[2] : div
        {

            if (ktCentrix != null)
                return KT070CentrixCallEvent(data);
            if (kt070API != null)
                return KT070APICallEvent(data);
            if (ktOcx != null)
                return KT070CallEvent(data);

            if (!LG070CallEvent(data, LG070CallType.MAKECALL))
            {
                if ( _machine == MACHINE.Si415|| _machine == MACHINE.BS_TEL)
                {
                    return MakeCallforPBX(data);
                }
                else
                {
                    if (_IsInitTapi)
                    {
                        return MakeCallforPBX(data);
                    }
                    else
                    {
                        showMonitor(string.Format("[전화걸기 실패]전화걸기 회선을 찾을 수없습니다.: UserMakeCall"));
                        mUtil.showMessageBox("\n전화걸기 회선을 찾을 수없습니다. \n\n  - PC에 설치된 TAPI드라이버를 확인하시기바랍니다.\r\n    -> TAPI드라이버 재접속을 위해 PC재부팅이 필요합니다.\n\n  - 교환기 변경내용이 있을 경우, TAPI연결이 불안정할 수 있습니다. \r\n\n  - [환경설정-TAPI-전화걸기사용] 체크를 확인해 주십시오. \r\n    -> 적용 후, 프로그램 재실행이 필요합니다.", "실패");
                    }
                }
            } 
            return false;
        }

        
        /// <summary>
        /// Dials through the configured PBX. Si415 uses a raw TCP message and BS_TEL uses an HTTP
        /// request. Any other machine looks up a TAPI line and calls MakeCall on it. It returns
        /// true once the request has been handed off, and returns false on any exception or when no
        /// TAPI line is found.
        /// </summary>
        public bool MakeCallforPBX(string[] data)
        {
            try
            {
                string sLine = string.Empty;

                if (_machine == MACHINE.Si415)
                {
                    _TcpClient_Si415 = null;
                    try
                    {
                        string Cid = string.Empty;
                        string sLine_ = string.Empty;
                        string div = string.Empty;

                        // Only the first space-separated token of data[0] is used as the line.
                        // Non-digits are stripped from the caller id, so "010-1234-5678" becomes
                        // "01012345678".
                        string[] inDNIS = data[0].Split(new char[] { ' ' } );
                        
                        if (data.Length < 3)
                        {
                            sLine_ = inDNIS[0].Trim();
                            Cid = Regex.Replace(data[1].Trim(), @"\D", "");

                            showMonitor(string.Format("sLine:{0}, sCid:{1}",sLine_,Cid));
                        }
                        else
                        {
                            sLine_ = inDNIS[0].Trim();
                            Cid = Regex.Replace(data[1].Trim(), @"\D", "");
                            div = data[2].Trim();
                        }

                        _TcpClient_Si415 = new TcpClient();
                        _TcpClient_Si415.Connect(IPAddress.Parse(_PBX_IP), 41515);

                        string sDNIS = string.Empty;
                        // A caller id longer than 11 digits carries its own DNIS prefix of
                        // _divLength digits. For example, with _divLength 4, "123401012345678"
                        // splits into DNIS "1234" and Cid "01012345678". Shorter ids use the
                        // configured si415_DNIS.
                        if (Cid.Length > 11)
                        {
                            sDNIS = Cid.Substring(0, _divLength);
                            Cid = Cid.Substring(_divLength, (Cid.Length - _divLength));
                        }
                        else
                        {
                            sDNIS = si415_DNIS;
                        }                        

                        // The PBX message is ASCII text in the form "#IO|line|cid|dnis$" followed
                        // by a newline. It goes on a fresh TCP connection to port 41515 of
                        // _PBX_IP.
                        string sSendData = string.Format("#IO|{0}|{1}|{2}$\n", sLine_, Cid, sDNIS);
                        
                        byte[] sendData = Encoding.ASCII.GetBytes(sSendData);
                        NetworkStream stream = _TcpClient_Si415.GetStream();
                        stream.Write(sendData, 0, sendData.Length);
                        stream.Close();
                        _TcpClient_Si415 = null;
                        showMonitor(string.Format("연결중 : PBX->[{0}] {1}", sLine_, Cid));
                        mUtil.SaveMakeCallLog(string.Format("[PBX] OK [{0}] {1}", sLine_, Cid));
                        return true;
                    }
               
                    catch (Exception ex)
                    {
                        mUtil.SaveErrorLog("si415MakeCallforPBX", ex.Message);
                        showMonitor(string.Format("- 교환기 서버에 접속할 수가 없습니다."));

                        return false;
                    }

                }
                
                if (_machine == MACHINE.BS_TEL)
                {
                    try
                    {
                        string Cid = string.Empty;
                        string sLine_ = string.Empty;

                        string[] inDNIS = data[0].Split(new char[] { ' ' });

                        if (data.Length < 3)
                        {
                            sLine_ = inDNIS[0].Trim();
                            Cid = Regex.Replace(data[1].Trim(), @"\D", "");
                        }
                        else
                        {
                            sLine_ = inDNIS[0].Trim();
                            Cid = Regex.Replace(data[1].Trim(), @"\D", "");
                        }

                        // 대표번호발신
                        string url = string.Format("http://{0}:8097/call?n={1}&p={2}", _PBX_IP, sLine_, Cid);                                               

                        showMonitor(url);

                        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                        req.Method = "GET";

                        using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                        {
                            StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.GetEncoding("UTF-8"));
                            string result = sr.ReadToEnd();
                            if (!result.Equals("CALL_OK"))
                            {
                                mUtil.SaveErrorLog("KT_IPMakeCallforPBX", result);
                                showMonitor(string.Format("- 교환기 서버에 접속 중 오류가 발생하였습니다.[{0}]", result));

                                return false;
                            }
                        }
                        showMonitor(string.Format("연결중 : PBX->[{0}] {1}", sLine_, Cid));
                        mUtil.SaveMakeCallLog(string.Format("[PBX] OK [{0}] {1}", sLine_, Cid));

                        return true;
                    }
                    catch (Exception ex)
                    {
                        mUtil.SaveErrorLog("KT_IPMakeCallforPBX", ex.Message);
                        showMonitor(string.Format("- 교환기 서버에 접속할 수가 없습니다."));

                        return false;
                    }
                }
                if (_machine == MACHINE.SAMSUNG_IDCS)
                    sLine = string.Format("DCS Line {0}", data[0].Trim().Substring(0, data[0].IndexOf(' ')));
                else
                    sLine = string.Format("{0}", data[0].Trim());

                JulMar.Atapi.TapiLine line = GetLine(sLine);
                if (line != null)
                {
                    // The TAPI call is placed with data[1] exactly as given, without the digit
                    // stripping used by the Si415 and BS_TEL branches.
                    line.MakeCall(data[1]);
                    showMonitor(string.Format("연결중 : PBX->[{0}] {1}", sLine, data[1].Trim()));
                    mUtil.SaveMakeCallLog(string.Format("[PBX] OK [{0}] {1}", sLine, data[1].Trim()));
                    return true;
                }
                else
                    showMonitor(string.Format("[전화걸기 실패]전화걸기 회선을 찾을 수없습니다.: {0}", sLine));
            }
            catch (System.Exception e)
            {
                showMonitor(string.Format("PBX MakeCall Exception : {0}", e.Message));
                // A failure is logged with the raw data[0] and data[1], and the method returns
                // false.
                mUtil.SaveMakeCallLog(string.Format("[PBX] FAIL [{0}] {1} -> msg:{2}", data[0], data[1], e.Message));
                return false;
            }
            return false;
        }

        #endregion

    }
}
