namespace AppForm.Config.Line
{
    public partial class FormTrolleyFlowEdit : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 用于设置或清理任何使用的资源。
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTrolleyFlowEdit));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.grdItems = new PlatingComponent.PlatingGrid(this.components);
            this.btnSave = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.txtDesc = new System.Windows.Forms.RichTextBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtHelp = new System.Windows.Forms.RichTextBox();
            this.btnFilter = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbTrolley = new System.Windows.Forms.ComboBox();
            this.colSeq = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTrolley = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colActionType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colParam = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colDropWater = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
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
            this.colSeq,
            this.colTrolley,
            this.colCode,
            this.colActionType,
            this.colParam,
            this.colDropWater,
            this.colDesc});
            this.grdItems.ColumnTreeView = null;
            this.grdItems.Location = new System.Drawing.Point(309, 6);
            this.grdItems.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdItems.MergeColumnNames")));
            this.grdItems.Name = "grdItems";
            this.grdItems.RefreshAtHscroll = true;
            this.grdItems.RowHeadersVisible = false;
            this.grdItems.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdItems.RowTemplate.Height = 23;
            this.grdItems.Size = new System.Drawing.Size(642, 484);
            this.grdItems.TabIndex = 97;
            this.grdItems.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdItems_CellEndEdit);
            // 
            // btnSave
            // 
            this.btnSave.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnSave.Image = ((System.Drawing.Image)(resources.GetObject("btnSave.Image")));
            this.btnSave.Location = new System.Drawing.Point(10, 126);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(81, 27);
            this.btnSave.TabIndex = 105;
            this.btnSave.Text = "保存";
            this.btnSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnImport
            // 
            this.btnImport.Image = global::AppForm.Properties.Resources.excel20;
            this.btnImport.Location = new System.Drawing.Point(111, 126);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(87, 27);
            this.btnImport.TabIndex = 101;
            this.btnImport.Text = "导入Excel";
            this.btnImport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnExport
            // 
            this.btnExport.Image = global::AppForm.Properties.Resources.download;
            this.btnExport.Location = new System.Drawing.Point(214, 126);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(87, 27);
            this.btnExport.TabIndex = 100;
            this.btnExport.Text = "导出Excel";
            this.btnExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 46);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 12);
            this.label7.TabIndex = 121;
            this.label7.Text = "流程描述";
            // 
            // txtDesc
            // 
            this.txtDesc.Location = new System.Drawing.Point(62, 43);
            this.txtDesc.Name = "txtDesc";
            this.txtDesc.Size = new System.Drawing.Size(241, 70);
            this.txtDesc.TabIndex = 122;
            this.txtDesc.Text = "";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(66, 9);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(162, 21);
            this.txtName.TabIndex = 126;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(7, 12);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(53, 12);
            this.label8.TabIndex = 125;
            this.label8.Text = "流程名称";
            // 
            // txtHelp
            // 
            this.txtHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtHelp.BackColor = System.Drawing.Color.LightGray;
            this.txtHelp.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtHelp.Location = new System.Drawing.Point(6, 276);
            this.txtHelp.Name = "txtHelp";
            this.txtHelp.Size = new System.Drawing.Size(297, 213);
            this.txtHelp.TabIndex = 127;
            this.txtHelp.Text = resources.GetString("txtHelp.Text");
            // 
            // btnFilter
            // 
            this.btnFilter.Image = global::AppForm.Properties.Resources.query;
            this.btnFilter.Location = new System.Drawing.Point(226, 201);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(75, 28);
            this.btnFilter.TabIndex = 129;
            this.btnFilter.Text = "过滤";
            this.btnFilter.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnFilter.UseVisualStyleBackColor = true;
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(69, 211);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 130;
            this.label1.Text = "天车";
            // 
            // cmbTrolley
            // 
            this.cmbTrolley.FormattingEnabled = true;
            this.cmbTrolley.Location = new System.Drawing.Point(105, 207);
            this.cmbTrolley.Name = "cmbTrolley";
            this.cmbTrolley.Size = new System.Drawing.Size(121, 20);
            this.cmbTrolley.TabIndex = 131;
            // 
            // colSeq
            // 
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.LightBlue;
            this.colSeq.DefaultCellStyle = dataGridViewCellStyle2;
            this.colSeq.HeaderText = "序号";
            this.colSeq.Name = "colSeq";
            this.colSeq.ReadOnly = true;
            this.colSeq.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colSeq.Width = 60;
            // 
            // colTrolley
            // 
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.LightBlue;
            this.colTrolley.DefaultCellStyle = dataGridViewCellStyle3;
            this.colTrolley.HeaderText = "天车";
            this.colTrolley.Name = "colTrolley";
            this.colTrolley.ReadOnly = true;
            this.colTrolley.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colTrolley.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTrolley.Width = 60;
            // 
            // colCode
            // 
            this.colCode.HeaderText = "步序内容";
            this.colCode.Name = "colCode";
            this.colCode.Width = 80;
            // 
            // colActionType
            // 
            this.colActionType.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.colActionType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.colActionType.HeaderText = "动作";
            this.colActionType.Name = "colActionType";
            this.colActionType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colActionType.Width = 80;
            // 
            // colParam
            // 
            this.colParam.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.colParam.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.colParam.HeaderText = "";
            this.colParam.Name = "colParam";
            this.colParam.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // colDropWater
            // 
            this.colDropWater.HeaderText = "滴水时间";
            this.colDropWater.Name = "colDropWater";
            this.colDropWater.Width = 80;
            // 
            // colDesc
            // 
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.LightGray;
            this.colDesc.DefaultCellStyle = dataGridViewCellStyle4;
            this.colDesc.HeaderText = "描述";
            this.colDesc.Name = "colDesc";
            this.colDesc.ReadOnly = true;
            this.colDesc.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colDesc.Width = 160;
            // 
            // FormTrolleyFlowEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(956, 495);
            this.Controls.Add(this.cmbTrolley);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnFilter);
            this.Controls.Add(this.txtHelp);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.txtDesc);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.grdItems);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "FormTrolleyFlowEdit";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "吊车流程编辑";
            this.Load += new System.EventHandler(this.FormTrolleyFlow_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormTrolleyFlow_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.grdItems)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private PlatingComponent.PlatingGrid grdItems;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.Button btnSave;
        private AppData.Line.TrolleyFlow _Flow;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.RichTextBox txtDesc;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.RichTextBox txtHelp;
        private System.Windows.Forms.Button btnFilter;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbTrolley;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSeq;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTrolley;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCode;
        private System.Windows.Forms.DataGridViewComboBoxColumn colActionType;
        private System.Windows.Forms.DataGridViewComboBoxColumn colParam;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDropWater;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDesc;
    }
}
