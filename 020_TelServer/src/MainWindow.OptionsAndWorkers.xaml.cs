/*
 * Loads settings from a key/value table into MainWindow fields, builds the background workers that
 * watch the phone exchange and TAPI lines, and decides which incoming calls to reject.
 * getOptionData fills the business type and feature flags, and setSocket_Initialized reads two of
 * those flags, so it has to run after it. bwPBXTCPData_DoWork keeps a TCP connection to the
 * exchange, reads data in a way that depends on _machine, and hands each non-empty chunk to a
 * parser chosen by the same value. TAPI line events call rejectCallEvent when both _UseTAPI and
 * _UseReject are set, and getRejectCheck holds the caller-ID rules. Per-client call state in
 * ClientList.cl is changed by the setClient* helpers and broadcast once a second by
 * bwTelManagerEventState_DoWork, while the cleanup workers drop stale entries from their temp
 * lists every three seconds.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections;
using System.Data;
using H.NotifyIcon;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows.Interop;
using System.Text;
using System.Windows.Threading;
using System.Linq;
using System.ServiceModel;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using vhCalendar;
using JulMar.Atapi;
using System.Management;
using System.Net.Json;
using System.Windows.Media.Effects;
using DevExpress.Xpf.Charts;
using AxLGUBASEOPENAPILib;
using AxKTPCBizLib;

namespace TelServer
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        #region [ Global Fuction ]
        /// <summary>
        /// A key changes its field only when it is present and non-empty. Otherwise the field keeps
        /// its earlier value, except for TelType ("NORMAL"), Use070Login (ALL), IPhoneDivLength (4)
        /// and CCenterName ("정보없음"), which fall back to the value in their else branches. A missing
        /// BizDiv, KindOfQuick or KindOfDrive shows a message box, but the remaining keys are still
        /// read.
        /// </summary>
        public void getOptionData(Hashtable ht) {
            // INI파일에서 업종 정보를 읽어들인다.
            if (ht["BizDiv"] != null && ht["BizDiv"].ToString().Length > 0) {
                // The trimmed text is passed to the monitor as is, before it is mapped to the
                // BizDiv enum below, so an unknown value still reaches SetClientType.
                _monitor.SetClientType(ht["BizDiv"].ToString().Trim());
                // The business-type tests are separate ifs, not else-if, and each compares the
                // trimmed text exactly and case-sensitively. A value that matches none of them
                // leaves _bizDiv unchanged, and no message is shown.
                if (ht["BizDiv"].ToString().Trim().Equals("QUICK") || ht["BizDiv"].ToString().Trim().Equals("운영팀")) {
                    _bizDiv = BizDiv.Quick;

                    if (ht["KindOfQuick"] != null && ht["KindOfQuick"].ToString().Length > 0)
                    {
                        // An unrecognised KindOfQuick matches no case and leaves _kindOfQuick as
                        // it was. The assignment to sDBDiv below still copies that earlier value's
                        // name.
                        switch (ht["KindOfQuick"].ToString().Trim())
                        {
                            case "DB1":
                                _kindOfQuick = KindOfQuick.DB1;
                                break;
                            case "DB2":
                                _kindOfQuick = KindOfQuick.DB2;
                                break;
                            case "ISD":
                                _kindOfQuick = KindOfQuick.ISD;
                                break;
                        }

                        // sDBDiv receives the enum member name. For example, "DB2" selects
                        // KindOfQuick.DB2, whose ToString() is "DB2".
                        sDBDiv = _kindOfQuick.ToString();
                    }
                    else
                    {
                        mUtil.showMessageBox("- 환경설정 파일에 퀵 DB정보가 없습니다.", "설정 오류");
                    }
                }

                if (ht["BizDiv"].ToString().Trim().Equals("DRIVE"))
                {
                    _bizDiv = BizDiv.Drive;

                    if (ht["KindOfDrive"] != null && ht["KindOfDrive"].ToString().Length > 0)
                    {
                        // Same pattern as the quick DB switch. For example, " IS300 " is trimmed,
                        // selects KindOfDrive.IS300, and sDBDiv becomes "IS300".
                        switch (ht["KindOfDrive"].ToString().Trim())
                        {
                            case "ISD":
                                _kindOfDrive = KindOfDrive.ISD;
                                break;
                            case "ISS":
                                _kindOfDrive = KindOfDrive.ISS;
                                break;
                            case "IS300":
                                _kindOfDrive = KindOfDrive.IS300;
                                break;
                            case "UCard":
                                _kindOfDrive = KindOfDrive.UCard;
                                break;
                        }

                        sDBDiv = _kindOfDrive.ToString();
                    }
                    else
                    {
                        mUtil.showMessageBox("- 환경설정 파일에 대리운전 지역정보가 없습니다.", "설정 오류");
                    }
                }

                // Four different labels all map to the FoodQuick business type.
                if (ht["BizDiv"].ToString().Trim().Equals("FOODQUICK") || ht["BizDiv"].ToString().Trim().Equals("생각대로")
                    || ht["BizDiv"].ToString().Trim().Equals("리스팀") || ht["BizDiv"].ToString().Trim().Equals("생각대로[수원]"))
                {
                    _bizDiv = BizDiv.FoodQuick;
                }
                if (ht["BizDiv"].ToString().Trim().Equals("FLOWER"))
                {
                    _bizDiv = BizDiv.Flower;
                }
                if (ht["BizDiv"].ToString().Trim().Equals("TRUCK"))
                {
                    _bizDiv = BizDiv.Truck;
                }
                if (ht["BizDiv"].ToString().Trim().Equals("ISMOVE"))
                {
                    _bizDiv = BizDiv.ISMove;
                }
                if (ht["BizDiv"].ToString().Trim().Equals("ISEXP"))
                {
                    _bizDiv = BizDiv.ISExp;
                }
            }
            else {
                mUtil.showMessageBox("환경설정 파일에 업종구분 정보가 없습니다.", "설정 오류");
            }

            // INI파일에서 TAPI 사용에 대한 정보를 읽어들인다.
            if (ht["UseTAPI"] != null && ht["UseTAPI"].ToString().Length > 0) {
                // Only an exact "Y" turns the flag on. Any other non-empty text, including
                // lowercase "y", turns it off.
                if (ht["UseTAPI"].ToString().Trim().Equals("Y"))
                {
                    _UseTAPI = true;
                }
                else {
                    _UseTAPI = false;
                }
            }

            // INI파일에서 TAPI 전화걸기 사용에 대한 정보를 읽어들인다.
            if (ht["UseTAPIMonitor"] != null && ht["UseTAPIMonitor"].ToString().Length > 0) {
                // This key sets _UseTelManager. setSocket_Initialized and startTelManagerWorker
                // check that flag before running the worker that broadcasts client call states
                // once a second.
                if (ht["UseTAPIMonitor"].ToString().Trim().Equals("Y"))
                {
                    _UseTelManager = true;
                }
                else {
                    _UseTelManager = false;
                }
            }

            // INI파일에서 전화걸기 사용에 대한 정보를 읽어들인다.
            if (ht["UseMakeCall"] != null && ht["UseMakeCall"].ToString().Length > 0) {
                if (ht["UseMakeCall"].ToString().Trim().Equals("Y"))
                {
                    _UseMakeCall = true;
                }
                else {
                    _UseMakeCall = false;
                }
            }

            // INI파일에서 착신거부 사용에 대한 정보를 읽어들인다.
            if (ht["UseReject"] != null && ht["UseReject"].ToString().Length > 0) {
                // _UseReject works together with _UseTAPI. OnNewCall and OnCallStateChanged call
                // rejectCallEvent only when both are true.
                if (ht["UseReject"].ToString().Trim().Equals("Y"))
                {
                    _UseReject = true;
                }
                else {
                    _UseReject = false;
                }
            }

            // INI파일에서 TRS사용에 대한 정보를 읽어들인다.
            if (ht["DRALEVOEnabled"] != null && ht["DRALEVOEnabled"].ToString().Length > 0) {
                // setSocket_Initialized reads this flag to decide whether to connect the DRALEVO
                // proxy. That is why it must run after this method.
                if (ht["DRALEVOEnabled"].ToString().Trim().Equals("Y"))
                {
                    _DRALEVOEnabled = true;
                }
                else {
                    _DRALEVOEnabled = false;
                }
            }

            // INI파일에서 윈도우 표시에 대한 정보를 읽어들인다.
            if (ht["OpenWindow"] != null && ht["OpenWindow"].ToString().Length > 0) {
                if (ht["OpenWindow"].ToString().Trim().Equals("Y")) {
                    _OpenWindow = true;
                }
                else {
                    _OpenWindow = false;
                }
            }

            // 전화회선 타입
            if (ht["TelType"] != null && ht["TelType"].ToString().Trim().Length > 0) {

                // "PRI" and "PRI_LG" are kept as given. Any other text, a blank value or a missing
                // key all give "NORMAL".
                if (ht["TelType"].ToString().Trim().Equals("PRI"))
                {
                    _telType = "PRI";
                }
                else if (ht["TelType"].ToString().Trim().Equals("PRI_LG"))
                {
                    _telType = "PRI_LG";
                }
                else
                {
                    _telType = "NORMAL";
                }
            }
            else {
                _telType = "NORMAL";
            }

            // 수신차단 전화번호
            if (ht["TelRejectGroup"] != null && ht["TelRejectGroup"].ToString().Length > 0) {
                _TelRejectGroup = ht["TelRejectGroup"].ToString().Trim();
            }

            // 수신차단 사용 모드
            if (ht["UseRejectMode"] != null && ht["UseRejectMode"].ToString().Length > 0) {
                _TelRejectMode = ht["UseRejectMode"].ToString().Trim();
            }

            // 시스코용 DIV번호
            if (ht["DivAddNum"] != null && ht["DivAddNum"].ToString().Trim().Length > 0) {
                // int.Parse throws FormatException on non-numeric text. Nothing here catches it,
                // so the exception leaves this method and the keys after this one are not read.
                _DivAddNum = int.Parse(ht["DivAddNum"].ToString().Trim());
            }

            // 070 자동로그인 사용 설정
            if (ht["Use070Login"] != null && ht["Use070Login"].ToString().Length > 0) {
                // Unknown text matches no case and keeps the earlier _IPhoneLoginType. Only a
                // missing or empty key resets it to ALL.
                switch (ht["Use070Login"].ToString().Trim())
                {
                    case "전체접속":
                        _IPhoneLoginType = IPhoneLoginType.ALL;
                        break;
                    case "개별접속":
                        _IPhoneLoginType = IPhoneLoginType.EACH;
                        break;
                    case "접속안함":
                        _IPhoneLoginType = IPhoneLoginType.NONE;
                        break;
                }
            }
            else {
                _IPhoneLoginType = IPhoneLoginType.ALL;
            }

            // 070 자동로그인 전화번호
            if (ht["Use070TelNo"] != null && ht["Use070TelNo"].ToString().Length > 0) {
                _IPhoneLoginTelNo = ht["Use070TelNo"].ToString().Trim();
            }

            // 070 마지막 BYTE 비교용 (2018.11.05)
            if (ht["IPhoneDivLength"] != null && ht["IPhoneDivLength"].ToString().Trim().Length > 0) {
                // Falls back to 4 when the key is absent or blank. A non-numeric value throws, as
                // with DivAddNum.
                _070divLength = int.Parse(ht["IPhoneDivLength"].ToString().Trim());
            }
            else {
                _070divLength = 4;
            }

            // 상담센터 이름
            if (ht["CCenterName"] != null && ht["CCenterName"].ToString().Length > 0) {
                string centerName = string.Empty;
                // The name is wrapped in square brackets, so "Center A" is shown as "[Center A]".
                centerName = string.Format("[{0}]", ht["CCenterName"].ToString().Trim());
                // This writes to a WPF label, so the method has to be called on the window's UI
                // thread.
                this.lCCenterName.Content = centerName;
            }
            else {
                this.lCCenterName.Content = "정보없음";
            }
        }

        /// <summary>
        /// Must run after getOptionData, because the _UseTelManager and _DRALEVOEnabled flags read here
        /// are set there. The exchange and TAPI workers are built here but not started.
        /// </summary>
        public void setSocket_Initialized(Hashtable ht)
        {
            // PBX CTI Data 수집스레드 Initialized       
            // 전화 CTI 연결용
            bwPBXTCPData = new BackgroundWorker();
            bwPBXTCPData.DoWork += new DoWorkEventHandler(bwPBXTCPData_DoWork);
            bwPBXTCPData.WorkerSupportsCancellation = true;
            bwPBXTCPData.WorkerReportsProgress = true;

            // TAPI 거절
            bwInitTapi = new BackgroundWorker();
            bwInitTapi.DoWork += new DoWorkEventHandler(bwInitTapi_DoWork);
            bwInitTapi.WorkerSupportsCancellation = true;
            bwInitTapi.WorkerReportsProgress = true;

            // TAPI 전화걸기
            if (_UseTelManager)
            {
                bwTelManagerEventState = new BackgroundWorker();
                bwTelManagerEventState.DoWork += new DoWorkEventHandler(bwTelManagerEventState_DoWork);
                bwTelManagerEventState.WorkerSupportsCancellation = true;
                bwTelManagerEventState.WorkerReportsProgress = true;
                // Unlike the exchange and TAPI workers, this one starts at once.
                // mIsTelManagerStart is the loop condition in bwTelManagerEventState_DoWork, so
                // stopTelManagerWorker ends the loop by clearing it.
                bwTelManagerEventState.RunWorkerAsync();
                mIsTelManagerStart = true;
            }

            // CC 코드
            if (ht["CcCode"] != null && ht["CcCode"].ToString().Length > 0) {
                string ccCode = ht["CcCode"].ToString().Trim();
                // The string form goes to the proxy Connect call and the parsed int is stored in
                // _CcCode. Non-numeric text throws here, before any proxy connection is attempted.
                _CcCode = int.Parse(ht["CcCode"].ToString().Trim());

                // The proxy is connected only when CcCode is present and DRALEVO is enabled. Its
                // connect result and pushed messages arrive through ProxyEvent and are handled in
                // DRALEVOPushServer_ProxyEvent.
                if (_DRALEVOEnabled) {
                    // DRALEVO Proxy 연동
                    pushServer_proxy = DRALEVOProxyEvent.GetInstance();
                    pushServer_proxy.channel.Connect(ccCode);
                    pushServer_proxy.ProxyEvent += new DRALEVOProxyEvent.ProxyEventHandler(DRALEVOPushServer_ProxyEvent);
                }
            }
            else {
                mUtil.showMessageBox("- 환경설정 파일에 CcCode 정보가 없습니다.", "설정 오류");
            }

            // 소켓 IP
            if (ht["SocketIP"] != null && ht["SocketIP"].ToString().Length > 0) {
                _socketIP = ht["SocketIP"].ToString().Trim();
            }

            // 소켓 PORT
            if (ht["SocketPort"] != null && ht["SocketPort"].ToString().Length > 0) {
                // A non-numeric port throws FormatException out of this method.
                _socketPort = int.Parse(ht["SocketPort"].ToString().Trim());
            }
            else {
                mUtil.showMessageBox("- 환경설정 파일에 소켓포트 정보가 없습니다.", "설정 오류");
            }

            // This is a second check on the final value. It also catches an explicit "0". If the
            // key is missing while _socketPort still holds 0, both messages appear one after the
            // other.
            if (_socketPort == 0) {
                mUtil.showMessageBox("- 소켓 포트를 설정하지 못했습니다.", "설정 오류");
            }

            // LAN IP 서버정보 자동 업데이트
            if (ht["ServerInfoUpdate"] != null && ht["ServerInfoUpdate"].ToString().Length > 0) {
                if (ht["ServerInfoUpdate"].ToString().Trim().Equals("Y"))
                {
                    _ServerInfoUpdate = true;
                }
                else {
                    _ServerInfoUpdate = false;
                }
            }
            else {
                mUtil.showMessageBox("- 환경설정 파일에 서버정보 업데이트 사용에 대한 정보가 없습니다.", "설정 오류");
            }

            // The SK 070 receiver and its cleanup worker start only when UseSK070 is exactly "Y".
            // A missing key disables them without a message.
            if (ht["UseSK070"] != null && ht["UseSK070"].ToString().Length > 0 && ht["UseSK070"].ToString().Trim().Equals("Y"))
            {
                // SK 070 소켓 수신
                bwSK070StartSocket = new BackgroundWorker();
                bwSK070StartSocket.DoWork += new DoWorkEventHandler(bwSK070StartSocket_DoWork);
                bwSK070StartSocket.WorkerSupportsCancellation = true;
                bwSK070StartSocket.WorkerReportsProgress = true;
                bwSK070StartSocket.RunWorkerAsync();

                // bwRemoveSK070OldData_DoWork runs for the life of the process and keeps
                // listSK070PhoneTemp down to entries younger than three seconds.
                bwRemoveSK070OldData = new BackgroundWorker();
                bwRemoveSK070OldData.DoWork += new DoWorkEventHandler(bwRemoveSK070OldData_DoWork);
                bwRemoveSK070OldData.WorkerSupportsCancellation = true;
                bwRemoveSK070OldData.WorkerReportsProgress = true;
                bwRemoveSK070OldData.RunWorkerAsync();
            }

        }

        /// <summary>
        /// Does a linear search of ClientList.cl and returns the first client that has a socket,
        /// has Type "NEW" and whose recvInnerLine equals the given extension exactly. Returns null
        /// when no client matches.
        /// </summary>
        private Client getClient(string nUserInnerLine) {
            foreach (Client client in ClientList.cl)
            {
                if (client.clientSocket != null && client.Type.Equals("NEW")) 
                {
                    if (client.recvInnerLine.Equals(nUserInnerLine))
                    {
                        return client;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Stores the elapsed time and order sequence on the client found for the extension.
        /// Returns true only when they were stored and false when no connected "NEW" client has
        /// that line.
        /// </summary>
        private bool setClientTAPICallTimerData(string nUserInnerLine, string nElapsedTime, string nOrderSeq) {
            Client item = getClient(nUserInnerLine);

            if (item != null)
            {
                if (item.clientSocket != null) 
                {
                    if (item.Type.Equals("NEW")) {
                        item.ElapsedTime = nElapsedTime;
                        item.OrderSeq = nOrderSeq;

                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Records the call state, origin and caller ID for the client on the given extension.
        /// Returns false when getClient finds no matching client.
        /// </summary>
        private bool setClientTelState(string nUserInnerLine, string nState, string nOrigin, string nCID)
        {
            Client item = getClient(nUserInnerLine);

            if (item != null)
            {
                if (item.clientSocket != null)
                {
                    if (item.Type.Equals("NEW"))
                    {
                        item.CallState = nState;
                        item.CallOrigin = nOrigin;
                        item.CID = nCID;

                        // An empty, "Disconnected" or "Idle" state clears the call details,
                        // including the CID set just above. For example, setClientTelState("201",
                        // "Idle", "Inbound", "0212345678") leaves CID empty and CallState "Idle".
                        if (nState.Equals("") || nState.Equals("Disconnected") || nState.Equals("Idle")) {
                            item.ElapsedTime = string.Empty;
                            item.OrderData = string.Empty;
                            item.OrderSeq = string.Empty;
                            item.CID = string.Empty;
                        }

                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else {
                return false;
            }
            return false;
        }

        private void setTAPIEvent() {
            
        }

        /// <summary>
        /// Builds a header-only message: the LIB_TEL_REFRESH command number, character code 24,
        /// "00", character code 24. SendOCXDataAll sends it to every client.
        /// </summary>
        private void sendTAPIEventTelRefresh() {
            string sendData = string.Empty;

            sendData += string.Format("{0}", (uint)ClientCommand.LIB_TEL_REFRESH);
            sendData += (char)24;
            sendData += string.Format("{0}", "00");              // -- Reserved One          DATA.LOGIN_GBN
            sendData += (char)24;

            // 전화회선 상태체크 송신
            SendOCXDataAll(sendData);
        }

        /// <summary>
        /// Builds a LIB_CALL_STATE message. After the same two-field header as the refresh message,
        /// it appends one record for each connected "NEW" client with a UserId.
        /// </summary>
        private void sendTAPIEventState() {
            string sendData = string.Empty;
            string userId = string.Empty;
            string userLine = string.Empty;

            sendData += string.Format("{0}", (uint)ClientCommand.LIB_CALL_STATE);
            sendData += (char)24;
            sendData += string.Format("{0}", "00");              // -- Reserved One          DATA.LOGIN_GBN
            sendData += (char)24;

            foreach (Client item in ClientList.cl)
            {
                if (item.clientSocket != null && item.Type.Equals("NEW") && item.UserId != null)
                {
                    userId = item.UserId;
                    userLine = item.recvInnerLine;

                    sendData += string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|", item.UserId, item.recvInnerLine, item.AbsenceState, item.CallState, item.CallOrigin , item.CID , item.ElapsedTime, item.OrderSeq , item.OrderData);
                    sendData += (char)24;
                }
            }

            // userId and userLine keep the values of the last client that qualified. With no
            // qualifying client both stay empty and nothing is sent, so the header alone is never
            // broadcast.
            if (!userLine.Equals("") && !userId.Equals(""))
            {
                SendOCXDataAll(sendData);
            }
        }

        //TAPI 전화 상태체크 중지
        public void stopTelManagerWorker()
        {
            // Acts only while the worker is busy. It clears the loop flag, so the loop ends after
            // its current pass (the pass can include a one-second sleep), asks for cancellation
            // and drops the reference. An idle worker keeps its reference.
            if (bwTelManagerEventState != null)
            {
                if (bwTelManagerEventState.IsBusy)
                {
                    mIsTelManagerStart = false;
                    bwTelManagerEventState.CancelAsync();
                    bwTelManagerEventState = null;
                }
            }
        }

        //TAPI 전화 상태체크 시작
        public void startTelManagerWorker()
        {
            if (_UseTelManager)
            {
                // Any running state worker is stopped first, so the field points only at the
                // freshly built worker.
                stopTelManagerWorker();

                bwTelManagerEventState = new BackgroundWorker();
                bwTelManagerEventState.DoWork += new DoWorkEventHandler(bwTelManagerEventState_DoWork);
                bwTelManagerEventState.WorkerSupportsCancellation = true;
                bwTelManagerEventState.WorkerReportsProgress = true;
                bwTelManagerEventState.RunWorkerAsync();
                mIsTelManagerStart = true;
            }
        }
        #endregion

        #region [ Thread ]
        /// <summary>
        /// Broadcasts all client states about once a second while mIsTelManagerStart is true. The
        /// loop does not read CancellationPending; clearing the flag is what stops it.
        /// </summary>
        void bwTelManagerEventState_DoWork(object sender, DoWorkEventArgs e)
        {
            while (mIsTelManagerStart)
            {
                try {
                    if (_UseTelManager) {
                        sendTAPIEventState();
                        Thread.Sleep(1000);
                    }
                }
                catch (Exception ex)
                {
                    // The first exception is logged and ends the worker. It does not resume until
                    // startTelManagerWorker is called.
                    mUtil.SaveErrorLog("bwTelManagerEventState_DoWork", ex.Message);
                    break;
                }
            }
        }

        void bwInitTapi_DoWork(object sender, DoWorkEventArgs e) {
            // The worker does nothing unless an exchange type is configured and _IsInitTapi is
            // set. The same _IsInitTapi flag keeps the pruning loop below running.
            if (_machine != MACHINE.NOTUSE && _IsInitTapi)
            {
                if (tapiManager == null) {
                    // When no TAPI manager exists, the user is warned, but the worker still goes
                    // on to the pruning loop below.
                    showMonitor(string.Format("[전화걸기 실패]전화걸기 회선을 찾을 수없습니다. : bwInitTapi_DoWork"));
                    mUtil.showMessageBox("\nTAPI 전화걸기 회선을 찾을 수없습니다. \n\n  - PC에 설치된 TAPI드라이버를 확인하시기바랍니다.\r\n    -> TAPI드라이버 재접속을 위해 PC재부팅이 필요합니다.\n\n  - 교환기 변경내용이 있을 경우, TAPI연결이 불안정할 수 있습니다. \r\n\n  - [환경설정-TAPI-전화걸기사용] 체크를 확인해 주십시오. \r\n    -> 적용 후, 프로그램 재실행이 필요합니다.", "실패");
                }
                else
                {
                    // Hook line events
                    foreach (TapiLine line in tapiManager.Lines)
                    {
                        // Open the line and listen for calls
                        try
                        {
                            // All three handlers are attached before Monitor() starts delivering
                            // events for the line. A line whose hookup or Monitor() call throws is
                            // passed over, and the remaining lines are still processed.
                            line.NewCall += new EventHandler<NewCallEventArgs>(OnNewCall);
                            line.CallStateChanged += new EventHandler<CallStateEventArgs>(OnCallStateChanged);
                            line.CallInfoChanged += new EventHandler<CallInfoChangeEventArgs>(line_CallInfoChanged);
                            line.Monitor();
                        }
                        catch (Exception)
                        {

                        }
                    }
                }

                // Every three seconds the list is rebuilt with only the entries received less than
                // three seconds earlier. An entry 2.5 s old survives one pass and is 5.5 s old at
                // the next, where it is dropped, so an entry can last up to just under six
                // seconds.
                while (_IsInitTapi)
                {
                    // 일정시간 경과된 고객리스트는 제거
                    List<IPhoneTemp> tempList = new List<IPhoneTemp>();
                    foreach (IPhoneTemp item in listTAPIPhoneTemp)
                    {
                        TimeSpan ts = DateTime.Now - item.ReceivedTime;
                        if (ts.TotalSeconds < 3)
                        {
                            tempList.Add(item);
                        }
                    }
                    // The field is given a new list rather than having entries removed from the
                    // one being enumerated, which would make the foreach throw.
                    listTAPIPhoneTemp = tempList;

                    Thread.Sleep(3000);
                }
            }
        }

        void line_CallInfoChanged(object sender, CallInfoChangeEventArgs e)
        {
        }

        /// <summary>
        /// Applies the same three-second pruning rule to listKT070PhoneTemp. The loop has no exit
        /// condition, so it runs for as long as the process does.
        /// </summary>
        private void bwRemoveKT070OldData_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                // 일정시간 경과된 고객리스트는 제거
                List<IPhoneTemp> tempList = new List<IPhoneTemp>();
                foreach (IPhoneTemp item in listKT070PhoneTemp) {
                    TimeSpan ts = DateTime.Now - item.ReceivedTime;
                    if (ts.TotalSeconds < 3)
                    {
                        tempList.Add(item);
                    }
                }
                listKT070PhoneTemp = tempList;

                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// Applies the same three-second pruning to listKTNormalPhoneTemp, again with no exit
        /// condition.
        /// </summary>
        private void bwRemoveKTNormalOldData_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                // 일정시간 경과된 고객리스트는 제거
                List<IPhoneTemp> tempList = new List<IPhoneTemp>();
                foreach (IPhoneTemp item in listKTNormalPhoneTemp) {
                    TimeSpan ts = DateTime.Now - item.ReceivedTime;
                    if (ts.TotalSeconds < 3)
                    {
                        tempList.Add(item);
                    }
                }
                listKTNormalPhoneTemp = tempList;

                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// Applies the same three-second pruning to listSi415lPhoneTemp.
        /// </summary>
        private void bwRemoveSi415OldData_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                // 일정시간 경과된 고객리스트는 제거
                List<IPhoneTemp> tempList = new List<IPhoneTemp>();
                foreach (IPhoneTemp item in listSi415lPhoneTemp) {
                    TimeSpan ts = DateTime.Now - item.ReceivedTime;
                    if (ts.TotalSeconds < 3)
                    {
                        tempList.Add(item);
                    }
                }
                listSi415lPhoneTemp = tempList;

                Thread.Sleep(3000);
            }
        }


        /// <summary>
        /// Applies the same three-second pruning to listRejectlPhoneTemp, in an endless loop.
        /// </summary>
        private void bwRemoveRejectOldData_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                // 일정시간 경과된 고객리스트는 제거
                List<IPhoneTemp> tempList = new List<IPhoneTemp>();
                foreach (IPhoneTemp item in listRejectlPhoneTemp) {
                    TimeSpan ts = DateTime.Now - item.ReceivedTime;
                    if (ts.TotalSeconds < 3)
                    {
                        tempList.Add(item);
                    }
                }
                listRejectlPhoneTemp = tempList;

                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// Applies the same three-second pruning to listLGPhoneTemp.
        /// </summary>
        private void bwRemoveLGOldData_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                // 일정시간 경과된 고객리스트는 제거
                List<IPhoneTemp> tempList = new List<IPhoneTemp>();
                foreach (IPhoneTemp item in listLGPhoneTemp) {
                    TimeSpan ts = DateTime.Now - item.ReceivedTime;
                    if (ts.TotalSeconds < 3)
                    {
                        tempList.Add(item);
                    }
                }
                listLGPhoneTemp = tempList;

                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// Applies the same three-second pruning to listLGIMSPhoneTemp.
        /// </summary>
        private void bwRemoveLGIMSOldData_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                // 일정시간 경과된 고객리스트는 제거
                List<IPhoneTemp> tempList = new List<IPhoneTemp>();
                foreach (IPhoneTemp item in listLGIMSPhoneTemp) {
                    TimeSpan ts = DateTime.Now - item.ReceivedTime;
                    if (ts.TotalSeconds < 3)
                    {
                        tempList.Add(item);
                    }
                }
                listLGIMSPhoneTemp = tempList;

                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// Applies the same three-second pruning to listSamsungPhoneTemp.
        /// </summary>
        private void bwRemoveSamsungOldData_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                // 일정시간 경과된 고객리스트는 제거
                List<IPhoneTemp> tempList = new List<IPhoneTemp>();
                foreach (IPhoneTemp item in listSamsungPhoneTemp) {
                    TimeSpan ts = DateTime.Now - item.ReceivedTime;
                    if (ts.TotalSeconds < 3)
                    {
                        tempList.Add(item);
                    }
                }
                listSamsungPhoneTemp = tempList;

                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// Started by setSocket_Initialized when UseSK070 is "Y". Prunes listSK070PhoneTemp under
        /// the same rule: entries under three seconds old are kept, and it checks every three
        /// seconds.
        /// </summary>
        private void bwRemoveSK070OldData_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                // 일정시간 경과된 고객리스트는 제거
                List<IPhoneTemp> tempList = new List<IPhoneTemp>();
                foreach (IPhoneTemp item in listSK070PhoneTemp) {
                    TimeSpan ts = DateTime.Now - item.ReceivedTime;
                    if (ts.TotalSeconds < 3)
                    {
                        tempList.Add(item);
                    }
                }
                listSK070PhoneTemp = tempList;

                Thread.Sleep(3000);
            }
        }
        #endregion

        #region [ Event Function ]
        /// <summary>
        /// Handles two proxy event types, the connect result and pushed radio information. Any
        /// other event type falls through the switch and is ignored.
        /// </summary>
        private void DRALEVOPushServer_ProxyEvent(object sender, DRALEVOProxyEventArgs e) {
            string sResult = "";
            DataTable dtable = new DataTable();

            switch (e.eventType) {
                case EventType.OnConnectResult:
                    // Only the exact text "OK" counts as a successful connection. Anything else is
                    // reported to the monitor and in a message box.
                    if (!e.sResult.Equals("OK"))
                    {
                        showMonitor(string.Format("[실패] Fail to DRALEVO PushServer Connect"));
                        mUtil.showMessageBox("무전기 푸쉬 서버에 연결하지 못했습니다.", "실패");
                    }
                    else {
                        showMonitor(string.Format("[성공] Success to DRALEVO PushServer Connect"));
                    }
                    break;

                // 무전 알림 수신
                case EventType.OnSendDRALEVOInfo:
                    // Forwards the pushed payload to every client with '$' as the terminator. For
                    // example, a payload "A1" is sent as "DRALEVO_RECEIVE|PHONE|A1$". The monitor
                    // line leaves out the '$'.
                    SendDataAll(string.Format("DRALEVO_RECEIVE|PHONE|{0}$", e.sResult));
                    showMonitor(string.Format("DRALEVO_RECEIVE|PHONE|{0}", e.sResult));
                    break;
            }
        }

        /// <summary>
        /// 전화연결 CTI 쓰레드
        /// PBX로 부터 전화수신정보(SMDR)를 수신하여 입력
        /// </summary>
        void bwPBXTCPData_DoWork(object sender, DoWorkEventArgs e)
        {
            // The outer loop connects and the inner loop reads. Any read failure closes the
            // connection and leads to a fresh connect, but a failed connect ends the worker for
            // good.
            TcpClient socket = null;

            while (true)
            {
                try
                {
                    socket = new TcpClient();
                    socket.Connect(IPAddress.Parse(_PBX_IP), _PBX_Port);
                    showMonitor(string.Format("[성공] TelServer is Connected to {0} (TCP)", _machine.ToString()));
                }
                catch (Exception ex) {
                    mUtil.SaveErrorLog("bwGetTcpData_DoWork", ex.Message);
                    mUtil.showMessageBox("- 교환기 서버에 접속할 수가 없습니다.", "서버 접속 실패");
                    showMonitor(string.Format("[실패] TelServer is Connected to {0} (TCP)", _machine.ToString()));
                    // This break leaves the outer loop, so after one failed connect there are no
                    // more reconnect attempts until the worker is started again.
                    break;
                }

                NetworkStream ns = null;
                StreamReader sread = null;

                ns = socket.GetStream();
                sread = new System.IO.StreamReader(ns);

                if (_machine == MACHINE.SYNETEC_TELSERVER)
                {
                    // Only the SYNETEC exchange gets a login line, sent once per connection in
                    // ASCII, in the form "CMD_LOGIN|<first IPv4 address>|0000|TelServer".
                    byte[] byteData = Encoding.ASCII.GetBytes(String.Format("CMD_LOGIN|{0}|{1}|{2}", mUtil.GetFirstIPv4(), "0000", "TelServer"));
                    ns.Write(byteData, 0, byteData.Length);
                }

                while (true)
                {
                    string data = string.Empty;
                    try
                    {
                        if (_machine == MACHINE.LG_LDK || _machine == MACHINE.BS_TEL) {
                            // This branch reads line by line. At end of stream ReadLine returns
                            // null, GetBytes then throws, and the catch below closes the
                            // connection so the outer loop reconnects.
                            data = sread.ReadLine();
                            Encoding outencoding = Encoding.UTF8;
                            Encoding inencoding = Encoding.GetEncoding("euc-kr");
                            // The line is turned into euc-kr bytes, converted to UTF-8 bytes and
                            // decoded again before it is logged and parsed.
                            byte[] inBytes = inencoding.GetBytes(data);
                            byte[] outBytes = Encoding.Convert(inencoding, outencoding, inBytes);
                            data = outencoding.GetString(outBytes);
                            mUtil.SaveCallLog(data);
                        }
                        else if (_machine == MACHINE.Si415) {
                            byte[] buffersi415 = new byte[2048];
                            // Each read returns up to 2048 bytes, and TCP does not keep message
                            // boundaries. One record can therefore arrive split over several
                            // chunks, or several records can arrive in one chunk, and each chunk
                            // goes to the parser as a unit.
                            int bytesRead = ns.Read(buffersi415, 0, buffersi415.Length);
                            if (bytesRead == 0)
                            {
                                // A zero-byte read means the exchange closed the connection. The
                                // exception goes through the shared catch, which closes the
                                // connection so the outer loop reconnects.
                                throw new IOException("PBX connection closed");
                            }
                            data = System.Text.Encoding.ASCII.GetString(buffersi415, 0, bytesRead);
                            mUtil.SaveCallLog(data);
                        }
                        else if (_machine == MACHINE.SAMSUNG_IDCS) {
                            byte[] buffers = new byte[2048];
                            int bytesRead = ns.Read(buffers, 0, buffers.Length);
                            data = System.Text.Encoding.ASCII.GetString(buffers, 0, bytesRead);
                            // For this exchange an empty read reconnects right here, without going
                            // through the catch. If that Connect throws, the catch below runs
                            // instead. The empty data is then logged and skipped, because the
                            // parse step ignores zero-length data.
                            if (data.Equals(""))
                            {
                                if (data.Equals(""))
                                {
                                    showMonitor(string.Format("TelServer ReConnecting.."));
                                }

                                socket = null;
                                ns = null;
                                sread = null;
                                
                                socket = new TcpClient();
                                socket.Connect(IPAddress.Parse(_PBX_IP), _PBX_Port);
                                ns = socket.GetStream();
                                sread = new System.IO.StreamReader(ns);

                                showMonitor(string.Format("[성공] TelServer is ReConnected to {0} (TCP)", _machine.ToString()));
                                mUtil.SaveCallLog("PBX ReConnect Complete!!");
                            }
                            mUtil.SaveCallLog(data);
                        }
                        else {
                            byte[] buffer = new byte[2048];
                            // For the remaining types an empty read closes the connection and
                            // the outer loop connects again.
                            int bytesRead = ns.Read(buffer, 0, buffer.Length);
                            if (bytesRead == 0)
                            {
                                throw new IOException("PBX connection closed");
                            }
                            data = System.Text.Encoding.ASCII.GetString(buffer, 0, bytesRead);
                            mUtil.SaveCallLog(data);
                        }

                    }
                    catch (Exception ex) {
                        // Closes the reader, stream and socket in that order and leaves the inner
                        // loop. The outer while(true) then opens a new TcpClient.
                        mUtil.SaveErrorLog("SMDR SOCKET", ex.Message);

                        // 소켓 종료 처리~
                        if (sread != null) sread.Close();
                        if (ns != null) ns.Close();
                        if (socket != null) socket.Close();
                        break;
                    }

                    try
                    {
                        // Empty chunks are skipped, so an empty Samsung read that triggered a
                        // reconnect is logged but not parsed.
                        if (data.Length > 0)
                        {
                            // The parser is chosen by _machine. UL_SOFT shares the FOCUS_LINE
                            // parser. A type without a case here still has its data read and
                            // logged, but it is not parsed.
                            switch (_machine)
                            {
                                case MACHINE.SYNETEC_TELSERVER:
                                    SaveDataSynetecTelServer(data);
                                    break;
                                case MACHINE.SAMSUNG_IDCS:
                                    SaveDataSamsungPre(data);
                                    break;
                                case MACHINE.LG_LDK:
                                    SaveDataLDK(data);
                                    break;
                                case MACHINE.BS_TEL:
                                    SaveDataBSTEL(data);
                                    break;
                                case MACHINE.G_MAX:
                                    SaveDataGMax(data);
                                    break;
                                case MACHINE.NKT:
                                    SaveDataNKT(data);
                                    break;
                                case MACHINE.CUSTOME_TELSERVER:
                                    SaveDataCustome(data);
                                    break;
                                case MACHINE.FOCUS_LINE:
                                    SaveDataFocusLine(data);
                                    break;
                                case MACHINE.UL_SOFT:
                                    SaveDataFocusLine(data);
                                    break;
                                case MACHINE.Si415:
                                    SaveDataSi415(data);
                                    break;
                            }
                        }
                    }
                    catch (Exception ex){
                        // A parser exception is logged and the loop goes on reading from the same
                        // connection.
                        mUtil.SaveErrorLog("SMDR PROC", ex.Message);
                    }
                } // while (true) End!
            } // RECONNECT Start!
        }
        #endregion

        #region [ TAPI INIT ]
        /// <summary>
        /// Returns the first address in _addresses whose Address equals the extension exactly, or
        /// null when there is none.
        /// </summary>
        private JulMar.Atapi.TapiAddress GetAddress(string extension)
        {
            JulMar.Atapi.TapiAddress retval = null;
            foreach (JulMar.Atapi.TapiAddress item in _addresses)
            {
                if (item.Address == extension)
                {
                    retval = item;
                    break;
                }
            }
            return retval;
        }
        private void manager_LineRemoved(object sender, LineRemovedEventArgs e)
        {
            // Only reports line removals to the monitor; the handlers attached in
            // bwInitTapi_DoWork are not touched here.
            showMonitor("Manager line removed: " + e.Line);
        }
        private void manager_LineAdded(object sender, LineAddedEventArgs e)
        {
            // Only reports new lines to the monitor. This method does not attach any handlers to
            // the added line.
            showMonitor("Manager line added: " + e.Line);
        }
        void OnNewCall(object sender, NewCallEventArgs e)
        {
            JulMar.Atapi.TapiCall call = e.Call;
            // Rejection happens only when TAPI and call rejection are both enabled. The call's
            // state, reason and origin are written to the console first.
            if (_UseTAPI && _UseReject)
            {
                Console.WriteLine(string.Format("----> e.CallState : {0},  e.CallReason : {1},  e.CallOrigin : {2}" ,e.Call.CallState , e.Call.CallReason , e.Call.CallOrigin));
                rejectCallEvent(call);
            }
        }

        void OnCallStateChanged(object sender, CallStateEventArgs e)
        {
            JulMar.Atapi.TapiCall call = e.Call;

            // The same check runs on every state change, so rejectCallEvent can be called several
            // times for one call: on its arrival and again on each later state change.
            if (_UseTAPI && _UseReject)
            {
                rejectCallEvent(call);
            }
        }
        #endregion

        #region [ Other ]
        /// <summary>
        /// preReject : Before Call Method
        /// </summary>
        /// <param name="cid"></param>
        /// <returns></returns>
        public bool preRejectCheck(string cid)
        {
            // The prefixes are taken before the length test. A caller ID shorter than three
            // characters therefore throws, is logged, and gives false instead of being rejected.
            string cid3 = string.Empty;
            string cid2 = string.Empty;
            try
            {
                cid3 = cid.Substring(0, 3).ToString();
                cid2 = cid.Substring(0, 2).ToString();

                // Any caller ID of twelve or more characters is rejected, whatever its prefix.
                if (cid.Length >= 12) {
                    return true;
                }
                // The "00" and "060" prefixes are rejected. For example, "0601234567" gives true.
                if (cid2.Equals("00") || cid3.Equals("060")) {
                    return true;
                }
                // "08" prefixes are rejected except "080". So "0821234567" gives true, and
                // "0801234567" falls through to false.
                if (cid2.Equals("08") && !cid3.Equals("080")) {
                    return true;
                }
            }
            catch (Exception ex)
            {
                mUtil.SaveErrorLog(String.Format("preRejectCheck[{0}][{1}]", cid, cid3), ex.Message);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Reject: 착신거부번호 반송
        /// </summary>
        /// <param name="cid"></param>
        /// <returns></returns>
        public bool getRejectCheck(string cid)
        {
            string rejectNum = string.Empty;
            try
            {
                // The fixed prefix and length rules are checked first, and the configured list is
                // consulted only when they do not reject.
                bool pCheck = preRejectCheck(cid);

                if (pCheck) {
                    return true;
                }

                if (rejectPhoneNum != null)
                {
                    for (int i = 0; i < rejectPhoneNum.Length; i++)
                    {
                        // The match is a substring test anywhere in the caller ID, not a prefix
                        // test. An entry "1234" rejects "0212345678". The first matching entry
                        // wins and is kept only for the error log.
                        if (cid.Contains(rejectPhoneNum[i])) {
                            rejectNum = rejectPhoneNum[i];
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during the check, such as a null caller ID or a null list entry,
                // is logged with the number and gives false, so the call is not rejected.
                mUtil.SaveErrorLog(String.Format("getRejectCheck[{0}][{1}]", cid, rejectNum), ex.Message);
                return false;
            }

            return false;
        }
        #endregion

    }
}
