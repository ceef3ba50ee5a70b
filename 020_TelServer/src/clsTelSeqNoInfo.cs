/*
 * Keeps the 30 most recent telephone-to-sequence-number pairs and looks up the newest pair for a
 * number.
 */
using System;
using System.Collections.Generic;

namespace TelServer
{
    public class clsTelSeqNoInfo
    {
        public string TELNO;
        public string SEQNO;
    }

    public class clsTelSeqNoLog
    {
        const int MAX_LOG_SIZE = 30;
        List<clsTelSeqNoInfo> mTelSeqNoList;

        public clsTelSeqNoLog()
        {
            mTelSeqNoList = new List<clsTelSeqNoInfo>();
        }

        public void AddLog(string sTelNo,string sSeqNo)
        {
            clsTelSeqNoInfo tsInfo = new clsTelSeqNoInfo
            {
                TELNO = sTelNo,
                SEQNO = sSeqNo
            };

            // At 30 entries the oldest is removed first, so the 31st add evicts the first entry
            // and the count stays at 30.
            if (mTelSeqNoList.Count >= MAX_LOG_SIZE)
            {
                mTelSeqNoList.RemoveAt(0);
            }

            mTelSeqNoList.Add(tsInfo);
        }

        public bool GetSeqNo(string sTelNo, ref string sSeqNo)
        {
            // Searching from the end returns the latest sequence for a repeated number. On no
            // match, sSeqNo is left unchanged and false is returned.
            for(int i = mTelSeqNoList.Count - 1; i >= 0; i--)
            {
                if(mTelSeqNoList[i].TELNO.CompareTo(sTelNo)==0)
                {
                    sSeqNo = mTelSeqNoList[i].SEQNO;
                    return true;
                }
            }
            return false;
        }

    }
}
