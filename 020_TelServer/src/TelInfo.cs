using System.Collections.Generic;

namespace TelServer
{
    class TelInfo
    {
        public string _Num { get; set; }
        public string _Cid { get; set; }
    }

    class TelInfoList
    {
        // TelInfo 목록
        public static List<TelInfo> til = new List<TelInfo>();

        // 정보 추가
        public static void Add(TelInfo ti)
        {
            // 정보가 존재할 경우 삭제
            Remove(ti._Num);

            // 추가
            til.Add(ti);
        }

        // 정보 삭제
        public static void Remove(string num)
        {
            List<TelInfo> templist = new List<TelInfo>();

            foreach (TelInfo inf in til)
            {
                // 번호가 num과 같지 않은 것만 templist에 추가
                if (!inf._Num.Equals(num)) { templist.Add(inf); }
            }
            // 목록 갱신
            til = templist;
        }

        // 전화번호에 따른 발신번호 읽기
        public static string GetCid(string num)
        {
            // Reading consumes the entry: the number is removed afterwards, so a second call
            // returns empty, as does a number never added.
            string str = string.Empty;

            // 번호에 맞는 발신번호 반환
            foreach (TelInfo inf in til)
            {
                // The loop does not stop at a match, so the last match wins, though Add keeps one
                // entry per number.
                if (inf._Num.Equals(num)) { str = inf._Cid; }
            }

            // 목록 삭제
            Remove(num);

            return str;
        }

        // 전화걸기 상태 체크
        public static bool GetDiv(string num)
        {
            bool chk = false;

            // 비교
            foreach (TelInfo inf in til)
            {
                // Unlike GetCid, this only checks and leaves the dial pending.
                if (inf._Num.Equals(num))
                {
                    chk = true;
                }
            }

            return chk;
        }
    }
}
