/*
 * A modal editor for one route: ShowForm fills a grid with one row per RouteMgr.TankOrders item,
 * marking the rows that match steps of the given route (or the items' defaults when there is
 * none), and then blocks in ShowDialog. The user toggles rows through the status link and edits
 * times and levels, which are kept in RowData objects hung on each row's Tag. On save, CheckInput
 * turns the selected rows, in grid order, into RouteStep objects and checks each move between
 * tanks. GetInput then copies the header fields and steps into the route, and ShowForm returns it.
 * EditRoute wraps this for a ComboBox, saving to the database and reloading the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AppData.Flow;
using AppData.Line;

namespace AppForm.Config.Part
{
    public partial class FormEditFlow : Form
    {
        string _CurrUserID;
        /// <summary>
        /// The route being edited, or null for a new one. GetInput creates it when null and
        /// otherwise changes the caller's object in place.
        /// </summary>
        PlatingRoute _editData = null;
        /// <summary>
        /// Set only by btnOK_Click after validation passes; ShowForm returns null unless it is
        /// true.
        /// </summary>
        bool _clickok = false;
        /// <summary>
        /// One entry per TankOrderItem, in RouteMgr.TankOrders order; each entry is also the Tag of
        /// the grid row that shows it.
        /// </summary>
        List<RowData> datas = new List<RowData>();
        /// <summary>
        /// Filled by CheckInput and handed to the route as its Steps list by GetInput, so
        /// CheckInput must run first.
        /// </summary>
        List<RouteStep> _inputdatas = new List<RouteStep>();

        public FormEditFlow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Editable state of one grid row. Level is a key into RouteMgr.StepLevels and stays 0
        /// unless a matched step or an edit sets it.
        /// </summary>
        class RowData
        {
            public TankOrderItem Tank;
            public int MinTime;
            public int MaxTime;
            public int Level;
            public bool Selected = false;
        }

        private void FormEditFlow_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Returns only after the dialog closes. The result is the saved route (the same object as
        /// data when data is not null) or null on cancel, Escape or a closed window.
        /// </summary>
        public PlatingRoute ShowForm(PlatingRoute data, string userid)
        {
            _CurrUserID = userid;
            _editData = data;
            
            InitForm(_editData);
            ShowDialog();
            return _clickok ? _editData : null;
        }

        /// <summary>
        /// 编辑料号界面选中的流程(未选时新建), 保存到数据库后重新读入流程列表并选中
        /// </summary>
        public static void EditRoute(ComboBox cmbFlows, string userid)
        {
            // With nothing selected in the combo, null is passed and a new route is built.
            PlatingRoute route = new FormEditFlow().ShowForm(cmbFlows.SelectedItem as PlatingRoute, userid);
            // On cancel or a failed save, the combo is left untouched.
            if (route == null || !route.SaveToDB()) return;
            RouteMgr.ReadRoute();
            cmbFlows.Items.Clear();
            foreach (PlatingRoute r in RouteMgr.Routes) cmbFlows.Items.Add(r);
            // The selection is looked up by code in the reloaded RouteCfgs, because the items were
            // just rebuilt from RouteMgr.Routes.
            cmbFlows.SelectedItem = RouteMgr.RouteCfgs[route.Code];
        }

        private void InitForm(PlatingRoute route)
        {
            txtFlowCode.Text = route == null ? "" : route.Code;
            txtFlowName.Text = route == null ? "" : route.Name;
            txtRemark.Text = route == null ? "" : route.Remark;
            // A new route starts with the box checked.
            chbFiebarBack.Checked = route == null || route.FiebarBack;
            datas.Clear();
            foreach (TankOrderItem item in RouteMgr.TankOrders)
            {
                RowData x = new RowData();
                x.Tank = item;
                // For a new route the item's DefaultValue decides selection; for an existing route
                // only items matched to one of its steps become selected.
                x.Selected = route == null ? item.DefaultValue : false;
                x.MinTime = item.DefaultMin;
                x.MaxTime = item.DefaultMax;
                RouteStep step = null;
                if (route != null)
                {
                    // A plain item matches a step with the same TankGrp; an exchange item matches
                    // a step whose group's first tank is its PriorTank. The first match wins.
                    foreach (RouteStep y in route.Steps)
                    {
                        if (!item.IsExchange)
                        {
                            if (y.TankGrp == item.TankGrp)
                            {
                                step = y;
                                break;
                            }
                        }
                        else
                        {
                            if (y.TankGrp.Tanks[0] == item.PriorTank)
                            {
                                step = y;
                                break;
                            }
                        }
                    }
                }
                // A matched step overrides the defaults. Unmatched rows keep DefaultMin,
                // DefaultMax and level 0.
                if (step != null)
                {
                    x.Selected = true;
                    x.MinTime = step.StdTime;
                    x.MaxTime = step.MaxTime;
                    x.Level = step.Level.Level;
                }
                datas.Add(x);
            }
            grdTanks.Rows.Clear();
            foreach (RowData x in datas)
            {
                grdTanks.Rows.Add();
                DataGridViewRow row = grdTanks.Rows[grdTanks.Rows.Count - 1];
                ShowListItem(row, x);
            }
        }

        private void ShowListItem(DataGridViewRow row, RowData data)
        {
            row.Cells["colTankName"].Value = data.Tank.Name;
            // Times and level are editable only while the row is selected; unselected rows are
            // grey and read-only.
            row.Cells["colSel"].Value = (data.Selected ? Properties.Resources.ok : Properties.Resources.cancel);
            row.Cells["colStatus"].Value = (data.Selected ? "使用" : "不使用");
            row.Cells["colMinTime"].Value = data.MinTime;
            row.Cells["colMinTime"].ReadOnly = !data.Selected;
            row.Cells["colMaxTime"].Value = data.MaxTime;
            row.Cells["colMaxTime"].ReadOnly = !data.Selected;
            row.Cells["colLevel"].Value = data.Level;
            row.Cells["colLevel"].ReadOnly = !data.Selected;
            row.Cells["colRemark"].Value = data.Tank.Remark;
            row.DefaultCellStyle.BackColor = data.Selected ? Color.White : Color.LightGray;
            row.Tag = data;
        }

        private void grdTanks_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks arrive with row index -1.
            if (e.RowIndex < 0) return;
            DataGridViewColumn column = grdTanks.Columns[e.ColumnIndex];
            DataGridViewRow row = grdTanks.Rows[e.RowIndex];
            if (column.Name != "colStatus") return;
            RowData data = row.Tag as RowData;
            // Only the status link toggles selection; the row is redrawn so the read-only flags
            // and colour follow.
            data.Selected = !data.Selected;
            ShowListItem(row, data);
        }

        /// <summary>
        /// Copies an edited cell into the row's RowData only when the text parses as an integer.
        /// Otherwise the cell keeps the typed text while RowData keeps its old value, and
        /// CheckInput later uses that old value.
        /// </summary>
        private void grdTanks_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewColumn column = grdTanks.Columns[e.ColumnIndex];
            DataGridViewRow row = grdTanks.Rows[e.RowIndex];
            DataGridViewCell cell = row.Cells[column.Index];
            RowData data = row.Tag as RowData;
            int val;
            if (cell.Value == null || !int.TryParse(cell.Value.ToString(), out val))
            {
                MessageBox.Show("必须输入整数");
                return;
            }
            if (column == colMinTime)
            {
                data.MinTime = val;
            }
            else if (column == colMaxTime)
            {
                data.MaxTime = val;
            }
            else if (column == colLevel)
            {
                // A level is accepted only when the StepLevels indexer returns a non-null entry
                // for it.
                StepLevel level = RouteMgr.StepLevels[val];
                if (level == null)
                {
                    MessageBox.Show(string.Format("级别[{0}]不存在", val));
                    return;
                }
                data.Level = val;
            }
        }

        private void FormEditFlow_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the form like Cancel, leaving _clickok false.
            if (e.KeyCode == Keys.Escape) Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private bool CheckInput()
        {
            // Checks run in order: code, name, unique code, then steps. The first failure shows a
            // message and stops.
            if (string.IsNullOrEmpty(txtFlowCode.Text))
            {
                MessageBox.Show("请输入流程编号");
                txtFlowCode.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(txtFlowName.Text))
            {
                MessageBox.Show("请输入流程名称");
                txtFlowName.Focus();
                return false;
            }
            foreach (PlatingRoute p in RouteMgr.Routes)
            {
                // The code is compared case-insensitively, and the route being edited is skipped
                // by reference so it does not clash with itself.
                if (p.Code.Equals(txtFlowCode.Text, StringComparison.OrdinalIgnoreCase)
                    && p != _editData)
                {
                    MessageBox.Show(string.Format("流程编号{0}已经被占用", p.Code));
                    return false;
                }
            }
            // Steps are rebuilt from the selected rows in grid order, and Seq is the 1-based
            // position in _inputdatas.
            _inputdatas.Clear();
            RouteStep preStep = null;

            foreach (DataGridViewRow row in grdTanks.Rows)
            {
                RowData data = row.Tag as RowData;
                if (!data.Selected) continue;
                // A plain row yields one step with StdTime, MaxTime and the row's level. An
                // exchange row yields two level-0 steps, for PriorTank and then NextTank, each
                // with only MaxTime set.
                if (!data.Tank.IsExchange)
                {
                    RouteStep step = new RouteStep();
                    step.Seq = _inputdatas.Count + 1;
                    step.Desc = data.Tank.Name;
                    step.TankStr = data.Tank.TankStr;
                    step.TankGrp = LineMgr.GetTankGrp(step.TankStr);
                    if (step.TankGrp == null)
                    {
                        MessageBox.Show(string.Format("错误的槽位:{0}", step.TankStr));
                        return false;
                    }
                    step.StdTime = data.MinTime;
                    step.MaxTime = data.MaxTime;
                    step.Level = RouteMgr.StepLevels[data.Level];
                    if (step.Level == null)
                    {
                        MessageBox.Show(string.Format("错误的级别:{0}", data.Level));
                        return false;
                    }
                    _inputdatas.Add(step);
                    // Every step after the first must be reachable from the previous step's tank
                    // group.
                    if (preStep != null)
                    {
                        string Msg;
                        if (!CheckTrolley(preStep.TankGrp, step.TankGrp, out Msg))
                        {
                            MessageBox.Show(Msg);
                            return false;
                        }
                    }
                    preStep = step;
                }
                else
                {
                    RouteStep step = new RouteStep();
                    step.Seq = _inputdatas.Count + 1;
                    step.Desc = data.Tank.Name;
                    step.TankStr = data.Tank.PriorTank.Index.ToString();
                    step.TankGrp = LineMgr.GetTankGrp(step.TankStr);
                    if (step.TankGrp == null)
                    {
                        MessageBox.Show(string.Format("错误的槽位:{0}", step.TankStr));
                        return false;
                    }
                    step.MaxTime = data.MaxTime;
                    // Example: an exchange row after three steps adds steps 4 (PriorTank) and 5
                    // (NextTank).
                    step.Level = RouteMgr.StepLevels[0];
                    _inputdatas.Add(step);
                    if (preStep != null)
                    {
                        string Msg;
                        if (!CheckTrolley(preStep.TankGrp, step.TankGrp, out Msg))
                        {
                            MessageBox.Show(Msg);
                            return false;
                        }
                    }

                    // This NextTank step is added without a CheckTrolley call against the
                    // PriorTank step, and it becomes preStep for the next row.
                    step = new RouteStep();
                    step.Seq = _inputdatas.Count + 1;
                    step.Desc = data.Tank.Name;
                    step.TankStr = data.Tank.NextTank.Index.ToString();
                    step.TankGrp = LineMgr.GetTankGrp(step.TankStr.ToLower());
                    if (step.TankGrp == null)
                    {
                        MessageBox.Show(string.Format("错误的槽位:{0}", step.TankStr));
                        return false;
                    }
                    step.MaxTime = data.MaxTime;
                    step.Level = RouteMgr.StepLevels[0];
                    _inputdatas.Add(step);
                    preStep = step;
                }
            }
            // Reached also when no row is selected, which leaves an empty step list.
            return true;
        }

        /// <summary>
        /// Every pair of tanks across the two groups must have at least one possible trolley, or
        /// else an exchange. The first pair with neither fails. Example: groups of 2 and 3 tanks
        /// give 6 pairs to check.
        /// </summary>
        private bool CheckTrolley(TankGroup group1, TankGroup group2, out string Msg)
        {
            Msg = "";
            foreach (TankData t1 in group1.Tanks)
            {
                VirtualTank vt1 = RouteMgr.Line.GetTank(t1.Index);
                foreach (TankData t2 in group2.Tanks)
                {
                    VirtualTank vt2 = RouteMgr.Line.GetTank(t2.Index);
                    List<VirtualTrolley> trolleys = RouteMgr.Line.GetPossibleTrolleys(vt1, vt2);
                    if (trolleys.Count == 0)
                    {
                        VirtualExchange exchange = RouteMgr.Line.GetExchange(vt1, vt2);
                        if (exchange == null)
                        {
                            Msg = string.Format("从[{0}]到[{1}]无可用天车", t1, group2);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private void GetInput()
        {
            if (_editData == null)
            {
                _editData = new PlatingRoute();
                // A new route's ID is one more than RouteMgr.GetMaxRouteID().
                _editData.ID = RouteMgr.GetMaxRouteID() + 1;
            }
            _editData.Code = txtFlowCode.Text;
            _editData.Name = txtFlowName.Text;
            _editData.Remark = txtRemark.Text;
            _editData.FiebarBack = chbFiebarBack.Checked;
            _editData.Steps = _inputdatas;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // GetInput depends on the _inputdatas list that CheckInput has just built.
            if (!CheckInput()) return;
            GetInput();
            _clickok = true;
            Close();
        }
    }
}
