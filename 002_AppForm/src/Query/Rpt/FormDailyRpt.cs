/*
 * Builds a daily report of fixture-bar ("fiebar") records from the local running database, with a
 * master grid, an optional per-record detail grid and two export paths. The constructor lays out
 * both grids from GridConfig.DailyRptWndCfg, and btnQuery_Click fills the master grid, storing
 * each source DataRow in the grid row's Tag. Selecting or clicking a master row goes through
 * ShowRowDetail, which loads that record's cycle history once, caches it in the row's link cell,
 * and hands it to ShowDetail. The CSV and Excel exports walk the master grid again, reading its
 * cell values and querying each record's cycle history to fill one extra column per configured
 * tank group.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using AppComm.Comm;
using AppComm.DB;
using static AppData.Config.DailyRptWndConfig;
using AppData.Part;
using ClientUtil.LogUtil;
using ClientUtil.Comm;
using ClientUtil.Frm;
using AppData.Config;
using System.Diagnostics;
using PlatingComponent;

namespace AppForm.Query.Rpt
{
    public partial class FormDailyRpt : Form
    {
        /// <summary>
        /// Debug log for query and export failures; both are also caught so the form stays open.
        /// </summary>
        private PlatingLog logger;
        public FormDailyRpt()
        {
            // Must run first, because the grid setup below clears and rebuilds the columns of
            // grids created here.
            InitializeComponent();

            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "FormDailyRpt");

            // The designer columns are replaced; from here on, the columns come only from
            // configuration.
            InitCycleGrid();
            InitDetailGrid();

            // Both pickers start on today, so an immediate query covers one full day, since
            // btnQuery_Click turns the end date into the next midnight.
            dtpStart.Value = DateTime.Now;
            dtpEnd.Value = DateTime.Now;

            cmbPartNo.Items.Clear();
            // The blank first entry is a string, not a PartNoData, so choosing it makes
            // SelectedItem fail the cast in btnQuery_Click and no part filter is applied.
            cmbPartNo.Items.Add("");
            foreach (PartNoData data in PartNoMgr.PartNos)
                cmbPartNo.Items.Add(data);
            // Index 0 selects date ordering in btnQuery_Click; any other index orders by bar
            // number and load time.
            cmbSort.SelectedIndex = 0;
        }

        #region RefreshEvents


        private void FormDailyRpt_Load(object sender, EventArgs e)
        {
        }

        private void FormDailyRpt_FormClosed(object sender, FormClosedEventArgs e)
        {

        }

        #endregion

        /// <summary>
        /// Reruns the query with whatever filters are currently set; the null sender and args are
        /// not read by btnQuery_Click.
        /// </summary>
        public void OnMoveFront()
        {
            btnQuery_Click(null, null);
        }

        #region init grid

        /// <summary>
        /// Builds the master grid's columns and its header tree from the configured main columns.
        /// Group entries become nested header nodes, and hidden entries are left out entirely.
        /// </summary>
        private void InitCycleGrid()
        {
            grdFiebarHis.Columns.Clear();
            TreeView tv = new TreeView();
            // Column order in the grid follows the configuration order, and the per-cell fill in
            // btnQuery_Click relies on each column's Tag holding its GridColumnConfig.
            foreach (GridColumnConfig col in GridConfig.DailyRptWndCfg.MainGridColumns)
            {
                if (!col.Show)
                    continue;
                if (col.IsGroup)
                {
                    // The cast yields null if an entry flagged IsGroup is not a
                    // GridColumnGroupConfig.
                    GridConfig.CreateCommColGroupNode(grdFiebarHis, col as GridColumnGroupConfig, tv.Nodes);

                }
                else
                {
                    GridConfig.CreateCommColNode(grdFiebarHis, col, tv.Nodes);
                }
            }

            (grdFiebarHis as DataGridView).AddLinkColumn(tv, "colShowDetail", "", 80);
            grdFiebarHis.ColumnTreeView = new TreeView[] { tv };
            grdFiebarHis.ColumnDeep = GridConfig.DailyRptWndCfg.Deep;
            grdFiebarHis.ColumnHeadersHeight = GridConfig.DailyRptWndCfg.FiebarHeaderHeight;
            grdFiebarHis.SetDefalutProperty(GridConfig.DailyRptWndCfg.FiebarRowHeight);
        }

        /// <summary>
        /// Builds the detail grid with one flat header level. Each column is named "coldtl" plus
        /// its field, and its Tag holds the config, which ShowDetail reads to decide how to fill
        /// each cell.
        /// </summary>
        private void InitDetailGrid()
        {
            grdDetail.Columns.Clear();

            TreeView tv = new TreeView();

            foreach (GridColumnConfig col in GridConfig.DailyRptWndCfg.DetailGridColumns)
            {
                string colname = "coldtl" + col.Field;
                grdDetail.AddColumn(col.ColText, colname, true, col.Width);
                // Two config entries with the same Field would give the same column name, and this
                // lookup would return the first of them.
                grdDetail.Columns[colname].Tag = col;

                TreeNode colNode = new TreeNode(col.ColText);
                tv.Nodes.Add(colNode);
            }

            grdDetail.ColumnTreeView = new TreeView[] { tv };
            grdDetail.ColumnDeep = 1;
            grdDetail.ColumnHeadersHeight = GridConfig.DailyRptWndCfg.DetailHeaderHeight;
            grdDetail.SetDefalutProperty(GridConfig.DailyRptWndCfg.DetailRowHeight);
        }

        #endregion

        #region grid check event

        /// <summary>
        /// Builds the master query from fixed columns plus config-driven columns, applies the
        /// optional filters as numbered parameters, then fills the grid row by row and hides the
        /// detail panel. Errors are logged and shown in a message box, and the grid keeps whatever
        /// rows were already cleared or added.
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                //fiebar status is eanble only
                string sql = "select t1.Rec_ID,t1.FiebarNo,t1.PartIDA,t1.PartNoA,t1.QtyA,t1.BatchNoA,t1.CreateTime,t1.Shift,t1.LoadTime,t1.UnloadTime,t1.FiebarStatus,t2.Program,t2.CfgCycleTime,t2.ActualCycleTime,t2.LastExpContent ";

                // Extra t2 columns by data type: "tankdata" adds the first DataCfgs field, "data"
                // adds Field, and "timediff" adds both fields named in Args. Other types add
                // nothing to the select list.
                foreach (GridColumnConfig col in GridConfig.DailyRptWndCfg.MainGridAllDataCols)
                {
                    if ("tankdata".Equals(col.DataType, StringComparison.OrdinalIgnoreCase))
                    {
                        sql += ",t2." + col.DataCfgs[0].Field + " ";
                    }
                    else if ("data".Equals(col.DataType, StringComparison.OrdinalIgnoreCase))
                    {
                        sql += ",t2." + col.Field + " ";
                    }
                    else if ("timediff".Equals(col.DataType, StringComparison.OrdinalIgnoreCase))
                    {
                        sql += ",t2." + col.Args["difffield1"] + ",t2." + col.Args["difffield2"] + " ";
                    }
                }

                sql += "from TRun_FiebarHis t1 left join TRun_FiebarPartData t2 on t2.Rec_ID=t1.Rec_ID ";
                // The numbered placeholders :1 and :2 bind to the first two entries of args, in
                // order.
                sql += "where t1.CreateTime>=:1 and t1.CreateTime<:2 and t1.PARTIDA not like '9999'";

                List<object> args = new List<object>();
                args.Add(dtpStart.Value.Date.ToString("yyyy-MM-dd HH:mm:ss"));
                // The end bound is exclusive midnight after the end date, so choosing the same day
                // in both pickers returns that whole day.
                args.Add(dtpEnd.Value.Date.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"));

                if (!string.IsNullOrEmpty(txtFiebarNo.Text))
                {
                    args.Add(txtFiebarNo.Text);
                    // Placeholder numbers come from args.Count after the add. With both a bar
                    // number and a part selected they are :3 and :4; with only a part, the part is
                    // :3.
                    sql += " and t1.FiebarNo=:" + args.Count + " ";
                }

                // Only an item picked from the list is a PartNoData. Free text typed into the
                // combo box is handled after the query instead.
                PartNoData selPartNo = cmbPartNo.SelectedItem as PartNoData;
                if (selPartNo != null)
                {
                    args.Add(selPartNo.PartNo);
                    sql += " and PartNoA=:" + args.Count + " ";
                }

                // Keeps only records whose linked part data has a positive LastExpID.
                if (chbException.Checked)
                    sql += " and  t2.LastExpID>0 ";

                if (cmbSort.SelectedIndex == 0)
                    sql += " order by t1.CreateTime,t1.Rec_ID";
                else
                    sql += " order by t1.FiebarNo,t1.LoadTime,t1.Rec_ID";

                // Rows are cleared only after the query succeeds, so a failed query leaves the
                // previous results in place.
                DataTable dt = LocalDB.RunningDB.Query(sql, args.ToArray());
                grdFiebarHis.Rows.Clear();

                //自行筛选包含关系的料号
                string partno = selPartNo == null && !string.IsNullOrEmpty(cmbPartNo.Text.Trim()) ? cmbPartNo.Text.Trim() : "";

                foreach (DataRow row in dt.Rows)
                {
                    // Status "9" rows are dropped here in code rather than in the SQL.
                    if (row["fiebarstatus"].ToString() == "9")  //del
                        continue;

                    if (!string.IsNullOrEmpty(partno))
                    {
                        bool match = false;
                        if (row["PartNoA"].ToString().IndexOf(partno, StringComparison.OrdinalIgnoreCase) >= 0)
                            match = true;

                        if (!match)
                            continue;
                    }

                    grdFiebarHis.Rows.Add();
                    DataGridViewRow dgvrow = grdFiebarHis.Rows[grdFiebarHis.Rows.Count - 1];

                    foreach (DataGridViewCell cell in dgvrow.Cells)
                    {
                        // Cells whose column has no GridColumnConfig in its Tag, such as the link
                        // column, are skipped and filled separately below.
                        GridColumnConfig colCfg = grdFiebarHis.Columns[cell.ColumnIndex].Tag as GridColumnConfig;
                        if (colCfg == null)
                            continue;

                        if ("tankdata".Equals(colCfg.DataType, StringComparison.OrdinalIgnoreCase))
                        {
                            if (string.IsNullOrEmpty(colCfg.DataCfgs[0].Field) || !row.Table.Columns.Contains(colCfg.DataCfgs[0].Field))
                            {
                                cell.Value = "";
                                continue;
                            }

                            string celldata = row[colCfg.DataCfgs[0].Field].ToString();
                            // With the "time" format, a 19-character value in the form yyyy-MM-dd
                            // HH:mm:ss keeps characters 11 to 18, the HH:mm:ss part. Values of any
                            // other length are shown unchanged.
                            if ("time".Equals(colCfg.Format, StringComparison.OrdinalIgnoreCase))
                            {
                                if (celldata.Length == 19)
                                    celldata = celldata.Substring(11, 8);
                            }
                            cell.Value = celldata;
                        }
                        else if (colCfg.Field.Equals("exception", StringComparison.OrdinalIgnoreCase))
                        {
                            string expcontent = row["LastExpContent"].ToString();
                            // Content containing this fixed text is blanked, and the blank value
                            // then gives the cell a white rather than red background.
                            if (expcontent.Contains("资料变更异常"))
                                expcontent = "";

                            cell.Value = expcontent;
                            cell.Style.BackColor = !string.IsNullOrEmpty(expcontent) ? Color.Red : Color.White;
                        }
                        else if (colCfg.Field.Equals("program", StringComparison.OrdinalIgnoreCase))
                        {
                            string cfgCycle = row["CfgCycleTime"].ToString();
                            string actCycle = row["ActualCycleTime"].ToString();
                            string program = row["program"].ToString();
                            // An empty program or "0" is shown as-is with no tooltip. Any other
                            // value gets a prefix and a tooltip with the configured and actual
                            // cycle times.
                            bool hasProgram = !string.IsNullOrEmpty(program) && program != "0";
                            cell.Value = hasProgram ? "程式" + program : program;
                            cell.ToolTipText = hasProgram ? String.Format("设定周期[{0}],实际周期[{1}]", cfgCycle, actCycle) : "";
                        }
                        else if ("timediff".Equals(colCfg.DataType, StringComparison.OrdinalIgnoreCase))
                        {
                            DateTime start;
                            DateTime end;
                            // If either field fails to parse, for example because it is empty, the
                            // cell is left blank.
                            if (DateTime.TryParse(row[colCfg.Args["difffield1"]].ToString(), out start) && DateTime.TryParse(row[colCfg.Args["difffield2"]].ToString(), out end) )
                            {
                                double seconds = (end - start).TotalSeconds;
                                int m = (int)(seconds / 60);
                                int s = (int)(seconds % 60);
                                // For example, 125 seconds gives m=2, s=5 and shows minutes and
                                // seconds; 120 gives minutes only; 45 gives seconds only. Under
                                // one minute the raw double is shown, so 45.5 prints as 45.5.
                                cell.Value = m == 0 ? string.Format("{0}秒",seconds) : (s == 0 ? string.Format("{0}分",m) : string.Format("{0}分{1}秒",m,s)) ;
                            }
                            else
                            {
                                cell.Value = "";
                            }
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(colCfg.Field) || !row.Table.Columns.Contains(colCfg.Field))
                            {
                                cell.Value = "";
                                continue;
                            }
                            string celldata = row[colCfg.Field].ToString();
                            if ("time".Equals(colCfg.Format, StringComparison.OrdinalIgnoreCase))
                            {
                                if (celldata.Length == 19)
                                    celldata = celldata.Substring(11, 8);
                            }
                            cell.Value = celldata;
                        }
                    }

                    dgvrow.Cells["colShowDetail"].Value = "显示明细";
                    // The DataRow in the Tag carries Rec_ID, which ShowRowDetail and both exports
                    // use to query the cycle history.
                    dgvrow.Tag = row;
                }

                // Hidden after every query because the rows it was showing have just been
                // replaced.
                pnlBottom.Visible = false;

            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Fires whenever the current cell moves, including while rows are being filled.
        /// ShowRowDetail does nothing unless the panel is visible.
        /// </summary>
        private void grdFiebarHis_CurrentCellChanged(object sender, EventArgs e)
        {
            ShowRowDetail(grdFiebarHis.CurrentRow);
        }

        /// <summary>
        /// A click on the link column or on the colpartnoa column opens the detail panel. A click
        /// on any other column only refreshes the detail if the panel is already open.
        /// </summary>
        private void grdFiebarHis_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Negative indexes come from header clicks, which have no data row.
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;

            DataGridViewColumn col = grdFiebarHis.Columns[e.ColumnIndex];
            if (col.Name == "colShowDetail" && !pnlBottom.Visible)
            {
                pnlBottom.Visible = true;
            }

            if (col.Name == "colpartnoa" && !pnlBottom.Visible)
            {
                pnlBottom.Visible = true;
            }
             
            DataGridViewRow row = grdFiebarHis.Rows[e.RowIndex];

            ShowRowDetail(row);
        }



        /// <summary>
        /// The master record whose detail is currently shown. ShowRowDetail compares against it so
        /// that repeated events for the same row do not rebuild the detail grid; each new query
        /// yields new DataRow objects, so old references never match.
        /// </summary>
        DataRow _currFiebarRow;
        /// <summary>
        /// Shows the cycle history of one master row in the detail grid, but only while the panel
        /// is visible. The history is queried at most once per grid row, because the result is
        /// stored in that row's colShowDetail cell Tag until the next query rebuilds the rows.
        /// </summary>
        private void ShowRowDetail(DataGridViewRow row)
        {
            if (row == null)
                return;

            DataRow dataRow = row.Tag as DataRow;
            if (dataRow == null || dataRow == _currFiebarRow)
                return;

            // When the panel is hidden, _currFiebarRow is left unchanged, so the same row can
            // still be shown once the panel opens.
            if (!pnlBottom.Visible)
                return;

            _currFiebarRow = dataRow;

            DataTable dt = row.Cells["colShowDetail"].Tag as DataTable;
            if (dt == null)
            {
                // int.Parse throws if Rec_Id is empty or not numeric, and the callers do not catch
                // that.
                int hisid = int.Parse(_currFiebarRow["Rec_Id"].ToString());
                //fiebar status is normal only
                string sql = "select * from TRun_FiebarCycleHis t1 left join TRun_FiebarPartData t2 on t1.His_ID=t2.Rec_ID and t1.Fiebarno = t2.Fiebarno where t1.His_ID = :1 and t1.status<>'2' order by t1.Cycle_ID";

                // Rows with status "2" are excluded, and the remaining cycles come back in
                // Cycle_ID order.
                dt = LocalDB.RunningDB.Query(sql, new object[] { hisid });

                row.Cells["colShowDetail"].Tag = dt;
            }

            if (!pnlBottom.Visible)
                pnlBottom.Visible = true;

            ShowDetail(dt, true);
        }

        /// <summary>
        /// Refills the detail grid from a cycle-history table. When selOld is true, it tries to
        /// keep the selection on the same tank, or failing that, on a tank in the same configured
        /// group.
        /// </summary>
        private void ShowDetail(DataTable dt, bool selOld)
        {
            // The previous selection has to be read before Rows.Clear below wipes it.
            DataRow curSelRow = grdDetail.CurrentRow == null ? null : grdDetail.CurrentRow.Tag as DataRow;
            int curSelTankID = 0;
            if (curSelRow != null)
                int.TryParse(curSelRow["TankID"].ToString(), out curSelTankID);

            //查询显示数据时定位到槽位所在的行，优先级是
            //1去除槽槽位数据之后当前选择的槽数据
            //2如果有配置定义了组合槽位分析，使用配置的槽位数据
            CycleTankGroup selGroup = null;
            // A zero or unparsable previous TankID means no group is looked up and nothing is
            // reselected.
            if (curSelTankID > 0)
            {
                // The first configured group containing the tank wins, if groups overlap.
                foreach (CycleTankGroup cfg in GridConfig.DailyRptWndCfg.ExtCols)
                {
                    if (cfg.TankIDs.IndexOf(curSelTankID) >= 0)
                    {
                        selGroup = cfg;
                        break;
                    }
                }
            }

            grdDetail.Rows.Clear();
            foreach (DataRow row in dt.Rows)
            {
                grdDetail.Rows.Add();
                DataGridViewRow dgvrow = grdDetail.Rows[grdDetail.Rows.Count - 1];

                bool exception = !string.IsNullOrEmpty(row["ExpID"].ToString()) && row["ExpID"].ToString() != "0";
                // Rows with a non-empty, non-zero ExpID start red; an expcontent cell below can
                // turn the row back to white.
                if (exception) dgvrow.DefaultCellStyle.BackColor = Color.Red;

                string showtank = string.Format("{0}-{1}", row["TankID"].ToString(), row["TankName"].ToString());

                // Unlike the TryParse further down, this throws on an empty or non-numeric TankID.
                int tankid = int.Parse(row["TankID"].ToString());

                foreach (DataGridViewCell cell in dgvrow.Cells)
                {
                    GridColumnConfig colCfg = grdDetail.Columns[cell.ColumnIndex].Tag as GridColumnConfig;
                    if (colCfg == null || string.IsNullOrEmpty(colCfg.Field))
                        continue;

                    if (colCfg.Field.Equals("tank", StringComparison.OrdinalIgnoreCase))
                        cell.Value = showtank;
                    else if (colCfg.Field.Equals("staytime", StringComparison.OrdinalIgnoreCase))
                    {
                        if (string.IsNullOrEmpty(row["CycleEnd"].ToString()))
                        {
                            cell.Value = "";
                        }
                        else
                        {
                            // Stay time is shown as total seconds between CycleBegin and CycleEnd,
                            // and is blank while CycleEnd is empty.
                            cell.Value = (DateTime.Parse(row["CycleEnd"].ToString()) - DateTime.Parse(row["CycleBegin"].ToString())).TotalSeconds.ToString();
                        }
                    }
                    else if (colCfg.Field.Equals("expcontent", StringComparison.OrdinalIgnoreCase) && row[colCfg.Field].ToString().Contains("信息变化"))
                    {
                        cell.Value = "";
                        dgvrow.DefaultCellStyle.BackColor = Color.White;
                    }
                    else
                    {
                        // A configured field missing from the query result shows blank instead of
                        // throwing.
                        if (!row.Table.Columns.Contains(colCfg.Field))
                        {
                            cell.Value = "";
                            continue;
                        }
                        cell.Value = row[colCfg.Field].ToString();
                    }
                }
                dgvrow.Tag = row;

                //根据行数据器否与当前选择的数据匹配自动定位
                int rowTankId;
                // Setting selOld to false means only the first matching row becomes current. A
                // tank match and a group match are tested on the same row, so row order decides.
                // For example, with tank 5 previously selected and group {5,6}, new rows for tanks
                // 3, 6, 5 select tank 6.
                if (selOld && int.TryParse(row["TankID"].ToString(), out rowTankId))
                {
                    if (curSelTankID > 0 && curSelTankID == rowTankId)
                    {
                        selOld = false;
                        grdDetail.CurrentCell = dgvrow.Cells[0];
                    }
                    else if (selGroup != null && selGroup.TankIDs.IndexOf(rowTankId) >= 0)
                    {
                        selOld = false;
                        grdDetail.CurrentCell = dgvrow.Cells[0];
                    }
                }
            }
        }

        #endregion

        private void llHideDetail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Hiding keeps the detail grid's contents and _currFiebarRow, so reopening on the same
            // row shows them without a new query.
            pnlBottom.Visible = false;
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Exports the master grid as displayed, without the per-group cycle columns that the
            // detail export adds.
            PlatingComm.ExportGrid("日报表", grdFiebarHis);
        }

        /// <summary>
        /// Asks for a file name and exports the master grid plus one column per configured tank
        /// group, with the format chosen by extension.
        /// </summary>
        private void btnExportDetail_Click(object sender, EventArgs e)
        {
            if (grdFiebarHis.Rows.Count == 0)
                return;

            //获取保存文件的路径
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Excel文件(*.xlsx)|*.xlsx|CSV文件(*.csv)|*.csv"; //设置文件类型
            dialog.FilterIndex = 0; //设置默认文件类型显示顺序
            dialog.RestoreDirectory = true; //保存对话框是否记忆上次打开的目录
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            // The extension check is case-sensitive, so only a lower-case ".csv" takes the CSV
            // path; every other name goes to Excel.
            if (dialog.FileName.EndsWith(".csv"))
            {
                ExportCSV(dialog.FileName);
            }
            else//excel
            {
                ExportExcel(dialog.FileName);
            }
        }

        /// <summary>
        /// Writes the CSV row by row, matching the header order. The master grid's visible, titled
        /// columns come first, then one cell per ExtCols group built from that record's cycle
        /// history. Failures are only logged, and the progress form is closed in every case.
        /// </summary>
        private void ExportCSV(string filename)
        {
            FormProgress progress = new FormProgress();
            progress.ShowForm(null);
            try
            {
                progress.ShowHint(null, "正在准备导出CSV...");

                List<string> header = new List<string>();

                List<List<string>> lstData = new List<List<string>>();

                foreach (DataGridViewColumn col in grdFiebarHis.Columns)
                {
                    if (string.IsNullOrEmpty(col.HeaderText) || !col.Visible)
                        continue;

                    header.Add(col.HeaderText);
                }

                foreach (CycleTankGroup cfg in GridConfig.DailyRptWndCfg.ExtCols)
                {
                    CycleTankGroup group = cfg;
                    header.Add(group.Name);
                }

                // loopIndex is 1-based, for the "record n of total" hint.
                int loopIndex = 0;
                progress.SetMax(null, grdFiebarHis.Rows.Count);

                foreach (DataGridViewRow row in grdFiebarHis.Rows)
                {
                    loopIndex++;
                    progress.ShowHint(null, string.Format("共{0}条记录，正在导出第{1}条...", grdFiebarHis.Rows.Count, loopIndex));

                    List<string> lstRow = new List<string>();
                    foreach (DataGridViewColumn col in grdFiebarHis.Columns)
                    {
                        if (string.IsNullOrEmpty(col.HeaderText) || !col.Visible)
                            continue;

                        lstRow.Add(row.Cells[col.Name].Value == null ? "" : row.Cells[col.Name].Value.ToString());
                    }

                    // Relies on the Tag set in btnQuery_Click; a row without one would fail here
                    // and end the export through the catch.
                    DataRow dataRow = row.Tag as DataRow;
                    int hisid = int.Parse(dataRow["Rec_Id"].ToString());
                    // This query reads every cycle row of the record in Cycle_ID order, with no
                    // status condition.
                    string sql = "select * from TRun_FiebarCycleHis where His_ID = :1 order by Cycle_ID";
                    DataTable dt = LocalDB.RunningDB.Query(sql, new object[] { hisid });

                    foreach (CycleTankGroup cfg in GridConfig.DailyRptWndCfg.ExtCols)
                    {
                        CycleTankGroup group = cfg;
                        // groupStart records the row width before this group, so the check below
                        // can add one blank when no cycle matched and keep later cells under the
                        // right headers.
                        int groupStart = lstRow.Count;
                        foreach (DataRow detailRow in dt.Rows)
                        {
                            int group_tankid;
                            if (!int.TryParse(detailRow["TankID"].ToString(), out group_tankid))
                                continue;
                            if (!group.TankIDs.Contains(group_tankid))
                                continue;

                            string start = detailRow["CycleBegin"].ToString();
                            // Begin and end times are cut to HH:mm:ss when they have the
                            // 19-character form, giving cells such as "08:00:00-08:05:00" followed
                            // by a comma and the exception text if there is one.
                            if (start.Length == 19)
                                start = start.Substring(11, 8);
                            string end = detailRow["CycleEnd"].ToString();
                            if (end.Length == 19)
                                end = end.Substring(11, 8);
                            string expcontent = detailRow["ExpContent"].ToString();

                            string data = string.Format("{0}-{1}", start, end);
                            if (!string.IsNullOrEmpty(expcontent))
                                data += "," + expcontent;

                            lstRow.Add(data);
                            // Only the first matching cycle, in Cycle_ID order, is written for
                            // each group.
                            break;
                        }
                        if (lstRow.Count == groupStart)
                            lstRow.Add("");
                    }

                    progress.AddValue(null);
                    lstData.Add(lstRow);

                }

                progress.ShowHint(null, "正在保存CSV文件...");

                CSV.CreateCSV(header, null, lstData, null, filename);

                progress.ShowHint(null, "正在打开CSV文件...");

                // Opens the saved file in the program associated with its extension.
                System.Diagnostics.Process.Start(filename);

            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
            }
            finally
            {
                progress.CloseForm(null);
            }
        }

        /// <summary>
        /// Builds the same columns as ExportCSV, but each row is a dictionary keyed by lower-cased
        /// column or group name. A group with no matching cycle simply has no key in that row.
        /// </summary>
        private void ExportExcel(string filename)
        {
            FormProgress progress = new FormProgress();
            progress.ShowForm(null);
            try
            {
                progress.ShowHint(null, "正在准备导出...");

                SimpleExportFormat format = new SimpleExportFormat();
                foreach (DataGridViewColumn col in grdFiebarHis.Columns)
                {
                    if (string.IsNullOrEmpty(col.HeaderText) || !col.Visible)
                        continue;
                    format.AddField(col.Name, col.HeaderText);
                }

                foreach (CycleTankGroup cfg in GridConfig.DailyRptWndCfg.ExtCols)
                {
                    CycleTankGroup group = cfg;
                    format.AddField(group.Name, group.Name);
                }

                // Data is placed starting at row 1, column 1 of the sheet, as SimpleExportFormat
                // interprets those values.
                format.StartCol = 1;
                format.StartRow = 1;

                List<Dictionary<string, object>> lstRow = new List<Dictionary<string, object>>();

                int loopIndex = 0;
                progress.SetMax(null, grdFiebarHis.Rows.Count);

                foreach (DataGridViewRow row in grdFiebarHis.Rows)
                {
                    loopIndex++;
                    progress.ShowHint(null, string.Format("共{0}条记录，正在导出第{1}条...", grdFiebarHis.Rows.Count, loopIndex));

                    Dictionary<string, object> dicRow = new Dictionary<string, object>();

                    foreach (DataGridViewColumn col in grdFiebarHis.Columns)
                    {
                        if (string.IsNullOrEmpty(col.HeaderText) || !col.Visible)
                            continue;

                        // Keys are lower-cased here, while AddField above received the names in
                        // their original case.
                        dicRow[col.Name.ToLower()] = row.Cells[col.Name].Value == null ? "" : row.Cells[col.Name].Value.ToString();
                    }

                    DataRow dataRow = row.Tag as DataRow;
                    int hisid = int.Parse(dataRow["Rec_Id"].ToString());
                    string sql = "select Cycle_ID,FiebarNo,TankID,TankName,PartIDA,PartNoA,QtyA,PartIDB,PartNoB,QtyB,CycleBegin,CycleEnd,Status,ProgramID,ExpID,ExpContent from TRun_FiebarCycleHis where His_ID = :1 order by Cycle_ID";
                    DataTable dt = LocalDB.RunningDB.Query(sql, new object[] { hisid });

                    foreach (CycleTankGroup cfg in GridConfig.DailyRptWndCfg.ExtCols)
                    {
                        CycleTankGroup group = cfg;
                        foreach (DataRow detailRow in dt.Rows)
                        {
                            int group_tankid;
                            if (!int.TryParse(detailRow["TankID"].ToString(), out group_tankid))
                                continue;
                            if (!group.TankIDs.Contains(group_tankid))
                                continue;

                            string start = detailRow["CycleBegin"].ToString();
                            if (start.Length == 19)
                                start = start.Substring(11, 8);
                            string end = detailRow["CycleEnd"].ToString();
                            if (end.Length == 19)
                                end = end.Substring(11, 8);
                            string expcontent = detailRow["ExpContent"].ToString();

                            string data = string.Format("{0}-{1}", start, end);
                            if (!string.IsNullOrEmpty(expcontent))
                                data += "," + expcontent;

                            dicRow[group.Name.ToLower()] = data;

                            // As in the CSV export, only the first cycle of each group is kept.
                            break;
                        }
                    }
                    progress.AddValue(null);
                    lstRow.Add(dicRow);
                }

                progress.ShowHint(null, "正在保存Excel文件...");

                ExcelFunction.SimpleExport(filename, "日报表", lstRow, format);

                progress.ShowHint(null, "正在打开Excel文件...");

                System.Diagnostics.Process.Start(filename);
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
            }
            finally
            {
                progress.CloseForm(null);
            }
        }

        /// <summary>
        /// Opens the detail panel and shows the current master row. This is the same path as
        /// clicking its link cell, but it works from the current row.
        /// </summary>
        private void btnShowDetail_Click(object sender, EventArgs e)
        {
            if (grdFiebarHis.CurrentRow == null)
                return;

            if (!pnlBottom.Visible)
                pnlBottom.Visible = true;

            ShowRowDetail(grdFiebarHis.CurrentRow);
        }

    }
}
