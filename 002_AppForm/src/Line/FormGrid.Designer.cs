namespace AppForm.Line
{
    partial class FormGrid
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormGrid));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.ctxMenuTank = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxmenuTankLoad = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxmenuTankPart = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxmenuTankDetail = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.tabctlCurrent = new System.Windows.Forms.TabControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.grdCurrent = new PlatingComponent.PlatingGrid(this.components);
            this.colCurrTank1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCurrCfg1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCurrActual1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colVoltage1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCurrTank2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCurrCfg2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCurrActual2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colVoltage2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.splitter3 = new System.Windows.Forms.Splitter();
            this.splitRightBottom = new System.Windows.Forms.Splitter();
            this.grdError = new PlatingComponent.PlatingGrid(this.components);
            this.colErrorStartTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colErrorEndTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colError = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.grdTrolley = new PlatingComponent.PlatingGrid(this.components);
            this.colTrolley = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCurrPos = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCurrAction = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDestPos = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colNextAction = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.grdTanks = new PlatingComponent.PlatingGrid(this.components);
            this.colTankSeq = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTankTrolley = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTank = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFiebar = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStartTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStayTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPart = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colParam = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlBottomLeft = new System.Windows.Forms.Panel();
            this.btnClearExp = new System.Windows.Forms.Button();
            this.ctxMenuTank.SuspendLayout();
            this.pnlRight.SuspendLayout();
            this.tabctlCurrent.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdCurrent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdTrolley)).BeginInit();
            this.pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdTanks)).BeginInit();
            this.pnlBottomLeft.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(135, 6);
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.Color.LightSkyBlue;
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter1.Location = new System.Drawing.Point(1039, 0);
            this.splitter1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(4, 572);
            this.splitter1.TabIndex = 13;
            this.splitter1.TabStop = false;
            // 
            // ctxMenuTank
            // 
            this.ctxMenuTank.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxmenuTankLoad,
            this.ctxmenuTankPart,
            this.toolStripMenuItem1,
            this.ctxmenuTankDetail});
            this.ctxMenuTank.Name = "ctxMenuTank";
            this.ctxMenuTank.Size = new System.Drawing.Size(139, 82);
            // 
            // ctxmenuTankLoad
            // 
            this.ctxmenuTankLoad.Name = "ctxmenuTankLoad";
            this.ctxmenuTankLoad.Size = new System.Drawing.Size(138, 24);
            this.ctxmenuTankLoad.Text = "投料";
            this.ctxmenuTankLoad.Click += new System.EventHandler(this.ctxmenuTankLoad_Click);
            // 
            // ctxmenuTankPart
            // 
            this.ctxmenuTankPart.Name = "ctxmenuTankPart";
            this.ctxmenuTankPart.Size = new System.Drawing.Size(138, 24);
            this.ctxmenuTankPart.Text = "料号设置";
            this.ctxmenuTankPart.Click += new System.EventHandler(this.ctxmenuTankPart_Click);
            // 
            // ctxmenuTankDetail
            // 
            this.ctxmenuTankDetail.Name = "ctxmenuTankDetail";
            this.ctxmenuTankDetail.Size = new System.Drawing.Size(138, 24);
            this.ctxmenuTankDetail.Text = "详细资料";
            this.ctxmenuTankDetail.Click += new System.EventHandler(this.ctxmenuTankDetail_Click);
            // 
            // pnlRight
            // 
            this.pnlRight.Controls.Add(this.tabctlCurrent);
            this.pnlRight.Controls.Add(this.splitter3);
            this.pnlRight.Controls.Add(this.splitRightBottom);
            this.pnlRight.Controls.Add(this.grdError);
            this.pnlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlRight.Location = new System.Drawing.Point(1043, 0);
            this.pnlRight.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(516, 572);
            this.pnlRight.TabIndex = 12;
            // 
            // tabctlCurrent
            // 
            this.tabctlCurrent.Controls.Add(this.tabPage2);
            this.tabctlCurrent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabctlCurrent.Location = new System.Drawing.Point(0, 4);
            this.tabctlCurrent.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabctlCurrent.Name = "tabctlCurrent";
            this.tabctlCurrent.SelectedIndex = 0;
            this.tabctlCurrent.Size = new System.Drawing.Size(516, 329);
            this.tabctlCurrent.TabIndex = 6;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.grdCurrent);
            this.tabPage2.Location = new System.Drawing.Point(4, 25);
            this.tabPage2.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.tabPage2.Size = new System.Drawing.Size(508, 300);
            this.tabPage2.TabIndex = 0;
            this.tabPage2.Text = "整流器电流";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // grdCurrent
            // 
            this.grdCurrent.AllowUserToAddRows = false;
            this.grdCurrent.AllowUserToDeleteRows = false;
            this.grdCurrent.AllowUserToResizeRows = false;
            this.grdCurrent.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdCurrent.CellHeight = 17;
            this.grdCurrent.ColumnDeep = 1;
            this.grdCurrent.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdCurrent.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCurrTank1,
            this.colCurrCfg1,
            this.colCurrActual1,
            this.colVoltage1,
            this.colCurrTank2,
            this.colCurrCfg2,
            this.colCurrActual2,
            this.colVoltage2});
            this.grdCurrent.ColumnTreeView = null;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.LightGray;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.DarkBlue;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grdCurrent.DefaultCellStyle = dataGridViewCellStyle1;
            this.grdCurrent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdCurrent.Location = new System.Drawing.Point(4, 4);
            this.grdCurrent.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grdCurrent.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdCurrent.MergeColumnNames")));
            this.grdCurrent.Name = "grdCurrent";
            this.grdCurrent.RefreshAtHscroll = false;
            this.grdCurrent.RowHeadersVisible = false;
            this.grdCurrent.RowTemplate.Height = 23;
            this.grdCurrent.Size = new System.Drawing.Size(500, 292);
            this.grdCurrent.TabIndex = 0;
            // 
            // colCurrTank1
            // 
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.Yellow;
            this.colCurrTank1.DefaultCellStyle = dataGridViewCellStyle2;
            this.colCurrTank1.HeaderText = "槽名";
            this.colCurrTank1.Name = "colCurrTank1";
            this.colCurrTank1.ReadOnly = true;
            this.colCurrTank1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colCurrTank1.Width = 60;
            // 
            // colCurrCfg1
            // 
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.LightGreen;
            this.colCurrCfg1.DefaultCellStyle = dataGridViewCellStyle3;
            this.colCurrCfg1.HeaderText = "设定";
            this.colCurrCfg1.Name = "colCurrCfg1";
            this.colCurrCfg1.ReadOnly = true;
            this.colCurrCfg1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colCurrCfg1.Width = 40;
            // 
            // colCurrActual1
            // 
            this.colCurrActual1.HeaderText = "实际";
            this.colCurrActual1.Name = "colCurrActual1";
            this.colCurrActual1.ReadOnly = true;
            this.colCurrActual1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colCurrActual1.Width = 40;
            // 
            // colVoltage1
            // 
            this.colVoltage1.HeaderText = "电压";
            this.colVoltage1.Name = "colVoltage1";
            this.colVoltage1.ReadOnly = true;
            this.colVoltage1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colVoltage1.Width = 40;
            // 
            // colCurrTank2
            // 
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.Yellow;
            this.colCurrTank2.DefaultCellStyle = dataGridViewCellStyle4;
            this.colCurrTank2.HeaderText = "槽名";
            this.colCurrTank2.Name = "colCurrTank2";
            this.colCurrTank2.ReadOnly = true;
            this.colCurrTank2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colCurrTank2.Width = 60;
            // 
            // colCurrCfg2
            // 
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.LightGreen;
            this.colCurrCfg2.DefaultCellStyle = dataGridViewCellStyle5;
            this.colCurrCfg2.HeaderText = "设定";
            this.colCurrCfg2.Name = "colCurrCfg2";
            this.colCurrCfg2.ReadOnly = true;
            this.colCurrCfg2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colCurrCfg2.Width = 40;
            // 
            // colCurrActual2
            // 
            this.colCurrActual2.HeaderText = "实际";
            this.colCurrActual2.Name = "colCurrActual2";
            this.colCurrActual2.ReadOnly = true;
            this.colCurrActual2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colCurrActual2.Width = 40;
            // 
            // colVoltage2
            // 
            this.colVoltage2.HeaderText = "电压";
            this.colVoltage2.Name = "colVoltage2";
            this.colVoltage2.ReadOnly = true;
            this.colVoltage2.Width = 40;
            // 
            // splitter3
            // 
            this.splitter3.BackColor = System.Drawing.Color.LightSkyBlue;
            this.splitter3.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter3.Location = new System.Drawing.Point(0, 0);
            this.splitter3.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.splitter3.Name = "splitter3";
            this.splitter3.Size = new System.Drawing.Size(516, 4);
            this.splitter3.TabIndex = 5;
            this.splitter3.TabStop = false;
            // 
            // splitRightBottom
            // 
            this.splitRightBottom.BackColor = System.Drawing.Color.LightSkyBlue;
            this.splitRightBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitRightBottom.Location = new System.Drawing.Point(0, 333);
            this.splitRightBottom.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.splitRightBottom.Name = "splitRightBottom";
            this.splitRightBottom.Size = new System.Drawing.Size(516, 4);
            this.splitRightBottom.TabIndex = 4;
            this.splitRightBottom.TabStop = false;
            // 
            // grdError
            // 
            this.grdError.AllowUserToAddRows = false;
            this.grdError.AllowUserToDeleteRows = false;
            this.grdError.AllowUserToResizeRows = false;
            this.grdError.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdError.CellHeight = 22;
            this.grdError.ColumnDeep = 1;
            this.grdError.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdError.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colErrorStartTime,
            this.colErrorEndTime,
            this.colError});
            this.grdError.ColumnTreeView = null;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.Color.LightGray;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.Color.DarkBlue;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grdError.DefaultCellStyle = dataGridViewCellStyle6;
            this.grdError.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.grdError.Location = new System.Drawing.Point(0, 337);
            this.grdError.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grdError.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdError.MergeColumnNames")));
            this.grdError.Name = "grdError";
            this.grdError.ReadOnly = true;
            this.grdError.RefreshAtHscroll = true;
            this.grdError.RowHeadersVisible = false;
            this.grdError.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.grdError.RowTemplate.Height = 23;
            this.grdError.Size = new System.Drawing.Size(516, 235);
            this.grdError.TabIndex = 3;
            // 
            // colErrorStartTime
            // 
            this.colErrorStartTime.HeaderText = "开始时间";
            this.colErrorStartTime.Name = "colErrorStartTime";
            this.colErrorStartTime.ReadOnly = true;
            this.colErrorStartTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colErrorStartTime.Width = 60;
            // 
            // colErrorEndTime
            // 
            this.colErrorEndTime.HeaderText = "解决时间";
            this.colErrorEndTime.Name = "colErrorEndTime";
            this.colErrorEndTime.ReadOnly = true;
            this.colErrorEndTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colErrorEndTime.Width = 60;
            // 
            // colError
            // 
            this.colError.HeaderText = "异常原因";
            this.colError.Name = "colError";
            this.colError.ReadOnly = true;
            this.colError.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colError.Width = 200;
            // 
            // grdTrolley
            // 
            this.grdTrolley.AllowUserToAddRows = false;
            this.grdTrolley.AllowUserToDeleteRows = false;
            this.grdTrolley.AllowUserToResizeRows = false;
            this.grdTrolley.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdTrolley.CellHeight = 22;
            this.grdTrolley.ColumnDeep = 1;
            this.grdTrolley.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdTrolley.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTrolley,
            this.colCurrPos,
            this.colCurrAction,
            this.colDestPos,
            this.colNextAction});
            this.grdTrolley.ColumnTreeView = null;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.Color.LightGray;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.Color.DarkBlue;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grdTrolley.DefaultCellStyle = dataGridViewCellStyle7;
            this.grdTrolley.Dock = System.Windows.Forms.DockStyle.Left;
            this.grdTrolley.Location = new System.Drawing.Point(0, 0);
            this.grdTrolley.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grdTrolley.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdTrolley.MergeColumnNames")));
            this.grdTrolley.Name = "grdTrolley";
            this.grdTrolley.RefreshAtHscroll = true;
            this.grdTrolley.RowHeadersVisible = false;
            this.grdTrolley.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.grdTrolley.RowTemplate.Height = 23;
            this.grdTrolley.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.grdTrolley.Size = new System.Drawing.Size(297, 572);
            this.grdTrolley.TabIndex = 15;
            // 
            // colTrolley
            // 
            this.colTrolley.HeaderText = "台车";
            this.colTrolley.Name = "colTrolley";
            this.colTrolley.ReadOnly = true;
            this.colTrolley.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTrolley.Width = 40;
            // 
            // colCurrPos
            // 
            this.colCurrPos.HeaderText = "现在位置";
            this.colCurrPos.Name = "colCurrPos";
            this.colCurrPos.ReadOnly = true;
            this.colCurrPos.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colCurrPos.Width = 40;
            // 
            // colCurrAction
            // 
            this.colCurrAction.HeaderText = "现在动作";
            this.colCurrAction.Name = "colCurrAction";
            this.colCurrAction.ReadOnly = true;
            this.colCurrAction.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colCurrAction.Width = 50;
            // 
            // colDestPos
            // 
            this.colDestPos.HeaderText = "目标位置";
            this.colDestPos.Name = "colDestPos";
            this.colDestPos.ReadOnly = true;
            this.colDestPos.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colDestPos.Width = 40;
            // 
            // colNextAction
            // 
            this.colNextAction.HeaderText = "下一站动作";
            this.colNextAction.Name = "colNextAction";
            this.colNextAction.ReadOnly = true;
            this.colNextAction.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colNextAction.Width = 50;
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.SystemColors.Window;
            this.pnlMain.Controls.Add(this.grdTanks);
            this.pnlMain.Controls.Add(this.pnlBottomLeft);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(297, 0);
            this.pnlMain.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(742, 572);
            this.pnlMain.TabIndex = 16;
            // 
            // grdTanks
            // 
            this.grdTanks.AllowUserToAddRows = false;
            this.grdTanks.AllowUserToDeleteRows = false;
            this.grdTanks.AllowUserToResizeRows = false;
            this.grdTanks.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdTanks.CellHeight = 25;
            this.grdTanks.ColumnDeep = 1;
            this.grdTanks.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdTanks.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTankSeq,
            this.colTankTrolley,
            this.colTank,
            this.colFiebar,
            this.colStartTime,
            this.colStayTime,
            this.colPart,
            this.colParam});
            this.grdTanks.ColumnTreeView = null;
            this.grdTanks.ContextMenuStrip = this.ctxMenuTank;
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.Color.LightGray;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.Color.DarkBlue;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grdTanks.DefaultCellStyle = dataGridViewCellStyle8;
            this.grdTanks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdTanks.Location = new System.Drawing.Point(0, 0);
            this.grdTanks.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.grdTanks.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdTanks.MergeColumnNames")));
            this.grdTanks.MultiSelect = false;
            this.grdTanks.Name = "grdTanks";
            this.grdTanks.RefreshAtHscroll = true;
            this.grdTanks.RowHeadersVisible = false;
            this.grdTanks.RowTemplate.Height = 23;
            this.grdTanks.Size = new System.Drawing.Size(742, 474);
            this.grdTanks.TabIndex = 280;
            this.grdTanks.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.grdTanks_CellMouseDoubleClick);
            this.grdTanks.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.grdTanks_CellMouseDown);
            // 
            // colTankSeq
            // 
            this.colTankSeq.HeaderText = "序号";
            this.colTankSeq.Name = "colTankSeq";
            this.colTankSeq.ReadOnly = true;
            this.colTankSeq.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTankSeq.Width = 40;
            // 
            // colTankTrolley
            // 
            this.colTankTrolley.HeaderText = "位置";
            this.colTankTrolley.Name = "colTankTrolley";
            this.colTankTrolley.ReadOnly = true;
            this.colTankTrolley.Width = 60;
            // 
            // colTank
            // 
            this.colTank.HeaderText = "槽位";
            this.colTank.Name = "colTank";
            this.colTank.ReadOnly = true;
            this.colTank.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTank.Width = 120;
            // 
            // colFiebar
            // 
            this.colFiebar.HeaderText = "飞靶";
            this.colFiebar.Name = "colFiebar";
            this.colFiebar.ReadOnly = true;
            this.colFiebar.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colFiebar.Width = 60;
            // 
            // colStartTime
            // 
            this.colStartTime.HeaderText = "开始时间";
            this.colStartTime.Name = "colStartTime";
            this.colStartTime.ReadOnly = true;
            this.colStartTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colStartTime.Width = 80;
            // 
            // colStayTime
            // 
            this.colStayTime.HeaderText = "停留";
            this.colStayTime.Name = "colStayTime";
            this.colStayTime.ReadOnly = true;
            this.colStayTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colStayTime.Width = 60;
            // 
            // colPart
            // 
            this.colPart.HeaderText = "料号";
            this.colPart.Name = "colPart";
            this.colPart.ReadOnly = true;
            this.colPart.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colPart.Width = 60;
            // 
            // colParam
            // 
            this.colParam.HeaderText = "参数";
            this.colParam.Name = "colParam";
            this.colParam.ReadOnly = true;
            this.colParam.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colParam.Width = 50;
            // 
            // pnlBottomLeft
            // 
            this.pnlBottomLeft.BackColor = System.Drawing.SystemColors.Window;
            this.pnlBottomLeft.Controls.Add(this.btnClearExp);
            this.pnlBottomLeft.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottomLeft.Location = new System.Drawing.Point(0, 474);
            this.pnlBottomLeft.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pnlBottomLeft.Name = "pnlBottomLeft";
            this.pnlBottomLeft.Size = new System.Drawing.Size(742, 98);
            this.pnlBottomLeft.TabIndex = 10;
            // 
            // btnClearExp
            // 
            this.btnClearExp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearExp.Location = new System.Drawing.Point(708, 62);
            this.btnClearExp.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btnClearExp.Name = "btnClearExp";
            this.btnClearExp.Size = new System.Drawing.Size(31, 30);
            this.btnClearExp.TabIndex = 18;
            this.btnClearExp.Text = "X";
            this.btnClearExp.UseVisualStyleBackColor = true;
            this.btnClearExp.Click += new System.EventHandler(this.btnClearExp_Click);
            // 
            // FormGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1559, 572);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.grdTrolley);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.pnlRight);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "FormGrid";
            this.Text = "FormGrid";
            this.Load += new System.EventHandler(this.FormGrid_Load);
            this.ctxMenuTank.ResumeLayout(false);
            this.pnlRight.ResumeLayout(false);
            this.tabctlCurrent.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdCurrent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdTrolley)).EndInit();
            this.pnlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdTanks)).EndInit();
            this.pnlBottomLeft.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.ContextMenuStrip ctxMenuTank;
        private System.Windows.Forms.ToolStripMenuItem ctxmenuTankLoad;
        private System.Windows.Forms.ToolStripMenuItem ctxmenuTankPart;
        private System.Windows.Forms.ToolStripMenuItem ctxmenuTankDetail;
        private System.Windows.Forms.Panel pnlRight;
        private System.Windows.Forms.TabControl tabctlCurrent;
        private System.Windows.Forms.TabPage tabPage2;
        private PlatingComponent.PlatingGrid grdCurrent;
        private System.Windows.Forms.Splitter splitter3;
        private System.Windows.Forms.Splitter splitRightBottom;
        private PlatingComponent.PlatingGrid grdError;
        private System.Windows.Forms.DataGridViewTextBoxColumn colErrorStartTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colErrorEndTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colError;
        private PlatingComponent.PlatingGrid grdTrolley;
        private System.Windows.Forms.Panel pnlMain;
        private PlatingComponent.PlatingGrid grdTanks;
        private System.Windows.Forms.Panel pnlBottomLeft;
        private System.Windows.Forms.Button btnClearExp;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTankSeq;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTankTrolley;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTank;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFiebar;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStartTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStayTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPart;
        private System.Windows.Forms.DataGridViewTextBoxColumn colParam;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCurrTank1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCurrCfg1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCurrActual1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colVoltage1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCurrTank2;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCurrCfg2;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCurrActual2;
        private System.Windows.Forms.DataGridViewTextBoxColumn colVoltage2;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTrolley;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCurrPos;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCurrAction;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDestPos;
        private System.Windows.Forms.DataGridViewTextBoxColumn colNextAction;
    }
}
