// Stand-in for Microsoft.Office.Interop.Excel, which drives Excel itself (a host program, not a
// package). Only the members TableExtensions.cs calls: each workbook holds one worksheet whose
// cells are kept in a ClosedXML workbook and written to the named .xlsx file by SaveAs.
using System;
using System.Collections.Generic;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        /// <summary>The sheet of the workbook added last, as in Excel after Workbooks.Add().</summary>
        public Worksheet ActiveSheet => Workbooks.Last?.Sheet;

        /// <summary>Kept only as a value: the stand-in has no window to show.</summary>
        public bool Visible { get; set; }

        public void Quit()
        {
            Workbooks.CloseAll();
        }
    }

    public class Workbooks
    {
        private readonly List<Workbook> _workbooks = new List<Workbook>();

        internal Workbook Last => _workbooks.Count == 0 ? null : _workbooks[_workbooks.Count - 1];

        public Workbook Add()
        {
            var workbook = new Workbook();
            _workbooks.Add(workbook);
            return workbook;
        }

        internal void CloseAll()
        {
            _workbooks.ForEach(x => x.Book.Dispose());
            _workbooks.Clear();
        }
    }

    public class Workbook
    {
        internal XLWorkbook Book { get; } = new XLWorkbook();
        internal Worksheet Sheet { get; }

        internal Workbook()
        {
            Sheet = new Worksheet(Book, Book.AddWorksheet("Sheet1"));
        }
    }

    public interface _Worksheet
    {
        string Name { get; set; }
        Range Cells { get; }
        void SaveAs(string _filename);
    }

    public class Worksheet : _Worksheet
    {
        private readonly XLWorkbook _book;
        private readonly IXLWorksheet _sheet;

        internal Worksheet(XLWorkbook _book, IXLWorksheet _sheet)
        {
            this._book = _book;
            this._sheet = _sheet;
            Cells = new Range(_sheet);
        }

        /// <summary>The sheet's tab name; an invalid one (e.g. over 31 characters) throws.</summary>
        public string Name
        {
            get { return _sheet.Name; }
            set { _sheet.Name = value; }
        }

        public Range Cells { get; }

        public void SaveAs(string _filename)
        {
            _book.SaveAs(_filename);
        }
    }

    /// <summary>The sheet's cells, indexed [row, column] from 1 as in Excel.</summary>
    public class Range
    {
        private readonly IXLWorksheet _sheet;

        internal Range(IXLWorksheet _sheet)
        {
            this._sheet = _sheet;
        }

        public object this[int _row, int _column]
        {
            get
            {
                XLCellValue value = _sheet.Cell(_row, _column).Value;
                switch (value.Type)
                {
                    case XLDataType.Blank: return null;
                    case XLDataType.Boolean: return value.GetBoolean();
                    case XLDataType.Number: return value.GetNumber();
                    case XLDataType.DateTime: return value.GetDateTime();
                    case XLDataType.TimeSpan: return value.GetTimeSpan();
                    default: return value.ToString();
                }
            }
            set
            {
                _sheet.Cell(_row, _column).Value = value == null || value is DBNull
                    ? Blank.Value
                    : XLCellValue.FromObject(value);
            }
        }
    }
}
