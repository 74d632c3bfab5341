namespace AppForm.Config.Part
{
    partial class FormEditFlow
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEditFlow));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grdTanks = new PlatingComponent.PlatingGrid(this.components);
            this.colSel = new System.Windows.Forms.DataGridViewImageColumn();
            this.colTankName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStatus = new System.Windows.Forms.DataGridViewLinkColumn();
            this.colMinTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMaxTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLevel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRemark = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txtFlowName = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtFlowCode = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtRemark = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.chbFiebarBack = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.grdTanks)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnOK.Location = new System.Drawing.Point(111, 395);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 26);
            this.btnOK.TabIndex = 132;
            this.btnOK.Text = "保存";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.Location = new System.Drawing.Point(12, 395);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 26);
            this.btnCancel.TabIndex = 131;
            this.btnCancel.Text = "取消";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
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
            this.colStatus,
            this.colMinTime,
            this.colMaxTime,
            this.colLevel,
            this.colRemark});
            this.grdTanks.ColumnTreeView = null;
            this.grdTanks.Location = new System.Drawing.Point(199, 10);
            this.grdTanks.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdTanks.MergeColumnNames")));
            this.grdTanks.Name = "grdTanks";
            this.grdTanks.RefreshAtHscroll = true;
            this.grdTanks.RowHeadersVisible = false;
            this.grdTanks.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdTanks.RowTemplate.Height = 23;
            this.grdTanks.Size = new System.Drawing.Size(626, 428);
            this.grdTanks.TabIndex = 133;
            this.grdTanks.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdTanks_CellContentClick);
            this.grdTanks.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdTanks_CellEndEdit);
            // 
            // colSel
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.LightBlue;
            dataGridViewCellStyle4.NullValue = ((object)(resources.GetObject("dataGridViewCellStyle5.NullValue")));
            this.colSel.DefaultCellStyle = dataGridViewCellStyle4;
            this.colSel.HeaderText = "选取";
            this.colSel.Name = "colSel";
            this.colSel.ReadOnly = true;
            this.colSel.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colSel.Width = 40;
            // 
            // colTankName
            // 
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.LightBlue;
            this.colTankName.DefaultCellStyle = dataGridViewCellStyle5;
            this.colTankName.HeaderText = "流程步序名称";
            this.colTankName.Name = "colTankName";
            this.colTankName.ReadOnly = true;
            this.colTankName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTankName.Width = 110;
            // 
            // colStatus
            // 
            this.colStatus.HeaderText = "使用状态";
            this.colStatus.Name = "colStatus";
            this.colStatus.ReadOnly = true;
            this.colStatus.Width = 60;
            // 
            // colMinTime
            // 
            this.colMinTime.HeaderText = "最小时间";
            this.colMinTime.Name = "colMinTime";
            this.colMinTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colMinTime.Width = 80;
            // 
            // colMaxTime
            // 
            this.colMaxTime.HeaderText = "最大时间";
            this.colMaxTime.Name = "colMaxTime";
            this.colMaxTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colMaxTime.Width = 80;
            // 
            // colLevel
            // 
            this.colLevel.HeaderText = "级别";
            this.colLevel.Name = "colLevel";
            this.colLevel.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colLevel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colLevel.Width = 50;
            // 
            // colRemark
            // 
            this.colRemark.HeaderText = "步序说明";
            this.colRemark.Name = "colRemark";
            this.colRemark.ReadOnly = true;
            this.colRemark.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colRemark.Width = 180;
            // 
            // txtFlowName
            // 
            this.txtFlowName.Location = new System.Drawing.Point(65, 43);
            this.txtFlowName.Name = "txtFlowName";
            this.txtFlowName.Size = new System.Drawing.Size(126, 21);
            this.txtFlowName.TabIndex = 146;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(10, 46);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 12);
            this.label7.TabIndex = 147;
            this.label7.Text = "流程名称";
            // 
            // txtFlowCode
            // 
            this.txtFlowCode.Location = new System.Drawing.Point(65, 10);
            this.txtFlowCode.Name = "txtFlowCode";
            this.txtFlowCode.Size = new System.Drawing.Size(127, 21);
            this.txtFlowCode.TabIndex = 144;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 145;
            this.label2.Text = "流程编号";
            // 
            // txtRemark
            // 
            this.txtRemark.Location = new System.Drawing.Point(8, 125);
            this.txtRemark.Multiline = true;
            this.txtRemark.Name = "txtRemark";
            this.txtRemark.Size = new System.Drawing.Size(181, 199);
            this.txtRemark.TabIndex = 148;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(11, 100);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(29, 12);
            this.label16.TabIndex = 149;
            this.label16.Text = "备注";
            // 
            // chbFiebarBack
            // 
            this.chbFiebarBack.AutoSize = true;
            this.chbFiebarBack.Checked = true;
            this.chbFiebarBack.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbFiebarBack.Location = new System.Drawing.Point(65, 79);
            this.chbFiebarBack.Name = "chbFiebarBack";
            this.chbFiebarBack.Size = new System.Drawing.Size(120, 16);
            this.chbFiebarBack.TabIndex = 150;
            this.chbFiebarBack.Text = "飞钯回到起始位置";
            this.chbFiebarBack.UseVisualStyleBackColor = true;
            // 
            // FormEditFlow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(834, 446);
            this.Controls.Add(this.chbFiebarBack);
            this.Controls.Add(this.txtRemark);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.txtFlowName);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txtFlowCode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.grdTanks);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.KeyPreview = true;
            this.Name = "FormEditFlow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "流程编辑";
            this.Load += new System.EventHandler(this.FormEditFlow_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormEditFlow_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.grdTanks)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private PlatingComponent.PlatingGrid grdTanks;
        private System.Windows.Forms.TextBox txtFlowName;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtFlowCode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtRemark;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.DataGridViewImageColumn colSel;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTankName;
        private System.Windows.Forms.DataGridViewLinkColumn colStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMinTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMaxTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLevel;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRemark;
        private System.Windows.Forms.CheckBox chbFiebarBack;

    }
}
