/*
 * Shows the state of a plating line in four grids: tanks, trolleys, rectifier currents and
 * exceptions, plus a panel of controls built from configuration. On load, each grid gets one row
 * per tank, trolley or rectifier pair, and the matching data object is stored in the row's or
 * cell's Tag. RefreshForm later redraws every existing row from those tags, but only while IsFront
 * is true, so rows exist only after the Init methods have run. Exceptions work differently: each
 * refresh asks ExpMgr for recent entries, and showExps maps each entry to its row so a repeat
 * entry updates that row in place. The tank grid's context menu and double-click act on the
 * current row's TankData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AppComm.Comm;
using AppData.Config;
using AppData.Dev;
using AppData.Line;
using AppData.Part;
using AppForm.Properties;
using ClientUtil.Comm;
using PlatingComponent;

namespace AppForm.Line
{
    public partial class FormGrid : Form
    {
        #region field

        /// <summary>
        /// Controls that GridConfig.InitPanelArea built for the bottom-left panel, keyed by data
        /// item. It is passed by ref so InitPanelArea can fill it, and GridConfig.RefreshPanelArea
        /// reads it on every refresh. A non-zero count is what stops FormGrid_Load from building
        /// the panel twice.
        /// </summary>
        private Dictionary<MainWndAreaConfig.DataItem, object> LeftBottomCtls = new Dictionary<MainWndAreaConfig.DataItem, object>();

        /// <summary>
        /// Links each exception already shown to its row in grdError, so RefreshExpGrid rewrites
        /// that row instead of adding a second one. Trimming removes an entry together with its
        /// row.
        /// </summary>
        private readonly DictionaryEx<BaseExp, DataGridViewRow> showExps = new DictionaryEx<BaseExp, DataGridViewRow>();

        /// <summary>
        /// Starts one day before the form is created and is passed by ref to ExpMgr.GetExpList, so
        /// that call can move it forward between refreshes.
        /// </summary>
        private DateTime _lastExpTime = DateTime.Now.AddDays(-1);

        #endregion

        /// <summary>
        /// Backing field for IsFront; RefreshForm does nothing while it is false.
        /// </summary>
        private bool isFront;
        public FormGrid()
        {
            InitializeComponent();
        }
        public bool IsFront
        {
            get { return isFront; }
            set { isFront = value; }
        }
        #region event

        /// <summary>
        /// The three Init calls rebuild columns and rows from current configuration and device
        /// lists; they fill only structure and tags, and cell values appear on the first
        /// RefreshForm.
        /// </summary>
        private void FormGrid_Load(object sender, EventArgs e)
        {
            InitTankGrid();
            InitTrolleyGrid();
            InitRectifierList();

            // Load runs again each time the form is shown again (under Mono), and the panel keeps
            // the controls built the first time.
            if (LeftBottomCtls.Count == 0)
                GridConfig.InitPanelArea(pnlBottomLeft, GridConfig.LeftBottomCfg, ref LeftBottomCtls);
        }

        /// <summary>
        /// Runs the "abspartmgr" action with an empty parameter set; the selected tank row is not
        /// passed.
        /// </summary>
        private void ctxmenuTankPart_Click(object sender, EventArgs e)
        {
            DictionaryEx<string, object> para = new DictionaryEx<string, object>();
            MainFormFunc.DoActionByName("abspartmgr", para);
        }
        /// <summary>
        /// Sends the current row's tag under "tank" and 0 under "notopenmonitor" to the "absload"
        /// action. The tag is read with "as", so a row tagged with something other than TankData
        /// passes null.
        /// </summary>
        private void ctxmenuTankLoad_Click(object sender, EventArgs e)
        {
            if (grdTanks.CurrentRow == null) return;

            TankData td = grdTanks.CurrentRow.Tag as TankData;
            DictionaryEx<string, object> para = new DictionaryEx<string, object>();
            para["tank"] = td;
            para["notopenmonitor"] = 0;
            MainFormFunc.DoActionByName("absload", para);
        }
        /// <summary>
        /// Opens a new detail window for the current row's TankData; nothing happens when the grid
        /// has no current row.
        /// </summary>
        private void ctxmenuTankDetail_Click(object sender, EventArgs e)
        {
            if (grdTanks.CurrentRow == null) return;
            TankData td = grdTanks.CurrentRow.Tag as TankData;

            FormTankDetail frm = new FormTankDetail();
            frm.ShowForm(td);
        }

        /// <summary>
        /// Any double-click on a tank cell runs the same load action as the context menu, and that
        /// handler reads only grdTanks.CurrentRow, not the clicked cell.
        /// </summary>
        private void grdTanks_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridViewColumn col = grdTanks.Columns[e.ColumnIndex];
            GridColumnConfig cfg = col.Tag as GridColumnConfig;

            ctxmenuTankLoad_Click(null, null);
        }

        /// <summary>
        /// Removes every row from the exception grid; the showExps map is left as it is.
        /// </summary>
        private void btnClearExp_Click(object sender, EventArgs e)
        {
            grdError.Rows.Clear();
        }

        /// <summary>
        /// Right-clicking a data cell selects that row only if it was not selected already, so a
        /// selection stays put when the menu opens on it. Clicks on headers or with other buttons
        /// return at once. Only Selected changes here, not CurrentRow.
        /// </summary>
        private void grdTanks_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || e.ColumnIndex == -1 || e.RowIndex < 0) return;
            string colname = grdTanks.Columns[e.ColumnIndex].Name;
            DataGridViewRow currRow = grdTanks.Rows[e.RowIndex];
            if (!grdTanks.Rows[e.RowIndex].Selected)
            {
                grdTanks.ClearSelection();
                grdTanks.Rows[e.RowIndex].Selected = true;
            }
        }
        #endregion



        #region grid

        #region tank grid

        /// <summary>
        /// Builds the columns from GridConfig.TankGridCfg, replacing the designer's columns. Hidden
        /// columns are skipped, and group columns get a nested header node. One tree per grid holds
        /// the header nodes, which PlatingGrid uses for multi-level headers of depth
        /// TankGridCfg.Deep. Then one blank row is added per LineMgr.Tanks entry, in list order,
        /// with that TankData as its Tag.
        /// </summary>
        private void InitTankGrid()
        {
            grdTanks.Font = new Font("宋体", GridConfig.TankGridCfg.FontSize);
            grdTanks.Columns.Clear();
            TreeView tv = new TreeView();
            foreach (GridColumnConfig col in GridConfig.TankGridCfg.Columns)
            {
                if (!col.Show)
                    continue;
                if (col.IsGroup)
                {
                    GridConfig.CreateCommColGroupNode(grdTanks, (col as GridColumnGroupConfig), tv.Nodes);
                }
                else
                {
                    GridConfig.CreateCommColNode(grdTanks, col, tv.Nodes);
                }
            }
            grdTanks.ColumnTreeView = new TreeView[] { tv };
            grdTanks.ColumnDeep = GridConfig.TankGridCfg.Deep;
            grdTanks.ColumnHeadersHeight = GridConfig.TankGridCfg.HeaderRowHeight;
            grdTanks.SetDefalutProperty(GridConfig.TankGridCfg.RowHeight);
            grdTanks.DefaultCellStyle.Font = new Font("宋体", GridConfig.TankGridCfg.FontSize);
            grdTanks.RowTemplate.Height = GridConfig.TankGridCfg.RowHeight;
            grdTanks.Rows.Clear();
            foreach (TankData td in LineMgr.Tanks)
            {
                grdTanks.Rows.Add();
                DataGridViewRow row = grdTanks.Rows[grdTanks.Rows.Count - 1];
                row.Height = GridConfig.TankGridCfg.RowHeight;
                row.Tag = td;
            }
        }
        /// <summary>
        /// Redraws each tank row from its own Tag, so the row order fixed in InitTankGrid never
        /// changes.
        /// </summary>
        private void RefreshTankGrid()
        {
            foreach (DataGridViewRow row in grdTanks.Rows)
            {
                TankData td = row.Tag as TankData;
                ShowTankListItem(row, td);
            }
        }
        /// <summary>
        /// Row colour, checked in this order: Red when the current cycle has an exception, Yellow
        /// when cannotCal, LightGreen when any other carrier is present, and White when the tank is
        /// empty. For example, a carrier with Qty 0 and no cycle exception gives Yellow. A null td
        /// blanks every cell and changes no colour.
        /// </summary>
        private void ShowTankListItem(DataGridViewRow row, TankData td)
        {
            if (td == null)
            {
                foreach (DataGridViewCell cell in row.Cells)
                    cell.Value = "";
            }
            else
            {
                FiebarData fb = td.Fiebar;
                // True when a carrier is present and it has no part (EmptyTank), has Qty 0, or has PartIndex 0.
                // It turns the row yellow, blanks the actual soak time and marks the part as an
                // empty bar.
                bool cannotCal = fb != null && (!(fb.Status != FiebarStats.EmptyTank && fb.Qty != 0) || fb.PartIndex == 0);

                // rowBackColor is also passed to the trolley and soak-time cells, so they can fall
                // back to the row colour.
                Color rowBackColor;
                if (fb != null && fb.CurrCycle != null && fb.CurrCycle.hasException) rowBackColor = Color.Red;
                else if (fb != null) rowBackColor = cannotCal ? Color.Yellow : Color.LightGreen;
                else
                {
                    rowBackColor = Color.White;
                }
                row.DefaultCellStyle.BackColor = rowBackColor;

                foreach (DataGridViewCell cell in row.Cells)
                {
                    // Each column's Tag must hold its GridColumnConfig, and DataType selects what
                    // the cell shows; a column without one is blanked.
                    GridColumnConfig colcfg = grdTanks.Columns[cell.ColumnIndex].Tag as GridColumnConfig;
                    if (colcfg == null)
                    {
                        cell.Value = "";
                        continue;
                    }
                    // Transparent in the column config means "no override": the cell takes the row
                    // colour and black text.
                    cell.Style.BackColor = colcfg.BackColor == Color.Transparent ? rowBackColor : colcfg.BackColor;
                    cell.Style.ForeColor = colcfg.ForeColor == Color.Transparent ? Color.Black : colcfg.ForeColor;
                    if (colcfg.DataType == "seq")
                    {
                        cell.Value = td.Index.ToString();
                    }
                    else if (colcfg.DataType == "trolley")
                    {
                        ShowTankTrolleyCell(cell, td, colcfg, rowBackColor);
                    }
                    else if (colcfg.DataType == "tank")
                    {
                        cell.Value = td.Name;
                    }
                    else if (colcfg.DataType == "fiebar")
                    {
                        cell.Value = fb == null ? "" : fb.FiebarNo.ToString();
                    }
                    else if (colcfg.DataType == "cyclestart")
                    {
                        cell.Value = fb != null && fb.CurrCycle != null ? fb.CurrCycle.BeginTime.ToString("HH:mm:ss") : "";
                    }
                    else if (colcfg.DataType == "soaktimecfg")
                    {
                        ShowSoakTimeCfg(cell, td, rowBackColor);
                    }
                    else if (colcfg.DataType == "soaktimeactual")
                    {
                        // Shows the time since the cycle began, using whole minutes and the
                        // seconds part. For example, 125 s elapsed gives m=2, s=5 and "2分5秒";
                        // exactly 120 s gives "2分"; 62 min 5 s gives "62分5秒", because TotalMinutes
                        // is not wrapped at 60; under one second gives an empty string.
                        if (cannotCal || td.Fiebar == null || td.Fiebar.CurrCycle == null)
                        {
                            cell.Value = "";
                            cell.ToolTipText = "";
                        }
                        else
                        {
                            TimeSpan ts = DateTime.Now - fb.CurrCycle.BeginTime;
                            int m = (int)ts.TotalMinutes;
                            int s = ts.Seconds;
                            string ms, ss;
                            ms = m == 0 ? "" : string.Format("{0}分", m);
                            ss = s == 0 ? "" : string.Format("{0}秒", s);
                            cell.Value = ms + ss;
                        }
                    }
                    else if (colcfg.DataType == "part")
                    {
                        // The "(空靶)" suffix is added when cannotCal is true, unless the part index
                        // already equals PartNoMgr.EmptyBarPartID.
                        if (fb == null)
                            cell.Value = "";
                        else if (cannotCal && fb.PartIndex != PartNoMgr.EmptyBarPartID)
                        {
                            cell.Value = string.Format("{0}-{1}(空靶)", fb.PartIndex, fb.PartNo);
                        }
                        else
                            cell.Value = string.Format("{0}-{1}", fb.PartIndex, fb.PartNo);
                    }
                    else if (colcfg.DataType == "qty")
                    {
                        cell.Value = fb == null ? "" : fb.Qty.ToString();
                    }
                    else if (colcfg.DataType == "route")
                    {
                        if (fb == null || fb.PLCPart == null || fb.PLCPart.Route == null)
                            cell.Value = "";
                        else
                            cell.Value = fb.PLCPart.Route.Name;
                    }
                    else if (colcfg.DataType == "temperature")
                    {
                        // The temperature, current and voltage branches read td.TankDev without a
                        // null check, so every tank that uses these columns needs a TankDev; a
                        // missing thermostat or rectifier shows an empty string.
                        cell.Value = td.TankDev.Thermostate == null ? "" : td.TankDev.Thermostate.ActualValue.ToString();
                    }
                    else if (colcfg.DataType == "current")
                    {
                        cell.Value = td.TankDev.Rectifier == null ? "" : td.TankDev.Rectifier.ActualCurrent.ToString();
                    }
                    else if (colcfg.DataType == "voltage")
                    {
                        cell.Value = td.TankDev.Rectifier == null ? "" : td.TankDev.Rectifier.Voltage.ToString();
                    }
                }
                // Sets the same TankData back on the row that RefreshTankGrid read it from.
                row.Tag = td;
            }
        }
        /// <summary>
        /// Finds the first trolley whose CurrPos equals the tank's Index. For example, trolley 2 at
        /// position 5 puts "2车" in purple and yellow on the tank with Index 5. With no match, the
        /// cell uses the configured colours or the row's fallback. The font is fixed at size 13,
        /// whatever the grid font size is.
        /// </summary>
        private void ShowTankTrolleyCell(DataGridViewCell cell, TankData td, GridColumnConfig colcfg, Color rowBackColor)
        {
            TrolleyDev trolley = null;
            foreach (TrolleyDev t in DevMgr.Trolley.Devs)
            {
                if (t.CurrPos == td.Index)
                {
                    trolley = t;
                    break;
                }
            }
            if (trolley != null)
            {
                cell.Style.BackColor = Color.Purple;
                cell.Style.ForeColor = Color.Yellow;
            }
            else
            {
                cell.Style.BackColor = colcfg.BackColor == Color.Transparent ? rowBackColor : colcfg.BackColor;
                cell.Style.ForeColor = colcfg.ForeColor == Color.Transparent ? Color.Black : colcfg.ForeColor;
            }
            cell.Style.Font = new Font("宋体", 13);
            cell.Value = trolley == null ? "" : string.Format("{0}车", trolley.ID);
        }

        /// <summary>
        /// ConfigTime is split into minutes and seconds. For example, 150 gives m=2, s=30 and
        /// "2分30秒". For 90.7, the cast comes before % 60, so m=1, s=30. A value between 0 and 1
        /// passes the &gt;0 test but gives "0". With no carrier or a ConfigTime of 0 or less, the
        /// cell is blank.
        /// </summary>
        private void ShowSoakTimeCfg(DataGridViewCell cell, TankData td, Color rowBackColor)
        {
            GridColumnConfig colcfg = grdTanks.Columns[cell.ColumnIndex].Tag as GridColumnConfig;
            if (td.ConfigTime>0 && td.Fiebar != null)
            {
                double dcfgTime = td.ConfigTime;
                int m = (int)(dcfgTime / 60);
                int s = (int)dcfgTime % 60;
                string ms, ss;
                ms = m == 0 ? "" : string.Format("{0}分", m);
                ss = s == 0 ? "" : string.Format("{0}秒", s);
                cell.Value = m == 0 && s == 0 ? "0" : ms + ss;
            }
            else
            {
                cell.Value = "";
            }
            // The tooltip shows the tank property's lower and upper time limits, or is empty when
            // TankProp is null.
            cell.ToolTipText = (td.TankDev.TankProp == null ? "" : string.Format("时间下限{0}\n时间上限:{1}", td.TankDev.TankProp.LowValue, td.TankDev.TankProp.UpValue));

            // LightCyan is used only for an editable cell in a White row; otherwise the cell keeps
            // the row colour.
            if (rowBackColor != Color.White || cell.ReadOnly) cell.Style.BackColor = rowBackColor;
            else cell.Style.BackColor = Color.LightCyan;
        }
        #endregion

        #region trolley grid
        /// <summary>
        /// Rebuilds the trolley columns in code, replacing the designer's set: two text columns and
        /// two image columns in alternating order. Each column adds one top-level header node, with
        /// depth fixed at 1. Then one row is added per DevMgr.Trolley.Devs entry, with its ID
        /// filled in and the device stored in the row's Tag. The code uses column names such as
        /// "colCurrAction" to reach cells, so these names must match ShowTrolleyListItem.
        /// </summary>
        private void InitTrolleyGrid()
        {
            grdTrolley.Columns.Clear();

            TreeView tv = new TreeView();
            grdTrolley.AddColumn("天车", "colTrolley", true, 40);
            TreeNode tn = new TreeNode("天车");
            tv.Nodes.Add(tn);
            grdTrolley.AddColumn("现在位置", "colCurrPos", true, 40);
            tn = new TreeNode("现在位置");
            tv.Nodes.Add(tn);
            DataGridViewImageColumn imgCol = new DataGridViewImageColumn();
            imgCol.HeaderText = "现在动作";
            imgCol.Name = "colCurrAction";
            imgCol.ReadOnly = true;
            imgCol.Width = 50;
            imgCol.ImageLayout = DataGridViewImageCellLayout.Zoom;
            grdTrolley.Columns.Add(imgCol);
            tn = new TreeNode("现在动作");
            tv.Nodes.Add(tn);
            grdTrolley.AddColumn("目标位置", "colDestPos", true, 40);
            tn = new TreeNode("目标位置");
            tv.Nodes.Add(tn);
            imgCol = new DataGridViewImageColumn();
            imgCol.HeaderText = "下一站动作";
            imgCol.Name = "colNextAction";
            imgCol.ReadOnly = true;
            imgCol.Width = 50;
            grdTrolley.Columns.Add(imgCol);
            tn = new TreeNode("下一站动作");
            tv.Nodes.Add(tn);
            grdTrolley.ColumnTreeView = new TreeView[] { tv };
            grdTrolley.ColumnDeep = 1;
            grdTrolley.ColumnHeadersHeight = 40;
            grdTrolley.SetDefalutProperty(20);
            grdTrolley.Rows.Clear();
            foreach (TrolleyDev td in DevMgr.Trolley.Devs)
            {
                grdTrolley.Rows.Add();
                DataGridViewRow row = grdTrolley.Rows[grdTrolley.Rows.Count - 1];
                row.Cells["colTrolley"].Value = td.ID;
                row.Tag = td;
            }
        }
        private void RefreshTrolleyGrid()
        {
            foreach (DataGridViewRow row in grdTrolley.Rows)
            {
                TrolleyDev td = row.Tag as TrolleyDev;
                ShowTrolleyListItem(row, td);
            }
        }
        /// <summary>
        /// The row turns LightGray while PLCMgr.PLC is null or disconnected, and White otherwise.
        /// White is set only when the colour differs, so a connected row is not reassigned on every
        /// refresh.
        /// </summary>
        private void ShowTrolleyListItem(DataGridViewRow row, TrolleyDev td)
        {
            if (td == null)
            {
                foreach (DataGridViewCell cell in row.Cells)
                    cell.Value = "";
            }
            else
            {
                if (PLCMgr.PLC == null || !PLCMgr.PLC.Connected) row.DefaultCellStyle.BackColor = Color.LightGray;
                else if (row.DefaultCellStyle.BackColor != Color.White) row.DefaultCellStyle.BackColor = Color.White;

                row.Cells["colTrolley"].Value = td.ID;
                row.Cells["colCurrPos"].Value = td.CurrPos.ToString();
                DataGridViewCell cell = row.Cells["colCurrAction"];
                // Each TrolleyAction value maps to one icon and tooltip; any value not listed
                // shows the pause icon with "无动作".
                switch (td.CurrAction)
                {
                    case TrolleyAction.Up: cell.Value = Resources.arrow1_up; cell.ToolTipText = "上升"; break;
                    case TrolleyAction.Down: cell.Value = Resources.arrow1_down; cell.ToolTipText = "下降"; break;
                    case TrolleyAction.Forward: cell.Value = Resources.arrow1_forward; cell.ToolTipText = "前进"; break;
                    case TrolleyAction.Back: cell.Value = Resources.arrow1_back; cell.ToolTipText = "后退"; break;
                    case TrolleyAction.Stop: cell.Value = Resources.stop; cell.ToolTipText = "停止"; break;
                    case TrolleyAction.Auto: cell.Value = Resources.trolleyauto; cell.ToolTipText = "自动"; break;
                    case TrolleyAction.Manual: cell.Value = Resources.trolleymanual; cell.ToolTipText = "手动"; break;
                    case TrolleyAction.Error: cell.Value = Resources.trolleyerror_1; cell.ToolTipText = "故障"; break;
                    default:
                        cell.Value = Resources.pause; cell.ToolTipText = "无动作";
                        break;
                }
                row.Cells["colDestPos"].Value = td.DestPos.ToString();
                cell = row.Cells["colNextAction"];
                // Any DestAction value not listed, whether defined or not, shows the stop icon
                // with "结束".
                switch (td.DestAction)
                {
                    case TrolleyNextAction.Up: cell.Value = Resources.arrow1_up; cell.ToolTipText = "上升"; break;
                    case TrolleyNextAction.Down: cell.Value = Resources.arrow1_down; cell.ToolTipText = "下降"; break;
                    case TrolleyNextAction.Move: cell.Value = Resources.move; cell.ToolTipText = "移动"; break;
                    case TrolleyNextAction.Wait: cell.Value = Resources.wait; cell.ToolTipText = "等待"; break;
                    default:
                        cell.Value = Resources.stop; cell.ToolTipText = "结束";
                        break;
                }

                row.Tag = td;
            }

        }
        #endregion

        #region rectifier current grid
        private void InitRectifierList()
        {
            // Splits the rectifiers into two side-by-side halves, with cnt rounded up. For
            // example, 7 devices give cnt 4, pairing devices (0,4), (1,5), (2,6) and (3,none).
            // With 0 devices, no rows are added.
            int cnt = DevMgr.Rectifier.Devs.Count % 2 == 0 ? DevMgr.Rectifier.Devs.Count / 2 : DevMgr.Rectifier.Devs.Count / 2 + 1;
            // 20 is the least height at which Mono draws the 9pt cell text (it draws nothing in a shorter row).
            grdCurrent.CellHeight = 20;
            grdCurrent.Rows.Clear();
            for (int i = 0; i < cnt; i++)
            {
                RectifierDev dev1 = DevMgr.Rectifier.Devs[i] as RectifierDev;
                RectifierDev dev2 = (i + cnt) >= DevMgr.Rectifier.Devs.Count ? null : DevMgr.Rectifier.Devs[i + cnt] as RectifierDev;
                grdCurrent.Rows.Add();
                DataGridViewRow row = grdCurrent.Rows[grdCurrent.Rows.Count - 1];
                row.Height = grdCurrent.CellHeight;
                ShowCurrentListItem(row, dev1, dev2);
            }
        }

        /// <summary>
        /// dev1 must not be null, because its members are read directly. The left half gets raw
        /// values, while the right half gets strings or "" when there is no second device.
        /// </summary>
        private void ShowCurrentListItem(DataGridViewRow row, RectifierDev dev1, RectifierDev dev2)
        {
            row.Cells["colCurrTank1"].Value = dev1.Title;
            row.Cells["colCurrCfg1"].Value = dev1.ConfigCurrent;
            row.Cells["colCurrActual1"].Value = dev1.ActualCurrent;
            row.Cells["colVoltage1"].Value = dev1.Voltage;
            row.Cells["colCurrTank2"].Value = dev2 == null ? "" : dev2.Title;
            row.Cells["colCurrCfg2"].Value = dev2 == null ? "" : dev2.ConfigCurrent.ToString();
            row.Cells["colCurrActual2"].Value = dev2 == null ? "" : dev2.ActualCurrent.ToString();
            row.Cells["colVoltage2"].Value = dev2 == null ? "" : dev2.Voltage.ToString();
            // The devices are kept on the name cells so RefreshRectifierGrid can find them again
            // without rebuilding the pairing.
            row.Cells["colCurrTank1"].Tag = dev1;
            row.Cells["colCurrTank2"].Tag = dev2;
        }
        /// <summary>
        /// Rewrites each row from the devices stored in its two name-cell tags; the row count set
        /// in InitRectifierList does not change.
        /// </summary>
        private void RefreshRectifierGrid()
        {
            foreach (DataGridViewRow row in grdCurrent.Rows)
            {
                RectifierDev dev1 = row.Cells["colCurrTank1"].Tag as RectifierDev;
                RectifierDev dev2 = row.Cells["colCurrTank2"].Tag as RectifierDev;
                ShowCurrentListItem(row, dev1, dev2);
            }
        }

        #endregion

        #region exception grid

        /// <summary>
        /// Colours by state: a finished exception is White; an open DeviceExp is Red when its
        /// config is Serious and Pink otherwise; any other open exception is Orange. Only DeviceExp
        /// sets the reason text and its trigger-bit tooltip.
        /// </summary>
        private void ShowExceptionListItem(DataGridViewRow row, BaseExp exp)
        {
            row.Cells["colErrorStartTime"].Value = exp.BeginTime.ToString("HH:mm:ss");
            row.Cells["colErrorEndTime"].Value = exp.IsFinished ? exp.EndTime.ToString("HH:mm:ss") : "";
            if (exp is DeviceExp)
            {
                DeviceExp de = exp as DeviceExp;
                row.Cells["colError"].Value = de.Content;
                row.Cells["colError"].ToolTipText = string.Format("触发位{0}\n{1}", de.Config.ErrCode, de.Content);
            }
            row.Tag = exp;
            if (exp.IsFinished)
            {
                row.DefaultCellStyle.BackColor = Color.White;
            }
            else
            {
                if (exp is DeviceExp)
                {
                    DeviceExp de = exp as DeviceExp;
                    row.DefaultCellStyle.BackColor = de.Config.Serious ? Color.Red : Color.Pink;
                }
                else
                {
                    row.DefaultCellStyle.BackColor = Color.Orange;
                }
            }
        }
        /// <summary>
        /// Entries returned again update their existing row through showExps; new ones are added at
        /// the bottom. Each BaseExp object is used as the map key.
        /// </summary>
        private void RefreshExpGrid()
        {
            List<BaseExp> expLst = ExpMgr.GetExpList(ref _lastExpTime);
            BaseExp exp;
            foreach (BaseExp bexp in expLst)
            {
                exp = bexp;

                if (showExps.ContainsKey(exp))
                {
                    ShowExceptionListItem(showExps[exp], exp);
                }
                else
                {
                    grdError.Rows.Add();
                    DataGridViewRow row = grdError.Rows[grdError.Rows.Count - 1];
                    ShowExceptionListItem(row, exp);
                    showExps[exp] = row;
                }
            }


            //移动并删除记录
            if (expLst.Count > 0)
            {
                // When new entries arrived, the oldest rows are dropped from the top until 200
                // remain, and each removed row's exception is taken out of showExps. The grid then
                // scrolls so the newest row is shown.
                while (grdError.Rows.Count > 200)
                {
                    exp = grdError.Rows[0].Tag as BaseExp;
                    grdError.Rows.RemoveAt(0);
                    showExps.Remove(exp);
                }
                if (grdError.Rows.Count > 0)
                    grdError.FirstDisplayedScrollingRowIndex = grdError.Rows[grdError.Rows.Count - 1].Index;
            }
        }

        #endregion

        /// <summary>
        /// Redraws all four grids and the bottom panel, in that order, but only while IsFront is
        /// true; a hidden form skips the work. RefreshExpGrid is the only part that adds or removes
        /// rows.
        /// </summary>
        public void RefreshForm()
        {
            if (IsFront)
            {
                RefreshTankGrid();
                RefreshTrolleyGrid();
                RefreshRectifierGrid();
                RefreshExpGrid();

                GridConfig.RefreshPanelArea(LeftBottomCtls);
            }
        }

        #endregion

    }
}
