/*
 * Static helpers for a Windows Forms client. They export a DataGridView or DataTable to an .xlsx
 * or CSV file picked in a save dialog, and read rows from the first sheet of an Excel workbook
 * into a DataTable. They also store serial-port settings as XML attributes, add grid columns,
 * check barcodes against regular expressions, lay out LED displays, save XML with a .bak copy, and
 * pass chart data to scripts in a WebBrowser page. ExportGrid and ExportDataTable only choose a
 * path by file extension and grid type; the CSV and simple Excel paths apply the same column
 * filter. Every COM release goes through the nested Marshal class.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using System.Text.RegularExpressions;

using Excel = Microsoft.Office.Interop.Excel;
using Xls = Microsoft.Office.Interop.Excel;
using ClientUtil.LogUtil;
using ClientUtil.Comm;
using System.Diagnostics;
using System.Data;
using PlatingComponent;
using System.Timers;
using System.Drawing;


namespace AppComm.Comm
{
    #region 公用通讯类

    /// <summary>
    /// 公用通讯类
    /// </summary>
    public static class PlatingComm
    {
        /// <summary>
        /// 释放Excel对象：只对COM对象调用ReleaseComObject(Excel替代件的对象不是COM对象)
        /// </summary>
        static class Marshal
        {
            /// <summary>
            /// Returns the reference count from the runtime call, or 0 when o is null or not a COM
            /// object, so callers can pass any object. This nested class shadows
            /// System.Runtime.InteropServices.Marshal inside PlatingComm, so every unqualified
            /// Marshal.ReleaseComObject call below comes here. The body therefore names the runtime
            /// class in full.
            /// </summary>
            public static int ReleaseComObject(object o)
            {
                return o != null && System.Runtime.InteropServices.Marshal.IsComObject(o) ? System.Runtime.InteropServices.Marshal.ReleaseComObject(o) : 0;
            }
        }

        /// <summary>
        /// 导出GridView中的数据
        /// </summary>
        /// <param name="grid">GridView对象</param>
        public static void ExportGrid(string name, DataGridView grid)
        {
            // An empty grid returns before any dialog opens, so the user is never asked for a file
            // name.
            if (grid.Rows.Count == 0) return;
            try
            {
                // The filter lists .xlsx first and .csv second. The format is then chosen from the
                // returned file name, not from the filter index.
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Excel文件(*.xlsx)|*.xlsx|CSV文件(*.csv)|*.csv";
                sfd.FilterIndex = 0;
                sfd.RestoreDirectory = true;
                if (sfd.ShowDialog() != DialogResult.OK) return;

                // The test is case-sensitive, so only a name ending in lower-case .csv takes the
                // CSV path; every other name is exported as Excel.
                if (sfd.FileName.EndsWith(".csv"))
                {
                    ExportCSV(grid, sfd.FileName);
                }
                else if (grid is PlatingComponent.PlatingGrid && ((PlatingComponent.PlatingGrid)grid).ColumnTreeView != null)
                {
                    // A PlatingGrid with a non-null ColumnTreeView gets the multi-row header
                    // export. ExportGridToExcel still falls back to ExportExcel when that array is
                    // empty.
                    ExportGridToExcel((PlatingComponent.PlatingGrid)grid, sfd.FileName, name);
                }
                else
                {
                    ExportExcel(grid, sfd.FileName, name);
                }
            }
            catch (Exception e)
            {
                // Exceptions from the dialog or from any export are written to the default log at
                // debug level and not rethrown, so the caller learns nothing of the outcome.
                PlatingLog log = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "");
                log.Debug(e.ToString());
            }
        }

        /// <summary>
        /// Collects the header and cell text of each visible column that has a non-empty header,
        /// row by row in grid order. It writes them through CSV.CreateCSV as UTF-16
        /// (Encoding.Unicode), then opens the file with its associated program.
        /// </summary>
        public static void ExportCSV(DataGridView grid, string filename)
        {
            List<string> titles = new List<string>();
            List<List<string>> rows = new List<List<string>>();
            foreach (var item in grid.Columns)
            {
                DataGridViewColumn col = (DataGridViewColumn)item;
                // The same hidden-or-headerless test runs here and again inside each row, which
                // keeps every row's values aligned with the title list.
                if (string.IsNullOrEmpty(col.HeaderText) || !col.Visible)
                {
                    continue;
                }
                titles.Add(col.HeaderText);
            }

            foreach (DataGridViewRow dr in grid.Rows)
            {
                var row = new List<string>();
                foreach (var item in grid.Columns)
                {

                    DataGridViewColumn col = (DataGridViewColumn)item;
                    if (string.IsNullOrEmpty(col.HeaderText) || !col.Visible)
                    {
                        continue;
                    }
                    // Cells are looked up by column name. A null value becomes an empty string;
                    // anything else becomes its ToString() text.
                    row.Add(dr.Cells[col.Name].Value == null ? "" : dr.Cells[col.Name].Value.ToString());
                }
                rows.Add(row);
            }

            CSV.CreateCSV(titles, null, rows, null, filename, Encoding.Unicode);
            // Process.Start on a data file opens it through the shell; if that throws, the file is
            // already written and the exception reaches ExportGrid's catch.
            Process.Start(filename);
        }

        /// <summary>
        /// Builds a SimpleExportFormat field list of (column name, header text) pairs and one
        /// dictionary per row, using the same column filter as ExportCSV. Both go to
        /// ExcelFunction.SimpleExport.
        /// </summary>
        public static void ExportExcel(DataGridView grid, string filename, string name)
        {
            SimpleExportFormat format = new SimpleExportFormat();
            foreach (var item in grid.Columns)
            {

                DataGridViewColumn col = (DataGridViewColumn)item;
                if (string.IsNullOrEmpty(col.HeaderText) || !col.Visible)
                {
                    continue;
                }
                format.AddField(col.Name, col.HeaderText);
            }
            format.StartCol = 1;
            format.StartRow = 1;

            List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
            foreach (DataGridViewRow dr in grid.Rows)
            {
                Dictionary<string, object> d = new Dictionary<string, object>();
                foreach (var item in grid.Columns)
                {

                    DataGridViewColumn col = (DataGridViewColumn)item;
                    if (string.IsNullOrEmpty(col.HeaderText) || !col.Visible)
                    {
                        continue;
                    }
                    // Row keys are the lower-cased column name, while AddField receives the name
                    // as written. Two visible columns whose names differ only in case share one
                    // key, and the later column's value wins.
                    d[col.Name.ToLower()] = dr.Cells[col.Name].Value == null ? "" : dr.Cells[col.Name].Value.ToString();
                }
                data.Add(d);
            }

            ExcelFunction.SimpleExport(filename, name, data, format);
            Process.Start(filename);
        }

        /// <summary>
        /// Drives Excel through COM to mirror the first TreeView in ColumnTreeView as a header.
        /// Top-level nodes go on row 2, their children on row 3 and grandchildren on row 4,
        /// starting at column B. Each parent cell is merged across the leaf columns beneath it, and
        /// the grid rows follow below the header.
        /// </summary>
        public static void ExportGridToExcel(PlatingGrid grid, string filename, string SheetName)
        {
            // Only the first tree in ColumnTreeView is used. A null or empty array falls back to
            // the flat export.
            TreeView tv = grid.ColumnTreeView != null && grid.ColumnTreeView.Length > 0 ? grid.ColumnTreeView[0] : null;
            if (tv == null)
            {
                ExportExcel(grid, filename, SheetName);
                return;
            }

            // ColumnDeep is the number of header rows. A top-level leaf is merged down across all
            // of them, and data starts deep rows below row 2. With deep 3, for example, the header
            // fills rows 2 to 4 and data starts on row 5.
            int deep = grid.ColumnDeep;
            // The application window stays hidden, and the new workbook's active sheet takes the
            // given name.
            Excel.Application excel = new Excel.ApplicationClass();
            excel.Visible = false;
            Excel.Workbook wb = excel.Workbooks.Add(System.Reflection.Missing.Value);
            try
            {
                Excel.Worksheet ws = (Excel.Worksheet)wb.ActiveSheet;
                ws.Name = SheetName;
                ws.Visible = Excel.XlSheetVisibility.xlSheetVisible;
                // Starting at row 2 and column 2 leaves row 1 and column A empty. Excel column y
                // belongs to grid column y - 2, so grid column 0 lands in column B.
                int startrow = 2;
                int x = startrow;
                int y = 2;

                Excel.Range ran;
                Excel.Range rc;
                foreach (TreeNode c in tv.Nodes)
                {
                    // A top-level node without children is a single leaf column. Its cell spans
                    // rows x to x + deep - 1, for example rows 2 to 4 when deep is 3, and it is
                    // merged only when deep is greater than 1.
                    if (c.Nodes.Count == 0)
                    {
                        ran = ws.get_Range(excel.Cells[x, y], excel.Cells[x + deep - 1, y]);
                        ran.MergeCells = deep > 1;
                        ran.HorizontalAlignment = Excel.XlVAlign.xlVAlignCenter;
                        ran.Font.Bold = true;
                        ran.set_Value(Type.Missing, c.Text);

                        rc = ws.get_Range(ws.Columns[y], ws.Columns[y]);
                        // The width is the grid column's pixel width divided by 8 in integer
                        // arithmetic, so 100 pixels gives 12. The tree's leaves must appear in the
                        // same order and number as grid.Columns, because y - 2 picks the grid
                        // column for each leaf.
                        rc.ColumnWidth = grid.Columns[y - 2].Width / 8;
                        y++;

                        continue;
                    }

                    // col records where this group starts, and mergecols counts the leaf columns
                    // under it. The parent cell on row x can then be merged across them once the
                    // children are placed.
                    int col = y;
                    int mergecols = 0;
                    foreach (TreeNode child in c.Nodes)
                    {
                        if (child.Nodes.Count == 0)
                        {
                            // A child with no children of its own is a leaf on the second header
                            // row only and is not merged downward. With deep 3, the row-4 cell
                            // below it stays empty.
                            ran = ws.get_Range(excel.Cells[x + 1, y], excel.Cells[x + 1, y]);
                            ran.MergeCells = false;
                            ran.HorizontalAlignment = Excel.XlVAlign.xlVAlignCenter;
                            ran.Font.Bold = true;
                            ran.set_Value(Type.Missing, child.Text);

                            rc = ws.get_Range(ws.Columns[y], ws.Columns[y]);
                            rc.ColumnWidth = grid.Columns[y - 2].Width / 8;
                            y++;
                            mergecols++;
                            continue;
                        }

                        // A child that has children spans one column per direct child. For
                        // example, three grandchildren starting at y = 5 merge columns 5 to 7 on
                        // row x + 1. Nodes below the grandchild level are not visited.
                        ran = ws.get_Range(excel.Cells[x + 1, y], excel.Cells[x + 1, y + child.Nodes.Count - 1]);
                        ran.MergeCells = true;
                        ran.HorizontalAlignment = Excel.XlVAlign.xlVAlignCenter;
                        ran.Font.Bold = true;
                        ran.set_Value(Type.Missing, child.Text);

                        foreach (TreeNode child1 in child.Nodes)
                        {
                            // Each grandchild fills one cell of the third header row and advances
                            // y by one column.
                            ran = ws.get_Range(excel.Cells[x + 2, y], excel.Cells[x + 2, y]);
                            ran.MergeCells = false;
                            ran.HorizontalAlignment = Excel.XlVAlign.xlVAlignCenter;
                            ran.Font.Bold = true;
                            ran.set_Value(Type.Missing, child1.Text);

                            rc = ws.get_Range(ws.Columns[y], ws.Columns[y]);
                            rc.ColumnWidth = grid.Columns[y - 2].Width / 8;
                            y++;
                        }
                        mergecols += child.Nodes.Count;
                    }

                    // The top-level cell spans col to col + mergecols - 1. A group that starts at
                    // column 4 with 3 leaves, for example, merges columns 4 to 6 on row x.
                    ran = ws.get_Range(excel.Cells[x, col], excel.Cells[x, col + mergecols - 1]);
                    ran.MergeCells = true;
                    ran.HorizontalAlignment = Excel.XlVAlign.xlVAlignCenter;
                    ran.Font.Bold = true;
                    ran.set_Value(Type.Missing, c.Text);
                }
                // Data begins directly below the header rows. Every grid column is written,
                // visible or not, at Excel column Index + 2, using the raw cell value rather than
                // its text.
                x += deep;
                foreach (DataGridViewRow r in grid.Rows)
                {
                    foreach (DataGridViewColumn c in grid.Columns)
                    {
                        ran = ws.get_Range(excel.Cells[x, c.Index + 2], excel.Cells[x, c.Index + 2]);
                        ran.set_Value(Type.Missing, r.Cells[c.Index].Value);
                    }
                    x++;
                }

                // Turning off DisplayAlerts keeps Excel from prompting during the save and close.
                // SaveCopyAs writes the workbook to filename before the workbook and application
                // are closed.
                excel.DisplayAlerts = false;
                wb.SaveCopyAs(filename);
                wb.Close(null, null, null);
                excel.Workbooks.Close();
                excel.Application.Quit();
                excel.Quit();

                //释放excel资源
                Marshal.ReleaseComObject(ws);
                // Sheet, workbook and application references are released before
                // ExcelFunction.ExcelProecssKill receives the application object. The locals are
                // then cleared and a collection is forced so the runtime wrappers can be
                // finalized.
                Marshal.ReleaseComObject(wb);
                Marshal.ReleaseComObject(excel);

                ExcelFunction.ExcelProecssKill(excel);
                ws = null;
                wb = null;
                excel = null;
                GC.Collect();
                // The file is opened only when every step above has succeeded.
                Process.Start(filename);
            }
            catch (System.Exception)
            {
                // Exceptions are not rethrown, so the caller sees no failure and the file is not
                // opened. ExcelFunction.ExcelProecssKill runs here and again in finally on every
                // path.
                ExcelFunction.ExcelProecssKill(excel);
            }
            finally
            {
                ExcelFunction.ExcelProecssKill(excel);
            }
        }

        /// <summary>
        /// Follows the same flow as ExportGrid for a DataTable. Titles and Fields are parallel
        /// arrays, with Titles[i] as the heading for column Fields[i]. A null or empty table
        /// returns before the dialog opens.
        /// </summary>
        public static void ExportDataTable(string name, DataTable dt, string[] Titles, string[] Fields)
        {
            if (dt == null || dt.Rows.Count == 0) return;
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Excel文件(*.xlsx)|*.xlsx|CSV文件(*.csv)|*.csv";
                sfd.FilterIndex = 0;
                sfd.RestoreDirectory = true;
                if (sfd.ShowDialog() != DialogResult.OK) return;
                if (sfd.FileName.EndsWith(".csv"))
                {
                    ExportDataTableCSV(dt, Titles, Fields, sfd.FileName);
                }
                else
                {
                    ExportDataTableExcel(dt, Titles, Fields, sfd.FileName, name);
                }
            }
            catch (Exception e)
            {
                PlatingLog log = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "");
                log.Debug(e.ToString());
            }
        }

        public static void ExportDataTableCSV(DataTable dt, string[] Titles, string[] Fields, string filename)
        {
            List<string> titles = new List<string>();
            List<List<string>> rows = new List<List<string>>();
            for (int i = 0; i < Fields.Length; i++)
            {
                // Any field that names no column of dt is skipped together with its title, both
                // here and in each row, so headings and values stay aligned. For example, Fields
                // {a, x, b} with no column x gives the titles for a and b only. Titles must be at
                // least as long as Fields.
                if (dt.Columns[Fields[i]] == null) continue;
                titles.Add(Titles[i]);
            }

            foreach (DataRow dr in dt.Rows)
            {
                var row = new List<string>();
                for (int i = 0; i < Fields.Length; i++)
                {
                    if (dt.Columns[Fields[i]] == null) continue;
                    // DBNull.ToString() is an empty string, so null database values export as
                    // empty cells.
                    row.Add(dr[Fields[i]].ToString());
                }
                rows.Add(row);
            }

            CSV.CreateCSV(titles, null, rows, null, filename, Encoding.Unicode);
            Process.Start(filename);
        }

        public static void ExportDataTableExcel(DataTable dt, string[] Titles, string[] Fields, string filename, string name)
        {
            SimpleExportFormat format = new SimpleExportFormat();
            for (int i = 0; i < Fields.Length; i++)
            {
                if (dt.Columns[Fields[i]] == null) continue;
                format.AddField(Fields[i], Titles[i]);
            }
            format.StartCol = 1;
            format.StartRow = 1;

            List<Dictionary<string, object>> data = new List<Dictionary<string, object>>();
            foreach (DataRow dr in dt.Rows)
            {
                Dictionary<string, object> d = new Dictionary<string, object>();
                for (int i = 0; i < Fields.Length; i++)
                {
                    if (dt.Columns[Fields[i]] == null) continue;
                    // Keys are lower-cased field names. Two fields that differ only in case share
                    // a key, and the later value is kept.
                    d[Fields[i].ToLower()] = dr[Fields[i]].ToString();
                }
                data.Add(d);
            }

            ExcelFunction.SimpleExport(filename, name, data, format);
            Process.Start(filename);
        }

        /// <summary>
        /// Opens filename in Excel and scans the first sheet for a title row. The rows beneath it
        /// are read into a DataTable with one string column per entry in fields. The method returns
        /// an empty table when no title cell is found, and null with ErrMsg set when any exception
        /// occurs.
        /// </summary>
        public static DataTable ReadExcel(string filename, string[] fields, bool CheckTitle, out string ErrMsg)
        {
            ErrMsg = "";
            Excel.Application xlApp = null;
            Excel.Workbooks workbooks = null;
            Excel.Workbook workbook = null;
            Excel.Worksheet worksheet = null;
            Excel.Range range = null;
            object LostParam = Missing.Value;

            // Columns take their names from fields but are filled by position. The first field
            // receives the title cell's column, the second the column to its right, and so on.
            DataTable dt = new System.Data.DataTable();
            for (int i = 0; i < fields.Length; i++)
            {
                dt.Columns.Add(fields[i]);
            }
            try
            {
                xlApp = new Excel.ApplicationClass();
                xlApp.UserControl = true;
                xlApp.DisplayAlerts = false;
                xlApp.Application.Workbooks.Open(filename, LostParam,
                LostParam, LostParam, LostParam, LostParam, LostParam, LostParam,
                LostParam, LostParam, LostParam, LostParam, LostParam, LostParam, LostParam);
                workbooks = xlApp.Workbooks;
                workbook = workbooks[1];
                worksheet = (Excel.Worksheet)workbook.Worksheets[1];
                int startRow = 1;
                int startCol = 1;
                bool find = false;

                // Both loops stop at 19 because of the < 20 test, so only A1:S19 is scanned, row
                // by row and left to right. A value at row 1, column 5 is therefore found before
                // one at row 2, column 1. The first hit becomes the title cell, and data starts on
                // the row below it.
                for (int i = 1; i < 20; i++)
                {
                    for (int j = 1; j < 20; j++)
                    {
                        range = worksheet.get_Range(worksheet.Cells[i, j], worksheet.Cells[i, j]);
                        string value = range.Value2 == null ? "" : range.Value2.ToString();
                        if (!string.IsNullOrEmpty(value))
                        {
                            find = true;
                            startRow = i + 1;
                            startCol = j;
                            break;
                        }
                    }
                    if (find) break;
                }
                // If that block holds no value, an empty table is returned, not null, and the
                // finally block still closes Excel.
                if (!find) return dt;

                // With CheckTitle set, the title row needs a value in each of the fields.Length
                // cells from startCol and nothing in the next cell. For example, three fields
                // starting at column B need B, C and D filled and E empty. Any other layout
                // throws, and the catch turns that into a null result with the exception message.
                if (CheckTitle)
                {

                    for (int j = startCol; j < startCol + fields.Length; j++)
                    {
                        range = worksheet.get_Range(worksheet.Cells[startRow - 1, j], worksheet.Cells[startRow - 1, j]);

                        if (range.Value2 == null || string.IsNullOrEmpty(range.Value2.ToString()))
                        {
                            throw new Exception("格式不正确");
                        }
                    }
                    range = worksheet.get_Range(worksheet.Cells[startRow - 1, startCol + fields.Length], worksheet.Cells[startRow - 1, startCol + fields.Length]);

                    if (range.Value2 != null && !string.IsNullOrEmpty(range.Value2.ToString()))
                    {
                        throw new Exception("格式不正确");
                    }
                }


                // Reading stops at the first row whose cells in the field columns are all empty.
                // That row is not added to the table. A blank row in the middle of the data ends
                // the read early.
                bool end = false;
                while (!end)
                {
                    end = true;
                    DataRow dr = dt.NewRow();
                    for (int j = startCol; j < startCol + fields.Length; j++)
                    {
                        range = worksheet.get_Range(worksheet.Cells[startRow, j], worksheet.Cells[startRow, j]);
                        if (range.Value2 != null) end = false;
                        // Each cell is stored as the text of Value2, and a null cell becomes an
                        // empty string. Value2 returns numbers, including dates, as doubles, so a
                        // date arrives as its serial number's text.
                        dr[j - startCol] = range.Value2 == null ? "" : range.Value2.ToString();
                    }
                    if (!end) dt.Rows.Add(dr);
                    startRow++;
                }

                return dt;
            }
            catch (System.Exception ex)
            {
                ErrMsg = ex.Message;
                return null;
            }
            finally
            {
                // This cleanup runs on every return path, including the early empty-table return.
                // It releases the range, the sheet, the workbook and the Workbooks collection in
                // that order, then quits Excel. range holds only the last cell fetched in the
                // loops.
                if (xlApp != null)
                {
                    if (workbooks != null)
                    {
                        if (workbook != null)
                        {
                            if (worksheet != null)
                            {
                                if (range != null)
                                {
                                    Marshal.ReleaseComObject(range);
                                    range = null;
                                }
                                Marshal.ReleaseComObject(worksheet);
                                worksheet = null;

                            }
                            // The workbook is closed without saving changes.
                            workbook.Close(false, LostParam, LostParam);
                            Marshal.ReleaseComObject(workbook);
                            workbook = null;
                        }
                        workbooks.Close();
                        Marshal.ReleaseComObject(workbooks);
                        workbooks = null;
                    }
                    xlApp.Application.Workbooks.Close();
                    xlApp.Quit();
                    Marshal.ReleaseComObject(xlApp);
                    xlApp = null;
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// 保存端口设置
        /// Name:端口名称，BaudRate:波特率；pty:校验设置，databits:数据位, stopbits:停止位
        /// </summary>
        public static void SaveComXml(XmlDocument doc, XmlElement node, string Name, int BaudRate,
            Parity pty, int databits, StopBits stopbits)
        {
            // Each call appends a new com element under node, so saving twice to the same node
            // leaves two elements. Parity is written as its enum name, for example Even, and stop
            // bits as the enum's integer value, for example 1 for One.
            XmlElement com;
            com = doc.CreateElement("com");
            node.AppendChild(com);

            com.SetAttribute("name", Name);
            com.SetAttribute("rate", BaudRate.ToString());
            com.SetAttribute("parity", pty.ToString());
            com.SetAttribute("databit", databits.ToString());
            com.SetAttribute("stopbit", ((int)stopbits).ToString());
        }

        /// <summary>
        /// Reads back the attributes written by SaveComXml. int.Parse throws on non-numeric rate or
        /// databit text, and that exception reaches the caller.
        /// </summary>
        public static void ReadComConfig(XmlNode node, out string ComName, out int BaudRate, out Parity parity, out int DataBits, out StopBits stopbits)
        {
            ComName = CommUtils.GetNodeAttr(node, "name");
            BaudRate = int.Parse(CommUtils.GetNodeAttr(node, "rate"));

            // Parity accepts either the enum name or its first letter, in any case. Any other
            // text, including None, gives Parity.None.
            string value = CommUtils.GetNodeAttr(node, "parity").ToUpper();

            switch (value)
            {
                case "E":
                case "EVEN":
                    parity = Parity.Even;
                    break;
                case "O":
                case "ODD":
                    parity = Parity.Odd;
                    break;
                case "M":
                case "MARK":
                    parity = Parity.Mark;
                    break;
                case "S":
                case "SPACE":
                    parity = Parity.Space;
                    break;
                default:
                    parity = Parity.None;
                    break;
            }


            DataBits = int.Parse(CommUtils.GetNodeAttr(node, "databit"));
            value = CommUtils.GetNodeAttr(node, "stopbit");
            // Stop bits are matched against the integer text SaveComXml writes: 0, 1 and 3 map to
            // None, One and OnePointFive. Any other text, including 2, gives Two.
            switch (value)
            {
                case "0":
                    stopbits = StopBits.None;
                    break;
                case "1":
                    stopbits = StopBits.One;
                    break;
                case "3":
                    stopbits = StopBits.OnePointFive;
                    break;
                default:
                    stopbits = StopBits.Two;
                    break;
            }

        }

        /// <summary>
        /// Adds a text column whose tooltip repeats the header. When tv is given, a matching
        /// top-level node is added too, which keeps the tree's leaf order in step with grid.Columns
        /// for ExportGridToExcel.
        /// </summary>
        public static void AddTextColumn(DataGridView grid, TreeView tv, string colname, string header, int width, bool canedit)
        {
            DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
            col.HeaderText = header;
            col.Name = colname;
            col.ReadOnly = !canedit;
            col.Width = width;
            col.ToolTipText = header;
            grid.Columns.Add(col);
            if (tv != null) tv.Nodes.Add(new TreeNode(header));
        }

        /// <summary>
        /// An extension method that follows the same pattern for a read-only link column. Unlike
        /// AddTextColumn it always adds a tree node, so tv must not be null.
        /// </summary>
        public static void AddLinkColumn(this DataGridView grid, TreeView tv, string colname, string header, int width)
        {
            DataGridViewLinkColumn col = new DataGridViewLinkColumn();
            col.HeaderText = header;
            col.Name = colname;
            col.ReadOnly = true;
            col.Width = width;
            col.ToolTipText = header;
            grid.Columns.Add(col);
            tv.Nodes.Add(new TreeNode(header));
        }

        /// <summary>
        /// Creates an element with desc and value attributes, appends it to node and returns it, so
        /// callers can add more attributes or children.
        /// </summary>
        public static XmlElement AddXmlElement(XmlDocument doc, XmlElement node, string nodename, string title, string value)
        {
            XmlElement ele = doc.CreateElement(nodename);
            node.AppendChild(ele);
            ele.SetAttribute("desc", title);
            ele.SetAttribute("value", value);
            return ele;
        }

        /// <summary>
        /// Also writes min and max as plain integer text alongside desc and value.
        /// </summary>
        public static XmlElement AddXmlElement(XmlDocument doc, XmlElement node, string nodename, string title, string value, int min, int max)
        {
            XmlElement ele = doc.CreateElement(nodename);
            node.AppendChild(ele);
            ele.SetAttribute("desc", title);
            ele.SetAttribute("value", value);
            ele.SetAttribute("min", min.ToString());
            ele.SetAttribute("max", max.ToString());
            return ele;
        }

        /// <summary>
        /// Patterns maps a regular expression to a description. The barcode passes when the map is
        /// empty, or when a non-empty pattern matches case-insensitively. Patterns are tried in the
        /// order Keys yields them, and the first match rewrites barcode and ends the search.
        /// </summary>
        public static bool CheckBarcodePattern(ref string barcode, DictionaryEx<string, string> Patterns, out string errMsg)
        {
            errMsg = "";
            string str = "";
            bool pass = Patterns.Count == 0;

            foreach (var pattern in Patterns.Keys)
            {
                if (string.IsNullOrEmpty(pattern)) continue;
                // str gathers description:[pattern]; for each non-empty pattern tried, and is used
                // only in the failure message.
                str += string.Format("{0}:[{1}];", Patterns[pattern], pattern);

                Regex reg = new Regex(pattern, RegexOptions.IgnoreCase);

                Match mc = reg.Match(barcode);
                if (!mc.Success) continue;
                // The barcode is replaced by capture group 1, so ^X(\d+)$ turns X123 into 123. A
                // pattern with no group 1 still passes but leaves an empty string, because a
                // missing group's Value is empty.
                barcode = mc.Groups[1].Value;
                pass = true;
                break;
            }

            // On failure the message lists every non-empty pattern. A non-empty map whose keys are
            // all empty fails with an empty list.
            if (!pass) errMsg = string.Format("条码[{0}]不符合格式:{1}", barcode, str);
            return pass;
        }

        /// <summary>
        /// Places two PictureBox-backed PlatingLED displays side by side on frm at left. The first
        /// shows title and is titlewidth wide; the second starts blank and is width wide. left
        /// advances by both widths, so repeated calls lay the displays out in a row. Only the value
        /// display is returned, for later text updates.
        /// </summary>
        public static PlatingLED InitLed(Control frm, string title, int titlewidth, int width, int height, int top, ref int left)
        {
            PictureBox pb = new PictureBox();
            frm.Controls.Add(pb);
            pb.Width = titlewidth;
            pb.Height = height;
            // Both boxes are placed 8 pixels above top.
            pb.Location = new Point(left, top - 8);
            PlatingLED led = new PlatingLED(pb);
            led.BackColor = Brushes.DarkBlue;
            led.ForeColor = Color.Yellow;
            led.TopMargin = 1;
            led.CellSize = 1;
            led.BorderSize = 0;
            led.FontSize = 9;
            led.SetText(title);
            led.ShowBitmap();
            left = left + pb.Width;

            pb = new PictureBox();
            frm.Controls.Add(pb);
            pb.Width = width;
            pb.Height = height;
            pb.Location = new Point(left, top - 8);
            led = new PlatingLED(pb);
            led.BackColor = Brushes.DarkBlue;
            led.ForeColor = Color.Lime;
            led.CellSize = 2;
            led.FontSize = 9;
            led.SetText("");
            led.ShowBitmap();
            left = left + width;
            return led;
        }

        public static void SaveXmlDocument(XmlDocument doc, string file)
        {
            if (File.Exists(file))
            {
                // When the file exists, the new document is written to the .bak file first and
                // then to the file itself. The .bak file does not keep the previous contents.
                // Errors go to the caller.
                string filebak = file + ".bak";
                if (File.Exists(filebak)) File.Delete(filebak);
                doc.Save(filebak);
            }
            doc.Save(file);
        }

        /// <summary>
        /// Calls the page's script functions in a fixed order: the title, then the y-axis range or
        /// its clearing, then the three arrays, and finally showChart to draw. Script errors, or a
        /// WebBrowser with no document, are caught and shown in a message box.
        /// </summary>
        public static void ShowChart(WebBrowser wbPage, ChartData data)
        {
            try
            {
                wbPage.Document.InvokeScript("SetTitle", new object[] { data.Title });
                if (data.SetYAxis)
                {
                    wbPage.Document.InvokeScript("SetYAxisMin", new object[] { data.YAxisMin });
                    wbPage.Document.InvokeScript("SetYAxisMax", new object[] { data.YAxisMax });
                }
                else
                {
                    wbPage.Document.InvokeScript("ClearYAxisRange", null);
                }

                // x, v1 and v2 are built as the text of JavaScript array literals and passed as
                // strings. For example, items A (std 0, value 5) and B (std 2, value 7) give
                // ['A','B'], ['-',2] and [5,7].
                string x = "[";
                string v1 = "[";
                string v2 = "[";
                for (int i = 0; i < data.Items.Count; i++)
                {
                    var item = data.Items[i];
                    if (i != 0)
                    {
                        v1 += ",";
                        v2 += ",";
                        x += ",";
                    }
                    // A StdValue of exactly 0 is sent as the string '-' instead of a number.
                    v1 += item.StdValue == 0 ? "'-'" : item.StdValue.ToString();
                    v2 += item.Value.ToString();
                    x += "'" + item.Name + "'";
                }
                x += "]";
                v1 += "]";
                v2 += "]";
                wbPage.Document.InvokeScript("SetXAxis", new object[] { x });
                wbPage.Document.InvokeScript("SetStdValues", new object[] { v1 });
                wbPage.Document.InvokeScript("SetValues", new object[] { v2 });
                wbPage.Document.InvokeScript("showChart");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds a line-chart option object as a single string and passes it to the page's
        /// showChart function. Each row supplies an HH:mm label from timeField and a float from
        /// valueField. DateTime.Parse and float.Parse use the current culture and throw on
        /// unreadable text, and nothing here catches those exceptions.
        /// </summary>
        public static void ShowChart(WebBrowser wbResult, DataTable dt, string timeField, string valueField, string chartname)
        {
            float[] vals = new float[dt.Rows.Count];
            string[] xs = new string[dt.Rows.Count];

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                // Only the hour and minute are kept, so readings taken on different days at the
                // same time get the same label.
                xs[i] = DateTime.Parse(dr[timeField].ToString()).ToString("HH:mm");
                vals[i] = float.Parse(dr[valueField].ToString());
            }

            object[] vis = new object[1];

            string xl = "";
            for (int i = 0; i < xs.Length; i++)
            {
                if (i != 0) xl += ",";
                xl += "\"" + xs[i] + "\"";
            }

            string v = "";
            for (int i = 0; i < vals.Length; i++)
            {
                if (i != 0)
                {
                    v += ",";
                }
                v += vals[i].ToString();
            }

            string json;
            json = "{title: {text: '" + chartname + "'},tooltip: {trigger: 'axis'},xAxis: [{type: 'category',boundaryGap: false,axisLabel: {show: true,interval: 0,rotate: 50},data: ["
            + xl + "]}],yAxis: [{type: 'value',scale: true,splitNumber: 10}],series: [";

            // chartname is inserted unquoted-escaped into both the title and the series name.
            // itemStyleAct is written without quotes, as a name rather than a string value.
            json += "{\"name\": \"" + chartname + "\",\"type\": \"line\",itemStyle: itemStyleAct,\"data\": [" +
                v + "]}";

            json += "]}";
            vis[0] = json;
            wbResult.Document.InvokeScript("showChart", vis);
        }

        /// <summary>
        /// Builds a bar chart the same way: names become quoted category labels and values a
        /// numeric list, paired by index, so both arrays should be the same length. chartname is
        /// placed in the legend and DataName names the series.
        /// </summary>
        public static void ShowBarChart(WebBrowser wbResult, string[] names, float[] values, string chartname, string DataName)
        {
            object[] vis = new object[1];
            string xl = "";
            for (int i = 0; i < names.Length; i++)
            {
                if (i != 0) xl += ",";
                xl += "\"" + names[i] + "\"";
            }

            string v = "";
            for (int i = 0; i < values.Length; i++)
            {
                if (i != 0)
                {
                    v += ",";
                }
                v += values[i].ToString();
            }

            string json;
            json = "{tooltip : { trigger: 'axis', axisPointer : {  type : 'shadow' } }, legend: { data:['"
                + chartname + "'] }, grid: { left: '3%', right: '4%', bottom: '3%', containLabel: true },xAxis : [{ type : 'category', data : ["
                + xl + "] }], yAxis : [ { type : 'value' } ], series : [{ name:'" + DataName + "', type:'bar', data:["
                + v + "] }] }";
            vis[0] = json;
            wbResult.Document.InvokeScript("showChart", vis);
        }
    }
    #endregion
}
