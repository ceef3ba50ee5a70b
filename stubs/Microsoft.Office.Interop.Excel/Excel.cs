// Stands in for Excel's automation interface (Microsoft.Office.Interop.Excel), a host program. A
// plain stand-in: workbooks of worksheets hold their cells in memory, and SaveAs writes the first
// sheet as tab-separated rows, which Excel opens.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlWBATemplate
    {
        xlWBATWorksheet = -4167
    }

    public class _Application
    {
        public Application Application
        {
            get { return (Application)this; }
        }
    }

    public class Application : _Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
        }

        public Workbooks Workbooks { get; private set; }

        /// <summary>Handle of Excel's main window; the stand-in has no window.</summary>
        public int Hwnd
        {
            get { return 0; }
        }

        public void Quit()
        {
            Workbooks.Clear();
        }
    }

    public class Workbooks
    {
        private readonly List<Workbook> workbooks = new List<Workbook>();

        /// <summary>
        /// The template is ignored, and every workbook starts with one empty worksheet; in Excel,
        /// that is also what xlWBATWorksheet gives.
        /// </summary>
        public Workbook Add(object template)
        {
            Workbook workbook = new Workbook(this);
            workbooks.Add(workbook);
            return workbook;
        }

        internal void Remove(Workbook workbook)
        {
            workbooks.Remove(workbook);
        }

        internal void Clear()
        {
            workbooks.Clear();
        }
    }

    public class Workbook
    {
        private readonly Workbooks owner;

        internal Workbook(Workbooks owner)
        {
            this.owner = owner;
            Worksheets = new Sheets();
        }

        public Sheets Worksheets { get; private set; }

        public void SaveAs(string fileName)
        {
            File.WriteAllText(fileName, Worksheets[1].ToText(), Encoding.UTF8);
        }

        public void Close()
        {
            owner.Remove(this);
        }
    }

    public class Sheets
    {
        private readonly List<Worksheet> sheets = new List<Worksheet> { new Worksheet() };

        /// <summary>Sheets are numbered from 1.</summary>
        public Worksheet this[int index]
        {
            // Only a number is taken here, and a Worksheet comes back; Excel's Sheets takes a
            // number or a sheet name and returns an object that must be cast.
            get { return sheets[index - 1]; }
        }
    }

    public class Worksheet
    {
        private readonly Dictionary<int, Dictionary<int, object>> rows = new Dictionary<int, Dictionary<int, object>>();

        public Worksheet()
        {
            Cells = new Range(this);
        }

        public Range Cells { get; private set; }

        internal void SetCell(int row, int column, object value)
        {
            if (!rows.ContainsKey(row))
                rows[row] = new Dictionary<int, object>();
            rows[row][column] = value;
        }

        internal object GetCell(int row, int column)
        {
            Dictionary<int, object> cells;
            object value;
            return rows.TryGetValue(row, out cells) && cells.TryGetValue(column, out value) ? value : null;
        }

        internal string ToText()
        {
            StringBuilder text = new StringBuilder();
            int lastRow = rows.Count == 0 ? 0 : rows.Keys.Max();
            for (int row = 1; row <= lastRow; row++)
            {
                Dictionary<int, object> cells;
                int lastColumn = rows.TryGetValue(row, out cells) && cells.Count > 0 ? cells.Keys.Max() : 0;
                for (int column = 1; column <= lastColumn; column++)
                {
                    if (column > 1)
                        text.Append('\t');
                    text.Append(GetCell(row, column));
                }
                text.AppendLine();
            }
            return text.ToString();
        }
    }

    public class Range
    {
        private readonly Worksheet sheet;

        internal Range(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>Rows and columns are numbered from 1.</summary>
        public object this[object rowIndex, object columnIndex]
        {
            // Reading gives the stored value itself; in Excel, the same indexer gives a Range for
            // that cell, and its Value holds the cell's content.
            get { return sheet.GetCell(System.Convert.ToInt32(rowIndex), System.Convert.ToInt32(columnIndex)); }
            set { sheet.SetCell(System.Convert.ToInt32(rowIndex), System.Convert.ToInt32(columnIndex), value); }
        }
    }
}
