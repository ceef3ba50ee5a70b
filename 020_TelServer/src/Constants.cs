namespace TelServer
{
    /// <summary>
    /// 메세지 Delemeter
    /// </summary>
    enum Delimiter : int
    {
        /// <summary>
        /// As a char, 31 is the ASCII control code 0x1F.
        /// </summary>
        COL = 31            // Unit Separator. 데이터의 한 단위를 구분.
    }

    /// <summary>
    /// MyMessage Size 최대 버퍼크기
    /// </summary>
    enum PacketSize : uint
    {
        MAX_BUFFER = 512,       // 전신에 사용되는 최대 버추
    }

    /// <summary>
    /// 클라이언트에 보낼 Command id
    /// </summary>
    enum ClientCommand : uint
    {
        /// <summary>
        /// The explicit values are the command ids themselves, so renumbering any member changes
        /// the id it stands for.
        /// </summary>
        LIB_LOGIN = 100,            // 로그인
        LIB_ABSENCE_CHECK = 102,    // 부제확인
        LIB_CALL_TRANSFER = 106,    // 전화 당겨받기
        LIB_CALL_MAKECALL = 107,    // 전화걸기
        LIB_ADD_NEW_ORDER= 108,     // 신규주문서를 요청한다
        LIB_CALL_REDIRECT = 109,    // 전화 돌려주기
        LIB_CALL_INTERNAL = 114,    // 내선 대기받기
        LIB_CALL_RESET = 999,       // 전체 통계리셋
        LIB_CALL_STATE = 1000,      // 전화의 상태
        LIB_TEL_REFRESH = 1001,     // 전화 Refresh
    }

    enum SelectedPage: int
    {
        Monitor = 0,                // 전화 모니터링 화면
        ReceivedData = 1,           // 데이터 수신 화면
        ClientList = 2,             // 접속된 리스트 화면
        Config = 3,                 // ini 데이터 출력 화면
    }

    /// <summary>
    /// 서버에 보낼 Command id
    /// </summary>
    enum ServerCommand : uint
    {
        /// <summary>
        /// Login results start at 1, so 0 means neither success nor failure.
        /// </summary>
        SVR_LOGIN_SUCCESS = 1,          // 로그인 성공
        SVR_LOGIN_FAIL = 2,             // 로그인 실패
    }

    /// <summary>
    /// 콜타입(내부>전화걸기> 돌려주기> 당겨받기
    /// </summary>
    public enum CallType : int
    {
        EXTERNAL = 0,             // 외부
        INTERNAL = 1,             // 내부
        /// <summary>
        /// TRANSFER takes 2 implicitly, and a member inserted above it would shift that value.
        /// </summary>
        TRANSFER,               // 당겨받기로 통화중
    }

    /// <summary>
    /// 070_R 콜타입(내부>전화걸기> 돌려주기)
    /// </summary>
    public enum LG070CallType
    {
        MAKECALL = 0,           // 외부
        INTERNAL = 1,           // 내부
        /// <summary>
        /// TRANSFER, REDIRECT and NONE become 2, 3 and 4 implicitly, so new members belong at the
        /// end.
        /// </summary>
        TRANSFER,               // 당겨받기
        REDIRECT,               // 돌려주기
        NONE,                   // RN_NONE에 의한 끊는 경우
    }
    /// <summary>
    /// CALL 상태
    /// </summary>
    enum CallDiv: int
    {
        Connected = 0,             // 연결
        Abandoned = 1,             // 끊겼음
    }

    /// <summary>
    /// 신규주문서 요청 타입
    /// </summary>
    public enum AddOrderType : int
    {
        DEFAULT = 0,
        TRANSFER = 1,
    }

    /// <summary>
    /// 업무 구분
    /// </summary>
    public enum BizDiv : int
    {
        Quick = 0,
        Drive = 1,
        FoodQuick = 2,
        Truck = 3,
        Flower = 4,
        ISMove = 5,
        ISExp = 6,
    }

    public enum EventType : int
    {
        OnSendDRALEVOInfo = 0,
        OnConnectResult = 1,
    }

    public enum IPhoneLoginType : int
    {
        ALL = 0,
        EACH = 1,
        NONE = 2,
    }

    public enum IPhoneVender : int
    {
        Samsung = 0,
        LG = 1,
        KT = 2,
        LGIMS = 3,
    }

    public enum TelLineType : int
    {
        PRI = 0,
        PRILG = 1,
        Standard = 2,
    }
}
