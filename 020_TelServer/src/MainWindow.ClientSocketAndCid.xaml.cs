/*
 * Handles incoming calls, connected clients and caller-ID hardware for the main window. Blocked
 * caller IDs are answered and dropped, or redirected, through TAPI. A background worker runs a TCP
 * accept loop and reads pipe-delimited commands from each client, one receive after another.
 * Handlers send pickup, login and transfer messages back to clients and keep per-line call timers.
 * Serial-port devices and the multi-slot caller-ID events are turned into call records, a second
 * listener on a fixed port takes caller numbers from another source, and a login result string is
 * parsed into a status line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using DralevoComm;
using System.Threading;
using System.Net.Json;
using JulMar.Atapi;
using System.IO.Ports;
using System.Windows.Forms;

namespace TelServer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Normalises the caller ID, records each new number once in listRejectlPhoneTemp, then
        /// asks getRejectCheck whether the number is blocked. If it is blocked, the call is dropped
        /// or redirected according to _TelRejectMode.
        /// </summary>
        private void rejectCallEvent(TapiCall call)
        {
            // Reject handling runs only for these four business divisions; for any other division,
            // calls pass through untouched.
            if (_bizDiv == BizDiv.Quick || _bizDiv == BizDiv.Drive || _bizDiv == BizDiv.ISMove || _bizDiv == BizDiv.ISExp)
            {
                // Kept outside the try so the catch block can log whatever value it reached; it
                // stays empty if the failure came before normalisation.
                string strCID = string.Empty;

                try
                {
                    // Caller IDs of seven characters or fewer skip every check, so short or
                    // internal numbers are never rejected.
                    if (call.CallerId.Length > 7)
                    {
                        // Adds a leading "0" when it is missing, e.g. "1012345678" becomes
                        // "01012345678"; a number that already starts with "0" is only trimmed.
                        if (!call.CallerId.Substring(0, 1).Equals("0"))
                        {
                            strCID = string.Format("0{0}", call.CallerId.Trim());
                        } else {
                            strCID = call.CallerId.Trim();
                        }

                        //착신거부 검사 시작 - 불필요한 조회 방지
                        if(!IsExistCid(strCID, "Reject")) {
                            // A number not seen yet is stored with its arrival time so that later
                            // calls from it take the early-return path below.
                            IPhoneTemp mTempPhone = new IPhoneTemp();
                            mTempPhone.Cid  = strCID;
                            mTempPhone.ReceivedTime = DateTime.Now;

                            // Monitor.Enter with the lockTaken flag lets the finally block release
                            // the lock only when it was really acquired, because other threads use
                            // the same list.
                            bool lockTaken = false;
                            try {
                                System.Threading.Monitor.Enter(listRejectlPhoneTemp, ref lockTaken);
                                listRejectlPhoneTemp.Add(mTempPhone);
                            } finally {
                                if (lockTaken)
                                    System.Threading.Monitor.Exit(listRejectlPhoneTemp);
                            }
                        } else {
                            // A number already in the list returns here and is not checked again;
                            // only this one fixed number goes on to the reject check every time.
                            if(!strCID.Equals("01012345678")) return;
                        }
                        //착신거부 검사 종료 - 불필요한 조회 방지

                        if (getRejectCheck(strCID))
                        {
                            // The mode string compared here selects answer-and-drop; any other
                            // value of _TelRejectMode redirects to _TelRejectGroup instead.
                            if (_TelRejectMode.Equals("착신거부"))
                            {
                                showMonitor(string.Format("수신거부[Drop] : {0}", strCID));
                                // The privilege is set before Answer, and Drop then releases the
                                // call at once, so the caller is picked up and hung up.
                                call.Privilege = Privilege.Monitor;
                                call.Answer();
                                call.Drop();
                                mUtil.SaveRedirectLog(string.Format("수신거부[Drop] : {0}", strCID));
                            } else {

                                showMonitor(string.Format("수신거부[Redirect] : {0} [{1}] 수신거부그룹:{2}", strCID, call.GroupId, _TelRejectGroup));
                                call.Privilege = Privilege.Monitor;
                                // Sends the call to the configured reject group, and the log
                                // records the group the call came from next to the target group.
                                call.Redirect(_TelRejectGroup, 0);
                                mUtil.SaveRedirectLog(string.Format("수신거부[Redirect] : {0} [{1}] 수신거부그룹:{2}", strCID, call.GroupId, _TelRejectGroup));
                            }
                        }
                    }
                } catch (Exception ex) {
                    // Logs both the raw TAPI caller ID and the normalised value, and swallows the
                    // exception so the TAPI event handler keeps running.
                    mUtil.SaveErrorLog("rejectCallEvent[" + call.CallerId + "][" + strCID + "]", ex.Message);
                }
            }
        }

        /// <summary>
        /// Runs on the bwClientSocket background worker. The listener is built only on the first
        /// run, so a restarted worker reuses the existing socket. The address is the configured
        /// fixed IP or, when none is set, the first IPv4 address of the PC. When _ServerInfoUpdate
        /// is set, that address and port are reported to the database server. A bind or listen
        /// failure shows a message box, but the method still goes on into the accept loop.
        /// </summary>
        private void bwClientSocket_DoWork(object sender, DoWorkEventArgs e)
        {
            if (_socketListener == null)
            {
                _socketListener  = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                string strSocketIP = string.Empty;
                if (_socketIP.Length > 0)
                {
                    strSocketIP = _socketIP;
                }
                else
                {
                    strSocketIP = mUtil.GetFirstIPv4();// get the first IP
                }

                // Dns.Resolve is given the IP text, and the first address in its list becomes the
                // local endpoint.
                IPHostEntry    ipHost     = System.Net.Dns.Resolve(strSocketIP);
                IPAddress      ipAddr     = ipHost.AddressList[0];
                IPEndPoint     localEP    = new IPEndPoint(ipAddr, _socketPort);

                string sDBDiv = string.Empty;
                string sCcIp = string.Empty;
                // DivInfo fills the database division and call-center IP that are sent with the
                // server registration below.
                DivInfo(ref sDBDiv, ref sCcIp);

                try
                {
                    if (_ServerInfoUpdate)
                    {
                        string rev = _WSRequest.UpdateTelServerInfo2(sDBDiv, _kindOfQuick.ToString(), sCcIp, _CcCode.ToString(), strSocketIP, _socketPort.ToString()).Trim();
                        // The web service answers "1" when saving fails; any other answer is taken
                        // as success.
                        if (rev.Equals("1"))
                        {
                            mUtil.showMessageBox("- 서버의 아이피와 포트를 DB서버에 저장하지 못했습니다.", "실패");
                        }
                    }
                } catch (Exception ex) {
                    mUtil.showMessageBox(string.Format("Socket 오류\r\n - {0}", ex.Message), "오류");
                }

                try
                {
                    _socketListener.Bind(localEP);
                    _socketListener.Listen(100);
                } catch (Exception ex) {
                    string ipv4 = mUtil.GetFirstIPv4();          // check for a valid IP in case its invalid
                    // When a fixed IP is configured and differs from the machine's first IPv4
                    // address, the message asks the user to fix the setting; otherwise it points
                    // to a second running instance.
                    if (!string.IsNullOrEmpty(_socketIP) && !ipv4.Equals(_socketIP))
                    {
                        mUtil.showMessageBox(string.Format("- 소켓 생성 실패\n {0}\n\n- 환경설정의 고정IP와 실제 IP가 다릅니다. \r\n고정IP를 삭제 또는 수정 후 다시 시도하십시요.", ex.Message), "실패");
                    } else {
                        mUtil.showMessageBox(string.Format("- 소켓 생성 실패\n {0}\n\n- 프로세스상에 중복실행 여부를 확인해주세요.", ex.Message), "실패");
                    }
                }
            }

            // Posts one asynchronous accept at a time: the event is reset, BeginAccept is posted,
            // and WaitOne blocks until OnClientConnect sets the event. Cancellation is tested only
            // at the top of each pass, so a pending cancel is seen after the next connection
            // arrives.
            while (true)
            {
                if (bwClientSocket != null)
                {
                    if (bwClientSocket.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                _allDone.Reset();
                try {
                    // Exceptions from BeginAccept are ignored, and the loop goes on to wait on
                    // _allDone.
                    _socketListener.BeginAccept(new AsyncCallback(OnClientConnect), _socketListener);
                } catch (System.Exception) {
                }
                _allDone.WaitOne();
            }
        }

        /// <summary>
        /// Stops the call timer of the first "NEW"-type client that owns this socket, using that
        /// client's inner line as the timer key, then removes the socket from ClientList, logs the
        /// removal text and refreshes the client views.
        /// </summary>
        private void disconnectClient(Client state)
        {
            string sDisInfo = string.Empty;

            foreach (Client tmpClient in ClientList.cl)
            {
                if (tmpClient.Type.Equals("NEW"))
                {
                    if (tmpClient.clientSocket != null)
                    {
                        if (tmpClient.clientSocket.Equals(state.clientSocket))
                        {
                            stopCallTimer(tmpClient.recvInnerLine);
                            break;
                        }
                    }
                }
            }

            // RemoveClient returns the text that is shown on the monitor and written to the
            // connection log.
            sDisInfo = ClientList.RemoveClient(state.clientSocket);
            showMonitor(sDisInfo);
            mUtil.SaveUserConnLog(sDisInfo);
            refreshClient();
        }

        private void refreshClient()
        {
            _clientList.RefreshClient();
            _monitor.SetClientCounter();
            // The one-second sleep blocks the calling thread, which is an I/O callback or the
            // accept worker, not the UI thread.
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Accept callback: it sets _allDone first so the accept loop can post the next BeginAccept
        /// while this connection is still being set up. The new socket gets no entry in ClientList
        /// until it sends a login command; it is only put into the receive cycle.
        /// </summary>
        public void OnClientConnect(IAsyncResult asyn)
        {
            try {

                _allDone.Set();

                Client newclientPacket = new Client();
                Socket socket = (Socket)asyn.AsyncState;
                // EndAccept on the listening socket passed as the async state gives the connected
                // client socket.
                newclientPacket.clientSocket = socket.EndAccept(asyn);

                ClientList.CleanList();

                //여러 접속자의 버퍼 동시 사용을 방지 하기 위해서....
                WaitForData(newclientPacket);
            } catch(ObjectDisposedException) {
                System.Diagnostics.Debugger.Log(0, "1", "\n OnClientConnection: Socket has been closed\n");
            } catch(SocketException se) {
                showMonitor(se.Message);
                mUtil.SaveErrorLog("OnClientConnect", se.Message);
            }
        }

        /// <summary>
        /// 클라이언트로 부터 오는 데이타의 수신 대기
        /// 클라이언트 별 1개씩 할당된다.
        /// </summary>
        /// <param name="clientPacket"></param>
        public void WaitForData(Client clientPacket)
        {
            // Posts one asynchronous read of at most 256 bytes into the client's own receive
            // buffer. The client object is the async state, so OnDataReceived knows which
            // connection and buffer the data belongs to. A SocketException is shown and logged,
            // and the client is left without a pending read.
            try
            {
                // The callback delegate is created once and shared by all clients; each read is
                // told apart by its state object.
                if (_workerCallBack == null)
                {

                    //데이타 전송시, OnDataReceived 가 실행된다.
                    _workerCallBack = new AsyncCallback(OnDataReceived);
                }

                clientPacket.clientSocket.BeginReceive(clientPacket.recvpacket.DataBuffer, 0, 256, SocketFlags.None, _workerCallBack, clientPacket);

            } catch(SocketException se) {
                showMonitor(se.Message);
                mUtil.SaveErrorLog("WaitForData", se.Message);
            }
        }


        /// <summary>
        /// Handles one completed read as one whole command: the command name and the pipe-separated
        /// fields are taken from just the bytes read, with no joining across reads. After dispatch
        /// it calls WaitForData again, so each client has at most one read pending and its commands
        /// run in order. A read of zero bytes disconnects the client without posting another read.
        /// </summary>
        public void OnDataReceived(IAsyncResult asyn)
        {
            //메모리에 로딩되어 있는 클라이언트 정보를 가져온다.
            Client client = (Client)asyn.AsyncState;
            Socket socket = client.clientSocket;

            try {
                int bytesRead = socket.EndReceive(asyn); //수신된 데이타 바이트수

                //데이타가 존재하지 않으면, 소켓 접속이 끊긴 상태임.
                if (bytesRead > 0)
                {
                    RecvPacket aRecvPacket = client.recvpacket;
                    string sData = string.Empty;
                    // The trimmed raw text is used only for the connection log lines; dispatch
                    // below uses GetCommand and the parsed fields.
                    sData = aRecvPacket.GetOriginalData(bytesRead).Trim();
                    string[] arrData = aRecvPacket.GetParseData(bytesRead);

                    if (sData.Contains("CMD_LOGIN"))
                    {
                        showMonitor(string.Format("[접속자 연결] :: {0}", sData));
                        mUtil.SaveUserConnLog(string.Format("[접속자 연결] :: {0}", sData));
                    } else if (sData.Contains("LIB_LOGIN"))
                    {
                        // For LIB_LOGIN the log line is rebuilt from the command and the first
                        // three fields, e.g. "LIB_LOGIN|ip|user|line|".
                        sData = string.Format("{0}|{1}|{2}|{3}|", aRecvPacket.GetCommand(bytesRead), arrData[0], arrData[1], arrData[2]);
                        showMonitor(string.Format("[접속자 OCX연결] :: {0}", sData));
                        mUtil.SaveUserConnLog(string.Format("[접속자 OCX연결] :: {0}", sData));
                    }

                    // Every branch below reads fixed field indexes; a message with too few fields
                    // throws IndexOutOfRangeException, which the general catch turns into a
                    // disconnect.
                    if (aRecvPacket.GetCommand(bytesRead).Equals("CMD_LOGIN"))
                    {
                        // CMD_LOGIN field order is IP, inner line, user id; the entry keeps the
                        // default client type.
                        Client UserInfoList = new Client();
                        UserInfoList.clientSocket   = socket;
                        UserInfoList.ClientIP       = arrData[0];
                        UserInfoList.recvInnerLine  = arrData[1];
                        UserInfoList.UserId         = arrData[2];
                        ClientList.Add(UserInfoList);

                        refreshClient();
                    }
                    else if (aRecvPacket.GetCommand(bytesRead).Equals("CMD_MAKECALL"))
                    {
                        UserMakeCall(arrData);
                    }
                    else if (aRecvPacket.GetCommand(bytesRead).Equals("CMD_NEW_ORDER"))
                    {
                        SendNewOrder(arrData);
                    }
                    else if (aRecvPacket.GetCommand(bytesRead).Equals("CMD_ADD"))
                    {
                        AddTelReject(arrData);
                    }
                    else if (aRecvPacket.GetCommand(bytesRead).Equals("CMD_DEL"))
                    {
                        DelTelReject(arrData);
                    }
                    else if (aRecvPacket.GetCommand(bytesRead).Equals("LIB_LOGIN"))
                    {
                        // LIB_LOGIN sends the user id before the inner line, the reverse of
                        // CMD_LOGIN, and the entry is marked "NEW". That type is what later routes
                        // OCX login replies, timers and absence updates to this client.
                        Client UserInfoList = new Client();
                        UserInfoList.clientSocket   = socket;
                        UserInfoList.ClientIP       = arrData[0];
                        UserInfoList.recvInnerLine  = arrData[2];
                        UserInfoList.UserId         = arrData[1];
                        UserInfoList.Type           = "NEW";
                        ClientList.Add(UserInfoList);

                        refreshClient();
                        // The login reply is sent after the list is refreshed, because
                        // sendLoginEvent looks the user up in ClientList.
                        sendLoginEvent(arrData);
                    }
                    else if (aRecvPacket.GetCommand(bytesRead).Equals("LIB_ABSENCE_CHECK"))
                    {
                        onAbsenceCheckEvent(arrData);
                    }
                    else if (aRecvPacket.GetCommand(bytesRead).Equals("LIB_CALL_MAKECALL"))
                    {
                        UserMakeCall(arrData);
                    }
                    else if (aRecvPacket.GetCommand(bytesRead).Equals("LIB_CALL_REDIRECT"))
                    {
                        onRedirectCallEvent(arrData);
                    }
                    else if (aRecvPacket.GetCommand(bytesRead).Equals("LIB_CALL_TRANSFER"))
                    {
                        onTransferCallEvent(arrData);
                    }
                    else if (aRecvPacket.GetCommand(bytesRead).Equals("LIB_CALL_INTERNAL"))
                    {
                        onInternalCallEvent(arrData);
                    }
                    else if (aRecvPacket.GetCommand(bytesRead).Equals("LIB_CALL_RESET"))
                    {
                        onResetCallState(arrData);
                    }
                    else if (aRecvPacket.GetCommand(bytesRead).Equals("LIB_ADD_NEW_ORDER"))
                    {
                        sendAddNewOrderEvent(arrData, AddOrderType.DEFAULT);
                    }
                }
                else
                {
                    disconnectClient(client);
                    return;
                }

                // Posts the next read only after this command has been handled.
                WaitForData(client);
            } catch(SocketException ex) {
                // Any socket error other than code 64 removes the client; with code 64 the client
                // is neither removed nor given another read.
                if (ex.ErrorCode != 64)
                {   //그냥 넘어간다 원격에서 접속 닫혔을경우 , ErrorCode = 64 이다.
                    disconnectClient(client);
                }
            } catch(Exception ex) {
                // The type is checked by its full name: ObjectDisposedException leaves the client
                // list alone, and any other exception disconnects the client.
                if (ex.GetType().FullName != "System.ObjectDisposedException")
                {    //그냥 넘어간다 원격에서 접속 닫혔을경우, OnDataReceived 에서 client.clientSocket.EndReceive(asyn) 하는 순간 System.ObjectDisposedException 이 발생한다.
                    disconnectClient(client);
                }
            }
        }

        /// <summary>
        /// Test button: takes the line at extension "7902" and dials "7900"; nothing happens when
        /// the line is not found.
        /// </summary>
        private void bMakeCallTest_Click(object sender, RoutedEventArgs e)
        {
            TapiLine line = GetLine("7902");
            if (line != null)
            {
                line.MakeCall("7900");
                showMonitor(string.Format("Calling : PBX->[7902] 7900"));
            }
        }

        /// <summary>
        /// LG070CallEvent places the internal call. On failure, the error is reported only while
        /// _IsInitTapi is false; otherwise the method returns silently.
        /// </summary>
        private void onInternalCallEvent(string[] sData)
        {
            if (!LG070CallEvent(sData, LG070CallType.INTERNAL))
            {
                if(_IsInitTapi) return;

                showMonitor(string.Format("[내선호출 실패]전화걸기 회선을 찾을 수없습니다.: UserMakeCall"));
                mUtil.showMessageBox("\n회선을 찾을 수 없습니다. \n\n  - PC에 설치된 TAPI드라이버를 확인하시기바랍니다.\r\n    -> TAPI드라이버 재접속을 위해 PC재부팅이 필요합니다.\n\n  - 교환기 변경내용이 있을 경우, TAPI연결이 불안정할 수 있습니다. \r\n\n  - [환경설정-TAPI-전화걸기사용] 체크를 확인해 주십시오. \r\n    -> 적용 후, 프로그램 재실행이 필요합니다.", "실패");
            }
        }

        /// <summary>
        /// Sends a CMD_PICKUP message built from the first four fields to older-style clients:
        /// those not typed "NEW", with a user id, and without the "(통합)" marker. Nothing is sent
        /// unless _OpenWindow is set, and sData needs at least five entries.
        /// </summary>
        private void sendAddNewOrderEvent(string[] sData, AddOrderType sType)
        {
            if (_OpenWindow)
            {
                string sToUserId    = string.Empty;
                string sOldUserId   = string.Empty;
                // For DEFAULT, field 4 "abc" matches clients named "Q_abc" or "Q_abc(신버전)"; for
                // TRANSFER, field 4 must equal the user id exactly.
                sToUserId   = string.Format("Q_{0}", sData[4]);
                sOldUserId  = string.Format("Q_{0}(신버전)", sData[4]);
                string sMsg = string.Empty;
                sMsg = string.Format("CMD_PICKUP|{0}|{1}|{2}|{3}$", sData[0], sData[1], sData[2], sData[3]);

                // syncObj serialises whole packet sends, so bytes from two broadcasts cannot
                // interleave on one socket.
                lock (syncObj)
                {
                    using (SendPacket packet = new SendPacket())
                    {
                        packet.AddData(sMsg);

                        foreach (Client aClient in ClientList.cl)
                        {
                            if (!aClient.Type.Equals("NEW") && aClient.UserId != null && !aClient.UserId.Contains("(통합)"))
                            {
                                if (sType == AddOrderType.DEFAULT)
                                {
                                    if (sToUserId.Equals(aClient.UserId) || sOldUserId.Equals(aClient.UserId))
                                    {
                                        // Sends only the filled part of the packet buffer, from 0
                                        // up to BufferPos.
                                        aClient.clientSocket.Send(packet.DataBuffer, 0, packet.BufferPos, SocketFlags.None);
                                    }
                                }
                                else if (sType == AddOrderType.TRANSFER)
                                {
                                    if (aClient.UserId.Equals(sData[4]))
                                    {
                                        aClient.clientSocket.Send(packet.DataBuffer, 0, packet.BufferPos, SocketFlags.None);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the transfer notice as code 106, a 0x18 separator, then the call type name and
        /// the message each followed by a tab, and sends it to every OCX client. Convert.ToString
        /// on the enum gives the member's name, not its number.
        /// </summary>
        private void sendTransferEvent(string nMsg, CallType nType)
        {
            string sMsg = string.Empty;
            sMsg = sMsg + Convert.ToString(106);
            sMsg = sMsg + "\x0018";
            sMsg = sMsg + "\x0009";
            sMsg = sMsg + Convert.ToString(nType);
            sMsg = sMsg + "\x0009";
            sMsg = sMsg + nMsg;
            sMsg = sMsg + "\x0009";

            SendOCXDataAll(sMsg);
        }


        /// <summary>
        /// Takes the first slot in callStateArr with no timer, fills it with the line, order
        /// sequence and caller ID, and starts a one-second timer whose state is that slot. When
        /// every slot is busy, the loop ends and nothing is started, with no message.
        /// </summary>
        public void startCallTimer(string nSendTelNo, string nSeq, string nCID)
        {
            try {
                for (int nSize = 0; nSize < callStateArr.Length; nSize++)
                {
                    if (callStateArr[nSize].nTimer == null)
                    {
                        callStateArr[nSize].nTimerEnabled   = true;
                        callStateArr[nSize].nSendLine       = nSendTelNo;
                        callStateArr[nSize].nOrderSeq       = nSeq;
                        callStateArr[nSize].nCID            = nCID;
                        callStateArr[nSize].nStopWatch      = new Stopwatch();
                        callStateArr[nSize].nStopWatch.Reset();

                        TimerCallback cb    = new TimerCallback(CallTimerTask);
                        // A due time of 0 fires the first tick at once, possibly before the
                        // stopwatch starts, so the first report may read 0 seconds.
                        System.Threading.Timer ti = new System.Threading.Timer(cb, callStateArr[nSize], 0, 1000);

                        callStateArr[nSize].nTimer  = ti;
                        callStateArr[nSize].nStopWatch.Start();
                        Console.WriteLine(string.Format("===== [{0}] Timer Start Success!!", nSendTelNo));
                        break;
                    }
                }
            } catch (Exception ex) {
                System.Windows.MessageBox.Show(string.Format("startTimer Exception\n - {0}", ex.Message));
            }
        }

        /// <summary>
        /// Stops every slot whose line matches, not just the first one: it stops the stopwatch,
        /// disposes the timer and resets the slot with Init.
        /// </summary>
        public void stopCallTimer(string nTel)
        {
            foreach (CallTimerState callState in callStateArr)
            {
                if (callState.nTimer != null && callState.nSendLine.Equals(nTel))
                {
                    Console.WriteLine(string.Format("===== [{0}] Timer Stop Success!!", nTel));
                    callState.nStopWatch.Stop();
                    callState.nTimer.Dispose();
                    callState.Init();
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread once per second and pushes the elapsed call time for the
        /// slot's line to the clients.
        /// </summary>
        private void CallTimerTask(object StateObj)
        {
            CallTimerState timerState = (CallTimerState)StateObj;

            if (timerState.nTimerEnabled)
            {
                TimeSpan ts         = timerState.nStopWatch.Elapsed;
                // The "{0:0}" format rounds to whole seconds, e.g. 12.6 s is sent as "13".
                string sCallTimer   = string.Format("{0:0}", ts.TotalSeconds);
                setClientTAPICallTimerData(timerState.nSendLine, sCallTimer, timerState.nOrderSeq);
            }
        }

        /// <summary>
        /// Builds the OCX login reply as fields joined by 0x18: code 100, result "00", the success
        /// text, a database index, the call-center code, a Y/N flag and one "user|line|대기중|" entry
        /// for each matching "NEW" client. It is sent to the user and line named in the login
        /// fields.
        /// </summary>
        private void sendLoginEvent(string[] sData)
        {
            string sMsg = string.Empty;
            int nDB     = -1;
            string sBizMode = string.Empty;

            // The database index stays -1 unless the division is Quick and the field sDBDiv is
            // "DB1" (0) or "DB2" (1).
            if (_bizDiv == BizDiv.Quick)
            {
                if (sDBDiv.Equals("DB1"))
                {
                    nDB = 0;
                }
                else if (sDBDiv.Equals("DB2"))
                {
                    nDB = 1;
                }
            }

            if (!_UseTelManager)
            {
                // The flag is "Y" when _UseTelManager is set and "N" otherwise.
                sBizMode    = string.Format("{0}", "N");
            }
            else
            {
                sBizMode    = string.Format("{0}", "Y");
            }

            sMsg    = sMsg + Convert.ToString(100);
            sMsg    = sMsg + "\x0018";
            sMsg    = sMsg + "00";
            sMsg    = sMsg + "\x0018";
            sMsg    = sMsg + "접속성공";
            sMsg    = sMsg + "\x0018";

            sMsg   = sMsg + string.Format("{0}", nDB);
            sMsg   = sMsg + "\x0018";
            sMsg   = sMsg + _CcCode.ToString();
            sMsg   = sMsg + "\x0018";
            sMsg   = sMsg + sBizMode;
            sMsg   = sMsg + "\x0018";

            foreach (Client aClient in ClientList.cl)
            {
                if (aClient.Type.Equals("NEW"))
                {
                    if (aClient.UserId != null && aClient.UserId.Equals(sData[1]))
                    {
                        sMsg    = sMsg + string.Format("{0}|{1}|대기중|", aClient.UserId, aClient.recvInnerLine);
                        sMsg    = sMsg + "\x0018";
                    }
                }
            }

            // Field 2 is the inner line and field 1 the user id, matching the LIB_LOGIN field
            // order.
            SendOCXData(sData[2], sData[1], sMsg);
        }

        /// <summary>
        /// Stores the absence state from field 1 on the first "NEW" client whose user id equals
        /// field 0; an unknown user changes nothing.
        /// </summary>
        private void onAbsenceCheckEvent(string[] sData)
        {
            foreach (Client aClient in ClientList.cl)
            {
                if (aClient.Type.Equals("NEW"))
                {
                    if (aClient.UserId != null && aClient.UserId.Equals(sData[0]))
                    {
                        aClient.AbsenceState = sData[1];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the four slot handlers: it adds the slot offset to the device port, e.g. port
        /// "2" with offset 4 gives 6. It then inserts and updates today's call record and saves the
        /// call, with that number as line and division.
        /// </summary>
        void EndWinSlot_RcvdCIDData(string rPort, string rDate, string rTime, string rTel, string rName)
        {
            int nPort       = int.Parse(rPort) + _Slot1DivAddNum;
            InsertTelToday(rTel, nPort.ToString());
            string uid      = UpdateTelToday(rTel, nPort.ToString(), nPort.ToString());
            string nPortDiv = string.Format("{0}", nPort);
            SaveData(true, nPort.ToString(), rTel, nPortDiv, uid, "");
        }
        /// <summary>
        /// 장비가 UserClient용으로 쓰일 때
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spMain_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (spMain.BytesToRead > 0)
            {
                byte[] buff         = new byte[4096];
                int nReadCnt        = spMain.Read(buff, 0, buff.Length); //내가 읽은 문자열의 길이

                List<byte> recvDatas = null;
                if (mRecvDatas != null && mRecvDatas.Count > 0)
                {
                    recvDatas = mRecvDatas.ToList();
                    mRecvDatas = null;
                } else {
                    recvDatas = new List<byte>();
                }

                for (int i = 0; i < nReadCnt; i++)
                {
                    if (buff[i] != 0)
                    {
                        recvDatas.Add(buff[i]);

                        // A second terminator right after the first is taken into the same line
                        // only when both arrive in one read; one that starts the next read becomes
                        // its own line.
                        if (buff[i] == 13 || buff[i] == 10)
                        {//종료문자 - 캔디즈는 2번 붙어서 넘어온다.
                            if (i + 1 < nReadCnt)
                            {
                                if (buff[i + 1] == 13 || buff[i + 1] == 10)
                                {
                                    recvDatas.Add(buff[i + 1]);
                                    i++;
                                }
                            }

                            byte[] sDatas = recvDatas.ToArray();
                            // The terminator bytes stay in the decoded string, so each device
                            // parser receives them.
                            string receivedString = System.Text.Encoding.Default.GetString(sDatas, 0, sDatas.Length);
                            if (receivedString.Length > 0)
                            {
                                mUtil.SaveCallLog("[" + DateTime.Now.ToLongTimeString() + "] " + receivedString);
                                switch (_machine)
                                {
                                    case MACHINE.ENDWIN:
                                        break;

                                    case MACHINE.NOTUSE:
                                        break;

                                    case MACHINE.Si415:
                                        break;

                                    case MACHINE.SUNPO:
                                        break;

                                    case MACHINE.LG_LDK:
                                        SaveDataLDK(receivedString);
                                        break;

                                    case MACHINE.BS_TEL:
                                        SaveDataBSTEL(receivedString);
                                        break;

                                    case MACHINE.SAMSUNG_IDCS:
                                        SaveDataSamsungPre(receivedString);
                                        break;

                                    case MACHINE.G_MAX:
                                        SaveDataGMax(receivedString);
                                        break;

                                    case MACHINE.NKT:
                                        SaveDataNKT(receivedString);
                                        break;

                                    case MACHINE.CUSTOME_TELSERVER:
                                        SaveDataCustome(receivedString);
                                        break;

                                    case MACHINE.FOCUS_LINE:
                                    case MACHINE.UL_SOFT:
                                        SaveDataFocusLine(receivedString);
                                        break;
                                }
                            }
                            recvDatas.Clear();
                        }
                    }
                }

                //잘려서 읽힌 문자열이 남아 있을 때
                if (recvDatas.Count > 0)
                {
                    mRecvDatas = recvDatas.ToList();
                }
            }
        }

        /// <summary>
        /// 장비가 4구씩 쓰일 때
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spSlot1_DataReceived(object sender, SerialDataReceivedEventArgs e) {
            CidMachineSaveData(_Slot1, spSlot1, _Slot1DivAddNum); 
        }

        private void spSlot2_DataReceived(object sender, SerialDataReceivedEventArgs e) {
            CidMachineSaveData(_Slot2, spSlot2, _Slot2DivAddNum);
        }

        private void spSlot3_DataReceived(object sender, SerialDataReceivedEventArgs e) {
            CidMachineSaveData(_Slot3, spSlot3, _Slot3DivAddNum);
        }

        private void spSlot4_DataReceived(object sender, SerialDataReceivedEventArgs e) {
            CidMachineSaveData(_Slot4, spSlot4, _Slot4DivAddNum);
        }

        /// <summary>
        /// The four slot events differ only in source; all forward to EndWinSlot_RcvdCIDData, which
        /// does not change the ref arguments.
        /// </summary>
        private void EndWinSlot1_RcvdCIDData(ref string rPort, ref string rDate, ref string rTime, ref string rTel, ref string rName)
        {
            EndWinSlot_RcvdCIDData(rPort, rDate, rTime, rTel, rName);
        }

        private void EndWinSlot2_RcvdCIDData(ref string rPort, ref string rDate, ref string rTime, ref string rTel, ref string rName)
        {
            EndWinSlot_RcvdCIDData(rPort, rDate, rTime, rTel, rName);
        }

        private void EndWinSlot3_RcvdCIDData(ref string rPort, ref string rDate, ref string rTime, ref string rTel, ref string rName)
        {
            EndWinSlot_RcvdCIDData(rPort, rDate, rTime, rTel, rName);
        }

        private void EndWinSlot4_RcvdCIDData(ref string rPort, ref string rDate, ref string rTime, ref string rTel, ref string rName)
        {
            EndWinSlot_RcvdCIDData(rPort, rDate, rTime, rTel, rName);
        }

        /// <summary>
        /// The first character is the zero-based port (plus one gives the line), the second is a
        /// status where "0" means a valid caller ID, and the number starts at index 4. Example: a
        /// message starting "1" is recorded on line "2". A valid ID is held in TelInfoList until a
        /// hook change saves it; any other status only logs the raw message.
        /// </summary>
        private void SunpoSlot_CIDMsgRxData(object sender, AxMULTICIDLib._DMulticidEvents_CidMsgRxEvent e)
        {
            string tmpMsg = e.cidMsg;
            string nDiv = string.Format("{0}", (int.Parse(tmpMsg.Substring(0, 1)) + 1));
            string bExcCode = tmpMsg.Substring(1,1);
            string tmpCid = tmpMsg.Substring(4, tmpMsg.Length - 4);

            if (bExcCode.Equals("0"))
            {
                TelInfo nTelInfo = new TelInfo();
                nTelInfo._Num = nDiv;
                nTelInfo._Cid = tmpCid;
                TelInfoList.Add(nTelInfo);

                InsertTelToday(tmpCid, nDiv.ToString());
                showMonitor(string.Format("Calling : {0} [{1}]", tmpCid, nDiv));
            } else {
                mUtil.SaveErrorLog("SunpoSlot_CIDMsgRxData-e.cidMsg", e.cidMsg);
            }
        }

        /// <summary>
        /// A ring with status "0" clears the pending caller ID for that port, so only an entry
        /// still present when the hook change arrives gets saved.
        /// </summary>
        private void SunpoSlot_RingEventData(object sender, AxMULTICIDLib._DMulticidEvents_RingEventEvent e)
        {
            string tmpMsg       = e.strRing;
            string nPortNo      = string.Format("{0}", (int.Parse(tmpMsg.Substring(0, 1)) + 1));
            string bExcCode     = tmpMsg.Substring(1, 1);

            if (bExcCode.Equals("0"))
            {
                if (TelInfoList.GetDiv(nPortNo))
                {
                    TelInfoList.Remove(nPortNo);
                }
            }
        }

        /// <summary>
        /// A hook change with status "1" saves the pending caller ID for that port, using the port
        /// as both line and division, and then removes the entry.
        /// </summary>
        private void SunpoSlot_HookStateChange(object sender, AxMULTICIDLib._DMulticidEvents_HookStateChangeEvent e)
        {
            string tmpMsg = e.hookState;
            string nPortNo = string.Format("{0}", (int.Parse(tmpMsg.Substring(0, 1)) + 1));
            string bExcCode = tmpMsg.Substring(1, 1);

            if (bExcCode.Equals("1"))
            {
                if (TelInfoList.GetDiv(nPortNo))
                {
                    string nDiv     = nPortNo;
                    string nTel     = TelInfoList.GetCid(nPortNo);
                    string uid      = UpdateTelToday(nTel, nDiv, nPortNo);
                    string nPortDiv = string.Format("{0}", nPortNo);
                    SaveData(true, nDiv, nTel, nPortDiv, uid, "");
                    TelInfoList.Remove(nPortNo);
                }
            }
        }

        /// <summary>
        /// Same accept pattern as bwClientSocket_DoWork, but on fixed port 9921 with no server
        /// registration. Bind and listen are not wrapped in a try, so a failure ends the worker
        /// with that exception.
        /// </summary>
        private void bwSK070StartSocket_DoWork(object sender, DoWorkEventArgs e)
        {
            if (_SK070socketListener == null)
            {
                _SK070socketListener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                string strSocketIP = string.Empty;
                if (_socketIP.Length > 0)
                {
                    strSocketIP = _socketIP;
                }
                else
                {
                    strSocketIP = mUtil.GetFirstIPv4();// get the first IP
                }

                IPHostEntry    ipHost     = System.Net.Dns.Resolve(strSocketIP);
                IPAddress      ipAddr     = ipHost.AddressList[0];
                int nSK070SocketPort       = 9921;
                IPEndPoint     localEP    = new IPEndPoint(ipAddr, nSK070SocketPort);

                _SK070socketListener.Bind(localEP);
                _SK070socketListener.Listen(100);
            }

            while (true)
            {
                if (bwSK070StartSocket != null)
                {
                    if (bwSK070StartSocket.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                // The reset, accept and wait handshake with OnSK070ClientConnect allows one
                // pending accept at a time, as in the main loop.
                _SK070allDone.Reset();
                try {
                    _SK070socketListener.BeginAccept(new AsyncCallback(OnSK070ClientConnect), _SK070socketListener);
                } catch (System.Exception) {
                }
                _SK070allDone.WaitOne();
            }
        }

        /// <summary>
        /// Sets _SK070allDone before finishing the accept so the loop can post the next one, then
        /// starts reading from the new socket; these connections never enter ClientList.
        /// </summary>
        public void OnSK070ClientConnect(IAsyncResult asyn)
        {
            try {

                _SK070allDone.Set();

                Client newclientPacket = new Client();
                Socket socket = (Socket)asyn.AsyncState;
                newclientPacket.clientSocket = socket.EndAccept(asyn);

                //여러 접속자의 버퍼 동시 사용을 방지 하기 위해서....
                SK070WaitForData(newclientPacket);
            } catch(ObjectDisposedException) {
                System.Diagnostics.Debugger.Log(0, "1", "\n OnClientConnection: Socket has been closed\n");
            } catch(SocketException se) {
                showMonitor(se.Message);
                mUtil.SaveErrorLog("OnClientConnect", se.Message);
            }
        }

        /// <summary>
        /// Posts a 256-byte read into the connection's own buffer with the shared, once-created
        /// SK070 callback.
        /// </summary>
        public void SK070WaitForData(Client clientPacket)
        {
            try
            {
                if (_SK070workerCallBack == null)
                {
                    //데이타 전송시, OnSK070DataReceived 가 실행된다.
                    _SK070workerCallBack = new AsyncCallback(OnSK070DataReceived);
                }

                clientPacket.clientSocket.BeginReceive(clientPacket.recvpacket.DataBuffer, 0, 256, SocketFlags.None, _SK070workerCallBack, clientPacket);

            } catch(SocketException se) {
                showMonitor(se.Message);
                mUtil.SaveErrorLog("WaitForData", se.Message);
            }
        }

        /// <summary>
        /// Each read holds one caller number after a two-character prefix: "ab0212345678" gives
        /// number "0212345678" and line key "5678" from its last four characters. A new number is
        /// recorded in listSK070PhoneTemp under lock and inserted into today's calls, while a
        /// number already known is skipped but the read is still re-posted. Any exception,
        /// including a message shorter than six characters, closes the socket without another read.
        /// </summary>
        public void OnSK070DataReceived(IAsyncResult asyn)
        {
            //메모리에 로딩되어 있는 클라이언트 정보를 가져온다.
            Client client = (Client)asyn.AsyncState;
            Socket socket = client.clientSocket;

            try {
                int bytesRead       = socket.EndReceive(asyn); //수신된 데이타 바이트수

                if (bytesRead > 0)
                {
                    RecvPacket aRecvPacket  = client.recvpacket;
                    string sData            = aRecvPacket.GetOriginalData(bytesRead);
                    // Unlike the main receive path, the data is not trimmed, so trailing
                    // characters stay in the number.
                    string sNum             = sData.Substring(2, sData.Length - 2);
                    string tmpCid           = sNum.Substring(sNum.Length - 4, 4);

                    if (!IsExistCid(sNum, "SK070"))
                    {
                        IPhoneTemp mTempPhone   = new IPhoneTemp();
                        mTempPhone.Cid          = sNum;
                        mTempPhone.ReceivedTime = DateTime.Now;

                        bool lockTaken = false;
                        try {
                            System.Threading.Monitor.Enter(listSK070PhoneTemp, ref lockTaken);
                            listSK070PhoneTemp.Add(mTempPhone);
                        } finally {
                            if (lockTaken)
                                System.Threading.Monitor.Exit(listSK070PhoneTemp);
                        }

                        InsertTelToday(sNum, tmpCid);
                        showMonitor(string.Format("Calling : {0} [{1}]", sNum, tmpCid));
                    }
                }
                else
                {
                    socket.Close();
                    return;
                }
                SK070WaitForData(client);
            } catch(System.Exception) { socket.Close(); }
        }

        /// <summary>
        /// Reports the LG070 OpenAPI login result on the monitor. A duplicate-login message ends
        /// the method at once. Otherwise the '|' fields are scanned for "STATUS:n" and "MSG:text";
        /// e.g. "STATUS:1|MSG:OK" gives status 1 and a success line.
        /// </summary>
        private void LG070_SendLoginResultEvent(string bstrLoginResult, string baseName, string baseMode)
        {
            if (bstrLoginResult.IndexOf("MSG:ANOTHER_LOGINED") >= 0)
            {
                showMonitor(string.Format("{0} 번호가 중복 로그인으로 사용할 수가 없습니다.", baseName));
                return;
            }

            int nStatus     = -1;
            string sResult  = "Not Found";
            // A bad status number is swallowed, leaving status -1 and "Not Found", or the text
            // already read, so the default failure line is shown.
            try {
                string[] nStatusArr = bstrLoginResult.Split('|');
                for (int nSize = 0; nSize < nStatusArr.Length; nSize++)
                {
                    if (nStatusArr[nSize].Length > 0)
                    {
                        if (nStatusArr[nSize].Contains("STATUS"))
                        {
                            nStatus = int.Parse(nStatusArr[nSize].Replace("STATUS:", "").Trim());
                        } else if (nStatusArr[nSize].Contains("MSG:")) {
                            sResult = nStatusArr[nSize].Replace("MSG:", "");
                        }
                    }
                }
            } catch (Exception) { }

            switch (nStatus)
            {
                case -2: //LOGIN_STATUS_PASSWORD_ERROR = -2, //로그인 비밀번호 오류
                    showMonitor(string.Format("[실패] {0} OpenAPI 접속 {1} (비밀번호 오류)\n-> {2}", baseMode, baseName, bstrLoginResult));
                    break;

                case 1: //LOGIN_STATUS_SUCCESS = 1  //로그인 성공
                    showMonitor(string.Format("[성공] {0} OpenAPI 접속 {1} ", baseMode, baseName));
                    break;

                default:
                    showMonitor(string.Format("[실패] {0} OpenAPI 접속 {1} ({2})\n-> {3}", baseMode, baseName, sResult, bstrLoginResult));
                    break;
            }
        }
    }
}
