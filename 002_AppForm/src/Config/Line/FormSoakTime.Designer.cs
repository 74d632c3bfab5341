namespace AppForm.Config.Line
{
    partial class FormSoakTime
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSoakTime));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.grdItems = new PlatingComponent.PlatingGrid(this.components);
            this.colTankIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTankID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSoakTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWarning = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnExport = new System.Windows.Forms.Button();
            this.tmRefresh = new System.Windows.Forms.Timer(this.components);
            this.laMessage = new System.Windows.Forms.Label();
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
            this.grdItems.BackgroundColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.grdItems.CellHeight = 20;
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
            this.colTankIndex,
            this.colTankID,
            this.colSoakTime,
            this.colWarning});
            this.grdItems.ColumnTreeView = null;
            this.grdItems.Location = new System.Drawing.Point(12, 44);
            this.grdItems.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdItems.MergeColumnNames")));
            this.grdItems.Name = "grdItems";
            this.grdItems.RefreshAtHscroll = true;
            this.grdItems.RowHeadersVisible = false;
            this.grdItems.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdItems.RowTemplate.Height = 23;
            this.grdItems.Size = new System.Drawing.Size(583, 374);
            this.grdItems.TabIndex = 93;
            // 
            // colTankIndex
            // 
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.LightSkyBlue;
            this.colTankIndex.DefaultCellStyle = dataGridViewCellStyle2;
            this.colTankIndex.HeaderText = "序号";
            this.colTankIndex.MaxInputLength = 10;
            this.colTankIndex.Name = "colTankIndex";
            this.colTankIndex.ReadOnly = true;
            this.colTankIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTankIndex.Width = 60;
            // 
            // colTankID
            // 
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.LightSkyBlue;
            this.colTankID.DefaultCellStyle = dataGridViewCellStyle3;
            this.colTankID.HeaderText = "槽位";
            this.colTankID.Name = "colTankID";
            this.colTankID.ReadOnly = true;
            this.colTankID.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colTankID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTankID.Width = 150;
            // 
            // colSoakTime
            // 
            this.colSoakTime.HeaderText = "浸泡时间";
            this.colSoakTime.Name = "colSoakTime";
            this.colSoakTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colSoakTime.Width = 80;
            // 
            // colWarning
            // 
            this.colWarning.HeaderText = "告警";
            this.colWarning.Name = "colWarning";
            this.colWarning.ReadOnly = true;
            this.colWarning.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExport.Image = global::AppForm.Properties.Resources.download;
            this.btnExport.Location = new System.Drawing.Point(504, 7);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(91, 28);
            this.btnExport.TabIndex = 94;
            this.btnExport.Text = "导出Excel";
            this.btnExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // tmRefresh
            // 
            this.tmRefresh.Interval = 300;
            this.tmRefresh.Tick += new System.EventHandler(this.tmRefresh_Tick);
            // 
            // laMessage
            // 
            this.laMessage.AutoSize = true;
            this.laMessage.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.laMessage.ForeColor = System.Drawing.Color.Green;
            this.laMessage.Location = new System.Drawing.Point(16, 11);
            this.laMessage.Name = "laMessage";
            this.laMessage.Size = new System.Drawing.Size(142, 24);
            this.laMessage.TabIndex = 96;
            this.laMessage.Text = "写入PLC成功";
            this.laMessage.Visible = false;
            // 
            // FormSoakTime
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(607, 430);
            this.Controls.Add(this.laMessage);
            this.Controls.Add(this.grdItems);
            this.Controls.Add(this.btnExport);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSoakTime";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "浸泡时间配置";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormSoakTime_FormClosed);
            this.Load += new System.EventHandler(this.FormSoakTime_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormSoakTime_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.grdItems)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private PlatingComponent.PlatingGrid grdItems;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTankIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTankID;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSoakTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colWarning;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Timer tmRefresh;
        private System.Windows.Forms.Label laMessage;
    }
}
