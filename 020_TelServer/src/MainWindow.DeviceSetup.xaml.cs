/*
 * Brings up the telephony inputs this MainWindow listens to: internet-phone accounts, the PBX
 * link, up to four caller-ID slot devices, and TAPI lines. setIPPhone_Initialized gets account
 * rows from IPhoneData or from _WSRequest. Column 0 of each row selects a family of controls,
 * which are created lazily, hosted in WPF grids through WindowsFormsHost and kept in fields.
 * setPBX_Initialized and setSerial_Initialized read settings from the Hashtable passed in and open
 * a TCP worker or COM ports. setTAPI_Initialized reads _machine, which setPBX_Initialized sets, so
 * it must run after it. Most device families start a cleanup BackgroundWorker when they first come
 * up.
 */
using AxKTPCBizLib;
using AxLGUBASEOPENAPILib;
using AxTASBASEOPENAPILib;
using AxMULTICIDLib;
using CallerID2002;
using DevExpress.Xpf.Charts;
using H.NotifyIcon;
using JulMar.Atapi;
using Microsoft.Win32;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Policy;
using System.ServiceModel.Channels;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using DralevoComm;
using static System.Net.Mime.MediaTypeNames;
using TabControl = System.Windows.Controls.TabControl;
using Application = System.Windows.Application;
using System.Windows.Controls;

namespace TelServer
{
    public partial class MainWindow : Window
    {
        #region IPhone 로그인
        //-------------------------------------------------------------------------- IPhone 로그인
        public void setIPPhone_Initialized()
        {
            // Holds column 1 of the row being handled, so the outer catch can name the row that
            // failed; it is still empty if the failure comes before the loop.
            string progressMsg = "";
            // Becomes true only on the five fixed _CcCode branch. It changes how L rows are
            // counted and filtered, skips the DDD read, and makes L controls take column 1 as
            // AccessibleName instead of column 4.
            Boolean isCentrixLogin = false;

            // With NONE the method returns before any lookup, so no control, account or worker is
            // created and no prior field is touched.
            if (_IPhoneLoginType == IPhoneLoginType.NONE)
            {
                showMonitor("-> 070전화접속 설정이 [사용안함]으로 설정되어 있습니다.");
                return;
            }

            try
            {
                string siteCode = string.Empty;
                string company = string.Empty;
                // DivInfo fills siteCode and company by reference. Only the two web-service
                // queries use them; the local IPhoneData branch ignores them.
                DivInfo(ref siteCode, ref company);

                DataTable dtResult = null;

                // This test comes before the _CcCode tests, so these three business kinds always
                // use the local table, whatever _CcCode holds.
                if (_bizDiv == BizDiv.Flower || _bizDiv == BizDiv.ISMove || _bizDiv == BizDiv.ISExp)
                {
                    IPhoneData IphoneDB = new IPhoneData();
                    dtResult = IphoneDB.GetIPhoneData();

                    // A null table only logs here, and the row check below then skips every login.
                    // A table with zero rows logs nothing and also does nothing.
                    if (dtResult == null)
                    {
                        showMonitor(string.Format("- 등록된 인터넷전화 정보가 없습니다."));
                    }
                }
                else if (_CcCode.ToString().Equals("666666666") || _CcCode.ToString().Equals("777777777") || _CcCode.ToString().Equals("888888888") || _CcCode.ToString().Equals("999999999") || _CcCode.ToString().Equals("3"))
                {
                    // _CcCode is compared as text with five fixed values. Any match uses the
                    // GetTelServer070R_New query and sets the Centrix flag that the counting and
                    // the L branch read later.
                    dtResult = _WSRequest.GetTelServer070R_New(siteCode, _kindOfQuick.ToString(), company, _CcCode.ToString());
                    isCentrixLogin = true;
                }
                else if (_CcCode > 0)
                {
                    // Any other positive _CcCode uses the _2 query. Zero or a negative value falls
                    // to the bare return below, with no message.
                    dtResult = _WSRequest.GetTelServer070R_2(siteCode, _kindOfQuick.ToString(), company, _CcCode.ToString());
                    isCentrixLogin = false;
                }
                else
                {
                    return;
                }

                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    // Each index is the next free slot in lgOcx or lgIMSOcx. It advances only on
                    // rows that reach LoginServer, whether the login succeeds or not.
                    int lgOcxIndex = 0, lgIMSOcxIndex = 0;
                    int lgLength = 0, lgIMSLength = 0;
                    bool ret = false;

                    // Centrix results and the local setupIPhone table carry no DDD. In that case
                    // mDDD keeps whatever value it had before.
                    if (!isCentrixLogin && dtResult.Columns.Contains("DDD"))
                        mDDD = dtResult.Rows[0]["DDD"].ToString();

                    // The array sizes for the LG and LG IMS controls are counted here. In EACH
                    // mode, only rows whose column 4 passes getIPhoneLoginEachData against
                    // _IPhoneLoginTelNo are counted, except that a Centrix login counts every L
                    // row. This is the same filter the loop applies
                    // before it advances lgOcxIndex or lgIMSOcxIndex. If you change one filter,
                    // change the other so the index stays below the array length.
                    if (_IPhoneLoginType == IPhoneLoginType.EACH)
                    {
                        // Example: three L rows, two of which match on column 4. Outside Centrix
                        // lgLength ends at 2; with Centrix it ends at 3, because every L row
                        // counts.
                        lgLength = 0; lgIMSLength = 0;
                        foreach (DataRow dr in dtResult.Rows)
                        {
                            if (dr[0].ToString().Equals("L"))
                            {
                                if (isCentrixLogin || mUtil.getIPhoneLoginEachData(_IPhoneLoginTelNo, dr[4].ToString()))
                                    lgLength++;
                            }
                            else if (dr[0].ToString().Equals("I"))
                            {
                                if (mUtil.getIPhoneLoginEachData(_IPhoneLoginTelNo, dr[4].ToString()))
                                    lgIMSLength++;
                            }
                        }
                    }
                    else if (_IPhoneLoginType == IPhoneLoginType.ALL)
                    {
                        // In ALL mode the sizes come from the ComDIv column, while the loop
                        // branches on column 0. Both must hold the same letter in every row, or
                        // the index can outrun the array.
                        lgLength = dtResult.Select("ComDIv = 'L'").GetLength(0);
                        lgIMSLength = dtResult.Select("ComDIv = 'I'").GetLength(0);
                    }

                    foreach (DataRow dr in dtResult.Rows)
                    {
                        progressMsg = dr[1].ToString();
                        switch (dr[0].ToString())
                        {
                            case "K":

                                try
                                {
                                    // An exact, case-sensitive match of column 3 with "localhost"
                                    // sends the row to ktCentrix. Any other value goes to the
                                    // single ktOcx control.
                                    if (dr[3].ToString().CompareTo("localhost") == 0)
                                    {
                                        // ktCentrix is built once. Its result handler and its
                                        // cleanup worker are attached only at that moment, and
                                        // later K rows and later calls reuse the same instance.
                                        if (ktCentrix == null)
                                        {
                                            ktCentrix = new clsKT070Centrix();
                                            ktCentrix.eResult += new clsKT070Centrix.EVENT_RESULT(KT070Centrix_Event);

                                            #region ktCentrix Remove Old Data DATA_DIV='Y'

                                            bwRemoveKT070OldData = new BackgroundWorker();
                                            bwRemoveKT070OldData.DoWork += new DoWorkEventHandler(bwRemoveKT070OldData_DoWork);
                                            bwRemoveKT070OldData.WorkerSupportsCancellation = true;
                                            bwRemoveKT070OldData.WorkerReportsProgress = true;
                                            // The worker runs on a thread-pool thread. Nothing
                                            // waits for it, so the loop goes on with the next rows
                                            // at once.
                                            bwRemoveKT070OldData.RunWorkerAsync();

                                            #endregion
                                        }

                                        // In EACH mode a row is used only when
                                        // getIPhoneLoginEachData accepts _IPhoneLoginTelNo against
                                        // column 4. The same gate recurs in every branch below.
                                        if (_IPhoneLoginType == IPhoneLoginType.EACH)
                                        {
                                            if (mUtil.getIPhoneLoginEachData(_IPhoneLoginTelNo, dr[4].ToString()))
                                            {
                                                String id = dr[1].ToString();
                                                // Column 1 is split on '='. For "a=b" Start receives
                                                // "b" and then "a". Parts beyond the second are
                                                // ignored, and a value with no '=' is skipped
                                                // without a message.
                                                String[] tokens = id.Split('=');
                                                if (tokens.Length >= 2)
                                                {
                                                    // Start is given the directory of the running
                                                    // executable and this window's handle.
                                                    // WindowInteropHelper.Handle is zero until the
                                                    // window has been shown, so this code expects a live
                                                    // window.
                                                    string exePath = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                                                    ktCentrix.Start(exePath, new System.Windows.Interop.WindowInteropHelper(this).Handle, tokens[1].ToString(), tokens[0].ToString(), dr[2].ToString());
                                                }
                                            }
                                        }
                                        else if (_IPhoneLoginType == IPhoneLoginType.ALL)
                                        {
                                            String id = dr[1].ToString();
                                            String[] tokens = id.Split('=');
                                            if (tokens.Length >= 2)
                                            {
                                                string exePath = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                                                ktCentrix.Start(exePath, new System.Windows.Interop.WindowInteropHelper(this).Handle, tokens[1].ToString(), tokens[0].ToString(), dr[2].ToString());
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Every K row that is not "localhost" logs in through one
                                        // shared ktOcx hosted in gridKTLib. Unlike the other
                                        // branches, KTOCX_Login here is not gated by the EACH
                                        // filter.
                                        if (ktOcx == null)
                                        {
                                            ktOcx = new AxKTPCBizLib.AxKTPCBizX();
                                            WindowsFormsHost host = new WindowsFormsHost();
                                            host.Child = ktOcx;
                                            gridKTLib.Children.Add(host);

                                            #region ktNormal Remove Old Data DATA_DIV='Y'

                                            bwRemoveKTNormalOldData = new BackgroundWorker();
                                            bwRemoveKTNormalOldData.DoWork += new DoWorkEventHandler(bwRemoveKTNormalOldData_DoWork);
                                            bwRemoveKTNormalOldData.WorkerSupportsCancellation = true;
                                            bwRemoveKTNormalOldData.WorkerReportsProgress = true;
                                            bwRemoveKTNormalOldData.RunWorkerAsync();

                                            #endregion
                                        }
                                        KTOCX_Login(dr[1].ToString(), dr[2].ToString());
                                    }
                                }
                                catch (Exception ex)
                                {
                                    showMonitor(string.Format("[실패] KT070 로그인 Error : {0}", ex.Message));
                                }
                                break;

                            case "C":
                                try
                                {
                                    // kt070API is created on the first C row, and its callback is
                                    // attached only then. Every later C row adds to the same
                                    // instance.
                                    if (kt070API == null)
                                    {
                                        kt070API = new clsKT070API();
                                        kt070API.myCallback += new clsKT070API.ResultCallback(kt070API_myCallback);
                                    }

                                    // The first part of column 1 becomes AddUser's first argument
                                    // and the second part its third, with column 2 between them. A
                                    // value with no '=' throws on sip[1], and the catch below logs
                                    // it with the row's column 1.
                                    string[] sip = dr[1].ToString().Split('=');

                                    if (_IPhoneLoginType == IPhoneLoginType.EACH)
                                    {
                                        if (mUtil.getIPhoneLoginEachData(_IPhoneLoginTelNo, dr[4].ToString()))
                                        {
                                            // AddUser only registers the account here. All
                                            // registered accounts are started together by the
                                            // single Start call after the loop.
                                            kt070API.AddUser(sip[0], dr[2].ToString(), sip[1]);
                                        }
                                    }
                                    else if (_IPhoneLoginType == IPhoneLoginType.ALL)
                                    {
                                        kt070API.AddUser(sip[0], dr[2].ToString(), sip[1]);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    showMonitor(string.Format("[실패] KT070API 로그인{0} Error : {1}", dr[1], ex.Message));
                                }
                                break;

                            case "L":
                                try
                                {
                                    // break inside this try leaves the switch and skips the row.
                                    // In EACH mode, when no L row matched, no LG control or
                                    // cleanup worker is created.
                                    if (_IPhoneLoginType == IPhoneLoginType.EACH && lgLength == 0)
                                        break;

                                    // The LG controls are built once, one per counted row. Each is
                                    // hosted inside gridLGLib. All controls share the same ring, channel-list,
                                    // login-result and channel-out handlers. A second call to this
                                    // method reuses the existing array at its original size.
                                    if (lgOcx == null)
                                    {
                                        lgOcx = new AxLGUBASEOPENAPILib.AxLGUBaseOpenApi[lgLength];
                                        for (int i = 0; i < lgLength; i++)
                                        {
                                            lgOcx[i] = new AxLGUBASEOPENAPILib.AxLGUBaseOpenApi();
                                            WindowsFormsHost host = new WindowsFormsHost();
                                            host.Child = lgOcx[i];
                                            gridLGLib.Children.Add(host);

                                            lgOcx[i].SendRingEvent += new AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendRingEventEventHandler(axLGUBase_SendRingEvent);
                                            lgOcx[i].SendChannelListEvent += new AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendChannelListEventEventHandler(axLGUBase_SendChannelListEvent);
                                            lgOcx[i].SendLoginResultEvent += new AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendLoginResultEventEventHandler(axLGUBase_SendLoginResultEvent);
                                            lgOcx[i].SendChannelOutEvent += new AxLGUBASEOPENAPILib._DLGUBaseOpenApiEvents_SendChannelOutEventEventHandler(axLGUBase_SendChannelOutEvent);
                                        }

                                        #region LG070 Remove Old Data DATA_DIV='Y'

                                        // The LG cleanup worker starts only together with the
                                        // first build of the array, not on later rows or calls.
                                        bwRemoveLGOldData = new BackgroundWorker();
                                        bwRemoveLGOldData.DoWork += new DoWorkEventHandler(bwRemoveLGOldData_DoWork);
                                        bwRemoveLGOldData.WorkerSupportsCancellation = true;
                                        bwRemoveLGOldData.WorkerReportsProgress = true;
                                        bwRemoveLGOldData.RunWorkerAsync();

                                        #endregion
                                    }

                                    // The Centrix test comes before the login-type test. Centrix L
                                    // rows therefore log in under EACH and ALL alike, with no
                                    // column 4 filter, which matches how they were counted.
                                    if (isCentrixLogin)
                                    {
                                        lgOcx[lgOcxIndex].Name = dr[1].ToString();
                                        lgOcx[lgOcxIndex].AccessibleName = dr[1].ToString();
                                        // A false result is only logged. The index still advances,
                                        // so with rows A (failed) and B, A keeps control 0 and B
                                        // takes control 1.
                                        ret = lgOcx[lgOcxIndex].LoginServer(dr[1].ToString(), dr[2].ToString(), dr[3].ToString());
                                        if (!ret)
                                        {
                                            showMonitor(string.Format("[실패] LG070 로그인 ID : {0}", dr[1]));
                                        }
                                        lgOcxIndex++;
                                    }
                                    else if (_IPhoneLoginType == IPhoneLoginType.EACH)
                                    {
                                        // Outside Centrix, EACH logs in and advances only on
                                        // matching rows, the same rows that were counted for
                                        // lgLength.
                                        if (mUtil.getIPhoneLoginEachData(_IPhoneLoginTelNo, dr[4].ToString()))
                                        {
                                            lgOcx[lgOcxIndex].Name = dr[1].ToString();
                                            lgOcx[lgOcxIndex].AccessibleName = dr[4].ToString();
                                            ret = lgOcx[lgOcxIndex].LoginServer(dr[1].ToString(), dr[2].ToString(), dr[3].ToString());
                                            if (!ret)
                                            {
                                                showMonitor(string.Format("[실패] LG070 로그인 ID : {0}", dr[1]));
                                            }
                                            lgOcxIndex++;
                                        }
                                    }
                                    else if (_IPhoneLoginType == IPhoneLoginType.ALL)
                                    {
                                        lgOcx[lgOcxIndex].Name = dr[1].ToString();
                                        lgOcx[lgOcxIndex].AccessibleName = dr[4].ToString();
                                        ret = lgOcx[lgOcxIndex].LoginServer(dr[1].ToString(), dr[2].ToString(), dr[3].ToString());
                                        if (!ret)
                                        {
                                            showMonitor(string.Format("[실패] LG070 로그인 ID : {0}", dr[1]));
                                        }
                                        lgOcxIndex++;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    showMonitor(string.Format("[실패] LG070 로그인 Error : {0}", ex.Message));
                                }

                                break;

                            case "I":
                                try
                                {
                                    if (_IPhoneLoginType == IPhoneLoginType.EACH && lgIMSLength == 0)
                                        break;

                                    if (lgIMSOcx == null)
                                    {
                                        // The IMS controls are built once, sized by lgIMSLength,
                                        // hosted in gridLGIMSLib and given shared ring,
                                        // channel-list and login-result handlers. No channel-out
                                        // handler is attached here.
                                        lgIMSOcx = new AxTASBASEOPENAPILib.AxTASBaseOpenApi[lgIMSLength];

                                        for (int i = 0; i < lgIMSLength; i++)
                                        {
                                            lgIMSOcx[i] = new AxTASBASEOPENAPILib.AxTASBaseOpenApi();
                                            WindowsFormsHost host = new WindowsFormsHost();
                                            host.Child = lgIMSOcx[i];
                                            gridLGIMSLib.Children.Add(host);

                                            lgIMSOcx[i].SendRingEvent += new AxTASBASEOPENAPILib._DTASBaseOpenApiEvents_SendRingEventEventHandler(axTASBase_SendRingEvent);
                                            lgIMSOcx[i].SendChannelListEvent += new AxTASBASEOPENAPILib._DTASBaseOpenApiEvents_SendChannelListEventEventHandler(axTASBase_SendChannelListEvent);
                                            lgIMSOcx[i].SendLoginResultEvent += new AxTASBASEOPENAPILib._DTASBaseOpenApiEvents_SendLoginResultEventEventHandler(axTASBase_SendLoginResultEvent);
                                        }

                                        #region IMS Remove Old Data DATA_DIV='Y'

                                        // The IMS cleanup worker starts only when the array is
                                        // first built.
                                        bwRemoveLGIMSOldData = new BackgroundWorker();
                                        bwRemoveLGIMSOldData.DoWork += new DoWorkEventHandler(bwRemoveLGIMSOldData_DoWork);
                                        bwRemoveLGIMSOldData.WorkerSupportsCancellation = true;
                                        bwRemoveLGIMSOldData.WorkerReportsProgress = true;
                                        bwRemoveLGIMSOldData.RunWorkerAsync();

                                        #endregion
                                    }

                                    if (_IPhoneLoginType == IPhoneLoginType.EACH)
                                    {
                                        if (mUtil.getIPhoneLoginEachData(_IPhoneLoginTelNo, dr[4].ToString()))
                                        {
                                            lgIMSOcx[lgIMSOcxIndex].Name = dr[1].ToString();
                                            lgIMSOcx[lgIMSOcxIndex].AccessibleName = dr[4].ToString();
                                            // As with L rows, a failed LoginServer only logs, and
                                            // the slot is still used up so the next row takes the
                                            // next control.
                                            ret = lgIMSOcx[lgIMSOcxIndex].LoginServer(dr[1].ToString(), dr[2].ToString(), dr[3].ToString());
                                            if (!ret)
                                            {
                                                showMonitor(string.Format("[실패] LG070 IMS 로그인 ID : {0}", dr[1]));
                                            }
                                            lgIMSOcxIndex++;
                                        }
                                    }
                                    else if (_IPhoneLoginType == IPhoneLoginType.ALL)
                                    {
                                        lgIMSOcx[lgIMSOcxIndex].Name = dr[1].ToString();
                                        lgIMSOcx[lgIMSOcxIndex].AccessibleName = dr[4].ToString();
                                        ret = lgIMSOcx[lgIMSOcxIndex].LoginServer(dr[1].ToString(), dr[2].ToString(), dr[3].ToString());
                                        if (!ret)
                                        {
                                            showMonitor(string.Format("[실패] LG070 IMS 로그인 ID : {0}", dr[1]));
                                        }
                                        lgIMSOcxIndex++;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    showMonitor(string.Format("[실패] LG070 IMS 로그인 Error : {0}", ex.Message));
                                }

                                break;

                            case "S":
                                try
                                {
                                    // S rows need no hosted control. Login receives a fixed host
                                    // and port, this window's handle, the WM_070_CID and
                                    // WM_070_ERROR message ids, and columns 1 and 2.
                                    if (_IPhoneLoginType == IPhoneLoginType.EACH)
                                    {
                                        if (mUtil.getIPhoneLoginEachData(_IPhoneLoginTelNo, dr[4].ToString()))
                                        {
                                            ret = Login("appsrv.samsung070.com", 2208, new System.Windows.Interop.WindowInteropHelper(this).Handle,
                                                    WM_070_CID, WM_070_ERROR, dr[1].ToString(), dr[2].ToString());

                                            if (!ret)
                                            {
                                                showMonitor(string.Format("[실패] 삼성070 로그인 ID : {0}", dr[1]));
                                            }
                                            else
                                            {

                                                showMonitor(string.Format("[성공] 삼성070 로그인 {0}", dr[1].ToString()));

                                                #region Samsung070 Remove Old Data DATA_DIV='Y'

                                                // A new cleanup worker is created after every
                                                // successful S login. Several S rows therefore start
                                                // several workers, and the field keeps only the last
                                                // one.
                                                bwRemoveSamsungOldData = new BackgroundWorker();
                                                bwRemoveSamsungOldData.DoWork += new DoWorkEventHandler(bwRemoveSamsungOldData_DoWork);
                                                bwRemoveSamsungOldData.WorkerSupportsCancellation = true;
                                                bwRemoveSamsungOldData.WorkerReportsProgress = true;
                                                bwRemoveSamsungOldData.RunWorkerAsync();

                                                #endregion
                                            }
                                        }
                                    }
                                    else if (_IPhoneLoginType == IPhoneLoginType.ALL)
                                    {
                                        // ALL mode calls Login for every S row, with the same
                                        // arguments and the same success and failure handling as
                                        // in EACH mode.
                                        ret = Login("appsrv.samsung070.com", 2208, new System.Windows.Interop.WindowInteropHelper(this).Handle,
                                                WM_070_CID, WM_070_ERROR, dr[1].ToString(), dr[2].ToString());

                                        if (!ret)
                                        {
                                            showMonitor(string.Format("[실패] 삼성070 로그인 ID : {0}", dr[1]));
                                        }
                                        else
                                        {

                                            showMonitor(string.Format("[성공] 삼성070 로그인 {0}", dr[1].ToString()));

                                            #region Samsung070 Remove Old Data DATA_DIV='Y'

                                            bwRemoveSamsungOldData = new BackgroundWorker();
                                            bwRemoveSamsungOldData.DoWork += new DoWorkEventHandler(bwRemoveSamsungOldData_DoWork);
                                            bwRemoveSamsungOldData.WorkerSupportsCancellation = true;
                                            bwRemoveSamsungOldData.WorkerReportsProgress = true;
                                            bwRemoveSamsungOldData.RunWorkerAsync();

                                            #endregion
                                        }
                                    }



                                }
                                catch (Exception ex)
                                {
                                    // Each case has its own catch, so one row failing is logged
                                    // and the loop goes on with the next row.
                                    showMonitor(string.Format("[실패] 삼성070 로그인 Error : {0}", ex.Message));
                                }

                                break;
                        }
                    }

                    // Start runs once, after every AddUser in this loop. It also runs when
                    // kt070API exists from an earlier call, even if this table had no C rows.
                    if (kt070API != null)
                        kt070API.Start();
                }
            }
            catch (Exception ex)
            {
                // Only failures outside the per-row catches arrive here, such as the lookups,
                // DivInfo, or the counting. The error log and the monitor both receive the
                // message, and any rows not yet reached are not processed.
                mUtil.SaveErrorLog("InternetPhoneLogin", ex.Message);
                showMonitor(string.Format("InternetPhoneLogin [{0}] Login Error : {1}", progressMsg, ex.Message));
            }
        }

        /// <summary>
        /// Reads KindofMachine, TransDiv, DivLength, ServerIP, ServerPort, ComPort and BaudRate
        /// from ht. Nothing outside the serial open is caught, so a missing KindofMachine key or a
        /// non-numeric number throws to the caller.
        /// </summary>
        public void setPBX_Initialized(Hashtable ht)
        {
            // The trimmed text must match a case exactly, including letter case. Unlisted text
            // leaves _machine at whatever it held before.
            switch (ht["KindofMachine"].ToString().Trim())
            {
                case "Synetec TelServer":
                    _machine = MACHINE.SYNETEC_TELSERVER; break;

                case "Samsung iDCS Series":
                    _machine = MACHINE.SAMSUNG_IDCS; break;

                case "LG LDK Series":
                    _machine = MACHINE.LG_LDK; break;

                case "BS TEL":
                    _machine = MACHINE.BS_TEL; break;

                case "G-Max":
                    _machine = MACHINE.G_MAX; break;

                case "NKT":
                    _machine = MACHINE.NKT; break;

                case "Custom TelServer":
                    _machine = MACHINE.CUSTOME_TELSERVER; break;
                // NOTUSE skips the whole link setup below, and setTAPI_Initialized then does
                // nothing either.
                case "사용 안함":
                    _machine = MACHINE.NOTUSE; break;

                case "Focus Line":
                    _machine = MACHINE.FOCUS_LINE; break;
                case "UL Soft":
                    _machine = MACHINE.UL_SOFT; break;

                case "Si415":
                    _machine = MACHINE.Si415;

                    #region Si415 Remove Old Data DATA_DIV='Y'

                    // Only Si415 starts a worker while the kind is parsed. A new worker is created
                    // on each call that names Si415.
                    bwRemoveSi415OldData = new BackgroundWorker();
                    bwRemoveSi415OldData.DoWork += new DoWorkEventHandler(bwRemoveSi415OldData_DoWork);
                    bwRemoveSi415OldData.WorkerSupportsCancellation = true;
                    bwRemoveSi415OldData.WorkerReportsProgress = true;
                    bwRemoveSi415OldData.RunWorkerAsync();
                    #endregion

                    break;
            }

            if (_machine != MACHINE.NOTUSE)
            {
                // A missing or blank TransDiv only shows a message. _transDiv keeps its earlier
                // value, and the branch below still runs on it. Any non-empty value other than
                // exactly "TCP", including "tcp", selects serial.
                if (ht["TransDiv"] != null && ht["TransDiv"].ToString().Trim().Length > 0)
                {
                    if (ht["TransDiv"].ToString().Trim().Equals("TCP"))
                    {
                        _transDiv = TRANS_DIV.TCP;
                    }
                    else
                    {
                        _transDiv = TRANS_DIV.SERIAL;
                    }
                }
                else
                    mUtil.showMessageBox("- 환경설정 파일에 통신방식(TCP/COM) 정보가 없습니다.", "설정 오류");


                if (ht["DivLength"] != null && ht["DivLength"].ToString().Trim().Length > 0)
                {
                    // int.Parse throws FormatException on non-numeric text. A missing or blank
                    // entry uses 4.
                    _divLength = int.Parse(ht["DivLength"].ToString().Trim());
                }
                else
                {
                    _divLength = 4;
                }


                if (_transDiv == TRANS_DIV.TCP)
                {
                    if (ht["ServerIP"] != null && ht["ServerIP"].ToString().Trim().Length > 0)
                    {
                        // A missing IP or port only warns; the earlier _PBX_IP or _PBX_Port stays
                        // in place and the worker below still starts.
                        _PBX_IP = ht["ServerIP"].ToString().Trim();
                    }
                    else
                        mUtil.showMessageBox("- 환경설정 파일에 서버 IP 정보가 없습니다.", "설정 오류");

                    if (ht["ServerPort"] != null && ht["ServerPort"].ToString().Trim().Length > 0)
                    {
                        _PBX_Port = int.Parse(ht["ServerPort"].ToString().Trim());
                    }
                    else
                        mUtil.showMessageBox("- 환경설정 파일에 서버 포트 정보가 없습니다.", "설정 오류");

                    // bwPBXTCPData is a shared field that is not created here. RunWorkerAsync
                    // throws InvalidOperationException if it is still busy from an earlier call.
                    // It starts only after the address fields are set.
                    bwPBXTCPData.RunWorkerAsync();
                }
                else
                {

                    if (ht["ComPort"] != null && ht["ComPort"].ToString().Trim().Length > 0)
                    {
                        _ComPort = ht["ComPort"].ToString().Trim();
                    }
                    else
                        mUtil.showMessageBox("- 환경설정 파일에 COM 포트 정보가 없습니다.", "설정 오류");

                    if (ht["BaudRate"] != null && ht["BaudRate"].ToString().Trim().Length > 0)
                    {
                        // This parse is outside the try below, so a bad BaudRate throws to the
                        // caller instead of showing the COM failure message.
                        _BaudRate = int.Parse(ht["BaudRate"].ToString().Trim());
                    }
                    else
                        mUtil.showMessageBox("- 환경설정 파일에 BaudRate 정보가 없습니다.", "설정 오류");

                    try
                    {
                        // The port is 8 data bits, no parity, one stop bit and no handshake, with
                        // DTR and RTS raised. The handler is attached before Open, and SerialPort
                        // raises DataReceived on a worker thread, not the UI thread.
                        spMain = new SerialPort();
                        spMain.BaudRate = _BaudRate;
                        spMain.DataBits = 8;
                        spMain.DtrEnable = true;
                        spMain.Handshake = Handshake.None;
                        spMain.Parity = Parity.None;
                        spMain.PortName = _ComPort;
                        spMain.RtsEnable = true;
                        spMain.StopBits = StopBits.One;
                        spMain.DataReceived += new SerialDataReceivedEventHandler(spMain_DataReceived);
                        spMain.Open();

                        showMonitor(string.Format("[성공] TelServer is Connected to {0} (COM)", _machine));
                    }
                    catch (Exception)
                    {
                        // On failure the user gets a box and a monitor line. spMain still refers
                        // to the unopened port.
                        mUtil.showMessageBox("- 교환기 COM포트를 여는데 실패했습니다. 설정을 다시 확인해주세요.", "실패");
                        showMonitor(string.Format("[실패] TelServer is Connected to {0} (COM)", _machine));
                    }
                }
            }
        }

        #endregion

        #region CID 장치 (Slot1~4)
        /// <summary>
        /// Reads the four CID slots of setup.xml (SlotN_Port, SlotN_Kind, SlotN_Bit, SlotN_Idx).
        /// Serial boxes get their COM port opened; EndWin and 선포전자 boxes report through their
        /// controls; SeeID-4 boxes are opened through SeeID4.dll, which posts to the window.
        /// </summary>
        public void setSerial_Initialized(Hashtable ht)
        {
            // The kinds must be read first, because the three openers below decide from them
            // whether to create anything. getSlotMachine also writes the index and the SeeID-4
            // port fields by reference.
            _Slot1 = getSlotMachine(ht, "Slot1", ref _Slot1DivAddNum, ref SeeID4_spPortName_1);
            _Slot2 = getSlotMachine(ht, "Slot2", ref _Slot2DivAddNum, ref SeeID4_spPortName_2);
            _Slot3 = getSlotMachine(ht, "Slot3", ref _Slot3DivAddNum, ref SeeID4_spPortName_3);
            _Slot4 = getSlotMachine(ht, "Slot4", ref _Slot4DivAddNum, ref SeeID4_spPortName_4);

            // For kinds it does not read, openSlotPort returns null, so spSlotN is null unless the
            // slot names a COM-read box.
            spSlot1 = openSlotPort(_Slot1, ht, "Slot1", spSlot1_DataReceived);
            spSlot2 = openSlotPort(_Slot2, ht, "Slot2", spSlot2_DataReceived);
            spSlot3 = openSlotPort(_Slot3, ht, "Slot3", spSlot3_DataReceived);
            spSlot4 = openSlotPort(_Slot4, ht, "Slot4", spSlot4_DataReceived);

            // openEndWinSlot returns null unless the slot is ENDWIN, and it opens nothing itself.
            EndWinSlot1 = openEndWinSlot(_Slot1, EndWinSlot1_RcvdCIDData);
            EndWinSlot2 = openEndWinSlot(_Slot2, EndWinSlot2_RcvdCIDData);
            EndWinSlot3 = openEndWinSlot(_Slot3, EndWinSlot3_RcvdCIDData);
            EndWinSlot4 = openEndWinSlot(_Slot4, EndWinSlot4_RcvdCIDData);

            // One Sunpo control serves every line of the box, whichever slot names it.
            if (_Slot1 == MACHINE.SUNPO || _Slot2 == MACHINE.SUNPO || _Slot3 == MACHINE.SUNPO || _Slot4 == MACHINE.SUNPO)
            {
                // A new control is created and hosted on every call in which any slot is SUNPO,
                // and it replaces the field. Its three handlers are attached right after it is
                // created.
                SunpoSlot = new AxMulticid();
                WindowsFormsHost host = new WindowsFormsHost();
                host.Child = SunpoSlot;
                gridSUNPOLib.Children.Add(host);
                SunpoSlot.CidMsgRx += new AxMULTICIDLib._DMulticidEvents_CidMsgRxEventHandler(SunpoSlot_CIDMsgRxData);
                SunpoSlot.RingEvent += new AxMULTICIDLib._DMulticidEvents_RingEventEventHandler(SunpoSlot_RingEventData);
                SunpoSlot.HookStateChange += new AxMULTICIDLib._DMulticidEvents_HookStateChangeEventHandler(SunpoSlot_HookStateChange);
            }

            // Only names that begin with "COM" are opened. "COM3" becomes "3" after Replace, so
            // SeeID4Open(3) is called. Two slots naming the same port call SeeID4Open twice with
            // the same number.
            foreach (string portName in new string[] { SeeID4_spPortName_1, SeeID4_spPortName_2, SeeID4_spPortName_3, SeeID4_spPortName_4 })
            {
                if (portName.StartsWith("COM"))
                    SeeID4Open(int.Parse(portName.Replace("COM", "")));
            }
        }

        private MACHINE getSlotMachine(Hashtable ht, string slot, ref int divAddNum, ref string seeID4PortName)
        {
            // A missing _Kind key passes an empty string to GetKindofMachine instead of throwing.
            MACHINE machine = GetKindofMachine(ht[slot + "_Kind"] == null ? string.Empty : ht[slot + "_Kind"].ToString().Trim());

            // A missing or blank _Idx leaves the caller's index field as it was. Non-numeric text
            // throws FormatException to setSerial_Initialized.
            if (ht[slot + "_Idx"] != null && ht[slot + "_Idx"].ToString().Trim().Length > 0)
                divAddNum = int.Parse(ht[slot + "_Idx"].ToString().Trim());

            // The port name is copied only for SEEID_4 slots that have a _Port entry. Otherwise
            // the caller's field keeps its earlier value.
            if (machine == MACHINE.SEEID_4 && ht[slot + "_Port"] != null)
                seeID4PortName = ht[slot + "_Port"].ToString().Trim();

            return machine;
        }

        /// <summary>
        /// Opens the slot's COM port for the boxes read here (CID PLUS 02S, 부르미, 콜스타); null for
        /// any other kind.
        /// </summary>
        private SerialPort openSlotPort(MACHINE machine, Hashtable ht, string slot, SerialDataReceivedEventHandler handler)
        {
            // These five kinds get a COM port here; every other kind gets null at once, before any
            // Hashtable key is read.
            if (machine != MACHINE.CID_PLUS_02S && machine != MACHINE.BOORMI && machine != MACHINE.CALLSTAR_OLD
                && machine != MACHINE.CALLSTAR_OLD_S && machine != MACHINE.CALLSTAR_NEW)
                return null;

            SerialPort port = new SerialPort();
            try
            {
                // A missing _Port or _Bit key throws NullReferenceException, and a non-numeric
                // _Bit throws FormatException. The catch below handles both.
                port.PortName = ht[slot + "_Port"].ToString().Trim();
                port.BaudRate = int.Parse(ht[slot + "_Bit"].ToString().Trim());
                port.DataBits = 8;
                port.DtrEnable = true;
                port.Handshake = Handshake.None;
                port.Parity = Parity.None;
                port.RtsEnable = true;
                port.StopBits = StopBits.One;
                // The handler is attached before Open, so the port cannot receive data before a
                // handler is in place.
                port.DataReceived += handler;
                port.Open();

                showMonitor(string.Format("[성공] {0} CID 장치 연결 ({1})", slot, port.PortName));
            }
            catch (Exception)
            {
                // On any failure the slot name goes into a message box and the monitor. The port
                // is still returned, but it is not open.
                mUtil.showMessageBox(string.Format("- {0} CID 장치의 COM포트를 여는데 실패했습니다. 설정을 다시 확인해주세요.", slot), "실패");
                showMonitor(string.Format("[실패] {0} CID 장치 연결 ({1})", slot, port.PortName));
            }
            // For the five kinds a non-null port always comes back, open or not, so callers have
            // to check IsOpen instead of testing for null.
            return port;
        }

        private CID2002 openEndWinSlot(MACHINE machine, CallerID2002.__CID2002_RcvdCIDDataEventHandler handler)
        {
            if (machine != MACHINE.ENDWIN)
                return null;

            // The CID2002 control is created with its data handler attached. Nothing in this
            // method opens or starts it.
            CID2002 endWin = new CID2002();
            endWin.RcvdCIDData += handler;
            return endWin;
        }
        #endregion

        public void setTAPI_Initialized()
        {
            try
            {
                // Everything here is skipped for NOTUSE and Si415. _machine must already be set by
                // setPBX_Initialized.
                if (_machine != MACHINE.NOTUSE && _machine != MACHINE.Si415)
                {
                    // The reject list is loaded only for these four business kinds, and only when
                    // _UseReject is set.
                    if (_bizDiv == BizDiv.Drive || _bizDiv == BizDiv.Quick || _bizDiv == BizDiv.ISMove || _bizDiv == BizDiv.ISExp)
                    {
                        if (_UseReject)
                        {
                            // dsNoTel is replaced on each call. When both lookups succeed, table 0
                            // is the reject list and table 1 is the line list.
                            dsNoTel = new DataSet();
                            DataTable dtResult = new DataTable();
                            try
                            {
                                string siteCode = string.Empty;
                                string company = string.Empty;
                                DivInfo(ref siteCode, ref company);

                                dtResult = _WSRequest.GetRouteNoTelList2(siteCode, _kindOfQuick.ToString(), company, _CcCode.ToString());
                                if (dtResult != null)
                                {
                                    // rejectPhoneNum gets one entry per row, taken from column 1.
                                    // The reject file is cleared first and then rewritten with one
                                    // line per row, so a row (A, B) writes "A\tB".
                                    rejectPhoneNum = new string[dtResult.Rows.Count];
                                    dsNoTel.Tables.Add(dtResult);
                                    mUtil.DelTelRejectList();

                                    int index = 0;
                                    foreach (DataRow dr in dtResult.Rows)
                                    {
                                        rejectPhoneNum[index] = dr[1].ToString();
                                        mUtil.WriteTelRejectList(string.Format("{0}\t{1}", dr[0], dr[1]));
                                        index++;
                                    }
                                    showMonitor(string.Format("[성공] 수신거부 목록 가져오기 : {0}", dtResult.Rows.Count));

                                    // A null result here makes the Add or the Count throw. The
                                    // catch below then reports a reject-list failure, although the
                                    // reject array and file are already filled.
                                    dtResult = _WSRequest.GetCallcenterLTelNoList2(siteCode, _kindOfQuick.ToString(), company, _CcCode.ToString());
                                    dsNoTel.Tables.Add(dtResult);
                                    showMonitor(string.Format("[성공] 국선 목록 가져오기 : {0}", dtResult.Rows.Count));
                                }
                                else
                                {
                                    showMonitor("dtResult is Null");
                                }
                            }
                            catch (Exception ex)
                            {
                                showMonitor("[실패] 수신거부 목록 가져오기 실패");
                                // Only the time and the exception message go to the debug log; the
                                // monitor shows a fixed text.
                                mUtil.SaveDebugLog(string.Format("{0}\t{1}", DateTime.Now.ToLongTimeString(), ex.Message));
                            }
                        }
                    }

                    // TAPI starts when either flag is set, even if the reject-list load above
                    // failed.
                    if (_UseMakeCall || _UseReject)
                    {
                        tapiManager = new TapiManager("TelServer");
                        // When Initialize returns false, _IsInitTapi keeps its earlier value, no
                        // handlers are attached and bwInitTapi is not started.
                        if (!tapiManager.Initialize())
                        {
                            mUtil.showMessageBox("TAPI 장치를 찾을 수 없습니다.", "실패");
                            showMonitor(string.Format("[실패] Fail to Initialize TAPI Library"));
                        }
                        else
                        {
                            _IsInitTapi = true;
                            tapiManager.LineAdded += new EventHandler<LineAddedEventArgs>(manager_LineAdded);
                            tapiManager.LineRemoved += new EventHandler<LineRemovedEventArgs>(manager_LineRemoved);
                            tapiManager.NewCall += new EventHandler<NewCallEventArgs>(tapiManager_NewCall);

                            // Every address of every line known at this point is appended to
                            // _addresses. The list is not cleared first, so a repeated call adds
                            // duplicates.
                            foreach (TapiLine line in tapiManager.Lines)
                            {
                                foreach (TapiAddress address in line.Addresses)
                                {
                                    _addresses.Add(address);
                                }
                            }

                            // bwInitTapi is a shared field and starts only after _addresses has
                            // been filled. RunWorkerAsync throws if it is still busy.
                            bwInitTapi.RunWorkerAsync();
                            showMonitor(string.Format("[성공] Success to Initialize TAPI Library"));
                        }

                        if (_UseReject)
                        {
                            // The reject cleanup worker starts whenever _UseReject is set, whether
                            // TAPI initialized or not.
                            bwRemoveRejectOldData = new BackgroundWorker();
                            bwRemoveRejectOldData.DoWork += new DoWorkEventHandler(bwRemoveRejectOldData_DoWork);
                            bwRemoveRejectOldData.WorkerSupportsCancellation = true;
                            bwRemoveRejectOldData.WorkerReportsProgress = true;
                            bwRemoveRejectOldData.RunWorkerAsync();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here go only to console output, with no message box or monitor line, so
                // a failed reject or TAPI setup shows nothing in the window.
                Console.WriteLine("setTAPI_Initialized Exception:" + ex.Message);
            }
        }

        private void tapiManager_NewCall(object sender, NewCallEventArgs e)
        {
        }
    }
}
