/*
 * Wraps a native telephony library through cdecl P/Invoke. Start opens the library with a fixed
 * server and the myCallback delegate. StartLogin then registers every user stored by AddUser.
 * SendDial places an outbound call for the user whose number ends in the given four characters,
 * and results come back only through myCallback. USER_INFO holds each user's id, password and
 * number, plus the number's last four characters, which are used as the dial key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace TelServer
{
    public class clsKT070API 
    {
        public enum TYPE
        {
            CALLBACK_LOG,
            CALLBACK_INFO,
            CALLBACK_SUCCESS,
            CALLBACK_ERROR,
            CALLBACK_RECEIVED,
            CALLBACK_SEND
        }

        public enum SUB_TYPE
        {
            IDLE,
            CONNECT_TRY,
            CONNECT_OK,
            CONNECT_SUCCESS,
            REGIST_TRY,
            /// <summary>
            /// The explicit 5 equals the implicit sequence value, so DIAL_TRY, REDIAL_OK and
            /// REDIAL_TRY stay 6, 7 and 8.
            /// </summary>
            REGIST_OKREGIST_OK = 5,
            DIAL_TRY,
            REDIAL_OK,
            REDIAL_TRY
        }

        public bool mStart;
        
        /// <summary>
        /// Declaring Cdecl on the delegate type makes it marshal as a native function pointer with
        /// the same calling convention as the imports.
        /// </summary>
        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        public delegate void ResultCallback(int nLogType, int nParam0, int nParam1, string strJoson );
        public event ResultCallback myCallback;

        [DllImport("OpenApiCppDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DLL_START(string ServerAddr, int ServerPort, ResultCallback pCallback);

        [DllImport("OpenApiCppDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DLL_FINISH();

        [DllImport("OpenApiCppDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PHONE_REGISTER(string pLoginId, string pIpTel, string pIpPwd, string pApiKey, string pSecretKey);

        [DllImport("OpenApiCppDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void PHONE_UNREGISTER(string pLoginId);

        ////// OUT BOUND
        [DllImport("OpenApiCppDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DIAL(string pLoginId, string pPhoneNo, string pTargetNo);

        [DllImport("OpenApiCppDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ANSWER();

        [DllImport("OpenApiCppDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RE_DIAL(string pLoginId);

        [DllImport("OpenApiCppDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void HOLD(string pLoginId);

        [DllImport("OpenApiCppDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void UNHOLD(string pLoginId);

        [DllImport("OpenApiCppDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CALL_RELEASE(string pLoginId);

        [DllImport("OpenApiCppDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void XFER(string pLoginId, string pPhoneNo);

        [DllImport("OpenApiCppDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void CALL_PICKUP();
        //// SMS
        [DllImport("OpenApiCppDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SMS_SEND(string pTargetNo, string pSmsContents);

        [DllImport("OpenApiCppDll.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void API_SWAGGER(string szPath, int nCountDataPerPag, int nPageIndex);

        /// <summary>
        /// Users are kept in insertion order and are never removed in this class.
        /// </summary>
        public
        List<USER_INFO> mUserInfo = new List<USER_INFO>();


        public void AddUser(string sLoginId, string sPwd, string sTel)
        {
            mUserInfo.Add(new USER_INFO(sLoginId, sPwd, sTel));
        }

        public void StartLogin()
        {
            foreach (USER_INFO info in mUserInfo)
                Login(info.mID, info.mPW, info.mTel);
        }

        public void Start()
        {
            // The event's delegate is read once here, so handlers must subscribe before Start;
            // handlers added later are never passed to the native side.
            DLL_START("14.63.83.197", 2211,myCallback);
        }

        public void Finish()
        {
            DLL_FINISH();
        }

        private void Login(string sLoginId,string sPwd,string sTel)
        {
            // The native register call takes the telephone number before the password, reversing
            // this method's parameter order, and receives null as its last argument.
            PHONE_REGISTER(sLoginId, sTel, sPwd, "YOUR_API_KEY", null);
        }

        public void SendDial(string pLtel, string pPhoneNo)
        {
            foreach(USER_INFO info in mUserInfo)
            {
                // Matches on the four-character suffix and dials for the first matching user only;
                // if no user matches, nothing is sent.
                if(info.mLtel.Equals(pLtel))
                {
                    DIAL(info.mID, info.mTel, pPhoneNo);

                    break;
                }
            }

        }

        
    }

    public class USER_INFO
    {
        public string mID = string.Empty;
        public string mPW = string.Empty;
        public string mTel = string.Empty;
        public string mLtel = string.Empty;

        public USER_INFO(string sID, string sPW, string sTel)
        {
            mID = sID;
            mPW = sPW;
            mTel = sTel;
            // Keeps the last four characters: "12345678" gives "5678". SendDial compares its
            // argument against this value.
            mLtel = sTel.Substring(sTel.Length - 4);
        }
    }
}
