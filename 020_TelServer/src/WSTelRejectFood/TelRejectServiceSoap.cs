namespace TelServer.WSTelRejectFood {
    using System.CodeDom.Compiler;
    using System.Data;
    using System.ServiceModel;

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "NS_TelReject", ConfigurationName = "WSTelRejectFood.TelRejectServiceSoap")]
    public interface TelRejectServiceSoap {

        [OperationContract(Action = "NS_TelReject/InsertKindOfMachineInfo2", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string InsertKindOfMachineInfo2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, string SocketPort, string KindOfMachine, string TransDiv, string ServerIp, string ServerPort, string ComPort, string Baudrate, string Slot1Port, string Slot1Kind, string Slot1Bit, string Slot1Idx, string Slot2Port, string Slot2Kind, string Slot2Bit, string Slot2Idx, string Slot3Port, string Slot3Kind, string Slot3Bit, string Slot3Idx, string Slot4Port, string Slot4Kind, string Slot4Bit, string Slot4Idx, char UseMakeCall, char UseReject, string TelRejectGroup, string DivAddNum, char UseServerLog, string TelType, string DivLength);

        [OperationContract(Action = "NS_TelReject/GetKindOfMachineInfo2", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string GetKindOfMachineInfo2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, ref string CcName, ref string SocketPort, ref string KindOfMachine, ref string TransDiv, ref string ServerIp, ref string ServerPort, ref string ComPort, ref string Baudrate, ref string Slot1Port, ref string Slot1Kind, ref string Slot1Bit, ref string Slot1Idx, ref string Slot2Port, ref string Slot2Kind, ref string Slot2Bit, ref string Slot2Idx, ref string Slot3Port, ref string Slot3Kind, ref string Slot3Bit, ref string Slot3Idx, ref string Slot4Port, ref string Slot4Kind, ref string Slot4Bit, ref string Slot4Idx, ref char UseMakeCall, ref char UseReject, ref string TelRejectGroup, ref string DivAddNum, ref char UseServerLog, ref string TelType, ref string DivLength);

        [OperationContract(Action = "NS_TelReject/InsertTelnotoday3", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string InsertTelnotoday3(string Div, string Div_DB, string CcCode, string TelNum, string Channel);

        [OperationContract(Action = "NS_TelReject/UpdateExtentionNumber", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string UpdateExtentionNumber(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, string SeqNo, string ExtentionNumber, string GugsunNumber);

        [OperationContract(Action = "NS_TelReject/GetTelServer070R_New", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        DataTable GetTelServer070R_New(string sDiv, string Div_DB, string sKindOfDrive, string CcCode);

        [OperationContract(Action = "NS_TelReject/GetTelServer070R_2", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        DataTable GetTelServer070R_2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode);

        [OperationContract(Action = "NS_TelReject/GetRouteNoTelList2", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        DataTable GetRouteNoTelList2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode);

        [OperationContract(Action = "NS_TelReject/GetCallcenterLTelNoList2", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        DataTable GetCallcenterLTelNoList2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode);

        [OperationContract(Action = "NS_TelReject/UpdateTelServerInfo2", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string UpdateTelServerInfo2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, string SocketIp, string SocketPort);

        [OperationContract(Action = "NS_TelReject/GetTelRejectionInfo", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string GetTelRejectionInfo(int Mcode, string TelNum);

        [OperationContract(Action = "NS_TelReject/GetTelRejectionInfo2", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string GetTelRejectionInfo2(int Mcode, string sKindOfDrive, string lTelNum, string TelNum);

        [OperationContract(Action = "NS_TelReject/GetTelRejectionInfo3", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string GetTelRejectionInfo3(int Mcode, string sKindOfDrive, string lTelNum, string TelNum);

        [OperationContract(Action = "NS_TelReject/GetTelRejectionInfo4", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string GetTelRejectionInfo4(string Cccode, string sKindOfDrive, string lTelNum, string TelNum);

        [OperationContract(Action = "NS_TelReject/InsertTelnotoday", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string InsertTelnotoday(string CcCode, string TelNum, string Channel);

        [OperationContract(Action = "NS_TelReject/InsertTelnotoday2", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string InsertTelnotoday2(string Div, string CcCode, string TelNum, string Channel);

        [OperationContract(Action = "NS_TelReject/GetDsnInfo", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string GetDsnInfo(string CcCode);

        [OperationContract(Action = "NS_TelReject/InsertKindOfMachineInfo", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string InsertKindOfMachineInfo(string sDiv, string sKindOfDrive, string CcCode, string SocketPort, string KindOfMachine, string TransDiv, string ServerIp, string ServerPort, string ComPort, string Baudrate, string Slot1Port, string Slot1Kind, string Slot1Bit, string Slot1Idx, string Slot2Port, string Slot2Kind, string Slot2Bit, string Slot2Idx, string Slot3Port, string Slot3Kind, string Slot3Bit, string Slot3Idx, string Slot4Port, string Slot4Kind, string Slot4Bit, string Slot4Idx, char UseMakeCall, char UseReject, string TelRejectGroup, string DivAddNum, char UseServerLog, string TelType, string DivLength);

        [OperationContract(Action = "NS_TelReject/GetKindOfMachineInfo", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string GetKindOfMachineInfo(string sDiv, string sKindOfDrive, string CcCode, ref string CcName, ref string SocketPort, ref string KindOfMachine, ref string TransDiv, ref string ServerIp, ref string ServerPort, ref string ComPort, ref string Baudrate, ref string Slot1Port, ref string Slot1Kind, ref string Slot1Bit, ref string Slot1Idx, ref string Slot2Port, ref string Slot2Kind, ref string Slot2Bit, ref string Slot2Idx, ref string Slot3Port, ref string Slot3Kind, ref string Slot3Bit, ref string Slot3Idx, ref string Slot4Port, ref string Slot4Kind, ref string Slot4Bit, ref string Slot4Idx, ref char UseMakeCall, ref char UseReject, ref string TelRejectGroup, ref string DivAddNum, ref char UseServerLog, ref string TelType, ref string DivLength);

        [OperationContract(Action = "NS_TelReject/UpdateTelServerInfo", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string UpdateTelServerInfo(string sDiv, string sKindOfDrive, string CcCode, string SocketIp, string SocketPort);

        [OperationContract(Action = "NS_TelReject/GetRouteNoTelList", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        DataTable GetRouteNoTelList(string CcCode);

        [OperationContract(Action = "NS_TelReject/GetCallcenterLTelNoList", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        DataTable GetCallcenterLTelNoList(string CcCode);

        [OperationContract(Action = "NS_TelReject/GetTelServer070R", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        DataTable GetTelServer070R(string sDiv, string Div_DB, string sKindOfDrive, string CcCode);

        [OperationContract(Action = "NS_TelReject/Update070Login", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        string Update070Login(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, string TelNo, string LogGbn);
    }
}
