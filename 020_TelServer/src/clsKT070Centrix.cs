/*
 * Drives a native multi-line phone library that reports back as pipe-delimited text, which the
 * caller passes to Event. Start stores one line's number, id and password at the same index of
 * three parallel lists, then starts the library for that line. A DLLSTART SUCCESS for that number
 * then registers the line, and a CONN DISCONNECTED restarts it unless Finish has run. Inbound CALL
 * lines become eResult notifications. Every handler does nothing while eResult has no subscriber,
 * so subscribing must come before Start or registration never happens.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TelServer
{
    public class clsKT070Centrix
    {
        public delegate void EVENT_RESULT(int intType, int intSubType,string strMsg1 = "", string strMsg2 = "",string strMsg3 = "");
        public event EVENT_RESULT eResult;

        public enum TYPE
        {
            NONE,
            CONN,
            LOGIN,
            CALL,
            STATUS,
            LOG
        }

        public enum SUB_TYPE
        {
            NONE,
            SUCCESS,
            FAIL,
            CONNECT,
            DISCONNECT,
            DIALING,
            CALLING,
            FINISH,
            LOG
        }

        /// <summary>
        /// Kept so that restarts after a disconnect reuse the handle given to Start.
        /// </summary>
        IntPtr mEventHandle;
        /// <summary>
        /// Stays empty until Start; while it is empty, Event_CONN does not reconnect.
        /// </summary>
        string mConfigPath = string.Empty;
        /// <summary>
        /// This field and mRecvTelNo remember the last inbound DIALING, so a repeat of it within
        /// two seconds can be dropped.
        /// </summary>
        System.DateTime mRecvTime;
        /// <summary>
        /// These three lists are parallel: index i holds one line's number, id and password, all
        /// added together by Start.
        /// </summary>
        List<string> mLTEL = new List<string>();
        List<string> mLID = new List<string>();
        List<string> mLPWD = new List<string>();

        /// <summary>
        /// Set by Finish to stop reconnects.
        /// </summary>
        bool mFinish;
        string mRecvTelNo = string.Empty;

        /** @brief  DLL start function
 	    */ 
        [DllImport("phone_multi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DLL_START_HANDLE_CDECL(string strPhoneNum, string pPath,IntPtr hwnd);

        [DllImport("phone_multi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DLL_FINISH_CDECL(string strPhoneNum);

        [DllImport("phone_multi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void PHONE_REGISTER_CDECL(string strIpTel, string strLoginId, string strIpPwd);

        [DllImport("phone_multi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void PHONE_UNREGISTER_CDECL(string strIpTel);

        [DllImport("phone_multi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CONFIG_SETTING_CDECL(string strIsWeb, string strIsOutCall, string strIsInCall, string strIsPopUp,string strPopShowTime);

        [DllImport("phone_multi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DIAL_CDECL(string strIpTel, string strPhoneNum);

        /// <summary>
        /// Each call adds another line. Starting the same number twice stores it twice, and lookups
        /// then always take the first index.
        /// </summary>
        public void Start(string strConfigPath,IntPtr pHandle,string strLoginTel,string strLoginID,string strLoginPwd)
        {
            mConfigPath = strConfigPath;
            mEventHandle = pHandle;

            mLTEL.Add(strLoginTel);
            mLID.Add(strLoginID);
            mLPWD.Add(strLoginPwd);

            DLL_START_HANDLE_CDECL(strLoginTel, strConfigPath, pHandle);
        }

        public void Finish()
        {
            // Set before the native finish calls, so a DISCONNECTED handled afterwards no longer
            // restarts a line.
            mFinish = true;
            for(int i = 0; i < mLTEL.Count; i++)
                DLL_FINISH_CDECL(mLTEL[i]);
        }


        public string Event(string strOriginalData)
        {
            // DLLSTART|SUCCESS|LoginTelNumber
            // DLLSTART|FAIL|LoginTelNumber|ErrorCode1

            // LOGIN|SUCCESS|LoginTelNumber
            // LOGIN|FAIL|LoginTelNumber|ErrorCode1

            // CALL||ClientTelNumber|ServerTelNumber|DIALING|LoginTelNumber|OUT   //CALLING
            // CALL||ClientTelNumber|ServerTelNumber|CALLING|LoginTelNumber|OUT   //CALLING
            // CALL||ClientTelNumber|ServerTelNumber|FINISH|LoginTelNumber|OUT    //CALLING
            // CALL||ClientTelNumber|ServerTelNumber|DIALING|LoginTelNumber|IN    //CALLING
            // CALL||ClientTelNumber|ServerTelNumber|CALLING|LoginTelNumber|IN    //CALLING
            // CALL||ClientTelNumber|ServerTelNumber|FINISH|LoginTelNumber|IN     //CALLING
            // CONN|DISCONNECTED|LoginTelNumber
            // CONN|CONNECTED|LoginTelNumber

            string[] arrData = strOriginalData.ToUpper().Split('|');
            // Fewer than three fields, or a CALL of fewer than four, returns an error text
            // without raising eResult; unknown first fields also return a text, and handled ones
            // return empty.
            if (arrData.Length < 3 || (arrData.Length == 3 && arrData[0] == "CALL"))
                return "인자부족";

            switch (arrData[0])
            {
                case "DLLSTART":
                    return Event_DLLSTART(arrData);

                case "LOGIN":
                    return Event_LOGIN(arrData);

                case "CALL":
                    return Event_CALL(arrData);

                case "CONN":
                    return Event_CONN(arrData);
                default:
                    break;
            }

            return ("미확인 프로토콜");

        }

        public string Event_DLLSTART(string[] arrData)
        {
            if (eResult == null)
                return string.Empty;

            string sResult = arrData[1];

            switch (sResult)
            {
                case "SUCCESS":
                    {
                        int idx = -1;
                        // Field 2 is matched exactly against the stored numbers. An unknown
                        // number, or any result other than SUCCESS, does nothing.
                        for (int i = 0; i < mLTEL.Count; i++)
                        {
                            if (arrData[2].CompareTo(mLTEL[i]) == 0)
                            {
                                idx = i;
                                break;
                            }
                        }

                        if (idx >= 0)
                        {
                            // Type 5 is TYPE.LOG. The register call uses the same index in all
                            // three lists.
                            eResult(5, (int)SUB_TYPE.LOG, string.Format("전화번호 : {0} 로그인시도", mLTEL[idx]));
                            PHONE_REGISTER_CDECL(mLTEL[idx], mLID[idx], mLPWD[idx]);
                        }
                    }
                    break;
            }
            return string.Empty;
        }

        public string Event_CONN(string[] arrData)
        {
            if (eResult == null)
                return string.Empty;

            string sResult = arrData[1];

            switch (sResult)
            {
                // 비정상적인 종료시 다시 연결함
                case "DISCONNECTED":
                    {
                        // Skipped after Finish, and also before Start has stored a config path.
                        if (mFinish == false && mConfigPath.Length > 0)
                        {
                            int idx = -1;
                            for (int i = 0; i < mLTEL.Count; i++)
                            {
                                if (arrData[2].CompareTo(mLTEL[i]) == 0)
                                {
                                    idx = i;
                                    break;
                                }
                            }

                            if (idx >= 0)
                            {
                                eResult(5, (int)SUB_TYPE.LOG, string.Format("전화번호 : {0} 비정상종료 재접속시도", mLTEL[idx]));
                                // Finishes and then restarts the same line with the stored path
                                // and handle, so the next DLLSTART SUCCESS registers it again.
                                DLL_FINISH_CDECL(mLTEL[idx]);
                                DLL_START_HANDLE_CDECL(mLTEL[idx], mConfigPath, mEventHandle);
                            }
                        }
                    }
                    break;
            }
            return string.Empty;
        }

        public string Event_LOGIN(string[] arrData)
        {
            if (eResult == null)
                return string.Empty;

            // A result other than SUCCESS or FAIL still raises LOGIN, with this default SUCCESS
            // subtype and an empty message.
            SUB_TYPE subType = SUB_TYPE.SUCCESS;
            string strMsg = string.Empty;
            string sResult = arrData[1];

            switch (sResult)
            {
                case "SUCCESS":
                    {
                        subType = SUB_TYPE.SUCCESS;
                        strMsg = string.Format("[성공] KT070 로그인 - ID : {0} - OK", arrData[2]);
                    }
                    break;
                case "FAIL":
                    {
                        subType = SUB_TYPE.FAIL;
                        // On FAIL, field 3 carries the error code.
                        strMsg = string.Format("[실패] KT070 로그인 - ID : {0} - ERROR({1})", arrData[2], arrData[3]);
                    }
                    break;
            }

            eResult((int)TYPE.LOGIN, (int)subType, strMsg);

            return string.Empty;
        }

        /// <summary>
        /// An outgoing call (seventh field OUT, in any case) ends handling without an event.
        /// </summary>
        public string Event_CALL(string[] arrData)
        {
            if (eResult == null)
                return string.Empty;

            if (string.Compare(arrData[6], "OUT", true) == 0)
                return string.Empty;

            // A status other than the three known ones stays NONE and is still raised.
            SUB_TYPE subType = SUB_TYPE.NONE;
            string sResult = arrData[4];

            switch (sResult)
            {
                case "DIALING":
                    {
                        subType = SUB_TYPE.DIALING;
                    }
                    break;
                case "CALLING":
                    {
                        subType = SUB_TYPE.CALLING;
                    }
                    break;

                case "FINISH":
                    {
                        subType = SUB_TYPE.FINISH;
                    }
                    break;
            }

            if (subType == SUB_TYPE.DIALING)
            {
                string recvTelNo = arrData[3].Trim();
                // Example: DIALING for the same number at 0 s and again at 1.5 s drops the second
                // without updating mRecvTime. A third at 2.5 s is then 2.5 s past the stored time,
                // so it passes and resets that time.
                if (mRecvTelNo.CompareTo(recvTelNo) == 0)
                {
                    DateTime cDateTimeNow = System.DateTime.Now;
                    TimeSpan tsDate = cDateTimeNow - mRecvTime;

                    if (tsDate.TotalSeconds <= 2)
                        return string.Empty;   /// 바로전에 온거와 전화번호가 같고 2초 이내에 오면 패스 뒤에오는 DIALING 무시

                    mRecvTime = System.DateTime.Now;
                }
                else
                {
                    // A different number replaces both the remembered number and the time, so
                    // DIALING events that alternate between two numbers are never filtered.
                    mRecvTelNo = recvTelNo;
                    mRecvTime = System.DateTime.Now;
                }
            }

            string lastFour = string.Empty;
            // Caller fields shorter than four characters send empty text.
            if(arrData[2].Length >= 4)
                lastFour= arrData[2].Substring(arrData[2].Length - 4);
            
            // The first two messages both carry the caller's last four characters; the third
            // carries field 3 unchanged.
            eResult((int)TYPE.CALL, (int)subType, lastFour, lastFour, arrData[3]);

            return string.Empty;
        }

        public void SendDial(string sCallNo,string sRecNo)
        {
            try
            {
                int idx = 0;
                // Looks for the line whose number's last four characters equal sCallNo exactly.
                for (idx = 0; idx < mLTEL.Count; idx++)
                {
                    if (mLTEL[idx].Substring(mLTEL[idx].Length - 4).Equals(sCallNo))
                        break;
                }
                // If no line matches, idx ends at Count and indexing throws, so the catch reports
                // that exception's message instead of dialing.
                DIAL_CDECL(mLTEL[idx], sRecNo);
                // On success, reports the dialed line number as a type 5 (LOG) event with subtype
                // 0.
                eResult(5, 0, mLTEL[idx]);
            }
            catch (Exception e)
            {
                eResult(5, 0, e.Message);
            }
        }
    }
}
