/*
 * Routes each tel-server web-service call to one of two SOAP clients, picked by the business-kind
 * string in the call's first argument. Every public method hands its arguments unchanged to the
 * operation of the same name on the chosen client and returns that client's result. The two
 * clients are the only state: each is created on first use and then reused for the life of the
 * instance, so an instance that only ever serves one kind never builds the other client.
 */
using System;
using System.Data;

namespace TelServer
{
    /// <summary>
    /// 수신거부 웹서비스 요청: the food-delivery business (FOODQUICK) goes to the WSTelRejectFood
    /// service, every other business kind to WSTelRejectQuick. The endpoints come from app.config.
    /// </summary>
    public class WSTelRejectRequest
    {
        /// <summary>
        /// Null until the Food property is first read; from then on the same client serves every
        /// food call of this instance.
        /// </summary>
        private WSTelRejectFood.TelRejectServiceSoapClient foodClient;
        /// <summary>
        /// Null until the Quick property is first read, then reused like foodClient.
        /// </summary>
        private WSTelRejectQuick.TelRejectServiceSoapClient quickClient;

        /// <summary>
        /// Case-insensitive match against the name of BizDiv.FoodQuick, so "FoodQuick" and
        /// "FOODQUICK" both give true. A null or empty sDiv gives false (static string.Equals
        /// accepts null), which sends that call to the quick service.
        /// </summary>
        public static bool IsFood(string sDiv)
        {
            return string.Equals(sDiv, BizDiv.FoodQuick.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds the food client with ?? on first read and stores it, so later reads return the
        /// same object; it is typed as the service contract, so callers see only its operations.
        /// </summary>
        private WSTelRejectFood.TelRejectServiceSoap Food
        {
            get { return foodClient ?? (foodClient = new WSTelRejectFood.TelRejectServiceSoapClient()); }
        }

        /// <summary>
        /// Same lazy creation as Food, for the quick client that serves every kind IsFood rejects.
        /// </summary>
        private WSTelRejectQuick.TelRejectServiceSoap Quick
        {
            get { return quickClient ?? (quickClient = new WSTelRejectQuick.TelRejectServiceSoapClient()); }
        }

        /// <summary>
        /// The choice uses Div, the same value sent on as the service's own first argument, so
        /// routing and request always agree on the kind.
        /// </summary>
        public string InsertTelnotoday3(string Div, string Div_DB, string CcCode, string TelNum, string Channel)
        {
            return IsFood(Div) ? Food.InsertTelnotoday3(Div, Div_DB, CcCode, TelNum, Channel)
                               : Quick.InsertTelnotoday3(Div, Div_DB, CcCode, TelNum, Channel);
        }

        public string UpdateExtentionNumber(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, string SeqNo, string ExtentionNumber, string GugsunNumber)
        {
            return IsFood(sDiv) ? Food.UpdateExtentionNumber(sDiv, Div_DB, sKindOfDrive, CcCode, SeqNo, ExtentionNumber, GugsunNumber)
                                : Quick.UpdateExtentionNumber(sDiv, Div_DB, sKindOfDrive, CcCode, SeqNo, ExtentionNumber, GugsunNumber);
        }

        public string UpdateTelServerInfo2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, string SocketIp, string SocketPort)
        {
            return IsFood(sDiv) ? Food.UpdateTelServerInfo2(sDiv, Div_DB, sKindOfDrive, CcCode, SocketIp, SocketPort)
                                : Quick.UpdateTelServerInfo2(sDiv, Div_DB, sKindOfDrive, CcCode, SocketIp, SocketPort);
        }

        /// <summary>
        /// The table is the service's own result, passed on as it is; no columns are checked or
        /// changed here.
        /// </summary>
        public DataTable GetRouteNoTelList2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode)
        {
            return IsFood(sDiv) ? Food.GetRouteNoTelList2(sDiv, Div_DB, sKindOfDrive, CcCode)
                                : Quick.GetRouteNoTelList2(sDiv, Div_DB, sKindOfDrive, CcCode);
        }

        public DataTable GetCallcenterLTelNoList2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode)
        {
            return IsFood(sDiv) ? Food.GetCallcenterLTelNoList2(sDiv, Div_DB, sKindOfDrive, CcCode)
                                : Quick.GetCallcenterLTelNoList2(sDiv, Div_DB, sKindOfDrive, CcCode);
        }

        public DataTable GetTelServer070R_2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode)
        {
            return IsFood(sDiv) ? Food.GetTelServer070R_2(sDiv, Div_DB, sKindOfDrive, CcCode)
                                : Quick.GetTelServer070R_2(sDiv, Div_DB, sKindOfDrive, CcCode);
        }

        public DataTable GetTelServer070R_New(string sDiv, string Div_DB, string sKindOfDrive, string CcCode)
        {
            return IsFood(sDiv) ? Food.GetTelServer070R_New(sDiv, Div_DB, sKindOfDrive, CcCode)
                                : Quick.GetTelServer070R_New(sDiv, Div_DB, sKindOfDrive, CcCode);
        }

        /// <summary>
        /// Each ref argument goes on to the service's ref parameter, so whatever the chosen service
        /// writes into it reaches the caller's variable; the string return is the service's result.
        /// Both branches pass the full set in the same order, so callers read the same fields
        /// whichever service answered.
        /// </summary>
        public string GetKindOfMachineInfo2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, ref string CcName, ref string SocketPort, ref string KindOfMachine, ref string TransDiv, ref string ServerIp, ref string ServerPort, ref string ComPort, ref string Baudrate, ref string Slot1Port, ref string Slot1Kind, ref string Slot1Bit, ref string Slot1Idx, ref string Slot2Port, ref string Slot2Kind, ref string Slot2Bit, ref string Slot2Idx, ref string Slot3Port, ref string Slot3Kind, ref string Slot3Bit, ref string Slot3Idx, ref string Slot4Port, ref string Slot4Kind, ref string Slot4Bit, ref string Slot4Idx, ref char UseMakeCall, ref char UseReject, ref string TelRejectGroup, ref string DivAddNum, ref char UseServerLog, ref string TelType, ref string DivLength)
        {
            if (IsFood(sDiv))
                return Food.GetKindOfMachineInfo2(sDiv, Div_DB, sKindOfDrive, CcCode, ref CcName, ref SocketPort, ref KindOfMachine, ref TransDiv, ref ServerIp, ref ServerPort, ref ComPort, ref Baudrate, ref Slot1Port, ref Slot1Kind, ref Slot1Bit, ref Slot1Idx, ref Slot2Port, ref Slot2Kind, ref Slot2Bit, ref Slot2Idx, ref Slot3Port, ref Slot3Kind, ref Slot3Bit, ref Slot3Idx, ref Slot4Port, ref Slot4Kind, ref Slot4Bit, ref Slot4Idx, ref UseMakeCall, ref UseReject, ref TelRejectGroup, ref DivAddNum, ref UseServerLog, ref TelType, ref DivLength);
            return Quick.GetKindOfMachineInfo2(sDiv, Div_DB, sKindOfDrive, CcCode, ref CcName, ref SocketPort, ref KindOfMachine, ref TransDiv, ref ServerIp, ref ServerPort, ref ComPort, ref Baudrate, ref Slot1Port, ref Slot1Kind, ref Slot1Bit, ref Slot1Idx, ref Slot2Port, ref Slot2Kind, ref Slot2Bit, ref Slot2Idx, ref Slot3Port, ref Slot3Kind, ref Slot3Bit, ref Slot3Idx, ref Slot4Port, ref Slot4Kind, ref Slot4Bit, ref Slot4Idx, ref UseMakeCall, ref UseReject, ref TelRejectGroup, ref DivAddNum, ref UseServerLog, ref TelType, ref DivLength);
        }

        /// <summary>
        /// Takes the same fields that GetKindOfMachineInfo2 returns, apart from CcName, by value in
        /// the same order, and hands them to the chosen service.
        /// </summary>
        public string InsertKindOfMachineInfo2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, string SocketPort, string KindOfMachine, string TransDiv, string ServerIp, string ServerPort, string ComPort, string Baudrate, string Slot1Port, string Slot1Kind, string Slot1Bit, string Slot1Idx, string Slot2Port, string Slot2Kind, string Slot2Bit, string Slot2Idx, string Slot3Port, string Slot3Kind, string Slot3Bit, string Slot3Idx, string Slot4Port, string Slot4Kind, string Slot4Bit, string Slot4Idx, char UseMakeCall, char UseReject, string TelRejectGroup, string DivAddNum, char UseServerLog, string TelType, string DivLength)
        {
            return IsFood(sDiv) ? Food.InsertKindOfMachineInfo2(sDiv, Div_DB, sKindOfDrive, CcCode, SocketPort, KindOfMachine, TransDiv, ServerIp, ServerPort, ComPort, Baudrate, Slot1Port, Slot1Kind, Slot1Bit, Slot1Idx, Slot2Port, Slot2Kind, Slot2Bit, Slot2Idx, Slot3Port, Slot3Kind, Slot3Bit, Slot3Idx, Slot4Port, Slot4Kind, Slot4Bit, Slot4Idx, UseMakeCall, UseReject, TelRejectGroup, DivAddNum, UseServerLog, TelType, DivLength)
                                : Quick.InsertKindOfMachineInfo2(sDiv, Div_DB, sKindOfDrive, CcCode, SocketPort, KindOfMachine, TransDiv, ServerIp, ServerPort, ComPort, Baudrate, Slot1Port, Slot1Kind, Slot1Bit, Slot1Idx, Slot2Port, Slot2Kind, Slot2Bit, Slot2Idx, Slot3Port, Slot3Kind, Slot3Bit, Slot3Idx, Slot4Port, Slot4Kind, Slot4Bit, Slot4Idx, UseMakeCall, UseReject, TelRejectGroup, DivAddNum, UseServerLog, TelType, DivLength);
        }
    }
}
