/*
 * Runs the main window of a caller-ID server. StartService reads a settings hashtable and sets up
 * the client socket, the exchange link, serial devices, TAPI and internet-phone sources, and
 * StopService shuts them down again. Native device libraries report calls as window messages, and
 * WndProc decodes them into a caller number and a line code. A ringing call is checked against a
 * recent-CID list for its source and then recorded by InsertTelToday, which calls the web service,
 * broadcasts to clients and logs the CID with its sequence number. On answer, UpdateTelToday reads
 * that log back to update the same record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using System.Threading;
using System.Windows.Interop;
using System.ServiceModel;
using System.ServiceProcess;

using CallerID2002;

using AxMULTICIDLib;
using JulMar.Atapi;


using System.Windows.Media.Animation;
using AxKTPCBizLib;
using AxLGUBASEOPENAPILib;
using AxTASBASEOPENAPILib;
using System.Management;


namespace TelServer
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        private const int CID_LENGTH = 2;

        public const int WM_070_CID = 0x00000455;								// sendMessageEx에서 쓰는 메시지(CID WM_070_SET_CID)
        public const int WM_070_ERROR = 0x00000456;								// sendMessageEx에서 쓰는 메시지(ERROR질의 WM_070_SET_ERROR)
        public const int WM_COPYDATA = 0x004A;									// CopyData

        private const char DELIMETER = '\u0018';

        private const string FLOWER_CALLURL = "http://www.orders.example/ajax/tel/regist/Default.aspx";             //TEL SERVER 연결 URL
        private const string FLOWER_POPUPURL = "http://www.orders.example:8080/telserver/";                          //팝업창 URL

        /// <summary>
        /// Takes a window handle and two message numbers. WndProc handles WM_070_CID for this
        /// source and splits its text on tabs.
        /// </summary>
        [DllImport("Samsung070.dll")]
        public static extern bool Login(string host, int port, IntPtr hwnd, int norMsg, int errMsg, string id, string pwd);

        /// <summary>
        /// Window_Loaded calls this with the window handle. Completed reads then reach WndProc as
        /// WM_SEEID4_RCV_MSG, and SeeID4GetMsg fills the caller's StringBuilder, which WndProc
        /// creates with capacity 128.
        /// </summary>
        [DllImport("SeeID4.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LoadSetDll", CharSet = CharSet.Auto)]
        public static extern int LoadSetDll(IntPtr hparent);
        [DllImport("SeeID4.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SeeID4Open(int szPort);
        [DllImport("SeeID4.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SeeID4Close(int szPort);
        [DllImport("SeeID4.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SeeID4GetMsg(int szPort, StringBuilder msg);
        public const int WM_SEEID4_RCV_MSG = 1125;                                              // $67 1125 msg code
        public const int WM_SEEID4_ERR_MSG = 0x00000466;                                        // $6E 1126 error msg code

        DRALEVOProxyEvent pushServer_proxy;
        ucClientList _clientList = new ucClientList();
        ucReceivedData _receivedData = new ucReceivedData();

        BackgroundWorker bwPBXTCPData;
        BackgroundWorker bwInitTapi;
        BackgroundWorker bwTelManagerEventState;
        bool _IsInitTapi;
        bool mIsTelManagerStart;

        BitmapImage biNormal;
        BitmapImage biSelected;

        SelectedPage _selectedPage;

        int _CcCode;
        string _PBX_IP = string.Empty; 
        int _PBX_Port;        
        string mDDD = string.Empty;
        int _DivAddNum;

        bool _UseTAPI;                                  // +1 결번처리, +2 결번처리
        bool _UseTelManager;                            // 톰텔 매니저 사용 여부
        bool _UseMakeCall;                              // 고객사 전화기에서 걸기
        bool _UseReject;                                // Call Screening Feature 기능 사용 여부
        bool _DRALEVOEnabled;

        bool _OpenWindow = true;
        bool _ServerInfoUpdate = true;

        TRANS_DIV _transDiv = TRANS_DIV.TCP;
        string _ComPort = string.Empty;
        int _BaudRate;
        string _TelRejectGroup = string.Empty;
        string _TelRejectMode = string.Empty;
        string _IPhoneLoginTelNo = string.Empty;

        /* TCP socket을 이용한 통신 */
        string _socketIP = string.Empty;
        int _socketPort;

        int _divLength;             // message가 누적될 때 사용
        int _070divLength;          // 070_CPC 정보가 들어오는 message가 누적될 때 사용(Samsung & SK)

        /// <summary>
        /// Substrings checked by isRejectPhoneNum. While this is null, no number is treated as
        /// rejected, whatever _UseReject says.
        /// </summary>
        string[] rejectPhoneNum;

        public BizDiv _bizDiv { get; set; }
        public KindOfDrive _kindOfDrive { get; set; }
        public KindOfQuick _kindOfQuick { get; set; }
        public IPhoneLoginType _IPhoneLoginType { get; set; }

        /* 개발사 구분 */
        string _telType = string.Empty;
        string sDBDiv = string.Empty;           //DB구분(DB1, DB2, DB3)
        int _iPos;
        byte[] BurmiData = new byte[20];

        MACHINE _machine = new MACHINE();
        /// <summary>
        /// Per-slot device kinds. In WndProc, a SeeID4 message uses the port name and DivAddNum of
        /// the first slot, in order 1 to 4, whose kind is SEEID_4.
        /// </summary>
        MACHINE _Slot1 = new MACHINE();
        MACHINE _Slot2 = new MACHINE();
        MACHINE _Slot3 = new MACHINE();
        MACHINE _Slot4 = new MACHINE();

        int _Slot1DivAddNum;
        int _Slot2DivAddNum;
        int _Slot3DivAddNum;
        int _Slot4DivAddNum;

        #region Machine Variable
        /* Serial port */
        SerialPort spMain;
        SerialPort spSlot1;
        SerialPort spSlot2;
        SerialPort spSlot3;
        SerialPort spSlot4;

        /* EndWin OCX */
        CID2002 EndWinSlot1;
        CID2002 EndWinSlot2;
        CID2002 EndWinSlot3;
        CID2002 EndWinSlot4;

        /* Sunpo OCX */
        AxMulticid SunpoSlot;

        /* TAPI */
        TapiManager tapiManager;
        #endregion


        ucConfig _config;
        ucMonitor _monitor;

        private Util mUtil;

        TAPIServicesController mTAPIServiceController;

        WSTelRejectRequest _WSRequest;

        BackgroundWorker bwClientSocket;
        AsyncCallback _workerCallBack;
        Socket _socketListener;
        ManualResetEvent _allDone = new ManualResetEvent(false);
        BackgroundWorker bwSK070StartSocket;
        AsyncCallback _SK070workerCallBack;
        Socket _SK070socketListener;
        ManualResetEvent _SK070allDone = new ManualResetEvent(false);

        DataSet dsNoTel;

        clsTelSeqNoLog mTelSeqNoLog = new clsTelSeqNoLog();

        /* SeeID4 */
        string SeeID4_spPortName_1 = string.Empty;
        string SeeID4_spPortName_2 = string.Empty;
        string SeeID4_spPortName_3 = string.Empty;
        string SeeID4_spPortName_4 = string.Empty;

        /* Si415 */
        TcpClient _TcpClient_Si415;

        /* KT */
        AxKTPCBizX ktOcx; 
        AxLGUBaseOpenApi[] lgOcx;
        AxTASBaseOpenApi[] lgIMSOcx;
        clsKT070Centrix ktCentrix;
        clsKT070API kt070API;

        //LG
        List<IPhoneTemp> listTAPIPhoneTemp = new List<IPhoneTemp>();
        List<IPhoneTemp> listLGPhoneTemp = new List<IPhoneTemp>();
        List<IPhoneTemp> listLGIMSPhoneTemp = new List<IPhoneTemp>();
        List<IPhoneTemp> listSamsungPhoneTemp = new List<IPhoneTemp>();
        List<IPhoneTemp> listSK070PhoneTemp = new List<IPhoneTemp>();
        List<IPhoneTemp> listKT070PhoneTemp = new List<IPhoneTemp>();
        List<IPhoneTemp> listKTNormalPhoneTemp = new List<IPhoneTemp>();
        List<IPhoneTemp> listSi415lPhoneTemp = new List<IPhoneTemp>();
        List<IPhoneTemp> listRejectlPhoneTemp = new List<IPhoneTemp>();

        BackgroundWorker bwRemoveLGOldData;
        BackgroundWorker bwRemoveLGIMSOldData;
        BackgroundWorker bwRemoveSamsungOldData;
        BackgroundWorker bwRemoveSK070OldData;
        BackgroundWorker bwRemoveKT070OldData;
        BackgroundWorker bwRemoveKTNormalOldData;
        BackgroundWorker bwRemoveSi415OldData;
        BackgroundWorker bwRemoveRejectOldData;

        /// <summary>
        /// Last CID that rang on the WM_070_CID source. Repeated RING messages for this number are
        /// ignored until a HANGUP resets it to empty.
        /// </summary>
        string samsungOldCID = string.Empty;

        //TP
        List<byte> mRecvDatas = new List<byte>();
        /// <summary>
        /// StartService fills this with 30 CallTimerState entries before the client socket worker
        /// starts.
        /// </summary>
        CallTimerState[] callStateArr;

        //TAPI
        private List<TapiAddress> _addresses = new List<TapiAddress>();

        public string mCurrentPath = string.Empty;  
        string mRecCID = string.Empty;

        string si415_DNIS = "0000";

        bool isSamsungCallIng = false;

        /// <summary>
        /// Builds the pages and shows Monitor as the selected page. Hardware and sockets are not
        /// touched here; they start from Window_Loaded once a window handle exists.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            _monitor = new ucMonitor();
            _config = new ucConfig();
            _WSRequest = new WSTelRejectRequest();

            mUtil = new Util();
            mTAPIServiceController = new TAPIServicesController();

            biNormal = new BitmapImage(new Uri("pack://application:,,,/img/Normal.png"));
            biSelected = new BitmapImage(new Uri("pack://application:,,,/img/Selected.png"));

            // Only the Monitor tab gets the selected image and orange text, matching _selectedPage
            // set just below.
            ibMonitor.ImageSource = biSelected;
            tbMonitor.Foreground = Brushes.Orange;
            ibReceived.ImageSource = biNormal;
            ibClients.ImageSource = biNormal;
            ibConfig.ImageSource = biNormal;

            PageGrid.Children.Add(_monitor);
            _selectedPage = SelectedPage.Monitor;

            // The version label is read from the assembly in the file TelServer.exe; LoadFrom
            // is given its full path in the application base directory.
            Assembly assembly = Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TelServer.exe"));
            AssemblyName assName = assembly.GetName();
            // The constructor runs on the UI thread, so Invoke runs this label update at once,
            // before the constructor goes on.
            lbExcuteFileVersion.Dispatcher.Invoke(new Action(() =>
            {
                lbExcuteFileVersion.Content = string.Format("Version {0}", assName.Version.ToString());
            }));

            // The balloon waits for Loaded so it is shown on a window that is already on screen.
            // 12000 is the timeout passed to ShowCustomBalloon.
            this.Loaded += new RoutedEventHandler((s, e) =>
            {
                WelcomeBalloon balloon = new WelcomeBalloon();
                tb.ShowCustomBalloon(balloon, System.Windows.Controls.Primitives.PopupAnimation.Slide, 12000);
            });

            mCurrentPath = mUtil.GetCurrPath();
        }

        public void Refresh()
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// Gives the date a call belongs to as a short date string, treating early-morning hours as
        /// the previous business day. Drive and Truck switch days at 02:00 and every other division
        /// at 08:00. For example, 01:30 on the 10th gives the 9th for Drive, and 07:59 on the 10th
        /// gives the 9th for Quick, but 08:00 gives the 10th.
        /// </summary>
        public string GetDateFileName(DateTime dt)
        {
            DateTime dt_ = dt;

            if (_bizDiv == BizDiv.Drive || _bizDiv == BizDiv.Truck)
            {
                if (dt_.Hour < 2)
                    dt_ = dt_.AddDays(-1);
            }
            else
            {
                if (dt_.Hour < 8)
                    dt_ = dt_.AddDays(-1);
            }

            return dt_.ToShortDateString();
        }

        #region 결번처리 관련 함수
        /// <summary>
        /// Matches on substrings, not whole numbers: an entry "1234" matches the CID "0101234567".
        /// Returns false whenever the list is unset or the reject feature is off. The first
        /// matching entry ends the loop.
        /// </summary>
        private bool isRejectPhoneNum(string _sCid)
        {
            if (rejectPhoneNum == null || !_UseReject)
                return false;

            for (int i = 0; i < rejectPhoneNum.Length; i++)
            {
                if (_sCid.Contains(rejectPhoneNum[i]))
                    return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// The handle only exists once the window has loaded. LoadSetDll gets it so the SeeID4
        /// library can post to this window. The hook is added before StartService so that messages
        /// from devices opened there are not missed.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr handle = new WindowInteropHelper(this).Handle;
            LoadSetDll(handle);

            HwndSource src = HwndSource.FromHwnd(handle);
            src.AddHook(WndProc);

            StartService();
        }

        /// <summary>
        /// Handles three custom messages and lets every other message fall through. Any exception
        /// is logged and swallowed, so one malformed message cannot stop later ones from being
        /// handled. IntPtr.Zero is returned and handled is left unchanged in every case.
        /// </summary>
        private IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            byte[] data = new byte[4096];
            string sData = string.Empty;
            string[] arrName = new string[6];

            try
            {
                switch (msg)
                {
                    case WM_070_CID: // SAMSUNG CPC
                        {
                            data = new byte[4096];
                            // lParam points at the library's text. The 4096-byte buffer is decoded
                            // whole, so the last tab field can carry trailing NUL characters,
                            // while the earlier fields used here end at a tab.
                            Marshal.Copy(lParam, data, 0, 4095);
                            sData = Encoding.Default.GetString(data);
                            mUtil.Save070Log("WndProc_WM_070_CID(Samsung070)", sData);

                            arrName = sData.Split('\t');
                            // Length > 5 makes indices 0 to 5 valid. Only messages whose field 4
                            // is "2" are handled, and field 3 selects RING, ANSWER or HANGUP.
                            if (arrName.Length > 5 && arrName[4].Equals("2"))
                            {
                                switch (arrName[3])
                                {
                                    case "1":	// RING
                                        {
                                            // A repeated RING for the same caller is skipped
                                            // entirely, including the monitor line, until HANGUP
                                            // clears samsungOldCID.
                                            if (samsungOldCID.Equals(arrName[2]))
                                                break;

                                            // A CID that is still in the recent list is not
                                            // inserted again, but it still becomes samsungOldCID
                                            // and is still shown on the monitor.
                                            if (!IsExistCid(arrName[2], "Samsung"))
                                            {
                                                IPhoneTemp phoneTemp = new IPhoneTemp();
                                                phoneTemp.Cid = arrName[2];
                                                phoneTemp.ReceivedTime = System.DateTime.Now;

                                                // The list is locked while adding because other
                                                // workers also hold these lists. IsExistCid reads it
                                                // without taking the lock.
                                                lock (listSamsungPhoneTemp)
                                                    listSamsungPhoneTemp.Add(phoneTemp);

                                                // Characters 8 to 11 of field 0 are the line code
                                                // passed as sDiv. Field 0 must be at least 12
                                                // characters long, or Substring throws and the catch
                                                // only logs it.
                                                InsertTelToday(arrName[2], arrName[0].Substring(8, 4));//2012-05-21추가
                                            }

                                            samsungOldCID = arrName[2];

                                            showMonitor(string.Format("Calling : {0} [{1}]", arrName[2], arrName[0].Substring(8, 4)));
                                        }
                                        break;

                                    case "2":	// ANSWER
                                        {
                                            // Flower gets a pickup event on top of the common
                                            // update. UpdateTelToday returns an empty sequence
                                            // number for Flower, because only Drive, ISMove and
                                            // ISExp log one.
                                            if(_bizDiv == BizDiv.Flower)
                                            {
                                                sendFlowerPickupEvent(arrName[2], arrName[0].Substring(8, 4), arrName[0].Substring(8, 4));
                                            }

                                            // The same four-character code goes in as both the
                                            // line and the division. The sequence number found for
                                            // the CID is then passed to SaveData.
                                            string sSeqNo = UpdateTelToday(arrName[2], arrName[0].Substring(8, 4), arrName[0].Substring(8, 4));
                                            SaveData(true, arrName[0].Substring(8, 4), arrName[2], arrName[0].Substring(8, 4), sSeqNo, "");
                                        }
                                        break;

                                    case "5":	// HANGUP
                                        {
                                            samsungOldCID = "";
                                        }
                                        break;
                                }

                            }

                        }
                        break;

                    case WM_COPYDATA:
                        {
                            // Copies the COPYDATASTRUCT that lParam points to. Its lpData is
                            // passed on only when the Centrix handler was created at startup;
                            // otherwise the message is ignored.
                            COPYDATASTRUCT c = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));

                            /* KT070 : Centrix */
                            if (ktCentrix != null)
                                ktCentrix.Event(c.lpData);
                        }
                        break;

                    case WM_SEEID4_RCV_MSG: // SeeID4 ) 128자리 파일 읽기 완료
                        {
                            string szPort = string.Empty;
                            int iDivAddNum = 0;

                            #region # SeeID4 Port Check #
                            // Only the first slot configured as SEEID_4 is used, so a second
                            // SeeID4 slot would never be picked here.
                            if(_Slot1 == MACHINE.SEEID_4)
                            {
                                szPort = SeeID4_spPortName_1;
                                iDivAddNum = _Slot1DivAddNum;
                            }
                            else if(_Slot2 == MACHINE.SEEID_4)
                            {
                                szPort = SeeID4_spPortName_2;
                                iDivAddNum = _Slot2DivAddNum;
                            }
                            else if (_Slot3 == MACHINE.SEEID_4)
                            {
                                szPort = SeeID4_spPortName_3;
                                iDivAddNum = _Slot3DivAddNum;
                            }
                            else if (_Slot4 == MACHINE.SEEID_4)
                            {
                                szPort = SeeID4_spPortName_4;
                                iDivAddNum = _Slot4DivAddNum;
                            }
                            #endregion

                            int port = int.Parse(szPort.Replace("COM", ""));
                            string strMsg = string.Empty;
                            StringBuilder buff = new StringBuilder(128);

                            // wParam carries the port number from the library. The fixed
                            // StringBuilder capacity of 128 limits the text read, and the raw text
                            // is saved to the call log before SaveDataSeeID4 handles it with the
                            // slot's DivAddNum.
                            SeeID4GetMsg(wParam.ToInt32(), buff);
                            strMsg = buff.ToString();

                            mUtil.SaveCallLog(strMsg);

                            SaveDataSeeID4(iDivAddNum, strMsg);
                        }
                        break;
                }
            }
            catch (Exception exception)
            {
                mUtil.SaveErrorLog("WndProc", exception.Message);
            }


            return IntPtr.Zero;
        }

        /// <summary>
        /// Converts _bizDiv into the division name used by UpdateTelToday. sKindOfDrive is set only
        /// for Drive. Flower, and any value not listed, leave the ref arguments exactly as the
        /// caller passed them.
        /// </summary>
        public void DivInfo(ref string sDiv, ref string sKindOfDrive)
        {
            switch (_bizDiv)
            {
                case BizDiv.Drive:
                    sDiv = "DRIVE";

                    switch (_kindOfDrive)
                    {
                        case KindOfDrive.ISD:
                            sKindOfDrive = "ISD";
                            break;

                        case KindOfDrive.ISS:
                            sKindOfDrive = "ISS";
                            break;

                        case KindOfDrive.IS300:
                            sKindOfDrive = "IS300";
                            break;
                        case KindOfDrive.UCard:
                            sKindOfDrive = "UCard";
                            break;
                    }
                    break;

                case BizDiv.Quick:
                    sDiv = "QUICK";
                    break;

                case BizDiv.FoodQuick:
                    sDiv = "FOODQUICK";
                    break;

                case BizDiv.Truck:
                    sDiv = "TRUCK";
                    break;

                case BizDiv.ISMove:
                    sDiv = "ISMOVE";
                    break;
                case BizDiv.ISExp:
                    sDiv = "ISEXP";
                    break;
                case BizDiv.Flower:
                    break;
            }
        }

        /// <summary>
        /// Linear search of the recent-CID list chosen by mode. The comparison is exact string
        /// equality, and an unknown mode returns false. No lock is taken while reading, unlike the
        /// adds in WndProc.
        /// </summary>
        private bool IsExistCid(string cid, string mode)
        {
            switch (mode)
            {
                case "LG":
                    foreach (IPhoneTemp temp in listLGPhoneTemp)
                    {
                        if (temp.Cid == cid)
                        {
                            return true;
                        }
                    }

                    break;

                case "LGIMS":
                    foreach (IPhoneTemp temp in listLGIMSPhoneTemp)
                    {
                        if (temp.Cid == cid)
                        {
                            return true;
                        }
                    }

                    break;

                case "KT070":
                    foreach (IPhoneTemp temp in listKT070PhoneTemp)
                    {
                        if (temp.Cid == cid)
                        {
                            return true;
                        }
                    }


                    break;

                case "Samsung":
                    foreach (IPhoneTemp temp in listSamsungPhoneTemp)
                    {
                        if (temp.Cid == cid)
                        {
                            return true;
                        }
                    }

                    break;

                case "SK070":
                    foreach (IPhoneTemp temp in listSK070PhoneTemp)
                    {
                        if (temp.Cid == cid)
                        {
                            return true;
                        }
                    }

                    break;
                case "TAPI":
                    foreach (IPhoneTemp temp in listTAPIPhoneTemp)
                    {
                        if (temp.Cid == cid)
                        {
                            return true;
                        }
                    }

                    break;

                case "KTNormal":
                    foreach (IPhoneTemp temp in listKTNormalPhoneTemp)
                    {
                        if (temp.Cid == cid)
                        {
                            return true;
                        }
                    }
                    break;

                case "Si415":
                    foreach (IPhoneTemp temp in listSi415lPhoneTemp)
                    {
                        if (temp.Cid == cid)
                        {
                            return true;
                        }
                    }
                    break;

                case "Reject":
                    foreach (IPhoneTemp temp in listRejectlPhoneTemp)
                    {
                        if (temp.Cid == cid)
                        {
                            return true;
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Maps a device name from the settings file to MACHINE. A name not in the switch,
        /// including a spelling that differs by even one character, becomes NOTUSE.
        /// </summary>
        private MACHINE GetKindofMachine(string sName)
        {
            MACHINE iKindofMachine = MACHINE.NOTUSE;

            switch (sName)
            {
                case "SeeID-4":
                    iKindofMachine = MACHINE.SEEID_4;
                    break;

                case "CID PLUS 02S":
                    iKindofMachine = MACHINE.CID_PLUS_02S;
                    break;

                case "부르미":
                    iKindofMachine = MACHINE.BOORMI;
                    break;

                case "콜스타[구형]":
                    iKindofMachine = MACHINE.CALLSTAR_OLD;
                    break;

                case "콜스타[구형S]":
                    iKindofMachine = MACHINE.CALLSTAR_OLD_S;
                    break;

                case "콜스타[신형]":
                    iKindofMachine = MACHINE.CALLSTAR_NEW;
                    break;

                case "EndWin":
                    iKindofMachine = MACHINE.ENDWIN;
                    break;

                case "선포전자":
                    iKindofMachine = MACHINE.SUNPO;
                    break;

                default:
                    break;
            }

            return iKindofMachine;
        }

        /// <summary>
        /// tb is disposed before the base closing logic runs.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            tb.Dispose();
            base.OnClosing(e);
        }

        /// <summary>
        /// Records the sequence number returned by the web service against the CID, but only for
        /// Drive, ISMove and ISExp. The number is the text before the first tab; for "1234\tOK" it
        /// is "1234". A result with no tab logs an empty sequence number.
        /// </summary>
        public void setTelSeqLog(string sResult, string sCid)
        {
            if (_bizDiv == BizDiv.Drive || _bizDiv == BizDiv.ISMove || _bizDiv == BizDiv.ISExp)
            {
                string sTelSeqNo = string.Empty;
                int iPos = sResult.IndexOf("\t");
                if (iPos >= 0)
                {
                    sTelSeqNo = sResult.Substring(0, iPos);
                }

                mTelSeqNoLog.AddLog(sCid, sTelSeqNo);
            }
        }

        public void InsertTelToday(string sCid, string sDiv)
        {
            // Only these five divisions call the web service. Flower takes the event branch below,
            // and every other division, such as Quick, records nothing.
            if (_bizDiv == BizDiv.Drive || _bizDiv == BizDiv.Truck || _bizDiv == BizDiv.FoodQuick || _bizDiv == BizDiv.ISMove || _bizDiv == BizDiv.ISExp)
            {
                try
                {
                    if (_bizDiv == BizDiv.Drive)
                    {
                        // For Drive on DB2, these two center codes accept only their listed line
                        // codes. Calls on any other line return early, before the web service is
                        // called.
                        if (sDBDiv.Equals("DB2"))
                        {
                            if (_CcCode == 12003)
                            {
                                if (!sDiv.Trim().Equals("2002"))
                                    return;
                            }
                            else if (_CcCode == 2788)
                            {
                                if (!sDiv.Trim().Equals("2003"))
                                    return;
                            }
                        }
                    }

                    string strResult = _WSRequest.InsertTelnotoday3(_bizDiv.ToString(), sDBDiv, _CcCode.ToString().Trim(), sCid.Trim(), sDiv.Trim());

                    // A null result skips both the client broadcast and the sequence log. The
                    // broadcast format is CMD_RECEIVE|cid|div|result$ with the CID trimmed and the
                    // div as given.
                    if (strResult != null)
                    {
                        SendDataAll(string.Format("CMD_RECEIVE|{0}|{1}|{2}$", sCid.Trim(), sDiv, strResult));
                        setTelSeqLog(strResult, sCid);
                    }
                }
                catch (Exception exception_tinr3)
                {
                    // Failures are logged with the CID and the division and are not rethrown, so
                    // the ring handling in WndProc goes on.
                    mUtil.SaveErrorLog("[InsertTelSeqLog]-InsertTelnotoday3", exception_tinr3.Message + "\n-> sCid:" + sCid + ", sDiv:" + sDiv);
                }
            }
            else if (_bizDiv == BizDiv.Flower)
            {
                sendFlowerCallingEvent(sCid.Trim(), sDiv);
            }
        }

        /// <summary>
        /// Returns the sequence number that setTelSeqLog stored for the CID, or an empty string if
        /// there is none. The web service update is sent only when a number is found. Truck and
        /// FoodQuick insert records but log no sequence number, so they never reach this update.
        /// </summary>
        public string UpdateTelToday(string sCid, string sLine, string sDiv)
        {
            string sSeqNo = string.Empty;

            if (_bizDiv == BizDiv.Drive || _bizDiv == BizDiv.ISMove || _bizDiv == BizDiv.ISExp)
            {
                if (mTelSeqNoLog.GetSeqNo(sCid, ref sSeqNo))
                {
                    try
                    {
                        string sGetDiv = string.Empty;
                        string sDrive = string.Empty;

                        // DivInfo fills the division names sent with the update. For Drive the
                        // kind of drive is included too.
                        DivInfo(ref sGetDiv, ref sDrive);

                        _WSRequest.UpdateExtentionNumber(sGetDiv, _kindOfQuick.ToString(), sDrive, _CcCode.ToString(), sSeqNo, sLine, sDiv);

                    }
                    catch (Exception exception_u)
                    {
                        mUtil.SaveErrorLog("UpdateExtentionNumber", exception_u.Message);
                    }
                }
            }

            return sSeqNo;
        }

        /// <summary>
        /// Returns the first TAPI line whose name contains lineName, or null if none does.
        /// tapiManager must already be initialised, since its Lines are read without a null check.
        /// </summary>
        public JulMar.Atapi.TapiLine GetLine(string lineName)
        {
            foreach (JulMar.Atapi.TapiLine line in tapiManager.Lines)
            {
                if (line.Name.Contains(lineName))
                {
                    return line;
                }
            }
            return null;
        }

        #region MonitorData
        private void showMonitor(string pMsg)
        {
            // Each monitor line is the local long time, a tab, then the message.
            _monitor.AddMonitorData(string.Format("{0}\t{1}", System.DateTime.Now.ToLongTimeString(), pMsg));
        }
        #endregion

        #region StartService()
        /// <summary>
        /// Runs the startup steps in order, and the first exception skips all the steps after it.
        /// sResult holds the message for the current stage, so the error box names the stage that
        /// failed. The exchange is set up only when the settings have a non-blank KindofMachine;
        /// otherwise a message box is shown and startup goes on.
        /// </summary>
        public void StartService()
        {
            string sResult = string.Empty;

            try
            {
                SetupXml xml = new SetupXml();

                Hashtable ht = xml.ReadXml();

                sResult = "Option 초기화 실패";
                getOptionData(ht);

                sResult = "Socket 초기화 실패";
                setSocket_Initialized(ht);

                // Shows the configured socket IP if there is one, and otherwise the machine's
                // first IPv4 address.
                if (_socketIP.Length > 0)
                {
                    _monitor.SetServerIp(_socketIP);
                }
                else
                {
                    _monitor.SetServerIp(mUtil.GetFirstIPv4());
                }

                _monitor.SetServerPort(_socketPort.ToString());


                if (ht["KindofMachine"] != null && ht["KindofMachine"].ToString().Trim().Length > 0)
                    setPBX_Initialized(ht);
                else
                    mUtil.showMessageBox("- 환경설정 파일에 교환기 종류 정보가 없습니다.", "설정 오류");

                sResult = "Serial 초기화 실패";
                setSerial_Initialized(ht);

                sResult = "TAPI 초기화 실패";
                setTAPI_Initialized();

                sResult = "InternetPhone 초기화 실패";
                setIPPhone_Initialized();

                callStateArr = new CallTimerState[30];  // 전화기 셋팅수 30개 체크
                for (int i = 0; i < callStateArr.Length; i++)
                {
                    callStateArr[i] = new CallTimerState();
                }

                //bw
                bwClientSocket = new BackgroundWorker();
                bwClientSocket.DoWork += new DoWorkEventHandler(bwClientSocket_DoWork);
                bwClientSocket.WorkerSupportsCancellation = true;
                bwClientSocket.WorkerReportsProgress = true;
                bwClientSocket.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                mUtil.showMessageBox(string.Format("StartService 오류 [{0}]\r\n - {1}", sResult, ex.Message), "오류");
            }
        }
        #endregion

        #region StopService()
        /// <summary>
        /// Shuts the sources down in order, and the first exception shows a message box and skips
        /// every later step. CancelAsync only requests cancellation, and workers that are not busy
        /// are left as they are, field included. Slot serial ports are always closed, but the main
        /// port is closed only when the transport is SERIAL.
        /// </summary>
        public void StopService()
        {
            try
            {
                if (_UseMakeCall || _UseReject)
                {
                    // TAPI is shut down only if it was initialised for make-call or reject. The
                    // init worker is cancelled after that, if it is still running.
                    if (_IsInitTapi)
                    {
                        tapiManager.Shutdown();
                        if (bwInitTapi != null && bwInitTapi.IsBusy)
                        {
                            bwInitTapi.CancelAsync();
                            bwInitTapi = null;
                        }
                    }
                }
                
                //incoming없는 모델일 경우에 텔매니저 이벤트
                if (bwTelManagerEventState != null && bwTelManagerEventState.IsBusy)
                {
                    // The flag is cleared before cancelling so the worker loop can see it as well
                    // as the cancellation request.
                    mIsTelManagerStart = false;
                    bwTelManagerEventState.CancelAsync();
                    bwTelManagerEventState = null;
                }

                if (bwPBXTCPData != null && bwPBXTCPData.IsBusy)
                {
                    bwPBXTCPData.CancelAsync();
                    bwPBXTCPData = null;
                }

                /* 2014-05-22, KT070_LG기능 추가 */
                if (bwRemoveLGOldData != null && bwRemoveLGOldData.IsBusy)
                {
                    bwRemoveLGOldData.CancelAsync();
                    bwRemoveLGOldData = null;
                }

                if (bwRemoveLGIMSOldData != null && bwRemoveLGIMSOldData.IsBusy)
                {
                    bwRemoveLGIMSOldData.CancelAsync();
                    bwRemoveLGIMSOldData = null;
                }
                
                if (bwRemoveSamsungOldData != null && bwRemoveSamsungOldData.IsBusy)
                {
                    bwRemoveSamsungOldData.CancelAsync();
                    bwRemoveSamsungOldData = null;
                }

                if (bwSK070StartSocket != null && bwSK070StartSocket.IsBusy)
                {
                    bwSK070StartSocket.CancelAsync();
                    bwSK070StartSocket = null;
                }

                if (bwRemoveKT070OldData != null && bwRemoveKT070OldData.IsBusy)
                {
                    bwRemoveKT070OldData.CancelAsync();
                    bwRemoveKT070OldData = null;
                }

                if (bwRemoveKTNormalOldData != null && bwRemoveKTNormalOldData.IsBusy)
                {
                    bwRemoveKTNormalOldData.CancelAsync();
                    bwRemoveKTNormalOldData = null;
                }

                if (bwRemoveSi415OldData != null && bwRemoveSi415OldData.IsBusy)
                {
                    bwRemoveSi415OldData.CancelAsync();
                    bwRemoveSi415OldData = null;
                }

                if (bwRemoveRejectOldData != null && bwRemoveRejectOldData.IsBusy)
                {
                    bwRemoveRejectOldData.CancelAsync();
                    bwRemoveRejectOldData = null;
                }

                if (bwClientSocket != null && bwClientSocket.IsBusy)
                {
                    bwClientSocket.CancelAsync();
                    bwClientSocket = null;
                }

                // Each phone API object is finished only if it was created at startup.
                if (ktCentrix != null)
                    ktCentrix.Finish();

                if (kt070API != null)
                    kt070API.Finish();

                /* Serial 이면 Serial Port 끊고 */
                if (_transDiv == TRANS_DIV.SERIAL)
                {
                    if (spMain != null)
                    {
                        spMain.Close();
                        spMain.Dispose();
                        spMain = null;
                    }
                }

                if (spSlot1 != null)
                {
                    spSlot1.Close();
                    spSlot1.Dispose();
                    spSlot1 = null;
                }
                if (spSlot2 != null)
                {
                    spSlot2.Close();
                    spSlot2.Dispose();
                    spSlot2 = null;
                }
                if (spSlot3 != null)
                {
                    spSlot3.Close();
                    spSlot3.Dispose();
                    spSlot3 = null;
                }
                if (spSlot4 != null)
                {
                    spSlot4.Close();
                    spSlot4.Dispose();
                    spSlot4 = null;
                }
            }
            catch (Exception ex)
            {
                mUtil.showMessageBox(string.Format("StopService 오류\r\n - {0}", ex.Message), "오류");
            }
        }
        #endregion
    }
}
