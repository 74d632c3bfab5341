namespace AppForm.Config.Line
{
    partial class FormAutoAH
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAutoAH));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.grdItems = new PlatingComponent.PlatingGrid(this.components);
            this.colIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCtlAmount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPutTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAHSum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAHSumOpt = new System.Windows.Forms.DataGridViewLinkColumn();
            this.colAHTotalSum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAHTotalSumOpt = new System.Windows.Forms.DataGridViewLinkColumn();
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
            this.colIndex,
            this.colName,
            this.colCtlAmount,
            this.colPutTime,
            this.colAHSum,
            this.colAHSumOpt,
            this.colAHTotalSum,
            this.colAHTotalSumOpt});
            this.grdItems.ColumnTreeView = null;
            this.grdItems.Location = new System.Drawing.Point(11, 49);
            this.grdItems.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdItems.MergeColumnNames")));
            this.grdItems.Name = "grdItems";
            this.grdItems.RefreshAtHscroll = true;
            this.grdItems.RowHeadersVisible = false;
            this.grdItems.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdItems.RowTemplate.Height = 23;
            this.grdItems.Size = new System.Drawing.Size(812, 339);
            this.grdItems.TabIndex = 91;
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
            this.colCtlAmount.HeaderText = "AH添加控制量";
            this.colCtlAmount.Name = "colCtlAmount";
            this.colCtlAmount.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colCtlAmount.Width = 80;
            // 
            // colPutTime
            // 
            this.colPutTime.HeaderText = "添加时间(sec)";
            this.colPutTime.Name = "colPutTime";
            this.colPutTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colPutTime.Width = 80;
            // 
            // colAHSum
            // 
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.LightGray;
            this.colAHSum.DefaultCellStyle = dataGridViewCellStyle4;
            this.colAHSum.HeaderText = "AH累积量值";
            this.colAHSum.Name = "colAHSum";
            this.colAHSum.ReadOnly = true;
            this.colAHSum.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colAHSum.Width = 80;
            // 
            // colAHSumOpt
            // 
            this.colAHSumOpt.HeaderText = "";
            this.colAHSumOpt.Name = "colAHSumOpt";
            this.colAHSumOpt.ReadOnly = true;
            this.colAHSumOpt.Width = 60;
            // 
            // colAHTotalSum
            // 
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.LightGray;
            this.colAHTotalSum.DefaultCellStyle = dataGridViewCellStyle5;
            this.colAHTotalSum.HeaderText = "AH总累积量";
            this.colAHTotalSum.Name = "colAHTotalSum";
            this.colAHTotalSum.ReadOnly = true;
            this.colAHTotalSum.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colAHTotalSum.Width = 80;
            // 
            // colAHTotalSumOpt
            // 
            this.colAHTotalSumOpt.HeaderText = "";
            this.colAHTotalSumOpt.Name = "colAHTotalSumOpt";
            this.colAHTotalSumOpt.ReadOnly = true;
            this.colAHTotalSumOpt.Width = 60;
            // 
            // laMessage
            // 
            this.laMessage.AutoSize = true;
            this.laMessage.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.laMessage.ForeColor = System.Drawing.Color.Green;
            this.laMessage.Location = new System.Drawing.Point(122, 14);
            this.laMessage.Name = "laMessage";
            this.laMessage.Size = new System.Drawing.Size(142, 24);
            this.laMessage.TabIndex = 95;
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
            this.btnWrite.Location = new System.Drawing.Point(12, 14);
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.Size = new System.Drawing.Size(78, 27);
            this.btnWrite.TabIndex = 94;
            this.btnWrite.Text = "写PLC";
            this.btnWrite.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnWrite.UseVisualStyleBackColor = true;
            this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
            // 
            // btnExport
            // 
            this.btnExport.Image = global::AppForm.Properties.Resources.download;
            this.btnExport.Location = new System.Drawing.Point(705, 11);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(100, 27);
            this.btnExport.TabIndex = 92;
            this.btnExport.Text = "导出Excel";
            this.btnExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // FormAutoAH
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(834, 398);
            this.Controls.Add(this.btnWrite);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.grdItems);
            this.Controls.Add(this.laMessage);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAutoAH";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "AH药水自动添加";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormAutoAH_FormClosed);
            this.Load += new System.EventHandler(this.FormAutoAH_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormAutoAH_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.grdItems)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnWrite;
        private System.Windows.Forms.Button btnExport;
        private PlatingComponent.PlatingGrid grdItems;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCtlAmount;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPutTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAHSum;
        private System.Windows.Forms.DataGridViewLinkColumn colAHSumOpt;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAHTotalSum;
        private System.Windows.Forms.DataGridViewLinkColumn colAHTotalSumOpt;
        private System.Windows.Forms.Label laMessage;
        private System.Windows.Forms.Timer tmRefresh;
    }
}
