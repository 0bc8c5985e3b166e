// Plain stand-in for Microsoft.Office.Interop.Excel (Excel is not on these machines): only the members the add-in calls, handing on to ClosedXML so workbooks are real .xlsx files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlAutoFilterOperator { xlAnd = 1, xlBottom10Items = 4, xlBottom10Percent = 6, xlOr = 2, xlTop10Items = 3, xlTop10Percent = 5 }

    public enum XlSaveAsAccessMode { xlExclusive = 3, xlNoChange = 1, xlShared = 2 }

    /// <summary>The Excel program: its open workbooks.</summary>
    public class Application
    {
        public Application() { Workbooks = new Workbooks(); }
        public Workbooks Workbooks { get; }
        /// <summary>Closes every workbook without saving.</summary>
        public void Quit()
        {
            foreach (Workbook wb in Workbooks.Open_.ToList()) wb.Close(false, Type.Missing, Type.Missing);
        }
    }

    public class ApplicationClass : Application { }

    public class Workbooks
    {
        internal readonly List<Workbook> Open_ = new List<Workbook>();

        /// <summary>A new workbook with one empty sheet "Sheet1", as Excel makes it.</summary>
        public Workbook Add(object Template = null)
        {
            var xl = new XLWorkbook();
            xl.Worksheets.Add("Sheet1");
            return Track(new Workbook(this, xl, null));
        }

        public Workbook Open(string Filename) => Track(new Workbook(this, new XLWorkbook(Filename), Filename));

        private Workbook Track(Workbook wb) { Open_.Add(wb); return wb; }
    }

    public class Workbook
    {
        private readonly Workbooks _owner;
        internal readonly XLWorkbook Xl;
        private string _path;

        internal Workbook(Workbooks owner, XLWorkbook xl, string path) { _owner = owner; Xl = xl; _path = path; Worksheets = new Sheets(this); }

        public Sheets Worksheets { get; }

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage,
            object TextVisualLayout, object Local)
        {
            _path = (string)Filename;
            Xl.SaveAs(_path);
        }

        /// <summary>Closes the workbook; SaveChanges true saves it first to the file it came from or was saved as.</summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            if (SaveChanges is bool save && save)
            {
                if (Filename is string f) _path = f;
                if (_path == null) throw new InvalidOperationException("The workbook has no file name to save to.");
                Xl.SaveAs(_path);
            }
            Xl.Dispose();
            _owner.Open_.Remove(this);
        }
    }

    /// <summary>A workbook's sheets, 1-based as in Excel.</summary>
    public class Sheets : IEnumerable
    {
        private readonly Workbook _wb;
        internal Sheets(Workbook wb) { _wb = wb; }

        public int Count => _wb.Xl.Worksheets.Count;

        /// <summary>The sheet at a 1-based position, or of a name.</summary>
        public object get_Item(object Index)
            => new Worksheet(Index is string name ? _wb.Xl.Worksheet(name) : _wb.Xl.Worksheet(Convert.ToInt32(Index)));

        /// <summary>Adds a sheet named "SheetN" (the next free N) before Before, after After, or first when neither is given.</summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            int position = Before is Worksheet b ? b.Xl.Position : After is Worksheet a ? a.Xl.Position + 1 : 1;
            int n = this.Count + 1;
            while (_wb.Xl.Worksheets.Any(w => string.Equals(w.Name, "Sheet" + n, StringComparison.OrdinalIgnoreCase))) n++;
            return new Worksheet(_wb.Xl.Worksheets.Add("Sheet" + n, position));
        }

        public IEnumerator GetEnumerator() => _wb.Xl.Worksheets.Select(w => new Worksheet(w)).ToList().GetEnumerator();
    }

    public class Worksheet
    {
        internal readonly IXLWorksheet Xl;
        internal Worksheet(IXLWorksheet xl) { Xl = xl; }

        public string Name { get => Xl.Name; set => Xl.Name = value; }

        /// <summary>All cells of the sheet; Cells[row, column] is one cell, 1-based.</summary>
        public Range Cells => new Range(Xl.Range(1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber));

        /// <summary>The block from the first to the last cell that holds something (A1 on an empty sheet).</summary>
        public Range UsedRange => new Range((IXLRange)Xl.RangeUsed() ?? Xl.Range(1, 1, 1, 1));

        /// <summary>The block spanned by two cells (Range objects or addresses such as "A1").</summary>
        public Range get_Range(object Cell1, object Cell2)
        {
            IXLRange first = ToRange(Cell1), last = Cell2 == null || Cell2 == System.Type.Missing ? first : ToRange(Cell2);
            return new Range(Xl.Range(first.RangeAddress.FirstAddress, last.RangeAddress.LastAddress));
        }

        private IXLRange ToRange(object cell) => cell is Range r ? r.Xl : Xl.Range((string)cell);

        public void Delete() => Xl.Delete();
    }

    public class Range
    {
        internal readonly IXLRange Xl;
        internal Range(IXLRange xl) { Xl = xl; }

        /// <summary>The cell at a 1-based row and column inside this range; setting it sets the cell's value.</summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get => new Range(Cell(RowIndex, ColumnIndex).AsRange());
            set => SetValue(Cell(RowIndex, ColumnIndex), value);
        }

        private IXLCell Cell(object row, object column) => Xl.Cell(Convert.ToInt32(row), Convert.ToInt32(column));

        /// <summary>One cell's value, or a 1-based object[rows, columns] for a larger range (null for empty cells).</summary>
        public object get_Value(object RangeValueDataType)
        {
            int rows = Xl.RowCount(), cols = Xl.ColumnCount();
            if (rows == 1 && cols == 1) return GetValue(Xl.FirstCell());
            var values = (object[,])Array.CreateInstance(typeof(object), new[] { rows, cols }, new[] { 1, 1 });
            for (int r = 1; r <= rows; r++)
                for (int c = 1; c <= cols; c++)
                    values[r, c] = GetValue(Xl.Cell(r, c));
            return values;
        }

        /// <summary>The width of the first column, in characters; setting it sets every column of the range.</summary>
        public object ColumnWidth
        {
            get => Xl.FirstColumn().WorksheetColumn().Width;
            set { foreach (var c in Xl.Columns()) c.WorksheetColumn().Width = Convert.ToDouble(value); }
        }

        public Range Columns => this;

        /// <summary>Fits the width of the range's columns to the contents of the range's cells.</summary>
        public object AutoFit()
        {
            foreach (var c in Xl.Columns())
                c.WorksheetColumn().AdjustToContents(Xl.FirstRow().RowNumber(), Xl.LastRow().RowNumber());
            return true;
        }

        public Interior Interior => new Interior(Xl);

        /// <summary>Turns on the filter buttons over the range's first row, down to the last used row of the sheet.</summary>
        public object AutoFilter(object Field, object Criteria1, XlAutoFilterOperator Operator, object Criteria2, object VisibleDropDown)
        {
            var ws = Xl.Worksheet;
            int lastRow = Math.Max(Xl.FirstRow().RowNumber(), ws.LastRowUsed()?.RowNumber() ?? 1);
            ws.Range(Xl.FirstRow().RowNumber(), Xl.FirstColumn().ColumnNumber(), lastRow, Xl.LastColumn().ColumnNumber()).SetAutoFilter();
            return true;
        }

        private static void SetValue(IXLCell cell, object value)
        {
            switch (value)
            {
                case null: case "": cell.Value = Blank.Value; break; // Excel keeps no empty text: the cell is empty
                case string s: cell.Value = s; break;
                case bool b: cell.Value = b; break;
                case DateTime d: cell.Value = d; break;
                case double _: case float _: case int _: case long _: case short _: case decimal _: case byte _:
                    cell.Value = Convert.ToDouble(value); break;
                default: cell.Value = value.ToString(); break;
            }
        }

        private static object GetValue(IXLCell cell)
        {
            XLCellValue v = cell.Value;
            switch (v.Type)
            {
                case XLDataType.Blank: return null;
                case XLDataType.Boolean: return v.GetBoolean();
                case XLDataType.Number: return v.GetNumber();
                case XLDataType.DateTime: return v.GetDateTime();
                default: return v.ToString();
            }
        }
    }

    /// <summary>A range's fill. Color is an OLE colour number (0x00BBGGRR) or a System.Drawing.Color.</summary>
    public class Interior
    {
        private readonly IXLRange _range;
        internal Interior(IXLRange range) { _range = range; }

        public object Color
        {
            get => ColorTranslator.ToOle(_range.Style.Fill.BackgroundColor.Color);
            set
            {
                var c = value is Color color ? color : ColorTranslator.FromOle(Convert.ToInt32(value));
                _range.Style.Fill.BackgroundColor = XLColor.FromArgb(c.R, c.G, c.B);
            }
        }
    }
}
