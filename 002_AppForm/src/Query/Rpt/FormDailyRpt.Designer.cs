namespace AppForm.Query.Rpt
{
    partial class FormDailyRpt
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDailyRpt));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbPartNo = new System.Windows.Forms.ComboBox();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.llHideDetail = new System.Windows.Forms.LinkLabel();
            this.grdDetail = new PlatingComponent.PlatingGrid(this.components);
            this.colTank = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDtlFiebar = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDtlPartA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cmbSort = new System.Windows.Forms.ComboBox();
            this.btnExportDetail = new System.Windows.Forms.Button();
            this.chbException = new System.Windows.Forms.CheckBox();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnQuery = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.dtpEnd = new System.Windows.Forms.DateTimePicker();
            this.dtpStart = new System.Windows.Forms.DateTimePicker();
            this.txtFiebarNo = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.grdFiebarHis = new PlatingComponent.PlatingGrid(this.components);
            this.colFiebar = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPartA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colQtyA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnShowDetail = new System.Windows.Forms.Button();
            this.pnlBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDetail)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdFiebarHis)).BeginInit();
            this.SuspendLayout();
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(0, 290);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(1085, 3);
            this.splitter1.TabIndex = 93;
            this.splitter1.TabStop = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(405, 18);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(11, 12);
            this.label4.TabIndex = 96;
            this.label4.Text = "-";
            // 
            // cmbPartNo
            // 
            this.cmbPartNo.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.cmbPartNo.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbPartNo.FormattingEnabled = true;
            this.cmbPartNo.Location = new System.Drawing.Point(119, 13);
            this.cmbPartNo.Name = "cmbPartNo";
            this.cmbPartNo.Size = new System.Drawing.Size(142, 20);
            this.cmbPartNo.TabIndex = 95;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.llHideDetail);
            this.pnlBottom.Controls.Add(this.grdDetail);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 293);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(1085, 200);
            this.pnlBottom.TabIndex = 92;
            this.pnlBottom.Visible = false;
            // 
            // llHideDetail
            // 
            this.llHideDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.llHideDetail.AutoSize = true;
            this.llHideDetail.Location = new System.Drawing.Point(931, 9);
            this.llHideDetail.Name = "llHideDetail";
            this.llHideDetail.Size = new System.Drawing.Size(77, 12);
            this.llHideDetail.TabIndex = 86;
            this.llHideDetail.TabStop = true;
            this.llHideDetail.Text = "隐藏明细表格";
            this.llHideDetail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llHideDetail_LinkClicked);
            // 
            // grdDetail
            // 
            this.grdDetail.AllowUserToAddRows = false;
            this.grdDetail.AllowUserToDeleteRows = false;
            this.grdDetail.AllowUserToResizeRows = false;
            this.grdDetail.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdDetail.CellHeight = 25;
            this.grdDetail.ColumnDeep = 1;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdDetail.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.grdDetail.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdDetail.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTank,
            this.colDtlFiebar,
            this.colDtlPartA});
            this.grdDetail.ColumnTreeView = null;
            this.grdDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdDetail.Location = new System.Drawing.Point(0, 0);
            this.grdDetail.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdDetail.MergeColumnNames")));
            this.grdDetail.Name = "grdDetail";
            this.grdDetail.RefreshAtHscroll = true;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdDetail.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.grdDetail.RowHeadersVisible = false;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdDetail.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.grdDetail.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdDetail.RowTemplate.Height = 23;
            this.grdDetail.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdDetail.Size = new System.Drawing.Size(1085, 200);
            this.grdDetail.TabIndex = 85;
            // 
            // colTank
            // 
            this.colTank.HeaderText = "槽位";
            this.colTank.Name = "colTank";
            this.colTank.ReadOnly = true;
            this.colTank.Width = 120;
            // 
            // colDtlFiebar
            // 
            this.colDtlFiebar.HeaderText = "飞靶";
            this.colDtlFiebar.Name = "colDtlFiebar";
            this.colDtlFiebar.ReadOnly = true;
            this.colDtlFiebar.Width = 60;
            // 
            // colDtlPartA
            // 
            this.colDtlPartA.HeaderText = "产品A";
            this.colDtlPartA.Name = "colDtlPartA";
            this.colDtlPartA.ReadOnly = true;
            // 
            // cmbSort
            // 
            this.cmbSort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSort.FormattingEnabled = true;
            this.cmbSort.Items.AddRange(new object[] {
            "日期排序",
            "靶号排序"});
            this.cmbSort.Location = new System.Drawing.Point(600, 14);
            this.cmbSort.Name = "cmbSort";
            this.cmbSort.Size = new System.Drawing.Size(80, 20);
            this.cmbSort.TabIndex = 100;
            // 
            // btnExportDetail
            // 
            this.btnExportDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExportDetail.Image = global::AppForm.Properties.Resources.download;
            this.btnExportDetail.Location = new System.Drawing.Point(970, 9);
            this.btnExportDetail.Name = "btnExportDetail";
            this.btnExportDetail.Size = new System.Drawing.Size(91, 26);
            this.btnExportDetail.TabIndex = 99;
            this.btnExportDetail.Text = "导出明细";
            this.btnExportDetail.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExportDetail.UseVisualStyleBackColor = true;
            this.btnExportDetail.Click += new System.EventHandler(this.btnExportDetail_Click);
            // 
            // chbException
            // 
            this.chbException.AutoSize = true;
            this.chbException.Location = new System.Drawing.Point(525, 17);
            this.chbException.Name = "chbException";
            this.chbException.Size = new System.Drawing.Size(72, 16);
            this.chbException.TabIndex = 98;
            this.chbException.Text = "异常记录";
            this.chbException.UseVisualStyleBackColor = true;
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExport.Image = global::AppForm.Properties.Resources.download;
            this.btnExport.Location = new System.Drawing.Point(879, 9);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(85, 26);
            this.btnExport.TabIndex = 94;
            this.btnExport.Text = "导出";
            this.btnExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnQuery
            // 
            this.btnQuery.Image = global::AppForm.Properties.Resources.query;
            this.btnQuery.Location = new System.Drawing.Point(683, 10);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new System.Drawing.Size(75, 26);
            this.btnQuery.TabIndex = 93;
            this.btnQuery.Text = "查询";
            this.btnQuery.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnQuery.UseVisualStyleBackColor = true;
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnShowDetail);
            this.panel2.Controls.Add(this.cmbSort);
            this.panel2.Controls.Add(this.btnExportDetail);
            this.panel2.Controls.Add(this.chbException);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.cmbPartNo);
            this.panel2.Controls.Add(this.btnExport);
            this.panel2.Controls.Add(this.btnQuery);
            this.panel2.Controls.Add(this.dtpEnd);
            this.panel2.Controls.Add(this.dtpStart);
            this.panel2.Controls.Add(this.txtFiebarNo);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1085, 47);
            this.panel2.TabIndex = 94;
            // 
            // dtpEnd
            // 
            this.dtpEnd.Location = new System.Drawing.Point(418, 14);
            this.dtpEnd.Name = "dtpEnd";
            this.dtpEnd.Size = new System.Drawing.Size(103, 21);
            this.dtpEnd.TabIndex = 92;
            // 
            // dtpStart
            // 
            this.dtpStart.Location = new System.Drawing.Point(300, 13);
            this.dtpStart.Name = "dtpStart";
            this.dtpStart.Size = new System.Drawing.Size(104, 21);
            this.dtpStart.TabIndex = 91;
            // 
            // txtFiebarNo
            // 
            this.txtFiebarNo.Location = new System.Drawing.Point(38, 13);
            this.txtFiebarNo.Name = "txtFiebarNo";
            this.txtFiebarNo.Size = new System.Drawing.Size(46, 21);
            this.txtFiebarNo.TabIndex = 90;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(265, 17);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 12);
            this.label3.TabIndex = 89;
            this.label3.Text = "时间";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(86, 18);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 88;
            this.label2.Text = "料号";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 86;
            this.label1.Text = "钯号";
            // 
            // grdFiebarHis
            // 
            this.grdFiebarHis.AllowUserToAddRows = false;
            this.grdFiebarHis.AllowUserToDeleteRows = false;
            this.grdFiebarHis.AllowUserToResizeRows = false;
            this.grdFiebarHis.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdFiebarHis.CellHeight = 25;
            this.grdFiebarHis.ColumnDeep = 1;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdFiebarHis.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.grdFiebarHis.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdFiebarHis.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colFiebar,
            this.colPartA,
            this.colQtyA});
            this.grdFiebarHis.ColumnTreeView = null;
            this.grdFiebarHis.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdFiebarHis.Location = new System.Drawing.Point(0, 47);
            this.grdFiebarHis.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdFiebarHis.MergeColumnNames")));
            this.grdFiebarHis.MultiSelect = false;
            this.grdFiebarHis.Name = "grdFiebarHis";
            this.grdFiebarHis.RefreshAtHscroll = true;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdFiebarHis.RowHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.grdFiebarHis.RowHeadersVisible = false;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdFiebarHis.RowsDefaultCellStyle = dataGridViewCellStyle6;
            this.grdFiebarHis.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdFiebarHis.RowTemplate.Height = 23;
            this.grdFiebarHis.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdFiebarHis.Size = new System.Drawing.Size(1085, 243);
            this.grdFiebarHis.TabIndex = 98;
            this.grdFiebarHis.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdFiebarHis_CellContentClick);
            this.grdFiebarHis.CurrentCellChanged += new System.EventHandler(this.grdFiebarHis_CurrentCellChanged);
            // 
            // colFiebar
            // 
            this.colFiebar.HeaderText = "飞靶";
            this.colFiebar.Name = "colFiebar";
            this.colFiebar.ReadOnly = true;
            this.colFiebar.Width = 60;
            // 
            // colPartA
            // 
            this.colPartA.HeaderText = "产品A";
            this.colPartA.Name = "colPartA";
            this.colPartA.ReadOnly = true;
            // 
            // colQtyA
            // 
            this.colQtyA.HeaderText = "数量A";
            this.colQtyA.Name = "colQtyA";
            this.colQtyA.ReadOnly = true;
            this.colQtyA.Width = 60;
            // 
            // btnShowDetail
            // 
            this.btnShowDetail.Image = global::AppForm.Properties.Resources.modeauto;
            this.btnShowDetail.Location = new System.Drawing.Point(779, 9);
            this.btnShowDetail.Name = "btnShowDetail";
            this.btnShowDetail.Size = new System.Drawing.Size(84, 26);
            this.btnShowDetail.TabIndex = 101;
            this.btnShowDetail.Text = "显示明细";
            this.btnShowDetail.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnShowDetail.UseVisualStyleBackColor = true;
            this.btnShowDetail.Click += new System.EventHandler(this.btnShowDetail_Click);
            // 
            // FormDailyRpt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1085, 493);
            this.Controls.Add(this.grdFiebarHis);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.panel2);
            this.Name = "FormDailyRpt";
            this.Text = "日报表";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormDailyRpt_FormClosed);
            this.Load += new System.EventHandler(this.FormDailyRpt_Load);
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDetail)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdFiebarHis)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbPartNo;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.LinkLabel llHideDetail;
        private PlatingComponent.PlatingGrid grdDetail;
        private System.Windows.Forms.ComboBox cmbSort;
        private System.Windows.Forms.Button btnExportDetail;
        private System.Windows.Forms.CheckBox chbException;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnQuery;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.DateTimePicker dtpEnd;
        private System.Windows.Forms.DateTimePicker dtpStart;
        private System.Windows.Forms.TextBox txtFiebarNo;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTank;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDtlFiebar;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDtlPartA;
        private PlatingComponent.PlatingGrid grdFiebarHis;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFiebar;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPartA;
        private System.Windows.Forms.DataGridViewTextBoxColumn colQtyA;
        private System.Windows.Forms.Button btnShowDetail;
    }
}
