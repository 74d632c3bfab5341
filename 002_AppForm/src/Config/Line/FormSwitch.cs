/*
 * Lists every switch device of one configured device type in a grid and lets the user pulse a PLC
 * bit by clicking a status cell. ShowForm looks up the device type named by the menu config,
 * builds one row per device and one column per image or link status setting, and puts the type's
 * PLC block into realtime reading after backing up its previous settings. A 300 ms timer then
 * hides expired result messages and redraws the status cells from the devices' boolean properties.
 * Closing the form hands the backup back to restore the PLC block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using AppComm.Config;
using AppData.Dev;
using AppData.Line;
using ClientUtil.Comm;
using PlatingComponent;
using System.Windows.Forms;
using System.Reflection;
using AppComm.Display;

namespace AppForm.Config.Line
{
    public class FormSwitch : Form
    {
        /// <summary>
        /// Settings returned by SetDevicePLCBlockRealtime in ShowForm, kept so
        /// FormSwitch_FormClosed can restore them.
        /// </summary>
        private DictionaryEx<string, object> _BackupCfgs;
        /// <summary>
        /// Moment after which the timer hides laMessage; it is only checked while _ShowMsg is true.
        /// </summary>
        private DateTime _MsgKeepTime = DateTime.Now;
        private bool _ShowMsg = false;
        /// <summary>
        /// Device type picked by the "switchdev" config value; its Devs become rows and its
        /// StatusCfgs become columns.
        /// </summary>
        private SwitchDeviceType _devType;
        private string _CurrUser;
        private bool _IsFront;

        private PlatingGrid grdItems;
        private Timer tmRefresh;
        private TextBox txtHelp;
        private Label label6;
        private Label laMessage;
        private DataGridViewTextBoxColumn colSeq;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewImageColumn colStatus;
        private DataGridViewButtonColumn colAuto;
        private DataGridViewButtonColumn colManual;
        private IContainer components = null;

        public FormSwitch()
        {
            InitializeComponent();
        }

        public string CurrUser
        {
            get { return _CurrUser; }
            set { _CurrUser = value; }
        }

        public bool IsFront
        {
            get { return _IsFront; }
            set { _IsFront = value; }
        }

        private void FormSwitch_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Order matters here: the type check comes before any backup is taken, the grid is built
        /// before the first refresh, and realtime reading is set before the timer starts.
        /// </summary>
        public void ShowForm(object sender, MenuFuncConfig cfg, DictionaryEx<string, object> args)
        {
            this.Text = cfg.Desc;
            this.txtHelp.Text = cfg.CfgArgs.GetStrValue("help");
            String devtype = cfg.CfgArgs.GetStrValue("switchdev");
            // The configured name is lower-cased before it is used as the SwitchDevs key.
            _devType = DevMgr.SwitchDevs[devtype.ToLower()];
            if(_devType == null || _devType.PLCBlock == null)
            {
                MessageBox.Show(String.Format("开关设备类型[{0}]配置错误", devtype));
                this.Close();
                return;
            }
            InitSwitchGrid(grdItems, _devType);

            // The backup is taken before Realtime and ReadCount are overwritten, so closing the
            // form can put back the earlier values.
            _BackupCfgs = LineCfgComm.SetDevicePLCBlockRealtime(_devType);
            _devType.PLCBlock.Realtime = true;
            _devType.PLCBlock.ReadCount = 2;

            // The handlers are attached only after the device type check has passed.
            grdItems.CellContentClick += new DataGridViewCellEventHandler(grdItems_CellContentClick);
            grdItems.CellMouseEnter += new DataGridViewCellEventHandler(grdItems_CellMouseEnter);
            grdItems.CellMouseLeave += new DataGridViewCellEventHandler(grdItems_CellMouseLeave);

            // One refresh fills the cells now, so the grid is not blank until the first timer
            // tick.
            RefreshSwitchGrid(grdItems);

            tmRefresh.Enabled = true;

            // "showdlgform" opens the form modally, and ShowDialog blocks until it closes; any
            // other action opens it modeless and returns at once.
            if (cfg.Action == "showdlgform")
                this.ShowDialog();
            else
                this.Show();
        }

        private void FormSwitch_FormClosed(object sender, FormClosedEventArgs e)
        {
            // This is the same test as ShowForm's failure path: when it fails no backup was taken,
            // so there is nothing to restore.
            if (_devType == null || _devType.PLCBlock == null) return;
            LineCfgComm.RestoreDevicePLCBlockCfg(_devType, _BackupCfgs);
        }

        /// <summary>
        /// Only columns tagged with a clickable status config react to a click. The column's
        /// BlockSubItem turns the row device's Index into a PLC address and bit, which TrigBit
        /// receives along with the status Name.
        /// </summary>
        private void grdItems_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0) return;
            DataGridViewColumn col = grdItems.Columns[e.ColumnIndex];

            SwitchDevStatusConfig configStatus = col.Tag as SwitchDevStatusConfig;
            if (configStatus == null || !configStatus.CanClick) return;
            DataGridViewRow row = grdItems.Rows[e.RowIndex];
            SwitchDev dev = row.Tag as SwitchDev;

            if (_devType.PLCBlock == null) return;

            String addr = null;
            int bit = 0;
            // If the index cannot be mapped, nothing is written and no message is shown.
            if (!configStatus.BlockSubItem.GetBitAddr(dev.Index, out addr, out bit)) return;
            bool isSucc = _devType.PLCBlock.PLC.TrigBit(configStatus.Name, addr, bit, false, 1000);

            // The message is kept for one second, and the timer hides it on the first tick after
            // that, so it can stay up to about 300 ms longer.
            ShowMsg(isSucc, isSucc ? "写入PLC成功" : "写入PLC失败", 1);
        }

        /// <summary>
        /// Enter and leave use the same test, so the cursor switches to a hand and back only over
        /// clickable image columns.
        /// </summary>
        private void grdItems_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0) return;
            DataGridViewColumn col = grdItems.Columns[e.ColumnIndex];

            SwitchDevStatusConfig configStatus = col.Tag as SwitchDevStatusConfig;
            if (configStatus == null || !configStatus.CanClick || configStatus.ColType != "image") return;

            this.grdItems.Cursor = Cursors.Hand;
        }

        private void grdItems_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0) return;
            DataGridViewColumn col = grdItems.Columns[e.ColumnIndex];

            SwitchDevStatusConfig configStatus = col.Tag as SwitchDevStatusConfig;
            if (configStatus == null || !configStatus.CanClick || configStatus.ColType != "image") return;

            this.grdItems.Cursor = Cursors.Default;
        }

        /// <summary>
        /// This fires even when the grid has focus, because InitializeComponent sets KeyPreview to
        /// true.
        /// </summary>
        private void FormSwitch_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }

        private void tmRefresh_Tick(object sender, EventArgs e)
        {
            if (_ShowMsg && DateTime.Now > _MsgKeepTime)
            {
                _ShowMsg = false;
                this.laMessage.Visible = false;
            }
            RefreshSwitchGrid(grdItems);
        }

        /// <summary>
        /// keepTime is in seconds: a call at 10:00:00.2 with keepTime 1 sets the expiry to
        /// 10:00:01.2.
        /// </summary>
        private void ShowMsg(bool succ, string msg, double keepTime)
        {
            this.laMessage.Text = msg;
            this.laMessage.ForeColor = succ ? Color.Green : Color.Red;
            this.laMessage.Visible = true;
            _MsgKeepTime = DateTime.Now.AddSeconds(keepTime);
            _ShowMsg = true;
        }

        /// <summary>
        /// Clears the designer's columns and adds two fixed text columns, "colIndex" and "colName".
        /// It then adds one column for each image or link status and skips any other ColType. The
        /// rows are tagged with their device and the grid with the device type.
        /// </summary>
        private void InitSwitchGrid(PlatingGrid grid, SwitchDeviceType devType)
        {
            grid.Columns.Clear();
            TreeView column = new TreeView();

            //添加基础列
            grid.AddColumn("序号", "colIndex", true, 60);
            TreeNode node = new TreeNode("序号");
            column.Nodes.Add(node);
            DataGridViewColumn dgCol = grid.Columns[grid.Columns.Count - 1];
            dgCol.DefaultCellStyle.BackColor = Color.LightBlue;

            grid.AddColumn("按钮", "colName", true, 150);
            node = new TreeNode("按钮");
            column.Nodes.Add(node);
            dgCol = grid.Columns[grid.Columns.Count - 1];
            dgCol.DefaultCellStyle.BackColor = Color.LightBlue;

            //根据定义添加列
            String colName;
            foreach (SwitchDevStatusConfig status in devType.StatusCfgs)
            {
                // The name is numbered from the current column count, so with the two fixed
                // columns the first status column is "col3"; a skipped status does not use up a
                // number.
                colName = "col" + (grid.Columns.Count + 1).ToString();

                if (status.ColType == "image")
                {
                    dgCol = new DataGridViewImageColumn();
                    ((DataGridViewImageColumn)dgCol).ImageLayout = DataGridViewImageCellLayout.Stretch;
                    dgCol.DefaultCellStyle.NullValue = null;
                }
                else if (status.ColType == "link")
                {
                    dgCol = new DataGridViewLinkColumn();
                    dgCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
                else
                {
                    continue;
                }

                dgCol.HeaderText = status.Desc;
                dgCol.Name = colName;
                dgCol.ReadOnly = true;
                dgCol.Width = 60;
                grid.Columns.Add(dgCol);
                // The click, hover and refresh handlers all find the status config through this
                // Tag; untagged columns are ignored by them.
                dgCol.Tag = status;
            }

            grid.ColumnTreeView = new TreeView[] { column };
            grid.ColumnDeep = 1;
            grid.ColumnHeadersHeight = 20;
            grid.SetDefalutProperty(20);

            DataGridViewRow dgRow;
            foreach (BaseDev dev in devType.Devs)
            {
                grid.Rows.Add();
                dgRow = grid.Rows[grid.Rows.Count - 1];
                dgRow.Cells["colIndex"].Value = dev.Index;
                dgRow.Cells["colName"].Value = dev.Title;
                dgRow.Tag = dev;
            }

            grid.Tag = devType;
        }

        /// <summary>
        /// Only status-tagged columns are updated; the index and name cells stay as InitSwitchGrid
        /// set them.
        /// </summary>
        private void RefreshSwitchGrid(PlatingGrid grid)
        {
            PropertyInfo pInfo;
            SwitchDev dev;
            SwitchDevStatusConfig status;
            DataGridViewCell gridCell;
            foreach (DataGridViewRow dgRow in grid.Rows)
            {
                dev = dgRow.Tag as SwitchDev;

                foreach (DataGridViewColumn col in grid.Columns)
                {
                    status = col.Tag as SwitchDevStatusConfig;
                    if (status == null)
                    {
                        continue;
                    }

                    gridCell = dgRow.Cells[col.Index];

                    if (status.ColType == "image")
                    {
                        // The status config names a device property that is read by reflection; a
                        // property that is missing or not bool leaves the cell unchanged.
                        pInfo = dev.GetType().GetProperty(status.Property);
                        if (pInfo == null || pInfo.PropertyType != typeof(bool))
                        {
                            continue;
                        }

                        bool value = (bool)pInfo.GetValue(dev, null);
                        String img = value ? status.OnImage : status.OffImage;
                        // The cell Tag caches the last image name, so the image file is loaded
                        // only when the state flips; for example, true with Tag already equal to
                        // OnImage does nothing.
                        if (gridCell.Tag == null || gridCell.Tag.ToString() != img)
                        {
                            gridCell.Value = ThemeMgr.GetImageFile(img);
                            gridCell.Tag = img;
                            // The tooltip offers the opposite of the current state, so a device
                            // that is on reads as being turned off.
                            if (status.CanClick) gridCell.ToolTipText = String.Format("点击将[{0}]{1}设置为{2}", dev.Title, status.Desc, value ? "关闭" : "开启");
                        }
                    }
                    else
                    {
                        // Link cells are written only when Refresh is false, and only if the text
                        // differs from the current value.
                        if (!status.Refresh)
                        {
                            if (!status.Text.Equals(gridCell.Value))
                            {
                                gridCell.Value = status.Text;
                                if (status.CanClick) gridCell.ToolTipText = String.Format("点击将[{0}]设置为{1}", dev.Title, status.Text);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Releases the timer and grid held in components before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The five designer columns are removed by Columns.Clear in InitSwitchGrid once ShowForm
        /// runs. The timer is set to 300 ms here but starts disabled; ShowForm turns it on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormSwitch));
            DataGridViewCellStyle seqStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle nameStyle = new DataGridViewCellStyle();
            this.grdItems = new PlatingGrid(this.components);
            this.colSeq = new DataGridViewTextBoxColumn();
            this.colName = new DataGridViewTextBoxColumn();
            this.colStatus = new DataGridViewImageColumn();
            this.colAuto = new DataGridViewButtonColumn();
            this.colManual = new DataGridViewButtonColumn();
            this.tmRefresh = new Timer(this.components);
            this.txtHelp = new TextBox();
            this.label6 = new Label();
            this.laMessage = new Label();
            ((ISupportInitialize)(this.grdItems)).BeginInit();
            this.SuspendLayout();
            // 
            // grdItems
            // 
            this.grdItems.AllowUserToAddRows = false;
            this.grdItems.AllowUserToDeleteRows = false;
            this.grdItems.AllowUserToResizeRows = false;
            this.grdItems.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.grdItems.BackgroundColor = Color.FromArgb(192, 192, 255);
            this.grdItems.CellHeight = 25;
            this.grdItems.ColumnDeep = 1;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = SystemColors.Control;
            headerStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.grdItems.ColumnHeadersDefaultCellStyle = headerStyle;
            this.grdItems.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdItems.Columns.AddRange(new DataGridViewColumn[] {
            this.colSeq,
            this.colName,
            this.colStatus,
            this.colAuto,
            this.colManual});
            this.grdItems.ColumnTreeView = null;
            this.grdItems.Location = new Point(5, 7);
            this.grdItems.MergeColumnNames = ((List<string>)(resources.GetObject("grdItems.MergeColumnNames")));
            this.grdItems.Name = "grdItems";
            this.grdItems.RefreshAtHscroll = true;
            this.grdItems.RowHeadersVisible = false;
            this.grdItems.RowTemplate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            this.grdItems.RowTemplate.Height = 23;
            this.grdItems.Size = new Size(413, 414);
            this.grdItems.TabIndex = 103;
            // 
            // colSeq
            // 
            seqStyle.BackColor = Color.LightBlue;
            this.colSeq.DefaultCellStyle = seqStyle;
            this.colSeq.HeaderText = "序号";
            this.colSeq.Name = "colSeq";
            this.colSeq.ReadOnly = true;
            this.colSeq.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colSeq.Width = 60;
            // 
            // colName
            // 
            nameStyle.BackColor = Color.LightBlue;
            this.colName.DefaultCellStyle = nameStyle;
            this.colName.HeaderText = "按钮";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Resizable = DataGridViewTriState.True;
            this.colName.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colName.Width = 150;
            // 
            // colStatus
            // 
            this.colStatus.HeaderText = "状态";
            this.colStatus.ImageLayout = DataGridViewImageCellLayout.Stretch;
            this.colStatus.Name = "colStatus";
            this.colStatus.Width = 60;
            // 
            // colAuto
            // 
            this.colAuto.HeaderText = "自动";
            this.colAuto.Name = "colAuto";
            this.colAuto.Width = 60;
            // 
            // colManual
            // 
            this.colManual.HeaderText = "手动";
            this.colManual.Name = "colManual";
            this.colManual.Width = 60;
            // 
            // tmRefresh
            // 
            this.tmRefresh.Interval = 300;
            this.tmRefresh.Tick += new EventHandler(this.tmRefresh_Tick);
            // 
            // txtHelp
            // 
            this.txtHelp.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right)));
            this.txtHelp.Location = new Point(425, 180);
            this.txtHelp.Multiline = true;
            this.txtHelp.Name = "txtHelp";
            this.txtHelp.ReadOnly = true;
            this.txtHelp.Size = new Size(100, 241);
            this.txtHelp.TabIndex = 106;
            // 
            // label6
            // 
            this.label6.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.label6.AutoSize = true;
            this.label6.Font = new Font("宋体", 15F);
            this.label6.Location = new Point(425, 152);
            this.label6.Name = "label6";
            this.label6.Size = new Size(49, 20);
            this.label6.TabIndex = 105;
            this.label6.Text = "说明";
            // 
            // laMessage
            // 
            this.laMessage.Font = new Font("宋体", 18F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.laMessage.ForeColor = Color.Green;
            this.laMessage.Location = new Point(425, 9);
            this.laMessage.Name = "laMessage";
            this.laMessage.Size = new Size(99, 134);
            this.laMessage.TabIndex = 104;
            this.laMessage.Text = "写入PLC成功";
            this.laMessage.Visible = false;
            // 
            // FormSwitch
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(531, 432);
            this.Controls.Add(this.grdItems);
            this.Controls.Add(this.txtHelp);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.laMessage);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSwitch";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "FormSwitch";
            this.FormClosed += new FormClosedEventHandler(this.FormSwitch_FormClosed);
            this.Load += new EventHandler(this.FormSwitch_Load);
            this.KeyDown += new KeyEventHandler(this.FormSwitch_KeyDown);
            ((ISupportInitialize)(this.grdItems)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
