/*
 * Checks whether a newer build of the running program is available and opens the update form when
 * one is. UpdateCheck reads an Update.xml beside the executable and decrypts its version and
 * server fields with Decrypt. It then downloads ServerUpdate.xml from that server and compares the
 * server's version with the local one. Per-user registry values under registrylocation
 * (LastUpdateDate, defaultRemindMeID) decide whether a silent check is due. SetLanguage must run
 * before any message is shown, because every message comes from the static Language fields.
 */
using System;
using System.Text;
using System.IO;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Xml;
using System.Threading;
using System.Globalization;
using System.Net;
using System.Windows;
using Microsoft.Win32;

namespace Calterex.UpdaterDLL
{
    public class Update
    {
        /// <summary>
        /// Per-user registry path that ends in the executable's file name, so each program that
        /// uses this library keeps its own last check date and interval.
        /// </summary>
        public static string registrylocation = @"Software\Calterex\SellenoUpdater\" + new System.IO.FileInfo(Application.ExecutablePath).Name;
        /// <summary>
        /// Filled by ParseURLString from the decrypted server address before each download.
        /// </summary>
        private string UpdateURL="";
        private string UserName = "";
        private string Password = "";
        /// <summary>
        /// Set by UpdateCheck; the background thread reads it when it calls UpdateCheck again.
        /// </summary>
        private CultureInfo CurrentCulture=null;
        /// <summary>
        /// Returns DefaultValue when the name is absent. When the key itself does not exist,
        /// OpenSubKey yields null and GetValue throws; the catch then also returns DefaultValue.
        /// </summary>
        public static object ReadRegistry(string KeyName, object DefaultValue)
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(registrylocation);
            try
            {
                return rk.GetValue(KeyName, DefaultValue);
            }
            catch (Exception)
            {
                return DefaultValue;
            }
        }
        /// <summary>
        /// Every value is stored as its string form with the ExpandString kind, so readers get
        /// strings back and must convert them, as NextUpdateInterval does with Convert.ToInt32. Any
        /// failure is ignored.
        /// </summary>
        public static void WriteRegistry(string KeyName, object Value)
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(registrylocation))
                {
                    rk.SetValue(KeyName, Value.ToString(), RegistryValueKind.ExpandString);
                }
            }
            catch { }
        }
        /// <summary>
        /// Both overloads use the invariant culture, so a date written under one regional setting
        /// still parses under another; change them only as a pair.
        /// </summary>
        public static string ConvertDate(DateTime date)
        {
            return Convert.ToString(date, CultureInfo.InvariantCulture);
        }

        public static DateTime ConvertDate(string date)
        {
            return Convert.ToDateTime(date, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Reminder interval, stored as its enum number; a missing value reads as 0, which is
        /// NextRun.
        /// </summary>
        public UpdateInterval NextUpdateInterval
        {
            get
            {
                return (UpdateInterval)Convert.ToInt32(ReadRegistry("defaultRemindMeID", 0));
            }
            set
            {
                WriteRegistry("defaultRemindMeID",Convert.ToInt32(value) );
            }
        }
        /// <summary>
        /// Maps an interval to the number of days added to the last check date. NextRun, Unknow and
        /// any unlisted value give 0, so the next silent run checks again. Example: week2 gives 14.
        /// </summary>
        public static int GetUpdateDays(UpdateInterval Interval)
        {
            if (Interval == UpdateInterval.NextRun)
                return 0;
            else if (Interval == UpdateInterval.day1)
                return 1;
            else if (Interval == UpdateInterval.week1)
                return 7;
            else if (Interval == UpdateInterval.week2)
                return 14;
            else if (Interval == UpdateInterval.week3)
                return 21;
            else if (Interval == UpdateInterval.month1)
                return 30;
            return 0;
        }
        /// <summary>
        /// Null until SetLanguage runs; being static, these texts are shared by every Update
        /// instance.
        /// </summary>
        private static class Language
        {
            public static string msgNotFoundVersionTitle;
            public static string msgNotFoundVersion;
            public static string msgInternetConnectionTitle;
            public static string msgInternetConnection;
            public static string msgUpdateXmlNotFound;
            public static string msgServerUpdateXmlNotFound;
        }
        public enum UpdateInterval
        {
            Unknow=-1,
            NextRun = 0,
            day1 = 1,
            week1 = 2,
            week2 = 3,
            week3 = 4,
            month1 = 5
        }

        /// <summary>
        /// Every handler receives the same ApplicationCloseInfo object, so a handler that sets
        /// CancelClose is seen by whoever raised the event.
        /// </summary>
        public delegate void ApplicationCloseEvent(ApplicationCloseInfo EventInfo);
        public event ApplicationCloseEvent ApplicationClose;
        public class ApplicationCloseInfo
        {
            public bool CancelClose=false;
        }
        /// <summary>
        /// Working values of one check, kept in the ud field between the steps of UpdateCheck.
        /// </summary>
        internal class UpdateData
        {
            public Version VersionCurrent { get; set; }
            public DateTime DateCurrent { get; set; }
            public Version VersionNew { get; set; }
            public DateTime DateNew { get; set; }
            public string UpdateURL { get; set; }
            public string ProgramName { get; set; }
            public DateTime RememberDate { get; set; }
            public int defaultRemindMeID { get; set; }
            public bool ForceUpdate { get; set; }
        }
        private UpdateData ud = new UpdateData();
        /// <summary>
        /// Runs the whole check. With SilentMode set and CalledFromSeperateThread clear, it only
        /// records the culture, loads the messages and starts a thread that calls back with both
        /// flags true. Every exception ends in the outer catch: a visible check shows its message
        /// and a silent one discards it.
        /// </summary>
        public void UpdateCheck(CultureInfo _cultureInfo, bool SilentMode,bool CalledFromSeperateThread)
        {
            try
            {
                CurrentCulture = _cultureInfo;
                // A manual check records its start time as the last check before anything can
                // fail.
                if (!SilentMode)
                    WriteRegistry("LastUpdateDate", Update.ConvertDate(DateTime.Now));

                WriteRegistry("InfoCurrentCulture", CurrentCulture.Name);
                SetLanguage();


                if (SilentMode && !CalledFromSeperateThread)
                {
                    Thread myThread = new Thread(new ThreadStart(RunUpdateControlForThread));
                    // A background thread does not keep the process alive after the main form
                    // closes.
                    myThread.IsBackground = true;
                    myThread.Start();
                    return;
                }

                ud.ProgramName = Application.ProductName;
                ud.DateCurrent = DateTime.Now;
                // When no date is stored, the current time is the default, so a first silent run
                // sees a last check of now.
                ud.RememberDate = Update.ConvertDate(Update.ReadRegistry("LastUpdateDate",ConvertDate(ud.DateCurrent)).ToString());
                // Compares both times as default-culture strings, which only show whole seconds.
                // Example: on a first silent run the stored date defaults to now, IsToday is true
                // and the check goes ahead despite the interval.
                bool IsToday = ud.DateCurrent.ToString() == ud.RememberDate.ToString();

                ud.RememberDate = ud.RememberDate.AddDays(GetUpdateDays(this.NextUpdateInterval));
                // Silent runs stop here while the due date is still ahead. Example: a last check
                // on the 1st with week1 stored gives a due date of the 8th, so a silent run on the
                // 5th returns. With NextRun the due date is the last check itself, so the run
                // never waits.
                if (SilentMode && !IsToday && ud.DateCurrent < ud.RememberDate)
                    return;

                // Repeats only when the user picks Retry in a dialog; every other path reaches the
                // break at the end.
                while(true)
                {
                    if (CheckInternetConnection())
                    {
                        //XML Dosyasından bakalım güncelleme bilgileri var mı?
                        string UpdateFilePath = Path.GetDirectoryName(Application.ExecutablePath) + "\\Update.xml";
                        if (!File.Exists(UpdateFilePath))
                            throw new Exception(Language.msgUpdateXmlNotFound+" ("+UpdateFilePath+")");

                        DataSet dsx = new DataSet();
                        dsx.ReadXml(UpdateFilePath);
                        // Each field of the first VersionInfo row is Base64 text decrypted with
                        // the hashed key. A malformed field makes Decrypt or Version throw, which
                        // ends the check in the outer catch.
                        ud.VersionCurrent = new Version(Decrypt(dsx.Tables["VersionInfo"].Rows[0]["Version"].ToString(), true));
                        // The random 20-character query makes each request URL different, so
                        // caches cannot return an old ServerUpdate.xml. The decrypted URL must end
                        // with a separator, because the file name is appended directly.
                        ud.UpdateURL = Decrypt(dsx.Tables["VersionInfo"].Rows[0]["URL"].ToString(),true) + "ServerUpdate.xml?" + generateRandomString(20);
                        string ProgramName = Decrypt(dsx.Tables["VersionInfo"].Rows[0]["ProgramName"].ToString(),true);
                        string MainExecutable = Decrypt(dsx.Tables["VersionInfo"].Rows[0]["MainExecutable"].ToString(),true);
                        // Read as plain text, not decrypted; only the exact text "1" forces an
                        // update.
                        ud.ForceUpdate = dsx.Tables["VersionInfo"].Rows[0]["ForceUpdate"].ToString() == "1" ? true : false;

                        dsx.Dispose();
                        dsx = null;

                        //ServerInformation
                        using (DataSet ds = new DataSet())
                        {
                            try
                            {
                                // The decrypted address may carry credentials as
                                // user?password@address; they are split off here before the
                                // request.
                                ParseURLString(ud.UpdateURL, out UpdateURL, out UserName, out Password);

                                string Uri = UpdateURL;
                                WebRequest request = WebRequest.Create(Uri);
                                // Uses the system's default proxy settings.
                                request.Proxy = WebProxy.GetDefaultProxy(); // Enable automatic proxy detection.
                                request.Credentials = new NetworkCredential(UserName,Password,""); // Pass the credentials.
                                
                                XmlTextReader textReader = new XmlTextReader(request.GetResponse().GetResponseStream());

                                ds.ReadXml(textReader, XmlReadMode.Auto);
                            }
                            catch (Exception)
                            {
                                // Any download or parse failure is replaced by the localized
                                // message.
                                throw new Exception(Language.msgServerUpdateXmlNotFound);
                            }

                            // Recorded only after a successful download, so a failed silent
                            // attempt does not push back the next one.
                            WriteRegistry("LastUpdateDate", Update.ConvertDate(DateTime.Now));


                            // Rows are sorted by VersionInfo_Id in descending order, so the row
                            // with the highest id supplies the new version.
                            DataRow[] rows = ds.Tables["VersionInfo"].Select("", "VersionInfo_Id DESC");
                            ud.VersionNew = new Version(rows[0]["Version"].ToString());

                            if (ud.VersionNew.CompareTo(ud.VersionCurrent) <= 0 && !ud.ForceUpdate)
                            {
                                //NoUpdate Found

                                if (!SilentMode)
                                {
                                    if (MessageBox.Show(Language.msgNotFoundVersion, Language.msgNotFoundVersionTitle , MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Retry)
                                    {
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                // The form receives this instance and the silent flag; ShowDialog
                                // blocks this thread until the form closes.
                                frmUpdate frm = new frmUpdate(this, CurrentCulture, SilentMode);
                                frm.ShowDialog();
                            }
                        }
                    }
                    else
                    {
                        // When the probe fails, silent runs give up without a message.
                        if (!SilentMode)
                        {
                            if (MessageBox.Show(Language.msgInternetConnection, Language.msgInternetConnectionTitle , MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Retry)
                            {
                                continue;
                            }
                        }
                    }
                    break;
                }
            }
            catch (Exception exp)
            {
                if (!SilentMode)
                    MessageBox.Show(exp.Message);
            }
        }
        /// <summary>
        /// Probes connectivity by opening a TCP connection to port 80 of a fixed host. Any failure,
        /// name lookup included, counts as offline.
        /// </summary>
        private bool CheckInternetConnection()
        {
            try
            {
                System.Net.Sockets.TcpClient tc = new System.Net.Sockets.TcpClient("www.updateserver.example", 80);
                tc.Close();
            }
            catch {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Thread entry point; it reuses the culture saved before the thread started.
        /// </summary>
        private void RunUpdateControlForThread()
        {
            UpdateCheck(CurrentCulture,true,true);
        }

        /// <summary>
        /// Does nothing when no handler is attached; closeInfo then keeps whatever CancelClose
        /// value the caller set.
        /// </summary>
        public void RaiseApplicationCloseEvent(Update.ApplicationCloseInfo closeInfo)
        {
            if (ApplicationClose!=null)
                ApplicationClose(closeInfo);
            
        }
        /// <summary>
        /// Each character is chosen with even odds from a-z (codes 97-122) or 0-9 (codes 48-57).
        /// Next excludes its upper bound, so Next(1,3) yields 1 or 2. Example output for length 3:
        /// "a7k".
        /// </summary>
        public string generateRandomString(int length)
        {
            Random random = new Random();
            
            string returnValue = "";
            int cNumber;
            for (int i = 0; i < length; i++)
            {
                if (random.Next(1, 3) == 1)
                    cNumber = random.Next(97, 123);
                else
                    cNumber = random.Next(48, 58);
                returnValue += (char)cNumber;
            }
            return returnValue;
        }

        /// <summary>
        /// Picks messages by exact IETF tag. Only tr-TR and nl-NL have their own texts, so tr or
        /// nl-BE fall back to English. The fields are static, so checks running with different
        /// cultures share the texts of the last call.
        /// </summary>
        private void SetLanguage()
        {
            lock ("SetLanguage")
            {
                if (CurrentCulture.IetfLanguageTag == "tr-TR")
                {
                    Language.msgNotFoundVersionTitle = "Güncelleme bulunamadı.";
                    Language.msgNotFoundVersion = "Yazılımınızın üst versiyonu bulunmamaktadır.";
                    Language.msgInternetConnectionTitle = "Bağlantı yok.";
                    Language.msgInternetConnection = "Program internet bağlantısı sağlayamadı. Lütfen internet bağlantınızı kontrol ediniz.";
                    Language.msgUpdateXmlNotFound = "Update.xml dosyası bulunamadı.";
                    Language.msgServerUpdateXmlNotFound = "Güncelleştirme için çevrimiçi dosyası bulunamadı.";
                    
                }
                else if (CurrentCulture.IetfLanguageTag == "nl-NL")
                {
                    Language.msgNotFoundVersionTitle = "Geen update gevonden";
                    Language.msgNotFoundVersion = "Uw software is up-to-date, er is geen nieuwe update gevonden.";
                    Language.msgInternetConnectionTitle = "Geen connectie";
                    Language.msgInternetConnection = "De software kon geen verbinding maken met het internet, controleer uw internet verbinding.";
                    Language.msgUpdateXmlNotFound = "het bestand Update.xml is niet gevonden.";
                    Language.msgServerUpdateXmlNotFound = "De online bestanden die benodigd zijn voor de update zijn niet gevonden";
                }
                else
                {
                    Language.msgNotFoundVersionTitle = "No update found";
                    Language.msgNotFoundVersion = "Your software is up-to-date, no update was found.";
                    Language.msgInternetConnectionTitle = "No connection";
                    Language.msgInternetConnection = "The program could not connect to the internet, please check your internet connection.";
                    Language.msgUpdateXmlNotFound = "The file Update.xml could not be found.";
                    Language.msgServerUpdateXmlNotFound = "The online files for the update could not be found";
                     
                }
            }
        }
        /// <summary>
        /// Uses the same key derivation and cipher settings as Decrypt, so its Base64 output is the
        /// form Decrypt reads from Update.xml.
        /// </summary>
        private string Encrypt(string toEncrypt, bool useHashing)
        {
            byte[] keyArray;
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

            string SKey = "ENCRYPTION_KEY_PLACEHOLDER";

            // With useHashing, MD5 reduces the key string to 16 bytes, which TripleDES takes as a
            // two-key key. Without it the raw UTF-8 bytes are used, and these must be 16 or 24
            // bytes or setting Key throws.
            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(SKey));

                hashmd5.Clear();
            }
            else
                keyArray = UTF8Encoding.UTF8.GetBytes(SKey);

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            // ECB with PKCS7 padding rounds the output up to the next multiple of 8 bytes: 5 input
            // bytes give 8, and 8 give 16.
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();

            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        private string Decrypt(string cipherString, bool useHashing)
        {
            byte[] keyArray;
            // Input must be Base64 of whole 8-byte blocks produced with the same key; otherwise
            // FromBase64String or TransformFinalBlock throws.
            byte[] toEncryptArray = Convert.FromBase64String(cipherString);

            string SKey = "ENCRYPTION_KEY_PLACEHOLDER";

            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(SKey));

                hashmd5.Clear();
            }
            else
            {
                keyArray = UTF8Encoding.UTF8.GetBytes(SKey);
            }

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();
            return UTF8Encoding.UTF8.GetString(resultArray);
        }

        /// <summary>
        /// Full url içindeki parametreyi ayırır
        /// </summary>
        /// <param name="fullUpdateUrl"></param>
        /// <param name="updateUrl"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        private void ParseURLString(string fullUpdateUrl, out string updateUrl, out string userName, out string password)
        {
            userName = "";
            password = "";
            updateUrl = "";
            // The text before the first '@' is user?password and the text after it is the address.
            // Example: "user?secret@server/path/" gives "user", "secret" and "server/path/". A
            // user part without '?' makes the password index throw, and any text after a second
            // '@' is dropped.
            if (fullUpdateUrl.Contains("@"))
            {
                string[] allSection = fullUpdateUrl.Split('@');
                string[] userSection = allSection[0].Split('?');
                userName = userSection[0];
                password = userSection[1];
                updateUrl = allSection[1];
            }
            else
            {
                updateUrl = fullUpdateUrl;
            }
        }
    }
}
