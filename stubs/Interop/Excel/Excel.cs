// Stand-in for Microsoft.Office.Interop.Excel (Excel's COM interop assembly), for
// ClientUtil.Comm.ExcelFunction and AppComm.Comm.PlatingComm. No Excel exists here: the members
// they call do their work on ClosedXML, so workbooks are real .xlsx files (no .xls). Row and
// column indexes are 1-based as in Excel. Hwnd is 0: there is no Excel process to kill.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Excel's application object: its own list of open workbooks.
    /// </summary>
    public abstract class _Application
    {
        protected _Application()
        {
            Workbooks = new Workbooks();
        }

        public Workbooks Workbooks { get; private set; }
        public Application Application { get { return (Application)this; } }
        public bool DisplayAlerts { get; set; }
        public bool UserControl { get; set; }
        public bool Visible { get; set; }
        public int Hwnd { get { return 0; } }

        /// <summary>
        /// Cells of the active sheet of the active (last added or opened) workbook.
        /// </summary>
        public Range Cells
        {
            get { return ((Worksheet)Workbooks.Active.ActiveSheet).Cells; }
        }

        public void Quit()
        {
            Workbooks.Close();
        }
    }

    /// <summary>
    /// A class here (an interface with a CoClass in Excel), so <c>new Application()</c> works.
    /// </summary>
    public class Application : _Application
    {
    }

    public class ApplicationClass : Application
    {
    }

    public class Workbooks
    {
        private readonly List<Workbook> books = new List<Workbook>();

        internal Workbook Active { get { return books[books.Count - 1]; } }

        public Workbook this[object Index]
        {
            get { return books[Convert.ToInt32(Index) - 1]; }
        }

        /// <summary>
        /// A new workbook with one sheet; the template is not used.
        /// </summary>
        public Workbook Add(object Template)
        {
            XLWorkbook xl = new XLWorkbook();
            xl.AddWorksheet("Sheet1");
            return Keep(new Workbook(this, xl));
        }

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format,
            object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin,
            object Delimiter, object Editable, object Notify, object Converter, object AddToMru,
            object Local, object CorruptLoad)
        {
            return Keep(new Workbook(this, new XLWorkbook(Filename)));
        }

        public void Close()
        {
            foreach (Workbook wb in books.ToArray()) wb.Close(false, null, null);
        }

        private Workbook Keep(Workbook wb)
        {
            books.Add(wb);
            return wb;
        }

        internal void Remove(Workbook wb)
        {
            books.Remove(wb);
        }
    }

    public class Workbook
    {
        private readonly Workbooks owner;
        internal readonly XLWorkbook XL;

        internal Workbook(Workbooks owner, XLWorkbook xl)
        {
            this.owner = owner;
            XL = xl;
            Worksheets = new Sheets(this);
        }

        public Sheets Worksheets { get; private set; }

        public object ActiveSheet
        {
            get { return new Worksheet(XL.Worksheets.FirstOrDefault(w => w.TabActive) ?? XL.Worksheet(1)); }
        }

        /// <summary>
        /// Writes the workbook as .xlsx whatever the file name's extension, as Excel's SaveCopyAs
        /// keeps the workbook's own format.
        /// </summary>
        public void SaveCopyAs(object Filename)
        {
            using (FileStream fs = File.Create(Convert.ToString(Filename)))
                XL.SaveAs(fs);
        }

        /// <summary>
        /// Closes without saving.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            owner.Remove(this);
            XL.Dispose();
        }
    }

    public class Sheets
    {
        private readonly Workbook book;

        internal Sheets(Workbook book)
        {
            this.book = book;
        }

        public object this[object Index]
        {
            get { return new Worksheet(book.XL.Worksheet(Convert.ToInt32(Index))); }
        }
    }

    public enum XlSheetVisibility
    {
        xlSheetVisible = -1
    }

    public enum XlVAlign
    {
        xlVAlignCenter = -4108
    }

    public class Worksheet
    {
        internal const int MaxRow = 1048576, MaxCol = 16384;
        internal readonly IXLWorksheet XL;

        internal Worksheet(IXLWorksheet xl)
        {
            XL = xl;
        }

        public string Name
        {
            get { return XL.Name; }
            set { XL.Name = value; }
        }

        public XlSheetVisibility Visible
        {
            set { XL.Visibility = value == XlSheetVisibility.xlSheetVisible ? XLWorksheetVisibility.Visible : XLWorksheetVisibility.Hidden; }
        }

        public Range Cells
        {
            get { return new Range(this, 1, 1, MaxRow, MaxCol, Range.Kind.Cells); }
        }

        public Range Columns
        {
            get { return new Range(this, 1, 1, MaxRow, MaxCol, Range.Kind.Columns); }
        }

        /// <summary>
        /// From the first to the last cell holding a value; A1 on an empty sheet.
        /// </summary>
        public Range UsedRange
        {
            get
            {
                IXLRange used = XL.RangeUsed();
                if (used == null) return new Range(this, 1, 1, 1, 1, Range.Kind.Cells);
                IXLRangeAddress a = used.RangeAddress;
                return new Range(this, a.FirstAddress.RowNumber, a.FirstAddress.ColumnNumber,
                    a.LastAddress.RowNumber, a.LastAddress.ColumnNumber, Range.Kind.Cells);
            }
        }

        /// <summary>
        /// The block spanning two ranges (Cell2 may be left out).
        /// </summary>
        public Range get_Range(object Cell1, object Cell2)
        {
            Range a = (Range)Cell1;
            Range b = Cell2 as Range ?? a;
            return new Range(this, Math.Min(a.R1, b.R1), Math.Min(a.C1, b.C1),
                Math.Max(a.R2, b.R2), Math.Max(a.C2, b.C2), Range.Kind.Cells);
        }
    }

    public class Font
    {
        private readonly Range range;

        internal Font(Range range)
        {
            this.range = range;
        }

        public object Bold
        {
            set { range.Style.Font.Bold = Convert.ToBoolean(value); }
        }
    }

    /// <summary>
    /// A block of cells R1..R2 × C1..C2. Kind says what Count and the one-index indexer count:
    /// rows (Rows), columns (Columns) or cells.
    /// </summary>
    public class Range
    {
        internal enum Kind { Cells, Rows, Columns }

        internal readonly Worksheet Sheet;
        internal readonly int R1, C1, R2, C2;
        private readonly Kind kind;

        internal Range(Worksheet sheet, int r1, int c1, int r2, int c2, Kind kind)
        {
            Sheet = sheet;
            R1 = r1; C1 = c1; R2 = r2; C2 = c2;
            this.kind = kind;
        }

        private IXLRange XL { get { return Sheet.XL.Range(R1, C1, R2, C2); } }

        private IXLColumns XLColumns { get { return Sheet.XL.Columns(C1, C2); } }

        /// <summary>
        /// Whole columns are styled as columns, so cells written there later take the style.
        /// </summary>
        internal IXLStyle Style
        {
            get { return R1 == 1 && R2 == Worksheet.MaxRow ? XLColumns.Style : XL.Style; }
        }

        public int Row { get { return R1; } }
        public int Column { get { return C1; } }
        public Range Cells { get { return new Range(Sheet, R1, C1, R2, C2, Kind.Cells); } }
        public Range Rows { get { return new Range(Sheet, R1, C1, R2, C2, Kind.Rows); } }
        public Range Columns { get { return new Range(Sheet, R1, C1, R2, C2, Kind.Columns); } }
        public Range EntireColumn { get { return new Range(Sheet, 1, C1, Worksheet.MaxRow, C2, Kind.Columns); } }
        public Font Font { get { return new Font(this); } }

        public int Count
        {
            get
            {
                if (kind == Kind.Rows) return R2 - R1 + 1;
                if (kind == Kind.Columns) return C2 - C1 + 1;
                return (R2 - R1 + 1) * (C2 - C1 + 1);
            }
        }

        /// <summary>
        /// The cell at (row, column) counted from this range's top-left cell; setting writes its value.
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int r = R1 + Convert.ToInt32(RowIndex) - 1, c = C1 + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(Sheet, r, c, r, c, Kind.Cells);
            }
            set { ((Range)this[RowIndex, ColumnIndex]).Value2 = value; }
        }

        /// <summary>
        /// The n-th column, row or cell (row by row), as Kind says.
        /// </summary>
        public object this[object Index]
        {
            get
            {
                int i = Convert.ToInt32(Index) - 1;
                if (kind == Kind.Columns) return new Range(Sheet, R1, C1 + i, R2, C1 + i, Kind.Cells);
                if (kind == Kind.Rows) return new Range(Sheet, R1 + i, C1, R1 + i, C2, Kind.Cells);
                int w = C2 - C1 + 1;
                return new Range(Sheet, R1 + i / w, C1 + i % w, R1 + i / w, C1 + i % w, Kind.Cells);
            }
        }

        /// <summary>
        /// One cell: its value as Excel gives it (numbers and dates as double, text as string,
        /// empty as null). Several cells: a 1-based object[,]. Setting writes the value to every
        /// cell, or to the top-left one of a merged range.
        /// </summary>
        public object Value2
        {
            get
            {
                if (R1 == R2 && C1 == C2) return ToValue2(Sheet.XL.Cell(R1, C1));
                object[,] values = (object[,])Array.CreateInstance(typeof(object),
                    new[] { R2 - R1 + 1, C2 - C1 + 1 }, new[] { 1, 1 });
                for (int r = R1; r <= R2; r++)
                    for (int c = C1; c <= C2; c++)
                        values[r - R1 + 1, c - C1 + 1] = ToValue2(Sheet.XL.Cell(r, c));
                return values;
            }
            set
            {
                if (XL.IsMerged())
                {
                    SetCell(Sheet.XL.Cell(R1, C1), value);
                    return;
                }
                for (int r = R1; r <= R2; r++)
                    for (int c = C1; c <= C2; c++)
                        SetCell(Sheet.XL.Cell(r, c), value);
            }
        }

        public void set_Value(object RangeValueDataType, object value)
        {
            Value2 = value;
        }

        public object NumberFormat
        {
            set { Style.NumberFormat.Format = Convert.ToString(value); }
        }

        public object NumberFormatLocal
        {
            set { Style.NumberFormat.Format = Convert.ToString(value); }
        }

        public object HorizontalAlignment
        {
            set
            {
                Style.Alignment.Horizontal = Convert.ToInt32(value) == (int)XlVAlign.xlVAlignCenter
                    ? XLAlignmentHorizontalValues.Center : XLAlignmentHorizontalValues.General;
            }
        }

        /// <summary>
        /// Merging one cell does nothing, as in Excel.
        /// </summary>
        public object MergeCells
        {
            set
            {
                if (!Convert.ToBoolean(value)) XL.Unmerge();
                else if (R1 != R2 || C1 != C2) XL.Merge();
            }
        }

        public object ColumnWidth
        {
            set { XLColumns.Width = Convert.ToDouble(value); }
        }

        public object Hidden
        {
            set
            {
                if (Convert.ToBoolean(value)) XLColumns.Hide();
                else XLColumns.Unhide();
            }
        }

        /// <summary>
        /// Fits the widths of this range's columns, up to the last column in use, to their contents.
        /// </summary>
        public object AutoFit()
        {
            IXLColumn last = Sheet.XL.LastColumnUsed();
            if (last != null && C1 <= last.ColumnNumber())
                Sheet.XL.Columns(C1, Math.Min(C2, last.ColumnNumber())).AdjustToContents();
            return true;
        }

        private static object ToValue2(IXLCell cell)
        {
            object v = cell.Value;
            if (v == null || (v is string && ((string)v).Length == 0)) return null;
            if (v is DateTime) return ((DateTime)v).ToOADate();
            if (v is TimeSpan) return ((TimeSpan)v).TotalDays;
            if (v is string || v is bool) return v;
            return Convert.ToDouble(v);
        }

        /// <summary>
        /// Under the text format "@" a string stays text, as in Excel.
        /// </summary>
        private static void SetCell(IXLCell cell, object value)
        {
            if (value == null || value is DBNull)
                cell.Clear(XLClearOptions.Contents);
            else if (value is string && cell.Style.NumberFormat.Format == "@")
                cell.SetValue((string)value);
            else
                cell.Value = value;
        }
    }
}
