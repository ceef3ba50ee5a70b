using System.Collections.Generic;

namespace TelServer
{
    /// <summary>
    /// Add drops any record on the same line first, so each line holds at most one record.
    /// </summary>
    class SmdrCallInfoList
    {
        // SmdrCallInfo 목록
        public static List<SmdrCallInfo> cil = new List<SmdrCallInfo>();

        // 정보 추가
        public static void Add(SmdrCallInfo c)
        {
            // 같은 회선에 대하여 존재하면 삭제
            Del(c.Line);
            // 추가
            cil.Add(c);
        }

        // 정보 삭제
        public static void Del(string line)
        {
            // A new list is built and swapped in, because removing inside the foreach would throw
            // on a modified collection.
            List<SmdrCallInfo> templist = new List<SmdrCallInfo>();

            // line과 같지 않은 것만 templist에 추가
            foreach (SmdrCallInfo inf in cil)
            {
                if (!inf.Line.Equals(line))
                {
                    templist.Add(inf);
                }
            }
            // 목록 갱신
            cil = templist;
        }

        // 회선번호에 따른 정보 읽기
        public static SmdrCallInfo GetCallInfo(string line)
        {
            // line과 같은 정보 반환
            foreach (SmdrCallInfo inf in cil)
            {
                if (inf.Line.Equals(line))
                {
                    return inf;
                }
            }

            // 정보를 찾지 못했을 경우 null
            return null;
        }

        // 발신번호에 따른 정보 읽기
        public static SmdrCallInfo GetCIDInfo(string cid)
        {
            // cid와 같은 정보 반환
            foreach (SmdrCallInfo inf in cil)
            {
                // Several lines can share one caller number, and the earliest record in the list
                // wins.
                if (inf.Cid.Equals(cid))
                {
                    return inf;
                }
            }

            // 정보를 찾지 못했을 경우 null
            return null;
        }
    }
}
