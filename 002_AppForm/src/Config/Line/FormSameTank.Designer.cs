namespace AppForm.Config.Line
{
    partial class FormSameTank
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSameTank));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel1 = new System.Windows.Forms.Panel();
            this.leftStrip = new System.Windows.Forms.ToolStrip();
            this.btnTin = new System.Windows.Forms.ToolStripButton();
            this.btnCoper = new System.Windows.Forms.ToolStripButton();
            this.btnPreCoper = new System.Windows.Forms.ToolStripButton();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtNextTankID = new System.Windows.Forms.TextBox();
            this.laTitle = new System.Windows.Forms.Label();
            this.grdTanks = new PlatingComponent.PlatingGrid(this.components);
            this.colSel = new System.Windows.Forms.DataGridViewImageColumn();
            this.colTankName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStatus = new System.Windows.Forms.DataGridViewLinkColumn();
            this.laMessage = new System.Windows.Forms.Label();
            this.btnWrite = new System.Windows.Forms.Button();
            this.tmRefresh = new System.Windows.Forms.Timer(this.components);
            this.panel1.SuspendLayout();
            this.leftStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdTanks)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panel1.AutoScroll = true;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.leftStrip);
            this.panel1.Location = new System.Drawing.Point(13, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(101, 298);
            this.panel1.TabIndex = 93;
            // 
            // leftStrip
            // 
            this.leftStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.leftStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnTin,
            this.btnCoper,
            this.btnPreCoper});
            this.leftStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.leftStrip.Location = new System.Drawing.Point(0, 0);
            this.leftStrip.Name = "leftStrip";
            this.leftStrip.Size = new System.Drawing.Size(57, 84);
            this.leftStrip.TabIndex = 60;
            this.leftStrip.Text = "toolStrip1";
            // 
            // btnTin
            // 
            this.btnTin.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnTin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnTin.Name = "btnTin";
            this.btnTin.Size = new System.Drawing.Size(55, 21);
            this.btnTin.Tag = "";
            this.btnTin.Text = "锡槽";
            // 
            // btnCoper
            // 
            this.btnCoper.Image = global::AppForm.Properties.Resources.modeauto;
            this.btnCoper.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnCoper.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCoper.Name = "btnCoper";
            this.btnCoper.Size = new System.Drawing.Size(55, 24);
            this.btnCoper.Tag = "";
            this.btnCoper.Text = "铜槽";
            // 
            // btnPreCoper
            // 
            this.btnPreCoper.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnPreCoper.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPreCoper.Name = "btnPreCoper";
            this.btnPreCoper.Size = new System.Drawing.Size(55, 21);
            this.btnPreCoper.Tag = "";
            this.btnPreCoper.Text = "预镀铜";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Image = global::AppForm.Properties.Resources.cancel;
            this.btnCancel.Location = new System.Drawing.Point(349, 312);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 26);
            this.btnCancel.TabIndex = 96;
            this.btnCancel.Text = "取消";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // txtNextTankID
            // 
            this.txtNextTankID.Location = new System.Drawing.Point(210, 16);
            this.txtNextTankID.Name = "txtNextTankID";
            this.txtNextTankID.Size = new System.Drawing.Size(100, 21);
            this.txtNextTankID.TabIndex = 95;
            // 
            // laTitle
            // 
            this.laTitle.AutoSize = true;
            this.laTitle.Location = new System.Drawing.Point(127, 19);
            this.laTitle.Name = "laTitle";
            this.laTitle.Size = new System.Drawing.Size(53, 12);
            this.laTitle.TabIndex = 94;
            this.laTitle.Text = "预往槽别";
            // 
            // grdTanks
            // 
            this.grdTanks.AllowUserToAddRows = false;
            this.grdTanks.AllowUserToDeleteRows = false;
            this.grdTanks.AllowUserToResizeRows = false;
            this.grdTanks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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
            this.colSel,
            this.colTankName,
            this.colStatus});
            this.grdTanks.ColumnTreeView = null;
            this.grdTanks.Location = new System.Drawing.Point(125, 48);
            this.grdTanks.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdTanks.MergeColumnNames")));
            this.grdTanks.Name = "grdTanks";
            this.grdTanks.RefreshAtHscroll = true;
            this.grdTanks.RowHeadersVisible = false;
            this.grdTanks.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdTanks.RowTemplate.Height = 23;
            this.grdTanks.Size = new System.Drawing.Size(309, 258);
            this.grdTanks.TabIndex = 92;
            this.grdTanks.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdTanks_CellContentClick);
            // 
            // colSel
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.LightBlue;
            dataGridViewCellStyle2.NullValue = resources.GetObject("dataGridViewCellStyle2.NullValue");
            this.colSel.DefaultCellStyle = dataGridViewCellStyle2;
            this.colSel.HeaderText = "选取";
            this.colSel.Name = "colSel";
            this.colSel.ReadOnly = true;
            this.colSel.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colSel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colSel.Width = 60;
            // 
            // colTankName
            // 
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.LightBlue;
            this.colTankName.DefaultCellStyle = dataGridViewCellStyle3;
            this.colTankName.HeaderText = "槽名";
            this.colTankName.Name = "colTankName";
            this.colTankName.ReadOnly = true;
            this.colTankName.Width = 130;
            // 
            // colStatus
            // 
            this.colStatus.HeaderText = "使用状态";
            this.colStatus.Name = "colStatus";
            this.colStatus.ReadOnly = true;
            this.colStatus.Width = 60;
            // 
            // laMessage
            // 
            this.laMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.laMessage.AutoSize = true;
            this.laMessage.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.laMessage.ForeColor = System.Drawing.Color.Green;
            this.laMessage.Location = new System.Drawing.Point(12, 312);
            this.laMessage.Name = "laMessage";
            this.laMessage.Size = new System.Drawing.Size(142, 24);
            this.laMessage.TabIndex = 98;
            this.laMessage.Text = "写入PLC成功";
            this.laMessage.Visible = false;
            // 
            // btnWrite
            // 
            this.btnWrite.Image = global::AppForm.Properties.Resources.save1;
            this.btnWrite.Location = new System.Drawing.Point(325, 12);
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.Size = new System.Drawing.Size(78, 27);
            this.btnWrite.TabIndex = 97;
            this.btnWrite.Text = "写PLC";
            this.btnWrite.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnWrite.UseVisualStyleBackColor = true;
            this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
            // 
            // tmRefresh
            // 
            this.tmRefresh.Interval = 300;
            this.tmRefresh.Tick += new System.EventHandler(this.tmRefresh_Tick);
            // 
            // FormSameTank
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(446, 350);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.txtNextTankID);
            this.Controls.Add(this.laTitle);
            this.Controls.Add(this.grdTanks);
            this.Controls.Add(this.laMessage);
            this.Controls.Add(this.btnWrite);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSameTank";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "相同槽设置";
            this.Load += new System.EventHandler(this.FormSameTank_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormSameTank_KeyDown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.leftStrip.ResumeLayout(false);
            this.leftStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdTanks)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStrip leftStrip;
        private System.Windows.Forms.ToolStripButton btnTin;
        private System.Windows.Forms.ToolStripButton btnCoper;
        private System.Windows.Forms.ToolStripButton btnPreCoper;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox txtNextTankID;
        private System.Windows.Forms.Label laTitle;
        private PlatingComponent.PlatingGrid grdTanks;
        private System.Windows.Forms.DataGridViewImageColumn colSel;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTankName;
        private System.Windows.Forms.DataGridViewLinkColumn colStatus;
        private System.Windows.Forms.Label laMessage;
        private System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.Timer tmRefresh;
    }
}
