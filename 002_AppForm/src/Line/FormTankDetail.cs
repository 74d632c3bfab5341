/*
 * Shows a modal window for one tank: labels with its current values, a history grid of the
 * carrier's tank visits, and current and temperature chart pages. ShowForm stores the tank and its
 * carrier, rebuilds the grid columns from configuration, fills the labels and removes any chart
 * page without a device or current cycle, and loads the history before opening the dialog. Each
 * chart is built only when its page is first selected, from the current cycle's begin time up to
 * now. The tank, carrier and cycle fields link the setup steps to those later tab events.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AppData.Config;
using AppData.Dev;
using AppData.Line;
using AppComm.Comm;

using AppComm.DB;

namespace AppForm.Line
{
    public partial class FormTankDetail : Form
    {

        private TankData _Tank;
        private FiebarData _Fiebar;

        public FormTankDetail()
        {
            InitializeComponent();
        }

        #region private method
        private void FormTankDetail_Load(object sender, EventArgs e)
        {
        }

        private void FormTankDetail_KeyDown(object sender, KeyEventArgs e)
        {
            // The designer sets KeyPreview, so the form sees Escape even while the grid or a
            // browser has focus.
            if(e.KeyCode==Keys.Escape)
                Close();
        }
        #endregion

        #region public method
        /// <summary>
        /// currentChart opens the window on the current-curve page when the tank has one.
        /// </summary>
        public void ShowForm(TankData tank, bool currentChart = false)
        {
            _Tank  = tank;
            _Fiebar = tank.Fiebar;
            InitDetailGrid();
            ShowTank();
            if(_Fiebar!=null)
                ShowDetail(_Fiebar);
            // This check must follow ShowTank, which may already have removed the page. Selecting
            // the page is deferred to Shown, after the window is displayed; the selection raises
            // SelectedIndexChanged, which loads the current chart.
            if (currentChart && tabctlMain.TabPages.Contains(tabCurrent))
                Shown += (s, e) => tabctlMain.SelectedTab = tabCurrent;
            ShowDialog();
        }


        private void ShowTank()
        {
            laTank.Text = string.Format("当前槽位:{0}-{1}", _Tank.Index,_Tank.Name);
            laFiebar.Text = string.Format("当前飞钯:{0}", _Tank.Fiebar == null ? "无" : _Tank.Fiebar.FiebarNo.ToString());
            // Either device may be missing, so the parameter label can end up empty.
            string txt = "";
            if (_Tank.TankDev.Thermostate != null)
            {
                txt = string.Format("温度:{0}℃,", _Tank.TankDev.Thermostate.ActualValue);
            }
            if (_Tank.TankDev.Rectifier != null)
                txt += string.Format("A钯C面电流:{0}A,", _Tank.TankDev.Rectifier.ActualCurrent);
            laParam.Text = txt;

            // SelectedIndexChanged depends on this field; while it is null, no chart is ever
            // loaded.
            _currCycle = _Tank.Fiebar == null ? null : _Tank.Fiebar.CurrCycle;
            //电流曲线
            if (_Tank.TankDev.Rectifier == null ||_currCycle==null)
                tabctlMain.TabPages.Remove(tabCurrent);
            else
            {
                wbCurrent.Navigate(new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"html\datapage.html")));
            }

            //温度曲线
            if (_Tank.TankDev.Thermostate == null || _currCycle==null)
                tabctlMain.TabPages.Remove(tabThermostate);
            else
            {
                wbTemperature.Navigate(new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"html\datapage.html")));
            }

        }
        #endregion
        private void tabctlMain_TabIndexChanged(object sender, EventArgs e)
        {
           
        }

        private bool tempLoaded = false;
        private bool currLoaded = false;
        private FiebarCycle _currCycle = null;

        private void tabctlMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each chart page exists only when both its device and the cycle are non-null, so the
            // Rectifier and Thermostate dereferences below are reached only with a device present.
            if (_currCycle == null)
                return;
            DateTime start;

            // currLoaded limits the query and rendering to the first time the page is selected.
            // Returning to the page later does not extend the chart to the new time.
            if ((!currLoaded)&&tabctlMain.SelectedTab == tabCurrent)
            {
                start = _currCycle.BeginTime;
                string title = string.Format("飞钯[{0}]{1}电流", _Tank.Fiebar.FiebarNo,
                    _Tank.TankDev.Rectifier.Title);
                List<RectiferValue> values = _Tank.TankDev.Rectifier.ProcData.GetHisData(start, DateTime.Now);
                ChartData chartData = ProcDataMgr.GetRectifierChartData(title,values,true,true,200);
                PlatingComm.ShowChart(wbCurrent, chartData);
                currLoaded = true;
            }

            if ((!tempLoaded)&&tabctlMain.SelectedTab == tabThermostate)
            {
                start = _currCycle.BeginTime;
                string title = string.Format("飞钯[{0}]{1}温度", _Tank.Fiebar.FiebarNo,
                    _Tank.TankDev.Thermostate.Title);
                List<TemperatureValue> values =
                    _Tank.TankDev.Thermostate.ProcData.GetHisData(start, DateTime.Now);
                ChartData chartData = ProcDataMgr.GetThermostateChartData(title, values, true, 200);
                PlatingComm.ShowChart(wbTemperature, chartData);
                tempLoaded = true;
            }
        }

        private void tmRefresh_Tick(object sender, EventArgs e)
        {
            ShowTank();
        }

        private void InitDetailGrid()
        {
           // This removes the designer-defined columns; the visible columns come only from the
           // configured list.
           grdDetail.Columns.Clear();
            TreeView treeview = new TreeView();
            foreach (GridColumnConfig col in GridConfig.DailyRptWndCfg.DetailGridColumns)
            {
                string name = "coldtl" + col.Field;
                grdDetail.AddColumn(col.ColText, name, true, col.Width);
                // Each column keeps its config in Tag, so ShowDetail can map every cell back to a
                // query field.
                grdDetail.Columns[name].Tag = col;
                TreeNode node = new TreeNode(col.ColText);
                treeview.Nodes.Add(node);
            }
            grdDetail.ColumnTreeView = new TreeView[] { treeview };
            grdDetail.ColumnDeep = 1;
            grdDetail.ColumnHeadersHeight = GridConfig.DailyRptWndCfg.DetailHeaderHeight;
            grdDetail.SetDefalutProperty(GridConfig.DailyRptWndCfg.DetailRowHeight);

        }

        private void ShowDetail(FiebarData fiebar)
        {

            DataTable histable;
            string sql  = "select * from TRun_FiebarCycleHis t1 left join TRun_FiebarPartData t2 " +
                          " on t1.His_ID=t2.Rec_ID and t1.Fiebarno = t2.Fiebarno where t1.His_ID = :1 and t1.status<>'2' order by t1.Cycle_ID";

            // The history ID is bound to the :1 parameter. Rows with status '2' are left out, and
            // the rows come ordered by cycle. Because of the left join, part-data columns may be
            // empty.
            histable = LocalDB.RunningDB.Query(sql, new object[] { fiebar.CurrHisID });
            grdDetail.Rows.Clear();

            foreach (DataRow row in histable.Rows)
            {
                grdDetail.Rows.Add();
                DataGridViewRow gridRow = grdDetail.Rows[grdDetail.Rows.Count - 1];
                // A null ExpID gives an empty string, so only a non-empty value other than "0"
                // marks the row red.
                bool isExp = !string.IsNullOrEmpty(row["ExpID"].ToString()) &&
                             row["ExpID"].ToString() != "0";
                if (isExp)
                    gridRow.DefaultCellStyle.BackColor = Color.Red;
                string tank = string.Format("{0}-{1}", row["TankID"].ToString(), row["TankName"].ToString());
                int tankid = int.Parse(row["TankID"].ToString());
                foreach (DataGridViewCell cell in gridRow.Cells)
                {
                    var col = (grdDetail.Columns[cell.ColumnIndex].Tag as GridColumnConfig);
                    if (col == null || string.IsNullOrEmpty(col.Field))
                        continue;
                    if (col.Field.Equals("tank", StringComparison.OrdinalIgnoreCase))
                        cell.Value = tank;
                    else if (col.Field.Equals("staytime", StringComparison.OrdinalIgnoreCase))
                    {
                        // An empty CycleEnd leaves the stay time blank. Otherwise the value is
                        // whole seconds: a begin of 10:00:00 and an end of 10:02:30 give "150".
                        if(string.IsNullOrEmpty(row["CycleEnd"].ToString()))
                        {
                            cell.Value = "";
                        }
                        else
                        {
                            cell.Value = (DateTime.Parse(row["CycleEnd"].ToString()) -
                                          DateTime.Parse(row["CycleBegin"].ToString())).TotalSeconds.ToString();
                        }
                    }
                    else if (col.Field.Equals("expcontent", StringComparison.OrdinalIgnoreCase) && row[col.Field].ToString().Contains("信息变化"))
                    {
                        cell.Value = "";
                        gridRow.DefaultCellStyle.BackColor = Color.White;
                    }
                    else
                    {
                        // Configured fields that the query does not return show as blank instead
                        // of throwing.
                        if (!row.Table.Columns.Contains(col.Field))
                        {
                            cell.Value = "";
                        }
                        else
                            cell.Value = row[col.Field].ToString();
                    }
                }
                // The row's Tag keeps its source DataRow, so every query column stays reachable
                // from the grid.
                gridRow.Tag = row;

            }
        }
    }
}
