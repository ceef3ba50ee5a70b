/*
 * Shows a day's answered and abandoned calls and its hourly counts, read from XML files in the
 * ConnectedCall, AbandonedCall, ConnectedCount and AbandonedCount folders beside the executable.
 * Each file is named by MainWindow.GetDateFileName for a date: calendar1 drives the answered list,
 * calendar2 the abandoned list and total export, and datePicker1 the chart. Searches filter by Cid
 * or DivNum with an escaped LIKE pattern, while dtConnected and dtAbandoned keep the whole tables
 * that the Excel exports write. Each export starts Excel through COM, and the helpers fill the
 * workbook held in shared fields. The handler then quits Excel and opens the saved file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using System.Runtime.InteropServices;
using vhCalendar;
using DevExpress.Xpf.Charts;
using System.Diagnostics;
using System.Reflection;

namespace TelServer
{
    /// <summary>
    /// ucReceivedData.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ucReceivedData : UserControl
    {
        /// <summary>
        /// Holds the path of the call file most recently read by one of the list methods.
        /// </summary>
        string sFileName = string.Empty;
        /// <summary>
        /// Holds the whole table from the last answered-call file read, even while the grid shows
        /// only search hits, and bExcel_Click exports it.
        /// </summary>
        DataTable dtConnected;
        DataTable dtAbandoned;
        /// <summary>
        /// These Excel objects are shared between an export handler and the helper methods. The
        /// handler sets excelApp, CreateExcelFile sets excelWorkbook, and the handler clears all
        /// four after closing.
        /// </summary>
        Microsoft.Office.Interop.Excel.Application excelApp;
        Microsoft.Office.Interop.Excel.Workbook excelWorkbook;
        Microsoft.Office.Interop.Excel.Sheets excelSheets;
        Microsoft.Office.Interop.Excel.Worksheet excelWorksheet;
        /// <summary>
        /// Maps Excel's main window handle to its process id, so CreateExcelFile can kill that
        /// process after a failure.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);
        public ucReceivedData()
        {
            InitializeComponent();
            datePicker1.SelectedDate = System.DateTime.Today;

            // Searches on both tabs start by Cid.
            rbCid.IsChecked = true;
            rbCid2.IsChecked = true;

            // The tables start empty rather than null, so an export before any load still has a
            // table to write.
            dtConnected = new DataTable();
            dtAbandoned = new DataTable();

            rbConnected.IsChecked = true;
        }
        public string GetCurrPath()
        {
            string path = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
            // Cuts at the last backslash, which gives the folder with no trailing separator.
            int pos = path.LastIndexOf("\\");
            path = path.Substring(0, pos);
            return path;
        }
        public void ResetChart()
        {
            // Runs synchronously through the Dispatcher, so a caller on another thread can refresh
            // the chart and wait until it is done.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(delegate ()
            {
                try
                {
                    string fileName = string.Empty;
                    // Chooses the answered or the abandoned count file for datePicker1's date.
                    if ((bool)rbConnected.IsChecked && rbConnected.IsChecked != null)
                    {
                        fileName = string.Format(@"{0}\ConnectedCount\{1}.xml", GetCurrPath(), ((MainWindow)Application.Current.MainWindow).GetDateFileName((DateTime)datePicker1.SelectedDate));
                    }
                    else
                    {
                        fileName = string.Format(@"{0}\AbandonedCount\{1}.xml", GetCurrPath(), ((MainWindow)Application.Current.MainWindow).GetDateFileName((DateTime)datePicker1.SelectedDate));
                    }
                    using (DataSet ds = new DataSet())
                    {
                        // InferSchema reads every value as a string, so each row's Count is parsed
                        // below. The chart binds to the first table read.
                        ds.ReadXml(fileName, XmlReadMode.InferSchema);

                        DataTable dt = ds.Tables[0];
                        ccTimeCount.DataSource = dt;

                        int iTotal = 0;
                        foreach (DataRow dr in dt.Rows)
                        {
                            // For example, rows with Count "3", "0" and "5" give a total of 8.
                            iTotal += int.Parse(dr["Count"].ToString());
                        }
                        lTotalCount.Content = iTotal.ToString();
                    }
                }
                catch (Exception)
                {
                    ccTimeCount.DataSource = null;
                    lTotalCount.Content = "0";
                }

            }));
        }
        public void SetToday()
        {
            // Leaves today as the only selected date on each calendar, clearing the others first.
            calendar1.ClearSelectedDates(true);
            calendar1.SelectedDate = System.DateTime.Today;
            calendar1.UpdateCalendar();

            calendar2.ClearSelectedDates(true);
            calendar2.SelectedDate = System.DateTime.Today;
            calendar2.UpdateCalendar();
        }
        #region 통화내역 검색
        private void bSearch_Click(object sender, RoutedEventArgs e)
        {
            
            // A blank or all-space key shows every row instead of filtering.
            if (tbKeyCid.Text.Trim().Length > 0)
            {
                GetReceivedData(tbKeyCid.Text.Trim());
            }
            else
            {
                GetReceivedData();
            }
        }
        /// <summary>
        /// Prepares text for a quoted DataColumn LIKE pattern. The wildcards * and %, and the
        /// brackets, are each wrapped in brackets so they match literally. A single quote is
        /// doubled to stay inside the literal, so 10%'s becomes 10[%]''s.
        /// </summary>
        string EscapeLikeValue(string value)
        {
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '[':
                    case ']':
                    case '%':
                    case '*':
                        sb.Append('[').Append(ch).Append(']');
                        break;
                    case '\'':
                        sb.Append("''");
                        break;
                    default:
                        sb.Append(ch);
                        break;
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Reloads the whole answered-call file for calendar1's date into dtConnected and lists its
        /// rows in file order. Columns are read by position as Time, InNum, Cid and DivNum, so the
        /// file needs at least four. Any failure, such as a missing file, leaves the grid empty.
        /// </summary>
        public void GetReceivedData()
        {
            try
            {
                List<ReceivedData> list = new List<ReceivedData>();
                sFileName = string.Format(@"{0}\ConnectedCall\{1}.xml", GetCurrPath(), ((MainWindow)Application.Current.MainWindow).GetDateFileName((DateTime)calendar1.SelectedDate));
                using (DataSet ds = new DataSet())
                {
                    ds.ReadXml(sFileName, XmlReadMode.InferSchema);
                    dtConnected = ds.Tables[0];
                    dgList.ItemsSource = null;

                    foreach (DataRow dr in dtConnected.Rows)
                    {
                        list.Add(new ReceivedData
                        {
                            Time = dr[0].ToString(),
                            InNum = dr[1].ToString(),
                            Cid = dr[2].ToString(),
                            DivNum = dr[3].ToString()
                        });
                    }

                }
                
                dgList.ItemsSource = list;
            }
            catch (Exception)
            {
                dgList.ItemsSource = null;
            }
        }
        /// <summary>
        /// Reads the same file and columns as GetReceivedData(), but lists only rows whose Cid or
        /// DivNum contains key, as rbCid chooses. dtConnected still holds the whole file, so an
        /// export ignores the filter.
        /// </summary>
        public void GetReceivedData(string key)
        {
            try
            {
                List<ReceivedData> list = new List<ReceivedData>();
                sFileName = string.Format(@"{0}\ConnectedCall\{1}.xml", GetCurrPath(), ((MainWindow)Application.Current.MainWindow).GetDateFileName((DateTime)calendar1.SelectedDate));
                using (DataSet ds = new DataSet())
                {
                    ds.ReadXml(sFileName, XmlReadMode.InferSchema);
                    dtConnected = ds.Tables[0];
                    DataRow[] drs;
                    if ((bool)rbCid.IsChecked && rbCid.IsChecked != null)
                    {
                        // Filters by column name, so the file must have a Cid or DivNum column.
                        // The % on both sides makes a contains match, so key 1234 matches
                        // 0212345678.
                        drs = dtConnected.Select(string.Format("Cid like '%{0}%'", EscapeLikeValue(key)));
                    }
                    else
                    {
                        drs = dtConnected.Select(string.Format("DivNum like '%{0}%'", EscapeLikeValue(key)));
                    }
                    dgList.ItemsSource = null;

                    foreach (DataRow dr in drs)
                    {
                        list.Add(new ReceivedData
                        {
                            Time = dr[0].ToString(),
                            InNum = dr[1].ToString(),
                            Cid = dr[2].ToString(),
                            DivNum = dr[3].ToString()
                        });
                    }

                }

                // Orders the hits by ReceivedData's default comparison. A failure here also ends
                // in the catch and empties the grid.
                list.Sort();
                dgList.ItemsSource = list;
            }
            catch (Exception)
            {
                dgList.ItemsSource = null;
            }
        }
        /// <summary>
        /// Reloads the abandoned-call file for calendar2's date into dtAbandoned. This file is read
        /// as three columns, Time, Cid and DivNum, so InNum stays unset in each item.
        /// </summary>
        public void GetAbandonedData()
        {
            try
            {
                List<ReceivedData> list = new List<ReceivedData>();
                sFileName = string.Format(@"{0}\AbandonedCall\{1}.xml", GetCurrPath(), ((MainWindow)Application.Current.MainWindow).GetDateFileName((DateTime)calendar2.SelectedDate));
                using (DataSet ds = new DataSet())
                {
                    ds.ReadXml(sFileName, XmlReadMode.InferSchema);
                    dtAbandoned = ds.Tables[0];
                    dgAbandonList.ItemsSource = null;

                    foreach (DataRow dr in dtAbandoned.Rows)
                    {
                        list.Add(new ReceivedData
                        {
                            Time = dr[0].ToString(),
                            Cid = dr[1].ToString(),
                            DivNum = dr[2].ToString()
                        });
                    }

                }
                dgAbandonList.ItemsSource = list;
            }
            catch (Exception)
            {
                dgAbandonList.ItemsSource = null;
            }

        }
        /// <summary>
        /// Runs the abandoned search by Cid or DivNum, as rbCid2 chooses, while dtAbandoned keeps
        /// the whole file for export.
        /// </summary>
        public void GetAbandonedData(string key)
        {
            try
            {
                List<ReceivedData> list = new List<ReceivedData>();
                sFileName = string.Format(@"{0}\AbandonedCall\{1}.xml", GetCurrPath(), ((MainWindow)Application.Current.MainWindow).GetDateFileName((DateTime)calendar2.SelectedDate));
                using (DataSet ds = new DataSet())
                {
                    ds.ReadXml(sFileName, XmlReadMode.InferSchema);
                    dtAbandoned = ds.Tables[0];
                    DataRow[] drs;
                    if ((bool)rbCid2.IsChecked && rbCid2.IsChecked != null)
                    {
                        // Select's sort argument orders the hits by Time. Under InferSchema that
                        // column is text, so they are ordered by characters rather than by value.
                        drs = dtAbandoned.Select(string.Format("Cid like '%{0}%'", EscapeLikeValue(key)), "Time");
                    }
                    else
                    {
                        drs = dtAbandoned.Select(string.Format("DivNum like '%{0}%'", EscapeLikeValue(key)), "Time");
                    }
                    dgAbandonList.ItemsSource = null;

                    foreach (DataRow dr in drs)
                    {
                        list.Add(new ReceivedData
                        {
                            Time = dr[0].ToString(),
                            Cid = dr[1].ToString(),
                            DivNum = dr[2].ToString()
                        });
                    }

                }

                dgAbandonList.ItemsSource = list;
            }
            catch (Exception)
            {
                dgAbandonList.ItemsSource = null;
            }

        }
        #endregion
        #region Event
        private void bAllData_Click(object sender, RoutedEventArgs e)
        {
            
            GetReceivedData();
        }

        /// <summary>
        /// Each date change reloads the whole day and discards any search filter.
        /// </summary>
        private void calendar1_SelectedDateChanged(object sender, vhCalendar.SelectedDateChangedEventArgs e)
        {
            
            GetReceivedData();
        }

        private void bAbandonAllData_Click(object sender, RoutedEventArgs e)
        {
            GetAbandonedData();
        }

        private void datePicker1_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            ResetChart();

        }

        private void calendar2_SelectedDateChanged(object sender, vhCalendar.SelectedDateChangedEventArgs e)
        {
            GetAbandonedData();
        }

        /// <summary>
        /// Clicking a tab header reloads its data from disk, so records written since the last load
        /// appear.
        /// </summary>
        private void tiAbandonedData_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GetAbandonedData();
        }

        private void tiReceivedData_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GetReceivedData();
        }

        private void tiTimeCount_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ResetChart();
        }

        private void bAbandonSearch_Click(object sender, RoutedEventArgs e)
        {
            
            if (tbAbandonKeyCid.Text.Trim().Length > 0)
            {
                GetAbandonedData(tbAbandonKeyCid.Text.Trim());
            }
            else
            {
                GetAbandonedData();
            }
        }

        /// <summary>
        /// Only recolors the buttons; a search reads the checked state when it runs.
        /// </summary>
        private void rbCid_Checked(object sender, RoutedEventArgs e)
        {
            rbCid.Foreground = Brushes.YellowGreen;
            rbDivNum.Foreground = Brushes.White;
        }

        private void rbDivNum_Checked(object sender, RoutedEventArgs e)
        {
            rbDivNum.Foreground = Brushes.YellowGreen;
            rbCid.Foreground = Brushes.White;
        }

        private void rbCid2_Checked(object sender, RoutedEventArgs e)
        {
            rbCid2.Foreground = Brushes.YellowGreen;
            rbDivNum2.Foreground = Brushes.White;
        }

        private void rbDivNum2_Checked(object sender, RoutedEventArgs e)
        {
            rbDivNum2.Foreground = Brushes.YellowGreen;
            rbCid2.Foreground = Brushes.White;
        }

        /// <summary>
        /// Exports dtConnected, the whole last-loaded answered table, to the ConnectedCount folder
        /// as .xls and opens it.
        /// </summary>
        private void bExcel_Click(object sender, RoutedEventArgs e)
        {
            #region 엑셀 다운로드
            try
            {
                //엑셀를 실행
                excelApp = new Microsoft.Office.Interop.Excel.Application(); //Guid("00024500-0000-0000-C000-000000000046")

                // 파일 경로 얻기
                MakeDirectory(string.Format(@"{0}\ConnectedCount", GetCurrPath()));

                // The name is the first ten characters of calendar1's date as the current culture
                // formats it. An unset date gives an empty string, and Substring throws into the
                // catch.
                string path = string.Format(@"{0}\ConnectedCount\{1}.xls", GetCurrPath(), calendar1.SelectedDate.ToString().Substring(0, 10));

                // If CreateExcelFile failed, it has shown its own error and left excelWorkbook
                // null. The Close below then throws, and this catch shows its message too.
                SaveExcelData(path, dtConnected, true);
                excelWorkbook.Close();
                excelSheets = null;
                excelWorksheet = null;
                excelWorkbook = null;
                // Excel is quit and the references are dropped before the saved file opens in a
                // separate excel.exe process.
                excelApp.Application.Quit();
                excelApp = null;

                ProcessStartInfo psi = new ProcessStartInfo("excel.exe", "\"" + path + "\"");
                Process.Start(psi);
            }
            catch (Exception)
            {
                MessageBox.Show("- 엑셀 프로그램이 설치되어 있는지 확인해주세요.", "알림", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            #endregion
        }
        /// <summary>
        /// Creates the folder, and any missing parents, only when it does not exist.
        /// </summary>
        void MakeDirectory(string sPath)
        {
            DirectoryInfo di = new DirectoryInfo(sPath);
            if (di.Exists == false)
                di.Create();
        }
        /// <summary>
        /// Needs excelApp set by the caller, and adds a workbook with one worksheet. On failure it
        /// closes any workbook, kills the Excel process found through its window, clears excelApp,
        /// shows the error and returns false.
        /// </summary>
        public Boolean CreateExcelFile(string path)
        {
            try
            {
                excelWorkbook = excelApp.Workbooks.Add(Microsoft.Office.Interop.Excel.XlWBATemplate.xlWBATWorksheet);
            }
            catch (Exception ex)
            {
                if (excelWorkbook != null)
                    excelWorkbook.Close();

                excelWorkbook = null;
                if (excelApp != null)
                {
                    int excelPid;
                    GetWindowThreadProcessId(new IntPtr(excelApp.Hwnd), out excelPid);
                    Process.GetProcessById(excelPid).Kill();
                }
                excelApp = null;
                MessageBox.Show(string.Format("CreateExcelFile 오류\r\n {0}", ex.Message), "오류", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the table into a new workbook, column names first when bHeader is set, and saves
        /// it at path. The caller closes the workbook and quits Excel.
        /// </summary>
        public void SaveExcelData(string path, DataTable dt, bool bHeader)
        {
            if (!CreateExcelFile(path))
                return;

            excelSheets = excelWorkbook.Worksheets;
            // Excel sheets and cells count from 1, so the first sheet is index 1 and DataTable
            // column 0 goes to cell column 1.
            excelWorksheet = (Microsoft.Office.Interop.Excel.Worksheet)excelSheets[1];

            int row = 1;
            if (bHeader)
            {
                for (int col = 0; col < dt.Columns.Count; col++)
                    excelWorksheet.Cells[row, col + 1] = dt.Columns[col].ColumnName;
                // With a header row, data start on row 2; without one, on row 1.
                row++;
            }

            foreach (DataRow dr in dt.Rows)
            {
                for (int col = 0; col < dt.Columns.Count; col++)
                    excelWorksheet.Cells[row, col + 1] = dr[col].ToString();
                row++;
            }

            excelWorkbook.SaveAs(path);
        }

        /// <summary>
        /// Writes calendar2's day hour by hour, answered and abandoned counts side by side, and
        /// saves it at path. False, with the workbook still open, when neither count file exists.
        /// </summary>
        public bool SaveTotalCountToExcel(string path)
        {
            if (!CreateExcelFile(path))
                return false;

            // The total uses calendar2's date, which is the date the abandoned tab shows.
            string fileDate = ((MainWindow)Application.Current.MainWindow).GetDateFileName((DateTime)calendar2.SelectedDate);
            DataTable connected = ReadCountTable(string.Format(@"{0}\ConnectedCount\{1}.xml", GetCurrPath(), fileDate));
            DataTable abandoned = ReadCountTable(string.Format(@"{0}\AbandonedCount\{1}.xml", GetCurrPath(), fileDate));
            if (connected == null && abandoned == null)
                return false;

            excelSheets = excelWorkbook.Worksheets;
            excelWorksheet = (Microsoft.Office.Interop.Excel.Worksheet)excelSheets[1];
            excelWorksheet.Cells[1, 1] = "Time";
            excelWorksheet.Cells[1, 2] = "Connected";
            excelWorksheet.Cells[1, 3] = "Abandoned";

            int row = 2;
            // Rows follow the answered table if it exists, else the abandoned one, so a Time found
            // only in the other table is dropped. Answered times 09 and 10 with abandoned 09 and
            // 11 give rows 09 and 10; row 10's abandoned count is 0, and 11 is not written.
            foreach (DataRow dr in (connected ?? abandoned).Rows)
            {
                string time = dr["Time"].ToString();
                excelWorksheet.Cells[row, 1] = time;
                excelWorksheet.Cells[row, 2] = CountAt(connected, time);
                excelWorksheet.Cells[row, 3] = CountAt(abandoned, time);
                row++;
            }

            excelWorkbook.SaveAs(path);
            return true;
        }

        /// <summary>
        /// Returns null for a missing file. A file that cannot be read or yields no table throws to
        /// the export handler's catch.
        /// </summary>
        DataTable ReadCountTable(string fileName)
        {
            if (!File.Exists(fileName))
                return null;
            DataSet ds = new DataSet();
            ds.ReadXml(fileName, XmlReadMode.InferSchema);
            return ds.Tables[0];
        }

        /// <summary>
        /// Returns the Count of the first row whose Time text equals time exactly, or "0" when the
        /// table is null or has no such row.
        /// </summary>
        string CountAt(DataTable table, string time)
        {
            if (table != null)
            {
                foreach (DataRow dr in table.Rows)
                {
                    if (dr["Time"].ToString().Equals(time))
                        return dr["Count"].ToString();
                }
            }
            return "0";
        }

        /// <summary>
        /// Writes calendar2's hourly totals to the TotalCount folder and opens them. The workbook
        /// is closed even when nothing was saved, and excel.exe starts only after a save.
        /// </summary>
        private void bTotalExcel_Click(object sender, RoutedEventArgs e)
        {
            #region 엑셀 다운로드
            try
            {
                //엑셀를 실행
                excelApp = new Microsoft.Office.Interop.Excel.Application(); //Guid("00024500-0000-0000-C000-000000000046")

                // 파일 경로 얻기
                MakeDirectory(string.Format(@"{0}\TotalCount", GetCurrPath()));

                string path = string.Format(@"{0}\TotalCount\{1}.xls", GetCurrPath(), calendar2.SelectedDate.ToString().Substring(0, 10));

                bool ret = SaveTotalCountToExcel(path);
                if(!ret)
                {
                    MessageBox.Show("- 데이터 파일이 존재하지 않습니다.", "오류", MessageBoxButton.OK, MessageBoxImage.Exclamation);                    
                }
                // SaveTotalCountToExcel returns false with the workbook still open, so Close runs
                // on both paths. excelWorkbook is null, and Close throws into the catch, only when
                // CreateExcelFile failed.
                excelWorkbook.Close();
                excelSheets = null;
                excelWorksheet = null;
                excelWorkbook = null;
                excelApp.Application.Quit();
                excelApp = null;

                if (ret)
                {
                    ProcessStartInfo psi = new ProcessStartInfo("excel.exe", "\"" + path + "\"");
                    Process.Start(psi);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("- 엑셀 프로그램이 설치되어 있는지 확인해주세요.", "오류", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            #endregion
        }

        /// <summary>
        /// Recolors the buttons and redraws the chart from the answered count file.
        /// </summary>
        private void rbConnected_Checked(object sender, RoutedEventArgs e)
        {
            rbConnected.Foreground = Brushes.YellowGreen;
            rbAbandoned.Foreground = Brushes.White;
            ResetChart();
        }

        /// <summary>
        /// Recolors the buttons and redraws the chart from the abandoned count file.
        /// </summary>
        private void rbAbandoned_Checked(object sender, RoutedEventArgs e)
        {
            rbAbandoned.Foreground = Brushes.YellowGreen;
            rbConnected.Foreground = Brushes.White;
            ResetChart();
        }

        /// <summary>
        /// Does the same as bTotalExcel_Click and writes the same TotalCount file for calendar2's
        /// date.
        /// </summary>
        private void bTotalAbandonExcel_Click(object sender, RoutedEventArgs e)
        {
            #region 엑셀 다운로드
            try
            {
                //엑셀를 실행
                excelApp = new Microsoft.Office.Interop.Excel.Application(); //Guid("00024500-0000-0000-C000-000000000046")

                // 파일 경로 얻기
                MakeDirectory(string.Format(@"{0}\TotalCount", GetCurrPath()));

                string path = string.Format(@"{0}\TotalCount\{1}.xls", GetCurrPath(), calendar2.SelectedDate.ToString().Substring(0, 10));

                bool ret = SaveTotalCountToExcel(path);
                if (!ret)
                {
                    MessageBox.Show("- 데이터 파일이 존재하지 않습니다.", "오류", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                excelWorkbook.Close();
                excelSheets = null;
                excelWorksheet = null;
                excelWorkbook = null;
                excelApp.Application.Quit();
                excelApp = null;

                if (ret)
                {
                    ProcessStartInfo psi = new ProcessStartInfo("excel.exe", "\"" + path + "\"");
                    Process.Start(psi);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("- 엑셀 프로그램이 설치되어 있는지 확인해주세요.", "오류", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            #endregion
        }

        /// <summary>
        /// Exports dtAbandoned, the whole last-loaded abandoned table regardless of any search, to
        /// AbandonedCount under calendar2's date.
        /// </summary>
        private void bAbandonExcel_Click(object sender, RoutedEventArgs e)
        {
            #region 엑셀 다운로드
            try
            {
                //엑셀를 실행
                excelApp = new Microsoft.Office.Interop.Excel.Application(); //Guid("00024500-0000-0000-C000-000000000046")

                // 파일 경로 얻기
                MakeDirectory(string.Format(@"{0}\AbandonedCount", GetCurrPath()));

                string path = string.Format(@"{0}\AbandonedCount\{1}.xls", GetCurrPath(), calendar2.SelectedDate.ToString().Substring(0, 10));

                SaveExcelData(path, dtAbandoned, true);
                excelWorkbook.Close();
                excelSheets = null;
                excelWorksheet = null;
                excelWorkbook = null;
                excelApp.Application.Quit();
                excelApp = null;

                ProcessStartInfo psi = new ProcessStartInfo("excel.exe", "\"" + path + "\"");
                Process.Start(psi);
            }
            catch (Exception)
            {
                MessageBox.Show("- 엑셀 프로그램이 설치되어 있는지 확인해주세요.", "오류", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            #endregion
        }
        #endregion
    }
}
