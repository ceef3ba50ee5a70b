/*
 * Turns call events from the ActiveX telephony controls and the kt070API callback into the
 * window's call records and client states. Most events arrive as '|'-separated TAG:value strings.
 * Others come as JSON text or fixed-position strings. The handlers scan these for the tags they
 * need and cut values to the last _070divLength characters where a short extension is wanted. A
 * new incoming call goes through IsExistCid, a locked per-source IPhoneTemp list and then
 * InsertTelToday. A connected call goes through UpdateTelToday, whose returned sequence number is
 * passed on to SaveData. When _UseTelManager is set, ring, connect and hang-up events also drive
 * setClientTelState and the call timers, and the KT control is created and hosted in gridKTLib on
 * demand by KTOCX_LineJoin and the join and help methods, while KTOCX_Login expects it to exist
 * already.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Json;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using H.NotifyIcon;
using System.Windows.Threading;

using AxKTPCBizLib;
using AxLGUBASEOPENAPILib;
using AxTASBASEOPENAPILib;
using DevExpress.Xpf.Charts;

namespace TelServer
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    /// 

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Shared ring-event parser for the "LG" and "LGIMS" sources; mode picks which tags are
        /// read and which temp list is used. An event falls into one of three cases: an outgoing
        /// dial (ISDIAL:1), an external incoming call (INEXTEN with a value), or an internal call
        /// (INEXTEN:null). Parse errors are caught in each case and written to the error log
        /// instead of being thrown back to the control.
        /// </summary>
        private void LG070_SendRingEvent(string bstrRingEvent, string mode)
        {
            string exten = "", cid = "", str = "";

            // An outgoing dial only changes client states and is never recorded as an incoming
            // call. The method returns here even when _UseTelManager is off.
            if (bstrRingEvent.Contains("ISDIAL:1"))
            {
                if (_UseTelManager == true)
                {
                    try
                    {
                        // Each token is tested against each tag, and the tag length is then
                        // removed from the token's start. A tag absent from the event leaves its
                        // variable empty. Example: "CALLERID:1234567|AGENT:1001" gives cid
                        // "1234567" and exten "1001".
                        string[] dataEx = bstrRingEvent.Split('|');

                        exten = "";
                        cid = "";
                        str = "";

                        if (mode.Equals("LG"))
                        {
                            // For LG, the setClientTelState calls below treat AGENT as the dialing
                            // extension and CALLERID as the dialed number.
                            for (int j = 0; j < dataEx.Length; j++)
                            {
                                str = "CALLERID:";
                                if (dataEx[j].Contains(str))
                                {
                                    cid = dataEx[j].Remove(0, str.Length);
                                }
                                str = "AGENT:";
                                if (dataEx[j].Contains(str))
                                {
                                    exten = dataEx[j].Remove(0, str.Length);
                                }
                            }
                        }
                        else if (mode.Equals("LGIMS"))
                        {
                            for (int j = 0; j < dataEx.Length; j++)
                            {
                                str = "RECHANNEL:";
                                if (dataEx[j].Contains(str))
                                {
                                    dataEx[j].Remove(0, str.Length);
                                }
                            }
                        }

                        // GetInnerLG070Enabled decides whether the dialed number counts as
                        // internal. If it does, both ends get InnerRingback, each naming the other
                        // as peer. If not, only the dialing extension gets Ringback.
                        if (GetInnerLG070Enabled(cid))
                        {
                            setClientTelState(exten, "InnerRingback", "External", cid.Trim());

                            // The reverse call makes the called extension show the ring too, with
                            // the dialing extension as its peer.
                            setClientTelState(cid, "InnerRingback", "External", exten.Trim());

                            showMonitor(String.Format("내선호출 : {0} [{1}]", cid, exten));
                        }

                        else
                        {
                            setClientTelState(exten, "Ringback", "External", cid.Trim());
                            showMonitor(String.Format("발신 : {0} [{1}]", cid, exten));
                        }

           
                    }
                    catch (System.Exception excpt)
                    {
                        mUtil.SaveErrorLog("LG070_SendRingEvent", excpt.Message);
                    }
                }

                return;
            }

            else if (bstrRingEvent.IndexOf("INEXTEN:null") < 0)
            {
                try
                {
                    string[] dataEx = bstrRingEvent.Split('|');
                    // myExt holds the tag currently searched for, not an extension value.
                    string myCID = "", myInextenNum = "", myDiv = "", myExt = "";

                    if (mode.Equals("LG"))
                    {
                        for (int j = 0; j < dataEx.Length; j++)
                        {
                            myExt = "CALLERID:";
                            if (dataEx[j].Contains(myExt))
                            {
                                myCID = dataEx[j].Remove(0, myExt.Length);
                            }
                            myExt = "INEXTEN:";
                            if (dataEx[j].Contains(myExt))
                            {
                                string strTmp = dataEx[j].Remove(0, myExt.Length);
                                // Only the last _070divLength characters of the INEXTEN value are
                                // kept. Example with _070divLength 4: "INEXTEN:07012345678" gives
                                // "5678". A value shorter than _070divLength makes Substring
                                // throw, and the catch below logs it.
                                myInextenNum = strTmp.Substring(strTmp.Length - _070divLength, _070divLength);
                            }
                            myExt = "AGENT:";
                            if (dataEx[j].Contains(myExt))
                            {
                                myDiv = dataEx[j].Remove(0, myExt.Length);
                            }
                        }
                    }
                    else if (mode.Equals("LGIMS"))
                    {
                        for (int j = 0; j < dataEx.Length; j++)
                        {
                            myExt = "CALLERID:";
                            if (dataEx[j].Contains(myExt))
                            {
                                myCID = dataEx[j].Remove(0, myExt.Length);
                            }
                            myExt = "INEXTEN:";
                            if (dataEx[j].Contains(myExt))
                            {
                                string strTmp = dataEx[j].Remove(0, myExt.Length);
                                myInextenNum = strTmp.Substring(strTmp.Length - _070divLength, _070divLength);
                            }
                        }
                    }

                    // The control can raise several ring events for one call, so a CID already
                    // known to IsExistCid is not recorded again. The first event stores the CID
                    // with its arrival time in the source's temp list and writes the call through
                    // InsertTelToday.
                    if (!IsExistCid(myCID, mode))
                    {
                        IPhoneTemp phoneTemp = new IPhoneTemp();
                        phoneTemp.Cid = myCID;
                        phoneTemp.ReceivedTime = DateTime.Now;

                        if (mode.Equals("LG"))
                        {
                            // The list object itself serves as the lock, as in every other Add to
                            // these lists in this file; only the Add is inside it.
                            lock (listLGPhoneTemp)
                            {
                                listLGPhoneTemp.Add(phoneTemp);
                            }
                        }
                        else if (mode.Equals("LGIMS"))
                        {
                            lock (listLGIMSPhoneTemp)
                            {
                                listLGIMSPhoneTemp.Add(phoneTemp);
                            }
                        }

                        InsertTelToday(myCID, myInextenNum);
                        showMonitor(String.Format("Calling : {0} [{1}]", myCID, myInextenNum));

                    }
                    // Offering is sent on every external ring, including repeats filtered out
                    // above, so clients still see the call when no new record is made.
                    if (_UseTelManager == true)
                    {
                        setClientTelState(myDiv, "Offering", "External", myCID.Trim());
                        
                    }
                }
                catch (System.Exception excpt)
                {
                    mUtil.SaveErrorLog("LG070_SendRingEvent", excpt.Message);
                }

            }
            else
            {
                // INEXTEN:null marks a call between extensions, so nothing is recorded; as in the
                // dial case, only client states change.
                if (_UseTelManager == true)
                {
                    try
                    {
                        string[] dataEx = bstrRingEvent.Split('|');

                        string strAgentID, strCid, strTag;
                        strAgentID = "";
                        strCid = "";
                        strTag = "";

                        if (mode.Equals("LG"))
                        {
                            for (int j = 0; j < dataEx.Length; j++)
                            {
                                strTag = "CALLERID:";
                                if (dataEx[j].Contains(strTag))
                                {
                                    strCid = dataEx[j].Remove(0, strTag.Length);
                                }
                                strTag = "AGENT:";
                                if (dataEx[j].Contains(strTag))
                                {
                                    strAgentID = dataEx[j].Remove(0, strTag.Length);
                                }
                            }
                        }
                        else if (mode.Equals("LGIMS"))
                        {
                            for (int j = 0; j < dataEx.Length; j++)
                            {
                                strTag = "RECHANNEL:";
                                if (dataEx[j].Contains(strTag))
                                {
                                    dataEx[j].Remove(0, strTag.Length);
                                }
                            }
                        }

                        // Both extensions get InnerRingback, each naming the other as peer.
                        setClientTelState(strAgentID, "InnerRingback", "External", strCid.Trim());       //호벨소리


                        setClientTelState(strCid, "InnerRingback", "External", strAgentID.Trim());       //호벨소리

                        showMonitor(String.Format("내선호출 : {0} [{1}]", strCid, strAgentID));
                    }
                    catch (System.Exception excpt)
                    {
                        mUtil.SaveErrorLog("LG070_SendRingEvent", excpt.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a channel-list event, which reports that two channels were bridged, that is, the
        /// call was answered. baseName is the raising control's Name and serves as a fallback
        /// source for the answering extension.
        /// </summary>
        private void LG070_SendChannelListEvent(string bstrChannelList, string baseName)
        {
            // IndexOf > 0 finds "INEXTEN:null" anywhere after the first character and marks an
            // answered internal call. For that case only client state changes, and the method
            // returns.
            if (bstrChannelList.IndexOf("INEXTEN:null") > 0) //내선 통화 연결 시 내선 벨소리
            {
                if (_UseTelManager == true)
                {
                    string strCause = "", agentId = "", myCID = "", cause = "";

                    string[] dataEx = bstrChannelList.Split('|');
                    foreach (string strTmp in dataEx)
                    {
                        // The agent is the text between the prefix and the first '-'. Example:
                        // "CHANNEL1:SIP/1001-00a1" gives agentId "1001".
                        strCause = "CHANNEL1:SIP/";
                        if (strTmp.Contains(strCause))
                        {
                            cause = strTmp.Remove(0, strCause.Length);
                            string[] strs = cause.Split('-');
                            agentId = strs[0];
                        }
                        strCause = "CALLER2ID:";
                        if (strTmp.Contains(strCause))
                        {
                            myCID = strTmp.Remove(0, strCause.Length);
                        }
                    }

                    // A number GetInnerLG070Enabled accepts keeps the internal ring state.
                    // Otherwise the agent is marked Connected and its call timer starts.
                    if (GetInnerLG070Enabled(myCID))
                    {
                        setClientTelState(agentId, "InnerRingback", "External", myCID);
                    }

                    else
                    {
                        setClientTelState(agentId, "Connected", "External", myCID);
                        startCallTimer(agentId, "-9999", myCID);
                    }
                }
                return;
            }
            else
            {
                try
                {
                    // Fields are cut out of the raw string by position. If any tag is absent,
                    // IndexOf returns -1, a later Substring throws, and the catch logs it without
                    // recording anything.
                    int iStart = bstrChannelList.IndexOf("CALLER1ID:");
                    int iLength = bstrChannelList.IndexOf("|", iStart);
                    int iEnd = 0;
                    // 10 is the length of "CALLER1ID:", so exten is the text from that tag up to
                    // the next '|'. iLength holds the index of that '|', not a length.
                    string exten = bstrChannelList.Substring(iStart + 10, iLength - (iStart + 10));

                    iStart = bstrChannelList.IndexOf("|UNIQUEID1:");

                    // uniqueID is the _070divLength characters directly before "|UNIQUEID1:", the
                    // tail of the preceding token's value.
                    string uniqueID = bstrChannelList.Substring(iStart - _070divLength, _070divLength);

                    // 13 is the length of "CHANNEL2:SIP/". The answering peer name runs from there
                    // to the next '-'.
                    iStart = bstrChannelList.IndexOf("CHANNEL2:SIP/") + 13;
                    iEnd = bstrChannelList.IndexOf("-", iStart);
                    string cid;

                    // A peer name longer than _070divLength is not used as an extension; the last
                    // _070divLength characters of the control's Name are taken instead. Example
                    // with 4: peer "07012345678" has 11 characters, so a Name ending in "5678"
                    // yields "5678".
                    if (iEnd - iStart > _070divLength)
                    {
                        cid = baseName.Substring(baseName.Length - _070divLength, _070divLength);
                    }
                    else
                    {
                        cid = bstrChannelList.Substring(iStart, iEnd - iStart);
                    }

                    string sMiSeqno;
                    // UpdateTelToday returns the record's sequence number. An empty result means
                    // no record exists yet, for instance when the ring event was never seen. In
                    // that case a record is inserted and the update is repeated to obtain its
                    // number.
                    sMiSeqno = UpdateTelToday(exten, cid, uniqueID);

                    if (string.IsNullOrEmpty(sMiSeqno))
                    {
                        InsertTelToday(exten, uniqueID);
                        sMiSeqno = UpdateTelToday(exten, cid, uniqueID);
                    }

                    // The sequence number ties the saved connect data to the same call record.
                    // "LG_070" is passed for both the LG and the LGIMS controls.
                    SaveData(true, cid, exten, uniqueID, sMiSeqno, "LG_070");

                    if (_UseTelManager == true)
                    {
                        // Here cid is the answering extension and exten the caller, so the client
                        // state and timer are keyed by extension.
                        setClientTelState(cid, "Connected", "External", exten);
                        startCallTimer(cid, "-9999", exten);
                    }

                }
                catch (System.Exception excpt)
                {
                    mUtil.SaveErrorLog("axLGUBase_SendChannelListEvent", excpt.Message);
                }
            }
        }

        /// <summary>
        /// Handles a hang-up event. It only touches client state and timers, so it does nothing
        /// while _UseTelManager is off.
        /// </summary>
        private void LG070_SendChannelOutEvent(string bstrChannelOut, string baseName)
        {
            if (_UseTelManager == true)
            {
                // With HCAUSE:0, only the last _070divLength characters of the SIP peer name
                // become the key; otherwise the whole name before '-' is used. Example with 4:
                // "CHANNEL:SIP/07012345678-00a1" gives "5678". The loop stops at the first
                // CHANNEL:SIP/ token. Without one, the key stays empty and "" reaches
                // stopCallTimer and setClientTelState.
                if (bstrChannelOut.Contains("HCAUSE:0"))    //내부인 경우..
                {
                    string cid = "", cause = "";
                    string[] dataEx = bstrChannelOut.Split('|');
                    foreach (string strTmp in dataEx)
                    {
                        cid = "CHANNEL:SIP/";
                        if (strTmp.Contains(cid))
                        {
                            string bstrChannel = strTmp.Remove(0, cid.Length);
                            string[] strs = bstrChannel.Split('-');
                            cause = strs[0].Substring(strs[0].Length - _070divLength, _070divLength);
                            break;
                        }
                    }

                    stopCallTimer(cause);
                    setClientTelState(cause, "Disconnected", "External", "");
                }
                else
                {
                    string strCause = "", myCause = "";

                    string[] dataEx = bstrChannelOut.Split('|');
                    foreach (string strTmp in dataEx)
                    {
                        strCause = "CHANNEL:SIP/";
                        if (strTmp.Contains(strCause))
                        {
                            string bstrChannel = strTmp.Remove(0, strCause.Length);
                            string[] strs = bstrChannel.Split('-');
                            myCause = strs[0];
                            break;
                        }
                    }

                    // The timer is stopped before the state becomes Disconnected, matching the
                    // Connected and startCallTimer pair used when the call was answered.
                    stopCallTimer(myCause);
                    //응대모니터링 상담원 상태 변경
                    setClientTelState(myCause, "Disconnected", "External", "");
                }
            }
        }

        /// <summary>
        /// Each ActiveX handler below writes the raw event with the time to the call log before
        /// parsing, so the input is kept even when parsing fails. The sender's Name becomes
        /// baseName for the shared parsers. The "LG" or "LGIMS" literal selects the tag set.
        /// </summary>
        void axLGUBase_SendLoginResultEvent(object sender, _DLGUBaseOpenApiEvents_SendLoginResultEventEvent e)
        {
            AxLGUBaseOpenApi axLGUBase = sender as AxLGUBaseOpenApi;

            mUtil.SaveCallLog("[" + DateTime.Now.ToLongTimeString() + "] " + e.bstrLoginResult);

            LG070_SendLoginResultEvent(e.bstrLoginResult, axLGUBase.Name, "LG");
        }

        void axLGUBase_SendRingEvent(object sender, _DLGUBaseOpenApiEvents_SendRingEventEvent e)
        {
            mUtil.SaveCallLog("[" + DateTime.Now.ToLongTimeString() + "] " + e.bstrRingEvent);
            LG070_SendRingEvent(e.bstrRingEvent, "LG");
        }

        void axLGUBase_SendChannelListEvent(object sender, _DLGUBaseOpenApiEvents_SendChannelListEventEvent e)
        {
            AxLGUBaseOpenApi axLGUBase = sender as AxLGUBaseOpenApi;
            mUtil.SaveCallLog("[" + DateTime.Now.ToLongTimeString() + "] " + e.bstrChannelList);

            LG070_SendChannelListEvent(e.bstrChannelList, axLGUBase.Name);
        }

        void axLGUBase_SendChannelOutEvent(object sender, _DLGUBaseOpenApiEvents_SendChannelOutEventEvent e)
        {
            AxLGUBaseOpenApi axLGUBase = sender as AxLGUBaseOpenApi;
            mUtil.SaveCallLog("[" + DateTime.Now.ToLongTimeString() + "] " + e.bstrChannelOut);

            LG070_SendChannelOutEvent(e.bstrChannelOut, axLGUBase.Name);
        }

        /// <summary>
        /// The TAS handlers feed the same LG070_ methods as the LGU handlers; they differ only in
        /// passing the mode "LGIMS".
        /// </summary>
        void axTASBase_SendLoginResultEvent(object sender, _DTASBaseOpenApiEvents_SendLoginResultEventEvent e)
        {
            AxTASBaseOpenApi axTasBase = sender as AxTASBaseOpenApi;

            mUtil.SaveCallLog("[" + DateTime.Now.ToLongTimeString() + "] " + e.bstrLoginResult);

            LG070_SendLoginResultEvent(e.bstrLoginResult, axTasBase.Name, "LGIMS");
        }

        void axTASBase_SendRingEvent(object sender, _DTASBaseOpenApiEvents_SendRingEventEvent e)
        {
            mUtil.SaveCallLog("[" + DateTime.Now.ToLongTimeString() + "] " + e.bstrRingEvent);
            LG070_SendRingEvent(e.bstrRingEvent, "LGIMS");
        }

        void axTASBase_SendChannelListEvent(object sender, _DTASBaseOpenApiEvents_SendChannelListEventEvent e)
        {
            AxTASBaseOpenApi axTasBase = sender as AxTASBaseOpenApi;
            mUtil.SaveCallLog("[" + DateTime.Now.ToLongTimeString() + "] " + e.bstrChannelList);

            LG070_SendChannelListEvent(e.bstrChannelList, axTasBase.Name);
        }

        /// <summary>
        /// Logs in through the KT control and maps the numeric result to a Korean message; only 200
        /// counts as success. ktOcx must already exist, since this method does not create it the
        /// way KTOCX_LineJoin does.
        /// </summary>
        public void KTOCX_Login(string id, string pwd)
        {
            int ret = ktOcx.Login(1, "KT_API_KEY_PLACEHOLDER", id, pwd);
            string msg = String.Empty;
            switch (ret)
            {
                case 200: msg = "접속 요청 성공";
                    break;
                case 301: msg = "다른 위치에서 로그인 중";
                    break;
                case 401: msg = "미등록 아이디로 로그인 요청";
                    break;
                case 402: msg = "비밀번호 오류 횟수 초과(5회)";
                    break;
                case 403: msg = "임시비밀번호 로그인";
                    break;
                case 404: msg = "임시비밀번호 설정";
                    break;
                case 405: msg = "비밀번호 오류";
                    break;
                case 407: msg = "접속 IP 오류";
                    break;
                case 408: msg = "미등록 PC";
                    break;
                case 500: msg = "기타(HTTPS/HTTP 요청 실패)";
                    break;
                case 1000: msg = "이미 로그인 중";
                    break;
                case 1001: msg = "서버 타입 에러";
                    break;

                case 1502: msg = "협정 만료일이 지났음";
                    break;
                case 1503: msg = "인증키 유효기간이 지났음";
                    break;
                case 1504: msg = "인증키 비활성";
                    break;
                case 1505: msg = "인증키 타입이 틀림";
                    break;
                case 1506: msg = "개발 서버이나 상용 인증키, 상용 Flag일 경우";
                    break;
                case 1507: msg = "상용 서버이나 개발 인증키, 개발 Flag일 경우";
                    break;
                case 1700: msg = "API 환경 정보 얻지 못함(실행되는 경로)";
                    break;
                case 1701: msg = "KTA_API.dat/KTD_API.dat 등의 data 파일 초기화 에러, 파일이 존재해야 함";
                    break;
                case 1702: msg = "PC 메모리 부족(API 생성 에러)";
                    break;
                default: msg = "기타 요청 실패";
                    break;
            }

            if (ret != 200)
            {
                mUtil.showMessageBox(String.Format("KT일반전화 접속 실패" + "\n\n" 
                    + " - ID : {0}" + "\n" 
                    + " - PASS : {1}" +"\n\n\r\n" 
                    + " -> [{2}] {3}", id, pwd, ret, msg), "KT일반전화 로그인 실패");

                // The monitor line shows "****" in place of the password.
                showMonitor(String.Format("[실패] KT일반전화 로그인 ID : {0}, PASS : {1}", id, "****"));
            }
            else
            {
                showMonitor(String.Format("[성공] KT일반전화 로그인[{0}] {1}", ret, id));
            }

            
            // Removing each handler before adding it keeps a single subscription when login runs
            // more than once. Removing a handler that was never added does nothing. The handlers
            // are attached whatever the login result.
            ktOcx.EventCID -= new _IKTPCBizXEvents_EventCIDEventHandler(KTOCX_EventCID);
            ktOcx.EventCTC -= new _IKTPCBizXEvents_EventCTCEventHandler(ktOcx_EventCTC);
            ktOcx.EventCID += new _IKTPCBizXEvents_EventCIDEventHandler(KTOCX_EventCID);
            ktOcx.EventCTC += new _IKTPCBizXEvents_EventCTCEventHandler(ktOcx_EventCTC);
            
        }

        /// <summary>
        /// Outgoing-call notice from the KT control. It is always logged, and when _UseTelManager
        /// is on, the caller gets Ringback with the callee as peer.
        /// </summary>
        void ktOcx_EventCTC(object sender, _IKTPCBizXEvents_EventCTCEvent e)
        {
            mUtil.SaveCallLog(String.Format("[{0}]KT070 {1}, {2}, {3}, {4} ", DateTime.Now.ToLongTimeString(), e.sCaller, e.sCallee, e.sResult, e.sMiSeqno));
            
            if (_UseTelManager == true)
            {
                try
                {
                    
                    setClientTelState(e.sCaller, "Ringback", "External", e.sCallee);

                    showMonitor(String.Format("발신 : {0} [{1}]", e.sCallee, e.sCaller));
                }
                catch (System.Exception excpt)
                {
                    mUtil.SaveErrorLog("KT070_EventCTC", excpt.Message);

                }
            }
        }

        /// <summary>
        /// Incoming-call results from the KT control, chosen by sResult. "200" records the
        /// connection and "201" records an unanswered call; other values change nothing. The
        /// extension is the last _070divLength characters of sCallee and is passed both as the
        /// inline number and as the division.
        /// </summary>
        private void KTOCX_EventCID(object sender, _IKTPCBizXEvents_EventCIDEvent e)
        {
            string currSeqno;

            switch (e.sResult)
            {
                case "200":     // 연결

                    // Example with _070divLength 4: sCallee "07012345678" gives "5678" for both
                    // arguments. A shorter sCallee makes Substring throw out of this handler.
                    currSeqno = UpdateTelToday(e.sCaller, e.sCallee.Substring(e.sCallee.Length - _070divLength, _070divLength), e.sCallee.Substring(e.sCallee.Length - _070divLength, _070divLength)); ;

                    SaveData(true, e.sCallee.Substring(e.sCallee.Length - _070divLength, _070divLength), e.sCaller, e.sCallee.Substring(e.sCallee.Length - _070divLength, _070divLength), currSeqno, "");

                    break;

                case "201":     // 취소

                    // The "KTNormal" key pairs with listKTNormalPhoneTemp, where the caller is
                    // then added. A caller that IsExistCid reports as present is not inserted
                    // again.
                    if (!IsExistCid(e.sCaller, "KTNormal"))
                    {
                        IPhoneTemp phoneTemp = new IPhoneTemp();
                        phoneTemp.Cid = e.sCaller;
                        phoneTemp.ReceivedTime = DateTime.Now;

                        lock (listKTNormalPhoneTemp)
                        {
                            listKTNormalPhoneTemp.Add(phoneTemp);
                        }

                        InsertTelToday(e.sCaller, e.sCallee.Substring(e.sCallee.Length - _070divLength, _070divLength));

                        showMonitor(String.Format("Calling : {0} [{1}]", e.sCaller, e.sCallee.Substring(e.sCallee.Length - _070divLength, _070divLength)));
                    }

                    break;

            }
        }

        /// <summary>
        /// Creates the KT control on first use and places it in gridKTLib through a
        /// WindowsFormsHost, because the ActiveX wrapper is a Windows Forms control inside a WPF
        /// window; the line is then joined. A missing COM library shows up as an exception here and
        /// is reported in a message box. The same create-if-null block repeats in the methods
        /// below, and those let exceptions propagate.
        /// </summary>
        public void KTOCX_LineJoin()
        {
            try
            {
                if (null == ktOcx)
                {
                    ktOcx = new AxKTPCBizX();
                    System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
                    host.Child = ktOcx;
                    gridKTLib.Children.Add(host);
                }

                ktOcx.LineJoin("KT_API_KEY_PLACEHOLDER");
            }
            catch (System.Exception excpt)
            {
                mUtil.showMessageBox(String.Format("KT OpenAPI 라이브러리를 찾을 수 없습니다.\r\n - {0}", excpt.Message), "오류");
            }
        }

        public void KTOCX_UserJoin()
        {
            if (null == ktOcx)
            {
                ktOcx = new AxKTPCBizX();
                System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
                host.Child = ktOcx;
                gridKTLib.Children.Add(host);
            }

            // UserJoinEx, FindPasswdEx and HelpEx get 1, the same first argument that KTOCX_Login
            // passes to Login.
            ktOcx.UserJoinEx(1); 
        }

        public void KTOCX_FindPasswd()
        {
            if (null == ktOcx)
            {
                ktOcx = new AxKTPCBizX();
                System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
                host.Child = ktOcx;
                gridKTLib.Children.Add(host);
            }

            ktOcx.FindPasswdEx(1);
        }

        public void KTOCX_Help()
        {
            if (null == ktOcx)
            {
                ktOcx = new AxKTPCBizX();
                System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
                host.Child = ktOcx;
                gridKTLib.Children.Add(host);
            }

            ktOcx.HelpEx(1);
        }

        public void KTOCX_SetMyInfo()
        {
            if (null == ktOcx)
            {
                ktOcx = new AxKTPCBizX();
                System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
                host.Child = ktOcx;
                gridKTLib.Children.Add(host);
            }
            ktOcx.SetMyInfo();
        }

        /// <summary>
        /// Dispatches KT Centrix notifications by intType and intSubType; only the dialing and
        /// disconnect subtypes change records. Each event that gets through the switch without an
        /// exception is then written to the call log.
        /// </summary>
        public void KT070Centrix_Event(int intType, int intSubType, string sDiv, string sInline, string sCID)
        {
            string strResult;

            switch (intType)
            {
                case 2:   // TCTI_MSG_TERMINATE
                    showMonitor(sDiv);
                    break;
                case 3:   // TCTI_MSG_NOTIFYCALL
                    switch (intSubType)
                    {
                        case 7:   // TCTI_CONS_WREADY
                            break;
                        case 5:     // TCTI_CONS_DIALING
                            KT070Centrix_SetDialing(sDiv, sCID);
                            break;
                        case 6:     // TCTI_CONS_DISCONN
                            // At disconnect, sCID is taken as the caller, sInline as the extension
                            // and sDiv as the division. The sequence number from UpdateTelToday
                            // goes to SaveData.
                            strResult = UpdateTelToday(sCID, sInline, sDiv);
                            SaveData(true, sInline, sCID, sDiv, strResult, "");
                            break;
                    }
                    break;
                case 5:     // TCTI_MSG_ERROR
                    mUtil.SaveErrorLog("KT070Centrix", sDiv);
                    break;

                case 1:   // TCTI_MSG_TERMINATING
                    break;
            }

            // 로그 저장
            string sCallLogMsg = string.Format("intType:{0} intSubType:{1} sDiv:{2} sInline:{3} sCID:{4}", intType, intSubType, sDiv, sInline, sCID);
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat(DateTime.Now.ToLongTimeString() + " :: " + sCallLogMsg.Trim());
            mUtil.SaveCallLog(stringBuilder.ToString());

        }

        /// <summary>
        /// Records a Centrix dialing event once per CID, using listKT070PhoneTemp as the dedupe
        /// list under its own lock.
        /// </summary>
        public void KT070Centrix_SetDialing(string strDiv, string strCID)
        {
            if (!IsExistCid(strCID, "KT070"))
            {
                IPhoneTemp phoneTemp = new IPhoneTemp();
                phoneTemp.Cid = strCID;
                phoneTemp.ReceivedTime = DateTime.Now;

                lock (listKT070PhoneTemp)
                {
                    listKT070PhoneTemp.Add(phoneTemp);
                }

                InsertTelToday(strCID, strDiv);

                showMonitor(String.Format("Calling : {0} [{1}]", strCID, strDiv));
            }            
        }

        /// <summary>
        /// Callback from kt070API. The first callback of any type sets mStart and calls StartLogin,
        /// so login starts once, on the library's first message. Only type 4 messages are parsed,
        /// as JSON whose CALL_INFO object has a Name selecting Login or CallInfo handling. Any
        /// exception is shown in a message box and logged.
        /// </summary>
        private void kt070API_myCallback(int nLogType, int nParam0, int nParam1, string strJoson)
        {
            try
            {
                System.Console.WriteLine(String.Format("nlogType : {0} , p0 : {1} , p2 : {2}, joson : {3}", nLogType, nParam0, nParam1, strJoson));

                if (kt070API.mStart == false)
                {

                    mUtil.SaveCallLog("[" + DateTime.Now.ToLongTimeString() + "] " + strJoson);

                    System.Console.WriteLine("START_ON");

                    kt070API.mStart = true;


                    kt070API.StartLogin();
                }


                if (nLogType == 4)// 동작 상태 로그
                {
                    mUtil.SaveCallLog("[" + DateTime.Now.ToLongTimeString() + "] " + strJoson);

                    // JsonTextParser from System.Net.Json builds the object tree. The as-casts
                    // give null when a node is not an object.
                    JsonTextParser parser = new JsonTextParser();
                    JsonObject obj = parser.Parse(strJoson);
                    JsonObjectCollection col             = obj as JsonObjectCollection;
                    JsonObjectCollection call_info_col   = col["CALL_INFO"] as JsonObjectCollection;

                    // When CALL_INFO is absent or not an object, the message is ignored.
                    if(call_info_col == null)
                    {
                        return;   
                    }
                    if(call_info_col["Name"].GetValue().Equals("Login"))
                    {
                        if( call_info_col["Ret"].GetValue().Equals("SUCC"))
                        {
                            showMonitor(String.Format("[성공] KT070API 로그인 {0}", call_info_col["User"].GetValue()));
                        }
                        else
                        {
                            showMonitor(String.Format("[실패] KT070API 로그인 Error : {0}({1})", call_info_col["User"].GetValue(), call_info_col["Detail"].GetValue()));
                        }

                    }else if(call_info_col["Name"].GetValue().Equals("CallInfo"))
                    {
                        if(call_info_col["Status"].GetValue().Equals("Incoming"))
                        {
                            string sCallerNum = call_info_col["Remote"].GetValue().ToString();
                            string sCalleeNum = call_info_col["User"].GetValue().ToString();
                            // The inline number is always the last four characters of User, not
                            // _070divLength. Example: "07012345678" gives "5678". A User shorter
                            // than four characters throws into the catch.
                            string sInlineNum = sCalleeNum.Substring(sCalleeNum.Length - 4);

                            InsertTelToday(sCallerNum, sInlineNum);

                            showMonitor(String.Format("Calling : {0} [{1}]", sCallerNum, sInlineNum));

                        }
                        else if(call_info_col["Status"].GetValue().Equals("Establish") && call_info_col["Direction"].GetValue().Equals("TERM"))
                        {
                            string sCallerNum = call_info_col["Remote"].GetValue().ToString();
                            string sCalleeNum = call_info_col["User"].GetValue().ToString();
                            string sInlineNum = sCalleeNum.Substring(sCalleeNum.Length - 4);

                            string sMiSeqno = UpdateTelToday(sCallerNum, sInlineNum, sInlineNum);
                            string sXnum    = call_info_col["PHONE_NO"].GetValue().ToString();
                            sXnum.Substring(sXnum.Length - 4);

                            SaveData(true, sInlineNum, sCallerNum, sInlineNum, sMiSeqno, "");

                        }
                        else if (call_info_col["Status"].GetValue().Equals("Release") && call_info_col["Direction"].GetValue().Equals("TERM") && call_info_col["Detail"].GetValue().Equals("CANCEL"))
                        {
                            string sCallerNum = call_info_col["Remote"].GetValue().ToString();
                            string sCalleeNum = call_info_col["User"].GetValue().ToString();
                            string sInlineNum = sCalleeNum.Substring(sCalleeNum.Length - 4);

                            SavaAbandonData(sCallerNum, sInlineNum);
                            
                            SavaConnectCntData(CallDiv.Abandoned);

                        }

                    }
                    
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message , "오류kt070API_myCallback");
                
                mUtil.SaveErrorLog("kt070API_myCallback", ex.Message);
            }
            
        }


        /// <summary>
        /// Parses the fixed layout "locationNum|slotNum|CID" followed by one trailing character.
        /// The digit at index 0 is added to slotDivAddNum to form the slot, and the CID runs from
        /// index 4 with the last character dropped. Example: slotDivAddNum 10 and "2|1|12345678#"
        /// give slot "12" and cid "12345678". SaveData runs first with no sequence number, then
        /// InsertTelToday.
        /// </summary>
        private void SaveDataCidPlus02S(int slotDivAddNum, string sData)
        {   //locationNum|slotNum|CID

            int idv = int.Parse(sData.Substring(0, 1));
            string cid = sData.Substring(4, sData.Length - 5);
            string slotDiv = string.Format("{0}", slotDivAddNum + idv);

            SaveData(true, (slotDivAddNum + idv).ToString(), cid, slotDiv, "", "");
            InsertTelToday(cid, (slotDivAddNum + idv).ToString());
        }

        private void SaveDataBurmi(int slotDivAddNum, int iNum, string sCid)
        {   //locationNum|slotNum|CID

            // The CID is cut from a NUL-terminated buffer, ending at cidEndPos - 1. Example:
            // "12345678X\0" keeps "12345678". The slot is slotDivAddNum plus iNum.
            string myCID = string.Empty;
            int cidEndPos = sCid.IndexOf('\0');
            myCID = sCid.Substring(0, cidEndPos - 1);

            string slotDiv = string.Format("{0}", slotDivAddNum + iNum);

            SaveData(true, (slotDivAddNum + iNum).ToString(), myCID, slotDiv, "", "");
            InsertTelToday(myCID, (slotDivAddNum + iNum).ToString());
        }

        /// <summary>
        /// Older CallStar layout: a slot-offset digit at index 0, a type letter at index 1, and the
        /// CID from index 2. "I" is a ring that inserts a record and shows a monitor line. "S" is a
        /// connection that updates the record and saves it. CIDs of two characters or fewer are
        /// ignored. Example: slotDivAddNum 10 and "1S1234567" give slot "11" and cid "1234567".
        /// </summary>
        private void SaveDataCallStarOld(int slotDivAddNum, string sData)
        {
            int idv = int.Parse(sData.Substring(0, 1));
            string type = sData.Substring(1, 1);
            string cid = sData.Substring(2, sData.Length - 2);
            string slotDiv = string.Format("{0}", slotDivAddNum + idv);


            if (cid.Length > 2)
            {
                if (type.Equals("I"))
                {
                    //sData[0] : slotDivAdd
                    //sData[1] : 'I'
                    //sData[2] ~ cidlength-2 : cid

                    InsertTelToday(cid, (slotDivAddNum + idv).ToString());
                    showMonitor(String.Format("Calling : {0} [{1}]", cid, slotDiv));
                }
                else if (type.Equals("S"))
                {
                    //sData[0] : slotDivAdd
                    //sData[1] : 'S'
                    //sData[2] ~ cidlength-2 : cid

                    string currSeqno;
                    // UpdateTelToday gets the bare offset idv as the inline number and slotDiv,
                    // the offset plus slotDivAddNum, as the division. Example with 10 and idv 1:
                    // "1" and "11".
                    currSeqno = UpdateTelToday(cid, "" + idv, slotDiv.ToString());

                    SaveData(true, (slotDivAddNum + idv).ToString(), cid, slotDiv, currSeqno, "");

                }


            }
        }

        /// <summary>
        /// Same layout without looking at the type letter. Every CID longer than two characters is
        /// saved and inserted at once.
        /// </summary>
        private void SaveDataCallStarOld_S(int slotDivAddNum, string sData)
        {
            int idv = int.Parse(sData.Substring(0, 1));
            string cid = sData.Substring(2, sData.Length - 2);
            string slotDiv = string.Format("{0}", slotDivAddNum + idv);

            if (cid.Length > 2)
            {
                SaveData(true, (slotDivAddNum + idv).ToString(), cid, slotDiv, "", "");
                InsertTelToday(cid, (slotDivAddNum + idv).ToString());
            }
        }


        /// <summary>
        /// Newer CallStar layout: the slot-offset digit sits at index 2 and the CID runs from index
        /// 11 to the end. Example: slotDivAddNum 10 and a '3' at index 2 give slot "13". CIDs of
        /// two characters or fewer are ignored.
        /// </summary>
        private void SaveDataCallStarNew(int slotDivAddNum, string sData)
        {
            int idv = int.Parse(sData.Substring(2, 1));
            string cid = sData.Substring(11, sData.Length - 11);
            string slotDiv = string.Format("{0}", slotDivAddNum + idv);


            if (cid.Length > 2)
            {
                //sData[...idv] : 국사Idx, Slot IP ..
                //sData[...11~sData.Legth]

                SaveData(true, (slotDivAddNum + idv).ToString(), cid, slotDiv, "", "");
                InsertTelToday(cid, (slotDivAddNum + idv).ToString());
            }
        }
    }
}
