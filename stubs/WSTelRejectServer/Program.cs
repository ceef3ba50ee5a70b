// Stand-in for the call-record web service that the telephony server (020) calls through
// WSTelRejectRequest: the SOAP 1.1 contract TelRejectServiceSoap (namespace NS_TelReject,
// XmlSerializer) of 020_TelServer/src/WSTelRejectFood and WSTelRejectQuick, hosted at
// http://localhost:<port>/WSTelRejectFood/Service.asmx and .../WSTelRejectQuick/Service.asmx, both on
// the same data. It serves the nine operations that WSTelRejectRequest calls and keeps its rows in
// XML files of its data folder, one file per table (<table>.xml):
//   T_Callcenter        CCCODE, CCNAME, SOCKETIP, SOCKETPORT      the centres (UpdateTelServerInfo2 sets the address)
//   T_KindOfMachine     DIV, DIV_DB, KINDOFDRIVE, CCCODE and the machine settings (Insert/GetKindOfMachineInfo2)
//   T_Telnotoday        SEQNO, DIV, DIV_DB, CCCODE, TELNO, CHANNEL, CALLTIME, EXTENTIONNUMBER, GUGSUNNUMBER
//   T_TelReject         CGCODE (the centre), TELNO                GetRouteNoTelList2
//   T_CallcenterLTelNo  CCCODE, LTELNO                            GetCallcenterLTelNoList2
//   T_TelServer070R     CCCODE, COMDIV, ID, PWD, SERVER_IP, LTELNO, DDD   GetTelServer070R_2 / _New
// Results as the callers read them: "0" saved, "1" not saved; "OK" for settings found, missing values
// as the text "null"; a recorded call as "<sequence number>\t<calls from that number today>".
// usage: WSTelRejectServer.exe <data folder> [port, 80 when not given]
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;

namespace WSTelRejectServer
{
    // both hosts share this one instance; its operations run one at a time (Synchronized)
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class TelRejectService : TelServer.WSTelRejectFood.TelRejectServiceSoap, TelServer.WSTelRejectQuick.TelRejectServiceSoap
    {
        static readonly string[] MachineColumns = { "SOCKETPORT", "KINDOFMACHINE", "TRANSDIV", "SERVERIP", "SERVERPORT", "COMPORT", "BAUDRATE",
            "SLOT1PORT", "SLOT1KIND", "SLOT1BIT", "SLOT1IDX", "SLOT2PORT", "SLOT2KIND", "SLOT2BIT", "SLOT2IDX",
            "SLOT3PORT", "SLOT3KIND", "SLOT3BIT", "SLOT3IDX", "SLOT4PORT", "SLOT4KIND", "SLOT4BIT", "SLOT4IDX",
            "USEMAKECALL", "USEREJECT", "TELREJECTGROUP", "DIVADDNUM", "USESERVERLOG", "TELTYPE", "DIVLENGTH" };
        static readonly string[] KeyColumns = { "DIV", "DIV_DB", "KINDOFDRIVE", "CCCODE" };
        static readonly string[] CallColumns = { "SEQNO", "DIV", "DIV_DB", "CCCODE", "TELNO", "CHANNEL", "CALLTIME", "EXTENTIONNUMBER", "GUGSUNNUMBER" };

        readonly string folder;

        public TelRejectService(string folder)
        {
            this.folder = folder;
        }

        DataTable Load(string name, params string[] columns)
        {
            DataTable table = new DataTable(name);
            foreach (string column in columns)
                table.Columns.Add(column, typeof(string));
            string path = Path.Combine(folder, name + ".xml");
            if (File.Exists(path))
                foreach (XElement row in XDocument.Load(path).Root.Elements(name))
                    table.Rows.Add(columns.Select(c => (object)((string)row.Element(c) ?? string.Empty)).ToArray());
            return table;
        }

        void Save(DataTable table)
        {
            new XDocument(new XElement("TelReject", table.Rows.Cast<DataRow>().Select(row =>
                new XElement(table.TableName, table.Columns.Cast<DataColumn>().Select(c => new XElement(c.ColumnName, row[c]))))))
                .Save(Path.Combine(folder, table.TableName + ".xml"));
        }

        static DataRow Find(DataTable table, string[] columns, params string[] values)
        {
            return table.Rows.Cast<DataRow>().FirstOrDefault(row => columns.Select((c, i) => (string)row[c] == (values[i] ?? string.Empty)).All(same => same));
        }

        DataRow FindCentre(DataTable centres, string CcCode)
        {
            return Find(centres, new[] { "CCCODE" }, CcCode);
        }

        // the rows of one centre, in the columns named (the centre's column last when not named)
        DataTable Rows(string name, string centreColumn, string CcCode, params string[] columns)
        {
            bool named = columns.Contains(centreColumn);
            DataTable table = Load(name, named ? columns : columns.Concat(new[] { centreColumn }).ToArray());
            foreach (DataRow row in table.Select().Where(r => (string)r[centreColumn] != CcCode))
                table.Rows.Remove(row);
            if (!named)
                table.Columns.Remove(centreColumn);
            return table;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string InsertKindOfMachineInfo2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, string SocketPort, string KindOfMachine, string TransDiv, string ServerIp, string ServerPort, string ComPort, string Baudrate, string Slot1Port, string Slot1Kind, string Slot1Bit, string Slot1Idx, string Slot2Port, string Slot2Kind, string Slot2Bit, string Slot2Idx, string Slot3Port, string Slot3Kind, string Slot3Bit, string Slot3Idx, string Slot4Port, string Slot4Kind, string Slot4Bit, string Slot4Idx, char UseMakeCall, char UseReject, string TelRejectGroup, string DivAddNum, char UseServerLog, string TelType, string DivLength)
        {
            if (FindCentre(Load("T_Callcenter", "CCCODE"), CcCode) == null)
                return "1";
            DataTable machines = Load("T_KindOfMachine", KeyColumns.Concat(MachineColumns).ToArray());
            string[] key = { sDiv, Div_DB, sKindOfDrive, CcCode };
            DataRow row = Find(machines, KeyColumns, key) ?? machines.Rows.Add(key);
            string[] values = { SocketPort, KindOfMachine, TransDiv, ServerIp, ServerPort, ComPort, Baudrate,
                Slot1Port, Slot1Kind, Slot1Bit, Slot1Idx, Slot2Port, Slot2Kind, Slot2Bit, Slot2Idx,
                Slot3Port, Slot3Kind, Slot3Bit, Slot3Idx, Slot4Port, Slot4Kind, Slot4Bit, Slot4Idx,
                UseMakeCall.ToString(), UseReject.ToString(), TelRejectGroup, DivAddNum, UseServerLog.ToString(), TelType, DivLength };
            for (int i = 0; i < values.Length; i++)
                row[MachineColumns[i]] = values[i] ?? string.Empty;
            Save(machines);
            Console.WriteLine("settings of centre {0} ({1} {2} {3}) saved", CcCode, sDiv, Div_DB, sKindOfDrive);
            return "0";
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string GetKindOfMachineInfo2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, ref string CcName, ref string SocketPort, ref string KindOfMachine, ref string TransDiv, ref string ServerIp, ref string ServerPort, ref string ComPort, ref string Baudrate, ref string Slot1Port, ref string Slot1Kind, ref string Slot1Bit, ref string Slot1Idx, ref string Slot2Port, ref string Slot2Kind, ref string Slot2Bit, ref string Slot2Idx, ref string Slot3Port, ref string Slot3Kind, ref string Slot3Bit, ref string Slot3Idx, ref string Slot4Port, ref string Slot4Kind, ref string Slot4Bit, ref string Slot4Idx, ref char UseMakeCall, ref char UseReject, ref string TelRejectGroup, ref string DivAddNum, ref char UseServerLog, ref string TelType, ref string DivLength)
        {
            DataRow centre = FindCentre(Load("T_Callcenter", "CCCODE", "CCNAME"), CcCode);
            DataRow row = Find(Load("T_KindOfMachine", KeyColumns.Concat(MachineColumns).ToArray()), KeyColumns, sDiv, Div_DB, sKindOfDrive, CcCode);
            // a value the centre has not got (an empty one) is reported as "null"
            string[] v = MachineColumns.Select(c => row == null || (string)row[c] == string.Empty ? "null" : (string)row[c]).ToArray();
            CcName = centre == null ? "null" : (string)centre["CCNAME"];
            SocketPort = v[0]; KindOfMachine = v[1]; TransDiv = v[2]; ServerIp = v[3]; ServerPort = v[4]; ComPort = v[5]; Baudrate = v[6];
            Slot1Port = v[7]; Slot1Kind = v[8]; Slot1Bit = v[9]; Slot1Idx = v[10]; Slot2Port = v[11]; Slot2Kind = v[12]; Slot2Bit = v[13]; Slot2Idx = v[14];
            Slot3Port = v[15]; Slot3Kind = v[16]; Slot3Bit = v[17]; Slot3Idx = v[18]; Slot4Port = v[19]; Slot4Kind = v[20]; Slot4Bit = v[21]; Slot4Idx = v[22];
            UseMakeCall = v[23][0]; UseReject = v[24][0]; TelRejectGroup = v[25]; DivAddNum = v[26]; UseServerLog = v[27][0]; TelType = v[28]; DivLength = v[29];
            return row == null ? "NODATA" : "OK";
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string InsertTelnotoday3(string Div, string Div_DB, string CcCode, string TelNum, string Channel)
        {
            DataTable calls = Load("T_Telnotoday", CallColumns);
            int seqNo = calls.Rows.Cast<DataRow>().Select(r => int.Parse((string)r["SEQNO"])).DefaultIfEmpty(0).Max() + 1;
            DateTime now = DateTime.Now;
            calls.Rows.Add(seqNo.ToString(), Div, Div_DB, CcCode, TelNum, Channel, now.ToString("yyyy-MM-dd HH:mm:ss"), string.Empty, string.Empty);
            Save(calls);
            int today = calls.Rows.Cast<DataRow>().Count(r => (string)r["CCCODE"] == CcCode && (string)r["TELNO"] == TelNum
                && ((string)r["CALLTIME"]).StartsWith(now.ToString("yyyy-MM-dd"), StringComparison.Ordinal));
            Console.WriteLine("call {0} from {1} on line {2} of centre {3}", seqNo, TelNum, Channel, CcCode);
            return seqNo + "\t" + today;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string UpdateExtentionNumber(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, string SeqNo, string ExtentionNumber, string GugsunNumber)
        {
            DataTable calls = Load("T_Telnotoday", CallColumns);
            DataRow row = Find(calls, new[] { "CCCODE", "SEQNO" }, CcCode, SeqNo);
            if (row == null)
                return "1";
            row["EXTENTIONNUMBER"] = ExtentionNumber ?? string.Empty;
            row["GUGSUNNUMBER"] = GugsunNumber ?? string.Empty;
            Save(calls);
            Console.WriteLine("call {0} of centre {1} taken at extension {2}", SeqNo, CcCode, ExtentionNumber);
            return "0";
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public string UpdateTelServerInfo2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, string SocketIp, string SocketPort)
        {
            DataTable centres = Load("T_Callcenter", "CCCODE", "CCNAME", "SOCKETIP", "SOCKETPORT");
            DataRow centre = FindCentre(centres, CcCode);
            if (centre == null)
                return "1";
            centre["SOCKETIP"] = SocketIp ?? string.Empty;
            centre["SOCKETPORT"] = SocketPort ?? string.Empty;
            Save(centres);
            Console.WriteLine("centre {0} serves at {1}:{2}", CcCode, SocketIp, SocketPort);
            return "0";
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public DataTable GetRouteNoTelList2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode)
        {
            return Rows("T_TelReject", "CGCODE", CcCode, "CGCODE", "TELNO");
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public DataTable GetCallcenterLTelNoList2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode)
        {
            return Rows("T_CallcenterLTelNo", "CCCODE", CcCode, "CCCODE", "LTELNO");
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public DataTable GetTelServer070R_2(string sDiv, string Div_DB, string sKindOfDrive, string CcCode)
        {
            return Rows("T_TelServer070R", "CCCODE", CcCode, "COMDIV", "ID", "PWD", "SERVER_IP", "LTELNO", "DDD");
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public DataTable GetTelServer070R_New(string sDiv, string Div_DB, string sKindOfDrive, string CcCode)
        {
            return Rows("T_TelServer070R", "CCCODE", CcCode, "COMDIV", "ID", "PWD", "SERVER_IP", "LTELNO");
        }

        // The operations below are not called by the telephony server.
        static Exception NotServed()
        {
            return new FaultException("not served by this stand-in");
        }

        public string GetTelRejectionInfo(int Mcode, string TelNum) { throw NotServed(); }
        public string GetTelRejectionInfo2(int Mcode, string sKindOfDrive, string lTelNum, string TelNum) { throw NotServed(); }
        public string GetTelRejectionInfo3(int Mcode, string sKindOfDrive, string lTelNum, string TelNum) { throw NotServed(); }
        public string GetTelRejectionInfo4(string Cccode, string sKindOfDrive, string lTelNum, string TelNum) { throw NotServed(); }
        public string InsertTelnotoday(string CcCode, string TelNum, string Channel) { throw NotServed(); }
        public string InsertTelnotoday2(string Div, string CcCode, string TelNum, string Channel) { throw NotServed(); }
        public string GetDsnInfo(string CcCode) { throw NotServed(); }
        public string InsertKindOfMachineInfo(string sDiv, string sKindOfDrive, string CcCode, string SocketPort, string KindOfMachine, string TransDiv, string ServerIp, string ServerPort, string ComPort, string Baudrate, string Slot1Port, string Slot1Kind, string Slot1Bit, string Slot1Idx, string Slot2Port, string Slot2Kind, string Slot2Bit, string Slot2Idx, string Slot3Port, string Slot3Kind, string Slot3Bit, string Slot3Idx, string Slot4Port, string Slot4Kind, string Slot4Bit, string Slot4Idx, char UseMakeCall, char UseReject, string TelRejectGroup, string DivAddNum, char UseServerLog, string TelType, string DivLength) { throw NotServed(); }
        public string GetKindOfMachineInfo(string sDiv, string sKindOfDrive, string CcCode, ref string CcName, ref string SocketPort, ref string KindOfMachine, ref string TransDiv, ref string ServerIp, ref string ServerPort, ref string ComPort, ref string Baudrate, ref string Slot1Port, ref string Slot1Kind, ref string Slot1Bit, ref string Slot1Idx, ref string Slot2Port, ref string Slot2Kind, ref string Slot2Bit, ref string Slot2Idx, ref string Slot3Port, ref string Slot3Kind, ref string Slot3Bit, ref string Slot3Idx, ref string Slot4Port, ref string Slot4Kind, ref string Slot4Bit, ref string Slot4Idx, ref char UseMakeCall, ref char UseReject, ref string TelRejectGroup, ref string DivAddNum, ref char UseServerLog, ref string TelType, ref string DivLength) { throw NotServed(); }
        public string UpdateTelServerInfo(string sDiv, string sKindOfDrive, string CcCode, string SocketIp, string SocketPort) { throw NotServed(); }
        public DataTable GetRouteNoTelList(string CcCode) { throw NotServed(); }
        public DataTable GetCallcenterLTelNoList(string CcCode) { throw NotServed(); }
        public DataTable GetTelServer070R(string sDiv, string Div_DB, string sKindOfDrive, string CcCode) { throw NotServed(); }
        public string Update070Login(string sDiv, string Div_DB, string sKindOfDrive, string CcCode, string TelNo, string LogGbn) { throw NotServed(); }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: WSTelRejectServer.exe <data folder> [port]");
                return 2;
            }
            string folder = Path.GetFullPath(args[0]);
            string port = args.Length > 1 ? args[1] : "80";
            // one host for each address: Mono's HTTP transport serves a single address of a host
            TelRejectService service = new TelRejectService(folder);
            BasicHttpBinding binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            ServiceHost food = new ServiceHost(service);
            food.AddServiceEndpoint(typeof(TelServer.WSTelRejectFood.TelRejectServiceSoap), binding, "http://localhost:" + port + "/WSTelRejectFood/Service.asmx");
            ServiceHost quick = new ServiceHost(service);
            quick.AddServiceEndpoint(typeof(TelServer.WSTelRejectQuick.TelRejectServiceSoap), binding, "http://localhost:" + port + "/WSTelRejectQuick/Service.asmx");
            try
            {
                food.Open();
                quick.Open();
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine("Cannot listen on port " + port + ": " + exception.Message);
                return 1;
            }
            Console.WriteLine("serving {0} on port {1}", folder, port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
