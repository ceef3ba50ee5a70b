/*
 * Backs the phone-line settings panel, and works in three steps. The constructor fills the
 * controls from the local setup file. The fetch button overwrites them with a call-center record
 * from a web service. The save button validates the controls, writes them to the setup file,
 * uploads the record to the server for most work types, then stops the service and closes the
 * application. The load, fetch and save paths share the same string keys ("BizDiv", "Slot1_Port",
 * "UseReject" and others) and the same index-to-code tables, so a change to one mapping must be
 * made in all three. The remaining handlers keep dependent controls consistent and choose which
 * settings groups the tree view shows.
 */
using AxLGUBASEOPENAPILib;
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace TelServer
{
    using System.Collections;
    using System.Windows.Controls;
    using System.Windows;

    public partial class ucConfig : UserControl
    {
        /// <summary>
        /// Web service client created once in the constructor and shared by bGetInfo_Click, which
        /// reads a call-center record through GetKindOfMachineInfo2, and by bSave_Click, which
        /// uploads one through InsertKindOfMachineInfo2.
        /// </summary>
        WSTelRejectRequest _WSRequest;

        /// <summary>
        /// Loads the saved settings into the controls. A missing Hashtable key reads as null, so
        /// every read is guarded by a null test, and most also by a non-empty test; an absent value
        /// leaves the control at its XAML default. Any exception, including one from ReadXml
        /// itself, stops the rest of the loading and is reported in one message box, so controls
        /// after the failing key keep their defaults.
        /// </summary>
        public ucConfig()
        {
            // Must run first: it creates the named controls that every assignment below writes to.
            InitializeComponent();
            _WSRequest = new WSTelRejectRequest();
           
            try
            {
                SetupXml sx = new SetupXml();
                // One snapshot of the setup file; every key below is read from it, and nothing
                // here writes back.
                Hashtable _ht = sx.ReadXml();

                // Text settings are copied trimmed, and only when present and non-empty, so an
                // empty value in the file never clears a default.
                if (_ht["CcCode"] != null && _ht["CcCode"].ToString().Length > 0)
                    tbCcCode.Text = _ht["CcCode"].ToString().Trim();

                if (_ht["SocketIP"] != null && _ht["SocketIP"].ToString().Length > 0)
                    tbSocketIP.Text = _ht["SocketIP"].ToString().Trim();

                if (_ht["SocketPort"] != null && _ht["SocketPort"].ToString().Length > 0)
                    tbSocketPort.Text = _ht["SocketPort"].ToString().Trim();

                // Unlike most keys, the machine text is copied even when it is empty, so an empty
                // saved value clears whatever the combo showed.
                if (_ht["KindofMachine"] != null)
                    cbKindofMachine.Text = _ht["KindofMachine"].ToString(); 

                // Connection details are loaded only when a machine is configured. For an empty
                // value or the "사용 안함" marker, the connection type, line type and server fields
                // keep their defaults.
                if (_ht["KindofMachine"] != null && _ht["KindofMachine"].ToString().Length > 0 && !_ht["KindofMachine"].ToString().Trim().Equals("사용 안함"))
                {
                    // Any TransDiv other than "TCP" selects index 1. bSave_Click writes "COM" for
                    // that index, so TCP→0→TCP and COM→1→COM both survive a save and reload.
                    if (_ht["TransDiv"] != null && _ht["TransDiv"].ToString().Length > 0)
                    {
                        if (_ht["TransDiv"].ToString().Trim().Equals("TCP"))
                            cbPBXConnectType.SelectedIndex = 0;
                        else
                            cbPBXConnectType.SelectedIndex = 1;

                    }

                    // Same table as bSave_Click and bGetInfo_Click: "PRI"→0, "PRI_LG"→1, and
                    // anything else, including "NORMAL", →2.
                    if (_ht["TelType"] != null && _ht["TelType"].ToString().Length > 0)
                    {
                        if (_ht["TelType"].ToString().Trim().Equals("PRI"))
                            cbTelLineType.SelectedIndex = 0;
                        else if (_ht["TelType"].ToString().Trim().Equals("PRI_LG"))
                            cbTelLineType.SelectedIndex = 1;
                        else
                            cbTelLineType.SelectedIndex = 2;
                    }
                    
                    // Reads the index just set from TransDiv, or the XAML default when TransDiv
                    // was missing, to decide which pair of fields to fill and show.
                    if (cbPBXConnectType.SelectedIndex == 0)
                    {
                        if (_ht["ServerIP"] != null && _ht["ServerIP"].ToString().Length > 0)
                            tbIP.Text = _ht["ServerIP"].ToString().Trim();

                        if (_ht["ServerPort"] != null && _ht["ServerPort"].ToString().Length > 0)
                            tbPort.Text = _ht["ServerPort"].ToString().Trim();

                        // The TCP pair is made visible here directly; the serial combos are not
                        // hidden in this branch.
                        tbIP.Visibility = System.Windows.Visibility.Visible;
                        tbPort.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        // Serial branch: COM port and baud rate come from the ComPort and BaudRate
                        // keys, which bSave_Click writes only for connection index 1.
                        if (_ht["ComPort"] != null && _ht["ComPort"].ToString().Length > 0)
                            cbComPort.Text = _ht["ComPort"].ToString().Trim();

                        if (_ht["BaudRate"] != null && _ht["BaudRate"].ToString().Length > 0)
                            cbBit.Text = _ht["BaudRate"].ToString().Trim();

                        cbComPort.Visibility = System.Windows.Visibility.Visible;
                        cbBit.Visibility = System.Windows.Visibility.Visible;
                    }
                }

                // Reverses the _bizDiv table in bSave_Click. Example: saving work type 0 with
                // CcCode "999999999" writes "운영팀", which lands in the first branch here and
                // selects index 0 again. "TRUCK", written for index 3, matches no listed value and
                // falls to the final else.
                if (_ht["BizDiv"] != null && _ht["BizDiv"].ToString().Length > 0)
                {
                    // QUICK and 운영팀 both load as index 0, and FOODQUICK, 생각대로, 리스팀 and
                    // 생각대로[수원] all load as index 2. Any other BizDiv value selects index 3.
                    if (_ht["BizDiv"].ToString().Trim().Equals("QUICK") || _ht["BizDiv"].ToString().Trim().Equals("운영팀"))
                    {
                        cbWorkType.SelectedIndex = 0;

                        // The quick sub-type is restored only when BizDiv selects index 0. A
                        // KindOfQuick other than "DB1" or "DB2" leaves the combo unchanged.
                        if (_ht["KindOfQuick"] != null && _ht["KindOfQuick"].ToString().Length > 0)
                        {
                            switch (_ht["KindOfQuick"].ToString().Trim())
                            {
                                case "DB1":
                                    cbKindOfQuick.SelectedIndex = 0;
                                    break;
                                case "DB2":
                                    cbKindOfQuick.SelectedIndex = 1;
                                    break;
                            }
                        }
                    }
                    else if (_ht["BizDiv"].ToString().Trim().Equals("DRIVE"))
                    {
                        cbWorkType.SelectedIndex = 1;

                        // Drive codes map to indexes 0–3 in the same order that bSave_Click and
                        // bGetInfo_Click use to turn the index back into a code. An unknown code
                        // leaves the combo unchanged.
                        if (_ht["KindOfDrive"] != null && _ht["KindOfDrive"].ToString().Length > 0)
                        {
                            switch (_ht["KindOfDrive"].ToString().Trim())
                            {
                                case "ISD":
                                    cbKindOfDrive.SelectedIndex = 0;
                                    break;
                                case "ISS":
                                    cbKindOfDrive.SelectedIndex = 1;
                                    break;
                                case "IS300":
                                    cbKindOfDrive.SelectedIndex = 2;
                                    break;
                                case "UCard":
                                    cbKindOfDrive.SelectedIndex = 3;
                                    break;
                            }
                        }
                    }
                    else if (_ht["BizDiv"].ToString().Trim().Equals("FOODQUICK") || _ht["BizDiv"].ToString().Trim().Equals("생각대로")
                        || _ht["BizDiv"].ToString().Trim().Equals("리스팀") || _ht["BizDiv"].ToString().Trim().Equals("생각대로[수원]"))
                        cbWorkType.SelectedIndex = 2;
                    else if (_ht["BizDiv"].ToString().Trim().Equals("FLOWER"))
                        cbWorkType.SelectedIndex = 4;
                    else if (_ht["BizDiv"].ToString().Trim().Equals("ISMOVE"))
                        cbWorkType.SelectedIndex = 5;
                    else if (_ht["BizDiv"].ToString().Trim().Equals("ISEXP"))
                        cbWorkType.SelectedIndex = 6;
                    else
                        cbWorkType.SelectedIndex = 3;
                }

                // Each Y/N flag below is restored only when its key is present: "Y" checks the
                // box, and any other non-empty value unchecks it. Setting IsChecked raises the
                // Checked or Unchecked event just as a click would, so dependent colors and
                // enabled states follow.
                if (_ht["UseTAPI"] != null && _ht["UseTAPI"].ToString().Length > 0)
                {
                    if (_ht["UseTAPI"].ToString().Trim().Equals("Y"))
                        cbUseTAPI.IsChecked = true;
                    else
                        cbUseTAPI.IsChecked = false;
                }

                if (_ht["UseTAPIMonitor"] != null && _ht["UseTAPIMonitor"].ToString().Length > 0)
                {
                    if (_ht["UseTAPIMonitor"].ToString().Trim().Equals("Y"))
                        cbTAPIMonitor.IsChecked = true;
                    else
                        cbTAPIMonitor.IsChecked = false;
                }

                // UseMulti, UseMakeCall and ServerInfoUpdate follow the same rule. For work type
                // 4, bSave_Click stores UseMulti as "Y" and the others as "N", so reloading such a
                // file checks only the multi-use box among them.
                if (_ht["UseMulti"] != null && _ht["UseMulti"].ToString().Length > 0)
                {
                    if (_ht["UseMulti"].ToString().Trim().Equals("Y"))
                        cbMultiUse.IsChecked = true;
                    else
                        cbMultiUse.IsChecked = false;
                }

                if (_ht["UseMakeCall"] != null && _ht["UseMakeCall"].ToString().Length > 0)
                {
                    if (_ht["UseMakeCall"].ToString().Trim().Equals("Y"))
                        cbMakeCall.IsChecked = true;
                    else
                        cbMakeCall.IsChecked = false;
                }

                if (_ht["ServerInfoUpdate"] != null && _ht["ServerInfoUpdate"].ToString().Length > 0)
                {
                    if (_ht["ServerInfoUpdate"].ToString().Trim().Equals("Y"))
                        cbServerInfoUpdate.IsChecked = true;
                    else
                        cbServerInfoUpdate.IsChecked = false;
                }

                if (_ht["UseSK070"] != null && _ht["UseSK070"].ToString().Length > 0)
                {
                    if (_ht["UseSK070"].ToString().Trim().Equals("Y"))
                        cbUseSK070.IsChecked = true;
                    else
                        cbUseSK070.IsChecked = false;
                }

                // UseReject also sets the reject group box directly, enabling and brightening it
                // for "Y" and greying it otherwise.
                if (_ht["UseReject"] != null && _ht["UseReject"].ToString().Length > 0)
                {
                    if (_ht["UseReject"].ToString().Trim().Equals("Y"))
                    {
                        cbReject.IsChecked = true;
                        tbTelRejectGroup.IsEnabled = true;
                        tbTelRejectGroup.Foreground = Brushes.White;
                    }
                    else
                    {
                        cbReject.IsChecked = false;
                        tbTelRejectGroup.IsEnabled = false;
                        tbTelRejectGroup.Foreground = Brushes.DarkGray;
                    }
                }
                
                if (_ht["ServerLog"] != null && _ht["ServerLog"].ToString().Length > 0)
                {
                    if (_ht["ServerLog"].ToString().Trim().Equals("Y"))
                        cbServerLog.IsChecked = true;
                    else
                        cbServerLog.IsChecked = false;
                }

                if (_ht["DRALEVOEnabled"] != null && _ht["DRALEVOEnabled"].ToString().Length > 0)
                {
                    if (_ht["DRALEVOEnabled"].ToString().Trim().Equals("Y"))
                        cbDRALEVO.IsChecked = true;
                    else
                        cbDRALEVO.IsChecked = false;
                }

                if (_ht["OpenWindow"] != null && _ht["OpenWindow"].ToString().Length > 0)
                {
                    if (_ht["OpenWindow"].ToString().Trim().Equals("Y"))
                        cbOpenWindow.IsChecked = true;
                    else
                        cbOpenWindow.IsChecked = false;
                }

                // The reject group number is restored whether or not reject is on, so a disabled
                // box still shows its number.
                if (_ht["TelRejectGroup"] != null && _ht["TelRejectGroup"].ToString().Length > 0)
                    tbTelRejectGroup.Text = _ht["TelRejectGroup"].ToString().Trim();

                // UseRejectMode is absent when bSave_Click ran with reject unchecked. In that case
                // mode 0 is chosen only if UseReject is "Y". An unrecognised mode string leaves
                // the combo as it was.
                if (_ht["UseRejectMode"] != null && _ht["UseRejectMode"].ToString().Length > 0 )
                {
                    switch (_ht["UseRejectMode"].ToString().Trim())
                    {
                        case "착신전환":
                            cbRejectType.SelectedIndex = 0;
                            break;
                        case "착신거부":
                            cbRejectType.SelectedIndex = 1;
                            break;
                    }

                }
                else
                {
                    if (_ht["UseReject"] != null && _ht["UseReject"].ToString().Length > 0 && _ht["UseReject"].ToString().Trim().Equals("Y"))
                        cbRejectType.SelectedIndex = 0;
                }

                // bSave_Click stores cb070LoginType.Text rather than an index, so these case
                // labels must equal the combo item texts. A missing key selects index 0.
                if (_ht["Use070Login"] != null && _ht["Use070Login"].ToString().Length > 0)
                {
                    switch (_ht["Use070Login"].ToString().Trim())
                    {
                        case "전체접속":
                            cb070LoginType.SelectedIndex = 0;
                            break;
                        case "개별접속":
                            cb070LoginType.SelectedIndex = 1;
                            break;
                        case "접속안함":
                            cb070LoginType.SelectedIndex = 2;
                            break;
                    }

                }
                else
                    cb070LoginType.SelectedIndex = 0;


                // The 070 number is loaded even when the login type leaves its box disabled.
                if (_ht["Use070TelNo"] != null && _ht["Use070TelNo"].ToString().Length > 0)
                    tb070TelNo.Text = _ht["Use070TelNo"].ToString().Trim();

                if (_ht["DivAddNum"] != null && _ht["DivAddNum"].ToString().Length > 0 )
                    tbDivAddNum.Text = _ht["DivAddNum"].ToString().Trim();

                // Both length fields fall back to "4" when absent or empty, the same default
                // bGetInfo_Click uses when the server returns "null".
                if (_ht["DivLength"] != null && _ht["DivLength"].ToString().Length > 0)
                    tbDivLength.Text = _ht["DivLength"].ToString().Trim();
                else
                    tbDivLength.Text = "4";

                if (_ht["IPhoneDivLength"] != null && _ht["IPhoneDivLength"].ToString().Length > 0)
                    tb070TelNoDiv.Text = _ht["IPhoneDivLength"].ToString().Trim();
                else
                    tb070TelNoDiv.Text = "4";

                // The center name is a label, not an input. bSave_Click writes its Content back as
                // CCenterName, so the placeholder text is saved too if no name was ever fetched.
                if (_ht["CCenterName"] != null && _ht["CCenterName"].ToString().Length > 0)
                    lCcName.Content = _ht["CCenterName"].ToString().Trim();
                else
                    lCcName.Content = "정보없음";

                // Slots 1–4 share one pattern. A port other than "사용 안함" restores port, kind, bit
                // and index; the marker clears kind and bit and selects port index 0. Slot_Idx is
                // only null-tested, so an empty saved index clears tbIndexN.
                if (_ht["Slot1_Port"] != null && _ht["Slot1_Port"].ToString().Length > 0)
                {
                    if (!_ht["Slot1_Port"].ToString().Trim().Equals("사용 안함"))
                    {
                        cbSlot1_Port.Text = _ht["Slot1_Port"].ToString().Trim();
                        
                        if (_ht["Slot1_Kind"] != null && _ht["Slot1_Kind"].ToString().Length > 0)
                            cbSlot1_Kind.Text = _ht["Slot1_Kind"].ToString().Trim();
                        
                        if (_ht["Slot1_Bit"] != null && _ht["Slot1_Bit"].ToString().Length > 0)
                            cbSlot1_Bit.Text = _ht["Slot1_Bit"].ToString().Trim();

                        if (_ht["Slot1_Idx"] != null)
                            tbIndex1.Text = _ht["Slot1_Idx"].ToString().Trim();
                    }
                    else
                    {
                        // Only slot 1 has this extra case. With the marker port and the kind named
                        // in the comment below, all slot fields are still restored. This matches
                        // the bSave_Click branch that saves that kind for slot 1 with port index
                        // 0.
                        if (_ht["Slot1_Kind"] != null && _ht["Slot1_Kind"].ToString().Length > 0)
                        {
                            // 선포전자는 개별 서비스를 위해 슬롯등록이 필요하다.
                            if (_ht["Slot1_Kind"].ToString().Trim().Equals("선포전자"))
                            {
                                cbSlot1_Port.Text = _ht["Slot1_Port"].ToString().Trim();
                                
                                if (_ht["Slot1_Kind"] != null && _ht["Slot1_Kind"].ToString().Length > 0)
                                    cbSlot1_Kind.Text = _ht["Slot1_Kind"].ToString().Trim();
                                
                                if (_ht["Slot1_Bit"] != null && _ht["Slot1_Bit"].ToString().Length > 0)
                                    cbSlot1_Bit.Text = _ht["Slot1_Bit"].ToString().Trim();

                                if (_ht["Slot1_Idx"] != null)
                                    tbIndex1.Text = _ht["Slot1_Idx"].ToString().Trim();
                            }
                        }
                        else
                        {
                            // With the marker port and no saved kind, the slot is reset to its
                            // not-used state.
                            cbSlot1_Kind.Text = string.Empty;
                            cbSlot1_Bit.Text = string.Empty;
                            cbSlot1_Port.SelectedIndex = 0;
                        }
                    }
                }

                // Slot 2 has no kept-kind case: the marker always clears it. Slots 3 and 4 below
                // behave the same way.
                if (_ht["Slot2_Port"] != null && _ht["Slot2_Port"].ToString().Length > 0)
                {
                    if (!_ht["Slot2_Port"].ToString().Trim().Equals("사용 안함"))
                    {
                        cbSlot2_Port.Text = _ht["Slot2_Port"].ToString().Trim();
                        
                        if (_ht["Slot2_Kind"] != null && _ht["Slot2_Kind"].ToString().Length > 0)
                            cbSlot2_Kind.Text = _ht["Slot2_Kind"].ToString().Trim();
                        
                        if (_ht["Slot2_Bit"] != null && _ht["Slot2_Bit"].ToString().Length > 0)
                            cbSlot2_Bit.Text = _ht["Slot2_Bit"].ToString().Trim();

                        if (_ht["Slot2_Idx"] != null)
                            tbIndex2.Text = _ht["Slot2_Idx"].ToString().Trim();
                    }
                    else
                    {
                        cbSlot2_Kind.Text = string.Empty;
                        cbSlot2_Bit.Text = string.Empty;
                        cbSlot2_Port.SelectedIndex = 0;
                    }
                }

                if (_ht["Slot3_Port"] != null && _ht["Slot3_Port"].ToString().Length > 0)
                {
                    if (!_ht["Slot3_Port"].ToString().Trim().Equals("사용 안함"))
                    {
                        cbSlot3_Port.Text = _ht["Slot3_Port"].ToString().Trim();
                        
                        if (_ht["Slot3_Kind"] != null && _ht["Slot3_Kind"].ToString().Length > 0)
                            cbSlot3_Kind.Text = _ht["Slot3_Kind"].ToString().Trim();
                        
                        if (_ht["Slot3_Bit"] != null && _ht["Slot3_Bit"].ToString().Length > 0)
                            cbSlot3_Bit.Text = _ht["Slot3_Bit"].ToString().Trim();

                        if (_ht["Slot3_Idx"] != null)
                            tbIndex3.Text = _ht["Slot3_Idx"].ToString().Trim();
                    }
                    else
                    {
                        cbSlot3_Kind.Text = string.Empty;
                        cbSlot3_Bit.Text = string.Empty;
                        cbSlot3_Port.SelectedIndex = 0;
                    }
                }

                if (_ht["Slot4_Port"] != null && _ht["Slot4_Port"].ToString().Length > 0)
                {
                    if (!_ht["Slot4_Port"].ToString().Trim().Equals("사용 안함"))
                    {
                        cbSlot4_Port.Text = _ht["Slot4_Port"].ToString().Trim();

                        
                        if (_ht["Slot4_Kind"] != null && _ht["Slot4_Kind"].ToString().Length > 0)
                            cbSlot4_Kind.Text = _ht["Slot4_Kind"].ToString().Trim();

                        
                        if (_ht["Slot4_Bit"] != null && _ht["Slot4_Bit"].ToString().Length > 0)
                            cbSlot4_Bit.Text = _ht["Slot4_Bit"].ToString().Trim();

                        if (_ht["Slot4_Idx"] != null)
                            tbIndex4.Text = _ht["Slot4_Idx"].ToString().Trim();
                    }
                    else
                    {
                        cbSlot4_Kind.Text = string.Empty;
                        cbSlot4_Bit.Text = string.Empty;
                        cbSlot4_Port.SelectedIndex = 0;
                    }
                }

            }
            catch(Exception e)
            {
                // Shown for any failure in the block above, including a malformed setup file. The
                // message carries the exception text, and the controls keep whatever was loaded
                // before the failure.
                showMessageBox(string.Format("환경설정 초기화 오류\r\n\r\n [setup.xml]파일을 확인해 주세요.\r\n- {0}",e.Message),"오류");
            }
        }

        /// <summary>
        /// Fetches the record for tbCcCode from the web service and copies it into the controls;
        /// nothing is saved until bSave_Click runs. The work type index becomes the same business
        /// code as on save, except that indexes 3 and 4 both become "TRUCK" here.
        /// cbWorkType_SelectionChanged hides this button for those two indexes.
        /// </summary>
        private void bGetInfo_Click(object sender, RoutedEventArgs e)
        {
            // The drive region is required because its code is sent as _kindOfDrive. The quick DB
            // is not checked here, so an unselected quick DB is sent as an empty string.
            if (cbWorkType.SelectedIndex == 1 && cbKindOfDrive.Text.Length == 0)
            {
                showMessageBox("- 대리운전 지역을 선택해주세요.", "알림");
                return;
            }
            else if (string.IsNullOrEmpty(tbCcCode.Text))
            {
                showMessageBox("- CcCode를 입력해주세요.", "알림");
                tbCcCode.Focus();
                return;
            }
            
            // Every out value starts empty and the three flags start as a space, so a value the
            // service leaves unset reads as neither "Y" nor the "null" marker.
            string _ccName = string.Empty;
            string _port = string.Empty;
            string _telDiv = string.Empty;
            string _telServerIP = string.Empty;
            string _telServerPort = string.Empty;
            string _telComPort = string.Empty;
            string _telBaudRate = string.Empty;
            string _telSlot1_Port = string.Empty;
            string _telSlot1_Kind = string.Empty;
            string _telSlot1_Bit = string.Empty;
            string _telSlot1_Index = string.Empty;
            string _telSlot2_Port = string.Empty;
            string _telSlot2_Kind = string.Empty;
            string _telSlot2_Bit = string.Empty;
            string _telSlot2_Index = string.Empty;
            string _telSlot3_Port = string.Empty;
            string _telSlot3_Kind = string.Empty;
            string _telSlot3_Bit = string.Empty;
            string _telSlot3_Index = string.Empty;
            string _telSlot4_Port = string.Empty;
            string _telSlot4_Kind = string.Empty;
            string _telSlot4_Bit = string.Empty;
            string _telSlot4_Index = string.Empty;
            char _telUseMakeCall = ' ';
            char _telUseReject = ' ';
            string _telRejectGroupNo = string.Empty;
            string _telDivAddNum = string.Empty;
            char _telUseSvrLog = ' ';
            string _telType = string.Empty;
            string _telDivLength = string.Empty;

            string _kindofMachine = string.Empty;
            string _errorFlag = string.Empty;
            string _kindOfDrive = string.Empty;
            string _dbDiv = string.Empty;
            string _bizDiv = string.Empty;
            
            // Index 2 always sends "FOODQUICK" here, although bSave_Click may store one of three
            // other BizDiv strings for that index, depending on the CcCode.
            if (cbWorkType.SelectedIndex == 0)
            {
                _bizDiv = "QUICK";

                switch (cbKindOfQuick.SelectedIndex)
                {
                    case 0:
                        _dbDiv = "DB1";
                        break;
                    case 1:
                        _dbDiv = "DB2";
                        break;
                }
            }
            else if (cbWorkType.SelectedIndex == 1)
            {
                _bizDiv = "DRIVE";

                switch (cbKindOfDrive.SelectedIndex)
                {
                    case 0:
                        _kindOfDrive = "ISD";
                        break;
                    case 1:
                        _kindOfDrive = "ISS";
                        break;
                    case 2:
                        _kindOfDrive = "IS300";
                        break;
                    case 3:
                        _kindOfDrive = "UCard";
                        break;
                }
            }
            else if (cbWorkType.SelectedIndex == 2)
            {
                _bizDiv = "FOODQUICK";
            }
            else if (cbWorkType.SelectedIndex == 5)
            {
                _bizDiv = "ISMOVE";
            }
            else if (cbWorkType.SelectedIndex == 6)
            {
                _bizDiv = "ISEXP";
            }
            else
            {
                _bizDiv = "TRUCK";        // 평상시 기본값은 TRUCK으로 사용한다.
            }

            try
            {
                // All 31 result fields come back through ref parameters. The returned status
                // string must be "OK" for the record to be applied.
                _errorFlag = _WSRequest.GetKindOfMachineInfo2(_bizDiv, _dbDiv, _kindOfDrive, tbCcCode.Text.Trim(),
                    ref _ccName, ref _port, ref _kindofMachine, ref _telDiv, ref _telServerIP,
                    ref _telServerPort, ref _telComPort, ref _telBaudRate, ref _telSlot1_Port, ref _telSlot1_Kind, ref _telSlot1_Bit,
                    ref _telSlot1_Index, ref _telSlot2_Port, ref _telSlot2_Kind, ref _telSlot2_Bit, ref _telSlot2_Index, 
                    ref _telSlot3_Port, ref _telSlot3_Kind, ref _telSlot3_Bit, ref _telSlot3_Index, ref _telSlot4_Port, 
                    ref _telSlot4_Kind, ref _telSlot4_Bit, ref _telSlot4_Index, ref _telUseMakeCall, ref _telUseReject, 
                    ref _telRejectGroupNo, ref _telDivAddNum, ref _telUseSvrLog, ref _telType, ref _telDivLength);
            }
            catch(Exception ex)
            {
                // Service errors are shown as raw text, and no control is changed.
                MessageBox.Show(ex.Message);
                return;
            }

            // The service marks missing text fields with the literal string "null". An empty or
            // "null" port means no record exists for this CcCode; this is checked before the
            // status flag.
            if (_port.Equals(string.Empty) || _port.Equals("null"))
            {
                showMessageBox("- 서버에 해당 데이터가 없습니다. CcCode를 확인해주세요.","오류");
                return;
            }

            // The record is applied only when the status is "OK" and a center name came back.
            // Otherwise one generic error is shown and no control changes.
            if (_ccName.Length > 0 && _errorFlag.Equals("OK"))
            {
                lCcName.Content = _ccName;

                // PBX
                tbSocketPort.Text = _port;
                // cbBit is assigned after the machine and connection type. That order keeps the
                // fetched baud rate, even if these assignments make
                // cbKindofMachine_SelectionChanged pick a default bit index.
                cbKindofMachine.Text = _kindofMachine;
                
                // Same rule as the constructor: only "TCP" selects index 0.
                if (_telDiv.Equals("TCP"))
                    cbPBXConnectType.SelectedIndex = 0;
                else
                    cbPBXConnectType.SelectedIndex = 1;

                cbComPort.Text = _telComPort;
                cbBit.Text = _telBaudRate;

                // A "null" from the service becomes an empty box; every optional text field below
                // follows this pattern.
                if (_telServerIP.Equals("null"))
                    tbIP.Text = string.Empty;
                else
                    tbIP.Text = _telServerIP;

                if (_telServerPort.Equals("null"))
                    tbPort.Text = string.Empty;
                else
                    tbPort.Text = _telServerPort;
                
                //CID device
                if (!_telSlot1_Port.Equals("사용 안함"))
                {
                    // For each slot, a real port copies kind and bit as given. The "사용 안함" marker
                    // instead clears kind and bit and selects port index 0, as the constructor
                    // does. Unlike loading, slot 1 has no kept-kind case here.
                    cbSlot1_Port.Text = _telSlot1_Port;
                    cbSlot1_Kind.Text = _telSlot1_Kind;
                    cbSlot1_Bit.Text = _telSlot1_Bit;

                    if (_telSlot1_Index.Equals("null"))
                        tbIndex1.Text = string.Empty;
                    else
                        tbIndex1.Text = _telSlot1_Index;
                }
                else
                {
                    cbSlot1_Kind.Text = string.Empty;
                    cbSlot1_Bit.Text = string.Empty;
                    cbSlot1_Port.SelectedIndex = 0;
                }
                if (!_telSlot2_Port.Equals("사용 안함"))
                {
                    cbSlot2_Port.Text = _telSlot2_Port;
                    cbSlot2_Kind.Text = _telSlot2_Kind;
                    cbSlot2_Bit.Text = _telSlot2_Bit;

                    if (_telSlot2_Index.Equals("null"))
                        tbIndex2.Text = string.Empty;
                    else
                        tbIndex2.Text = _telSlot2_Index;
                }
                else
                {
                    cbSlot2_Kind.Text = string.Empty;
                    cbSlot2_Bit.Text = string.Empty;
                    cbSlot2_Port.SelectedIndex = 0;
                }
                if (!_telSlot3_Port.Equals("사용 안함"))
                {
                    cbSlot3_Port.Text = _telSlot3_Port;
                    cbSlot3_Kind.Text = _telSlot3_Kind;
                    cbSlot3_Bit.Text = _telSlot3_Bit;

                    if (_telSlot3_Index.Equals("null"))
                        tbIndex3.Text = string.Empty;
                    else
                        tbIndex3.Text = _telSlot3_Index;
                }
                else
                {
                    cbSlot3_Kind.Text = string.Empty;
                    cbSlot3_Bit.Text = string.Empty;
                    cbSlot3_Port.SelectedIndex = 0;
                }
                if (!_telSlot4_Port.Equals("사용 안함"))
                {
                    cbSlot4_Port.Text = _telSlot4_Port;
                    cbSlot4_Kind.Text = _telSlot4_Kind;
                    cbSlot4_Bit.Text = _telSlot4_Bit;

                    if (_telSlot4_Index.Equals("null"))
                        tbIndex4.Text = string.Empty;
                    else
                        tbIndex4.Text = _telSlot4_Index;
                }
                else
                {
                    cbSlot4_Kind.Text = string.Empty;
                    cbSlot4_Bit.Text = string.Empty;
                    cbSlot4_Port.SelectedIndex = 0;
                }

                // Each flag checks its box only for 'Y'. The resulting Checked and Unchecked
                // events also make the reject box enable or grey the reject type and group.
                if (_telUseMakeCall.Equals('Y'))
                    cbMakeCall.IsChecked = true;
                else
                    cbMakeCall.IsChecked = false;

                if (_telUseReject.Equals('Y'))
                    cbReject.IsChecked = true;
                else
                    cbReject.IsChecked = false;

                if (_telRejectGroupNo.Equals("null"))
                    tbTelRejectGroup.Text = string.Empty;
                else
                    tbTelRejectGroup.Text = _telRejectGroupNo;

                if (_telDivAddNum.Equals("null"))
                    tbDivAddNum.Text = string.Empty;
                else
                    tbDivAddNum.Text = _telDivAddNum;

                if (_telUseSvrLog.Equals('Y'))
                    cbServerLog.IsChecked = true;
                else
                    cbServerLog.IsChecked = false;

                if(_telType.Equals("PRI"))                    
                    cbTelLineType.SelectedIndex = 0;
                else if( _telType.Equals("PRI_LG"))
                    cbTelLineType.SelectedIndex = 1;
                else
                    cbTelLineType.SelectedIndex = 2;

                // A "null" division length falls back to "4", the same default the constructor
                // uses, not to an empty box.
                if (_telDivLength.Equals("null"))
                    tbDivLength.Text = "4";
                else
                    tbDivLength.Text = _telDivLength;

                // Reject or make-call implies the TAPI option, so it is switched on here. This
                // method never switches it off.
                if ((cbReject.IsChecked == true) || (cbMakeCall.IsChecked == true))
                    cbUseTAPI.IsChecked = true;

                // Reject mode index 0 is chosen whenever the service enables reject, which mirrors
                // the constructor's fallback for a missing UseRejectMode.
                if (_telUseReject.Equals('Y'))
                {
                    cbRejectType.SelectedIndex = 0;
                }

            }
            else
            {
                showMessageBox("해당 콜센터 정보를 가져올 수가 없습니다.","오류");
                return;
            }
        }

        /// <summary>
        /// Validates the form, writes every setting to the setup file with SetupXml.WriteXml, and
        /// uploads the data to the server unless the work type is index 4. It then stops the
        /// service and closes the application. Some validation returns come after keys are already
        /// in _ht; that does no harm, because the table is written only at the end. Hashtable.Add
        /// throws on a duplicate key, so each key must be added at most once per run.
        /// </summary>
        private void bSave_Click(object sender, RoutedEventArgs e)
        {
            Hashtable _ht = new Hashtable();
            
            // Required-field checks come first, before anything is added. The PBX and slot checks
            // come later in the same method.
            if (cbWorkType.SelectedIndex == 1 && cbKindOfDrive.Text.Length == 0)
            {
                showMessageBox("- 대리운전 지역을 선택해주세요.","오류");
                return;
            }

            if (cbWorkType.SelectedIndex == 0 && cbKindOfQuick.Text.Length == 0)
            {
                showMessageBox("- 퀵 DB를 선택해주세요.", "오류");
                return;
            }

            if (string.IsNullOrEmpty(tbCcCode.Text.Trim()))
            {
                showMessageBox("- CCCODE를 입력하세요.", "오류");
                tbCcCode.Focus();
                return;
            }

            if (string.IsNullOrEmpty(tbSocketPort.Text.Trim()))
            {
                showMessageBox("- 소켓포트를 입력하세요.","오류");
                tbSocketPort.Focus();
                return;
            }

            if (cbReject.IsChecked == true && string.IsNullOrEmpty(tbTelRejectGroup.Text.Trim()) && cbRejectType.SelectedIndex == 0)
            {
                showMessageBox("- 수신거부그룹을 입력하세요.","오류");
                tbTelRejectGroup.Focus();
                return;
            }

            // Machine index 2 needs a line-digit length. The raw index is tested, so reordering
            // the combo items changes which machine this applies to.
            if (cbKindofMachine.SelectedIndex == 2 && tbDivLength.Text.Trim().Length == 0)
            {
                showMessageBox("- 국선 자리수를 입력하세요.", "오류");
                tbDivLength.Focus();
                return;
            }

            _ht.Add("CcCode", tbCcCode.Text.Trim());

            
            _ht.Add("SocketPort", tbSocketPort.Text.Trim());

            if (tbSocketIP.Text.Length > 7)
                _ht.Add("SocketIP", tbSocketIP.Text.Trim());

            string _useTAPI = string.Empty;
            string _useTapiMonitor = string.Empty;
            string _useMakeCall = string.Empty;
            string _useReject = string.Empty;
            string _rejectMode = string.Empty;
            string _useDRALEVO = string.Empty;
            string _useSvrLog = string.Empty;
            string _useOpenwindow = string.Empty;
            string _transDiv = string.Empty;
            string _bizDiv = string.Empty;
            string _kindOfDrive = string.Empty;
            string _kindOfQuick = string.Empty;
            string _serverUC = string.Empty;
            string _multi = string.Empty;
            string _useSK070 = string.Empty;
            string _telType = string.Empty;

            // The stored BizDiv can differ from the work type code. Index 0 with CcCode
            // "999999999" stores "운영팀", and index 2 with one of three listed codes stores one of
            // three other strings. The comparison uses the untrimmed CcCode text, while the
            // trimmed text is what gets saved.
            if (cbWorkType.SelectedIndex == 0)
            {
                if (tbCcCode.Text.ToString().Equals("999999999"))
                    _bizDiv = "운영팀";
                else
                    _bizDiv = "QUICK";
            }
            else if (cbWorkType.SelectedIndex == 1)
                _bizDiv = "DRIVE";
            else if (cbWorkType.SelectedIndex == 2)
            {
                if (tbCcCode.Text.ToString().Equals("888888888"))
                    _bizDiv = "생각대로";
                else if (tbCcCode.Text.ToString().Equals("777777777"))
                    _bizDiv = "리스팀";
                else if (tbCcCode.Text.ToString().Equals("666666666"))
                    _bizDiv = "생각대로[수원]";
                else
                    _bizDiv = "FOODQUICK";
            }
            else if (cbWorkType.SelectedIndex == 4)
                _bizDiv = "FLOWER";
            else if (cbWorkType.SelectedIndex == 5)
                _bizDiv = "ISMOVE";
            else if (cbWorkType.SelectedIndex == 6)
                _bizDiv = "ISEXP";
            else
                _bizDiv = "TRUCK";

            // Drive and quick sub-types are stored only for their own work type, so switching to
            // another type drops these keys from the file. An index outside the listed cases
            // leaves the code empty.
            if (cbWorkType.SelectedIndex == 1)
            {
                switch (cbKindOfDrive.SelectedIndex)
                {
                    case 0:
                        _kindOfDrive = "ISD";
                        break;
                    case 1:
                        _kindOfDrive = "ISS";
                        break;
                    case 2:
                        _kindOfDrive = "IS300";
                        break;
                    case 3:
                        _kindOfDrive = "UCard";
                        break;
                }

                _ht.Add("KindOfDrive", _kindOfDrive);
            }

            if (cbWorkType.SelectedIndex == 0)
            {
                switch (cbKindOfQuick.SelectedIndex)
                {
                    case 0:
                        _kindOfQuick = "DB1";
                        break;
                    case 1:
                        _kindOfQuick = "DB2";
                        break;
                }

                _ht.Add("KindOfQuick", _kindOfQuick);
            }

            // Work type 4 ignores the feature checkboxes: every flag is saved as "N" except
            // UseMulti, which is "Y". Every path sets each flag to exactly one character, which
            // char.Parse needs for the upload below.
            if (cbWorkType.SelectedIndex == 4)
            {
                _useTAPI = "N";
                _useTapiMonitor = "N";
                _useMakeCall = "N";
                _useReject = "N";
                _useDRALEVO = "N";
                _useSvrLog = "N";
                _useOpenwindow = "N";
                _serverUC = "N";
                _multi = "Y";
            }
            else
            {
                if (cbUseTAPI.IsChecked == true)
                    _useTAPI = "Y";
                else
                    _useTAPI = "N";

                if (cbTAPIMonitor.IsChecked == true)
                    _useTapiMonitor = "Y";
                else
                    _useTapiMonitor = "N";

                if (cbMakeCall.IsChecked == true)
                    _useMakeCall = "Y";
                else
                    _useMakeCall = "N";


                if (cbReject.IsChecked == true)
                    _useReject = "Y";
                else
                    _useReject = "N";


                if (cbDRALEVO.IsChecked == true)
                    _useDRALEVO = "Y";
                else
                    _useDRALEVO = "N";


                if (cbServerLog.IsChecked == true)
                    _useSvrLog = "Y";
                else
                    _useSvrLog = "N";


                if (cbOpenWindow.IsChecked == true)
                    _useOpenwindow = "Y";
                else
                    _useOpenwindow = "N";

                if (cbServerInfoUpdate.IsChecked == true)
                    _serverUC = "Y";
                else
                    _serverUC = "N";

                if (cbMultiUse.IsChecked == true)
                    _multi = "Y";
                else
                    _multi = "N";
            }

            // SK070 and the connection type come from the controls for every work type, including
            // 4.
            if (cbUseSK070.IsChecked == true)
                _useSK070 = "Y";
            else
                _useSK070 = "N";

            if (cbPBXConnectType.SelectedIndex == 0)
                _transDiv = "TCP";
            else
                _transDiv = "COM";
            
            // UseRejectMode is written only when reject is checked. If the type index is neither 0
            // nor 1, the mode is saved as an empty string, which the constructor then skips.
            if (cbReject.IsChecked == true)
            {
                switch (cbRejectType.SelectedIndex)
                {
                    case 0:
                        _rejectMode = "착신전환";
                        break;
                    case 1:
                        _rejectMode = "착신거부";
                        break;
                }
                _ht.Add("UseRejectMode", _rejectMode);
            }

            // The machine text is always saved. Its connection fields are checked and saved only
            // when the machine combo is not at index 0; at index 0, ServerIP, ServerPort, ComPort
            // and BaudRate are all absent from the file.
            _ht.Add("KindofMachine", cbKindofMachine.Text);

            if (cbKindofMachine.SelectedIndex != 0)
            {
                // Connection index 0 requires and stores IP and port; the other index requires and
                // stores COM port and baud rate. Only the chosen pair reaches the file, but the
                // upload below sends both pairs.
                if (cbPBXConnectType.SelectedIndex == 0)
                {
                    if (string.IsNullOrEmpty(tbIP.Text.Trim()))
                    {
                        showMessageBox("- 키폰 주장치 IP를 입력해주세요.", "오류");
                        tbIP.Focus();
                        return;
                    }

                    if (string.IsNullOrEmpty(tbPort.Text.Trim()))
                    {
                        showMessageBox("- 키폰 주장치 포트를 입력해주세요.", "오류");
                        tbPort.Focus();
                        return;
                    }

                    _ht.Add("ServerIP", tbIP.Text.Trim());
                    _ht.Add("ServerPort", tbPort.Text.Trim());
                }
                else
                {
                    if (string.IsNullOrEmpty(cbComPort.Text.Trim()))
                    {
                        showMessageBox("- 키폰 주장치 포트를 입력해주세요.", "오류");
                        cbComPort.Focus();
                        return;
                    }

                    if (string.IsNullOrEmpty(cbBit.Text.Trim()))
                    {
                        showMessageBox("- 키폰 주장치 비트/초를 입력해주세요.", "오류");
                        cbBit.Focus();
                        return;
                    }

                    _ht.Add("ComPort", cbComPort.Text.Trim());
                    _ht.Add("BaudRate", cbBit.Text.Trim());
                }
            }

            // Inverse of the line type table in the constructor and bGetInfo_Click; index 2 and
            // any other value are stored as "NORMAL".
            if (cbTelLineType.SelectedIndex == 0)
                _telType = "PRI";
            else if (cbTelLineType.SelectedIndex == 1)
                _telType = "PRI_LG";
            else
                _telType = "NORMAL";

            _ht.Add("TelType", _telType);
            _ht.Add("DivLength", tbDivLength.Text.Trim());
            _ht.Add("IPhoneDivLength", tb070TelNoDiv.Text.Trim());

            // Each port is saved before its checks, so the not-used choice is written too. If the
            // port index is not 0, the slot needs a kind, plus a bit rate unless the kind text is
            // "EndWin"; kind, bit and index are then stored.
            _ht.Add("Slot1_Port", cbSlot1_Port.Text.Trim());
            if (cbSlot1_Port.SelectedIndex != 0)
            {
                if ( string.IsNullOrEmpty(cbSlot1_Kind.Text ))
                {
                    showMessageBox("- 슬롯1의 기종을 선택해주세요.", "오류");
                    cbSlot1_Kind.Focus();
                    return;
                }

                if (string.IsNullOrEmpty(cbSlot1_Bit.Text) && !cbSlot1_Kind.Text.Equals("EndWin"))
                {
                    showMessageBox("- 슬롯1의 속도를 선택해주세요.", "오류");
                    cbSlot1_Bit.Focus();
                    return;
                }

                _ht.Add("Slot1_Kind", cbSlot1_Kind.Text.Trim());
                _ht.Add("Slot1_Bit", cbSlot1_Bit.Text.Trim());
                _ht.Add("Slot1_Idx", tbIndex1.Text.Trim());
            }
            else
            {
                // With port index 0, slot 1 still stores kind, bit and index when the kind is the
                // one named below. The constructor's slot 1 exception reads these back.
                if (cbSlot1_Kind.Text.Equals("선포전자"))
                {
                    // 선포전자는 개별 서비스를 위해 슬롯등록이 필요하다.
                    _ht.Add("Slot1_Kind", cbSlot1_Kind.Text.Trim());
                    _ht.Add("Slot1_Bit", cbSlot1_Bit.Text.Trim());
                    _ht.Add("Slot1_Idx", tbIndex1.Text.Trim());
                }
            }
            // Slots 2–4 repeat slot 1's checks without the kept-kind case.
            _ht.Add("Slot2_Port", cbSlot2_Port.Text.Trim());
            if (cbSlot2_Port.SelectedIndex != 0)
            {
                if (string.IsNullOrEmpty(cbSlot2_Kind.Text))
                {
                    showMessageBox("- 슬롯2의 기종을 선택해주세요.", "오류");
                    cbSlot2_Kind.Focus();
                    return;
                }

                if (string.IsNullOrEmpty(cbSlot2_Bit.Text) && !cbSlot2_Kind.Text.Equals("EndWin"))
                {
                    showMessageBox("- 슬롯2의 속도를 선택해주세요.", "오류");
                    cbSlot2_Bit.Focus();
                    return;
                }

                _ht.Add("Slot2_Kind", cbSlot2_Kind.Text.Trim());
                _ht.Add("Slot2_Bit", cbSlot2_Bit.Text.Trim());
                _ht.Add("Slot2_Idx", tbIndex2.Text.Trim());
            }
            _ht.Add("Slot3_Port", cbSlot3_Port.Text.Trim());
            if (cbSlot3_Port.SelectedIndex != 0)
            {
                if (string.IsNullOrEmpty(cbSlot3_Kind.Text))
                {
                    showMessageBox("- 슬롯3의 기종을 선택해주세요.", "오류");
                    cbSlot3_Kind.Focus();
                    return;
                }

                if (string.IsNullOrEmpty(cbSlot3_Bit.Text) && !cbSlot3_Kind.Text.Equals("EndWin"))
                {
                    showMessageBox("- 슬롯3의 속도를 선택해주세요.", "오류");
                    cbSlot3_Bit.Focus();
                    return;
                }

                _ht.Add("Slot3_Kind", cbSlot3_Kind.Text.Trim());
                _ht.Add("Slot3_Bit", cbSlot3_Bit.Text.Trim());
                _ht.Add("Slot3_Idx", tbIndex3.Text.Trim());
            }
            _ht.Add("Slot4_Port", cbSlot4_Port.Text.Trim());
            if (cbSlot4_Port.SelectedIndex != 0)
            {
                if (string.IsNullOrEmpty(cbSlot4_Kind.Text))
                {
                    showMessageBox("- 슬롯4의 기종을 선택해주세요.", "오류");
                    cbSlot4_Kind.Focus();
                    return;
                }

                if (string.IsNullOrEmpty(cbSlot4_Bit.Text) && !cbSlot4_Kind.Text.Equals("EndWin"))
                {
                    showMessageBox("- 슬롯4의 속도를 선택해주세요.", "오류");
                    cbSlot4_Bit.Focus();
                    return;
                }

                _ht.Add("Slot4_Kind", cbSlot4_Kind.Text.Trim());
                _ht.Add("Slot4_Bit", cbSlot4_Bit.Text.Trim());
                _ht.Add("Slot4_Idx", tbIndex4.Text.Trim());
            }
            
            // The remaining keys are written in every case; TelRejectGroup and DivAddNum are saved
            // even when reject is off or the box is empty.
            _ht.Add("BizDiv", _bizDiv);
            _ht.Add("UseMakeCall", _useMakeCall.Trim());
            _ht.Add("UseReject", _useReject.Trim());
            _ht.Add("TransDiv", _transDiv.Trim());            
            _ht.Add("TelRejectGroup", tbTelRejectGroup.Text.Trim());
            _ht.Add("DivAddNum", tbDivAddNum.Text.Trim());
            _ht.Add("DRALEVOEnabled", _useDRALEVO);
            _ht.Add("ServerLog", _useSvrLog);
            _ht.Add("OpenWindow", _useOpenwindow);
            _ht.Add("ServerInfoUpdate", _serverUC);
            _ht.Add("UseMulti", _multi);
            _ht.Add("UseSK070", _useSK070);

            _ht.Add("UseTAPI", _useTAPI.Trim());
            _ht.Add("UseTAPIMonitor", _useTapiMonitor.Trim());
            // The login type is saved as display text, which the constructor matches against its
            // case labels.
            _ht.Add("Use070Login", cb070LoginType.Text.Trim());
            _ht.Add("Use070TelNo", tb070TelNo.Text.Trim());
            // The constructor always gives lCcName.Content a value, either the saved name or the
            // placeholder, and that text is saved as CCenterName.
            _ht.Add("CCenterName", lCcName.Content.ToString());

            try
            {
                SetupXml sx = new SetupXml();
                // WriteXml reports failure with a nonzero result. A failure stops here, before any
                // upload or shutdown.
                int _result = sx.WriteXml(_ht);

                if (_result != 0)
                {
                    showMessageBox("- 로컬DB에 저장하지 못했습니다.","실패");
                    return;
                }
            }
            catch (Exception ex)
            {
                // An exception from creating SetupXml or writing the file is shown with its own
                // text and also stops before the upload.
                showMessageBox(ex.Message,"실패");
                return;
            }

            // 서버 교환기 정보 관리 업무가 아니면 서버에 업로드를 시도하지 않는다.
            if (cbWorkType.SelectedIndex != 4)
            {
                try
                {
                    string _workType = string.Empty;
                    string _result = string.Empty;

                    // Same index-to-code table as bGetInfo_Click, not the BizDiv strings saved
                    // above, so the special CcCodes still upload as "QUICK" or "FOODQUICK".
                    if (cbWorkType.SelectedIndex == 0)
                        _workType = "QUICK";
                    else if (cbWorkType.SelectedIndex == 1)
                        _workType = "DRIVE";
                    else if (cbWorkType.SelectedIndex == 2)
                        _workType = "FOODQUICK";
                    else if (cbWorkType.SelectedIndex == 4)
                        _workType = "FLOWER";
                    else if (cbWorkType.SelectedIndex == 5)
                        _workType = "ISMOVE";
                    else if (cbWorkType.SelectedIndex == 6)
                        _workType = "ISEXP";
                    else
                        _workType = "TRUCK";

                    // Sends the raw control texts, including both the TCP and serial pairs and
                    // every slot, whether or not they were validated. The three flags go through
                    // char.Parse, which requires the one-character "Y"/"N" strings set above.
                    _result = _WSRequest.InsertKindOfMachineInfo2(_workType, _kindOfQuick, _kindOfDrive, tbCcCode.Text.Trim(), tbSocketPort.Text.Trim(),
                        cbKindofMachine.Text, _transDiv, tbIP.Text.Trim(), tbPort.Text.Trim(), cbComPort.Text, cbBit.Text.Trim(),
                        cbSlot1_Port.Text, cbSlot1_Kind.Text, cbSlot1_Bit.Text, tbIndex1.Text.Trim(),
                        cbSlot2_Port.Text, cbSlot2_Kind.Text, cbSlot2_Bit.Text, tbIndex2.Text.Trim(),
                        cbSlot3_Port.Text, cbSlot3_Kind.Text, cbSlot3_Bit.Text, tbIndex3.Text.Trim(),
                        cbSlot4_Port.Text, cbSlot4_Kind.Text, cbSlot4_Bit.Text, tbIndex4.Text.Trim(),
                        char.Parse(_useMakeCall), char.Parse(_useReject), tbTelRejectGroup.Text.Trim(),
                        tbDivAddNum.Text.Trim(), char.Parse(_useSvrLog), _telType, tbDivLength.Text.Trim());

                    // The server reports success as "0". Any other result, or an exception, keeps
                    // the local file already written but skips the restart prompt.
                    if (!_result.Equals("0"))
                    {
                        showMessageBox("- DB서버에 정상적으로 저장이 되지 않았습니다.","실패");
                        return;
                    }
                }
                catch (Exception)
                {
                    showMessageBox("- DB서버에 정상적으로 저장이 되지 않았습니다.","실패");
                    return;
                }
            }

            // The service is stopped before the prompt. The new settings take effect only after
            // the application is started again.
            MainWindow _parent = (MainWindow)Application.Current.MainWindow;
            _parent.StopService();

            if (MessageBox.Show("설정값을 성공적으로 저장하였습니다.\n - 적용을 위해서는 프로그램을 다시 실행해주세요.\n\n[확인]을 누르시면 프로그램이 종료됩니다.",
               "성공", MessageBoxButton.OK, MessageBoxImage.Asterisk) == MessageBoxResult.OK)
            {
                // Closes the main window, requests shutdown, then kills the first process returned
                // for the name "TelServer". With a single running instance, that is this process.
                _parent.Close();
                Application.Current.Shutdown();

                // 어플리케이션 완전 종료
                Process[] _proc = Process.GetProcessesByName("TelServer");

                if (_proc.Length > 0)
                    _proc[0].Kill();
            }
        }

        /// <summary>
        /// Checked boxes are drawn YellowGreen and unchecked ones White; the handler pairs below
        /// follow the same pattern.
        /// </summary>
        private void cbDRALEVO_Checked(object sender, RoutedEventArgs e)
        {
            cbDRALEVO.Foreground = Brushes.YellowGreen;
        }

        private void cbDRALEVO_Unchecked(object sender, RoutedEventArgs e)
        {
            cbDRALEVO.Foreground = Brushes.White;
        }

        private void cbServerLog_Checked(object sender, RoutedEventArgs e)
        {
            cbServerLog.Foreground = Brushes.YellowGreen;
        }

        private void cbServerLog_Unchecked(object sender, RoutedEventArgs e)
        {
            cbServerLog.Foreground = Brushes.White;
        }

        private void cbOpenWindow_Checked(object sender, RoutedEventArgs e)
        {
            cbOpenWindow.Foreground = Brushes.YellowGreen;
        }

        private void cbOpenWindow_Unchecked(object sender, RoutedEventArgs e)
        {
            cbOpenWindow.Foreground = Brushes.White;
        }

        private void cbServerInfoUpdate_Checked(object sender, RoutedEventArgs e)
        {
            cbServerInfoUpdate.Foreground = Brushes.YellowGreen;
        }

        private void cbServerInfoUpdate_Unchecked(object sender, RoutedEventArgs e)
        {
            cbServerInfoUpdate.Foreground = Brushes.White;
        }

        private void cbUseSK070_Checked(object sender, RoutedEventArgs e)
        {
            cbUseSK070.Foreground = Brushes.YellowGreen;
        }

        private void cbUseSK070_Unchecked(object sender, RoutedEventArgs e)
        {
            cbUseSK070.Foreground = Brushes.White;
        }

        private void cbMultiUse_Checked(object sender, RoutedEventArgs e)
        {
            cbMultiUse.Foreground = Brushes.YellowGreen;
        }

        private void cbMultiUse_Unchecked(object sender, RoutedEventArgs e)
        {
            cbMultiUse.Foreground = Brushes.White;
        }

        private void rbTcp_Checked(object sender, RoutedEventArgs e)
        {
            SetTransDiv();
        }

        /// <summary>
        /// Shows the field pair for the selected connection. Index 0 shows the IP and port text
        /// boxes with TCP labels; any other index shows the COM port and baud combos with serial
        /// labels. It reads only cbPBXConnectType, so each caller simply re-applies the current
        /// layout.
        /// </summary>
        void SetTransDiv()
        {
            if (cbPBXConnectType.SelectedIndex == 0)     //TCP
            {
                lIP_Port.Content = "교환기 IP";
                lPort_Bit.Content = "포트";

                tbIP.Visibility = System.Windows.Visibility.Visible;
                tbPort.Visibility = System.Windows.Visibility.Visible;
                cbComPort.Visibility = System.Windows.Visibility.Hidden;
                cbBit.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                lIP_Port.Content = "포트";
                lPort_Bit.Content = "비트/초";

                tbIP.Visibility = System.Windows.Visibility.Hidden;
                tbPort.Visibility = System.Windows.Visibility.Hidden;

                cbComPort.Visibility = System.Windows.Visibility.Visible;
                cbBit.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void rbSerial_Checked(object sender, RoutedEventArgs e)
        {
            SetTransDiv();
        }

        private void cbMakeCall_Checked(object sender, RoutedEventArgs e)
        {
            cbMakeCall.Foreground = Brushes.YellowGreen;
        }

        /// <summary>
        /// Unchecking make-call turns the TAPI option off once reject and monitor are also off;
        /// cbUseTAPI_Unchecked then disables all three boxes.
        /// </summary>
        private void cbMakeCall_Unchecked(object sender, RoutedEventArgs e)
        {
            cbMakeCall.Foreground = Brushes.White;

            if (cbReject.IsChecked == false && cbTAPIMonitor.IsChecked == false)
                cbUseTAPI.IsChecked = false;
        }

        /// <summary>
        /// Reject enables its type combo and group box. cbRejectType_SelectionChanged greys the
        /// group box again when type 1 is selected.
        /// </summary>
        private void cbReject_Checked(object sender, RoutedEventArgs e)
        {
            cbReject.Foreground = Brushes.YellowGreen;

            cbRejectType.IsEnabled = true;
            cbRejectType.Foreground = Brushes.White;

            tbTelRejectGroup.IsEnabled = true;                        
            tbTelRejectGroup.Foreground = Brushes.White;

        }

        /// <summary>
        /// Turning reject off greys its type and group controls. As with make-call, it turns TAPI
        /// off when no other TAPI feature is left.
        /// </summary>
        private void cbReject_Unchecked(object sender, RoutedEventArgs e)
        {
            cbReject.Foreground = Brushes.White;

            cbRejectType.IsEnabled = false;
            cbRejectType.Foreground = Brushes.DarkGray;

            tbTelRejectGroup.IsEnabled = false;
            tbTelRejectGroup.Foreground = Brushes.DarkGray;


            if (cbMakeCall.IsChecked == false && cbTAPIMonitor.IsChecked == false)
                cbUseTAPI.IsChecked = false;
        }

        /// <summary>
        /// Turning TAPI on re-enables the three dependent boxes and the reject group. Each box is
        /// recolored from its current state, because cbUseTAPI_Unchecked left them White and
        /// disabled.
        /// </summary>
        private void cbUseTAPI_Checked(object sender, RoutedEventArgs e)
        {
            cbUseTAPI.Foreground = Brushes.YellowGreen;

            if (cbReject.IsChecked == true)
                cbReject.Foreground = Brushes.YellowGreen;
            else
                cbReject.Foreground = Brushes.White;

            if (cbMakeCall.IsChecked == true)
                cbMakeCall.Foreground = Brushes.YellowGreen;
            else
                cbMakeCall.Foreground = Brushes.White;

            if (cbTAPIMonitor.IsChecked == true)
                cbTAPIMonitor.Foreground = Brushes.YellowGreen;
            else
                cbTAPIMonitor.Foreground = Brushes.White;

            cbTAPIMonitor.IsEnabled = true;
            cbMakeCall.IsEnabled = true;
            cbReject.IsEnabled = true;
            groupBoxReject.IsEnabled = true;
        }

        /// <summary>
        /// Turning TAPI off clears and disables all three dependent features. Clearing them raises
        /// their Unchecked handlers, which may set cbUseTAPI to unchecked again; it already is, so
        /// nothing more follows.
        /// </summary>
        private void cbUseTAPI_Unchecked(object sender, RoutedEventArgs e)
        {
            cbUseTAPI.Foreground = Brushes.White;
            cbReject.Foreground = Brushes.White;
            cbMakeCall.Foreground = Brushes.White;

            cbTAPIMonitor.IsChecked = false;
            cbMakeCall.IsChecked = false;
            cbReject.IsChecked = false;

            cbTAPIMonitor.IsEnabled = false;
            cbMakeCall.IsEnabled = false;
            cbReject.IsEnabled = false;
            groupBoxReject.IsEnabled = false;
        }
               
        /// <summary>
        /// The monitor restart button is offered only while the monitor option is on.
        /// </summary>
        private void cbTAPIMonitor_Checked(object sender, RoutedEventArgs e)
        {
            cbTAPIMonitor.Foreground = Brushes.YellowGreen;
            bMonitorRestart.IsEnabled = true;
        }

        /// <summary>
        /// The restart button is disabled only when TAPI is turned off as well, that is, when
        /// make-call and reject are also unchecked. Otherwise it stays enabled.
        /// </summary>
        private void cbTAPIMonitor_Unchecked(object sender, RoutedEventArgs e)
        {
            cbTAPIMonitor.Foreground = Brushes.White;
            if (cbMakeCall.IsChecked == false && cbReject.IsChecked == false)
            {
                cbUseTAPI.IsChecked = false;
                bMonitorRestart.IsEnabled = false;
            }
        }

        private void rbPRI_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void rbNormalTel_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void bKTTelConfig_Click(object sender, RoutedEventArgs e)
        {
            // Each of these buttons forwards to a MainWindow method. The cast throws if the
            // application's main window is not a MainWindow.
            MainWindow _par = (MainWindow)Application.Current.MainWindow;
            _par.KTOCX_LineJoin();

        }

        private void bKTTelUserAdd_Click(object sender, RoutedEventArgs e)
        {
            MainWindow _par = (MainWindow)Application.Current.MainWindow;
            _par.KTOCX_UserJoin();
        }

        private void bKTTelPassword_Click(object sender, RoutedEventArgs e)
        {
            MainWindow _par = (MainWindow)Application.Current.MainWindow;
            _par.KTOCX_FindPasswd();
        }

        private void bKTTelHelp_Click(object sender, RoutedEventArgs e)
        {
            MainWindow _par = (MainWindow)Application.Current.MainWindow;
            _par.KTOCX_Help();
        }

        private void bKTTelOption_Click(object sender, RoutedEventArgs e)
        {
            MainWindow _par = (MainWindow)Application.Current.MainWindow;
            _par.KTOCX_SetMyInfo();
        }

        public static void showMessageBox(string _msg,string _title)
        {
            // The icon is chosen from the title: "오류" gives the exclamation icon, "실패" the hand
            // icon, and anything else, such as "안내" or "알림", the asterisk. The tests run in that
            // order, so a title containing both words gets the exclamation icon.
            if (_title.Contains("오류"))
                MessageBox.Show(_msg, _title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            else if (_title.Contains("실패"))
                MessageBox.Show(_msg, _title, MessageBoxButton.OK, MessageBoxImage.Hand);
            else
                MessageBox.Show(_msg, _title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }


        #region 초기 설정값 관리

        /// <summary>
        /// PBX 교환기 설정값
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public int getPBX_DefaultBitrate(int idx)
        {
            // Returns an index into cbBit for a machine combo index, read through the MACHINE
            // enum. The four listed members map to 4 or 6, and every other value to 0.
            // cbKindofMachine_SelectionChanged applies the result, so the combo order must follow
            // the enum.
            switch ((MACHINE)System.Convert.ToInt32(idx))
            {
                case MACHINE.SAMSUNG_IDCS:
                    return 4;
                case MACHINE.LG_LDK:
                    return 6;
                case MACHINE.NKT:
                    return 6;            
                case MACHINE.BS_TEL:
                    return 6;            
                default:
                    return 0;
            }
        }

        /// <summary>
        /// CID Device 설정값
        /// </summary>
        /// <param name="nSlot"></param>
        /// <param name="nIdx"></param>
        /// <returns></returns>
        public int getCID_DefaultBitrate(int nSlot, int nIdx)
        {

            // Kind index 7 disables the slot's port and bit combos, resets both to index 0 and
            // greys them; any other kind re-enables them. A slot number outside 1–4 changes no
            // control but still gets a bit index back.
            if( nIdx == 7)       // service
            {
                if (nSlot == 1)
                {
                    cbSlot1_Port.IsEnabled = false;
                    cbSlot1_Bit.IsEnabled = false;
                    // With the port reset to index 0, bSave_Click stores only the port for this
                    // slot, unless it is slot 1 holding the kept kind.
                    cbSlot1_Port.SelectedIndex = 0;
                    cbSlot1_Bit.SelectedIndex = 0;                    
                    cbSlot1_Port.Foreground = Brushes.DarkGray;
                    cbSlot1_Bit.Foreground = Brushes.DarkGray;
                }
                else if (nSlot == 2)
                {
                    cbSlot2_Port.IsEnabled = false;
                    cbSlot2_Bit.IsEnabled = false;
                    cbSlot2_Port.SelectedIndex = 0;
                    cbSlot2_Bit.SelectedIndex = 0;                    
                    cbSlot2_Port.Foreground = Brushes.DarkGray;
                    cbSlot2_Bit.Foreground = Brushes.DarkGray;
                }
                else if (nSlot == 3)
                {
                    cbSlot3_Port.IsEnabled = false;
                    cbSlot3_Bit.IsEnabled = false;
                    cbSlot3_Port.SelectedIndex = 0;
                    cbSlot3_Bit.SelectedIndex = 0;
                    cbSlot3_Port.Foreground = Brushes.DarkGray;
                    cbSlot3_Bit.Foreground = Brushes.DarkGray;
                }
                else if (nSlot == 4)
                {
                    cbSlot4_Port.IsEnabled = false;
                    cbSlot4_Bit.IsEnabled = false;
                    cbSlot4_Port.SelectedIndex = 0;
                    cbSlot4_Bit.SelectedIndex = 0;
                    cbSlot4_Port.Foreground = Brushes.DarkGray;
                    cbSlot4_Bit.Foreground = Brushes.DarkGray;
                }
            }
            else
            {
                // Re-enabling here undoes the index-7 lock when the user picks a different kind.
                if (nSlot == 1)
                {
                    cbSlot1_Port.Foreground = Brushes.White;
                    cbSlot1_Port.IsEnabled = true;
                    cbSlot1_Bit.Foreground = Brushes.White;
                    cbSlot1_Bit.IsEnabled = true;
                }
                else if (nSlot == 2)
                {
                    cbSlot2_Port.Foreground = Brushes.White;
                    cbSlot2_Port.IsEnabled = true;
                    cbSlot2_Bit.Foreground = Brushes.White;
                    cbSlot2_Bit.IsEnabled = true;
                }
                else if (nSlot == 3)
                {
                    cbSlot3_Port.Foreground = Brushes.White;
                    cbSlot3_Port.IsEnabled = true;
                    cbSlot3_Bit.Foreground = Brushes.White;
                    cbSlot3_Bit.IsEnabled = true;
                }
                else if (nSlot == 4)
                {
                    cbSlot4_Port.Foreground = Brushes.White;
                    cbSlot4_Port.IsEnabled = true;
                    cbSlot4_Bit.Foreground = Brushes.White;
                    cbSlot4_Bit.IsEnabled = true;
                }
            }

            // The result is the bit index that the kind's SelectionChanged handler applies. Kinds
            // 1, 5, 6 and 7 and any unknown index get 0. Example: picking kind 2 in slot 3 sets
            // cbSlot3_Bit to index 6.
            switch (nIdx)
            {
                case 0:     // LG
                    return 2;
                case 1:     // 삼성
                    return 0;
                case 2:     // 쿼텔
                    return 6;
                case 3:     // 제이씨현
                    return 6;
                case 4:     // 서울네트
                    return 6;
                case 5:     // 선포전자
                    return 0;     // "선포전자는 별도로 설치하지 않으니 선포전자를 선택했을 경우 이 부분이 무시되도록 처리해주십시요"
                case 6:     // EndWinHardware
                    return 0;
                default:
                    return 0;
            }

        }

        private void cbSlot1_Kind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each slot's kind change fetches the default bit index from getCID_DefaultBitrate,
            // which may also lock that slot's port and bit.
            cbSlot1_Bit.SelectedIndex =  getCID_DefaultBitrate(1, cbSlot1_Kind.SelectedIndex);
        }

        private void cbSlot2_Kind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cbSlot2_Bit.SelectedIndex = getCID_DefaultBitrate(2, cbSlot2_Kind.SelectedIndex);
        }

        private void cbSlot3_Kind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cbSlot3_Bit.SelectedIndex = getCID_DefaultBitrate(3, cbSlot3_Kind.SelectedIndex);
        }

        private void cbSlot4_Kind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cbSlot4_Bit.SelectedIndex = getCID_DefaultBitrate(4, cbSlot4_Kind.SelectedIndex);
        }

        private void cbKindofMachine_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A machine change resets the PBX baud combo to that machine's default index.
            cbBit.SelectedIndex = getPBX_DefaultBitrate(cbKindofMachine.SelectedIndex); 
        }

        private void cbSlot1_Port_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 슬롯을 사용안함으로 설정하면 관련된 슬롯 정보도 초기화시킨다.
            if ( cbSlot1_Port.SelectedIndex == 0)
            {
                cbSlot1_Kind.Text = string.Empty;
                cbSlot1_Bit.Text = string.Empty;
            }
        }

        private void cbSlot2_Port_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 슬롯을 사용안함으로 설정하면 관련된 슬롯 정보도 초기화시킨다.
            if (cbSlot2_Port.SelectedIndex == 0)
            {
                cbSlot2_Kind.Text = string.Empty;
                cbSlot2_Bit.Text = string.Empty;
            }
        }

        private void cbSlot3_Port_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 슬롯을 사용안함으로 설정하면 관련된 슬롯 정보도 초기화시킨다.
            if (cbSlot3_Port.SelectedIndex == 0)
            {
                cbSlot3_Kind.Text = string.Empty;
                cbSlot3_Bit.Text = string.Empty;
            }
        }

        private void cbSlot4_Port_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 슬롯을 사용안함으로 설정하면 관련된 슬롯 정보도 초기화시킨다.
            if (cbSlot4_Port.SelectedIndex == 0)
            {
                cbSlot4_Kind.Text = string.Empty;
                cbSlot4_Bit.Text = string.Empty;
            }
        }

        private void cbUseTAPI_Click(object sender, RoutedEventArgs e)
        {
            // Click fires only for user clicks, not when IsChecked is set in code, so loading or
            // fetching settings never shows this notice.
            if (cbUseTAPI.IsChecked == true)
            {
                showMessageBox("- TAPI사용 설정은 [교환기]사용 환경의 경우에만 해당됩니다. \n" + 
                    "\n070전화걸기의 경우 TAPI사용 설정과는 관계가 없습니다.","안내");
            }
        }
        #endregion
        
        /// <summary>
        /// 원격지원
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bRemoteCall_Click(object sender, RoutedEventArgs e)
        {
            string _url = "http://remote-support.example";
            // Opens the address with the shell's default handler, normally a browser; the two
            // handlers below do the same.
            Process.Start(_url);
        }

        /// <summary>
        /// LG070 VPN 상태정보
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bLG070Site_Click(object sender, RoutedEventArgs e)
        {
            string _url = "http://centrex.uplus.co.kr";
            Process.Start(_url);
        }

        /// <summary>
        /// LG070 IMS 상태정보
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bLGIMS070Site_Click(object sender, RoutedEventArgs e)
        {
            string _url = "https://icentrex.uplus.co.kr/premium/";
            Process.Start(_url);
        }



        private void cbWorkType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
#region 화물정보망(자동+인터넷)
            // Shows the fetch button and center name only for work types that can be looked up.
            // Indexes 3 and 4 hide them along with both sub-type combos; 0 shows the quick combo,
            // 1 the drive combo, and 2, 5 and 6 neither. Any other index, such as -1, leaves the
            // controls unchanged.
            if (cbWorkType.SelectedIndex == 4 || cbWorkType.SelectedIndex == 3)
            {
                bGetInfo.Visibility = System.Windows.Visibility.Hidden;
                lCcName.Visibility = System.Windows.Visibility.Hidden;
                label3.Visibility = System.Windows.Visibility.Hidden;
                cbKindOfDrive.Visibility = System.Windows.Visibility.Hidden;
                cbKindOfQuick.Visibility = System.Windows.Visibility.Hidden;
            }
#endregion

#region 퀵서비스
            else if (cbWorkType.SelectedIndex == 0)
            {
                bGetInfo.Visibility = System.Windows.Visibility.Visible;
                lCcName.Visibility = System.Windows.Visibility.Visible;
                label3.Visibility = System.Windows.Visibility.Visible;
                cbKindOfDrive.Visibility = System.Windows.Visibility.Hidden;
                cbKindOfQuick.Visibility = System.Windows.Visibility.Visible;
            }
#endregion

#region 대리운전
            else if (cbWorkType.SelectedIndex == 1)
            {
                bGetInfo.Visibility = System.Windows.Visibility.Visible;
                lCcName.Visibility = System.Windows.Visibility.Visible;
                label3.Visibility = System.Windows.Visibility.Visible;
                cbKindOfDrive.Visibility = System.Windows.Visibility.Visible;
                cbKindOfQuick.Visibility = System.Windows.Visibility.Hidden;
    
            }
#endregion

#region 기타업무
            else if (cbWorkType.SelectedIndex == 2 || cbWorkType.SelectedIndex == 5 || cbWorkType.SelectedIndex == 6)
            {
                bGetInfo.Visibility = System.Windows.Visibility.Visible;
                lCcName.Visibility = System.Windows.Visibility.Visible;
                label3.Visibility = System.Windows.Visibility.Visible;
                cbKindOfDrive.Visibility = System.Windows.Visibility.Hidden;
                cbKindOfQuick.Visibility = System.Windows.Visibility.Hidden;
            }
#endregion
        }

        private void bSetIPhoneInfo_Click(object sender, RoutedEventArgs e)
        {
            // Opens a new non-modal window on every click; earlier ones stay open.
            InternetPhoneInfo _ipi = new InternetPhoneInfo();
            _ipi.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _ipi.Show();
        }

        private void bMonitorRestart_Click(object sender, RoutedEventArgs e)
        {
            MainWindow _parent = (MainWindow)Application.Current.MainWindow;
            // Delegates to MainWindow.startTelManagerWorker. The button is enabled only while the
            // monitor handlers allow it.
            _parent.startTelManagerWorker();
        }

        private void cb070LoginType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only login type index 1 enables the phone number box. The number is still saved
            // whichever type is selected.
            if( cb070LoginType.SelectedIndex == 1 )
            {
                tb070TelNo.IsEnabled = true;
                tb070TelNo.Foreground = Brushes.White;
            }
            else
            {
                tb070TelNo.IsEnabled = false;
                tb070TelNo.Foreground = Brushes.DarkGray;
            }            
        }

        private void cb070LoginType_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void cbRejectType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Type 1 needs no group number, matching bSave_Click, which requires the group only
            // for type 0.
            if ( cbRejectType.SelectedIndex == 1)
            {
                tbTelRejectGroup.IsEnabled = false;
                tbTelRejectGroup.Foreground = Brushes.DarkGray;

            }
            else
            {
                tbTelRejectGroup.IsEnabled = true;
                tbTelRejectGroup.Foreground = Brushes.White;
    
            }
        }

        private void cbPBXConnectType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A connection type change re-applies the field layout through SetTransDiv.
            SetTransDiv();
        }

        private void cbTelLineType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The line type does not affect SetTransDiv's result; the call re-applies the layout
            // for the current connection type.
            SetTransDiv();
        }



        /// <summary>
        /// 환경설정 항목받기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeSettingList_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Shows the group boxes for the selected tree item. Every group is hidden first, so an
            // unrecognised header leaves the panel empty.
            TreeView _tree = sender as TreeView;
            if (_tree == null)
                return;

            
            string _parentHeaderText = string.Empty;
            string _headerText = string.Empty;

            // Nothing runs until all nine group fields are set, so a selection change that arrives
            // before the controls exist does nothing.
            if (Group_CompanyInfo == null || Group_IPSetting == null || Group_PBXInfo == null 
                || Group_CIDDevicInfo == null || Group_BaseSetting == null || Group_IPhoneSetup == null 
                || Group_KTOpenAPISetup == null || Group_LGOpenAPISetup == null || Group_TAPI == null ) 
                return;


            Group_CompanyInfo.Visibility = System.Windows.Visibility.Hidden;
            Group_IPSetting.Visibility = System.Windows.Visibility.Hidden;
            Group_PBXInfo.Visibility = System.Windows.Visibility.Hidden;
            Group_CIDDevicInfo.Visibility = System.Windows.Visibility.Hidden;
            Group_BaseSetting.Visibility = System.Windows.Visibility.Hidden;
            Group_IPhoneSetup.Visibility = System.Windows.Visibility.Hidden;
            Group_KTOpenAPISetup.Visibility = System.Windows.Visibility.Hidden;
            Group_LGOpenAPISetup.Visibility = System.Windows.Visibility.Hidden;
            Group_TAPI.Visibility = System.Windows.Visibility.Hidden;
            bSetIPhoneInfo.Visibility = System.Windows.Visibility.Hidden;
            
            // Depth decides the lookup. A root item matches "기본설정" or "장치설정"; a second-level item
            // matches only under "장치설정"; an item at the third level or deeper matches on its own
            // header, whatever its parents are.
            TreeViewItem _tvi = e.NewValue as TreeViewItem;
            TreeViewItem _parent = _tvi.Parent as TreeViewItem;

            // 부모 여부
            if (_parent == null)
            {
                _headerText = _tvi.Header.ToString();

                if (_headerText.Equals("기본설정"))
                {
                    Group_CompanyInfo.Visibility = System.Windows.Visibility.Visible;
                    Group_IPSetting.Visibility = System.Windows.Visibility.Visible;
                    Group_BaseSetting.Visibility = System.Windows.Visibility.Visible;
                }
                else if (_headerText.Equals("장치설정"))
                {
                    // Root "장치설정" shows the same groups as its "전화교환기(키폰)" child.
                    Group_PBXInfo.Visibility = System.Windows.Visibility.Visible;
                    Group_TAPI.Visibility = System.Windows.Visibility.Visible;
                }
                else
                    return;

            }
            else
            {
                _headerText = _tvi.Header.ToString();
                _parentHeaderText = _parent.Header.ToString();

                TreeViewItem _parentOfParent = _parent.Parent as TreeViewItem;

                if (_parentOfParent == null)
                {
                    if (_parentHeaderText.Equals("장치설정"))
                    {

                        if (_headerText.Equals("전화교환기(키폰)"))
                        {
                            Group_PBXInfo.Visibility = System.Windows.Visibility.Visible;
                            Group_TAPI.Visibility = System.Windows.Visibility.Visible;
                        }
                        else if (_headerText.Equals("CID장치"))
                        {
                            Group_CIDDevicInfo.Visibility = System.Windows.Visibility.Visible;
                        }
                        else if (_headerText.Equals("인터넷전화"))
                        {
                            Group_IPhoneSetup.Visibility = System.Windows.Visibility.Visible;
                            // The internet-phone item also reveals the button that opens
                            // InternetPhoneInfo; the hide step above turns that button off for
                            // every other item.
                            bSetIPhoneInfo.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                            return;
                    }
                }
                else
                {
                    // Third-level headers each pick one OpenAPI group. One recognised header shows
                    // nothing, and any other header returns with everything hidden.
                    if (_headerText.Equals("LG070"))
                    {
                        Group_LGOpenAPISetup.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (_headerText.Equals("KT070"))
                    {
                        Group_KTOpenAPISetup.Visibility = System.Windows.Visibility.Visible;
                    }
                    else if (_headerText.Equals("KT고급형"))
                    { }
                    else
                        return;


                }
            }
            
        }

        private void cb070LoginType_DropDownOpened(object sender, EventArgs e)
        {
        }





    }
}
