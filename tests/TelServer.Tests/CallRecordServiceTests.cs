using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Xml.Linq;
using TelServer;
using Xunit;

namespace TelServer.Tests
{
    /// <summary>
    /// The telephony server's call-record client (WSTelRejectRequest) against stubs/WSTelRejectServer,
    /// which each test starts on a free port with a copy of its sample data. Under Mono a client can not
    /// be made from the configuration in a process that has loaded TelServer.exe (Mono's WCF looks the
    /// contract's configuration name up over every type of the loaded assemblies, and TelServer's WPF
    /// types do not load), so the request is given clients on the stand-in's addresses, with the
    /// binding of TelServer.exe.config.
    /// </summary>
    public class CallRecordServiceTests
    {
        static readonly string Folder = Path.GetDirectoryName(typeof(CallRecordServiceTests).Assembly.Location);

        static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static WSTelRejectRequest Request(int port)
        {
            WSTelRejectRequest request = new WSTelRejectRequest();
            BasicHttpBinding binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            string address = "http://localhost:" + port + "/{0}/Service.asmx";
            typeof(WSTelRejectRequest).GetField("foodClient", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(request,
                new WSTelRejectFood.TelRejectServiceSoapClient(binding, new EndpointAddress(string.Format(address, "WSTelRejectFood"))));
            typeof(WSTelRejectRequest).GetField("quickClient", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(request,
                new WSTelRejectQuick.TelRejectServiceSoapClient(binding, new EndpointAddress(string.Format(address, "WSTelRejectQuick"))));
            return request;
        }

        sealed class StandIn : IDisposable
        {
            public readonly string Data = Path.Combine(Path.GetTempPath(), "WSTelReject-" + Guid.NewGuid().ToString("N"));
            public readonly WSTelRejectRequest Request;
            readonly Process server;

            public StandIn()
            {
                Directory.CreateDirectory(Data);
                foreach (string file in Directory.GetFiles(Path.Combine(Folder, "data")))
                    File.Copy(file, Path.Combine(Data, Path.GetFileName(file)));
                int port = FreePort();
                server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Folder, "WSTelRejectServer.exe") + "\" \"" + Data + "\" " + port)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                });
                if (server.StandardOutput.ReadLine() == null)
                    throw new InvalidOperationException(server.StandardError.ReadToEnd());
                Request = CallRecordServiceTests.Request(port);
            }

            public void Dispose()
            {
                server.Kill();
                server.WaitForExit();
                Directory.Delete(Data, true);
            }
        }

        [Fact]
        public void SettingsSavedOnTheConfigurationScreenReadBack()
        {
            using (StandIn standIn = new StandIn())
            {
                WSTelRejectRequest request = standIn.Request;
                // as ucConfig saves a food-delivery centre with no exchange and no CID slots
                Assert.Equal("0", request.InsertKindOfMachineInfo2("FOODQUICK", "", "", "3", "9920", "사용 안함", "TCP", "", "9000", "COM1", "9600",
                    "사용 안함", "", "", "", "사용 안함", "", "", "", "사용 안함", "", "", "", "사용 안함", "", "", "",
                    'Y', 'N', "", "0", 'N', "NORMAL", "4"));

                string ccName = "", socketPort = "", kind = "", transDiv = "", serverIp = "", serverPort = "", comPort = "", baudrate = "";
                string[] slots = new string[16];
                char useMakeCall = ' ', useReject = ' ', useServerLog = ' ';
                string rejectGroup = "", divAddNum = "", telType = "", divLength = "";
                string flag = request.GetKindOfMachineInfo2("FOODQUICK", "", "", "3", ref ccName, ref socketPort, ref kind, ref transDiv, ref serverIp, ref serverPort, ref comPort, ref baudrate,
                    ref slots[0], ref slots[1], ref slots[2], ref slots[3], ref slots[4], ref slots[5], ref slots[6], ref slots[7],
                    ref slots[8], ref slots[9], ref slots[10], ref slots[11], ref slots[12], ref slots[13], ref slots[14], ref slots[15],
                    ref useMakeCall, ref useReject, ref rejectGroup, ref divAddNum, ref useServerLog, ref telType, ref divLength);

                Assert.Equal("OK", flag);
                Assert.Equal("Food centre 3", ccName);
                Assert.Equal(new[] { "9920", "사용 안함", "TCP", "9000", "COM1", "9600" }, new[] { socketPort, kind, transDiv, serverPort, comPort, baudrate });
                Assert.Equal("사용 안함", slots[12]);
                Assert.Equal(new[] { 'Y', 'N', 'N' }, new[] { useMakeCall, useReject, useServerLog });
                Assert.Equal(new[] { "0", "NORMAL", "4" }, new[] { divAddNum, telType, divLength });
                // what was saved empty comes back as "null", which the screen shows as an empty box
                Assert.Equal(new[] { "null", "null" }, new[] { serverIp, rejectGroup });
            }
        }

        [Fact]
        public void IncomingCallIsRecordedWithItsSequenceNumberAndExtension()
        {
            using (StandIn standIn = new StandIn())
            {
                WSTelRejectRequest request = standIn.Request;
                // as InsertTelToday records a call of a Drive centre, and setTelSeqLog takes the text
                // before the first tab as its sequence number
                string first = request.InsertTelnotoday3(BizDiv.Drive.ToString(), "DB1", "2", "01055556666", "2002");
                string second = request.InsertTelnotoday3(BizDiv.Drive.ToString(), "DB1", "2", "01055556666", "2002");
                string seqNo = second.Substring(0, second.IndexOf("\t"));
                Assert.Equal("1\t1", first);
                Assert.Equal("2\t2", second);

                // as UpdateTelToday sets the extension that took the call
                Assert.Equal("0", request.UpdateExtentionNumber("DRIVE", "DB1", "ISD", "2", seqNo, "101", "2002"));

                XElement call = XDocument.Load(Path.Combine(standIn.Data, "T_Telnotoday.xml")).Root.Elements().Single(e => (string)e.Element("SEQNO") == seqNo);
                Assert.Equal(new[] { "2", "01055556666", "2002", "101" }, new[] { "CCCODE", "TELNO", "CHANNEL", "EXTENTIONNUMBER" }.Select(c => (string)call.Element(c)));
            }
        }

        [Fact]
        public void RejectListAndInternetPhoneLoginsAreReadAsStartUpReadsThem()
        {
            using (StandIn standIn = new StandIn())
            {
                WSTelRejectRequest request = standIn.Request;
                // setTAPI_Initialized: the reject list, then the trunk list, into one data set
                DataSet dsNoTel = new DataSet();
                DataTable reject = request.GetRouteNoTelList2("DRIVE", "DB1", "ISD", "1");
                dsNoTel.Tables.Add(reject);
                dsNoTel.Tables.Add(request.GetCallcenterLTelNoList2("DRIVE", "DB1", "ISD", "1"));

                Assert.Equal(new[] { "01011112222", "0298765432" }, reject.Rows.Cast<DataRow>().Select(r => r[1].ToString()));
                Assert.Single(dsNoTel.Tables["T_TelReject"].Select(" CGCODE = '1' AND TELNO = '0298765432' "));
                Assert.Equal(2, dsNoTel.Tables[1].Rows.Count);

                // setIPPhone_Initialized: columns COMDIV, ID, PWD, SERVER_IP, LTELNO by position
                DataTable logins = request.GetTelServer070R_2("QUICK", "DB1", "", "1");
                Assert.Single(logins.Select("ComDIv = 'L'"));
                Assert.Equal("02", logins.Rows[0]["DDD"]);
                Assert.Equal("07012340002", logins.Rows[1][4]);
                DataRow centrix = request.GetTelServer070R_New("FOODQUICK", "", "", "3").Rows[0];
                Assert.Equal(new[] { "K", "07056780001=user1", "kt0001", "localhost" }, Enumerable.Range(0, 4).Select(i => centrix[i].ToString()));
            }
        }

        [Fact]
        public void CallWithoutTheServiceThrowsForTheCallersCatch()
        {
            // nothing listens on the port: InsertTelToday and the configuration screen catch this
            Assert.ThrowsAny<CommunicationException>(() => Request(FreePort()).InsertTelnotoday3(BizDiv.Drive.ToString(), "DB1", "2", "01055556666", "2002"));
        }
    }
}
