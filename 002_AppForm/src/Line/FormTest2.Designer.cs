namespace AppForm.Line
{
    partial class FormTest2
    {
        /// <summary>必需的设计器变量</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>清理所有正在使用的资源</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTest2));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.grdTanks = new PlatingComponent.PlatingGrid(this.components);
            this.colTank = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTankStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.colTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colContent = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.grdMsg = new PlatingComponent.PlatingGrid(this.components);
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.btnClearLog = new System.Windows.Forms.Button();
            this.colTrolleyState = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTrolley = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.grdTrolley = new PlatingComponent.PlatingGrid(this.components);
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.grdFiebar = new PlatingComponent.PlatingGrid(this.components);
            this.colFiebarNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPart = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStep = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOther = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colReason = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStartTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStayTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.txtReason = new System.Windows.Forms.RichTextBox();
            this.chbAutoLoad = new System.Windows.Forms.CheckBox();
            this.btnStartRun = new System.Windows.Forms.Button();
            this.picResult = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbPLCPart = new System.Windows.Forms.ComboBox();
            this.tmRefresh = new System.Windows.Forms.Timer(this.components);
            this.laReason = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnInitTrolleyPos = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.grdTanks)).BeginInit();
            this.tabPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdMsg)).BeginInit();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdTrolley)).BeginInit();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdFiebar)).BeginInit();
            this.tabPage2.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picResult)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdTanks
            // 
            this.grdTanks.AllowUserToAddRows = false;
            this.grdTanks.AllowUserToDeleteRows = false;
            this.grdTanks.AllowUserToResizeRows = false;
            this.grdTanks.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdTanks.CellHeight = 25;
            this.grdTanks.ColumnDeep = 1;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdTanks.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.grdTanks.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdTanks.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTank,
            this.colTankStatus});
            this.grdTanks.ColumnTreeView = null;
            this.grdTanks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdTanks.Location = new System.Drawing.Point(3, 3);
            this.grdTanks.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdTanks.MergeColumnNames")));
            this.grdTanks.Name = "grdTanks";
            this.grdTanks.RefreshAtHscroll = true;
            this.grdTanks.RowHeadersVisible = false;
            this.grdTanks.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdTanks.RowTemplate.Height = 23;
            this.grdTanks.Size = new System.Drawing.Size(698, 337);
            this.grdTanks.TabIndex = 133;
            // 
            // colTank
            // 
            this.colTank.HeaderText = "槽位";
            this.colTank.Name = "colTank";
            this.colTank.ReadOnly = true;
            this.colTank.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTank.Width = 60;
            // 
            // colTankStatus
            // 
            this.colTankStatus.HeaderText = "状态";
            this.colTankStatus.Name = "colTankStatus";
            this.colTankStatus.ReadOnly = true;
            this.colTankStatus.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTankStatus.Width = 300;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.grdTanks);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(704, 343);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "槽位";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // colTime
            // 
            this.colTime.HeaderText = "发生时间";
            this.colTime.Name = "colTime";
            this.colTime.ReadOnly = true;
            this.colTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTime.Width = 60;
            // 
            // colContent
            // 
            this.colContent.HeaderText = "消息内容";
            this.colContent.Name = "colContent";
            this.colContent.ReadOnly = true;
            this.colContent.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colContent.Width = 300;
            // 
            // grdMsg
            // 
            this.grdMsg.AllowUserToAddRows = false;
            this.grdMsg.AllowUserToDeleteRows = false;
            this.grdMsg.AllowUserToResizeRows = false;
            this.grdMsg.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdMsg.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdMsg.CellHeight = 25;
            this.grdMsg.ColumnDeep = 1;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdMsg.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.grdMsg.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdMsg.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colContent,
            this.colTime});
            this.grdMsg.ColumnTreeView = null;
            this.grdMsg.Location = new System.Drawing.Point(6, 36);
            this.grdMsg.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdMsg.MergeColumnNames")));
            this.grdMsg.Name = "grdMsg";
            this.grdMsg.RefreshAtHscroll = true;
            this.grdMsg.RowHeadersVisible = false;
            this.grdMsg.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdMsg.RowTemplate.Height = 23;
            this.grdMsg.Size = new System.Drawing.Size(622, 301);
            this.grdMsg.TabIndex = 130;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.grdMsg);
            this.tabPage3.Controls.Add(this.btnClearLog);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(704, 343);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "消息";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // btnClearLog
            // 
            this.btnClearLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearLog.Location = new System.Drawing.Point(54, 7);
            this.btnClearLog.Name = "btnClearLog";
            this.btnClearLog.Size = new System.Drawing.Size(33, 23);
            this.btnClearLog.TabIndex = 129;
            this.btnClearLog.Text = "X";
            this.btnClearLog.UseVisualStyleBackColor = true;
            this.btnClearLog.Click += new System.EventHandler(this.btnClearLog_Click);
            // 
            // colTrolleyState
            // 
            this.colTrolleyState.HeaderText = "状态";
            this.colTrolleyState.Name = "colTrolleyState";
            this.colTrolleyState.ReadOnly = true;
            this.colTrolleyState.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTrolleyState.Width = 300;
            // 
            // colTrolley
            // 
            this.colTrolley.HeaderText = "天车";
            this.colTrolley.Name = "colTrolley";
            this.colTrolley.ReadOnly = true;
            this.colTrolley.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTrolley.Width = 60;
            // 
            // grdTrolley
            // 
            this.grdTrolley.AllowUserToAddRows = false;
            this.grdTrolley.AllowUserToDeleteRows = false;
            this.grdTrolley.AllowUserToResizeRows = false;
            this.grdTrolley.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdTrolley.CellHeight = 25;
            this.grdTrolley.ColumnDeep = 1;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdTrolley.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.grdTrolley.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdTrolley.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTrolley,
            this.colTrolleyState});
            this.grdTrolley.ColumnTreeView = null;
            this.grdTrolley.Dock = System.Windows.Forms.DockStyle.Left;
            this.grdTrolley.Location = new System.Drawing.Point(3, 3);
            this.grdTrolley.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdTrolley.MergeColumnNames")));
            this.grdTrolley.Name = "grdTrolley";
            this.grdTrolley.RefreshAtHscroll = true;
            this.grdTrolley.RowHeadersVisible = false;
            this.grdTrolley.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdTrolley.RowTemplate.Height = 23;
            this.grdTrolley.Size = new System.Drawing.Size(444, 337);
            this.grdTrolley.TabIndex = 132;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.grdFiebar);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(704, 343);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "飞钯";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // grdFiebar
            // 
            this.grdFiebar.AllowUserToAddRows = false;
            this.grdFiebar.AllowUserToDeleteRows = false;
            this.grdFiebar.AllowUserToResizeRows = false;
            this.grdFiebar.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdFiebar.CellHeight = 25;
            this.grdFiebar.ColumnDeep = 1;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdFiebar.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.grdFiebar.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdFiebar.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colFiebarNo,
            this.colPart,
            this.colStep,
            this.colOther,
            this.colReason,
            this.colStartTime,
            this.colStayTime});
            this.grdFiebar.ColumnTreeView = null;
            this.grdFiebar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdFiebar.Location = new System.Drawing.Point(3, 3);
            this.grdFiebar.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdFiebar.MergeColumnNames")));
            this.grdFiebar.Name = "grdFiebar";
            this.grdFiebar.RefreshAtHscroll = true;
            this.grdFiebar.RowHeadersVisible = false;
            this.grdFiebar.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdFiebar.RowTemplate.Height = 23;
            this.grdFiebar.Size = new System.Drawing.Size(698, 337);
            this.grdFiebar.TabIndex = 124;
            // 
            // colFiebarNo
            // 
            this.colFiebarNo.HeaderText = "钯号";
            this.colFiebarNo.Name = "colFiebarNo";
            this.colFiebarNo.ReadOnly = true;
            this.colFiebarNo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colFiebarNo.Width = 60;
            // 
            // colPart
            // 
            this.colPart.HeaderText = "料号";
            this.colPart.Name = "colPart";
            this.colPart.ReadOnly = true;
            this.colPart.Width = 90;
            // 
            // colStep
            // 
            this.colStep.HeaderText = "当前步序";
            this.colStep.Name = "colStep";
            this.colStep.ReadOnly = true;
            this.colStep.Width = 120;
            // 
            // colOther
            // 
            this.colOther.HeaderText = "其他";
            this.colOther.Name = "colOther";
            this.colOther.ReadOnly = true;
            this.colOther.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colReason
            // 
            this.colReason.HeaderText = "停止原因";
            this.colReason.Name = "colReason";
            this.colReason.ReadOnly = true;
            this.colReason.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colReason.Width = 160;
            // 
            // colStartTime
            // 
            this.colStartTime.HeaderText = "开始时间";
            this.colStartTime.Name = "colStartTime";
            this.colStartTime.ReadOnly = true;
            this.colStartTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colStartTime.Width = 60;
            // 
            // colStayTime
            // 
            this.colStayTime.HeaderText = "停留";
            this.colStayTime.Name = "colStayTime";
            this.colStayTime.ReadOnly = true;
            this.colStayTime.Width = 40;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.panel1);
            this.tabPage2.Controls.Add(this.grdTrolley);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(704, 343);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "天车";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Location = new System.Drawing.Point(1, 52);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(712, 369);
            this.tabControl1.TabIndex = 138;
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.txtReason);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(704, 343);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "日志";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // txtReason
            // 
            this.txtReason.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.txtReason.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtReason.Location = new System.Drawing.Point(3, 3);
            this.txtReason.Name = "txtReason";
            this.txtReason.ReadOnly = true;
            this.txtReason.Size = new System.Drawing.Size(698, 337);
            this.txtReason.TabIndex = 138;
            this.txtReason.Text = "";
            // 
            // chbAutoLoad
            // 
            this.chbAutoLoad.AutoSize = true;
            this.chbAutoLoad.Location = new System.Drawing.Point(149, 3);
            this.chbAutoLoad.Name = "chbAutoLoad";
            this.chbAutoLoad.Size = new System.Drawing.Size(72, 16);
            this.chbAutoLoad.TabIndex = 133;
            this.chbAutoLoad.Text = "自动投料";
            this.chbAutoLoad.UseVisualStyleBackColor = true;
            this.chbAutoLoad.Click += new System.EventHandler(this.chbAutoLoad_CheckedChanged);
            // 
            // btnStartRun
            // 
            this.btnStartRun.Location = new System.Drawing.Point(16, 10);
            this.btnStartRun.Name = "btnStartRun";
            this.btnStartRun.Size = new System.Drawing.Size(65, 23);
            this.btnStartRun.TabIndex = 132;
            this.btnStartRun.Text = "启动模拟";
            this.btnStartRun.UseVisualStyleBackColor = true;
            this.btnStartRun.Click += new System.EventHandler(this.btnStartRun_Click);
            // 
            // picResult
            // 
            this.picResult.Location = new System.Drawing.Point(91, 3);
            this.picResult.Name = "picResult";
            this.picResult.Size = new System.Drawing.Size(35, 33);
            this.picResult.TabIndex = 136;
            this.picResult.TabStop = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(146, 29);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 134;
            this.label2.Text = "料号";
            // 
            // cmbPLCPart
            // 
            this.cmbPLCPart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPLCPart.FormattingEnabled = true;
            this.cmbPLCPart.Location = new System.Drawing.Point(181, 25);
            this.cmbPLCPart.Name = "cmbPLCPart";
            this.cmbPLCPart.Size = new System.Drawing.Size(121, 20);
            this.cmbPLCPart.TabIndex = 135;
            this.cmbPLCPart.SelectedIndexChanged += new System.EventHandler(this.cmbPLCPart_SelectedIndexChanged);
            // 
            // tmRefresh
            // 
            this.tmRefresh.Interval = 500;
            this.tmRefresh.Tick += new System.EventHandler(this.tmRefresh_Tick);
            // 
            // laReason
            // 
            this.laReason.Location = new System.Drawing.Point(325, 10);
            this.laReason.Name = "laReason";
            this.laReason.Size = new System.Drawing.Size(297, 39);
            this.laReason.TabIndex = 139;
            this.laReason.Text = "label1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnInitTrolleyPos);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(447, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(254, 337);
            this.panel1.TabIndex = 133;
            // 
            // btnInitTrolleyPos
            // 
            this.btnInitTrolleyPos.Location = new System.Drawing.Point(54, 41);
            this.btnInitTrolleyPos.Name = "btnInitTrolleyPos";
            this.btnInitTrolleyPos.Size = new System.Drawing.Size(129, 23);
            this.btnInitTrolleyPos.TabIndex = 0;
            this.btnInitTrolleyPos.Text = "初始化天车位置";
            this.btnInitTrolleyPos.UseVisualStyleBackColor = true;
            this.btnInitTrolleyPos.Click += new System.EventHandler(this.btnInitTrolleyPos_Click);
            // 
            // FormTest2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(714, 421);
            this.Controls.Add(this.laReason);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.chbAutoLoad);
            this.Controls.Add(this.btnStartRun);
            this.Controls.Add(this.picResult);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbPLCPart);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormTest2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "测试流程窗口";
            this.Load += new System.EventHandler(this.FormTest2_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdTanks)).EndInit();
            this.tabPage4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdMsg)).EndInit();
            this.tabPage3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdTrolley)).EndInit();
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdFiebar)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picResult)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private PlatingComponent.PlatingGrid grdTanks;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colContent;
        private PlatingComponent.PlatingGrid grdMsg;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.Button btnClearLog;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTrolleyState;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTrolley;
        private PlatingComponent.PlatingGrid grdTrolley;
        private System.Windows.Forms.TabPage tabPage1;
        private PlatingComponent.PlatingGrid grdFiebar;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.CheckBox chbAutoLoad;
        private System.Windows.Forms.Button btnStartRun;
        private System.Windows.Forms.PictureBox picResult;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbPLCPart;
        private System.Windows.Forms.Timer tmRefresh;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTank;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTankStatus;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.RichTextBox txtReason;
        private System.Windows.Forms.Label laReason;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFiebarNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPart;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStep;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOther;
        private System.Windows.Forms.DataGridViewTextBoxColumn colReason;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStartTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStayTime;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnInitTrolleyPos;
    }
}
