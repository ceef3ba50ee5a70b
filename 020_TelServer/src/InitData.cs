using System;

namespace TelServer
{
    /// <summary>
    /// 직접 TCP/IP로 접속정보/Serial로 접속인지 
    /// </summary>
    public enum TRANS_DIV
    {
        /// <summary>
        /// Values start at 1, so default(TRANS_DIV) is 0, which is no named member.
        /// </summary>
        TCP = 1,                    // TCP/IP
        SERIAL = 2,                 // Serial
    }

    /// <summary>
    /// 연결 타입 
    /// </summary>
    public enum PBXConnectType
    {
        /// <summary>
        /// Here TCPIP is 0 and Serial 1, one below TRANS_DIV, so casting between the two enums
        /// mismatches them.
        /// </summary>
        TCPIP,                  // TCP/IP
        Serial,                 // Serial 
    }

    /// <summary>
    /// 장비 모델
    /// </summary>
    public enum MACHINE
    {
        /// <summary>
        /// Later members count up from here: SAMSUNG_IDCS is 2 and BS_TEL is 19, so an insert
        /// shifts every later value.
        /// </summary>
        SYNETEC_TELSERVER = 1,
        SAMSUNG_IDCS,
        LG_LDK,
        G_MAX,
        CID_PLUS_02S,
        SEEID_4,
        BOORMI,
        CALLSTAR_OLD,
        CALLSTAR_OLD_S,
        CALLSTAR_NEW,
        NKT,
        ENDWIN,
        NOTUSE,
        CUSTOME_TELSERVER,
        FOCUS_LINE,
        UL_SOFT,
        Si415,
        SUNPO,
        BS_TEL
    }

    /// <summary>
    /// 가상전화번호 검색을 위한 Enum
    /// </summary>
    public enum KindOfDrive
    {
        ISD = 0,            // ISDrive
        ISS = 1,            // ISSend
        IS300 = 2,          // 300퀵
        UCard = 3,          // 유카드
    }

    /// <summary>
    /// 퀵론칭
    /// </summary>
    public enum KindOfQuick
    {
        DB1 = 0,            // DispatchBoard1
        DB2 = 1,            // DispatchBoard2
        ISD = 2,            // 우리퀵
    }
}
