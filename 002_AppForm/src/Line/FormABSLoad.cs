/*
 * A WinForms dialog for loading a fiebar onto a line tank. The operator picks a tank,
 * double-clicks a part in the left grid, and sets a quantity and an optional fiebar number. The
 * right grid then shows that part's parameters for each tank type. On confirmation the input is
 * validated and passed to FiebarMgr.DoLoad, LoadFormFunc.WriteLoadData and DataMgr.SaveLoadLog.
 * State is shared through control properties: txtPart.Tag holds the selected PLCPartNo, each
 * grdParams row Tag holds its PartTankType, and _currTank is the tank being worked on. A
 * one-second timer watches _currTank and redisplays it whenever its fiebar data changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ClientUtil.Comm;
using AppComm.Config;
using AppComm.Comm;
using AppData.Comm;
using AppData.Line;
using AppData.Dev;
using AppData.Config;
using AppData.Part;
using AppData;
using ClientUtil.LogUtil;
using PlatingComponent;

namespace AppForm.Line
{
    public class FormABSLoad : Form
    {
        private PlatingLog logger;

        public FormABSLoad()
        {
            InitializeComponent();
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG,"FormLoad");
        }

        private string _currUser;
        public string CurrUser { get => _currUser; set => _currUser = value; }
        private bool _isFront;
        public bool IsFront { get => _isFront; set => _isFront = value; }
        /// <summary>
        /// Set to true only inside SetQtyText, so that cmbQtyA_TextChanged ignores quantity text
        /// written by code and reacts only to user edits.
        /// </summary>
        private bool lockQtyChange = false;
        private bool _LockSelect = false;

        private void FormLoad_Load(object sender, EventArgs e){
            this.ActiveControl = cmbTank;
            RuntimeFormMgr.ProcessForm(this);
        }

        private void FormLoad_FormClosed(object sender, FormClosedEventArgs e) {
            RuntimeFormMgr.GetCfgFromForm(this);
            logger.Debug("Load Window Close.");
        }

        private void FormLoad_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Escape) Close();
        }

        /// <summary>
        /// When the args entry for "tank" is not a TankData, the first tank in LineMgr.Tanks whose
        /// IsLoad(null) is true is used. If no tank qualifies, tank stays null and the combobox
        /// starts with nothing selected.
        /// </summary>
        public void ShowForm(object sender, MenuFuncConfig cfg, DictionaryEx<string,object> args) {
            TankData tank = args["tank"] as TankData;
            if (tank == null) {
                foreach (TankData tmp in LineMgr.Tanks) {
                    if (tmp.IsLoad(null)) {
                        tank = tmp;
                        break;
                    }
                }
            }
            // Only the presence of the "notopenmonitor" key matters; its value is never read.
            bool notOpenMonitor = args.ContainsKey("notopenmonitor");
            if (!notOpenMonitor) MainFormFunc.DoActionByName("monitor", args);
            LoadFormFunc.InitLeftPartGrid(grdParts, "");
            // ShowFiebarNo(null) clears _currTank and the fiebar fields first. InitComboBox then
            // selects the tank, which raises cmbTank_SelectedIndexChanged and sets _currTank again
            // through ShowTank. ShowParamGrid runs after that and rebuilds the parameter rows
            // empty. The first timer tick sees _currTank differ from _priorTank and redisplays the
            // tank, which fills the rows.
            ShowFiebarNo(null);
            InitComboBox(tank);
            ShowParamGrid();
            Show();
        }

        private void InitComboBox(TankData seltank) {
            cmbTank.Items.Clear();
            foreach (TankData tank in LineMgr.Tanks) {
                cmbTank.Items.Add(tank);
                // The selection is matched by Index rather than by reference. Assigning
                // SelectedItem raises SelectedIndexChanged, which calls ShowTank.
                if (null!=seltank && seltank.Index == tank.Index) cmbTank.SelectedItem = tank;
            }
            cmbQty.Items.Clear();
            // Fills the quantity list with 1 through MaxQty. With a MaxQty below 1 the list is
            // empty, but a number can still be typed.
            for (int j = 1; j <= GridConfig.LoadWndCfg.MaxQty; j++) {
                cmbQty.Items.Add(j);
            }
        }

        private void btnFilter_Click(object sender, EventArgs e) {
            LoadFormFunc.InitLeftPartGrid(grdParts, txtPartName.Text);
        }

        /// <summary>
        /// 初始化参数表
        /// </summary>
        private void ShowParamGrid() {
            this.Width = GridConfig.LoadWndCfg.WindowWidth;
            this.Height = GridConfig.LoadWndCfg.WindowHeight;
            grdParams.Rows.Clear();
            // These Tag strings are the parameter names that ShowCell and RefreshParamGrid pass to
            // PartTankType.GetParamCfgByName. Changing one breaks that column's lookup.
            colDencity.Tag = "density";
            colCofficient.Tag = "cofficient";
            colCurrent.Tag = "current";
            colPlatingTime.Tag = "platingtime";
            colProtCurr.Tag = "protcurr";
            colStartTime.Tag = "starttime";
            colStartCurr.Tag = "startcurr";
            colBufferTime.Tag = "buffertime";
            colBufferCurr.Tag = "buffercurr";
            // Adds one row per tank type. colSeq is 1-based because Rows.Count is read after the
            // row is added, and row.Tag keeps the PartTankType that RefreshParamGrid reads back.
            foreach (PartTankType tmp in PartNoMgr.TankTypes) {
                grdParams.Rows.Add();
                DataGridViewRow row = grdParams.Rows[grdParams.Rows.Count - 1];
                row.Cells[colSeq.Index].Value = grdParams.Rows.Count;
                row.Cells[colTankName.Index].Value = tmp.Name;
                row.Tag = tmp;
            }
        }

        private void SelectPart(PLCPartNo plcpart) {
            if (null != plcpart && null != plcpart.Part) {
                txtPart.Text = string.Format("{0}-{1}", plcpart.Index, plcpart.Part.PartNo);
                txtPart.Tag = plcpart;
                PartParamData pdata = plcpart.Part.GetPartParamByParamName(0,"singlebarcount");
                // EmptyBar and EmptyTank give 0. A part with no "singlebarcount" parameter gives
                // 1. Otherwise LocalValue is cast to int, so a value of 4.7 gives 4.
                int qty = (plcpart == PartNoMgr.EmptyBar || plcpart == PartNoMgr.EmptyTank) ? 0 : null == pdata ? 1 : (int)pdata.LocalValue;
                // SetQtyText keeps the TextChanged handler quiet here, because RefreshParamGrid is
                // called explicitly at the end of this branch.
                SetQtyText(cmbQty, qty.ToString());
                pdata = plcpart.Part.GetPartParamByParamName(0,"platingarea");
                txtPlatingArea.Text = null == pdata ?"" : pdata.LocalValue.ToString();
                pdata = plcpart.Part.GetPartParamByParamName(0,"surfacearea");
                txtSurfaceArea.Text = null == pdata ? "" : pdata.LocalValue.ToString();
                txtFlow.Text = plcpart.Part.FlowCode;
                // The quantity is fixed while the empty-bar box is checked; RefreshParamGrid then
                // uses a quantity of 0.
                cmbQty.Enabled = !chbEmptyBar.Checked;
                RefreshParamGrid(grdParams, cmbQty, plcpart, chbEmptyBar.Checked);
            } else {
                txtPart.Text = "";
                txtPart.Tag = null;
                txtPlatingArea.Text = "";
                txtSurfaceArea.Text = "";
                txtFlow.Text = "";
                cmbQty.Enabled = false;
                RefreshParamGrid(grdParams, cmbQty, null, chbEmptyBar.Checked);
            }
        }

        /// <summary>
        /// Raises lockQtyChange only for the duration of the assignment, so cmbQtyA_TextChanged
        /// returns early for this one change.
        /// </summary>
        private void SetQtyText(ComboBox cmbQty, string Text) {
            lockQtyChange = true;
            cmbQty.Text = Text;
            lockQtyChange = false;
        }

        private void cmbQtyA_TextChanged(object sender, EventArgs e) {
            if (lockQtyChange) return;
            // The current column scales with the quantity, so each user edit recomputes the whole
            // parameter grid.
            RefreshParamGrid(grdParams, cmbQty, txtPart.Tag as PLCPartNo, chbEmptyBar.Checked);
        }
        
        private void btnPartConfig_Click(object sender, EventArgs e) {
            DictionaryEx<string, object> dic = new DictionaryEx<string, object>();
            MainFormFunc.DoActionByName("partnomgr",dic);
            Close();
        }

        /// <summary>
        /// When positive, tmRefresh_Tick advances this counter once per second. Once it passes 3,
        /// the tick resets it to 0 and re-enables btnPut.
        /// </summary>
        private int clickinterval=0;

        /// <summary>
        /// Click is raised after Checked has toggled. Unchecking re-applies the part held in
        /// txtPart.Tag, which after checking is PartNoMgr.EmptyBar, this time with quantity entry
        /// enabled.
        /// </summary>
        private void chbEmptyBar_Click(object sender, EventArgs e) {
            if (chbEmptyBar.Checked) {
                SelectPart(PartNoMgr.EmptyBar);
            } else {
                SelectPart(txtPart.Tag as PLCPartNo);
            }
        }

        private void grdParts_CellDoubleClick(object sender, DataGridViewCellEventArgs e) {
            PLCPartNo plcpart = grdParts.CurrentRow == null ? null : grdParts.CurrentRow.Tag as PLCPartNo;
            // Unchecks the empty-bar box before SelectPart so that quantity entry is enabled for a
            // real part. Setting Checked in code does not raise Click, so chbEmptyBar_Click does
            // not run here.
            if (plcpart != PartNoMgr.EmptyBar && plcpart != PartNoMgr.EmptyTank && chbEmptyBar.Checked) chbEmptyBar.Checked = false;
            SelectPart(plcpart);
        }

        /// <summary>
        /// 刷新参数表控件
        /// </summary>
        public void RefreshParamGrid(PlatingGrid grid, ComboBox cmbQty, PLCPartNo part, bool emptyBar) {
            int qty = 0;
            // The quantity stays 0 for an empty bar or when the combobox text is not an integer.
            if (!emptyBar && null != cmbQty) int.TryParse(cmbQty.Text, out qty);
            grid.Tag = part;
            foreach (DataGridViewRow row in grid.Rows) {
                // With no part selected, every parameter cell is blanked but the rows are kept.
                if (null == part) {
                    row.Cells[colDencity.Index].Value = null;
                    row.Cells[colCofficient.Index].Value = null;
                    row.Cells[colCurrent.Index].Value = null;
                    row.Cells[colPlatingTime.Index].Value = null;
                    row.Cells[colProtCurr.Index].Value = null;
                    row.Cells[colStartTime.Index].Value = null;
                    row.Cells[colStartCurr.Index].Value = null;
                    row.Cells[colBufferTime.Index].Value = null;
                    row.Cells[colBufferCurr.Index].Value = null;
                } else {
                    PartTankType tanktype = row.Tag as PartTankType;
                    ShowCell(part.Part, row, tanktype, colDencity);
                    ShowCell(part.Part, row, tanktype, colCofficient);
                    // The current column is handled inline rather than by ShowCell because a
                    // CalcQty parameter is multiplied by the quantity. For example, a LocalValue
                    // of 2.5 with a quantity of 4 shows 10 followed by the unit.
                    PartParamConfig cfg = tanktype.GetParamCfgByName(colCurrent.Tag as string);
                    PartParamData pdata = null == cfg ? null : part.Part.GetPartParamByParamID(cfg.ID);
                    DataGridViewCell cell = row.Cells[colCurrent.Index];
                    if (null == pdata) {
                        cell.Value = null;
                        cell.Style.BackColor = Color.LightBlue;
                    } else if (!pdata.Config.CalcQty) {
                        cell.Value = string.Format("{0}{1}", pdata.LocalValue, pdata.Config.Unit);
                        cell.Tag = pdata;
                    } else {
                        cell.Value = string.Format("{0}{1}",pdata.LocalValue * qty, pdata.Config.Unit);
                        cell.Tag = pdata;
                    }
                    ShowCell(part.Part, row, tanktype, colPlatingTime);
                    ShowCell(part.Part, row, tanktype, colProtCurr);
                    ShowCell(part.Part, row, tanktype, colStartTime);
                    ShowCell(part.Part, row, tanktype, colStartCurr);
                    ShowCell(part.Part, row, tanktype, colBufferTime);
                    ShowCell(part.Part, row, tanktype, colBufferCurr);
                    row.Tag = tanktype;
                }
            }
        }
        /// <summary>
        /// 显示参数单元格
        /// </summary>
        public void ShowCell(PartNoData part, DataGridViewRow row, PartTankType tanktype, DataGridViewColumn col) {
            // The column Tag names the parameter, the tank type maps that name to a config, and
            // the config ID selects the part's value. If either lookup misses, the cell is emptied
            // and painted light blue.
            DataGridViewCell cell = row.Cells[col.Index];
            string caption = col.HeaderText;
            string colName = col.Tag as string;
            PartParamConfig cfg = tanktype.GetParamCfgByName(colName);
            PartParamData pdata = null == cfg ? null : part.GetPartParamByParamID(cfg.ID);
            if (null == pdata) {
                cell.Value = null;
                cell.Style.BackColor = Color.LightBlue;
            } else {
                cell.Value = pdata.LocalValue;
                cell.Tag = pdata;
            }
        }

        #region 生产料投入=========================================================
        /// <summary>
        /// The tank the form acts on. Only ShowFiebarNo assigns it; CheckInput, btnPut,
        /// btnClearFiebar and NeedRefresh read it.
        /// </summary>
        private TankData _currTank;
        private void ShowFiebarNo(TankData tank) {
            _currTank = tank;
            if (null == tank || null == tank.Fiebar) {
                txtFiebarNo.ReadOnly = false;
                btnClearFiebar.Enabled = false;
                txtFiebarNo.Text = "";
            } else {
                btnClearFiebar.Enabled = true;
                txtFiebarNo.Text = tank.Fiebar.FiebarNo.ToString();
                // A fiebar number can be typed only while the tank has no fiebar or its number is
                // 0; a positive number locks the box.
                txtFiebarNo.ReadOnly = tank.Fiebar.FiebarNo > 0;
            }
        }

        /// <summary>
        /// Also called by tmRefresh_Tick with null arguments, so it works from the combobox
        /// selection alone. Exceptions are only logged.
        /// </summary>
        private void cmbTank_SelectedIndexChanged(object sender, EventArgs e){
            try{
                TankData cfg = cmbTank.SelectedItem as TankData;
                if (null == cfg) return;
                ShowTank(cfg,true);
            } catch (Exception ex) {
                logger.Debug(ex.ToString());
            }
        }

        private TankData _LockTank = null;
        private void ShowTank(TankData cfg,bool forceChange) {
            // Reads the tank through LineMgr.GetTank by Index instead of using the combobox item.
            TankData tank = LineMgr.GetTank(cfg.Index);
            ShowFiebarNo(tank);
            // SelectPart fills the part fields before the lock check, so they change even when the
            // rest is skipped.
            if (null != tank.Fiebar) SelectPart(tank.Fiebar.PLCPart);
            if (_LockSelect && _LockTank != tank) return;
            if (null != tank.Fiebar) {
                txtPart.Tag = tank.Fiebar.PLCPart;
                txtPart.Text = string.Format("{0}-{1}", tank.Fiebar.PartIndex, tank.Fiebar.PartNo);
                // For an EmptyBar fiebar the quantity is set to "1" and the checkbox is left as it
                // is; any other status unchecks it and shows the fiebar's Qty.
                if (tank.Fiebar.Status == FiebarStats.EmptyBar) {
                    SetQtyText(cmbQty, "1");
                } else {
                    chbEmptyBar.Checked = false;
                    SetQtyText(cmbQty, tank.Fiebar.Qty.ToString());
                }
                PLCPartNo plcpart = txtPart.Tag as PLCPartNo;
                if (plcpart == null) plcpart = tank.Fiebar.PLCPart;
                RefreshParamGrid(grdParams, cmbQty, plcpart, chbEmptyBar.Checked);
            } else {
                // A tank without a fiebar keeps whatever part is already shown and resets only the
                // quantity.
                SetQtyText(cmbQty, "1");
            }
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure shows a message and returns false. A
        /// tank selection is required first, and that selection is what sets _currTank for
        /// btnPut_Click.
        /// </summary>
        private bool CheckInput() {
            if (null == cmbTank.SelectedItem) {
                MessageBox.Show("请输入投料槽位");
                cmbTank.Focus();
                return false;
            } else {
                TankData tank = cmbTank.SelectedItem as TankData;
                if (null!= tank) {
                    int tankIndex = tank.Index;
                    // Loading is refused while any trolley positioned at this tank index is moving
                    // up or down.
                    foreach (TrolleyDev trolley in DevMgr.Trolley.Devs) {
                        if (tankIndex == trolley.CurrPos) {
                            if (trolley.CurrAction == TrolleyAction.Down || trolley.CurrAction == TrolleyAction.Up) {
                                MessageBox.Show("天车正在升降,请勿投料。");
                                return false;
                            }
                        }
                    }
                }
                int fiebarNo = 0;
                if (!string.IsNullOrEmpty(txtFiebarNo.Text)) {
                    if (!int.TryParse(txtFiebarNo.Text, out fiebarNo)) {
                        MessageBox.Show("飞靶号必须是数字");
                        txtFiebarNo.Focus();
                        return false;
                    }
                }
                // An empty box means number 0, which skips the duplicate check. The current tank
                // is excluded, so its own fiebar number can be entered again. A negative number or
                // one above 65535 passes here, and btnPut's ushort parse then turns it into 0.
                if (fiebarNo > 0) {
                    foreach (TankData tankx in LineMgr.Tanks) {
                        if (_currTank == tankx) continue;
                        if (null!=tankx.Fiebar && tankx.Fiebar.FiebarNo == fiebarNo) {
                            MessageBox.Show(string.Format("飞靶[{0}]当前正在槽位[{1}-{2}]中",fiebarNo,tankx.Index,tankx.Name));
                            return false;
                        }
                    }
                }
                PLCPartNo plcpart = txtPart.Tag as PLCPartNo;
                if (null == plcpart) {
                    MessageBox.Show("请选择飞靶料号");
                    return false;
                }
                int qty = 0;
                if (!int.TryParse(cmbQty.Text, out qty)) {
                    MessageBox.Show("请输入挂数");
                    cmbQty.Focus();
                    return false;
                }
                // The quantity must be an integer even for an empty bar; only a non-empty load
                // requires it to be above 0.
                if (!chbEmptyBar.Checked && qty <= 0) {
                    MessageBox.Show("非空靶挂数必须大于0");
                    cmbQty.Focus();
                    return false;
                }
                return true;
            }
        }

        private void btnPut_Click(object sender, EventArgs e) {
            try {
                if (!CheckInput()) return;
                ushort fiebarNo;
                if (!ushort.TryParse(txtFiebarNo.Text, out fiebarNo)) fiebarNo = 0;
                FiebarData Fiebar = fiebarNo == 0 ? null : FiebarMgr.GetFiebar(fiebarNo);
                PLCPartNo plcpart = txtPart.Tag as PLCPartNo;
                // A quantity above 65535 makes ushort.Parse throw an OverflowException, which the
                // catch below shows to the user.
                ushort qty = chbEmptyBar.Checked ? (ushort)0 : ushort.Parse(cmbQty.Text);
                // DoLoad, WriteLoadData and SaveLoadLog run in this order. An exception at any
                // step skips the later ones.
                FiebarMgr.DoLoad(_currTank, fiebarNo, plcpart, qty, "");
                LoadFormFunc.WriteLoadData(fiebarNo, true, plcpart, qty,_currTank.Index);
                string msg = string.Format("用户[{0}]在槽位[{1}-{2}]投入飞靶[{3}],料号[{4}]挂数[{5}]",CurrUser,_currTank.Index,_currTank.Name,fiebarNo,null==plcpart?"":string.Format("{0}-{1}",plcpart.Index,plcpart.Part.PartNo),qty);
                DataMgr.SaveLoadLog(_currTank,fiebarNo,plcpart,qty,msg,CurrUser);
            } catch (Exception ex) {
                logger.Debug(ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }

        private void btnClearFiebar_Click(object sender, EventArgs e) {
            try {
                if(null==_currTank) {
                    btnClearFiebar.Enabled = false;
                    return;
                }
                if(null==_currTank.Fiebar) {
                    MessageBox.Show(string.Format("槽位[{0}-{1}]当前无飞靶",_currTank.Index,_currTank.Name));
                    return;
                }
                if (MessageBox.Show(string.Format("确实要清除槽位[{0}-{1}]当前飞靶[{2}]吗",_currTank.Index,_currTank.Name,_currTank.Fiebar.FiebarNo), "提示", MessageBoxButtons.YesNo) != DialogResult.Yes) return;
                string msg = string.Format("用户[{0}]清除槽位[{1}-{2}]当前飞靶[{3}]",CurrUser,_currTank.Index,_currTank.Name,_currTank.Fiebar.FiebarNo);
                // Clearing writes fiebar 0, no part and quantity 0 to the tank, then logs the
                // message built before the write.
                LoadFormFunc.WriteLoadData(0, true, null, 0, _currTank.Index);
                DataMgr.SaveLoadLog(_currTank,0,null,0,msg,CurrUser);
            } catch (Exception ex) {
                logger.Debug(ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }

        private void tmRefresh_Tick(object sender, EventArgs e) {
            if (NeedRefresh()) {
                cmbTank_SelectedIndexChanged(null, null);
            }
            if (clickinterval > 0) {
                clickinterval++;
                if (clickinterval > 3) {
                    clickinterval = 0;
                    btnPut.Enabled = true;
                }
            }
        }
        private TankData _priorTank;
        private string _priorPartA;
        private int _priorQtyA;
        private string _priorBatchA;
        private FiebarData _priorFiebar;
        /// <summary>
        /// Compares the tank, then its fiebar, then PartNo, Qty and BatchNo. Each branch updates
        /// only its own snapshot before returning true. Switching to a loaded tank whose fields
        /// differ therefore triggers redisplays on three consecutive ticks.
        /// </summary>
        private bool NeedRefresh() {
            if (_priorTank != _currTank) {
                _priorTank = _currTank;
                return true;
            } else if (null == _currTank) return false;
            else if (_priorFiebar != _currTank.Fiebar) {
                _priorFiebar = _currTank.Fiebar;
                return true;
            } else if (null == _currTank.Fiebar) return false;
            else if (_currTank.Fiebar.PartNo != _priorPartA || _currTank.Fiebar.Qty != _priorQtyA || _currTank.Fiebar.BatchNo != _priorBatchA) {
                _priorPartA = _currTank.Fiebar.PartNo;
                _priorQtyA = _currTank.Fiebar.Qty;
                _priorBatchA = _currTank.Fiebar.BatchNo;
                return true;
            } else return false;
        }
        #endregion

        private void cmbQty_SelectedIndexChanged(object sender, EventArgs e) {

        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the components container, which owns tmRefresh and both grids.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// tmRefresh is created enabled with a 1000 ms interval. KeyPreview is set, so Escape in
        /// any control reaches FormLoad_KeyDown.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormABSLoad));
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            this.cmbTank = new ComboBox();
            this.btnFilter = new Button();
            this.txtPartName = new TextBox();
            this.label3 = new Label();
            this.cmbQty = new ComboBox();
            this.label2 = new Label();
            this.txtPart = new TextBox();
            this.label1 = new Label();
            this.btnPartConfig = new Button();
            this.colPart = new DataGridViewTextBoxColumn();
            this.colPartIndex = new DataGridViewTextBoxColumn();
            this.btnClearFiebar = new Button();
            this.txtFiebarNo = new TextBox();
            this.label7 = new Label();
            this.btnPut = new Button();
            this.grdParts = new PlatingGrid(this.components);
            this.tmRefresh = new Timer(this.components);
            this.txtFlow = new TextBox();
            this.label8 = new Label();
            this.txtPlatingArea = new TextBox();
            this.label4 = new Label();
            this.txtSurfaceArea = new TextBox();
            this.label5 = new Label();
            this.grdParams = new PlatingGrid(this.components);
            this.colSeq = new DataGridViewTextBoxColumn();
            this.colTankName = new DataGridViewTextBoxColumn();
            this.colDencity = new DataGridViewTextBoxColumn();
            this.colCofficient = new DataGridViewTextBoxColumn();
            this.colCurrent = new DataGridViewTextBoxColumn();
            this.colPlatingTime = new DataGridViewTextBoxColumn();
            this.colProtCurr = new DataGridViewTextBoxColumn();
            this.colStartTime = new DataGridViewTextBoxColumn();
            this.colStartCurr = new DataGridViewTextBoxColumn();
            this.colBufferTime = new DataGridViewTextBoxColumn();
            this.colBufferCurr = new DataGridViewTextBoxColumn();
            this.chbEmptyBar = new CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.grdParts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdParams)).BeginInit();
            this.SuspendLayout();
            // 
            // cmbTank
            // 
            this.cmbTank.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.cmbTank.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.cmbTank.FormattingEnabled = true;
            this.cmbTank.Location = new Point(247, 11);
            this.cmbTank.Name = "cmbTank";
            this.cmbTank.Size = new Size(121, 20);
            this.cmbTank.TabIndex = 149;
            this.cmbTank.SelectedIndexChanged += new EventHandler(this.cmbTank_SelectedIndexChanged);
            // 
            // btnFilter
            // 
            this.btnFilter.Location = new Point(149, 11);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new Size(52, 28);
            this.btnFilter.TabIndex = 148;
            this.btnFilter.Text = "过滤";
            this.btnFilter.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnFilter.UseVisualStyleBackColor = true;
            this.btnFilter.Click += new EventHandler(this.btnFilter_Click);
            // 
            // txtPartName
            // 
            this.txtPartName.Location = new Point(9, 15);
            this.txtPartName.Name = "txtPartName";
            this.txtPartName.Size = new Size(139, 21);
            this.txtPartName.TabIndex = 147;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(535, 50);
            this.label3.Name = "label3";
            this.label3.Size = new Size(29, 12);
            this.label3.TabIndex = 87;
            this.label3.Text = "片数";
            // 
            // cmbQty
            // 
            this.cmbQty.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.cmbQty.FormattingEnabled = true;
            this.cmbQty.Location = new Point(573, 47);
            this.cmbQty.Name = "cmbQty";
            this.cmbQty.Size = new Size(62, 20);
            this.cmbQty.TabIndex = 86;
            this.cmbQty.SelectedIndexChanged += new EventHandler(this.cmbQty_SelectedIndexChanged);
            this.cmbQty.TextChanged += new EventHandler(this.cmbQtyA_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(323, 50);
            this.label2.Name = "label2";
            this.label2.Size = new Size(29, 12);
            this.label2.TabIndex = 85;
            this.label2.Text = "料号";
            // 
            // txtPart
            // 
            this.txtPart.Location = new Point(354, 46);
            this.txtPart.Name = "txtPart";
            this.txtPart.ReadOnly = true;
            this.txtPart.Size = new Size(166, 21);
            this.txtPart.TabIndex = 82;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(215, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(29, 12);
            this.label1.TabIndex = 150;
            this.label1.Text = "槽位";
            // 
            // btnPartConfig
            // 
            this.btnPartConfig.Location = new Point(694, 4);
            this.btnPartConfig.Name = "btnPartConfig";
            this.btnPartConfig.Size = new Size(85, 31);
            this.btnPartConfig.TabIndex = 159;
            this.btnPartConfig.Text = "料号设置";
            this.btnPartConfig.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnPartConfig.UseVisualStyleBackColor = true;
            this.btnPartConfig.Click += new EventHandler(this.btnPartConfig_Click);
            // 
            // colPart
            // 
            this.colPart.HeaderText = "料号";
            this.colPart.Name = "colPart";
            this.colPart.ReadOnly = true;
            this.colPart.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colPart.Width = 150;
            // 
            // colPartIndex
            // 
            dataGridViewCellStyle1.BackColor = Color.LightGray;
            this.colPartIndex.DefaultCellStyle = dataGridViewCellStyle1;
            this.colPartIndex.HeaderText = "位置";
            this.colPartIndex.Name = "colPartIndex";
            this.colPartIndex.ReadOnly = true;
            this.colPartIndex.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colPartIndex.Width = 40;
            // 
            // btnClearFiebar
            // 
            this.btnClearFiebar.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnClearFiebar.Location = new Point(454, 8);
            this.btnClearFiebar.Name = "btnClearFiebar";
            this.btnClearFiebar.Size = new Size(63, 24);
            this.btnClearFiebar.TabIndex = 158;
            this.btnClearFiebar.Text = "清除资料";
            this.btnClearFiebar.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnClearFiebar.UseVisualStyleBackColor = true;
            this.btnClearFiebar.Click += new EventHandler(this.btnClearFiebar_Click);
            // 
            // txtFiebarNo
            // 
            this.txtFiebarNo.Location = new Point(404, 10);
            this.txtFiebarNo.Name = "txtFiebarNo";
            this.txtFiebarNo.Size = new Size(48, 21);
            this.txtFiebarNo.TabIndex = 157;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(372, 15);
            this.label7.Name = "label7";
            this.label7.Size = new Size(29, 12);
            this.label7.TabIndex = 156;
            this.label7.Text = "靶号";
            // 
            // btnPut
            // 
            this.btnPut.Image = ((Image)(resources.GetObject("btnPut.Image")));
            this.btnPut.Location = new Point(561, 3);
            this.btnPut.Name = "btnPut";
            this.btnPut.Size = new Size(89, 31);
            this.btnPut.TabIndex = 155;
            this.btnPut.Text = "确定投入";
            this.btnPut.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnPut.UseVisualStyleBackColor = true;
            this.btnPut.Click += new EventHandler(this.btnPut_Click);
            // 
            // grdParts
            // 
            this.grdParts.AllowUserToAddRows = false;
            this.grdParts.AllowUserToDeleteRows = false;
            this.grdParts.AllowUserToResizeRows = false;
            this.grdParts.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.grdParts.BackgroundColor = Color.FromArgb(192, 192, 255);
            this.grdParts.CellHeight = 25;
            this.grdParts.ColumnDeep = 1;
            this.grdParts.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdParts.Columns.AddRange(new DataGridViewColumn[] {
            this.colPartIndex,
            this.colPart});
            this.grdParts.ColumnTreeView = null;
            this.grdParts.Location = new Point(5, 42);
            this.grdParts.MergeColumnNames = ((List<string>)(resources.GetObject("grdParts.MergeColumnNames")));
            this.grdParts.MultiSelect = false;
            this.grdParts.Name = "grdParts";
            this.grdParts.RefreshAtHscroll = true;
            this.grdParts.RowHeadersVisible = false;
            this.grdParts.RowTemplate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            this.grdParts.RowTemplate.Height = 23;
            this.grdParts.Size = new Size(218, 361);
            this.grdParts.TabIndex = 146;
            this.grdParts.CellDoubleClick += new DataGridViewCellEventHandler(this.grdParts_CellDoubleClick);
            // 
            // tmRefresh
            // 
            this.tmRefresh.Enabled = true;
            this.tmRefresh.Interval = 1000;
            this.tmRefresh.Tick += new EventHandler(this.tmRefresh_Tick);
            // 
            // txtFlow
            // 
            this.txtFlow.Location = new Point(547, 82);
            this.txtFlow.Name = "txtFlow";
            this.txtFlow.ReadOnly = true;
            this.txtFlow.Size = new Size(103, 21);
            this.txtFlow.TabIndex = 148;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(500, 86);
            this.label8.Name = "label8";
            this.label8.Size = new Size(29, 12);
            this.label8.TabIndex = 149;
            this.label8.Text = "流程";
            // 
            // txtPlatingArea
            // 
            this.txtPlatingArea.Location = new Point(298, 82);
            this.txtPlatingArea.Name = "txtPlatingArea";
            this.txtPlatingArea.ReadOnly = true;
            this.txtPlatingArea.Size = new Size(59, 21);
            this.txtPlatingArea.TabIndex = 146;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(239, 85);
            this.label4.Name = "label4";
            this.label4.Size = new Size(53, 12);
            this.label4.TabIndex = 147;
            this.label4.Text = "电镀面积";
            // 
            // txtSurfaceArea
            // 
            this.txtSurfaceArea.Location = new Point(417, 82);
            this.txtSurfaceArea.Name = "txtSurfaceArea";
            this.txtSurfaceArea.ReadOnly = true;
            this.txtSurfaceArea.Size = new Size(68, 21);
            this.txtSurfaceArea.TabIndex = 144;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(372, 86);
            this.label5.Name = "label5";
            this.label5.Size = new Size(41, 12);
            this.label5.TabIndex = 145;
            this.label5.Text = "表面积";
            // 
            // grdParams
            // 
            this.grdParams.AllowUserToAddRows = false;
            this.grdParams.AllowUserToDeleteRows = false;
            this.grdParams.AllowUserToResizeRows = false;
            this.grdParams.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.grdParams.BackgroundColor = Color.FromArgb(192, 192, 255);
            this.grdParams.CellHeight = 25;
            this.grdParams.ColumnDeep = 1;
            this.grdParams.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdParams.Columns.AddRange(new DataGridViewColumn[] {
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
            this.grdParams.Location = new Point(227, 109);
            this.grdParams.MergeColumnNames = ((List<string>)(resources.GetObject("grdParams.MergeColumnNames")));
            this.grdParams.Name = "grdParams";
            this.grdParams.RefreshAtHscroll = true;
            this.grdParams.RowHeadersVisible = false;
            this.grdParams.RowTemplate.Height = 23;
            this.grdParams.Size = new Size(607, 294);
            this.grdParams.TabIndex = 135;
            // 
            // colSeq
            // 
            dataGridViewCellStyle2.BackColor = Color.LightBlue;
            this.colSeq.DefaultCellStyle = dataGridViewCellStyle2;
            this.colSeq.HeaderText = "";
            this.colSeq.Name = "colSeq";
            this.colSeq.ReadOnly = true;
            this.colSeq.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colSeq.Width = 40;
            // 
            // colTankName
            // 
            dataGridViewCellStyle3.BackColor = Color.LightBlue;
            this.colTankName.DefaultCellStyle = dataGridViewCellStyle3;
            this.colTankName.HeaderText = "槽站名称";
            this.colTankName.Name = "colTankName";
            this.colTankName.ReadOnly = true;
            this.colTankName.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colTankName.Width = 80;
            // 
            // colDencity
            // 
            this.colDencity.HeaderText = "电流密度(ASD)";
            this.colDencity.Name = "colDencity";
            this.colDencity.ReadOnly = true;
            this.colDencity.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colDencity.Width = 60;
            // 
            // colCofficient
            // 
            this.colCofficient.HeaderText = "电流系数";
            this.colCofficient.Name = "colCofficient";
            this.colCofficient.ReadOnly = true;
            this.colCofficient.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colCofficient.Width = 50;
            // 
            // colCurrent
            // 
            dataGridViewCellStyle4.BackColor = Color.LightGray;
            this.colCurrent.DefaultCellStyle = dataGridViewCellStyle4;
            this.colCurrent.HeaderText = "电流电压";
            this.colCurrent.Name = "colCurrent";
            this.colCurrent.ReadOnly = true;
            this.colCurrent.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colCurrent.Width = 50;
            // 
            // colPlatingTime
            // 
            this.colPlatingTime.HeaderText = "电镀时间(秒)";
            this.colPlatingTime.Name = "colPlatingTime";
            this.colPlatingTime.ReadOnly = true;
            this.colPlatingTime.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colPlatingTime.Width = 50;
            // 
            // colProtCurr
            // 
            this.colProtCurr.HeaderText = "保护电流(A)";
            this.colProtCurr.Name = "colProtCurr";
            this.colProtCurr.ReadOnly = true;
            this.colProtCurr.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colProtCurr.Width = 50;
            // 
            // colStartTime
            // 
            this.colStartTime.HeaderText = "启动时间(秒)";
            this.colStartTime.Name = "colStartTime";
            this.colStartTime.ReadOnly = true;
            this.colStartTime.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colStartTime.Width = 50;
            // 
            // colStartCurr
            // 
            this.colStartCurr.HeaderText = "启动电流(%)";
            this.colStartCurr.Name = "colStartCurr";
            this.colStartCurr.ReadOnly = true;
            this.colStartCurr.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colStartCurr.Width = 50;
            // 
            // colBufferTime
            // 
            this.colBufferTime.HeaderText = "缓冲时间(秒)";
            this.colBufferTime.Name = "colBufferTime";
            this.colBufferTime.ReadOnly = true;
            this.colBufferTime.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colBufferTime.Width = 50;
            // 
            // colBufferCurr
            // 
            this.colBufferCurr.HeaderText = "缓冲电流(%)";
            this.colBufferCurr.Name = "colBufferCurr";
            this.colBufferCurr.ReadOnly = true;
            this.colBufferCurr.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colBufferCurr.Width = 50;
            // 
            // chbEmptyBar
            // 
            this.chbEmptyBar.AutoSize = true;
            this.chbEmptyBar.BackColor = SystemColors.Control;
            this.chbEmptyBar.Font = new Font("宋体", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.chbEmptyBar.ForeColor = Color.DarkOrange;
            this.chbEmptyBar.Location = new Point(235, 42);
            this.chbEmptyBar.Name = "chbEmptyBar";
            this.chbEmptyBar.Size = new Size(73, 25);
            this.chbEmptyBar.TabIndex = 160;
            this.chbEmptyBar.Text = "空靶";
            this.chbEmptyBar.UseVisualStyleBackColor = false;
            this.chbEmptyBar.Click += new EventHandler(this.chbEmptyBar_Click);
            // 
            // FormABSLoad
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(840, 407);
            this.Controls.Add(this.grdParams);
            this.Controls.Add(this.txtFlow);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.chbEmptyBar);
            this.Controls.Add(this.txtPlatingArea);
            this.Controls.Add(this.cmbTank);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btnFilter);
            this.Controls.Add(this.txtSurfaceArea);
            this.Controls.Add(this.txtPartName);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnPartConfig);
            this.Controls.Add(this.btnClearFiebar);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtFiebarNo);
            this.Controls.Add(this.cmbQty);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txtPart);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnPut);
            this.Controls.Add(this.grdParts);
            this.KeyPreview = true;
            this.Name = "FormLoad";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "生产料号投入";
            this.FormClosed += new FormClosedEventHandler(this.FormLoad_FormClosed);
            this.Load += new EventHandler(this.FormLoad_Load);
            this.KeyDown += new KeyEventHandler(this.FormLoad_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.grdParts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdParams)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private ComboBox cmbTank;
        private Button btnFilter;
        private TextBox txtPartName;
        private Label label3;
        private ComboBox cmbQty;
        private Label label2;
        private TextBox txtPart;
        private Label label1;
        private Button btnPartConfig;
        private DataGridViewTextBoxColumn colPart;
        private DataGridViewTextBoxColumn colPartIndex;
        private Button btnClearFiebar;
        private TextBox txtFiebarNo;
        private Label label7;
        private Button btnPut;
        private PlatingGrid grdParts;
        private Timer tmRefresh;
        private PlatingGrid grdParams;
        private TextBox txtPlatingArea;
        private Label label4;
        private TextBox txtSurfaceArea;
        private Label label5;
        private TextBox txtFlow;
        private Label label8;
        private CheckBox chbEmptyBar;
        private DataGridViewTextBoxColumn colSeq;
        private DataGridViewTextBoxColumn colTankName;
        /// <summary>
        /// The Tag of each column from colDencity through colBufferCurr is assigned in
        /// ShowParamGrid, not here, so the designer code alone leaves these columns without
        /// parameter names.
        /// </summary>
        private DataGridViewTextBoxColumn colDencity;
        private DataGridViewTextBoxColumn colCofficient;
        private DataGridViewTextBoxColumn colCurrent;
        private DataGridViewTextBoxColumn colPlatingTime;
        private DataGridViewTextBoxColumn colProtCurr;
        private DataGridViewTextBoxColumn colStartTime;
        private DataGridViewTextBoxColumn colStartCurr;
        private DataGridViewTextBoxColumn colBufferTime;
        private DataGridViewTextBoxColumn colBufferCurr;
        #endregion
    }
}
