// Stand-in for Excel automation (Microsoft.Office.Interop.Excel), which needs Excel installed: the
// members that DataFile calls, reading the workbook with ClosedXML.
using System;
using System.Runtime.InteropServices;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        Workbooks Workbooks { get; }
    }

    public class ApplicationClass : Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();
    }

    public class Workbooks
    {
        /// <summary>
        /// Opens the workbook at the path; the options that follow it are not used.
        /// </summary>
        public Workbook Open(string fileName, params object[] options)
        {
            return new Workbook(new XLWorkbook(fileName));
        }
    }

    public class Workbook
    {
        internal Workbook(XLWorkbook workbook)
        {
            Worksheets = new Sheets(workbook);
        }

        public Sheets Worksheets { get; }
    }

    public class Sheets
    {
        private readonly XLWorkbook _workbook;

        internal Sheets(XLWorkbook workbook)
        {
            _workbook = workbook;
        }

        /// <summary>
        /// The sheet of that name; an unknown name throws COMException.
        /// </summary>
        public object this[object name]
        {
            get
            {
                IXLWorksheet sheet;
                if (!_workbook.TryGetWorksheet(Convert.ToString(name), out sheet))
                {
                    throw new COMException("No sheet named '" + name + "'");
                }
                return new Worksheet(sheet);
            }
        }
    }

    public class Worksheet
    {
        private readonly IXLWorksheet _sheet;

        internal Worksheet(IXLWorksheet sheet)
        {
            _sheet = sheet;
        }

        public Range Cells
        {
            get { return new Range(_sheet, 1, 1); }
        }
    }

    /// <summary>
    /// Cells from a top-left cell on; indexes count from 1 and from that cell.
    /// </summary>
    public class Range
    {
        private readonly IXLWorksheet _sheet;
        private readonly int _row;
        private readonly int _column;

        internal Range(IXLWorksheet sheet, int row, int column)
        {
            _sheet = sheet;
            _row = row;
            _column = column;
        }

        public object this[object row, object column]
        {
            get { return new Range(_sheet, _row + Convert.ToInt32(row) - 1, _column + Convert.ToInt32(column) - 1); }
        }

        /// <summary>
        /// The top-left cell as displayed, after its number format.
        /// </summary>
        public object Text
        {
            get { return _sheet.Cell(_row, _column).GetFormattedString(); }
        }
    }
}
