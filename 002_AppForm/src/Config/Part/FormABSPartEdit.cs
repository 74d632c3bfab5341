/*
 * Runs a modal dialog that edits one part-number record and returns it only when the user saves.
 * ShowForm clones the record into _tmpData, and InitForm fills the text boxes, combo boxes and a
 * per-tank-type parameter grid from that copy. Each shown PartParamData is stored in its control's
 * or cell's Tag, so the leave and end-edit handlers write validated values straight into the copy.
 * Non-editable current cells are recomputed as plating area × density × coefficient when any of
 * those inputs change. On save, CheckInput validates, GetInput copies the values into the original
 * record by parameter ID, and ShowForm returns it; cancel or Escape returns null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ClientUtil.LogUtil;
using AppData.Part;
using PlatingComponent;

namespace AppForm.Config.Part
{
  public class FormABSPartEdit : Form
  {
    private PlatingLog logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "FormPartNoEdit");
    // 正在编辑的数据
    PartNoData _editData;
    // 暂时存储显示的数据
    PartNoData _tmpData;
    //是否点击了确定
    bool _clickok = false;
    /// <summary>
    /// Plating area read by RefreshCurrent; set in InitForm and again whenever the area box is left
    /// with a valid value.
    /// </summary>
    double _PlatingArea = 0;
    /// <summary>
    /// User ID given to ShowForm; stamped as UpdUser on save and passed to the route editor.
    /// </summary>
    private String _CurrUserID;

    private Button btnCofficient;
    private TextBox txtCofficient;
    private TextBox txtPlatingArea;
    private Label label7;
    private TextBox txtSurfaceArea;
    private PlatingGrid grdParams;
    private TextBox txtRemark;
    private Label label16;
    private Timer tmKey;
    private Label label3;
    private TextBox txtPartNo;
    private Label label2;
    private Button btnOK;
    private Button btnCancel;
    private Label label1;
    private ComboBox cmbFlows;
    private TextBox txtSingleQty;
    private Label label4;
    private ComboBox cmbProgram;
    private Label label5;
    private DataGridViewTextBoxColumn colSeq;
    private DataGridViewTextBoxColumn colTankName;
    private DataGridViewTextBoxColumn colDencity;
    private DataGridViewTextBoxColumn colCofficient;
    private DataGridViewTextBoxColumn colCurrent;
    private DataGridViewTextBoxColumn colPlatingTime;
    private DataGridViewTextBoxColumn colProtCurr;
    private DataGridViewTextBoxColumn colStartTime;
    private DataGridViewTextBoxColumn colStartCurr;
    private DataGridViewTextBoxColumn colBufferTime;
    private DataGridViewTextBoxColumn colBufferCurr;
    private IContainer components = null;

    public FormABSPartEdit()
    {
      InitializeComponent();
      // ShowCell passes each column's Tag to tanktype.GetParamCfgByName, so these strings must
      // match the parameter config names or the column's cells show blank and read-only.
      colDencity.Tag="density";
      colCofficient.Tag = "cofficient";
      colCurrent.Tag = "current";
      colPlatingTime.Tag = "platingtime";
      colProtCurr.Tag = "protcurr";
      colStartTime.Tag = "starttime";
      colStartCurr.Tag = "startcurr";
      colBufferTime.Tag = "buffertime";
      colBufferCurr.Tag = "buffercurr";
      // 双击"工艺流程"/"使用程式"编辑所选流程和程式的天车流程
      label1.DoubleClick += (s, e) => FormEditFlow.EditRoute(cmbFlows, _CurrUserID);
      label5.DoubleClick += (s, e) => Line.FormTrolleyFlowEdit.EditProgram(cmbProgram.SelectedItem as AppData.Dev.ProgramDev);
    }

    private void FormPartEdit_Load(object sender, EventArgs e)
    {
      ActiveControl = txtPartNo;
    }

    // 取消
    private void btnCancel_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    private void FormPartEdit_KeyDown(object sender, KeyEventArgs e)
    {
      // Reaches here before child controls because InitializeComponent sets KeyPreview; the null
      // arguments are unused by btnCancel_Click.
      if (e.KeyCode == Keys.Escape)
        btnCancel_Click(null, null);
    }

    /// <summary>
    /// A null record means a new part and gets an empty working copy. Edits go to the clone, so the
    /// caller's record stays untouched unless Save is pressed. ShowDialog blocks until close; for a
    /// new part the returned record is the one GetInput creates.
    /// </summary>
    public PartNoData ShowForm(PartNoData edtData, String userid)
    {
      _CurrUserID = userid;
      _editData = edtData;
      if (_editData == null)
      {
        _tmpData = new PartNoData();
      }
      else
      {
        _tmpData = _editData.Clone();
      }

      InitForm(_tmpData);
      this.ShowDialog();
      return _clickok ? _editData : null;
    }

    private void InitForm(PartNoData data)
    {
      // An existing part number cannot be changed; only a record with an empty PartNo allows
      // typing one.
      txtPartNo.ReadOnly = !string.IsNullOrEmpty(data.PartNo);
      txtPartNo.Text = data.PartNo;
      txtRemark.Text = data.Remark;

      cmbProgram.Items.Clear();
      foreach (AppData.Dev.ProgramDev obj in AppData.Line.DevMgr.Program.Devs)
        cmbProgram.Items.Add(obj);

      cmbProgram.SelectedItem = data.Program;

      cmbFlows.Items.Clear();

      foreach (AppData.Flow.PlatingRoute route in AppData.Flow.RouteMgr.Routes)
        cmbFlows.Items.Add(route);
      cmbFlows.SelectedItem = AppData.Flow.RouteMgr.RouteCfgs[data.FlowCode];

      ShowParamEdit(txtPlatingArea, data.GetPartParamByParamName(0, "platingarea"));

      // ShowParamEdit always writes either "0" or LocalValue.ToString(), so this parse reads back
      // a number the same culture produced.
      _PlatingArea = Double.Parse(txtPlatingArea.Text);

      ShowParamEdit(txtSurfaceArea, data.GetPartParamByParamName(0, "surfacearea"));

      ShowParamEdit(txtSingleQty, data.GetPartParamByParamName(0, "singleqty"));


      ShowPartParamGrid(grdParams, data);
    }

    /// <summary>
    /// A missing parameter shows "0" and leaves Tag unset, so the leave handlers, CheckInput and
    /// GetInput all skip that box.
    /// </summary>
    private void ShowParamEdit(TextBox txt, PartParamData data)
    {
      if (data == null)
      {
        txt.Text = "0";
        return;
      }
      txt.Text = data.LocalValue.ToString();
      txt.Tag = data;
    }

    /// <summary>
    /// Invalid input leaves _PlatingArea unchanged. A valid value, e.g. area 2.5 with density 3 and
    /// coefficient 1.2, recomputes every row's current to 9.
    /// </summary>
    private void txtPlatingArea_Leave(object sender, EventArgs e)
    {
      TextBox txt = sender as TextBox;
      PartParamData data = txt.Tag as PartParamData;
      if (data == null)
        return;

      if (!CheckTxtInput(txt, data))
        return;
      _PlatingArea = data.LocalValue;

      foreach (DataGridViewRow row in grdParams.Rows)
      {
        RefreshCurrent(row);
      }
    }

    /// <summary>
    /// Recomputes a row's current as area * density * coefficient, e.g. 2.5 * 3 * 1.2 = 9. Rows
    /// with an editable current or no density or coefficient parameter keep their value.
    /// </summary>
    private void RefreshCurrent(DataGridViewRow row)
    {
      PartParamData cur = row.Cells[colCurrent.Index].Tag as PartParamData;
      if (cur == null || cur.Config.CanEdit)//只有不可编辑的电流值才是电流密度*电镀面积
        return;

      PartParamData density = row.Cells[colDencity.Index].Tag as PartParamData;
      PartParamData cofficient = row.Cells[colCofficient.Index].Tag as PartParamData;
      if (density == null || cofficient == null)
        return;
      cur.LocalValue = _PlatingArea * density.LocalValue * cofficient.LocalValue;
      PartTankType tanktype = row.Tag as PartTankType;
      // Redraws the row from _tmpData so the recomputed current and its tooltip show in the grid.
      ShowRow(_tmpData, row, tanktype);
    }

    private void txtSurfaceArea_Leave(object sender, EventArgs e)
    {
      TextBox txt = sender as TextBox;
      PartParamData data = txt.Tag as PartParamData;
      if (data == null)
        return;

      // Only validates and stores the value; surface area feeds no recomputation here.
      if (!CheckTxtInput(txt, data))
        return;
    }



    private void txtSingleQty_Leave(object sender, EventArgs e)
    {
      TextBox txt = sender as TextBox;
      PartParamData data = txt.Tag as PartParamData;
      if (data == null)
        return;

      if (!CheckTxtInput(txt, data))
        return;
    }

    /// <summary>
    /// A non-number refocuses the box, but an out-of-range value does not. A bound of 0 or less is
    /// ignored: with Min 0 and Max 100, 150 is rejected but -5 is accepted. The value is stored in
    /// data only when every check passes.
    /// </summary>
    private bool CheckTxtInput(TextBox txt, PartParamData data)
    {

      double dbvalue;
      if (!Double.TryParse(txt.Text, out dbvalue))
      {
        MessageBox.Show(string.Format("{0}必须输入数字！", data.Config.Name));
        txt.Focus();
        return false;
      }
      if (data.Config.Min > 0 && dbvalue < data.Config.Min)
      {
        MessageBox.Show(string.Format("[{0}]当前值[{1}]小于最小值[{2}]",
            data.Config.Name, dbvalue, data.Config.Min));
        return false;
      }
      if (data.Config.Max > 0 && dbvalue > data.Config.Max)
      {
        MessageBox.Show(string.Format("[{0}]当前值[{1}]大于最大值[{2}]",
            data.Config.Name, dbvalue, data.Config.Max));
        return false;
      }
      data.LocalValue = dbvalue;
      return true;
    }

    /// <summary>
    /// Adds one row per PartNoMgr.TankTypes entry. The sequence is read after Add, so numbering
    /// starts at 1. The columns used are always this form's, whatever grid is passed.
    /// </summary>
    public void ShowPartParamGrid(PlatingGrid grdParams, PartNoData data)
    {
      grdParams.Rows.Clear();
      foreach (PartTankType tanktype in PartNoMgr.TankTypes)
      {
        grdParams.Rows.Add();
        DataGridViewRow row = grdParams.Rows[grdParams.Rows.Count - 1];
        row.Cells[colSeq.Index].Value = grdParams.Rows.Count;
        row.Cells[colTankName.Index].Value = tanktype.Name;
        ShowRow(data, row, tanktype);
      }
    }

    private void ShowRow(PartNoData data, DataGridViewRow row, PartTankType tanktype)
    {
      ShowCell(data, row, tanktype, colDencity);
      ShowCell(data, row, tanktype, colCofficient);
      ShowCell(data, row, tanktype, colCurrent);
      ShowCell(data, row, tanktype, colPlatingTime);
      ShowCell(data, row, tanktype, colProtCurr);

      ShowCell(data, row, tanktype, colStartTime);
      ShowCell(data, row, tanktype, colStartCurr);
      ShowCell(data, row, tanktype, colBufferTime);
      ShowCell(data, row, tanktype, colBufferCurr);

      // RefreshCurrent and grdParams_CellEndEdit read this Tag to redraw the row.
      row.Tag = tanktype;
    }

    private void ShowCell(PartNoData part, DataGridViewRow row, PartTankType tanktype, DataGridViewColumn col)
    {
      DataGridViewCell cell = row.Cells[col.Index];
      string cfgname = col.Tag as string;
      PartParamConfig cfg = tanktype.GetParamCfgByName(cfgname);

      // If the tank type has no such config or the part lacks the parameter, the cell is blank,
      // light blue and read-only with no Tag, and every later loop skips it.
      PartParamData pdata = cfg == null ? null : part.GetPartParamByParamID(cfg.ID);

      if (pdata == null)
      {
        cell.ReadOnly = true;
        cell.Style.BackColor = Color.LightBlue;
        cell.ToolTipText = "";
      }
      else
      {
        cell.Value = pdata.LocalValue;
        cell.Tag = pdata;

        // The tooltip uses the config's ColText when it has one and the column header otherwise.
        string colname = string.IsNullOrEmpty(pdata.Config.ColText)
            ? col.HeaderText : pdata.Config.ColText;
        string toolTip = string.Format("{0}{1}", tanktype.Name, colname);

        // Editability comes from the tank type's config: editable cells are white and their
        // tooltip adds the Min->Max range; the rest are gray.
        if (cfg.CanEdit)
        {
          cell.ReadOnly = false;
          cell.Style.BackColor = Color.White;
          toolTip = string.Format("{0}[{1}]{2},范围[{3}->{4}]",
              toolTip, pdata.LocalValue, pdata.Config.Unit, pdata.Config.Min, pdata.Config.Max);
        }
        else
        {
          cell.ReadOnly = true;
          cell.Style.BackColor = Color.LightGray;
          toolTip = string.Format("{0}[{1}]{2}", toolTip, pdata.LocalValue, pdata.Config.Unit);
        }
        cell.ToolTipText = toolTip;
      }
    }

    /// <summary>
    /// Re-checks every tagged cell with the same rule of skipping bounds of 0 or less, and stops at
    /// the first failure with a message.
    /// </summary>
    public bool CheckPartParamGrid(PlatingGrid grdParams)
    {
      foreach (DataGridViewRow row in grdParams.Rows)
      {
        foreach (DataGridViewColumn col in grdParams.Columns)
        {
          DataGridViewCell cell = row.Cells[col.Index];
          PartParamData pdata = cell.Tag as PartParamData;

          if (pdata == null)
            continue;

          if (pdata.Config.Min > 0 && pdata.LocalValue < pdata.Config.Min)
          {
            MessageBox.Show(string.Format("[{0}]输入值[{1}]小于配置最小值[{2}]",
                pdata.Config.Name, pdata.LocalValue, pdata.Config.Min));
            return false;
          }
          if (pdata.Config.Max > 0 && pdata.LocalValue > pdata.Config.Max)
          {
            MessageBox.Show(string.Format("[{0}]输入值[{1}]大于配置最大值[{2}]",
                pdata.Config.Name, pdata.LocalValue, pdata.Config.Max));
            return false;
          }
        }
      }
      return true;
    }

    // 保存
    private void btnOK_Click(object sender, EventArgs e)
    {
      // Validation must run before GetInput so nothing is copied into the caller's record from
      // invalid input. _clickok is what makes ShowForm return the record instead of null.
      if (!CheckInput()) return;
      GetInput();
      _clickok = true;
      this.Close();
    }

    // 将显示的字段赋值给_editData
    private void GetInput()
    {
      if (_editData == null)
      {
        _editData = new PartNoData();
      }
      // Only a record without a number gets one, along with the smallest unused PartID from
      // PartNoMgr; existing parts keep their ID.
      if (string.IsNullOrEmpty(_editData.PartNo))
      {
        _editData.PartNo = txtPartNo.Text;
        _editData.PartID = PartNoMgr.GetNotUsedMinPartID();
      }
      _editData.Remark = txtRemark.Text;
      _editData.LastUpdTime = DateTime.Now;
      _editData.UpdUser = _CurrUserID;
      AppData.Flow.PlatingRoute route = cmbFlows.SelectedItem as AppData.Flow.PlatingRoute;
      // With no route selected, FlowCode is saved as an empty string.
      _editData.FlowCode = route == null ? "" : route.Code;
      AppData.Dev.ProgramDev prog = cmbProgram.SelectedItem as AppData.Dev.ProgramDev;
      _editData.Program = prog;

      // Values are matched by parameter ID. A parameter the target record lacks is silently
      // skipped, as is a box with no bound parameter.
      PartParamData tmpparam = txtPlatingArea.Tag as PartParamData;
      PartParamData oldparam = tmpparam == null ? null : _editData.GetPartParamByParamID(tmpparam.Config.ID);
      if (oldparam != null) oldparam.LocalValue = tmpparam.LocalValue;
      tmpparam = txtSurfaceArea.Tag as PartParamData;
      oldparam = tmpparam == null ? null : _editData.GetPartParamByParamID(tmpparam.Config.ID);
      if (oldparam != null) oldparam.LocalValue = tmpparam.LocalValue;
      tmpparam = txtSingleQty.Tag as PartParamData;
      oldparam = tmpparam == null ? null : _editData.GetPartParamByParamID(tmpparam.Config.ID);
      if (oldparam != null) oldparam.LocalValue = tmpparam.LocalValue;


      // Copies every tagged grid cell the same way; untagged placeholder cells are skipped.
      foreach (DataGridViewRow row in grdParams.Rows)
      {
        foreach (DataGridViewColumn col in grdParams.Columns)
        {
          tmpparam = row.Cells[col.Index].Tag as PartParamData;
          if (tmpparam == null)
            continue;
          oldparam = _editData.GetPartParamByParamID(tmpparam.Config.ID);
          if (oldparam != null)
          {
            oldparam.LocalValue = tmpparam.LocalValue;
          }
        }
      }
      // 扩展参数按PartConfig.xml公式由新值重算
      _editData.RefreshAllExtParams(null);
    }

    /// <summary>
    /// Checks run in order: part number present, program selected, part number length, then
    /// uniqueness for new parts, the three bound text boxes and the grid. The first failure shows a
    /// message and stops the save.
    /// </summary>
    private bool CheckInput()
    {
      if (string.IsNullOrEmpty(txtPartNo.Text))
      {
        MessageBox.Show("请输入产品料号.");
        txtPartNo.Focus();
        return false;
      }
      if (cmbProgram.SelectedItem == null)
      {
        MessageBox.Show("请选择使用程式");
        cmbProgram.Focus();
        return false;
      }
      if (txtPartNo.Text.Length > PartNoMgr.PartNameLength)
      {
        MessageBox.Show(string.Format("料号[{0}]长度超过最大长度[{1}].", txtPartNo.Text, PartNoMgr.PartNameLength));
        txtPartNo.Focus();
        return false;
      }
      string failmsg = null;
      // Uniqueness is only checked for new parts, since an existing part's number is read-only.
      if (_editData == null ||
          string.IsNullOrEmpty(_editData.PartNo)
          )
      {
        if (!PartNoMgr.CheckAddPartNo(txtPartNo.Text, out failmsg))
        {
          MessageBox.Show(failmsg);
          txtPartNo.Focus();
          return false;
        }
      }
      if (txtPlatingArea.Tag != null && !CheckTxtInput(txtPlatingArea, txtPlatingArea.Tag as PartParamData))
        return false;
      if (txtSurfaceArea.Tag != null && !CheckTxtInput(txtSurfaceArea, txtSurfaceArea.Tag as PartParamData))
        return false;
      if (txtSingleQty.Tag != null && !CheckTxtInput(txtSingleQty, txtSingleQty.Tag as PartParamData))
        return false;

      if (!CheckPartParamGrid(grdParams))
        return false;

      return true;
    }

    private void grdParams_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
      DataGridViewColumn col = grdParams.Columns[e.ColumnIndex];
      // Only the sequence and tank-name columns are read-only at column level; read-only
      // placeholder cells cannot be edited in the first place.
      if (col.ReadOnly)
      {
        return;
      }
      DataGridViewRow row = grdParams.Rows[e.RowIndex];
      DataGridViewCell cell = row.Cells[e.ColumnIndex];
      PartParamData pdata = cell.Tag as PartParamData;
      if (pdata == null)
        return;
      bool hasError = false;
      double dub;
      if (!double.TryParse(cell.Value.ToString(), out dub))
      {
        MessageBox.Show(string.Format("{0}必须是数字", col.HeaderText));
        hasError = true;
      }
      if (!hasError && pdata.Config.Min > 0 && dub < pdata.Config.Min)
      {
        MessageBox.Show(string.Format("[{0}]输入值[{1}]小于配置最小值[{2}]",
            col.HeaderText, dub, pdata.Config.Min));
        hasError = true;
      }
      if (!hasError && pdata.Config.Max > 0 && dub > pdata.Config.Max)
      {
        MessageBox.Show(string.Format("[{0}]输入值[{1}]大于配置最大值[{2}]",
            col.HeaderText, dub, pdata.Config.Max));
        hasError = true;
      }
      // Only a valid, changed value is stored. Only a density edit triggers a current recompute.
      // An error or an unchanged value falls through to ShowRow, which restores the cell from the
      // stored parameter and discards the typed text.
      if (!hasError && pdata.LocalValue != dub)
      {
        pdata.LocalValue = dub;
        if (cell.ColumnIndex == colDencity.Index)
          RefreshCurrent(row);
      }
      else
      {
        ShowRow(_tmpData, row, row.Tag as PartTankType);
      }
    }

    private void btnCofficient_Click(object sender, EventArgs e)
    {
      // The coefficient dialog edits _tmpData directly; when it returns true, every row's current
      // is recomputed with the new coefficients.
      FormABSCofficient frm = new FormABSCofficient();

      if (frm.ShowForm(_tmpData))
      {
        foreach (DataGridViewRow row in grdParams.Rows)
        {
          RefreshCurrent(row);
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: grid column order here fixes the column indices used through colX.Index,
    /// and KeyPreview enables the Escape handling.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormABSPartEdit));
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
      this.btnCofficient = new System.Windows.Forms.Button();
      this.txtCofficient = new System.Windows.Forms.TextBox();
      this.txtPlatingArea = new System.Windows.Forms.TextBox();
      this.label7 = new System.Windows.Forms.Label();
      this.txtSurfaceArea = new System.Windows.Forms.TextBox();
      this.grdParams = new PlatingComponent.PlatingGrid(this.components);
      this.txtRemark = new System.Windows.Forms.TextBox();
      this.label16 = new System.Windows.Forms.Label();
      this.tmKey = new System.Windows.Forms.Timer(this.components);
      this.label3 = new System.Windows.Forms.Label();
      this.txtPartNo = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.btnOK = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.cmbFlows = new System.Windows.Forms.ComboBox();
      this.txtSingleQty = new System.Windows.Forms.TextBox();
      this.label4 = new System.Windows.Forms.Label();
      this.cmbProgram = new System.Windows.Forms.ComboBox();
      this.label5 = new System.Windows.Forms.Label();
      this.colSeq = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.colTankName = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.colDencity = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.colCofficient = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.colCurrent = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.colPlatingTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.colProtCurr = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.colStartTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.colStartCurr = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.colBufferTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.colBufferCurr = new System.Windows.Forms.DataGridViewTextBoxColumn();
      ((System.ComponentModel.ISupportInitialize)(this.grdParams)).BeginInit();
      this.SuspendLayout();
      // 
      // btnCofficient
      // 
      this.btnCofficient.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btnCofficient.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.btnCofficient.Location = new System.Drawing.Point(35, 500);
      this.btnCofficient.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.btnCofficient.Name = "btnCofficient";
      this.btnCofficient.Size = new System.Drawing.Size(113, 32);
      this.btnCofficient.TabIndex = 145;
      this.btnCofficient.Text = "电流系数修改";
      this.btnCofficient.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.btnCofficient.UseVisualStyleBackColor = true;
      this.btnCofficient.Click += new System.EventHandler(this.btnCofficient_Click);
      // 
      // txtCofficient
      // 
      this.txtCofficient.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
          | System.Windows.Forms.AnchorStyles.Right)));
      this.txtCofficient.BackColor = System.Drawing.Color.ForestGreen;
      this.txtCofficient.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
      this.txtCofficient.ForeColor = System.Drawing.Color.Transparent;
      this.txtCofficient.Location = new System.Drawing.Point(29, 466);
      this.txtCofficient.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.txtCofficient.Name = "txtCofficient";
      this.txtCofficient.ReadOnly = true;
      this.txtCofficient.Size = new System.Drawing.Size(940, 25);
      this.txtCofficient.TabIndex = 144;
      // 
      // txtPlatingArea
      // 
      this.txtPlatingArea.Location = new System.Drawing.Point(95, 46);
      this.txtPlatingArea.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.txtPlatingArea.Name = "txtPlatingArea";
      this.txtPlatingArea.Size = new System.Drawing.Size(79, 25);
      this.txtPlatingArea.TabIndex = 142;
      this.txtPlatingArea.Leave += new System.EventHandler(this.txtPlatingArea_Leave);
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(16, 50);
      this.label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(67, 15);
      this.label7.TabIndex = 143;
      this.label7.Text = "电镀面积";
      // 
      // txtSurfaceArea
      // 
      this.txtSurfaceArea.Location = new System.Drawing.Point(251, 45);
      this.txtSurfaceArea.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.txtSurfaceArea.Name = "txtSurfaceArea";
      this.txtSurfaceArea.Size = new System.Drawing.Size(73, 25);
      this.txtSurfaceArea.TabIndex = 135;
      this.txtSurfaceArea.Leave += new System.EventHandler(this.txtSurfaceArea_Leave);
      // 
      // grdParams
      // 
      this.grdParams.AllowUserToAddRows = false;
      this.grdParams.AllowUserToDeleteRows = false;
      this.grdParams.AllowUserToResizeRows = false;
      this.grdParams.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
          | System.Windows.Forms.AnchorStyles.Left)
          | System.Windows.Forms.AnchorStyles.Right)));
      this.grdParams.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
      this.grdParams.CellHeight = 25;
      this.grdParams.ColumnDeep = 1;
      this.grdParams.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.grdParams.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSeq,
            this.colTankName,
            this.colDencity,
            this.colCofficient,
            this.colCurrent,
            this.colPlatingTime,
            this.colProtCurr,
            this.colStartTime,
            this.colStartCurr,
            this.colBufferTime,
            this.colBufferCurr});
      this.grdParams.ColumnTreeView = null;
      this.grdParams.Location = new System.Drawing.Point(19, 80);
      this.grdParams.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.grdParams.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdParams.MergeColumnNames")));
      this.grdParams.Name = "grdParams";
      this.grdParams.RefreshAtHscroll = true;
      this.grdParams.RowHeadersVisible = false;
      this.grdParams.RowTemplate.Height = 23;
      this.grdParams.Size = new System.Drawing.Size(969, 378);
      this.grdParams.TabIndex = 134;
      this.grdParams.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdParams_CellEndEdit);
      // 
      // txtRemark
      // 
      this.txtRemark.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
          | System.Windows.Forms.AnchorStyles.Right)));
      this.txtRemark.Location = new System.Drawing.Point(613, 48);
      this.txtRemark.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.txtRemark.Multiline = true;
      this.txtRemark.Name = "txtRemark";
      this.txtRemark.Size = new System.Drawing.Size(357, 24);
      this.txtRemark.TabIndex = 132;
      // 
      // label16
      // 
      this.label16.AutoSize = true;
      this.label16.Location = new System.Drawing.Point(559, 51);
      this.label16.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label16.Name = "label16";
      this.label16.Size = new System.Drawing.Size(37, 15);
      this.label16.TabIndex = 133;
      this.label16.Text = "备注";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(188, 50);
      this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(52, 15);
      this.label3.TabIndex = 136;
      this.label3.Text = "表面积";
      // 
      // txtPartNo
      // 
      this.txtPartNo.Location = new System.Drawing.Point(95, 8);
      this.txtPartNo.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.txtPartNo.Name = "txtPartNo";
      this.txtPartNo.Size = new System.Drawing.Size(229, 25);
      this.txtPartNo.TabIndex = 127;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(16, 14);
      this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(67, 15);
      this.label2.TabIndex = 131;
      this.label2.Text = "产品料号";
      // 
      // btnOK
      // 
      this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOK.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
      this.btnOK.Location = new System.Drawing.Point(749, 500);
      this.btnOK.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(100, 32);
      this.btnOK.TabIndex = 130;
      this.btnOK.Text = "保存";
      this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.Location = new System.Drawing.Point(872, 500);
      this.btnCancel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(100, 32);
      this.btnCancel.TabIndex = 129;
      this.btnCancel.Text = "取消";
      this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(527, 14);
      this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(67, 15);
      this.label1.TabIndex = 146;
      this.label1.Text = "工艺流程";
      // 
      // cmbFlows
      // 
      this.cmbFlows.FormattingEnabled = true;
      this.cmbFlows.Location = new System.Drawing.Point(613, 9);
      this.cmbFlows.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.cmbFlows.Name = "cmbFlows";
      this.cmbFlows.Size = new System.Drawing.Size(160, 23);
      this.cmbFlows.TabIndex = 147;
      // 
      // txtSingleQty
      // 
      this.txtSingleQty.Location = new System.Drawing.Point(413, 45);
      this.txtSingleQty.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.txtSingleQty.Name = "txtSingleQty";
      this.txtSingleQty.Size = new System.Drawing.Size(104, 25);
      this.txtSingleQty.TabIndex = 148;
      this.txtSingleQty.Leave += new System.EventHandler(this.txtSingleQty_Leave);
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(335, 50);
      this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(67, 15);
      this.label4.TabIndex = 149;
      this.label4.Text = "单挂数量";
      // 
      // cmbProgram
      // 
      this.cmbProgram.FormattingEnabled = true;
      this.cmbProgram.Location = new System.Drawing.Point(413, 8);
      this.cmbProgram.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.cmbProgram.Name = "cmbProgram";
      this.cmbProgram.Size = new System.Drawing.Size(104, 23);
      this.cmbProgram.TabIndex = 150;
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(333, 14);
      this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(67, 15);
      this.label5.TabIndex = 151;
      this.label5.Text = "使用程式";
      // 
      // colSeq
      // 
      dataGridViewCellStyle1.BackColor = System.Drawing.Color.LightBlue;
      this.colSeq.DefaultCellStyle = dataGridViewCellStyle1;
      this.colSeq.HeaderText = "";
      this.colSeq.Name = "colSeq";
      this.colSeq.ReadOnly = true;
      this.colSeq.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.colSeq.Width = 40;
      // 
      // colTankName
      // 
      dataGridViewCellStyle2.BackColor = System.Drawing.Color.LightBlue;
      this.colTankName.DefaultCellStyle = dataGridViewCellStyle2;
      this.colTankName.HeaderText = "槽站名称";
      this.colTankName.Name = "colTankName";
      this.colTankName.ReadOnly = true;
      this.colTankName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.colTankName.Width = 80;
      // 
      // colDencity
      // 
      this.colDencity.HeaderText = "电流密度";
      this.colDencity.Name = "colDencity";
      this.colDencity.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.colDencity.Width = 65;
      // 
      // colCofficient
      // 
      this.colCofficient.HeaderText = "电流系数";
      this.colCofficient.Name = "colCofficient";
      this.colCofficient.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.colCofficient.Width = 65;
      // 
      // colCurrent
      // 
      dataGridViewCellStyle3.BackColor = System.Drawing.Color.LightGray;
      this.colCurrent.DefaultCellStyle = dataGridViewCellStyle3;
      this.colCurrent.HeaderText = "电流电压";
      this.colCurrent.Name = "colCurrent";
      this.colCurrent.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.colCurrent.Width = 65;
      // 
      // colPlatingTime
      // 
      this.colPlatingTime.HeaderText = "电镀时间    (秒)";
      this.colPlatingTime.Name = "colPlatingTime";
      this.colPlatingTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.colPlatingTime.Width = 65;
      // 
      // colProtCurr
      // 
      this.colProtCurr.HeaderText = "保护电流    (%)";
      this.colProtCurr.Name = "colProtCurr";
      this.colProtCurr.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.colProtCurr.Width = 65;
      // 
      // colStartTime
      // 
      this.colStartTime.HeaderText = "启动时间    (秒)";
      this.colStartTime.Name = "colStartTime";
      this.colStartTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.colStartTime.Width = 65;
      // 
      // colStartCurr
      // 
      this.colStartCurr.HeaderText = "启动电流    (%)";
      this.colStartCurr.Name = "colStartCurr";
      this.colStartCurr.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.colStartCurr.Width = 65;
      // 
      // colBufferTime
      // 
      this.colBufferTime.HeaderText = "缓冲时间    (秒)";
      this.colBufferTime.Name = "colBufferTime";
      this.colBufferTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.colBufferTime.Width = 65;
      // 
      // colBufferCurr
      // 
      this.colBufferCurr.HeaderText = "缓冲电流    (%)";
      this.colBufferCurr.Name = "colBufferCurr";
      this.colBufferCurr.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.colBufferCurr.Width = 65;
      // 
      // FormABSPartEdit
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1005, 542);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.cmbProgram);
      this.Controls.Add(this.txtSingleQty);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.cmbFlows);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.btnCofficient);
      this.Controls.Add(this.txtCofficient);
      this.Controls.Add(this.txtPlatingArea);
      this.Controls.Add(this.label7);
      this.Controls.Add(this.txtSurfaceArea);
      this.Controls.Add(this.grdParams);
      this.Controls.Add(this.txtRemark);
      this.Controls.Add(this.label16);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.txtPartNo);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.btnCancel);
      this.KeyPreview = true;
      this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormABSPartEdit";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "料号编辑";
      this.Load += new System.EventHandler(this.FormPartEdit_Load);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormPartEdit_KeyDown);
      ((System.ComponentModel.ISupportInitialize)(this.grdParams)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
