// Stand-in for the called members of Excel's COM interop (Microsoft.Office.Interop.Excel: Application,
// Workbooks.Open, Workbook.Worksheets and Close, Worksheet.UsedRange, Range.Value2, Quit): workbooks are
// opened read-only with ClosedXML; no Excel process is started.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        /// <summary>Closes the workbooks still open.</summary>
        public void Quit()
        {
            foreach (var workbook in Workbooks.Opened.ToList()) workbook.Close();
        }
    }

    public class Workbooks
    {
        internal List<Workbook> Opened { get; } = new List<Workbook>();

        /// <summary>Opens an .xlsx workbook; the further options of Excel's Open are ignored.</summary>
        public Workbook Open(string Filename, params object[] options)
        {
            var workbook = new Workbook(this, new XLWorkbook(Filename));
            Opened.Add(workbook);
            return workbook;
        }
    }

    public interface _Workbook
    {
        /// <summary>Closes the workbook; it is never saved, whatever SaveChanges says.</summary>
        void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null);
    }

    public class Workbook : _Workbook
    {
        private readonly Workbooks owner;
        private readonly XLWorkbook workbook;

        internal Workbook(Workbooks owner, XLWorkbook workbook)
        {
            this.owner = owner;
            this.workbook = workbook;
            Worksheets = new Sheets(workbook.Worksheets.Select(w => new Worksheet(w)).ToList());
        }

        public Sheets Worksheets { get; }

        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            owner.Opened.Remove(this);
            workbook.Dispose();
        }
    }

    /// <summary>The worksheets of a workbook, in their order.</summary>
    public class Sheets : IEnumerable
    {
        private readonly List<Worksheet> sheets;

        internal Sheets(List<Worksheet> sheets)
        {
            this.sheets = sheets;
        }

        public IEnumerator GetEnumerator() => sheets.GetEnumerator();
    }

    public class Worksheet
    {
        private readonly IXLWorksheet sheet;

        internal Worksheet(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>The smallest block holding every cell with content (an empty sheet gives cell A1).</summary>
        public Range UsedRange => new Range(sheet.RangeUsed() ?? sheet.Range(1, 1, 1, 1));
    }

    public class Range
    {
        private readonly IXLRange range;

        internal Range(IXLRange range)
        {
            this.range = range;
        }

        /// <summary>
        /// The cell values as a two-dimensional array whose bounds start at 1, or null for a single empty cell.
        /// As in Excel, numbers are doubles, dates and times are their day numbers (doubles), texts are strings,
        /// and empty cells are null. A single cell also comes as an array (Excel gives the bare value).
        /// </summary>
        public object[,] Value2
        {
            get
            {
                int rows = range.RowCount(), columns = range.ColumnCount();
                if (rows == 1 && columns == 1 && range.FirstCell().IsEmpty()) return null;
                var values = (object[,])Array.CreateInstance(typeof(object), new[] { rows, columns }, new[] { 1, 1 });
                for (int row = 1; row <= rows; row++)
                {
                    for (int column = 1; column <= columns; column++)
                    {
                        values[row, column] = Value2Of(range.Cell(row, column));
                    }
                }
                return values;
            }
        }

        private static object Value2Of(IXLCell cell)
        {
            if (cell.IsEmpty()) return null;
            var value = cell.Value;
            switch (value)
            {
                case DateTime date: return date.ToOADate();
                case TimeSpan time: return time.TotalDays;
                case string text when text.Length == 0: return null;
                default: return value;
            }
        }
    }
}
