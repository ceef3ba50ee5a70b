/*
 * Saves phone-line settings to setupIPhone.xml in the folder of the executing assembly's first
 * module, and reads them back either as IPhoneListData objects or as a DataTable. Save writes an
 * IPhoneInfo/pInfo/Info hierarchy that both readers query, so element names must stay the same in
 * all three methods. IPhoneTemp pairs a caller id with the time it was received.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Xml.Linq;
using System.Windows.Data;
using System.Data;

namespace TelServer
{
    class IPhoneData
    {
        /// <summary>
        /// Cuts the first module's full path at its last directory separator, so
        /// "C:\app\TelServer.exe" gives "C:\app".
        /// </summary>
        public string GetCurrPath()
        {
            string sPath;
            sPath = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;

            int i;
            i = sPath.LastIndexOf(Path.DirectorySeparatorChar);

            sPath = sPath.Substring(0, i);

            return sPath;
        }

        /// <summary>
        /// Every item in the view must be an IPhoneListData or the cast throws; all entries go
        /// under a single pInfo element, and XDocument.Save replaces any existing file.
        /// </summary>
        public void Save(CollectionView items)
        {
            XDocument oSaveFile = new XDocument();
            XElement root = new XElement("IPhoneInfo");
            XElement InfoElement = new XElement("pInfo");
            foreach (var item in items)
            {
                IPhoneListData pinfo = (IPhoneListData)item;
                XElement infoNode = new XElement("Info");
                // These element names are the keys both readers look up; Vender is stored as
                // COMDIV and PW as PWD.
                infoNode.Add(new XElement("LTELNO", pinfo.TelNo));
                infoNode.Add(new XElement("COMDIV", pinfo.Vender));
                infoNode.Add(new XElement("ID", pinfo.ID));
                infoNode.Add(new XElement("PWD", pinfo.PW));
                infoNode.Add(new XElement("SERVER_IP", pinfo.ServerIP));
                InfoElement.Add(infoNode);
            }
            root.Add(InfoElement);

            oSaveFile.Add(root);
            string sPath = string.Format("{0}\\setupIPhone.xml", GetCurrPath());
            oSaveFile.Save(sPath);
        }

        /// <summary>
        /// Returns an empty list when the file does not exist; an Info element missing any of the
        /// five children makes Element return null, so reading Value throws.
        /// </summary>
        public IEnumerable<object> GetData()
        {
            List<IPhoneListData> ipinfo = new List<IPhoneListData>();
            string sPath = string.Format("{0}\\setupIPhone.xml", GetCurrPath());
            if (System.IO.File.Exists(sPath))
            {
                XDocument loadedData = XDocument.Load(sPath);
                var matchConditions = from infos in loadedData.Elements("IPhoneInfo").Elements("pInfo").Elements("Info")
                                      select infos;

                foreach (var items in matchConditions)
                {
                    // Arguments follow the constructor's order: TelNo, Vender, ID, PW, ServerIP.
                    ipinfo.Add(new IPhoneListData(items.Element("LTELNO").Value
                                               , items.Element("COMDIV").Value
                                               , items.Element("ID").Value
                                               , items.Element("PWD").Value
                                               , items.Element("SERVER_IP").Value
                                               ));
                }
            }
            return ipinfo;
        }

        /// <summary>
        /// Unlike GetData, returns null rather than an empty table when the file does not exist,
        /// even though the columns are built first.
        /// </summary>
        public DataTable GetIPhoneData()
        {
            DataTable dt = null;
            string sPath = string.Format("{0}\\setupIPhone.xml", GetCurrPath());

            dt = new System.Data.DataTable() { TableName = "T_TelReject" };
            // Rows.Add fills columns by position, so the value array below must keep this order:
            // COMDIV, ID, PWD, SERVER_IP, LTELNO.
            dt.Columns.AddRange(new[]{ new DataColumn() { ColumnName = "COMDIV", DataType = typeof(string) }
                                            , new DataColumn() { ColumnName = "ID", DataType = typeof(string)}
                                            , new DataColumn() { ColumnName = "PWD", DataType = typeof(string) }
                                            , new DataColumn() { ColumnName = "SERVER_IP", DataType = typeof(string) }
                                            , new DataColumn() { ColumnName = "LTELNO", DataType = typeof(string) }
                                            });
            if (System.IO.File.Exists(sPath))
            {
                XDocument loadedData = XDocument.Load(sPath);
                var matchConditions = from infos in loadedData.Elements("IPhoneInfo").Elements("pInfo").Elements("Info")
                                      select infos;

                foreach (var items in matchConditions)
                {
                    dt.Rows.Add(new object[] { items.Element("COMDIV").Value
                                               , items.Element("ID").Value
                                               , items.Element("PWD").Value
                                               , items.Element("SERVER_IP").Value
                                               , items.Element("LTELNO").Value
                                               });
                }
            }
            else
            {
                return null;
            }
            return dt;
        }
    }

    class IPhoneListData
    {
        public IPhoneListData()
        {
        }

        /// <summary>
        /// The second parameter is the vendor, so callers pass values in a different order from the
        /// one the properties are assigned in.
        /// </summary>
        public IPhoneListData(string nTelNo
                        , string sVender
                        , string nID
                        , string nPW
                        , string nServerIP                        
                        )
        {
            this.TelNo    = nTelNo;
            this.ID       = nID;
            this.PW       = nPW;
            this.ServerIP = nServerIP;
            this.Vender   = sVender;
        }

        public string TelNo { get; set; }
        public string ID { get; set; }
        public string PW { get; set; }
        public string ServerIP { get; set; }
        public string Vender { get; set; }
    }

    public class IPhoneTemp
    {
        public string Cid { get; set; }
        public DateTime ReceivedTime { get; set; }

    }
}
