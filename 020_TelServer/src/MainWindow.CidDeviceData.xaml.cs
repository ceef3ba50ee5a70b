/*
 * Parses caller-ID frames from several phone systems and caller-ID boxes into a caller number, a
 * line and a division number, then records them. Each parser treats a ring event by calling
 * InsertTelToday and a pickup event by calling UpdateTelToday and then SaveData. SaveData
 * normalizes the number, updates the monitor, sends a CMD_PICKUP message and stores the
 * connection. CidMachineSaveData reads a serial port and hands the text to the parser for the
 * configured device. Shared settings (_telType, _divLength, _DivAddNum) steer the parsing, and the
 * pending-call lists (SmdrCallInfoList, TelInfoList, listSi415lPhoneTemp) let a later pickup frame
 * find data kept from the ring frame.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Ports;
using System.Net.Json;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Xml.Linq;

namespace TelServer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Handles three frame kinds, chosen by the leading control characters: a double ACK
        /// (pickup), a BEL (ring), and a single ACK that is handled only when _telType is "PRI_LG".
        /// The double-ACK test must come before the single-ACK test, because a double-ACK frame
        /// also starts with one ACK. A missing marker gives IndexOf -1, which makes Substring or
        /// int.Parse throw; the catch logs this and the frame is dropped.
        /// </summary>
        private void SaveDataLDK(string sData)
        {
            string sLine = string.Empty;
            string sDiv = string.Empty;
            string sCid = string.Empty;
            int iDiv = 0;

            try
            {
                int iPos = 0;
                if (sData.StartsWith("\u0006\u0006")) //전화 수신
                {
                    iPos = sData.IndexOf("\u0006\u0006", 0);
                    if (iPos >= 0)
                    {
                        // "->" comes before the trailing line number, and the first " : " comes
                        // before the caller field.
                        int iPosLineStart = sData.IndexOf("->", 0);
                        int iPosCidStart = sData.IndexOf(" : ", 0);
                        bool isLineDebug = true;

                        // A gap of under 16 characters between " : " and "->" means the caller
                        // field carries no division prefix. For example, " : " at index 10 and
                        // "->" at 22 give a gap of 12, so isLineDebug is false and the division is
                        // read from just after the ACK pair instead.
                        if (iPosLineStart - iPosCidStart < 16)
                        {
                            isLineDebug = false;
                        }

                        // The line is all the text after "->", trimmed.
                        sLine = sData.Substring(iPosLineStart + 2, sData.Length - (iPosLineStart + 2)).Trim();

                        int iPosDivStart = sData.IndexOf("(", 0);
                        int iPosDivStop = sData.IndexOf(")", 0);

                        // A second " : " together with a pair of parentheses marks the layout
                        // where the caller sits between the two " : " markers and the division
                        // sits inside the parentheses.
                        int iPosCidStop = sData.IndexOf(" : ", iPosCidStart + 1);

                        if (iPosDivStart >= 0 && iPosDivStop >= 0 && iPosCidStop >= 0)
                        {
                            sCid = sData.Substring(iPosCidStart + 3, iPosCidStop - (iPosCidStart + 3)).Trim();
                            sDiv = sData.Substring(iPosDivStart + 1, iPosDivStop - (iPosDivStart + 1)).Trim();

                            // A caller longer than 11 characters is taken to start with a division
                            // prefix, and that prefix replaces the division from the parentheses.
                            // For example, with _divLength 2, "1234567890123" gives sDiv "12" and
                            // sCid "34567890123".
                            if (sCid.Length > 11) { sDiv = sCid.Substring(0, _divLength); sCid = sCid.Substring(_divLength, sCid.Length - _divLength); }
                        }
                        else
                        {
                            if (isLineDebug)
                            {
                                // Prefixed layout: the first _divLength characters after " : " are
                                // the division. The caller runs from there up to the character
                                // just before "->".
                                sCid = sData.Substring(iPosCidStart + 3 + _divLength, iPosLineStart - 1 - (iPosCidStart + 3 + _divLength)).Trim();
                                sDiv = sData.Substring(iPosCidStart + 3, _divLength).Trim();
                            }
                            else
                            {
                                // The length iPosLineStart - 1 - start stops one character before
                                // "->", so the character in front of the arrow is left out.
                                sCid = sData.Substring(iPosCidStart + 3, iPosLineStart - 1 - (iPosCidStart + 3)).Trim();
                                sDiv = sData.Substring(iPos + 2, _divLength).Trim();
                            }
                        }

                        sCid = mUtil.trimNoNumber(sCid);

                        // NumberStyles.Number allows surrounding whitespace and a sign. A
                        // non-numeric division throws here, before any record is written.
                        iDiv = int.Parse(sDiv, System.Globalization.NumberStyles.Number);

                        // A rejected number ends processing with nothing recorded and no monitor
                        // output.
                        if (isRejectPhoneNum(sCid))
                        {
                            return;
                        }

                        // The BEL branch inserts a record only in NORMAL mode. Here the pickup
                        // frame inserts only when _telType is "PRI" or the line is "0".
                        if (_telType.Equals("PRI") || sLine.Equals("0")) InsertTelToday(sCid.Trim(), "" + (_DivAddNum + iDiv));

                        // UpdateTelToday gets the raw division, while InsertTelToday and SaveData
                        // get it offset by _DivAddNum. With iDiv 3 and _DivAddNum 100, those are
                        // "3" and "103".
                        string sTelSeqNo = UpdateTelToday(sCid, sLine, "" + iDiv);
                        string sDivAddNum = string.Format("{0}", _DivAddNum + iDiv);

                        // Of the calls to SaveData in this file, only this one passes a machine
                        // type ("LG_LDK").
                        SaveData(true, sLine, sCid, sDivAddNum, sTelSeqNo, "LG_LDK");
                    }
                }
                else if (sData.StartsWith("\u0007")) //벨울림
                {
                    int iBEL = sData.IndexOf("\u0007", 0);
                    if (iBEL >= 0)
                    {
                        // Ring frame: the _divLength characters right after the BEL are the
                        // division, and everything after the first " : " is the caller.
                        sDiv = sData.Substring(iBEL + 1, _divLength);
                        iDiv = int.Parse(sDiv, System.Globalization.NumberStyles.Number);

                        int iPosCidStart = sData.IndexOf(" : ", 0);
                        sCid = mUtil.trimNoNumber(sData.Substring(iPosCidStart + 3, sData.Length - (iPosCidStart + 3)));
                        if (isRejectPhoneNum(sCid))
                        {
                            return;
                        }

                        // Only NORMAL mode records a ring. Other modes parse the frame and check
                        // the reject list, then do nothing else with it.
                        if (_telType.Equals("NORMAL"))
                        {
                            InsertTelToday(sCid.Trim(), "" + (iDiv + _DivAddNum));

                            showMonitor(string.Format("Calling : {0} [{1}]", sCid, _DivAddNum + iDiv));
                        }
                    }
                }
                else if (sData.StartsWith("\u0006") && _telType.Equals("PRI_LG"))
                {
                    iPos = sData.IndexOf("\u0006", 0);
                    if (iPos >= 0)
                    {
                        int iPosLineStart = sData.IndexOf("->", 0);
                        int iPosCidStart = sData.IndexOf(" : ", 0);

                        sLine = sData.Substring(iPosLineStart + 2, sData.Length - (iPosLineStart + 2)).Trim();
                        // The prefixed layout is parsed first. When parentheses and a second " : "
                        // are present, the block below replaces both values.
                        sCid = sData.Substring(iPosCidStart + 3 + _divLength, iPosLineStart - 1 - (iPosCidStart + 3 + _divLength)).Trim();
                        sDiv = sData.Substring(iPosCidStart + 3, _divLength).Trim();

                        int iPosDivStart = sData.IndexOf("(", 0);
                        int iPosDivStop = sData.IndexOf(")", 0);

                        int iPosCidStop = sData.IndexOf(" : ", iPosCidStart + 1);

                        if (iPosDivStart >= 0 && iPosDivStop >= 0 && iPosCidStop >= 0)
                        {
                            sCid = sData.Substring(iPosCidStart + 3, iPosCidStop - (iPosCidStart + 3)).Trim();
                            sDiv = sData.Substring(iPosDivStart + 1, iPosDivStop - (iPosDivStart + 1)).Trim();

                            if (sCid.Length > 11) { sDiv = sCid.Substring(0, _divLength); sCid = sCid.Substring(_divLength, sCid.Length - _divLength); }
                        }

                        sCid = mUtil.trimNoNumber(sCid);

                        iDiv = int.Parse(sDiv, System.Globalization.NumberStyles.Number);

                        // The parsed fields go to the monitor before the reject check, so rejected
                        // calls still show up here.
                        showMonitor(string.Format("sCid:{0}, sDiv:{1}, iDiv:{2}, sLine:{3}", sCid, sDiv, iDiv, sLine));
                        if (isRejectPhoneNum(sCid))
                        {
                            return;
                        }

                        InsertTelToday(sCid.Trim(), "" + (iDiv + _DivAddNum));

                        showMonitor(string.Format("Calling : {0} [{1}]", sCid, _DivAddNum + iDiv));
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is logged under this method's name with no frame text, so the
                // failing input is not kept.
                mUtil.SaveErrorLog("SaveDataLDK", ex.Message);
            }
        }

        /// <summary>
        /// Uses the same three-branch frame parsing and the same rules as SaveDataLDK. The only
        /// differences are that SaveData is called without a machine type and that errors are
        /// logged under a different tag.
        /// </summary>
        private void SaveDataBSTEL(string sData)
        {
            string sLine = "";
            string sDiv = "";
            string sCid = "";
            int iDiv = 0;

            try
            {
                int iPos = 0;
                if (sData.StartsWith("\u0006\u0006")) //전화 수신
                {
                    iPos = sData.IndexOf("\u0006\u0006", 0);
                    if (iPos >= 0)
                    {
                        int iPosLineStart = sData.IndexOf("->", 0);
                        int iPosCidStart = sData.IndexOf(" : ", 0);
                        bool isLineDebug = true;

                        // Same rule as SaveDataLDK: a gap under 16 characters between " : " and
                        // "->" means there is no division prefix in the caller field.
                        if (iPosLineStart - iPosCidStart < 16)
                        {
                            isLineDebug = false;
                        }

                        sLine = sData.Substring(iPosLineStart + 2, sData.Length - (iPosLineStart + 2)).Trim();

                        int iPosDivStart = sData.IndexOf("(", 0);
                        int iPosDivStop = sData.IndexOf(")", 0);

                        int iPosCidStop = sData.IndexOf(" : ", iPosCidStart + 1);

                        if (iPosDivStart >= 0 && iPosDivStop >= 0 && iPosCidStop >= 0)
                        {
                            sCid = sData.Substring(iPosCidStart + 3, iPosCidStop - (iPosCidStart + 3)).Trim();
                            sDiv = sData.Substring(iPosDivStart + 1, iPosDivStop - (iPosDivStart + 1)).Trim();

                            // A caller longer than 11 characters loses its first _divLength
                            // characters, and these become the division.
                            if (sCid.Length > 11) { sDiv = sCid.Substring(0, _divLength); sCid = sCid.Substring(_divLength, sCid.Length - _divLength); }
                        }
                        else
                        {
                            if (isLineDebug)
                            {
                                sCid = sData.Substring(iPosCidStart + 3 + _divLength, iPosLineStart - 1 - (iPosCidStart + 3 + _divLength)).Trim();
                                sDiv = sData.Substring(iPosCidStart + 3, _divLength).Trim();
                            }
                            else
                            {
                                sCid = sData.Substring(iPosCidStart + 3, iPosLineStart - 1 - (iPosCidStart + 3)).Trim();
                                sDiv = sData.Substring(iPos + 2, _divLength).Trim();
                            }
                        }

                        sCid = mUtil.trimNoNumber(sCid);

                        iDiv = int.Parse(sDiv, System.Globalization.NumberStyles.Number);
                        if (isRejectPhoneNum(sCid))
                        {
                            return;
                        }

                        // As in SaveDataLDK, the pickup inserts only for "PRI" or line "0", and
                        // the ring branch inserts only for "NORMAL".
                        if (_telType.Equals("PRI") || sLine.Equals("0")) InsertTelToday(sCid.Trim(), "" + (_DivAddNum + iDiv));

                        // UpdateTelToday gets the raw division. SaveData gets the division plus
                        // _DivAddNum.
                        string sTelSeqNo = UpdateTelToday(sCid, sLine, "" + iDiv);
                        string sDivAddNum = string.Format("{0}", _DivAddNum + iDiv);

                        SaveData(true, sLine, sCid, sDivAddNum, sTelSeqNo);
                    }
                }
                else if (sData.StartsWith("\u0007")) //벨울림
                {
                    // Ring frame: division directly after the BEL, caller after the first " : ".
                    int iBEL = sData.IndexOf("\u0007", 0);
                    if (iBEL >= 0)
                    {
                        sDiv = sData.Substring(iBEL + 1, _divLength);
                        iDiv = int.Parse(sDiv, System.Globalization.NumberStyles.Number);

                        int iPosCidStart = sData.IndexOf(" : ", 0);
                        sCid = mUtil.trimNoNumber(sData.Substring(iPosCidStart + 3, sData.Length - (iPosCidStart + 3)));
                        if (isRejectPhoneNum(sCid))
                        {
                            return;
                        }

                        if (_telType.Equals("NORMAL"))
                        {
                            InsertTelToday(sCid.Trim(), "" + (iDiv + _DivAddNum));

                            showMonitor(string.Format("Calling : {0} [{1}]", sCid, _DivAddNum + iDiv));
                        }
                    }
                }
                else if (sData.StartsWith("\u0006") && _telType.Equals("PRI_LG"))
                {
                    iPos = sData.IndexOf("\u0006", 0);
                    if (iPos >= 0)
                    {
                        int iPosLineStart = sData.IndexOf("->", 0);
                        int iPosCidStart = sData.IndexOf(" : ", 0);

                        sLine = sData.Substring(iPosLineStart + 2, sData.Length - (iPosLineStart + 2)).Trim();
                        // PRI_LG single-ACK frame: the prefixed layout is read first and may be
                        // overridden by the parenthesized layout below.
                        sCid = sData.Substring(iPosCidStart + 3 + _divLength, iPosLineStart - 1 - (iPosCidStart + 3 + _divLength)).Trim();
                        sDiv = sData.Substring(iPosCidStart + 3, _divLength).Trim();

                        int iPosDivStart = sData.IndexOf("(", 0);
                        int iPosDivStop = sData.IndexOf(")", 0);

                        int iPosCidStop = sData.IndexOf(" : ", iPosCidStart + 1);

                        if (iPosDivStart >= 0 && iPosDivStop >= 0 && iPosCidStop >= 0)
                        {
                            sCid = sData.Substring(iPosCidStart + 3, iPosCidStop - (iPosCidStart + 3)).Trim();
                            sDiv = sData.Substring(iPosDivStart + 1, iPosDivStop - (iPosDivStart + 1)).Trim();

                            if (sCid.Length > 11) { sDiv = sCid.Substring(0, _divLength); sCid = sCid.Substring(_divLength, sCid.Length - _divLength); }
                        }

                        sCid = mUtil.trimNoNumber(sCid);

                        iDiv = int.Parse(sDiv, System.Globalization.NumberStyles.Number);

                        showMonitor(string.Format("sCid:{0}, sDiv:{1}, iDiv:{2}, sLine:{3}", sCid, sDiv, iDiv, sLine));
                        if (isRejectPhoneNum(sCid))
                        {
                            return;
                        }

                        // The call is recorded at this frame with no pickup step in this branch.
                        InsertTelToday(sCid.Trim(), "" + (iDiv + _DivAddNum));

                        showMonitor(string.Format("Calling : {0} [{1}]", sCid, _DivAddNum + iDiv));
                    }
                }
            }
            catch (Exception ex)
            {
                mUtil.SaveErrorLog("SaveDataIPPBX", ex.Message);
            }
        }

        /// <summary>
        /// A buffer holding more than one "no CID name" is treated as several records joined
        /// together. Splitting on "CID name" removes that text, so "A no CID name B no CID name"
        /// becomes "A no " and " B no " (the empty tail is dropped). Each piece keeps its "no" for
        /// SaveDataSamsung to anchor on. With one match or none, the whole buffer is passed on
        /// unchanged.
        /// </summary>
        private void SaveDataSamsungPre(string sData)
        {
            Regex rec = new Regex("no CID name");
            int matchCount = rec.Matches(sData, 0).Count;

            if (matchCount > 1)
            {
                string[] sTemp = sData.Split(new string[] { "CID name" }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < sTemp.Length; i++)
                {
                    SaveDataSamsung(sTemp[i]);
                }
            }
            else
            {
                SaveDataSamsung(sData);
            }
        }

        /// <summary>
        /// Parses a fixed-column SMDR record. Records of 100 characters or fewer are ignored. The
        /// status is a space-padded token, and a token counts only when found past index 40;
        /// IndexOf returns -1 when the token is missing, which fails that test. The other fields
        /// are read at fixed offsets from the token: line at -38 and extension at -28, both 4
        /// characters wide. The caller is a 21-character window ending at an anchor.
        /// </summary>
        private void SaveDataSamsung(string sData)
        {
            string sCID = string.Empty;
            string sLine = string.Empty;
            string sDiv = string.Empty;
            string sExten = string.Empty;

            if (sData.Length > 100)
            {
                int iPos_IA = 0;
                int iPos_A = 0;
                int iPos_RI = 0;
                int iPos_I = 0;
                int iPos_TS = 0;
                int iPos_T = 0;
                int iPos_O = 0;
                int iPos_IE = 0;
                int iPos_RE = 0;
                int iPos_IR = 0;
                int iPos_iPECS = 0;

                iPos_IA = sData.IndexOf(" IA ", 0);
                iPos_A = sData.IndexOf(" A  ", 0);
                iPos_RI = sData.IndexOf(" RI ", 0);
                iPos_I = sData.IndexOf(" I ", 0);
                iPos_TS = sData.IndexOf(" TS ", 0);
                iPos_T = sData.IndexOf(" T ", 0);
                iPos_O = sData.IndexOf(" O ", 0);
                iPos_IE = sData.IndexOf(" IE ", 0);
                iPos_RE = sData.IndexOf(" RE ", 0);
                iPos_IR = sData.IndexOf(" IR ", 0);

                // The caller anchor is the first "iPECS" when present, otherwise the first "no".
                // This is why SaveDataSamsungPre keeps the "no" at the end of each piece.
                if (!sData.Contains("iPECS"))
                {
                    iPos_iPECS = sData.IndexOf("no", 0);
                }
                else
                {
                    iPos_iPECS = sData.IndexOf("iPECS", 0);
                }

                iPos_A = sData.IndexOf(" A  ", 0);
                // An "A" record deletes the extension's pending entry, records the abandoned call
                // and passes CallDiv.Abandoned to SavaConnectCntData. There is no return, so the
                // IA/other/IR checks below still run on the same record.
                if (iPos_A > 40)
                {
                    if (iPos_iPECS < 0)
                    {
                        return;
                    }
                    sLine = sData.Substring(iPos_A + 4, _divLength).Trim();
                    // The window starts 20 characters before the anchor and includes the anchor's
                    // first character. An anchor at 120 gives characters 100 to 120.
                    sCID = sData.Substring(iPos_iPECS - 20, 21).Trim();

                    sCID = mUtil.trimNoNumber(sCID);
                    sExten = sData.Substring(iPos_A - 28, 4).Trim();
                    SmdrCallInfoList.Del(sExten);

                    SavaAbandonData(sCID, sLine);
                    SavaConnectCntData(CallDiv.Abandoned);
                }

                if (iPos_IA > 40)
                {
                    string temp = string.Empty;
                    // When no anchor was found, the text from column 104 to the end becomes the
                    // anchor if it is longer than 8 characters. Otherwise the record is dropped.
                    temp = sData.Substring(104, sData.Length - 104);
                    if (iPos_iPECS < 0)
                    {
                        if (!temp.Equals("") && temp.Length > 8)
                        {
                            iPos_iPECS = sData.IndexOf(temp);
                        }
                        else
                        {
                            return;
                        }
                    }                    

                    // When the 4 characters after the IA token are not blank, the division is read
                    // from there (_divLength wide). When they are blank, the division comes from
                    // the extension column at -28.
                    bool isTypeNotExist = true;
                    if (sData.Substring(iPos_IA + 4, 4).Trim().Length == 0)
                    {
                        isTypeNotExist = false;
                    }

                    sLine = sData.Substring(iPos_IA - 38, 4).Trim();
                    if (!isTypeNotExist)
                    {
                        sDiv = sData.Substring(iPos_IA - 28, 4).Trim();
                    }
                    else
                    {
                        sDiv = sData.Substring(iPos_IA + 4, _divLength).Trim();
                    }
                    sCID = sData.Substring(iPos_iPECS - 20, 21).Trim();
                    sCID = mUtil.trimNoNumber(sCID);

                    // A caller of 2 characters or fewer after trimming is ignored.
                    if (sCID.Length > 2)
                    {
                        if (isRejectPhoneNum(sCID))
                        {
                            return;
                        }

                        sExten = sData.Substring(iPos_IA - 28, 4).Trim();
                        // An extension with no pending entry (no IR record was seen for it) is
                        // inserted now. Either way the call is then updated, saved as picked up,
                        // and removed from the pending list.
                        SmdrCallInfo nCallInfo = SmdrCallInfoList.GetCallInfo(sExten);
                        if (nCallInfo == null)
                        {
                            SmdrCallInfo info = new SmdrCallInfo(sLine, sExten, sCID, sDiv);
                            SmdrCallInfoList.Add(info);
                            InsertTelToday(sCID.Trim(), "" + (_DivAddNum + int.Parse(sDiv)));
                        }

                        // int.Parse strips leading zeros, so a division of "07" reaches
                        // UpdateTelToday as "7".
                        string sTelSeqNo = UpdateTelToday(sCID, sLine, int.Parse(sDiv).ToString());
                        string sDivAddNum = string.Format("{0}", _DivAddNum + int.Parse(sDiv));
                        
                        SaveData(true, sLine, sCID, sDivAddNum, sTelSeqNo);

                        SmdrCallInfoList.Del(sExten);
                    }
                }
                else if (iPos_RI > 40 || iPos_I > 40 || iPos_TS > 40 || iPos_T > 40 || iPos_O > 40 || iPos_IE > 40 || iPos_RE > 40)
                {
                    if (iPos_RI > 40)
                    {
                        sExten = sData.Substring(iPos_RI - 28, 4).Trim();
                    }
                    else if (iPos_I > 40)
                    {
                        sExten = sData.Substring(iPos_I - 28, 4).Trim();
                    }
                    else if (iPos_TS > 40)
                    {
                        sExten = sData.Substring(iPos_TS - 28, 4).Trim();
                    }
                    else if (iPos_T > 40)
                    {
                        sExten = sData.Substring(iPos_T - 28, 4).Trim();
                    }
                    else if (iPos_O > 40)
                    {
                        sExten = sData.Substring(iPos_O - 28, 4).Trim();
                    }
                    else if (iPos_IE > 40)
                    {
                        sExten = sData.Substring(iPos_IE - 28, 4).Trim();
                    }
                    else if (iPos_RE > 40)
                    {
                        sExten = sData.Substring(iPos_RE - 28, 4).Trim();
                    }

                    SmdrCallInfoList.Del(sExten);
                    return;
                }
                else if (iPos_IR > 40)
                {
                    if (iPos_iPECS < 0)
                    {
                        string temp = string.Empty;
                        temp = sData.Substring(104, sData.Length - 104);
                        if (!temp.Equals("") && temp.Length > 8)
                        {
                            iPos_iPECS = sData.IndexOf(temp);
                        }
                        else
                        {
                            return;
                        }
                    }

                    bool isTypeNotExist = true;
                    if (sData.Substring(iPos_IR + 4, 4).Trim().Length == 0)
                    {
                        isTypeNotExist = false;
                    }

                    sLine = sData.Substring(iPos_IR - 38, 4).Trim();
                    if (!isTypeNotExist)
                    {
                        sDiv = sData.Substring(iPos_IR - 28, 4).Trim();
                    }
                    else
                    {
                        sDiv = sData.Substring(iPos_IR + 4, _divLength).Trim();
                    }
                    sCID = sData.Substring(iPos_iPECS - 20, 21).Trim();
                    sCID = mUtil.trimNoNumber(sCID);

                    sExten = sData.Substring(iPos_IR - 28, 4).Trim();

                    if (sCID.Length > 2)
                    {
                        SmdrCallInfo info = new SmdrCallInfo(sLine, sExten, sCID, sDiv);
                        SmdrCallInfoList.Add(info);
                        InsertTelToday(sCID.Trim(), "" + (_DivAddNum + int.Parse(sDiv)));
                        // The monitor shows the raw division, while InsertTelToday gets the
                        // division plus _DivAddNum.
                        showMonitor(string.Format("Calling : {0} [{1}]", sCID, sDiv));
                    }
                }
            }
        }

        /// <summary>
        /// Parses a pipe-separated frame. "R" means ring: [1] division, [2] caller. "P" means
        /// pickup: [1] division, [2] caller, [3] line. The division is passed unchanged, with no
        /// _DivAddNum. There is no try block, so a frame with too few fields throws out to the
        /// caller.
        /// </summary>
        private void SaveDataCustome(string sData)
        {
            string[] sTemp = sData.Split('|');

            string sType = sTemp[0];
            string sLine = string.Empty;
            string sDiv = string.Empty;
            string sCid = string.Empty;

            if (sType.Equals("R"))
            {
                sDiv = sTemp[1];
                sCid = sTemp[2];

                InsertTelToday(sCid, sDiv);

                showMonitor(string.Format("Calling : {0} [{1}]", sCid, sDiv));
            }
            else if (sType.Equals("P"))
            {
                sLine = sTemp[3];
                sDiv = sTemp[1];
                sCid = sTemp[2];

                string sTelSeqNo = UpdateTelToday(sCid, sLine, sDiv);
                SaveData(true, sLine, sCid, sDiv, sTelSeqNo);
            }
        }

        /// <summary>
        /// Fields are cut between the space positions returned by mUtil.IndexOfnTH: line between
        /// indexes 0 and 1, a 2-character type after 4, division between 5 and 6, and caller
        /// between 6 and 7. Frames of 40 characters or fewer are ignored.
        /// </summary>
        private void SaveDataNKT(string sData)
        {
            string sLine = "";
            string sDiv = "";
            string sCid = "";

            if (sData.Length > 40)
            {
                string sType = sData.Substring(mUtil.IndexOfnTH(sData, " ", 4) + 1, 2).Trim();
                sLine = sData.Substring(mUtil.IndexOfnTH(sData, " ", 0) + 1, mUtil.IndexOfnTH(sData, " ", 1) - (mUtil.IndexOfnTH(sData, " ", 0) + 1)).Trim();

                sDiv = sData.Substring(mUtil.IndexOfnTH(sData, " ", 5) + 1, mUtil.IndexOfnTH(sData, " ", 6) - (mUtil.IndexOfnTH(sData, " ", 5) + 1)).Trim();
                sCid = sData.Substring(mUtil.IndexOfnTH(sData, " ", 6) + 1, mUtil.IndexOfnTH(sData, " ", 7) - (mUtil.IndexOfnTH(sData, " ", 6) + 1)).Trim();

                sCid = mUtil.trimNoNumber(sCid);

                // IR (ring) inserts only in NORMAL mode and only for a caller longer than 2
                // characters.
                if (sType.Equals("IR")) //전화 수신
                {
                    if (sCid.Length > 2 && _telType.Equals("NORMAL"))
                    {
                        InsertTelToday(sCid.Trim(), "" + (_DivAddNum + int.Parse(sDiv)));

                        showMonitor(string.Format("Calling : {0} [{1}]", sCid, sDiv));
                    }
                }
                else if (sType.Equals("IA")) //전화 연결
                {
                    if (sCid.Length > 2)
                    {
                        string sTelSeqNo = string.Empty;
                        string sDivAddNum = string.Empty;

                        // On IA, PRI mode inserts and saves in one step. NORMAL mode only updates
                        // and saves, because its insert happened on IR. Any other _telType does
                        // nothing.
                        if (_telType.Equals("PRI"))
                        {
                            InsertTelToday(sCid.Trim(), "" + (_DivAddNum + int.Parse(sDiv)));
                            showMonitor(string.Format("Calling : {0} [{1}]", sCid, sDiv));
                            
                            // UpdateTelToday gets the division string as parsed, without int.Parse
                            // normalization.
                            sTelSeqNo = UpdateTelToday(sCid, sLine, sDiv);
                            sDivAddNum = string.Format("{0}", _DivAddNum + int.Parse(sDiv));
                            SaveData(true, sLine, sCid, sDivAddNum, sTelSeqNo);
                        }
                        else if (_telType.Equals("NORMAL"))
                        {
                            sTelSeqNo = UpdateTelToday(sCid, sLine, sDiv);
                            sDivAddNum = string.Format("{0}", _DivAddNum + int.Parse(sDiv));
                            SaveData(true, sLine, sCid, sDivAddNum, sTelSeqNo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Division numbers here are offset by the slotDivAddNum argument, not by _DivAddNum. For
        /// example, slot 10 and line digit 3 give division 13. The line is the single character at
        /// index 1.
        /// </summary>
        private void SaveDataSeeID4(int slotDivAddNum, string sData)
        {
            string sLine = string.Empty;
            string sCid = string.Empty;
            int iDiv = 0;

            try
            {
                // A frame longer than 16 characters is a ring. The caller is everything from index
                // 15 with all non-digits removed. The caller is stored in TelInfoList under the
                // line, so the pickup frame can find it.
                if (sData.Length > 16)
                {
                    sLine = sData.Substring(1, 1);
                    iDiv = slotDivAddNum + int.Parse(sLine);
                    sCid = Regex.Replace(sData.Substring(15), @"\D", "");

                    TelInfo nTelInfo = new TelInfo();
                    nTelInfo._Num = sLine;
                    nTelInfo._Cid = sCid;

                    TelInfoList.Add(nTelInfo);

                    InsertTelToday(sCid, iDiv.ToString());

                    showMonitor(string.Format("Calling : {0} [{1}]", sCid, iDiv));
                }
                else if ((sData.Length > 0 && sData.Length <= 23) && sData.Substring(2, 1).Equals("h"))
                {
                    sLine = sData.Substring(1, 1);
                    iDiv = slotDivAddNum + int.Parse(sLine);

                    // The caller comes from the ring stored for this line. A line with no stored
                    // caller of more than 2 characters skips saving.
                    sCid = TelInfoList.GetCid(sLine);
                    if (sCid.Length > 2)
                    {
                        string sTelSeqNo = UpdateTelToday(sCid, sLine, iDiv.ToString());
                        string sDivAddNum = string.Format("{0}", iDiv);
                        SaveData(true, sLine, sCid, sDivAddNum, sTelSeqNo);
                    }

                    // The line's entry is removed whether or not the call was saved.
                    TelInfoList.Remove(sLine);
                }
            }
            catch (Exception ex)
            {
                mUtil.showMessageBox(string.Format("SeeID4 오류\r\n - {0}", ex.Message), "오류");
            }
        }
        
        /// <summary>
        /// Runs only when the port has unread bytes, and reads the frame in the way the selected
        /// MACHINE needs. Exceptions from reads or parsing go to the monitor and the error log.
        /// </summary>
        private void CidMachineSaveData(MACHINE machine, SerialPort port, int divAddNum)
        {
            try
            {
                if (port.BytesToRead > 0)
                {
                    mUtil.SaveCallLog("[" + DateTime.Now.ToLongTimeString() + "] port.BytesToRead : " + port.BytesToRead.ToString());
                    string sData = string.Empty;

                    switch (machine)
                    {
                        case MACHINE.CID_PLUS_02S:
                            sData = port.ReadLine();
                            SaveDataCidPlus02S(divAddNum, sData);
                            break;

                        case MACHINE.BOORMI:
                            // BOORMI data arrives in pieces. Bytes are appended to BurmiData at
                            // _iPos, and _iPos carries over between calls until the last byte
                            // received is one of four terminator values.
                            int iReadCnt = port.Read(BurmiData, _iPos, port.BytesToRead);
                            _iPos += iReadCnt;

                            // Each terminator selects a frame kind from 1 to 4 and a bias of 0,
                            // 64, 128 or 192, which is subtracted from every nonzero byte. After
                            // the subtraction the terminator itself becomes 31 in every case; for
                            // example, 95 - 64 = 31.
                            if (BurmiData[_iPos - 1] == 31)
                            {
                                _iPos = 0;
                                // The text is decoded from byte 1 to the end of the buffer,
                                // including any unused zero bytes. The buffer is then replaced by
                                // a fresh 20-byte array, and _iPos is reset to 0.
                                sData = System.Text.Encoding.Default.GetString(BurmiData, 1, BurmiData.Length - 1);
                                SaveDataBurmi(divAddNum, 1, sData);
                                BurmiData = new byte[20];
                            }
                            else if (BurmiData[_iPos - 1] == 95)
                            {
                                _iPos = 0;
                                for (int i = 0; i < BurmiData.Length; i++)
                                {
                                    if (BurmiData[i] != 0)
                                    {
                                        // Zero bytes are skipped, so unused buffer slots stay zero
                                        // instead of wrapping when cast back to byte.
                                        int iData = BurmiData[i] - 64;
                                        BurmiData[i] = (byte)iData;
                                    }
                                }
                                sData = System.Text.Encoding.Default.GetString(BurmiData, 1, BurmiData.Length - 1);
                                SaveDataBurmi(divAddNum, 2, sData);
                                BurmiData = new byte[20];
                            }
                            else if (BurmiData[_iPos - 1] == 159)
                            {
                                _iPos = 0;

                                for (int i = 0; i < BurmiData.Length; i++)
                                {
                                    if (BurmiData[i] != 0)
                                    {
                                        int iData = BurmiData[i] - 128;
                                        BurmiData[i] = (byte)iData;
                                    }
                                }
                                sData = System.Text.Encoding.Default.GetString(BurmiData, 1, BurmiData.Length - 1);
                                SaveDataBurmi(divAddNum, 3, sData);
                                BurmiData = new byte[20];
                            }
                            else if (BurmiData[_iPos - 1] == 223)
                            {
                                _iPos = 0;

                                for (int i = 0; i < BurmiData.Length; i++)
                                {
                                    if (BurmiData[i] != 0)
                                    {
                                        int iData = BurmiData[i] - 192;
                                        BurmiData[i] = (byte)iData;
                                    }
                                }
                                sData = System.Text.Encoding.Default.GetString(BurmiData, 1, BurmiData.Length - 1);
                                SaveDataBurmi(divAddNum, 4, sData);
                                BurmiData = new byte[20];
                            }
                            break;
                        case MACHINE.CALLSTAR_OLD:
                            mUtil.SaveCallLog("[" + DateTime.Now.ToLongTimeString() + "] " + "MACHINE.CALLSTAR_OLD");
                            // ReadTo consumes the ETX delimiter and leaves it out of the result.
                            // Characters 1 to 20 are passed on, and a reply shorter than 21
                            // characters throws.
                            sData = port.ReadTo("\u0003");
                            mUtil.SaveCallLog("[" + DateTime.Now.ToLongTimeString() + "]" + "call " + sData);
                            SaveDataCallStarOld(divAddNum, sData.Substring(1, 20).Trim());
                            break;
                        case MACHINE.CALLSTAR_OLD_S:
                            mUtil.SaveCallLog("[" + DateTime.Now.ToLongTimeString() + "] " + "MACHINE.CALLSTAR_OLD_S");
                            sData = port.ReadTo("\u0003");
                            mUtil.SaveCallLog("[" + DateTime.Now.ToLongTimeString() + "]" + "call_s " + sData);
                            SaveDataCallStarOld_S(divAddNum, sData.Substring(1, 20).Trim());
                            break;
                        case MACHINE.CALLSTAR_NEW:
                            // Reads up to the letter "E", then writes "SIE" back to the device
                            // after parsing.
                            sData = port.ReadTo("E");
                            SaveDataCallStarNew(divAddNum, sData.Trim());
                            port.WriteLine("SIE");
                            break;
                    }
                    // For BOORMI reads that did not complete a frame, sData is still empty when it
                    // is logged here.
                    mUtil.SaveCallLog("[" + DateTime.Now.ToLongTimeString() + "] " + sData);
                }
            }
            catch (Exception ex)
            {
                showMonitor(ex.Message);
                mUtil.SaveErrorLog("CidMachineSaveData", ex.Message);
            }
        }
                

        /// <summary>
        /// Calls SavaConnectCntData with CallDiv.Connected first, so the call is counted even when
        /// a later step throws. It then normalizes the caller, shows it on the monitor and sends
        /// CMD_PICKUP. SaveConnectedData runs last.
        /// </summary>
        private void SaveData(bool isMarking, string line, string cid, string div, string sTelSeqNo = "", string sMachineType = "")
        {
            try
            {
                SavaConnectCntData(CallDiv.Connected);
                string sCid = string.Empty;

                // A "0" is prepended when the caller does not start with 0, is longer than 6
                // characters, and does not start with 15 or 16. "212345678" becomes "0212345678",
                // while "15881234" and "123456" stay as they are. An empty caller makes Substring
                // throw, and the catch logs it.
                if (!cid.Substring(0, 1).Equals("0") && cid.Length > 6 && !cid.Substring(0, 2).Equals("15") && !cid.Substring(0, 2).Equals("16"))
                {
                    sCid = string.Format("0{0}", cid.Trim());
                }
                else
                {
                    sCid = cid.Trim();
                }

                string sCidInfo = string.Format("{0}  [{1}]  {2}  [{3}]", DateTime.Now.ToLongTimeString(), line, sCid, div);
                _monitor.SetDataValue(sCidInfo);

                // Only Si415 transfers pass false, which leaves out the "Picked up" monitor line.
                if (isMarking)
                {
                    showMonitor(string.Format("Picked up : [{0}] {1} [{2}]", line, sCid, div));
                }

                // The Flower business type always sends the pickup event and CMD_PICKUP. Other
                // types send CMD_PICKUP only while _OpenWindow is set.
                if (_bizDiv == BizDiv.Flower)
                {
                    sendFlowerPickupEvent(sCid, line, div??"");

                    string sResult = string.Empty;
                    // Message layout: CMD_PICKUP|line|division|caller|sequence number, ending with
                    // "$". SaveDataSynetecTelServer reads the same field order for line, division
                    // and caller.
                    sResult = string.Format("CMD_PICKUP|{0}|{1}|{2}|{3}$", line, div, sCid, sTelSeqNo);
                    SendData(line, sResult);
                }
                else
                {
                    if (_OpenWindow)
                    {
                        string sResult = string.Empty;
                        sResult = string.Format("CMD_PICKUP|{0}|{1}|{2}|{3}$", line, div, sCid, sTelSeqNo);
                        SendData(line, sResult);
                    }
                }

                SaveConnectedData(line, sCid, div);
            }
            catch (Exception ex)
            {
                showMonitor(ex.Message);
                mUtil.SaveErrorLog("SaveData", ex.Message);
            }
        }

        /// <summary>
        /// Parses pipe-separated CMD_RECEIVE (caller, division) and CMD_PICKUP (line, division,
        /// caller) frames. The ring is recorded with the division as received, only in NORMAL mode.
        /// PRI mode inserts at pickup instead.
        /// </summary>
        private void SaveDataSynetecTelServer(string sData)
        {
            string[] sTemp = sData.Split('|');

            string sType = sTemp[0];
            string sLine = string.Empty;
            string sDiv = string.Empty;
            string sCid = string.Empty;

            if (sType.Equals("CMD_RECEIVE"))
            {
                sCid = sTemp[1];
                sDiv = sTemp[2];

                if (_telType.Equals("NORMAL"))
                {
                    InsertTelToday(sCid, sDiv);
                    showMonitor(string.Format("Calling : {0} [{1}]", sCid, sDiv));
                }
            }
            else if (sType.Equals("CMD_PICKUP"))
            {
                sLine = sTemp[1];
                sDiv = sTemp[2];
                sCid = sTemp[3];

                if (_telType.Equals("PRI")) InsertTelToday(sCid, sDiv);

                string sTelSeqNo = UpdateTelToday(sCid, sLine, sDiv);
                // SaveData gets the division plus _DivAddNum, while UpdateTelToday and
                // InsertTelToday get it as received.
                string sDivAddNum = string.Format("{0}", int.Parse(sDiv) + _DivAddNum);
                SaveData(true, sLine, sCid, sDivAddNum, sTelSeqNo);
            }
        }

        /// <summary>
        /// Fixed columns: type at index 8, division at 3 to 6, line at 0 to 1, caller at 10 to 24.
        /// Only type "C" or "*" with a division other than "00" fills the caller and line.
        /// Otherwise sLine stays empty, int.Parse throws, and with no try block the exception
        /// leaves this method.
        /// </summary>
        private void SaveDataGMax(string sData)
        {
            string sLine = string.Empty;
            string sCid = string.Empty;

            string CallType = sData.Substring(8, 1);
            string sDiv = sData.Substring(3, 4).Trim();

            if (CallType.Equals("C") || CallType.Equals("*"))
            {
                if (!sDiv.Equals("00"))
                {
                    sCid = sData.Substring(10, 15).Trim();
                    sLine = sData.Substring(0, 2);
                }
            }

            string sDivAddNum = string.Format("{0}", _DivAddNum + int.Parse(sLine));
            // SaveData gets sDiv as its line argument, and _DivAddNum plus the parsed sLine as its
            // division argument. No sequence number is passed.
            SaveData(true, sDiv, sCid, sDivAddNum);
        }

        /// <summary>
        /// The protocol type is read from characters 1 to 4. The 4-character field at 18 is parsed
        /// as the division number, and the caller is read from columns 31 to 50. Types other than
        /// those listed are ignored.
        /// </summary>
        private void SaveDataFocusLine(string sData)
        {
            string sLine = string.Empty;
            string sDiv = string.Empty;
            string sCid = string.Empty;
            int iDiv = 0;

            string sProtectType = sData.Substring(1, 4);
            switch (sProtectType)
            {
                case "1000":
                    sCid = sData.Substring(31, 20).Trim();
                    sLine = sData.Substring(18, 4);
                    iDiv = int.Parse(sLine, System.Globalization.NumberStyles.Number);

                    // A ring ("1000") is recorded only when the trimmed caller is longer than 5
                    // characters.
                    if (sCid.Length > 5)
                    {
                        InsertTelToday(sCid.Trim(), "" + (iDiv + _DivAddNum));
                        showMonitor(string.Format("Calling : {0} [{1}]", sCid, _DivAddNum + iDiv));
                    }
                    break;

                case "2000":
                case "3000":
                case "4000":
                    sCid = sData.Substring(31, 20).Trim();
                    sLine = sData.Substring(18, 4);
                    iDiv = int.Parse(sLine, System.Globalization.NumberStyles.Number);

                    // For types 2000, 3000 and 4000, columns 51 to 70 are passed as the line to
                    // UpdateTelToday and SaveData. The field at 18 goes to UpdateTelToday raw and
                    // to SaveData offset by _DivAddNum.
                    sDiv = sData.Substring(51, 20).Trim();
                    if (sCid.Length > 5)
                    {
                        string sTelSeqNo = UpdateTelToday(sCid, sDiv, sLine);
                        string sDivAddNum = string.Format("{0}", _DivAddNum + iDiv);

                        SaveData(true, sDiv, sCid, sDivAddNum, sTelSeqNo);
                    }
                    break;
            }
        }

        /// <summary>
        /// Fields: [0] event code, [2] line with "#A" removed, [3] caller, [4] DNIS with "$\r\n"
        /// removed. The last DNIS is kept in si415_DNIS before any event-specific handling.
        /// Exceptions are logged together with the raw frame.
        /// </summary>
        private void SaveDataSi415(string sData)
        {
            string tLine = string.Empty;
            string tCid = string.Empty;
            string tDNIS = string.Empty;
            string tDiv = string.Empty;
            string tTelSeqNo = string.Empty;

            try
            {
                string[] ONOPDMP = sData.Split('|');
                // Events "#S" and "#P" are dropped before any field is read.
                if (ONOPDMP[0].Equals("#S") || ONOPDMP[0].Equals("#P"))
                {
                    return;
                }

                tLine = ONOPDMP[2].Replace("#A", "");
                tCid = ONOPDMP[3];
                tDNIS = ONOPDMP[4].Replace("$\r\n", "");
                si415_DNIS = tDNIS;                

                if (tCid.Length > 2)
                {
                    if (ONOPDMP[0].Equals("#R"))
                    {
                        // A ring is recorded only if IsExistCid does not already find the caller.
                        // The caller is then added to listSi415lPhoneTemp with its receive time,
                        // under a lock on the list.
                        if (!IsExistCid(tCid, "Si415"))
                        {
                            IPhoneTemp tempInfo = new IPhoneTemp();
                            tempInfo.Cid = tCid;
                            tempInfo.ReceivedTime = DateTime.Now;

                            lock (listSi415lPhoneTemp) { listSi415lPhoneTemp.Add(tempInfo); }

                            InsertTelToday(tCid, tDNIS);
                            showMonitor(string.Format("Calling : {0} [{1}]", tCid, tDNIS));
                        }
                    }
                    else if (ONOPDMP[0].Equals("#A"))
                    {
                        tTelSeqNo = UpdateTelToday(tCid, tLine, tDNIS);
                        // The pickup saves with the DNIS offset by _DivAddNum. UpdateTelToday gets
                        // the DNIS as received.
                        tDiv = string.Format("{0}", _DivAddNum + int.Parse(tDNIS));

                        SaveData(true, tLine, tCid, tDiv, tTelSeqNo);
                    }
                    else if (ONOPDMP[0].Equals("#H") || ONOPDMP[0].Equals("#P"))
                    {
                        return;
                    }
                    else if (ONOPDMP[0].Equals("#T"))
                    {
                        if (tCid != null)
                        {
                            // A transfer inserts, updates and saves in one step, with isMarking
                            // false so no "Picked up" line appears. Like a ring, it is skipped
                            // when IsExistCid already finds the caller.
                            if (!IsExistCid(tCid, "Si415"))
                            {
                                IPhoneTemp tempInfo = new IPhoneTemp();
                                tempInfo.Cid = tCid;
                                tempInfo.ReceivedTime = DateTime.Now;

                                lock (listSi415lPhoneTemp) { listSi415lPhoneTemp.Add(tempInfo); }

                                InsertTelToday(tCid, tDNIS);

                                tTelSeqNo = UpdateTelToday(tCid, tLine, tDNIS);
                                tDiv = string.Format("{0}", _DivAddNum + int.Parse(tDNIS));
                                SaveData(false, tLine, tCid, tDiv, tTelSeqNo);

                                showMonitor(string.Format("Transfer : {0} [{1}]", tCid, tDNIS));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                mUtil.SaveErrorLog(string.Format("SaveDataSi415 - {0}", sData), ex.Message);
            }
        }
    }
}
