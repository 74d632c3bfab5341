/*
 * Edits one trolley flow in a grid of steps. ShowForm, or EditProgram through it, stores the flow
 * in _Flow, fills the action list and calls ShowFlow, which adds one row per TrolleyStepItem and
 * puts that step in the row's Tag. Each finished cell edit is written back to the tagged step and
 * the row is redrawn by ShowListItem, so the grid always shows the model rather than raw input.
 * Filter, save, export and import all work on _Flow, so ShowForm must run before any of them.
 */
using ClientUtil.Comm;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AppData.Line;
using AppData.Dev;
using System.Diagnostics;

namespace AppForm.Config.Line
{
    public partial class FormTrolleyFlowEdit : Form
    {
        /// <summary>
        /// The filter combo holds the TrolleyDev objects themselves, not their text, so
        /// btnFilter_Click can cast SelectedItem back to a device.
        /// </summary>
        public FormTrolleyFlowEdit()
        {
            InitializeComponent();
            cmbTrolley.Items.Clear();
            foreach (TrolleyDev dev in DevMgr.Trolley.Devs)
            {
                cmbTrolley.Items.Add(dev);
            }
        }

        #region 属性
        private string currUser;
        /// <summary>
        /// 当前的操作账号
        /// </summary>
        public string CurrUser
        {
            get { return this.currUser; }
            set { this.currUser = value; }
        }

        private bool isFront;
        /// <summary>
        /// 是否正面流程
        /// </summary>
        public bool IsFront
        {
            get { return this.isFront; }
            set { this.isFront = value; }
        }
        #endregion

        private void FormTrolleyFlow_Load(object sender, EventArgs e)
        {
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormTrolleyFlow_KeyDown(object sender, KeyEventArgs e)
        {
            // The designer sets KeyPreview, so Escape reaches this handler even while a child
            // control such as a grid cell has focus.
            if (e.KeyCode == Keys.Escape) this.Close();
        }


        /// <summary>
        /// 确认按钮
        /// </summary>
        private bool clickOK = false;
        private void btnOK_Click(object sender, EventArgs e)
        {
            clickOK = true;
            Close();
        }

        /// <summary>
        /// 显示流程集编辑界面
        /// </summary>
        /// <param name="flow">要编辑的流程,为空时新建</param>
        /// <returns></returns>
        public TrolleyFlow ShowForm(TrolleyFlow flow)
        {
            // A null argument starts a new flow, which is prepared by Init before use.
            _Flow = flow;
            if (_Flow == null)
            {
                _Flow = new TrolleyFlow();
                _Flow.Init();
            }
            // The action column's list must contain every text that ShowListItem writes into
            // colActionType, or the grid rejects the value; it is rebuilt from the enum on each
            // call, before ShowFlow fills the rows.
            DataGridViewComboBoxColumn col = colActionType;
            col.Items.Clear();
            foreach (StepActionType action in Enum.GetValues(typeof(StepActionType)))
            {
                col.Items.Add(GetActionTypeText(action));
            }

            // A null trolley shows the steps of all trolleys.
            ShowFlow(_Flow, null);
            ShowDialog();
            // The flow is returned only when clickOK was set before closing; closing with Escape
            // or the window button returns null, even if Save already wrote the flow to the
            // database.
            return clickOK ? _Flow : null;
        }

        /// <summary>
        /// 编辑料号界面选中程式的天车流程(流程号即程式号), 没有时新建
        /// </summary>
        public static void EditProgram(ProgramDev prog)
        {
            if (prog == null) return;
            // Reloads the manager from the database so the lookup below sees saved flows; the flow
            // number is the program's Index.
            TrolleyFlowMgr.LoadFromDB();
            TrolleyFlow flow = TrolleyFlowMgr.FlowDict[prog.Index];
            if (flow == null)
            {
                // A program with no flow gets a new one that takes the program's index as FlowID
                // and its title as name.
                flow = new TrolleyFlow();
                flow.Init();
                flow.FlowID = prog.Index;
                flow.Name = prog.Title;
            }
            // The returned flow is not used here; changes reach the database only through the Save
            // button.
            new FormTrolleyFlowEdit().ShowForm(flow);
        }

        /// <summary>
        /// Rebuilds the whole grid from the flow, also resetting the name and description boxes to
        /// the flow's stored values. A trolley filter is matched by reference against each
        /// TrolleyStep's trolley.
        /// </summary>
        private void ShowFlow(TrolleyFlow flow, TrolleyDev trolley)
        {
            txtName.Text = flow.Name;
            txtDesc.Text = flow.Desc;
            grdItems.Rows.Clear();
            foreach (TrolleyStep step1 in flow.Trolleys)
            {
                if (trolley != null && trolley != step1.Trolley) continue;
                foreach (TrolleyStepItem step in step1.Steps)
                {
                    grdItems.Rows.Add();
                    // Rows.Add appends, so the last row is the one just added.
                    DataGridViewRow row = grdItems.Rows[grdItems.Rows.Count - 1];
                    ShowListItem(row, step);
                }
            }
        }

        /// <summary>
        /// Draws one step into its row. A step marked Error shows EditCode, the text that was
        /// rejected, in yellow on red with ErrMsg as tooltip, so the user can see and correct what
        /// they typed; otherwise the accepted Code is shown in the row's normal colours.
        /// </summary>
        private void ShowListItem(DataGridViewRow row, TrolleyStepItem step)
        {
            row.Cells["colSeq"].Value = step.Seq;
            row.Cells["colTrolley"].Value = step.Trolley.Title;
            if (step.Error)
            {
                row.Cells["colCode"].Value = step.EditCode;
                row.Cells["colCode"].ToolTipText = step.ErrMsg;
                row.Cells["colCode"].Style.BackColor = Color.Red;
                row.Cells["colCode"].Style.ForeColor = Color.Yellow;
            }
            else
            {
                row.Cells["colCode"].Value = step.Code;
                row.Cells["colCode"].ToolTipText = "";
                row.Cells["colCode"].Style.BackColor = row.DefaultCellStyle.BackColor;
                row.Cells["colCode"].Style.ForeColor = row.DefaultCellStyle.ForeColor;
            }
            row.Cells["colActionType"].Value = GetActionTypeText(step.ActionType);
            // The parameter cell's list is rebuilt before its value is set, because a combo cell
            // value must match one of its items.
            InitActionParamCell(row, step);
            switch (step.ActionType)
            {
                case StepActionType.Up:
                case StepActionType.Down:
                    // ABBarFlag '8' and '9' map to the A and B texts; any other character, such as
                    // '0', shows the default entry.
                    if (step.ABBarFlag == '8')
                        row.Cells["colParam"].Value = "8-A钯";
                    else if (step.ABBarFlag == '9')
                        row.Cells["colParam"].Value = "9-B钯";
                    else
                        row.Cells["colParam"].Value = "0-默认";
                    break;
                case StepActionType.Move:
                    // The tank's ToString text must equal one of the entries InitActionParamCell
                    // added from TrolleyFlowMgr.MoveTanks; an unset tank shows the blank entry.
                    row.Cells["colParam"].Value = step.MoveTank == null ? "" : step.MoveTank.ToString();
                    break;
                case StepActionType.Wait:
                    row.Cells["colParam"].Value = step.WaitTrolley == null ? "" : step.WaitTrolley.ToString();
                    break;
                default:
                    row.Cells["colParam"].Value = "";
                    break;
            }
            row.Cells["colDesc"].Value = step.CodeDesc;
            row.Cells["colDropWater"].Value = step.DropWaterTime;
            // The Tag links the row to its step; CellEndEdit and import both read it back.
            row.Tag = step;
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            // With nothing selected the cast gives null and all trolleys are shown again.
            ShowFlow(_Flow, cmbTrolley.SelectedItem as TrolleyDev);
        }

        /// <summary>
        /// These texts must stay identical to the cases in GetActionType and to the items in the
        /// action column, since edits are mapped back by exact string match.
        /// </summary>
        private string GetActionTypeText(StepActionType action)
        {
            switch (action)
            {
                case StepActionType.Up: return "1-提钯";
                case StepActionType.Down: return "2-放钯";
                case StepActionType.Move: return "3-横移";
                case StepActionType.Wait: return "4-闪车";
                default: return "";
            }
        }
        /// <summary>
        /// Text that matches no case gives the enum value 0.
        /// </summary>
        private StepActionType GetActionType(string text)
        {
            switch (text)
            {
                case "1-提钯": return StepActionType.Up;
                case "2-放钯": return StepActionType.Down;
                case "3-横移": return StepActionType.Move;
                case "4-闪车": return StepActionType.Wait;
                default: return 0;
            }
        }

        /// <summary>
        /// Writes the edited cell into the row's step, then redraws the row. A code edit goes
        /// through SetCode, which may mark the step as Error; action and parameter edits regenerate
        /// the code with CreateCode; a drop-water edit leaves the code as it is. After an action
        /// change, the redraw also replaces the parameter list with the one for the new action.
        /// </summary>
        private void grdItems_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewColumn col = grdItems.Columns[e.ColumnIndex];
            DataGridViewRow row = grdItems.Rows[e.RowIndex];
            TrolleyStepItem step = row.Tag as TrolleyStepItem;
            if (col.Name == "colCode")
            {
                DataGridViewCell cell1 = row.Cells["colCode"];
                string value1 = cell1.Value == null ? "" : cell1.Value.ToString();
                step.SetCode(value1);
            }
            else if (col.Name == "colActionType")
            {
                DataGridViewComboBoxCell cell2 = row.Cells["colActionType"] as DataGridViewComboBoxCell;
                step.ActionType = cell2.Value == null ? 0 : GetActionType(cell2.Value.ToString());
                step.CreateCode();
            }
            else if (col.Name == "colParam")
            {
                ActionTParamCellEditEnd(row, step);
                step.CreateCode();
            }
            else if (col.Name == "colDropWater")
            {
                DropWaterTimeCellEditEnd(row, step);
            }
            ShowListItem(row, step);
        }

        /// <summary>
        /// Each row gets its own parameter list, which overrides the column's list. Move and Wait
        /// start with a blank entry so an unset tank or trolley has a valid value to show.
        /// </summary>
        private void InitActionParamCell(DataGridViewRow row, TrolleyStepItem step)
        {
            DataGridViewComboBoxCell cmb = row.Cells["colParam"] as DataGridViewComboBoxCell;
            cmb.Items.Clear();
            switch (step.ActionType)
            {
                case StepActionType.Up:
                    cmb.Items.Add("0-默认");
                    cmb.Items.Add("8-A钯");
                    cmb.Items.Add("9-B钯");
                    break;
                case StepActionType.Down:
                    cmb.Items.Add("0-默认");
                    cmb.Items.Add("8-A钯");
                    cmb.Items.Add("9-B钯");
                    break;
                case StepActionType.Move:
                    cmb.Items.Add("");
                    foreach (FlowMoveTankConfig tank in TrolleyFlowMgr.MoveTanks)
                        cmb.Items.Add(tank.ToString());
                    break;
                case StepActionType.Wait:
                    cmb.Items.Add("");
                    foreach (TrolleyDev dev in DevMgr.Trolley.Devs)
                        cmb.Items.Add(dev.ToString());
                    break;
                default:
                    cmb.Items.Add("");
                    break;
            }
        }

        private void ActionTParamCellEditEnd(DataGridViewRow row, TrolleyStepItem step)
        {
            DataGridViewComboBoxCell cmb = row.Cells["colParam"] as DataGridViewComboBoxCell;
            // An empty cell leaves the step's parameters unchanged.
            if (cmb.Value == null) return;
            switch (step.ActionType)
            {
                case StepActionType.Up:
                case StepActionType.Down:
                    // Any text other than the A or B entry stores '0'.
                    if (cmb.Value.ToString() == "8-A钯")
                        step.ABBarFlag = '8';
                    else if (cmb.Value.ToString() == "9-B钯")
                        step.ABBarFlag = '9';
                    else
                        step.ABBarFlag = '0';
                    break;
                case StepActionType.Move:
                    // The tank is cleared first and set only on an exact text match, so picking
                    // the blank entry leaves the step with index 0 and no tank.
                    step.MoveTankIndex = 0;
                    step.MoveTank = null;
                    foreach (FlowMoveTankConfig tank in TrolleyFlowMgr.MoveTanks)
                    {
                        if (cmb.Value.ToString() == tank.ToString())
                        {
                            step.MoveTankIndex = tank.Index;
                            step.MoveTank = tank;
                            break;
                        }
                    }
                    break;
                case StepActionType.Wait:
                    // Same matching as for Move, against the device list: no match leaves index 0
                    // and no waiting trolley.
                    step.WaitTrolleyIndex = 0;
                    step.WaitTrolley = null;
                    foreach (TrolleyDev dev in DevMgr.Trolley.Devs)
                    {
                        if (cmb.Value.ToString() == dev.ToString())
                        {
                            step.WaitTrolleyIndex = dev.Index;
                            step.WaitTrolley = dev;
                            break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// An empty cell stores 0. Text that is not an integer, such as "abc", shows a message and
        /// puts the previous time back in the cell; "12" stores 12.
        /// </summary>
        private void DropWaterTimeCellEditEnd(DataGridViewRow row, TrolleyStepItem step)
        {
            DataGridViewCell cell = row.Cells["colDropWater"];
            if (cell.Value == null)
            {
                step.DropWaterTime = 0;
            }
            else
            {
                int time;
                if (!int.TryParse(cell.Value.ToString(), out time))
                {
                    MessageBox.Show("滴水时间必须是数字");
                    cell.Value = step.DropWaterTime;
                }
                else
                    step.DropWaterTime = time;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The name is required; only the text box is checked here, since the flow's name is
            // set after validation.
            if (string.IsNullOrEmpty(txtName.Text))
            {
                MessageBox.Show("请输入流程名称");
                txtName.Focus();
                return;
            }
            // A step whose code was rejected is not saved; its fault is shown instead.
            string errMsg;
            // Validation runs before name and description are copied, so a failed check leaves
            // _Flow's name and description as they were.
            if (!_Flow.CheckValide(out errMsg))
            {
                MessageBox.Show(errMsg);
                return;
            }
            _Flow.Name = txtName.Text;
            _Flow.Desc = txtDesc.Text;
            // Only success is reported here; on a false result nothing is shown.
            if (_Flow.SaveToDB())
                MessageBox.Show("流程保存成功");
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog sf = new SaveFileDialog();
            sf.Filter = "Excel文件(*.xlsx)|*.xlsx";
            sf.FilterIndex = 0;
            sf.RestoreDirectory = true;
            if (sf.ShowDialog() != DialogResult.OK) return;

            // Fields are written in the order added, with Excel headers matching the grid's
            // headers, so the import below can read the same file back.
            SimpleExportFormat info = new SimpleExportFormat();
            info.AddField("Seq", "序号");
            info.AddField("Trolley", "天车");
            info.AddField("Code", "步序内容");
            info.AddField("DropWater", "滴水时间");
            info.AddField("Remark", "描述");

            info.StartCol = 1;
            info.StartRow = 1;
            // The step-code column is written as text.
            info.ColTypes["code"] = ExcelDataType.String;

            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            // Rows are taken from the grid as shown, so after filtering only the selected
            // trolley's steps are exported.
            foreach (DataGridViewRow row in grdItems.Rows)
            {
                Dictionary<string, object> vals = new Dictionary<string, object>();
                vals["seq"] = row.Cells["colSeq"].Value.ToString();
                vals["trolley"] = row.Cells["colTrolley"].Value.ToString();
                // Convert.ToString turns an empty code cell into an empty string.
                vals["code"] = Convert.ToString(row.Cells["colCode"].Value);
                vals["dropwater"] = row.Cells["colDropWater"].Value.ToString();
                vals["remark"] = row.Cells["colDesc"].Value.ToString();
                list.Add(vals);
            }
            ExcelFunction.SimpleExport(sf.FileName, "天车流程", list, info);
            // Opens the written file in the program associated with .xlsx; without one only the file is written.
            try { Process.Start(sf.FileName); }
            catch (System.ComponentModel.Win32Exception) { }
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog sf = new OpenFileDialog();
            sf.Filter = "Excel文件(*.xlsx)|*.xlsx";
            sf.FilterIndex = 0;
            sf.RestoreDirectory = true;
            if (sf.ShowDialog() != DialogResult.OK) return;
            string errmsg = null;
            // Maps the Excel header texts to the keys read below; the sequence and description
            // columns of an exported file are not read.
            DictionaryEx<string, string> fields = new DictionaryEx<string, string>() 
            { { "天车", "Trolley" }, { "步序内容", "Code" }, { "滴水时间", "DropWater" } };
            string[] logRows = new string[] { };
            List<DictionaryEx<string, object>> rows = ExcelFunction.ReadExcel(sf.FileName, fields, logRows, true, out errmsg);
            // A null result means the file could not be read, and errmsg holds the reason.
            if (rows == null)
            {
                MessageBox.Show(errmsg);
                return;
            }

            // For each trolley, the Excel rows whose trolley column equals its ID or title are
            // counted in file order, and the nth such row updates that trolley's nth step. Rows
            // beyond the step count are ignored, steps are never added, and steps with no row keep
            // their data; for example, a trolley with 3 steps and 5 matching rows uses only the
            // first 3.
            foreach (TrolleyStep step1 in _Flow.Trolleys)
            {
                var index = 0;
                foreach (DictionaryEx<string, object> row in rows)
                {
                    string id = row["Trolley"].ToString();
                    if (id != step1.Trolley.ID && id != step1.Trolley.Title)
                        continue;
                    index++;
                    if (index > step1.Steps.Count)
                        continue;
                    step1.Steps[index - 1].SetCode(row["Code"].ToString());
                    int time;
                    // A drop-water value that is not an integer leaves that step's time unchanged,
                    // while its code is still replaced.
                    if (int.TryParse(row["DropWater"].ToString(), out time))
                        step1.Steps[index - 1].DropWaterTime = time;
                }
            }
            // Only rows currently in the grid are redrawn; with a filter active, other trolleys'
            // steps are updated in _Flow but stay hidden until the filter changes.
            foreach (DataGridViewRow row in grdItems.Rows)
            {
                ShowListItem(row, row.Tag as TrolleyStepItem);
            }
        }
    }
}
