namespace AppForm.Config.Line
{
    partial class FormRectifier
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormRectifier));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.grdItems = new PlatingComponent.PlatingGrid(this.components);
            this.colPLCIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colConnStatus = new System.Windows.Forms.DataGridViewImageColumn();
            this.colTankID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTemperature = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSetTemperature = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUpper = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLow = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.laMessage = new System.Windows.Forms.Label();
            this.tmRefresh = new System.Windows.Forms.Timer(this.components);
            this.btnWrite = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.grdItems)).BeginInit();
            this.SuspendLayout();
            // 
            // grdItems
            // 
            this.grdItems.AllowUserToAddRows = false;
            this.grdItems.AllowUserToDeleteRows = false;
            this.grdItems.AllowUserToResizeRows = false;
            this.grdItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdItems.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdItems.CellHeight = 25;
            this.grdItems.ColumnDeep = 1;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdItems.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.grdItems.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdItems.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colPLCIndex,
            this.colConnStatus,
            this.colTankID,
            this.colTemperature,
            this.colSetTemperature,
            this.colUpper,
            this.colLow});
            this.grdItems.ColumnTreeView = null;
            this.grdItems.Location = new System.Drawing.Point(12, 45);
            this.grdItems.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdItems.MergeColumnNames")));
            this.grdItems.Name = "grdItems";
            this.grdItems.RefreshAtHscroll = true;
            this.grdItems.RowHeadersVisible = false;
            this.grdItems.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdItems.RowTemplate.Height = 23;
            this.grdItems.Size = new System.Drawing.Size(787, 350);
            this.grdItems.TabIndex = 100;
            this.grdItems.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdItems_CellContentClick);
            // 
            // colPLCIndex
            // 
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.LightBlue;
            this.colPLCIndex.DefaultCellStyle = dataGridViewCellStyle2;
            this.colPLCIndex.HeaderText = "序号";
            this.colPLCIndex.Name = "colPLCIndex";
            this.colPLCIndex.ReadOnly = true;
            this.colPLCIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colPLCIndex.Width = 60;
            // 
            // colConnStatus
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.NullValue = resources.GetObject("dataGridViewCellStyle3.NullValue");
            dataGridViewCellStyle3.Padding = new System.Windows.Forms.Padding(18, 0, 0, 0);
            this.colConnStatus.DefaultCellStyle = dataGridViewCellStyle3;
            this.colConnStatus.HeaderText = "通信状态";
            this.colConnStatus.Name = "colConnStatus";
            this.colConnStatus.ReadOnly = true;
            this.colConnStatus.Width = 60;
            // 
            // colTankID
            // 
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.LightBlue;
            this.colTankID.DefaultCellStyle = dataGridViewCellStyle4;
            this.colTankID.HeaderText = "槽位号";
            this.colTankID.Name = "colTankID";
            this.colTankID.ReadOnly = true;
            this.colTankID.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colTankID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTankID.Width = 200;
            // 
            // colTemperature
            // 
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.LightGray;
            this.colTemperature.DefaultCellStyle = dataGridViewCellStyle5;
            this.colTemperature.HeaderText = "实际温度";
            this.colTemperature.Name = "colTemperature";
            this.colTemperature.ReadOnly = true;
            this.colTemperature.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTemperature.Width = 60;
            // 
            // colSetTemperature
            // 
            this.colSetTemperature.HeaderText = "设定温度";
            this.colSetTemperature.Name = "colSetTemperature";
            this.colSetTemperature.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colSetTemperature.Width = 60;
            // 
            // colUpper
            // 
            this.colUpper.HeaderText = "警报上限";
            this.colUpper.Name = "colUpper";
            this.colUpper.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colUpper.Width = 70;
            // 
            // colLow
            // 
            this.colLow.HeaderText = "警报下限";
            this.colLow.Name = "colLow";
            this.colLow.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colLow.Width = 70;
            // 
            // laMessage
            // 
            this.laMessage.AutoSize = true;
            this.laMessage.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.laMessage.ForeColor = System.Drawing.Color.Green;
            this.laMessage.Location = new System.Drawing.Point(115, 8);
            this.laMessage.Name = "laMessage";
            this.laMessage.Size = new System.Drawing.Size(142, 24);
            this.laMessage.TabIndex = 103;
            this.laMessage.Text = "写入PLC成功";
            this.laMessage.Visible = false;
            // 
            // tmRefresh
            // 
            this.tmRefresh.Interval = 300;
            this.tmRefresh.Tick += new System.EventHandler(this.tmRefresh_Tick);
            // 
            // btnWrite
            // 
            this.btnWrite.Image = global::AppForm.Properties.Resources.save1;
            this.btnWrite.Location = new System.Drawing.Point(12, 8);
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.Size = new System.Drawing.Size(78, 27);
            this.btnWrite.TabIndex = 102;
            this.btnWrite.Text = "写PLC";
            this.btnWrite.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnWrite.UseVisualStyleBackColor = true;
            this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExport.Image = global::AppForm.Properties.Resources.download;
            this.btnExport.Location = new System.Drawing.Point(682, 8);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(117, 27);
            this.btnExport.TabIndex = 101;
            this.btnExport.Text = "导出Excel";
            this.btnExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // FormRectifier
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(811, 407);
            this.Controls.Add(this.grdItems);
            this.Controls.Add(this.laMessage);
            this.Controls.Add(this.btnWrite);
            this.Controls.Add(this.btnExport);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormRectifier";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "整流机设置";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormRectifier_FormClosed);
            this.Load += new System.EventHandler(this.FormRectifier_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormRectifier_KeyDown_1);
            ((System.ComponentModel.ISupportInitialize)(this.grdItems)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private PlatingComponent.PlatingGrid grdItems;
        private System.Windows.Forms.Label laMessage;
        private System.Windows.Forms.Timer tmRefresh;
        private System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPLCIndex;
        private System.Windows.Forms.DataGridViewImageColumn colConnStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTankID;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTemperature;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSetTemperature;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUpper;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLow;
    }
}
