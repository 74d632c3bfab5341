/*
 * Shows a modal dialog that adds or edits one part-number record (PartNoData) along with its
 * parameter grid. ShowForm takes the caller's record, or null for a new part, and loads a working
 * copy into the controls and grid. Grid edits and the coefficient dialogs change the PartParamData
 * objects held in the row tags. When OK passes CheckInput, GetInput writes the text fields and
 * each row's value into the record that ShowForm returns. Cancel, Escape or the close box return
 * null. The lock state of the grid is worked out from _empty, _allowEdit and checkEdit each time
 * rows are redrawn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ClientUtil;
using AppData.Part;
using ClientUtil.LogUtil;
using AppData.Flow;
using AppData.Line;

namespace AppForm.Config.Part
{
    public class FormPCBPartEdit : Form
    {
        /// <summary>
        /// pcb料号操作窗口
        /// </summary>
        private PlatingLog logger;
        /// <summary>
        /// The caller's record, or null for a new part. It is written only in GetInput, after
        /// validation, so closing without OK leaves it untouched.
        /// </summary>
        private PartNoData _editData;
        /// <summary>
        /// The working copy shown in the form: a clone of _editData, or a new record whose
        /// coefficient starts at 1.
        /// </summary>
        private PartNoData _tmpData;
        /// <summary>
        /// Set only by btnOK_Click after CheckInput passes; ShowForm reads it to choose between
        /// _editData and null.
        /// </summary>
        private bool _clickok = false;
        private string _CurrUserID;
        /// <summary>
        /// 是否允许修改
        /// </summary>
        private bool checkEdit = true;
        /// <summary>
        /// 用于修改的,第一次修改后改成true
        /// </summary>
        private bool _allowEdit = false;
        /// <summary>
        /// 是否是新料号
        /// </summary>
        private bool _empty = true;

        /// <summary>
        /// Container for the components that take it (the grid and the timer); Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCofficient;
        private System.Windows.Forms.TextBox txtCofficient;
        private System.Windows.Forms.TextBox txtVer;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button btnEditParam;
        private System.Windows.Forms.TextBox txtCustomer;
        private PlatingComponent.PlatingGrid grdParams;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUnit;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMin;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMax;
        private System.Windows.Forms.Timer tmKey;
        private System.Windows.Forms.TextBox txtRemark;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox txtPartID;
        private System.Windows.Forms.TextBox txtUpdUser;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.DateTimePicker dtpUpdTime;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtPartNo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbFlows;
        private System.Windows.Forms.Label laFlow;

        public FormPCBPartEdit()
        {
            InitializeComponent();
            // The logger is fetched after InitializeComponent, so it is not yet set while the
            // controls are being built.
            this.logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "FormPartEdit2");
        }

        private void FormPCBPartEdit_Load(object sender, EventArgs e)
        {
            // Puts the cursor in the part-number box when the dialog opens.
            this.ActiveControl = this.txtPartNo;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FormPCBPartEdit_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape works like Cancel because KeyPreview is set in InitializeComponent, so the
            // form sees the key before the focused control does.
            if (e.KeyCode == Keys.Escape)
                this.btnCancel_Click(null, null);
        }

        /// <summary>
        /// edtData为空表示要新增料号
        /// </summary>
        /// <param name="edtData"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public PartNoData ShowForm(PartNoData edtData, string userid)
        {
            // Blocks until the dialog closes. On OK it returns the caller's own instance with the
            // new values written into it, or a newly created record when edtData was null.
            this._CurrUserID = userid;
            this._editData = edtData;
            if (this._editData == null)
            {
                this._tmpData = new PartNoData();
                // A new part starts with coefficient 1. ShowSingle also offers 1 when the working
                // copy has no part number.
                this._tmpData.SetCofficient(1);
                this._empty = true;
            }
            else
            {
                // Edits happen on a clone, so the caller's object keeps its old values until
                // GetInput runs after validation.
                this._tmpData = this._editData.Clone();
                this._empty = false;
            }
            this.InitForm(this._tmpData);
            this.ShowDialog();
            return this._clickok ? this._editData : null;
        }

        /// <summary>
        /// 编辑模式参数列只读,点击修改按钮可修改
        /// </summary>
        /// <param name="data"></param>
        private void InitForm(PartNoData data)
        {
            // The part number is read-only when the record already has one; a new part, or a copy
            // with an empty number, can be typed in.
            this.txtPartNo.ReadOnly = !string.IsNullOrEmpty(data.PartNo);
            this.txtPartNo.Text = data.PartNo;
            // The stored ID is kept only if it is non-zero and the record has a part number;
            // otherwise PartNoMgr supplies its lowest unused ID. For example, a copy with PartID
            // 12 but an empty PartNo gets a fresh ID.
            this.txtPartID.Text = (data.PartID != 0 && !string.IsNullOrEmpty(data.PartNo)) ? data.PartID.ToString() : PartNoMgr.GetNotUsedMinPartID().ToString();
            this.txtRemark.Text = data.Remark;
            this.txtCustomer.Text = data.Customer;
            this.txtVer.Text = data.Rev;
            // DateTime.MinValue marks a record that has never been saved, so the current time is
            // shown instead.
            if (data.LastUpdTime == DateTime.MinValue)
                this.dtpUpdTime.Value = DateTime.Now;
            else
                this.dtpUpdTime.Value = data.LastUpdTime;
            this.txtUpdUser.Text = data.UpdUser;
            if (LineMgr.UseFlow)
            {
                this.cmbFlows.Items.Clear();
                foreach (PlatingRoute route in RouteMgr.Routes)
                {
                    this.cmbFlows.Items.Add(route);
                }
                // Selects the route configured under the record's FlowCode, using the RouteCfgs
                // indexer.
                this.cmbFlows.SelectedItem = RouteMgr.RouteCfgs[data.FlowCode] ;
            }
            else
            {
                // With flows turned off the combo is hidden, and GetInput then leaves FlowCode as
                // it is.
                this.laFlow.Visible = false;
                this.cmbFlows.Visible = false;
            }
            this.ShowCoffientEdit(data);
            // Locked only for an existing part, and only while _allowEdit is false. It is worked
            // out before _allowEdit is changed on the next lines.
            var locked = !_empty && !_allowEdit;
            this.btnEditParam.Visible = checkEdit;
            if (checkEdit)
                _allowEdit = true;
            // The lock flag reaches the grid only when checkEdit is true; otherwise rows are drawn
            // unlocked.
            PCBPartNoFunc.ShowPartParamGrid(this.grdParams, data, checkEdit ? locked : false);
        }

        /// <summary>
        /// 双/单槽时初始化电流系数区域
        /// </summary>
        /// <param name="data"></param>
        private void ShowCoffientEdit(AppData.Part.PartNoData data)
        {
            // Dual-tank lines: builds one summary from up to four coefficient parameters (tin and
            // copper, C and S sides) and skips any that are missing. For example, if only
            // cofficient_tinc = 1.2 exists, the text is "电流系数:镀锡C面[1.2]".
            if (LineMgr.IsTwice)
            {
                string str = "";
                AppData.Part.PartParamData p = data.GetPartParamByParamName("cofficient_tinc");
                str = p == null ? str : str + string.Format("镀锡C面[{0}]", p.LocalValue);
                p = data.GetPartParamByParamName("cofficient_tins");
                str = p == null ? str : str + string.Format("镀锡S面[{0}]", p.LocalValue);
                p = data.GetPartParamByParamName("cofficient_copperc");
                str = p == null ? str : str + string.Format("镀铜C面[{0}]", p.LocalValue);
                p = data.GetPartParamByParamName("cofficient_coppers");
                str = p == null ? str : str + string.Format("镀铜S面[{0}]", p.LocalValue);
                // The edit button shows only when at least one coefficient parameter was found.
                // When none are found, the text box is made visible and its text is left
                // unchanged.
                this.btnCofficient.Visible = !string.IsNullOrEmpty(str);
                if (string.IsNullOrEmpty(str))
                {
                    this.txtCofficient.Visible = true;
                }
                else
                {
                    this.txtCofficient.Text = string.Format("电流系数:{0}", str);
                }
            }
            else
            {
                // Single-tank lines use one parameter named "cofficient".
                AppData.Part.PartParamData p = data.GetPartParamByParamName("cofficient");
                this.btnCofficient.Visible = p != null;
                if (p == null)
                {
                    this.txtCofficient.Visible = true;
                }
                else
                {
                    this.txtCofficient.Text = string.Format("电流系数:{0}", p.LocalValue);
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Order matters: validate, then copy the input into _editData, then set the flag
            // ShowForm checks, then close.
            if (!this.CheckInput()) return;
            this.GetInput();
            this._clickok = true;
            this.Close();
        }

        private void GetInput()
        {
            if (this._editData == null)
            {
                // A new part's record is created only here, on a successful save, and ShowForm
                // then returns it.
                this._editData = new AppData.Part.PartNoData();
            }
            // 新增或复制的料号(料号为空)取输入的料号
            if (string.IsNullOrEmpty(this._editData.PartNo))
                this._editData.PartNo = this.txtPartNo.Text;
            // CheckInput has already confirmed this text parses with int.TryParse, so Parse does
            // not throw here.
            this._editData.PartID = int.Parse(this.txtPartID.Text);
            this._editData.Remark = this.txtRemark.Text;
            this._editData.Customer = this.txtCustomer.Text;
            this._editData.Rev = this.txtVer.Text;
            // The update time and user are always overwritten on save; the read-only date and user
            // boxes are not read back.
            this._editData.LastUpdTime = DateTime.Now;
            this._editData.UpdUser = this._CurrUserID;
            // A missing selection stores an empty flow code.
            if (this.cmbFlows.Visible)
            {
                var f = this.cmbFlows.SelectedItem as PlatingRoute;
                this._editData.FlowCode = f == null ? "" : f.Code;
            }
            // Each row's value is copied by parameter name into _editData. Names that _editData
            // does not have are skipped.
            foreach (DataGridViewRow row in this.grdParams.Rows)
            {
                PartParamData p = row.Tag as PartParamData;
                PartParamData pEdit = this._editData.GetPartParamByParamName(p.Config.ParamName);
                if (pEdit != null)
                {
                    //LocalValue以grd中的为准
                    pEdit.LocalValue = p.LocalValue;
                }
            }
        }

        /// <summary>
        /// 检查输入
        /// </summary>
        /// <returns></returns>
        private bool CheckInput()
        {
            // Checks run in order and stop at the first failure: part number present, no longer
            // than PartNameLength, ID present, ID an integer, ID not the empty-bar ID, a duplicate
            // check, and finally the grid check. For example, an ID of "12a" fails at the integer
            // step.
            int partid;
            string msg = null;
            if (string.IsNullOrEmpty(this.txtPartNo.Text))
            {
                MessageBox.Show("请输入产品料号.");
                this.txtPartNo.Focus();
                return false;
            }
            else if (this.txtPartNo.Text.Length > PartNoMgr.PartNameLength)
            {
                MessageBox.Show(string.Format("料号[{0}]长度超过最大长度[{1}].", this.txtPartNo.Text, PartNoMgr.PartNameLength));
                this.txtPartNo.Focus();
                return false;
            }
            else if (string.IsNullOrEmpty(this.txtPartID.Text))
            {
                MessageBox.Show("请输入产品编号.");
                this.txtPartID.Focus();
                return false;
            }
            else if (!int.TryParse(this.txtPartID.Text, out partid))
            {
                MessageBox.Show("产品编号必须是数字.");
                this.txtPartID.Focus();
                return false;
            }
            else if (this.txtPartID.Text == PartNoMgr.EmptyBarPartID.ToString())
            {
                MessageBox.Show(string.Format("编号[{0}]是空靶", this.txtPartID.Text));
                return false;
            }
            else 
            {
                // Duplicate part numbers are checked only when adding or copying. An existing
                // part's number is read-only.
                if (this._editData == null || string.IsNullOrEmpty(this._editData.PartNo))
                {
                    // Runs only when adding or copying (the record has no part number yet);
                    // PartNoMgr supplies the message text.
                    if (!PartNoMgr.CheckAddPartNo(this.txtPartNo.Text, out msg))
                    {
                        MessageBox.Show(msg);
                        this.txtPartNo.Focus();
                        return false;
                    }
                }
                // PCBPartNoFunc validates the whole grid; this method shows no message of its own
                // for it.
                if (!PCBPartNoFunc.CheckPartParamGrid(this.grdParams))
                    return false;
                return true;
            }
        }

        private void grdParams_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            var col = this.grdParams.Columns[e.ColumnIndex];
            // Edits in read-only columns and rows without a PartParamData tag are ignored.
            if (col.ReadOnly) return;
            var row = this.grdParams.Rows[e.RowIndex];
            var cell = row.Cells[e.ColumnIndex];
            var tag = row.Tag as PartParamData;
            if (tag == null) return;
            if (cell.Value == null)
            {
                // A cleared cell gets the tag's current value back.
                cell.Value = tag.LocalValue;
            }
            else
            {
                bool rejected = false;
                double value;
                bool locked = !_empty && !_allowEdit && checkEdit;
                // Min and Max are enforced only when they are greater than 0, so 0 means no bound.
                // For example, with Min 0 and Max 5, entering 6 is rejected and -3 is accepted.
                if (!double.TryParse(cell.Value.ToString(), out value))
                {
                    MessageBox.Show(string.Format("{0}必须是数字", col.HeaderText));
                    rejected = true;
                    //_editData没变化
                }
                else if (!rejected && tag.Config.Min > 0 && value < tag.Config.Min)
                {
                    MessageBox.Show(string.Format("[{0}]输入值[{1}]小于配置最小值[{2}]", col.HeaderText, value, tag.Config.Min));
                    rejected = true;
                }
                else if (!rejected && tag.Config.Max > 0 && value > tag.Config.Max)
                {
                    MessageBox.Show(string.Format("[{0}]输入值[{1}]大于配置最大值[{2}]", col.HeaderText, value, tag.Config.Max));
                    rejected = true;
                    //_editData没变化
                }
                // An accepted, changed value updates the tag and its parent's extra parameters,
                // then redraws every row because the same value can appear in more than one row.
                // It also refreshes the coefficient summary from _tmpData. A rejected or unchanged
                // value only redraws this row from its tag.
                if (!rejected && tag.LocalValue != value)
                {
                    tag.LocalValue = value;
                    tag.RefreshParentExtParams();
                    //如双槽外面的一列及里面双槽一列都有显示,所以需要刷新
                    foreach (DataGridViewRow dataGridViewRow in this.grdParams.Rows)
                    {
                        PartParamData tmpdata = dataGridViewRow.Tag as PartParamData;
                        PCBPartNoFunc.ShowParamItem(dataGridViewRow, tmpdata, locked);
                    }
                    this.ShowCoffientEdit(this._tmpData);
                }
                else
                {
                    PCBPartNoFunc.ShowParamItem(row,tag ,locked);
                }
            }
        }

        private void btnEditParam_Click(object sender, EventArgs e)
        {
            // Once _allowEdit is true the lock formula gives false, so redrawing every row unlocks
            // the grid.
            this._allowEdit = true;
            var locked = !_empty && !_allowEdit && checkEdit;
            foreach (DataGridViewRow row in this.grdParams.Rows)
            {
                var tag = row.Tag as PartParamData;
                PCBPartNoFunc.ShowParamItem(row, tag, locked);
            }
        }
        private void btnCofficient_Click(object sender, EventArgs e)
        {
            // The line type chooses which coefficient dialog opens.
            if (LineMgr.IsTwice)
            {
                this.ShowTwice();
            }
            else
            {
                this.ShowSingle();
            }
        }

        private void ShowTwice()
        {
            FormPCBCofficient2 form = new FormPCBCofficient2();
            // FormPCBCofficient2 receives _tmpData. When it returns true, each row whose parameter
            // name starts with "cofficient" refreshes its parent's extra parameters before all
            // rows are redrawn.
            if (form.ShowForm(this._tmpData))
            {
                bool refreshed = false;
                foreach (DataGridViewRow dataGridViewRow in this.grdParams.Rows)
                {
                    PartParamData tag = dataGridViewRow.Tag as PartParamData;
                    if (tag.Config.ParamName.StartsWith("cofficient"))
                    {
                        tag.RefreshParentExtParams();
                        refreshed = true;
                    }
                }
                if (refreshed)
                {
                    //如双槽外面的一列及里面双槽一列都有显示,所以需要刷新
                    var locked = !_empty && !_allowEdit && checkEdit;
                    foreach (DataGridViewRow dataGridViewRow in this.grdParams.Rows)
                    {
                        var tag = dataGridViewRow.Tag as PartParamData;
                        PCBPartNoFunc.ShowParamItem(dataGridViewRow, tag, locked);
                    }
                    ShowCoffientEdit(this._tmpData);
                }
            }
        }

        private void ShowSingle()
        {
            FormPCBCofficient form = new FormPCBCofficient();
            // The dialog returns the chosen value through the ref parameter.
            double cofficient = string.IsNullOrEmpty(this._tmpData.PartNo) ? 1 : this._tmpData.Cofficient;
            if (form.ShowForm(ref cofficient))
            {
                bool updated = false;
                foreach (DataGridViewRow dataGridViewRow in this.grdParams.Rows)
                {
                    var tag = dataGridViewRow.Tag as PartParamData;
                    // Only the first row named exactly "cofficient" takes the value. If no such
                    // row exists, nothing is redrawn and the value is not stored.
                    if (tag.Config.ParamName == "cofficient")
                    {
                        tag.LocalValue = cofficient;
                        tag.RefreshParentExtParams();
                        updated = true;
                        break;
                    }
                }
                if (updated)
                {
                    var locked = !_empty && !_allowEdit && checkEdit;
                    //如双槽外面的一列及里面双槽一列都有显示,所以需要刷新
                    foreach (DataGridViewRow dataGridViewRow in this.grdParams.Rows)
                    {
                        var tag = dataGridViewRow.Tag as PartParamData;
                        PCBPartNoFunc.ShowParamItem(dataGridViewRow, tag, locked);
                    }
                    ShowCoffientEdit(this._tmpData);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the components container only on an explicit dispose, not on the finalizer
            // path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls. The grid's MergeColumnNames is loaded from the form's
        /// resources. This method wires the Load, KeyDown, CellEndEdit and button click handlers
        /// and sets KeyPreview so that Escape reaches FormPCBPartEdit_KeyDown.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPCBPartEdit));
            System.Windows.Forms.DataGridViewCellStyle nameCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle unitCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle minCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle maxCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnCofficient = new System.Windows.Forms.Button();
            this.txtCofficient = new System.Windows.Forms.TextBox();
            this.txtVer = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.btnEditParam = new System.Windows.Forms.Button();
            this.txtCustomer = new System.Windows.Forms.TextBox();
            this.grdParams = new PlatingComponent.PlatingGrid(this.components);
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUnit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMin = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMax = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tmKey = new System.Windows.Forms.Timer(this.components);
            this.txtRemark = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.txtPartID = new System.Windows.Forms.TextBox();
            this.txtUpdUser = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.dtpUpdTime = new System.Windows.Forms.DateTimePicker();
            this.label3 = new System.Windows.Forms.Label();
            this.txtPartNo = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbFlows = new System.Windows.Forms.ComboBox();
            this.laFlow = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.grdParams)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCofficient
            // 
            this.btnCofficient.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCofficient.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCofficient.Location = new System.Drawing.Point(24, 335);
            this.btnCofficient.Name = "btnCofficient";
            this.btnCofficient.Size = new System.Drawing.Size(85, 26);
            this.btnCofficient.TabIndex = 165;
            this.btnCofficient.Text = "电流系数修改";
            this.btnCofficient.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCofficient.UseVisualStyleBackColor = true;
            this.btnCofficient.Click += new System.EventHandler(this.btnCofficient_Click);
            // 
            // txtCofficient
            // 
            this.txtCofficient.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCofficient.BackColor = System.Drawing.Color.ForestGreen;
            this.txtCofficient.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtCofficient.ForeColor = System.Drawing.Color.Transparent;
            this.txtCofficient.Location = new System.Drawing.Point(20, 308);
            this.txtCofficient.Name = "txtCofficient";
            this.txtCofficient.ReadOnly = true;
            this.txtCofficient.Size = new System.Drawing.Size(550, 21);
            this.txtCofficient.TabIndex = 164;
            // 
            // txtVer
            // 
            this.txtVer.Location = new System.Drawing.Point(47, 106);
            this.txtVer.Name = "txtVer";
            this.txtVer.Size = new System.Drawing.Size(96, 21);
            this.txtVer.TabIndex = 162;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(14, 111);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(29, 12);
            this.label7.TabIndex = 163;
            this.label7.Text = "版本";
            // 
            // btnEditParam
            // 
            this.btnEditParam.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEditParam.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEditParam.Location = new System.Drawing.Point(309, 336);
            this.btnEditParam.Name = "btnEditParam";
            this.btnEditParam.Size = new System.Drawing.Size(72, 26);
            this.btnEditParam.TabIndex = 161;
            this.btnEditParam.Text = "修改参数";
            this.btnEditParam.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnEditParam.UseVisualStyleBackColor = true;
            this.btnEditParam.Click += new System.EventHandler(this.btnEditParam_Click);
            // 
            // txtCustomer
            // 
            this.txtCustomer.Location = new System.Drawing.Point(46, 135);
            this.txtCustomer.Name = "txtCustomer";
            this.txtCustomer.Size = new System.Drawing.Size(97, 21);
            this.txtCustomer.TabIndex = 155;
            // 
            // grdParams
            // 
            this.grdParams.AllowUserToAddRows = false;
            this.grdParams.AllowUserToDeleteRows = false;
            this.grdParams.AllowUserToResizeRows = false;
            this.grdParams.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.grdParams.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdParams.CellHeight = 25;
            this.grdParams.ColumnDeep = 1;
            this.grdParams.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdParams.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colValue,
            this.colUnit,
            this.colMin,
            this.colMax});
            this.grdParams.ColumnTreeView = null;
            this.grdParams.Location = new System.Drawing.Point(161, 12);
            this.grdParams.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdParams.MergeColumnNames")));
            this.grdParams.Name = "grdParams";
            this.grdParams.RefreshAtHscroll = true;
            this.grdParams.RowHeadersVisible = false;
            this.grdParams.RowTemplate.Height = 23;
            this.grdParams.Size = new System.Drawing.Size(409, 285);
            this.grdParams.TabIndex = 154;
            this.grdParams.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdParams_CellEndEdit);
            // 
            // colName
            // 
            nameCellStyle.BackColor = System.Drawing.Color.LightBlue;
            this.colName.DefaultCellStyle = nameCellStyle;
            this.colName.HeaderText = "参数名称";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colName.Width = 120;
            // 
            // colValue
            // 
            this.colValue.HeaderText = "值";
            this.colValue.Name = "colValue";
            this.colValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colValue.Width = 80;
            // 
            // colUnit
            // 
            unitCellStyle.BackColor = System.Drawing.Color.LightGray;
            this.colUnit.DefaultCellStyle = unitCellStyle;
            this.colUnit.HeaderText = "单位";
            this.colUnit.Name = "colUnit";
            this.colUnit.ReadOnly = true;
            this.colUnit.Width = 60;
            // 
            // colMin
            // 
            minCellStyle.BackColor = System.Drawing.Color.LightGray;
            this.colMin.DefaultCellStyle = minCellStyle;
            this.colMin.HeaderText = "最小值";
            this.colMin.Name = "colMin";
            this.colMin.ReadOnly = true;
            this.colMin.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colMin.Width = 60;
            // 
            // colMax
            // 
            maxCellStyle.BackColor = System.Drawing.Color.LightGray;
            this.colMax.DefaultCellStyle = maxCellStyle;
            this.colMax.HeaderText = "最大值";
            this.colMax.Name = "colMax";
            this.colMax.ReadOnly = true;
            this.colMax.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colMax.Width = 60;
            // 
            // txtRemark
            // 
            this.txtRemark.Location = new System.Drawing.Point(46, 169);
            this.txtRemark.Multiline = true;
            this.txtRemark.Name = "txtRemark";
            this.txtRemark.Size = new System.Drawing.Size(98, 37);
            this.txtRemark.TabIndex = 152;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(14, 169);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(29, 12);
            this.label16.TabIndex = 153;
            this.label16.Text = "备注";
            // 
            // txtPartID
            // 
            this.txtPartID.Location = new System.Drawing.Point(75, 12);
            this.txtPartID.Name = "txtPartID";
            this.txtPartID.Size = new System.Drawing.Size(70, 21);
            this.txtPartID.TabIndex = 146;
            // 
            // txtUpdUser
            // 
            this.txtUpdUser.Location = new System.Drawing.Point(17, 276);
            this.txtUpdUser.Name = "txtUpdUser";
            this.txtUpdUser.ReadOnly = true;
            this.txtUpdUser.Size = new System.Drawing.Size(128, 21);
            this.txtUpdUser.TabIndex = 159;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(18, 259);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(77, 12);
            this.label5.TabIndex = 160;
            this.label5.Text = "最后更新人员";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(19, 212);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(77, 12);
            this.label4.TabIndex = 158;
            this.label4.Text = "最后更新日期";
            // 
            // dtpUpdTime
            // 
            this.dtpUpdTime.Enabled = false;
            this.dtpUpdTime.Location = new System.Drawing.Point(18, 232);
            this.dtpUpdTime.Name = "dtpUpdTime";
            this.dtpUpdTime.Size = new System.Drawing.Size(125, 21);
            this.dtpUpdTime.TabIndex = 157;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 141);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 12);
            this.label3.TabIndex = 156;
            this.label3.Text = "客户";
            // 
            // txtPartNo
            // 
            this.txtPartNo.Location = new System.Drawing.Point(12, 53);
            this.txtPartNo.Name = "txtPartNo";
            this.txtPartNo.Size = new System.Drawing.Size(132, 21);
            this.txtPartNo.TabIndex = 147;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 151;
            this.label2.Text = "产品料号";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnOK.Location = new System.Drawing.Point(402, 335);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 26);
            this.btnOK.TabIndex = 150;
            this.btnOK.Text = "保存";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(494, 335);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 26);
            this.btnCancel.TabIndex = 149;
            this.btnCancel.Text = "取消";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 148;
            this.label1.Text = "产品编号";
            // 
            // cmbFlows
            // 
            this.cmbFlows.FormattingEnabled = true;
            this.cmbFlows.Location = new System.Drawing.Point(47, 80);
            this.cmbFlows.Name = "cmbFlows";
            this.cmbFlows.Size = new System.Drawing.Size(97, 20);
            this.cmbFlows.TabIndex = 167;
            // 
            // laFlow
            // 
            this.laFlow.AutoSize = true;
            this.laFlow.Location = new System.Drawing.Point(13, 83);
            this.laFlow.Name = "laFlow";
            this.laFlow.Size = new System.Drawing.Size(29, 12);
            this.laFlow.TabIndex = 166;
            this.laFlow.Text = "流程";
            // 
            // FormPCBPartEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(586, 373);
            this.Controls.Add(this.cmbFlows);
            this.Controls.Add(this.laFlow);
            this.Controls.Add(this.btnCofficient);
            this.Controls.Add(this.txtCofficient);
            this.Controls.Add(this.txtVer);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.btnEditParam);
            this.Controls.Add(this.txtCustomer);
            this.Controls.Add(this.grdParams);
            this.Controls.Add(this.txtRemark);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.txtPartID);
            this.Controls.Add(this.txtUpdUser);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.dtpUpdTime);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtPartNo);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.label1);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPCBPartEdit";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "料号编辑";
            this.Load += new System.EventHandler(this.FormPCBPartEdit_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormPCBPartEdit_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.grdParams)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
