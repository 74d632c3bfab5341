namespace AppForm.Config.Part
{
    partial class FormABSPartNos
    {
        /// <summary>
        /// 必需的设计器变量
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormABSPartNos));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.txtPartName = new System.Windows.Forms.TextBox();
            this.colPLCOpt = new System.Windows.Forms.DataGridViewLinkColumn();
            this.colPLCPartNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPLCIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.grdPLC = new PlatingComponent.PlatingGrid(this.components);
            this.grdAllPartNos = new PlatingComponent.PlatingGrid(this.components);
            this.colIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPartNo = new System.Windows.Forms.DataGridViewLinkColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCopy = new System.Windows.Forms.Button();
            this.btnReadAll = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnFilter = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnDel = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.grdPLC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdAllPartNos)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtPartName
            // 
            this.txtPartName.Location = new System.Drawing.Point(409, 11);
            this.txtPartName.Name = "txtPartName";
            this.txtPartName.Size = new System.Drawing.Size(139, 21);
            this.txtPartName.TabIndex = 91;
            // 
            // colPLCOpt
            // 
            this.colPLCOpt.HeaderText = "";
            this.colPLCOpt.Name = "colPLCOpt";
            this.colPLCOpt.ReadOnly = true;
            this.colPLCOpt.Width = 40;
            // 
            // colPLCPartNo
            // 
            this.colPLCPartNo.HeaderText = "PLC料号";
            this.colPLCPartNo.Name = "colPLCPartNo";
            this.colPLCPartNo.ReadOnly = true;
            this.colPLCPartNo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colPLCIndex
            // 
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.LightGray;
            this.colPLCIndex.DefaultCellStyle = dataGridViewCellStyle1;
            this.colPLCIndex.HeaderText = "位址";
            this.colPLCIndex.Name = "colPLCIndex";
            this.colPLCIndex.ReadOnly = true;
            this.colPLCIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colPLCIndex.Width = 40;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter1.Location = new System.Drawing.Point(726, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 425);
            this.splitter1.TabIndex = 35;
            this.splitter1.TabStop = false;
            // 
            // grdPLC
            // 
            this.grdPLC.AllowUserToAddRows = false;
            this.grdPLC.AllowUserToDeleteRows = false;
            this.grdPLC.AllowUserToResizeRows = false;
            this.grdPLC.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdPLC.CellHeight = 25;
            this.grdPLC.ColumnDeep = 1;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdPLC.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.grdPLC.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdPLC.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colPLCIndex,
            this.colPLCPartNo,
            this.colPLCOpt});
            this.grdPLC.ColumnTreeView = null;
            this.grdPLC.Dock = System.Windows.Forms.DockStyle.Right;
            this.grdPLC.Location = new System.Drawing.Point(729, 0);
            this.grdPLC.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdPLC.MergeColumnNames")));
            this.grdPLC.Name = "grdPLC";
            this.grdPLC.RefreshAtHscroll = true;
            this.grdPLC.RowHeadersVisible = false;
            this.grdPLC.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdPLC.RowTemplate.Height = 23;
            this.grdPLC.Size = new System.Drawing.Size(215, 425);
            this.grdPLC.TabIndex = 34;
            this.grdPLC.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdPLC_CellContentClick);
            // 
            // grdAllPartNos
            // 
            this.grdAllPartNos.AllowUserToAddRows = false;
            this.grdAllPartNos.AllowUserToDeleteRows = false;
            this.grdAllPartNos.AllowUserToResizeRows = false;
            this.grdAllPartNos.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdAllPartNos.CellHeight = 25;
            this.grdAllPartNos.ColumnDeep = 1;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdAllPartNos.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.grdAllPartNos.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdAllPartNos.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colIndex,
            this.colPartNo});
            this.grdAllPartNos.ColumnTreeView = null;
            this.grdAllPartNos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdAllPartNos.Location = new System.Drawing.Point(0, 0);
            this.grdAllPartNos.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdAllPartNos.MergeColumnNames")));
            this.grdAllPartNos.Name = "grdAllPartNos";
            this.grdAllPartNos.RefreshAtHscroll = true;
            this.grdAllPartNos.RowHeadersVisible = false;
            this.grdAllPartNos.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdAllPartNos.RowTemplate.Height = 23;
            this.grdAllPartNos.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdAllPartNos.Size = new System.Drawing.Size(726, 425);
            this.grdAllPartNos.TabIndex = 33;
            this.grdAllPartNos.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdAllPartNos_CellContentClick);
            this.grdAllPartNos.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdAllPartNos_CellDoubleClick);
            // 
            // colIndex
            // 
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.LightGray;
            this.colIndex.DefaultCellStyle = dataGridViewCellStyle4;
            this.colIndex.HeaderText = "序号";
            this.colIndex.Name = "colIndex";
            this.colIndex.ReadOnly = true;
            this.colIndex.Width = 40;
            // 
            // colPartNo
            // 
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.LightGray;
            this.colPartNo.DefaultCellStyle = dataGridViewCellStyle5;
            this.colPartNo.HeaderText = "本地料号";
            this.colPartNo.Name = "colPartNo";
            this.colPartNo.ReadOnly = true;
            this.colPartNo.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colPartNo.Width = 120;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.grdAllPartNos);
            this.panel1.Controls.Add(this.splitter1);
            this.panel1.Controls.Add(this.grdPLC);
            this.panel1.Location = new System.Drawing.Point(4, 42);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(944, 425);
            this.panel1.TabIndex = 90;
            // 
            // btnCopy
            // 
            this.btnCopy.Image = global::AppForm.Properties.Resources.copy;
            this.btnCopy.Location = new System.Drawing.Point(192, 8);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(75, 28);
            this.btnCopy.TabIndex = 95;
            this.btnCopy.Text = "复制";
            this.btnCopy.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnReadAll
            // 
            this.btnReadAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReadAll.Image = global::AppForm.Properties.Resources.communication;
            this.btnReadAll.Location = new System.Drawing.Point(873, 6);
            this.btnReadAll.Name = "btnReadAll";
            this.btnReadAll.Size = new System.Drawing.Size(75, 28);
            this.btnReadAll.TabIndex = 94;
            this.btnReadAll.Text = "读取";
            this.btnReadAll.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnReadAll.UseVisualStyleBackColor = true;
            this.btnReadAll.Click += new System.EventHandler(this.btnReadAll_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Image = global::AppForm.Properties.Resources.edit;
            this.btnEdit.Location = new System.Drawing.Point(99, 8);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(75, 28);
            this.btnEdit.TabIndex = 93;
            this.btnEdit.Text = "修改";
            this.btnEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnFilter
            // 
            this.btnFilter.Image = global::AppForm.Properties.Resources.query;
            this.btnFilter.Location = new System.Drawing.Point(550, 7);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(75, 28);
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
            this.btnExport.Location = new System.Drawing.Point(694, 9);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(91, 27);
            this.btnExport.TabIndex = 89;
            this.btnExport.Text = "导出Excel";
            this.btnExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnDel
            // 
            this.btnDel.Image = global::AppForm.Properties.Resources.minus_2;
            this.btnDel.Location = new System.Drawing.Point(285, 8);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(75, 28);
            this.btnDel.TabIndex = 88;
            this.btnDel.Text = "删除";
            this.btnDel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Image = global::AppForm.Properties.Resources.plus_2;
            this.btnAdd.Location = new System.Drawing.Point(5, 8);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 28);
            this.btnAdd.TabIndex = 87;
            this.btnAdd.Text = "新增";
            this.btnAdd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // FormPartNos
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(952, 472);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.btnReadAll);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnFilter);
            this.Controls.Add(this.txtPartName);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnAdd);
            this.Name = "FormPartNos";
            this.Text = "料号资料配置";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormPartNos_FormClosing);
            this.Load += new System.EventHandler(this.FormPartNos_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdPLC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdAllPartNos)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ClientUtil.LogUtil.PlatingLog logger;
        private System.Windows.Forms.Button btnReadAll;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnFilter;
        private System.Windows.Forms.TextBox txtPartName;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.DataGridViewLinkColumn colPLCOpt;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPLCPartNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPLCIndex;
        private System.Windows.Forms.Splitter splitter1;
        private PlatingComponent.PlatingGrid grdPLC;
        private PlatingComponent.PlatingGrid grdAllPartNos;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIndex;
        private System.Windows.Forms.DataGridViewLinkColumn colPartNo;
        private System.Windows.Forms.Button btnCopy;
    }
}
