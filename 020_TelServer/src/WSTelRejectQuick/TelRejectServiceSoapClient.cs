namespace TelServer.WSTelRejectQuick {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class TelRejectServiceSoapClient : System.ServiceModel.ClientBase<TelRejectServiceSoap>, TelRejectServiceSoap {
        
        public TelRejectServiceSoapClient() {
        }
        
        public TelRejectServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public TelRejectServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TelRejectServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TelRejectServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string InsertKindOfMachineInfo2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, string SocketPort, string KindOfMachine, string TransDiv, string ServerIp, string ServerPort, string ComPort, string Baudrate, string Slot1Port, string Slot1Kind, string Slot1Bit, string Slot1Idx, string Slot2Port, string Slot2Kind, string Slot2Bit, string Slot2Idx, string Slot3Port, string Slot3Kind, string Slot3Bit, string Slot3Idx, string Slot4Port, string Slot4Kind, string Slot4Bit, string Slot4Idx, char UseMakeCall, char UseReject, string TelRejectGroup, string DivAddNum, char UseServerLog, string TelType, string DivLength) {
            return base.Channel.InsertKindOfMachineInfo2(sDiv, Div_DB, sKindOfDrive, CcCode, SocketPort, KindOfMachine, TransDiv, ServerIp, ServerPort, ComPort, Baudrate, Slot1Port, Slot1Kind, Slot1Bit, Slot1Idx, Slot2Port, Slot2Kind, Slot2Bit, Slot2Idx, Slot3Port, Slot3Kind, Slot3Bit, Slot3Idx, Slot4Port, Slot4Kind, Slot4Bit, Slot4Idx, UseMakeCall, UseReject, TelRejectGroup, DivAddNum, UseServerLog, TelType, DivLength);
        }
        
        public string GetKindOfMachineInfo2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, ref string CcName, ref string SocketPort, ref string KindOfMachine, ref string TransDiv, ref string ServerIp, ref string ServerPort, ref string ComPort, ref string Baudrate, ref string Slot1Port, ref string Slot1Kind, ref string Slot1Bit, ref string Slot1Idx, ref string Slot2Port, ref string Slot2Kind, ref string Slot2Bit, ref string Slot2Idx, ref string Slot3Port, ref string Slot3Kind, ref string Slot3Bit, ref string Slot3Idx, ref string Slot4Port, ref string Slot4Kind, ref string Slot4Bit, ref string Slot4Idx, ref char UseMakeCall, ref char UseReject, ref string TelRejectGroup, ref string DivAddNum, ref char UseServerLog, ref string TelType, ref string DivLength) {
            return base.Channel.GetKindOfMachineInfo2(sDiv, Div_DB, sKindOfDrive, CcCode, ref CcName, ref SocketPort, ref KindOfMachine, ref TransDiv, ref ServerIp, ref ServerPort, ref ComPort, ref Baudrate, ref Slot1Port, ref Slot1Kind, ref Slot1Bit, ref Slot1Idx, ref Slot2Port, ref Slot2Kind, ref Slot2Bit, ref Slot2Idx, ref Slot3Port, ref Slot3Kind, ref Slot3Bit, ref Slot3Idx, ref Slot4Port, ref Slot4Kind, ref Slot4Bit, ref Slot4Idx, ref UseMakeCall, ref UseReject, ref TelRejectGroup, ref DivAddNum, ref UseServerLog, ref TelType, ref DivLength);
        }
        
        public string InsertTelnotoday3(string Div, string Div_DB, string CcCode, string TelNum, string Channel) {
            return base.Channel.InsertTelnotoday3(Div, Div_DB, CcCode, TelNum, Channel);
        }
        
        public string UpdateExtentionNumber(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, string SeqNo, string ExtentionNumber, string GugsunNumber) {
            return base.Channel.UpdateExtentionNumber(sDiv, Div_DB, sKindOfDrive, CcCode, SeqNo, ExtentionNumber, GugsunNumber);
        }
        
        public System.Data.DataTable GetTelServer070R_New(string sDiv, string Div_DB, string sKindOfDrive, string CcCode) {
            return base.Channel.GetTelServer070R_New(sDiv, Div_DB, sKindOfDrive, CcCode);
        }
        
        public System.Data.DataTable GetTelServer070R_2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode) {
            return base.Channel.GetTelServer070R_2(sDiv, Div_DB, sKindOfDrive, CcCode);
        }
        
        public System.Data.DataTable GetRouteNoTelList2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode) {
            return base.Channel.GetRouteNoTelList2(sDiv, Div_DB, sKindOfDrive, CcCode);
        }
        
        public System.Data.DataTable GetCallcenterLTelNoList2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode) {
            return base.Channel.GetCallcenterLTelNoList2(sDiv, Div_DB, sKindOfDrive, CcCode);
        }
        
        public string UpdateTelServerInfo2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, string SocketIp, string SocketPort) {
            return base.Channel.UpdateTelServerInfo2(sDiv, Div_DB, sKindOfDrive, CcCode, SocketIp, SocketPort);
        }
        
        public string GetTelRejectionInfo(int Mcode, string TelNum) {
            return base.Channel.GetTelRejectionInfo(Mcode, TelNum);
        }
        
        public string GetTelRejectionInfo2(int Mcode, string sKindOfDrive, string lTelNum, string TelNum) {
            return base.Channel.GetTelRejectionInfo2(Mcode, sKindOfDrive, lTelNum, TelNum);
        }
        
        public string GetTelRejectionInfo3(int Mcode, string sKindOfDrive, string lTelNum, string TelNum) {
            return base.Channel.GetTelRejectionInfo3(Mcode, sKindOfDrive, lTelNum, TelNum);
        }
        
        public string GetTelRejectionInfo4(string Cccode, string sKindOfDrive, string lTelNum, string TelNum) {
            return base.Channel.GetTelRejectionInfo4(Cccode, sKindOfDrive, lTelNum, TelNum);
        }
        
        public string InsertTelnotoday(string CcCode, string TelNum, string Channel) {
            return base.Channel.InsertTelnotoday(CcCode, TelNum, Channel);
        }
        
        public string InsertTelnotoday2(string Div, string CcCode, string TelNum, string Channel) {
            return base.Channel.InsertTelnotoday2(Div, CcCode, TelNum, Channel);
        }
        
        public string GetDsnInfo(string CcCode) {
            return base.Channel.GetDsnInfo(CcCode);
        }
        
        public string InsertKindOfMachineInfo(string sDiv, string sKindOfDrive, string CcCode, string SocketPort, string KindOfMachine, string TransDiv, string ServerIp, string ServerPort, string ComPort, string Baudrate, string Slot1Port, string Slot1Kind, string Slot1Bit, string Slot1Idx, string Slot2Port, string Slot2Kind, string Slot2Bit, string Slot2Idx, string Slot3Port, string Slot3Kind, string Slot3Bit, string Slot3Idx, string Slot4Port, string Slot4Kind, string Slot4Bit, string Slot4Idx, char UseMakeCall, char UseReject, string TelRejectGroup, string DivAddNum, char UseServerLog, string TelType, string DivLength) {
            return base.Channel.InsertKindOfMachineInfo(sDiv, sKindOfDrive, CcCode, SocketPort, KindOfMachine, TransDiv, ServerIp, ServerPort, ComPort, Baudrate, Slot1Port, Slot1Kind, Slot1Bit, Slot1Idx, Slot2Port, Slot2Kind, Slot2Bit, Slot2Idx, Slot3Port, Slot3Kind, Slot3Bit, Slot3Idx, Slot4Port, Slot4Kind, Slot4Bit, Slot4Idx, UseMakeCall, UseReject, TelRejectGroup, DivAddNum, UseServerLog, TelType, DivLength);
        }
        
        public string GetKindOfMachineInfo(string sDiv, string sKindOfDrive, string CcCode, ref string CcName, ref string SocketPort, ref string KindOfMachine, ref string TransDiv, ref string ServerIp, ref string ServerPort, ref string ComPort, ref string Baudrate, ref string Slot1Port, ref string Slot1Kind, ref string Slot1Bit, ref string Slot1Idx, ref string Slot2Port, ref string Slot2Kind, ref string Slot2Bit, ref string Slot2Idx, ref string Slot3Port, ref string Slot3Kind, ref string Slot3Bit, ref string Slot3Idx, ref string Slot4Port, ref string Slot4Kind, ref string Slot4Bit, ref string Slot4Idx, ref char UseMakeCall, ref char UseReject, ref string TelRejectGroup, ref string DivAddNum, ref char UseServerLog, ref string TelType, ref string DivLength) {
            return base.Channel.GetKindOfMachineInfo(sDiv, sKindOfDrive, CcCode, ref CcName, ref SocketPort, ref KindOfMachine, ref TransDiv, ref ServerIp, ref ServerPort, ref ComPort, ref Baudrate, ref Slot1Port, ref Slot1Kind, ref Slot1Bit, ref Slot1Idx, ref Slot2Port, ref Slot2Kind, ref Slot2Bit, ref Slot2Idx, ref Slot3Port, ref Slot3Kind, ref Slot3Bit, ref Slot3Idx, ref Slot4Port, ref Slot4Kind, ref Slot4Bit, ref Slot4Idx, ref UseMakeCall, ref UseReject, ref TelRejectGroup, ref DivAddNum, ref UseServerLog, ref TelType, ref DivLength);
        }
        
        public string UpdateTelServerInfo(string sDiv, string sKindOfDrive, string CcCode, string SocketIp, string SocketPort) {
            return base.Channel.UpdateTelServerInfo(sDiv, sKindOfDrive, CcCode, SocketIp, SocketPort);
        }
        
        public System.Data.DataTable GetRouteNoTelList(string CcCode) {
            return base.Channel.GetRouteNoTelList(CcCode);
        }
        
        public System.Data.DataTable GetCallcenterLTelNoList(string CcCode) {
            return base.Channel.GetCallcenterLTelNoList(CcCode);
        }
        
        public System.Data.DataTable GetTelServer070R(string sDiv, string Div_DB, string sKindOfDrive, string CcCode) {
            return base.Channel.GetTelServer070R(sDiv, Div_DB, sKindOfDrive, CcCode);
        }
        
        public string Update070Login(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, string TelNo, string LogGbn) {
            return base.Channel.Update070Login(sDiv, Div_DB, sKindOfDrive, CcCode, TelNo, LogGbn);
        }
    }
}
