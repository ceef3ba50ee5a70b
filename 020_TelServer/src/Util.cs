using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace TelServer
{
    /// <summary>
    /// 공통 함수: 로그 파일, 메시지 박스, 전화번호 문자열 처리, 수신거부 목록 파일
    /// </summary>
    class Util
    {
        private static readonly object logLock = new object();

        /// <summary>
        /// The folder of the program, where setup.xml lies.
        /// </summary>
        public string GetCurrPath()
        {
            return new SetupXml().GetCurrPath();
        }

        public void showMessageBox(string msg, string title)
        {
            ucConfig.showMessageBox(msg, title);
        }

        public void MakeDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// The first IPv4 address of this machine, or an empty string when it has none.
        /// </summary>
        public string GetFirstIPv4()
        {
            IPAddress address = Dns.GetHostEntry(Dns.GetHostName()).AddressList
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return address == null ? string.Empty : address.ToString();
        }

        #region 로그
        public void SaveErrorLog(string where, string msg)
        {
            WriteLog("Error", string.Format("[{0}] {1} : {2}", DateTime.Now.ToLongTimeString(), where, msg));
        }

        public void Save070Log(string where, string data)
        {
            WriteLog("070", string.Format("[{0}] {1} : {2}", DateTime.Now.ToLongTimeString(), where, data.TrimEnd('\0')));
        }

        public void SaveCallLog(string msg) { WriteLog("Call", msg); }
        public void SaveMakeCallLog(string msg) { WriteLog("MakeCall", msg); }
        public void SaveDiffusionLog(string msg) { WriteLog("Diffusion", msg); }
        public void SaveUserConnLog(string msg) { WriteLog("UserConn", msg); }
        public void SaveRedirectLog(string msg) { WriteLog("Redirect", msg); }
        public void SaveDebugLog(string msg) { WriteLog("Debug", msg); }

        /// <summary>
        /// Appends one line to Log\{kind}\{yyyyMMdd}.txt under the program folder.
        /// </summary>
        private void WriteLog(string kind, string line)
        {
            try
            {
                string folder = Path.Combine(GetCurrPath(), "Log", kind);
                lock (logLock)
                {
                    MakeDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd") + ".txt"), line + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch (IOException)
            {
            }
        }
        #endregion

        #region 전화번호
        /// <summary>
        /// Keeps the digits only: "(02) 555-1234" gives "025551234".
        /// </summary>
        public string trimNoNumber(string s)
        {
            return Regex.Replace(s, @"\D", "");
        }

        /// <summary>
        /// Position of the n-th (from 0) occurrence of sep in s, or -1.
        /// </summary>
        public int IndexOfnTH(string s, string sep, int n)
        {
            int pos = -1;
            for (int i = 0; i <= n; i++)
            {
                pos = s.IndexOf(sep, pos + 1, StringComparison.Ordinal);
                if (pos < 0)
                    return -1;
            }
            return pos;
        }

        /// <summary>
        /// Puts the centre's area code in front of a local number of 7 or 8 digits; numbers that
        /// already start with 0 and the 15xx/16xx numbers stay as they are.
        /// </summary>
        public string GetAddDDD(string ddd, string num)
        {
            string digits = trimNoNumber(num);
            if (digits.Length < 7 || digits.Length > 8 || digits.StartsWith("0") || digits.StartsWith("15") || digits.StartsWith("16"))
                return num;
            return ddd + digits;
        }

        /// <summary>
        /// True when rowTel is one of the numbers, separated by ',' or ';', that this server logs
        /// in to (setup Use070TelNo). Only the digits are compared.
        /// </summary>
        public bool getIPhoneLoginEachData(string loginTelNo, string rowTel)
        {
            string tel = trimNoNumber(rowTel);
            return tel.Length > 0 && loginTelNo.Split(',', ';').Any(n => trimNoNumber(n).Equals(tel));
        }
        #endregion

        #region 수신거부 목록
        private string TelRejectListPath()
        {
            return Path.Combine(GetCurrPath(), "TelRejectList.txt");
        }

        public void DelTelRejectList()
        {
            File.Delete(TelRejectListPath());
        }

        public void WriteTelRejectList(string line)
        {
            File.AppendAllText(TelRejectListPath(), line + Environment.NewLine, Encoding.UTF8);
        }
        #endregion
    }
}
