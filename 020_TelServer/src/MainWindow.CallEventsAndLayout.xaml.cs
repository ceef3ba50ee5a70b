/*
 * Routes outgoing-call, transfer and pickup requests, each given as a string array, to one of
 * several telephony controls, updates client line state when _UseTelManager is set, and records
 * each attempt through showMonitor and the mUtil logs. LG070CallEvent picks the control by looking
 * up the digit-only number first with GetIndexLG070 and then with GetIndexLGIMS070.
 * onTransferCallEvent and onRedirectCallEvent call it and turn to the PBX methods only when it
 * reports false and _IsInitTapi is set. The KT methods pass the dialed number through
 * mUtil.GetAddDDD with mDDD before dialing. Other members post pickup data over HTTP and relay the
 * reply as JSON, feed fixed test strings to the parsers, build the window in code, and define a
 * 512-byte Packet buffer.
 */
using DevExpress.Xpf.Charts;
using H.NotifyIcon;
using Microsoft.Win32;
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using vhCalendar;
using System.Windows.Forms;
using System.Linq;
using System.Net;

namespace TelServer
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        private static object syncObj = new object();

        private delegate void AddClientCallback();
        private delegate void SetTextCallback(string text);

        #region 070전화 로그서버로 전송

        /// <summary>
        // 20150326 070통합
        /// SUNP 070
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool LG070CallEvent(string[] data, LG070CallType nCallType)
        {
            // The call type is written to the console before data is read, so it appears even when
            // a later step throws.
            Console.WriteLine(string.Format("nCallType:{0}", nCallType));
            try
            {
                string tel = string.Empty;

                // For TRANSFER the line is looked up by data[2], the number the call is
                // transferred to; every other type uses data[0]. Example: data {"101","202","303"}
                // with TRANSFER looks up 303, with MAKECALL it looks up 101.
                if (nCallType == LG070CallType.TRANSFER)
                {
                    tel = data[2].Trim();
                }
                else
                {
                    tel = data[0].Trim();
                }

                // Every non-digit is stripped, so "070-1234-5678" becomes "07012345678" before the
                // index lookups.
                string num = Regex.Replace(tel, @"\D", "");
                // GetIndexLG070 returning -1 means no match in the first set, and only then is the
                // second set tried. The index found is used directly as the position in lgOcx or
                // lgIMSOcx, so the two lookups must agree with the order of those arrays.
                int idx = GetIndexLG070(num);

                if (idx == -1)
                {
                    idx = GetIndexLGIMS070(num);

                    // Both a match and a non-empty lgIMSOcx are required; if either fails, control
                    // drops to the final return false, which lets the callers try their fallback.
                    if (idx != -1 && lgIMSOcx.Length > 0)
                    {
                        // Each branch updates client state first when _UseTelManager is set, then
                        // drives the control, then writes the monitor line and the make-call log,
                        // so the state change is already made if the control call throws.
                        if (nCallType == LG070CallType.MAKECALL)
                        {
                            if (_UseTelManager)
                            {
                                // The caller data[0] goes to Ringback with data[1] as its peer;
                                // Click2Call gets data[1] and data[2] and an empty third argument.
                                setClientTelState(data[0].Trim(), "Ringback", "External", data[1].Trim());
                            }
                            lgIMSOcx[idx].Click2Call(data[1].Trim(), data[2].Trim(), string.Empty);
                            showMonitor(string.Format("연결중 : LGIMS->[{0}] {1}", num, data[1].Trim()));
                            mUtil.SaveMakeCallLog(string.Format("[070] {0} OK [{1}] {2}", nCallType, num, data[1].Trim()));
                        } 
                        else if (nCallType == LG070CallType.INTERNAL)
                        {
                            if (_UseTelManager)
                            {
                                // An internal call marks both ends InnerRingback, each naming the
                                // other as its peer.
                                setClientTelState(data[0].Trim(), "InnerRingback", "External", data[1].Trim());
                                setClientTelState(data[1].Trim(), "InnerRingback", "External", data[0].Trim());
                            }
                            lgIMSOcx[idx].Click2Call(data[1].Trim(), data[2].Trim(), string.Empty);
                            showMonitor(string.Format("연결중 : LGIMS->[{0}] {1}", num, data[1].Trim()));
                            mUtil.SaveMakeCallLog(string.Format("[070] {0} OK [{1}] {2}", nCallType, num, data[1].Trim()));
                        }
                        else if (nCallType == LG070CallType.TRANSFER)
                        {
                            if (_UseTelManager)
                            {
                                // The transferring line data[0] is shown as Disconnected and the
                                // target data[2] as Transfer with data[1] as peer; the control
                                // itself receives only data[2].
                                setClientTelState(data[0].Trim(), "Disconnected", "External", "");
                                setClientTelState(data[2].Trim(), "Transfer", "External", data[1].Trim());
                            }
                            lgIMSOcx[idx].Transfer(data[2].Trim());
                            showMonitor(string.Format("돌려주기 : LGIMS->[{0}] {1}", num, data[2].Trim()));
                            mUtil.SaveMakeCallLog(string.Format("[070] {0} OK [{1}] {2}", nCallType, num, data[2].Trim()));
                        }
                        else if (nCallType == LG070CallType.REDIRECT)
                        {
                            if (_UseTelManager)
                            {
                                // The line being taken from, data[1], is shown Disconnected, and
                                // the line taking the call, data[0], is shown Offering with
                                // data[2] as peer.
                                setClientTelState(data[1].Trim(), "Disconnected", "External", "");
                                setClientTelState(data[0].Trim(), "Offering", "External", data[2].Trim());
                            }
                            lgIMSOcx[idx].Pickup(data[0].Trim());
                            showMonitor(string.Format("당겨받기 : LGIMS->[{0}] {1}", num, data[1].Trim()));
                            mUtil.SaveMakeCallLog(string.Format("[070] {0} OK [{1}] {2}", nCallType, num, data[1].Trim()));
                        }

                        // Reached for any call type once the control check passed, including a
                        // type that none of the four branches handles.
                        return true;
                    }
                }
                else
                {
                    // Here idx came from GetIndexLG070, so it indexes lgOcx; only a non-empty
                    // lgOcx is checked, and an empty one falls through to return false.
                    if (lgOcx.Length > 0)
                    {
                        if (nCallType == LG070CallType.MAKECALL)
                        {
                            if (_UseTelManager)
                            {
                                setClientTelState(data[0].Trim(), "Ringback", "External", data[1].Trim());
                            }                            
                            lgOcx[idx].Click2Call(data[1].Trim(), data[2].Trim(), string.Empty);
                            showMonitor(string.Format("연결중 : LG070->[{0}] {1}", num, data[1].Trim()));
                            mUtil.SaveMakeCallLog(string.Format("[070] {0} OK [{1}] {2}", nCallType, num, data[1].Trim()));
                        }
                        else if (nCallType == LG070CallType.INTERNAL)
                        {
                            if (_UseTelManager)
                            {
                                setClientTelState(data[0].Trim(), "InnerRingback", "External", data[1].Trim());
                                setClientTelState(data[1].Trim(), "InnerRingback", "External", data[0].Trim());
                            }
                            lgOcx[idx].Click2Call(data[1].Trim(), data[2].Trim(), string.Empty);
                            showMonitor(string.Format("연결중 : LG070->[{0}] {1}", num, data[1].Trim()));
                            mUtil.SaveMakeCallLog(string.Format("[070] {0} OK [{1}] {2}", nCallType, num, data[1].Trim()));
                        }
                        else if (nCallType == LG070CallType.TRANSFER)
                        {
                            if (_UseTelManager)
                            {
                                setClientTelState(data[0].Trim(), "Disconnected", "External", "");
                                setClientTelState(data[2].Trim(), "Transfer", "External", data[1].Trim());
                            }
                           
                            lgOcx[idx].Transfer(data[2].Trim());
                            showMonitor(string.Format("돌려주기 : LG070->[{0}] {1}", num, data[2].Trim()));
                            mUtil.SaveMakeCallLog(string.Format("[070] {0} OK [{1}] {2}", nCallType, num, data[2].Trim()));
                        }
                        else if (nCallType == LG070CallType.REDIRECT)
                        {
                            if (_UseTelManager)
                            {
                                setClientTelState(data[1].Trim(), "Disconnected", "External", "");
                                setClientTelState(data[0].Trim(), "Offering", "External", data[2].Trim());
                            }

                            // Pickup is called with data[0], the line that takes the call, while
                            // the monitor text names data[1].
                            lgOcx[idx].Pickup(data[0].Trim());

                            showMonitor(string.Format("당겨받기 : LG070->[{0}] {1}", num, data[1].Trim()));
                            mUtil.SaveMakeCallLog(string.Format("[070] {0} OK [{1}] {2}", nCallType, num, data[1].Trim()));
                        }

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookups, the controls or the state updates is reported on
                // the monitor and in the error log, and false is returned so the callers can fall
                // back.
                showMonitor(string.Format("{0} CallEvent Exception : {1}", nCallType, ex.Message));
                mUtil.SaveErrorLog("[LG070CallEvent]", string.Format("[070] {0} FAIL [{1}] {2} {3} -> msg:{4}", nCallType, data[0], data[1], data[2], ex.Message));
                return false;
            }

            // Reached when neither lookup matched or the matching control array was empty.
            return false;
        }

        /// <summary>
        /// 20151020
        /// KT070API
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool KT070APICallEvent(string[] data)
        {
            try
            {
                string tel = data[0].Trim();
                string num = Regex.Replace(tel, @"\D", "");
                // The number actually dialed is mUtil.GetAddDDD applied to mDDD and data[1]; this
                // result, not data[1], is what the monitor and log show.
                string call_num = mUtil.GetAddDDD(mDDD, data[1].Trim());

                // SendDial receives the untouched data[0], not the digit-only num, which serves
                // only the monitor text.
                kt070API.SendDial(data[0].Trim(), call_num);

                showMonitor(string.Format("연결중 : KT070API->[{0}] {1}", num, call_num));
                string log = @"[KT070API] MAKECALL ";
                // The log lists every element of data in order, then the dialed number in
                // brackets. Example: data {"101","0212345678"} gives "[KT070API] MAKECALL  101
                // 0212345678 [call_num]", with a double space left by the prefix's trailing space.
                for (int i = 0; i < data.Length; i++)
                {
                    log = string.Format("{0} {1}", log, data[i].Trim());
                }
                log = string.Format("{0} [{1}]", log, call_num);
                mUtil.SaveMakeCallLog(log);
            }
            catch (Exception ex)
            {
                showMonitor(string.Format("{0} CallEvent Exception : {1}", "MAKECALL", ex.Message));
                mUtil.SaveErrorLog("[KT070APICallEvent]", string.Format("[070] {0} FAIL [{1}] {2} {3} -> msg:{4}", "MAKECALL", data[0], data[1], data[2], ex.Message));
                return false;
            }
            // true is returned whenever dialing and logging finish without throwing; SendDial
            // returns nothing that is checked here.
            return true;
        }

        //20150816 070 CTC 추가
        /// <summary>
        /// KT070 Centrix
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool KT070CentrixCallEvent(string[] data)
        {
            try
            {
                string tel = data[0].Trim();
                string num = Regex.Replace(tel, @"\D", "");
                string call_num = mUtil.GetAddDDD(mDDD, data[1].Trim());

                // Ringback is set before dialing, with the formatted number as peer, so the state
                // is shown even if SendDial then throws.
                if (_UseTelManager)
                {
                    setClientTelState(data[0].Trim(), "Ringback", "External", call_num);
                }

                ktCentrix.SendDial(data[0].Trim(), call_num);

                showMonitor(string.Format("연결중 : KT070Centrix->[{0}] {1}", num, call_num));
                string log = @"[070KT] MAKECALL ";
                for (int i = 0; i < data.Length; i++)
                {
                    log = string.Format("{0} {1}", log, data[i].Trim());
                }
                log = string.Format("{0} [{1}]", log, call_num);
                mUtil.SaveMakeCallLog(log);

                return true;
            }
            catch (Exception ex)
            {
                showMonitor(string.Format("{0} CallEvent Exception : {1}", "MAKECALL", ex.Message));
                mUtil.SaveErrorLog("[KT070CentrixCallEvent]", string.Format("[070] {0} FAIL [{1}] {2} {3} -> msg:{4}", "MAKECALL", data[0], data[1], data[2], ex.Message));
                return false;
            }
        }

        /// <summary>
        /// KT 070 - old APIs
        /// </summary>
        /// <param name="data"></param>
        public bool KT070CallEvent(string[] data)
        {
            try
            {
                string tel = data[0].Trim();
                string num = Regex.Replace(tel, @"\D", "");
                string call_num = mUtil.GetAddDDD(mDDD, data[1].Trim());

                if (_UseTelManager)
                {
                    setClientTelState(data[0].Trim(), "Ringback", "External", call_num);
                }

                // KT 070 -- 통화 연결
                int result = ktOcx.SendCTC(data[2].Trim(), call_num);
                // SendCTC dials from data[2], not data[0], to call_num and returns an int code;
                // 200 is the only code treated as success.
                if (result == 200)
                {                    
                    showMonitor(string.Format("연결중 : KT070->[{0}] {1}", num, call_num));
                    mUtil.SaveMakeCallLog(string.Format("[070] {0} OK [{1}] {2}", "MAKECALL", num, call_num));

                    return true;
                }
                else
                {
                    // Default text kept for any code the switch below does not list.
                    string message = "알려지지않은 오류가 발생하였습니다.";

                    // Each listed code replaces the default message; whichever text is chosen goes
                    // to the monitor and the error log, and false is returned.
                    switch (result)
                    {
                        case 2000:
                            message = "로그인 되어 있지 않습니다.";
                            break;
                        case 3000:
                            message = "수신/발신 번호가 동일합니다.";
                            break;
                        case 4004:
                            message = "전화걸기를 할 수 있는 전화번호가 아닙니다.";
                            break;
                        case 4101:
                            message = "핸드폰에 전화를 걸 권한이 없습니다.";
                            break;
                        case 4102:
                            message = "국제전화를 걸 권한이 없습니다.";
                            break;
                        case 4103:
                            message = "시내전화를 걸 권한이 없습니다.";
                            break;
                        case 4104:
                            message = "시외 전화를 걸 권한이 없습니다.";
                            break;
                    }

                    showMonitor(string.Format("{0} CallEvent Exception : {1}", "MAKECALL", message));
                    // Unlike the catch below, this log writes the formatted call_num in place of
                    // data[1].
                    mUtil.SaveErrorLog("[KT070CallEvent]", string.Format("[070] {0} FAIL [{1}] {2} {3} -> msg:{4}", "MAKECALL", data[0], call_num, data[2], message));

                    return false;
                }
            }
            catch (Exception ex)
            {
                showMonitor(string.Format("{0} CallEvent Exception : {1}", "MAKECALL", ex.Message));
                mUtil.SaveErrorLog("[KT070CallEvent]", string.Format("[070] {0} FAIL [{1}] {2} {3} -> msg:{4}", "MAKECALL", data[0], data[1], data[2], ex.Message));

                return false;
            }
        }
        #endregion

        #region "당겨받기, 돌려주기 이벤트"
        /// <summary>
        /// SUNP 070 당겨받기
        /// 20150326 070통합
        /// </summary>
        /// <param name="sData"></param>
        /// <returns></returns>
        private bool onRedirectCallEvent(string[] sData)
        {

            // 당겨받기가 실패라면, Tapi를 통해 당겨받기한다.
            if (!LG070CallEvent(sData, LG070CallType.REDIRECT))
            {
                // This fallback runs only when LG070CallEvent returned false; _IsInitTapi decides
                // between RedirectCallforPBX and a message box telling the user the line was not
                // found.
                if (_IsInitTapi)
                {
                    return RedirectCallforPBX(sData);
                }
                else
                {
                    showMonitor(string.Format("[당겨받기 실패] 회선을 찾을 수 없습니다.: onRedirectCallEvent"));
                    mUtil.showMessageBox("\n회선을 찾을 수 없습니다. \n\n  - PC에 설치된 TAPI드라이버를 확인하시기바랍니다.\r\n    -> TAPI드라이버 재접속을 위해 PC재부팅이 필요합니다.\n\n  - 교환기 변경내용이 있을 경우, TAPI연결이 불안정할 수 있습니다. \r\n\n  - [환경설정-TAPI-전화걸기사용] 체크를 확인해 주십시오. \r\n    -> 적용 후, 프로그램 재실행이 필요합니다.", "실패");
                    return false;
                }
            }

            return false;
        }

        public bool RedirectCallforPBX(string[] data)
        {
            return false;
        }

        /// <summary>
        /// 돌려주기 (SUNP, KT 070, LG070, LGIMS070 통합) - 20150313
        /// </summary>
        /// <param name="sData"></param>
        /// <returns></returns>
        private bool onTransferCallEvent(string[] sData)
        {
            // 돌려주기가 실패라면, Tapi를 통해 돌려주기한다.
            if (!LG070CallEvent(sData, LG070CallType.TRANSFER))
            {
                // Same fallback as the pickup handler: TransferCallforPBX when _IsInitTapi is set,
                // otherwise the line-not-found message box and false.
                if (_IsInitTapi)
                {
                    return TransferCallforPBX(sData);
                }
                else
                {
                    showMonitor(string.Format("[당겨받기 실패] 회선을 찾을 수 없습니다.: onRedirectCallEvent"));
                    mUtil.showMessageBox("\n회선을 찾을 수 없습니다. \n\n  - PC에 설치된 TAPI드라이버를 확인하시기바랍니다.\r\n    -> TAPI드라이버 재접속을 위해 PC재부팅이 필요합니다.\n\n  - 교환기 변경내용이 있을 경우, TAPI연결이 불안정할 수 있습니다. \r\n\n  - [환경설정-TAPI-전화걸기사용] 체크를 확인해 주십시오. \r\n    -> 적용 후, 프로그램 재실행이 필요합니다.", "실패");
                    return false;
                }
            }

            return false;
        }

        public bool TransferCallforPBX(string[] data)
        {
            return false;
        }

        #endregion

        #region [전화수신-응대]
        /// <summary>
        /// The call timer for the line in data[0] is stopped before that line is marked
        /// Disconnected with an empty peer; data[0] is used untrimmed here, unlike in the call
        /// handlers.
        /// </summary>
        private void onResetCallState(string[] data)
        {

            // 전화중지한다.
            stopCallTimer(data[0]);

            // 통화종료 표시
            setClientTelState(data[0], "Disconnected", "External", "");
        }

        #endregion

        private void sendFlowerCallingEvent(string sCID, string sDiv)
        {
        }

        private void sendFlowerPickupEvent(string sCID, string sLine, string sDiv)
        {
            string url = string.Empty;
            string strInfo = string.Empty;

            // _CcCode, the caller id, the line and the division are formatted straight into the
            // query string in this order.
            strInfo = string.Format("gbn=CMD_PICKUP&cccode={0}&telno={1}&extension_number={2}&cti_code={3}",_CcCode.ToString(), sCID, sLine, sDiv);
            url = @"http://www.popup-shop.example/ajax/tel/regist/Default.aspx?" + strInfo;

            try
            {
                // The request is a POST with an empty body and zero content length, so all data
                // travels in the query string.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                request.ContentType = "application/x-www-form-urlencoded";
                request.Method = "POST";
                request.ContentLength = 0;

                // The reply body is read whole and passed on unchanged to sendFlowerPopupEvent, so
                // the relay happens only after this request succeeds.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                using (StreamReader responseReader = new StreamReader(response.GetResponseStream()))
                {
                    string responseData = responseReader.ReadToEnd();

                    sendFlowerPopupEvent(responseData);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the request or the relay is only shown on the monitor; nothing is
                // rethrown to the caller.
                showMonitor(string.Format("[실패] sendFlowerPickupEvent Error : {0}", ex.Message));
            }
        }

        private void sendFlowerPopupEvent(string data)
        {
            try
            {
                // The given text is posted as a JSON body to FLOWER_POPUPURL; it is not parsed or
                // checked here.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(FLOWER_POPUPURL);

                request.ContentType = "application/json";
                request.Method = "POST";

                // The request stream is written and closed before GetResponse, which completes the
                // request.
                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(data);
                    streamWriter.Flush();
                    streamWriter.Close();
                }

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                // The reply is read to the end and then discarded; only an exception changes what
                // the user sees.
                using (var streamReader = new StreamReader(response.GetResponseStream()))
                {
                    var responseText = streamReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                showMonitor(string.Format("[실패] sendFlowerPopupEvent Error : {0}", ex.Message));
            }
        }

        private void bPacketTest_Calling_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Passes one fixed test string to SaveDataLDK, as a packet would be.
        /// </summary>
        private void bPacketTest_Pickup_Click(object sender, RoutedEventArgs e)
        {
            string Info = string.Empty;
            // 20151030 PACKET테스트
            Info = string.Format("\u0006\u00060382 : 79000535550037 -> 7900");
            SaveDataLDK(Info);            
        }

        /// <summary>
        /// Passes one fixed test line to SaveDataNKT.
        /// </summary>
        private void bPacketTest_Hangon_Click(object sender, RoutedEventArgs e)
        {
            string Info = string.Empty;
            // 20151030 PACKET테스트
            Info = string.Format("1 1004 15:9:4 7329 0 O 7329 0535550037 no CID name");
            SaveDataNKT(Info);
        }


        private void getTAPIServiceState()
        {
            // The result is only written to the console; no state changes.
            if (serviceExists("telepony"))
            {
                Console.WriteLine("Service exists");
            }
            else
            {
                Console.WriteLine("Service doesn't exists");
            }
        }

        public bool serviceExists(string ServiceName)
        {
            // All installed services are listed and names compared with string.Equals, which is
            // ordinal and case-sensitive, so the name must match exactly.
            return ServiceController.GetServices().Any(serviceController => serviceController.ServiceName.Equals(ServiceName));
        }

        /// <summary>
        /// A new WelcomeBalloon is shown on the tray icon tb with a slide animation and a timeout
        /// of 12000 milliseconds.
        /// </summary>
        private void ShowWelcomeBalloon(object sender, RoutedEventArgs e)
        {
            WelcomeBalloon balloon = new WelcomeBalloon();
            tb.ShowCustomBalloon(balloon, System.Windows.Controls.Primitives.PopupAnimation.Slide, 12000);
        }

        /// <summary>
        /// These fields are assigned by InitializeComponent and stay null until it has run.
        /// </summary>
        internal Grid MainGrid;
        internal TaskbarIcon tb;
        /// <summary>
        /// Each brush is the background of the matching menu text block, so setting an image on a
        /// brush changes that menu item.
        /// </summary>
        internal ImageBrush ibMonitor, ibReceived, ibClients, ibConfig;
        internal TextBlock tbMonitor, tbReceived, tbClients, tbConfig, tbMinimize, tbClose;
        internal System.Windows.Controls.Label lCCenterName, label1, lbExcuteFileVersion;
        internal Grid PageGrid;
        internal TranslateTransform Transform;
        /// <summary>
        /// Empty host grids stacked in the bottom panel; InitializeComponent adds no children to
        /// them.
        /// </summary>
        internal Grid gridKTLib, gridLGLib, gridLGIMSLib, gridSUNPOLib;
        internal System.Windows.Controls.Button bPacketTest_Calling, bPacketTest_Pickup, bPacketTest_Hangon, bMakeCallTest;

        /// <summary>
        /// The window is built in code here. The menu strip is docked at the top and the host grids
        /// at the bottom, so the page grid added last fills the rest of the DockPanel. The tray icon is a
        /// child of MainGrid, so its context menu's Exit item and its click commands (balloon with
        /// open and close buttons, window shown again) are wired here too.
        /// </summary>
        public void InitializeComponent()
        {
            MouseLeftButtonDown += Window_MouseLeftButtonDown;
            Loaded += Window_Loaded;

            MainGrid = new Grid();

            System.Windows.Controls.MenuItem menuItemExit = new System.Windows.Controls.MenuItem();
            menuItemExit.Header = "종료";
            menuItemExit.Click += MenuItemExit_Click;
            System.Windows.Controls.ContextMenu trayMenu = new System.Windows.Controls.ContextMenu();
            trayMenu.Items.Add(menuItemExit);

            tb = new TaskbarIcon();
            tb.IconSource = new BitmapImage(new Uri("pack://application:,,,/Images/TelServer.ico"));
            tb.ContextMenu = trayMenu;
            tb.DoubleClickCommand = Commands.ShowMainWindowCommand.Instance;
            tb.DoubleClickCommandParameter = tb;
            tb.LeftClickCommand = Commands.ShowCustomBalloonCommand.Instance;
            tb.LeftClickCommandParameter = tb;
            MainGrid.Children.Add(tb);

            DockPanel rootPanel = new DockPanel();
            StackPanel menuPanel = new StackPanel();
            menuPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
            DockPanel.SetDock(menuPanel, Dock.Top);

            ibMonitor = new ImageBrush();
            tbMonitor = new TextBlock { Text = "모니터" };
            tbMonitor.Background = ibMonitor;
            tbMonitor.MouseLeftButtonDown += tbMonitor_MouseLeftButtonDown;
            menuPanel.Children.Add(tbMonitor);

            ibReceived = new ImageBrush();
            tbReceived = new TextBlock { Text = "수신내역" };
            tbReceived.Background = ibReceived;
            tbReceived.MouseLeftButtonDown += tbReceived_MouseLeftButtonDown;
            menuPanel.Children.Add(tbReceived);

            ibClients = new ImageBrush();
            tbClients = new TextBlock { Text = "접속자" };
            tbClients.Background = ibClients;
            tbClients.MouseLeftButtonDown += tbClients_MouseLeftButtonDown;
            menuPanel.Children.Add(tbClients);

            ibConfig = new ImageBrush();
            tbConfig = new TextBlock { Text = "환경설정" };
            tbConfig.Background = ibConfig;
            tbConfig.MouseLeftButtonDown += tbConfig_MouseLeftButtonDown;
            menuPanel.Children.Add(tbConfig);

            tbMinimize = new TextBlock { Text = "_" };
            tbMinimize.MouseLeftButtonDown += tbControl_MouseLeftButtonDown;
            menuPanel.Children.Add(tbMinimize);

            tbClose = new TextBlock { Text = "X" };
            tbClose.MouseLeftButtonDown += tbClose_MouseLeftButtonDown;
            menuPanel.Children.Add(tbClose);

            lCCenterName = new System.Windows.Controls.Label();
            menuPanel.Children.Add(lCCenterName);

            rootPanel.Children.Add(menuPanel);

            PageGrid = new Grid();
            Transform = new TranslateTransform();
            PageGrid.RenderTransform = Transform;

            // Every page switch slides the new page in from the right.
            DoubleAnimation slideIn = new DoubleAnimation(400, 0, new Duration(TimeSpan.FromSeconds(0.3)));
            Storyboard.SetTarget(slideIn, PageGrid);
            Storyboard.SetTargetProperty(slideIn, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
            Storyboard animateTarget = new Storyboard();
            animateTarget.Children.Add(slideIn);
            Resources.Add("AnimateTarget", animateTarget);

            StackPanel pagePanel = new StackPanel();

            label1 = new System.Windows.Controls.Label();
            pagePanel.Children.Add(label1);

            gridKTLib = new Grid();
            pagePanel.Children.Add(gridKTLib);
            gridLGLib = new Grid();
            pagePanel.Children.Add(gridLGLib);
            gridLGIMSLib = new Grid();
            pagePanel.Children.Add(gridLGIMSLib);
            gridSUNPOLib = new Grid();
            pagePanel.Children.Add(gridSUNPOLib);

            lbExcuteFileVersion = new System.Windows.Controls.Label();
            pagePanel.Children.Add(lbExcuteFileVersion);

            bPacketTest_Calling = new System.Windows.Controls.Button();
            bPacketTest_Calling.Content = "Calling";
            bPacketTest_Calling.Click += bPacketTest_Calling_Click;
            pagePanel.Children.Add(bPacketTest_Calling);

            bPacketTest_Pickup = new System.Windows.Controls.Button();
            bPacketTest_Pickup.Content = "Pickup";
            bPacketTest_Pickup.Click += bPacketTest_Pickup_Click;
            pagePanel.Children.Add(bPacketTest_Pickup);

            bPacketTest_Hangon = new System.Windows.Controls.Button();
            bPacketTest_Hangon.Content = "Hangon";
            bPacketTest_Hangon.Click += bPacketTest_Hangon_Click;
            pagePanel.Children.Add(bPacketTest_Hangon);

            bMakeCallTest = new System.Windows.Controls.Button();
            bMakeCallTest.Content = "MakeCall";
            bMakeCallTest.Click += bMakeCallTest_Click;
            pagePanel.Children.Add(bMakeCallTest);

            // The host grids stay docked below the pages; PageGrid holds only the current page,
            // which every page switch replaces at index 0.
            DockPanel.SetDock(pagePanel, Dock.Bottom);
            rootPanel.Children.Add(pagePanel);
            rootPanel.Children.Add(PageGrid);

            MainGrid.Children.Add(rootPanel);

            Content = MainGrid;
        }
    }
    /// <summary>
    /// Holds a byte buffer and a position for packet data; the buffer starts at 512 bytes and can
    /// be replaced through DataBuffer by an array of any size.
    /// </summary>
    public class Packet
    {
        protected byte[] dataBuffer = new byte[512];
        /// <summary>
        /// Initializes a new instance of the Packet class.
        /// Create The Packet With the Maximum Packet Size
        /// </summary>
        public Packet()
        {
            // Zeroes the 512 bytes; a new byte array is already all zero, so this repeats that
            // state.
            Array.Clear(dataBuffer, 0, 512);
        }

        /// <summary>
        /// The Packet Data
        /// </summary>
        public byte[] DataBuffer
        {
            // Returns the array itself, not a copy, so writes by a caller change the packet;
            // replacing the array does not reset BufferPos.
            get { return dataBuffer; }
            set { dataBuffer = value; }
        }

        /// <summary>
        /// Position in the buffer
        /// </summary>
        public int BufferPos { get; set; }
    }
}
