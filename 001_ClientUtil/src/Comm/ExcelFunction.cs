/*
 * Reads the first worksheet of a workbook into lists, a DataTable or a string grid, writes
 * dictionary rows to a new workbook, and converts a Word document to HTML, all through Office COM
 * interop. Each Excel method starts its own Excel instance and opens or creates a workbook. It
 * reads or writes cells one at a time or in block ranges, then closes, quits and releases the COM
 * objects. The list-returning ReadExcel and SimpleExport also kill the Excel process through its
 * window handle. SimpleExport takes its column layout from a SimpleExportFormat, or builds one
 * from the first data row when none is given. Failures in the main work are caught and reported as
 * null, false or an error message.
 */
using System;
using System.Runtime.InteropServices;
using System.Data;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using Excel = Microsoft.Office.Interop.Excel;

namespace ClientUtil.Comm
{
    /// <summary>
    /// Holds only static members, and the methods share no state apart from the missing field,
    /// which is only read, so each call is independent.
    /// </summary>
    public class ExcelFunction
    {
        /// <summary>
        /// 释放Excel对象：只对COM对象调用ReleaseComObject(Excel替代件的对象不是COM对象)
        /// </summary>
        static class Marshal
        {
            /// <summary>
            /// This nested class is named Marshal, so every unqualified Marshal.ReleaseComObject
            /// call inside ExcelFunction binds here rather than to the interop class. It returns 0
            /// for null or non-COM objects, and otherwise the remaining reference count from the
            /// real release.
            /// </summary>
            public static int ReleaseComObject(object o)
            {
                return o != null && System.Runtime.InteropServices.Marshal.IsComObject(o) ? System.Runtime.InteropServices.Marshal.ReleaseComObject(o) : 0;
            }
        }

        /// <summary>
        /// Win32 call that returns the id of the thread that created the window and writes the
        /// owning process id to ID. ExcelProecssKill uses only the process id.
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowThreadProcessId(IntPtr hwnd, out int ID);

        /// <summary>
        /// Treats the first row of the used range as headers. FieldRelations maps header text,
        /// matched ignoring case, to the key under which that column's values are stored in each
        /// result dictionary. keyFields name result keys that must be non-empty in every data row.
        /// Returns null with ErrMsg set on any failure, including a missing header when CheckTitle
        /// is true.
        /// </summary>
        public static List<DictionaryEx<string, object>> ReadExcel(string filename
            , DictionaryEx<string, string> FieldRelations, string[] keyFields
            , bool CheckTitle, out string ErrMsg)
        {
            ErrMsg = "";

            // The COM references are declared outside try so that catch and finally can reach
            // them.
            Excel.Application excel = null;
            Excel.Workbooks wbs = null;
            Excel.Workbook wb = null;
            Excel.Worksheet wks = null;
            Excel.Range cell = null;

            object oMissing = System.Reflection.Missing.Value;
            List<DictionaryEx<string, object>> Datas = new List<DictionaryEx<string, object>>();
            try
            {
                excel = new Excel.Application();
                excel.UserControl = true;
                // Suppressing alerts keeps Excel dialogs from blocking an unattended COM call.
                excel.DisplayAlerts = false;
                // Every optional Open argument is Missing.Value, so Excel uses its defaults. The
                // workbook is then taken as Workbooks[1], the only workbook open in this new
                // instance, since COM collections are 1-based.
                excel.Application.Workbooks.Open(filename, oMissing, oMissing, oMissing, oMissing, oMissing,
                    oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing);
                wbs = excel.Workbooks;
                wb = wbs[1];
                wks = (Excel.Worksheet)wb.Worksheets[1];

                // The used range bounds the scan. A used range of B3:E10 makes row 3 the header
                // row and columns 2 to 5 the scanned columns, and data starts at row 4.
                Excel.Range first = wks.UsedRange.Cells[1, 1] as Excel.Range;
                Excel.Range last = wks.UsedRange.
                      Cells[wks.UsedRange.Cells.Rows.Count,
                      wks.UsedRange.Cells.Columns.Count] as Excel.Range;

                //获取EXCEL有用区域开始行列数
                int row = first.Row;
                DictionaryEx<int, string> cols = new DictionaryEx<int, string>();
                DictionaryEx<string, int> titles = new DictionaryEx<string, int>();
                // Builds a map from header text to column index, and empty header cells are stored
                // under the empty string.
                for (int i = first.Column; i <= last.Column; i++)
                {
                    cell = (Excel.Range)wks.get_Range(wks.Cells[row, i], wks.Cells[row, i]);
                    titles[(cell.Value2 == null ? "" : cell.Value2.ToString())] = i;
                }
                row++;

                // For each source title, every header equal to it ignoring case sends its column
                // to the target key. cols is keyed by column number, so the row loop reads only
                // mapped columns.
                foreach (string srcf in FieldRelations.Keys)
                {
                    bool exists = false;
                    foreach (string title in titles.Keys)
                    {
                        if (title.Equals(srcf, StringComparison.OrdinalIgnoreCase))
                        {
                            exists = true;
                            cols[titles[title]] = FieldRelations[srcf];
                        }
                    }
                    if (CheckTitle && !exists)
                        throw new Exception(string.Format("Excel文件中没找到[{0}]列", srcf));
                }

                //获取真实数据

                bool over = false;
                DictionaryEx<string, object> temp ;
                // Reading stops at the first row where every mapped cell is null, even if later
                // rows hold data. Empty cells inside a kept row are stored as "" rather than null.
                while (!over)
                {
                    over = true;
                    temp = new DictionaryEx<string, object>();
                    foreach (int col in cols.Keys)
                    {
                        cell = (Excel.Range)wks.get_Range(wks.Cells[row, col], wks.Cells[row, col]);
                        if (cell.Value2 != null)
                            over = false;
                        temp[cols[col]] = cell.Value2 == null ? "" : cell.Value2;
                    }
                    if(over) break;

                    //检查关键信息是否为空
                    foreach (string key in keyFields)
                    {
                        // row is the worksheet row number, so the message names the actual sheet
                        // row. One empty key value aborts the whole read and the method returns
                        // null.
                        if (temp[key] == null || string.IsNullOrEmpty(temp[key].ToString()))
                            throw new Exception(string.Format("Excel文件中第[{0}]行[{1}]字段为空", row, key));
                    }
                    Datas.Add(temp);
                    row++;
                }

                // Shuts down after success by closing, quitting, killing the process and releasing
                // the wrappers. Setting excel to null afterwards turns the ExcelProecssKill call
                // in finally into a no-op.
                wb.Close(null, null, null);
                excel.Workbooks.Close();
                excel.Application.Quit();
                excel.Quit();

                ExcelProecssKill(excel);

                Marshal.ReleaseComObject(wks);
                Marshal.ReleaseComObject(wb);
                Marshal.ReleaseComObject(excel);

                wks = null;
                wb = null;
                excel = null;
                GC.Collect();

                return Datas;
            }
            catch (Exception ex)
            {
                // On failure the process is killed without closing the workbook or releasing COM
                // objects. finally then calls ExcelProecssKill again, and that call swallows its
                // own exceptions.
                ErrMsg = ex.Message;
                ExcelProecssKill(excel);
                return null;
            }
            finally
            {
                ExcelProecssKill(excel);
            }
        }

        /// <summary>
        /// Returns a table whose string columns are named after fields. Cells are matched to fields
        /// purely by position from the first non-empty cell found, so fields must follow the
        /// sheet's left-to-right column order. Header text is never compared with fields. Returns
        /// null with ErrMsg set on failure.
        /// </summary>
        public static DataTable ReadExcel(string filename, string[] fields, bool CheckTitle, out string ErrMsg)
        {
            ErrMsg = "";
            Excel.Application excel = null;
            Excel.Workbooks wbs = null;
            Excel.Workbook wb = null;
            Excel.Worksheet wks = null;
            Excel.Range cell = null;

            object oMissing = System.Reflection.Missing.Value;
            DataTable data = new DataTable();
            int fi = 0;
            for (; fi < fields.Length; fi++)
            {
                data.Columns.Add(fields[fi]);
            }
            try
            {
                excel = new Excel.Application();
                excel.UserControl = true;
                excel.DisplayAlerts = false;
                excel.Application.Workbooks.Open(filename, oMissing, oMissing, oMissing, oMissing, oMissing,
                    oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing);
                wbs = excel.Workbooks;
                wb = wbs[1];
                wks = (Excel.Worksheet)wb.Worksheets[1];

                //获取EXCEL有用区域开始行列数
                int row = 1;
                int col = 1;
                bool founded = false;
                // Scans rows 1 to 19, and within each row columns 1 to 19, for the first non-empty
                // cell, which is taken as the top-left header cell. With row 1 empty and the first
                // value at C2, row becomes 3 and col becomes 3.
                for (fi = 1; fi < 20; fi++)
                {
                    for (int se = 1; se < 20; se++)
                    {
                        cell = (Excel.Range)wks.get_Range(wks.Cells[fi, se], wks.Cells[fi, se]);
                        string va = cell.Value2 == null ? "" : cell.Value2.ToString();
                        if (!string.IsNullOrEmpty(va))
                        {
                            founded = true;
                            row = fi + 1;
                            col = se;
                            break;
                        }
                    }
                    if (founded)
                        break;
                }

                // When nothing is found in that 19×19 corner, the empty table with its declared
                // columns is returned, and finally still shuts Excel down.
                if (!founded)
                    return data;

                // The header row must have exactly fields.Length contiguous non-empty cells
                // starting at col. A blank among them, or a value in the cell just to their right,
                // fails with a format error.
                if (CheckTitle)
                {
                    for (int i = col; i < col + fields.Length; i++)
                    {
                        cell = (Excel.Range)wks.get_Range(wks.Cells[row - 1, i], wks.Cells[row - 1, i]);
                        if (cell.Value2 == null || string.IsNullOrEmpty(cell.Value2.ToString()))
                        {
                            throw new Exception("格式不正确");
                        }
                    }

                    cell = (Excel.Range)wks.get_Range(wks.Cells[row - 1, col + fields.Length], wks.Cells[row - 1, col + fields.Length]);
                    if (cell.Value2 != null && !string.IsNullOrEmpty(cell.Value2.ToString()))
                    {
                        throw new Exception("格式不正确");
                    }
                }

                //获取真实数据

                bool over = false;
                // Reads fields.Length cells per row starting at col and stores each value via
                // ToString, with blanks as "". The first row whose cells are all null ends the
                // table.
                while (!over)
                {
                    over = true;
                    DataRow add = data.NewRow();
                    for (int i = col; i < col + fields.Length; i++)
                    {
                        cell = (Excel.Range)wks.get_Range(wks.Cells[row, i], wks.Cells[row, i]);
                        if (cell.Value2 != null)
                            over = false;
                        add[i - col] = cell.Value2 == null ? "" : cell.Value2.ToString();
                    }
                    if (over) break;
                    data.Rows.Add(add);

                    row++;
                }

                return data;
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return null;
            }
            finally
            {
                // Releases in reverse order of acquisition, each level only if it was obtained.
                // cell holds only the last range fetched, so earlier Range wrappers are not
                // released here. Unlike the list overload, this asks the Excel process to quit but
                // does not kill it.
                if (excel != null)
                {
                    if (wbs != null)
                    {
                        if (wb != null)
                        {
                            if (wks != null)
                            {
                                if (cell != null)
                                {
                                    Marshal.ReleaseComObject(cell);
                                    cell = null;
                                }

                                Marshal.ReleaseComObject(wks);
                                wks = null;
                            }

                            // Closes the workbook without saving.
                            wb.Close(false, oMissing, oMissing);
                            Marshal.ReleaseComObject(wb);
                            wb = null;
                        }

                        wbs.Close();
                        Marshal.ReleaseComObject(wbs);
                        wbs = null;
                    }

                    excel.Application.Workbooks.Close();
                    excel.Quit();
                    Marshal.ReleaseComObject(excel);
                    excel = null;

                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// 读取Excel，返回一个二维数组值
        /// </summary>
        /// <param name="filename">文件路径</param>
        /// <param name="titlerow">标题行行号</param>
        /// <param name="startcol">开始列</param>
        /// <param name="keycol">关键列，为空则不作判断，有一个Cell为空即认为该行结束</param>
        /// <returns></returns>
        public static List<List<string>> ReadExcelEx(string filename, int titlerow, int startcol, int keycol)
        {
            // Counts columns along titlerow from startcol until the first blank header cell, and
            // rows down keycol from titlerow+1 until the first blank key cell. Then it reads the
            // whole block in one Range call. Any exception yields null with no message.
            Excel.Application excel = null;
            Excel.Workbooks wbs = null;
            Excel.Workbook wb = null;
            Excel.Worksheet wks = null;
            Excel.Range cell = null;

            object oMissing = System.Reflection.Missing.Value;
            List<List<string>> result = new List<List<string>>();
            try
            {
                excel = new Excel.Application();
                excel.UserControl = true;
                excel.DisplayAlerts = false;
                excel.Application.Workbooks.Open(filename, oMissing, oMissing, oMissing, oMissing, oMissing,
                    oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing, oMissing);
                wbs = excel.Workbooks;
                wb = wbs[1];
                wks = (Excel.Worksheet)wb.Worksheets[1];

                int colcount = 0;
                int rowcount = 0;
                // Probes the header row 10 cells per COM call, and a multi-cell Value2 is a
                // 1-based object[1..1, 1..10] array. With titles in B to F and startcol 2, one
                // read of B:K counts 5 and stops at G.
                int co = 10;
                int col = startcol;
                bool exit = false;
                while (!exit)
                {
                    cell = (Excel.Range)wks.get_Range(wks.Cells[titlerow, col], wks.Cells[titlerow, col + co - 1]);
                    object[,] value = (object[,])cell.Value2;
                    for (int i = 1; i <= co; i++)
                    {
                        if (value[1, i] == null || "".Equals(value[1, i].ToString()))
                        {
                            exit = true;
                            break;
                        }
                        colcount++;
                    }
                    col = col + co;
                }
                // Probes down keycol 500 cells per call, so a blank key cell ends the data even if
                // later rows are filled.
                co = 500;
                int row = titlerow + 1;
                exit = false;
                while (!exit)
                {
                    cell = (Excel.Range)wks.get_Range(wks.Cells[row, keycol], wks.Cells[row + co - 1, keycol]);
                    object[,] value = (object[,])cell.Value2;
                    for (int i = 1; i <= co; i++)
                    {
                        if (value[i, 1] == null || "".Equals(value[i, 1].ToString()))
                        {
                            exit = true;
                            break;
                        }
                        rowcount++;
                    }
                    row = row + co;
                }

                // The block reaches one row and one column past the counts, and the loops read
                // only the counted cells. When rowcount and colcount are both 0 the block is a
                // single cell whose Value2 is not an array, so the cast throws and null is
                // returned.
                cell = (Excel.Range)wks.get_Range(wks.Cells[titlerow + 1, startcol], wks.Cells[titlerow + 1 + rowcount, startcol + colcount]);
                object[,] date = (object[,])cell.Value2;
                for (int i = 1; i <= rowcount; i++)
                {
                    List<string> row1 = new List<string>();
                    for (int j = 1; j <= colcount; j++)
                    {
                        row1.Add(date[i, j] == null ? "" : date[i, j].ToString());
                    }
                    result.Add(row1);
                }

                return result;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // Uses the same reverse-order release as the DataTable overload, and the process
                // is not killed.
                if (excel != null)
                {
                    if (wbs != null)
                    {
                        if (wb != null)
                        {
                            if (wks != null)
                            {
                                if (cell != null)
                                {
                                    Marshal.ReleaseComObject(cell);
                                    cell = null;
                                }

                                Marshal.ReleaseComObject(wks);
                                wks = null;
                            }

                            wb.Close(false, oMissing, oMissing);
                            Marshal.ReleaseComObject(wb);
                            wb = null;
                        }

                        wbs.Close();
                        Marshal.ReleaseComObject(wbs);
                        wbs = null;
                    }

                    excel.Application.Workbooks.Close();
                    excel.Quit();
                    Marshal.ReleaseComObject(excel);
                    excel = null;

                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Writes Datas to the first sheet of a new workbook renamed to SheetName, then saves a
        /// copy to destFile. With no format and no rows, only an empty sheet is saved. Every
        /// exception is swallowed, so the caller cannot tell whether destFile was written.
        /// </summary>
        public static void SimpleExport(string destFile,string SheetName, List<Dictionary<string,object>> Datas,SimpleExportFormat format)
        {
            Excel.Application excel = new Excel.Application();
            excel.Visible = false;
            // Passing missing makes Excel create the workbook from its default template.
            Excel.Workbook book = excel.Workbooks.Add(missing);
            try
            {
                Excel.Worksheet wks = (Excel.Worksheet)book.ActiveSheet;
                wks.Name = SheetName;
                if (format == null) format = GetDefaultFormat(Datas);
                if (format != null)
                {
                    wks.Visible = Excel.XlSheetVisibility.xlSheetVisible;
                    // StartRow and StartCol are 0-based offsets onto Excel's 1-based indices. With
                    // both at 0, titles go to row 1 starting at A1 and data starts at row 2.
                    int row = format.StartRow + 1;
                    WriteTitleRow(excel, wks, format, row);
                    row++;

                    foreach (Dictionary<string, object> data in Datas)
                    {
                        for (int i = 0; i < format.FieldNames.Count; i++)
                        {
                            int col = format.StartCol + i + 1;//起点是1
                            string field = format.FieldNames[i];
                            // Tries the exact key first, then the first key equal to it ignoring
                            // case, because FieldNames are lowercased by AddField and
                            // GetDefaultFormat while row keys keep their case. A row lacking the
                            // field leaves that cell blank.
                            string key = data.ContainsKey(field) ? field : null;
                            if (key == null)
                                foreach (string k in data.Keys)
                                    if (k.Equals(field, StringComparison.OrdinalIgnoreCase)) { key = k; break; }
                            if (key == null) continue;
                            // excel.Cells addresses the active sheet, which is wks here.
                            excel.Cells[row, col] = data[key];
                        }
                        row++;
                    }

                    // AutoFit runs only when no explicit widths were set, so one configured width
                    // turns it off for every column.
                    if (format.ColWidths.Count == 0)
                        wks.Cells.EntireColumn.AutoFit();  
                }

                excel.DisplayAlerts = false;
                // SaveCopyAs writes destFile without giving the open workbook a name. The workbook
                // is then closed, and Excel is quit, killed and released as in the list-returning
                // ReadExcel.
                book.SaveCopyAs(destFile);
                book.Close(null, null, null);
                excel.Workbooks.Close();
                excel.Application.Quit();
                excel.Quit();

                ExcelProecssKill(excel);

                Marshal.ReleaseComObject(wks);
                Marshal.ReleaseComObject(book);
                Marshal.ReleaseComObject(excel);

                wks = null;
                book = null;
                excel = null;
                GC.Collect();
            }
            catch (Exception)
            {
                ExcelProecssKill(excel);
            }
            finally
            {
                ExcelProecssKill(excel);
            }
        }

        /// <summary>
        /// For each field, formats the whole column before anything is written so later data cells
        /// take the format, then writes the title, hides the column and sets its width. These
        /// lookups use default case-sensitive matching, so keys in ColTypes, HideCols and ColWidths
        /// must equal the lowercased names in FieldNames. A FieldNames entry missing from
        /// FieldRelations throws KeyNotFoundException.
        /// </summary>
        private static void WriteTitleRow(Excel.Application excel,Excel.Worksheet wks, SimpleExportFormat format,int rowIndex)
        {
            for (int i = 0; i < format.FieldNames.Count; i++)
            {
                int col = format.StartCol + i + 1;//起点是1
                string field = format.FieldNames[i];

                //如果是文本或者日期类型的   那么设置列格式
                Excel.Range range;
                if (format.ColTypes.ContainsKey(field))
                {
                    range = wks.get_Range(wks.Columns[col], wks.Columns[col]);
                    ExcelDataType value = format.ColTypes[field];
                    // The "@" format stores entries as text, so values such as codes with leading
                    // zeros are not turned into numbers.
                    if (value == ExcelDataType.String)
                        range.NumberFormat = "@";
                    else if (value == ExcelDataType.Date)
                        range.NumberFormatLocal = "yyyy-mm-dd";
                }

                excel.Cells[rowIndex, col] = format.FieldRelations[field];

                if (format.HideCols.Contains(field))
                {
                    range = wks.get_Range(wks.Columns[col], wks.Columns[col]);
                    range.Hidden = true;
                }

                if (format.ColWidths.ContainsKey(field))
                {
                    range = wks.get_Range(wks.Columns[col], wks.Columns[col]);
                    range.ColumnWidth = format.ColWidths[field];
                }

            }
        }

        /// <summary>
        /// Returns null when there are no rows. Otherwise it makes one column per key of the first
        /// row, in that row's key order, titled with the original key, so keys that appear only in
        /// later rows are not exported.
        /// </summary>
        private static SimpleExportFormat GetDefaultFormat(List<Dictionary<string, object>> Datas)
        {
            if (Datas.Count == 0) return null;

            SimpleExportFormat format = new SimpleExportFormat();
            foreach (string title in Datas[0].Keys)
            {
                // Keys are lowercased here as in AddField, and data rows are matched to the
                // lowercased name ignoring case.
                format.FieldRelations[title.ToLower()] = title;
                format.FieldNames.Add(title.ToLower());
            }

            return format;
        }

        #region 杀死进程相关

        /// <summary>
        /// Finds the process that owns Excel's main window and kills it. Any exception is
        /// swallowed, for example GetProcessById failing after the process has exited, so callers
        /// can invoke it repeatedly.
        /// </summary>
        public static void ExcelProecssKill(Excel.Application excel)
        {
            try
            {
                if (excel != null)
                {
                    IntPtr t = new IntPtr(excel.Hwnd);
                    int k = 0;
                    GetWindowThreadProcessId(t, out k);
                    System.Diagnostics.Process p = System.Diagnostics.Process.GetProcessById(k);
                    p.Kill();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        /// <summary>
        /// Opens wordfile in a new Word instance and saves it to htmlfile as HTML, calling Open and
        /// SaveAs late-bound through InvokeMember. Returns false on any exception.
        /// </summary>
        public static Boolean WordToHtml(String wordfile, String htmlfile)
        {
            Type wordType = null;
            Microsoft.Office.Interop.Word.ApplicationClass word = null;
            try
            {
                word = new Microsoft.Office.Interop.Word.ApplicationClass();
                wordType = word.GetType();
                var documents = word.Documents;
                Type documentsType = documents.GetType();
                // Open takes positional arguments: FileName, then ConfirmConversions true, then
                // ReadOnly true.
                object document = documentsType.InvokeMember("Open", BindingFlags.InvokeMethod,
                  null, documents, new object[] { wordfile, true, true });
                Type documentType = document.GetType();
                // SaveAs takes positional arguments: FileName, then FileFormat set to HTML.
                documentType.InvokeMember("SaveAs", BindingFlags.InvokeMethod,
                  null, document, new object[] { htmlfile, Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatHTML });
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // wordType is set only after Word is created, so Quit runs whenever an instance
                // exists, on both success and failure.
                if (wordType != null && word != null)
                    wordType.InvokeMember("Quit", System.Reflection.BindingFlags.InvokeMethod, null, word, null);
            }
            return true;
        }

        /// <summary>
        /// Missing.Value, passed for omitted optional COM parameters in SimpleExport.
        /// </summary>
        protected static object missing = Missing.Value;
    }

    /// <summary>
    /// Column layout for SimpleExport. FieldNames gives the column order, and each name is the key
    /// into the other collections.
    /// </summary>
    public class SimpleExportFormat
    {
        public int StartRow = 0;
        public int StartCol = 0;
        public short RowHeight = 0;
        /// <summary>
        /// Maps each field name to the title written in the header row.
        /// </summary>
        public Dictionary<string, string> FieldRelations = new Dictionary<string, string>();
        public List<string> FieldNames = new List<string>();
        public Dictionary<string, int> ColWidths = new Dictionary<string, int>();
        public Dictionary<string, ExcelDataType> ColTypes = new Dictionary<string, ExcelDataType>();
        public Dictionary<string, string> ColDateFormats = new Dictionary<string, string>();
        public List<string> HideCols = new List<string>();

        /// <summary>
        /// Lowercases fieldname for both the title map and the column list. Adding the same name
        /// twice adds a second column and overwrites the shared title.
        /// </summary>
        public void AddField(string fieldname, string Title)
        {
            FieldRelations[fieldname.ToLower()] = Title;
            FieldNames.Add(fieldname.ToLower());
        }

        /// <summary>
        /// Stores fieldname as given, without lowercasing, so it must already be lowercase to match
        /// a column added by AddField. WriteTitleRow then formats a matching column as yyyy-mm-dd.
        /// </summary>
        public void SetDateCol(string fieldname,string format)
        {
            ColTypes[fieldname] = ExcelDataType.Date;
            ColDateFormats[fieldname] = format;
        }
    }
}
