/*
 * Checks SetupXml and IPhoneData against the XML files in the folder that GetCurrPath returns.
 * SetupXml maps setup.xml to a Hashtable keyed by setting name, and IPhoneData reads
 * setupIPhone.xml into a DataTable and a list of IPhoneListData. Tests that change a file read its
 * text first and write it back in finally, so the shipped copy returns even after a failing
 * assertion. A missing file makes the readers give null or an empty list.
 */
using System.Collections;
using System.IO;
using System.Linq;
using TelServer;
using Xunit;

namespace TelServer.Tests
{
    /// <summary>
    /// setup.xml and setupIPhone.xml lie beside the program; these tests use the copies in the test
    /// folder and put the shipped ones back.
    /// </summary>
    public class SetupFileTests
    {
        private static string PathOf(string file)
        {
            // GetCurrPath is the folder the readers use, so these tests edit the very files that
            // get read.
            return Path.Combine(new SetupXml().GetCurrPath(), file);
        }

        [Fact]
        public void ShippedSetupHasWhatStartUpReads()
        {
            Hashtable ht = new SetupXml().ReadXml();

            Assert.Equal("N", ht["UseMulti"]);
            Assert.Equal("QUICK", ht["BizDiv"]);
            Assert.Equal("9920", ht["SocketPort"]);
            Assert.Equal("사용 안함", ht["KindofMachine"]);
            // A setting absent from the file reads as null, which is what a Hashtable returns for
            // a missing key.
            Assert.Null(ht["SocketIP"]);
        }

        [Fact]
        public void SavedSettingsReadBackAndMissingFileGivesNull()
        {
            string path = PathOf("setup.xml");
            string shipped = File.ReadAllText(path);
            try
            {
                Hashtable saved = new Hashtable { { "BizDiv", "생각대로[수원]" }, { "CcCode", "666666666" }, { "SocketIP", "" } };
                // A return of 0 is the success value the test expects from WriteXml.
                Assert.Equal(0, new SetupXml().WriteXml(saved));

                Hashtable read = new SetupXml().ReadXml();
                Assert.Equal("생각대로[수원]", read["BizDiv"]);
                Assert.Equal("666666666", read["CcCode"]);
                // The empty SocketIP does not come back as a key, so an empty value and an absent
                // one read the same.
                Assert.False(read.ContainsKey("SocketIP"));

                File.Delete(path);
                // With the file gone, ReadXml gives null rather than an empty table.
                Assert.Null(new SetupXml().ReadXml());
            }
            finally
            {
                File.WriteAllText(path, shipped);
            }
        }

        [Fact]
        public void InternetPhonesAreReadInLoginColumnOrder()
        {
            string path = PathOf("setupIPhone.xml");
            string shipped = File.ReadAllText(path);
            try
            {
                File.WriteAllText(path, "<IPhoneInfo><pInfo><Info><LTELNO>07012345678</LTELNO><COMDIV>L</COMDIV>"
                    + "<ID>lg01</ID><PWD>pw</PWD><SERVER_IP>10.1.1.1</SERVER_IP></Info></pInfo></IPhoneInfo>");

                IPhoneData data = new IPhoneData();
                System.Data.DataTable table = data.GetIPhoneData();
                // Columns come out as COMDIV, ID, PWD, SERVER_IP, LTELNO whatever order the
                // elements have in the file, and DDD is not a column.
                Assert.Equal(new object[] { "L", "lg01", "pw", "10.1.1.1", "07012345678" }, table.Rows[0].ItemArray);
                Assert.False(table.Columns.Contains("DDD"));

                IPhoneListData phone = (IPhoneListData)data.GetData().Single();
                Assert.Equal("07012345678", phone.TelNo);
                Assert.Equal("L", phone.Vender);

                File.Delete(path);
                // The same IPhoneData object rereads the file on each call, so deleting the file
                // changes both results.
                Assert.Null(data.GetIPhoneData());
                Assert.Empty(data.GetData());
            }
            finally
            {
                File.WriteAllText(path, shipped);
            }
        }
    }
}
