namespace AppForm.Config.Sys
{
    partial class FormErrorCode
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormErrorCode));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnDel = new System.Windows.Forms.Button();
            this.grdCodes = new PlatingComponent.PlatingGrid(this.components);
            this.colDevType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colErrDev = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDevTank = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colErrCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWordIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBitIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnAdd = new System.Windows.Forms.Button();
            this.cmbDevType = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.btnFilter = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.grdCodes)).BeginInit();
            this.SuspendLayout();
            // 
            // btnDel
            // 
            this.btnDel.Image = global::AppForm.Properties.Resources.minus_2;
            this.btnDel.Location = new System.Drawing.Point(257, 9);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(75, 26);
            this.btnDel.TabIndex = 89;
            this.btnDel.Text = "删除";
            this.btnDel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // grdCodes
            // 
            this.grdCodes.AllowUserToAddRows = false;
            this.grdCodes.AllowUserToDeleteRows = false;
            this.grdCodes.AllowUserToResizeRows = false;
            this.grdCodes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdCodes.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdCodes.CellHeight = 25;
            this.grdCodes.ColumnDeep = 1;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdCodes.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.grdCodes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdCodes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colDevType,
            this.colErrDev,
            this.colDevTank,
            this.colErrCode,
            this.colName,
            this.colWordIndex,
            this.colBitIndex,
            this.colDescription});
            this.grdCodes.ColumnTreeView = null;
            this.grdCodes.Location = new System.Drawing.Point(12, 48);
            this.grdCodes.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdCodes.MergeColumnNames")));
            this.grdCodes.Name = "grdCodes";
            this.grdCodes.RefreshAtHscroll = true;
            this.grdCodes.RowHeadersVisible = false;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdCodes.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.grdCodes.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdCodes.RowTemplate.Height = 23;
            this.grdCodes.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdCodes.Size = new System.Drawing.Size(945, 431);
            this.grdCodes.TabIndex = 88;
            this.grdCodes.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdCodes_CellDoubleClick);
            // 
            // colDevType
            // 
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.LightGray;
            this.colDevType.DefaultCellStyle = dataGridViewCellStyle3;
            this.colDevType.HeaderText = "设备类型";
            this.colDevType.Name = "colDevType";
            this.colDevType.ReadOnly = true;
            this.colDevType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colDevType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colErrDev
            // 
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.LightGray;
            this.colErrDev.DefaultCellStyle = dataGridViewCellStyle4;
            this.colErrDev.HeaderText = "错误设备";
            this.colErrDev.Name = "colErrDev";
            this.colErrDev.ReadOnly = true;
            this.colErrDev.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colErrDev.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colErrDev.Width = 150;
            // 
            // colDevTank
            // 
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.LightGray;
            this.colDevTank.DefaultCellStyle = dataGridViewCellStyle5;
            this.colDevTank.HeaderText = "设备槽位";
            this.colDevTank.Name = "colDevTank";
            this.colDevTank.ReadOnly = true;
            this.colDevTank.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colErrCode
            // 
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.LightGray;
            this.colErrCode.DefaultCellStyle = dataGridViewCellStyle6;
            this.colErrCode.HeaderText = "错误码";
            this.colErrCode.Name = "colErrCode";
            this.colErrCode.ReadOnly = true;
            this.colErrCode.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colErrCode.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colErrCode.Width = 80;
            // 
            // colName
            // 
            this.colName.HeaderText = "错误说明";
            this.colName.Name = "colName";
            this.colName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colName.Width = 200;
            // 
            // colWordIndex
            // 
            this.colWordIndex.HeaderText = "字序号";
            this.colWordIndex.Name = "colWordIndex";
            this.colWordIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colWordIndex.Width = 80;
            // 
            // colBitIndex
            // 
            this.colBitIndex.HeaderText = "位序号";
            this.colBitIndex.Name = "colBitIndex";
            this.colBitIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colBitIndex.Width = 60;
            // 
            // colDescription
            // 
            this.colDescription.HeaderText = "解决方法";
            this.colDescription.Name = "colDescription";
            this.colDescription.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colDescription.Width = 120;
            // 
            // btnAdd
            // 
            this.btnAdd.Image = global::AppForm.Properties.Resources.plus_2;
            this.btnAdd.Location = new System.Drawing.Point(13, 9);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 26);
            this.btnAdd.TabIndex = 87;
            this.btnAdd.Text = "新增";
            this.btnAdd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // cmbDevType
            // 
            this.cmbDevType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbDevType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbDevType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDevType.FormattingEnabled = true;
            this.cmbDevType.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4"});
            this.cmbDevType.Location = new System.Drawing.Point(459, 13);
            this.cmbDevType.Name = "cmbDevType";
            this.cmbDevType.Size = new System.Drawing.Size(124, 20);
            this.cmbDevType.TabIndex = 94;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(401, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 93;
            this.label5.Text = "设备类型";
            // 
            // btnFilter
            // 
            this.btnFilter.Image = global::AppForm.Properties.Resources.query;
            this.btnFilter.Location = new System.Drawing.Point(598, 9);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(75, 27);
            this.btnFilter.TabIndex = 92;
            this.btnFilter.Text = "过滤";
            this.btnFilter.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnFilter.UseVisualStyleBackColor = true;
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExport.Image = global::AppForm.Properties.Resources.download;
            this.btnExport.Location = new System.Drawing.Point(866, 9);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(91, 27);
            this.btnExport.TabIndex = 91;
            this.btnExport.Text = "导出Excel";
            this.btnExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Image = global::AppForm.Properties.Resources.edit;
            this.btnEdit.Location = new System.Drawing.Point(129, 9);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(75, 26);
            this.btnEdit.TabIndex = 90;
            this.btnEdit.Text = "修改";
            this.btnEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnImport
            // 
            this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImport.Image = global::AppForm.Properties.Resources.excel20;
            this.btnImport.Location = new System.Drawing.Point(741, 10);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(87, 27);
            this.btnImport.TabIndex = 102;
            this.btnImport.Text = "导入Excel";
            this.btnImport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // FormErrorCode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(969, 484);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.grdCodes);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.cmbDevType);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnFilter);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnEdit);
            this.KeyPreview = true;
            this.Name = "FormErrorCode";
            this.Text = "错误码编辑";
            this.Load += new System.EventHandler(this.FormErrorCode_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormErrorCode_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.grdCodes)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnDel;
        private PlatingComponent.PlatingGrid grdCodes;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDevType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colErrDev;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDevTank;
        private System.Windows.Forms.DataGridViewTextBoxColumn colErrCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colWordIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBitIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDescription;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.ComboBox cmbDevType;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnFilter;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnImport;
    }
}
