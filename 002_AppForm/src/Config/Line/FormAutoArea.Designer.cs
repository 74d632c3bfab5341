namespace AppForm.Config.Line
{
    partial class FormAutoArea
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAutoArea));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnExport = new System.Windows.Forms.Button();
            this.grdItems = new PlatingComponent.PlatingGrid(this.components);
            this.btnWrite = new System.Windows.Forms.Button();
            this.laMessage = new System.Windows.Forms.Label();
            this.tmRefresh = new System.Windows.Forms.Timer(this.components);
            this.colIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCtlAmount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSummary = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSummaryOpt = new System.Windows.Forms.DataGridViewLinkColumn();
            this.colTotalAmount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTotalAmountOpt = new System.Windows.Forms.DataGridViewLinkColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grdItems)).BeginInit();
            this.SuspendLayout();
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExport.Image = global::AppForm.Properties.Resources.download;
            this.btnExport.Location = new System.Drawing.Point(751, 12);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(91, 27);
            this.btnExport.TabIndex = 93;
            this.btnExport.Text = "导出Excel";
            this.btnExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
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
            this.colIndex,
            this.colName,
            this.colCtlAmount,
            this.colTime,
            this.colSummary,
            this.colSummaryOpt,
            this.colTotalAmount,
            this.colTotalAmountOpt});
            this.grdItems.ColumnTreeView = null;
            this.grdItems.Location = new System.Drawing.Point(12, 51);
            this.grdItems.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdItems.MergeColumnNames")));
            this.grdItems.Name = "grdItems";
            this.grdItems.RefreshAtHscroll = true;
            this.grdItems.RowHeadersVisible = false;
            this.grdItems.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdItems.RowTemplate.Height = 23;
            this.grdItems.Size = new System.Drawing.Size(830, 359);
            this.grdItems.TabIndex = 92;
            // 
            // btnWrite
            // 
            this.btnWrite.Image = global::AppForm.Properties.Resources.save1;
            this.btnWrite.Location = new System.Drawing.Point(12, 12);
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.Size = new System.Drawing.Size(78, 27);
            this.btnWrite.TabIndex = 95;
            this.btnWrite.Text = "写PLC";
            this.btnWrite.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnWrite.UseVisualStyleBackColor = true;
            this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
            // 
            // laMessage
            // 
            this.laMessage.AutoSize = true;
            this.laMessage.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.laMessage.ForeColor = System.Drawing.Color.Green;
            this.laMessage.Location = new System.Drawing.Point(140, 12);
            this.laMessage.Name = "laMessage";
            this.laMessage.Size = new System.Drawing.Size(142, 24);
            this.laMessage.TabIndex = 96;
            this.laMessage.Text = "写入PLC成功";
            this.laMessage.Visible = false;
            // 
            // tmRefresh
            // 
            this.tmRefresh.Interval = 300;
            this.tmRefresh.Tick += new System.EventHandler(this.tmRefresh_Tick);
            // 
            // colIndex
            // 
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.LightBlue;
            this.colIndex.DefaultCellStyle = dataGridViewCellStyle2;
            this.colIndex.HeaderText = "序号";
            this.colIndex.Name = "colIndex";
            this.colIndex.ReadOnly = true;
            this.colIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colIndex.Width = 60;
            // 
            // colName
            // 
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.LightBlue;
            this.colName.DefaultCellStyle = dataGridViewCellStyle3;
            this.colName.HeaderText = "名称";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colName.Width = 200;
            // 
            // colCtlAmount
            // 
            this.colCtlAmount.HeaderText = "添加控制量(DM^2)";
            this.colCtlAmount.Name = "colCtlAmount";
            this.colCtlAmount.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colCtlAmount.Width = 80;
            // 
            // colTime
            // 
            this.colTime.HeaderText = "添加时间(sec)";
            this.colTime.Name = "colTime";
            this.colTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTime.Width = 80;
            // 
            // colSummary
            // 
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.LightGray;
            this.colSummary.DefaultCellStyle = dataGridViewCellStyle4;
            this.colSummary.HeaderText = "累积量值(DM^2)";
            this.colSummary.Name = "colSummary";
            this.colSummary.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colSummary.Width = 80;
            // 
            // colSummaryOpt
            // 
            this.colSummaryOpt.HeaderText = "";
            this.colSummaryOpt.Name = "colSummaryOpt";
            this.colSummaryOpt.ReadOnly = true;
            this.colSummaryOpt.Width = 60;
            // 
            // colTotalAmount
            // 
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.LightGray;
            this.colTotalAmount.DefaultCellStyle = dataGridViewCellStyle5;
            this.colTotalAmount.HeaderText = "总累积量(DM^2)";
            this.colTotalAmount.Name = "colTotalAmount";
            this.colTotalAmount.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTotalAmount.Width = 80;
            // 
            // colTotalAmountOpt
            // 
            this.colTotalAmountOpt.HeaderText = "";
            this.colTotalAmountOpt.Name = "colTotalAmountOpt";
            this.colTotalAmountOpt.ReadOnly = true;
            // 
            // FormAutoArea
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(854, 421);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.grdItems);
            this.Controls.Add(this.btnWrite);
            this.Controls.Add(this.laMessage);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAutoArea";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "面积自动添加设定";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormAutoArea_FormClosed);
            this.Load += new System.EventHandler(this.FormAutoArea_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAutoArea_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.grdItems)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnExport;
        private PlatingComponent.PlatingGrid grdItems;
        private System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.Label laMessage;
        private System.Windows.Forms.Timer tmRefresh;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCtlAmount;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSummary;
        private System.Windows.Forms.DataGridViewLinkColumn colSummaryOpt;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTotalAmount;
        private System.Windows.Forms.DataGridViewLinkColumn colTotalAmountOpt;
    }
}
