namespace AppForm.Line
{
    partial class FormTankDetail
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTankDetail));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.laTank = new System.Windows.Forms.Label();
            this.tabctlMain = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.grdDetail = new PlatingComponent.PlatingGrid(this.components);
            this.colTank = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStartTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colEndTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStayTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colExp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabCurrent = new System.Windows.Forms.TabPage();
            this.laFiebar = new System.Windows.Forms.Label();
            this.tmRefresh = new System.Windows.Forms.Timer(this.components);
            this.laParam = new System.Windows.Forms.Label();
            this.tabThermostate = new System.Windows.Forms.TabPage();
            this.wbCurrent = new System.Windows.Forms.WebBrowser();
            this.wbTemperature = new System.Windows.Forms.WebBrowser();
            this.tabctlMain.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDetail)).BeginInit();
            this.tabCurrent.SuspendLayout();
            this.tabThermostate.SuspendLayout();
            this.SuspendLayout();
            // 
            // laTank
            // 
            this.laTank.AutoSize = true;
            this.laTank.Font = new System.Drawing.Font("宋体", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.laTank.ForeColor = System.Drawing.Color.Blue;
            this.laTank.Location = new System.Drawing.Point(13, 13);
            this.laTank.Name = "laTank";
            this.laTank.Size = new System.Drawing.Size(76, 21);
            this.laTank.TabIndex = 0;
            this.laTank.Text = "槽位：";
            // 
            // tabctlMain
            // 
            this.tabctlMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabctlMain.Controls.Add(this.tabPage1);
            this.tabctlMain.Controls.Add(this.tabCurrent);
            this.tabctlMain.Controls.Add(this.tabThermostate);
            this.tabctlMain.Location = new System.Drawing.Point(3, 50);
            this.tabctlMain.Name = "tabctlMain";
            this.tabctlMain.SelectedIndex = 0;
            this.tabctlMain.Size = new System.Drawing.Size(700, 363);
            this.tabctlMain.TabIndex = 1;
            this.tabctlMain.SelectedIndexChanged += new System.EventHandler(this.tabctlMain_SelectedIndexChanged);
            this.tabctlMain.TabIndexChanged += new System.EventHandler(this.tabctlMain_TabIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.grdDetail);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(692, 337);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "飞钯历史";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // grdDetail
            // 
            this.grdDetail.AllowUserToAddRows = false;
            this.grdDetail.AllowUserToDeleteRows = false;
            this.grdDetail.AllowUserToResizeRows = false;
            this.grdDetail.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.grdDetail.CellHeight = 25;
            this.grdDetail.ColumnDeep = 1;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdDetail.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.grdDetail.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdDetail.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTank,
            this.colStartTime,
            this.colEndTime,
            this.colStayTime,
            this.colExp});
            this.grdDetail.ColumnTreeView = null;
            this.grdDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdDetail.Location = new System.Drawing.Point(3, 3);
            this.grdDetail.MergeColumnNames = ((System.Collections.Generic.List<string>)(resources.GetObject("grdDetail.MergeColumnNames")));
            this.grdDetail.Name = "grdDetail";
            this.grdDetail.RefreshAtHscroll = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdDetail.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.grdDetail.RowHeadersVisible = false;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdDetail.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.grdDetail.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.grdDetail.RowTemplate.Height = 23;
            this.grdDetail.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdDetail.Size = new System.Drawing.Size(686, 331);
            this.grdDetail.TabIndex = 86;
            // 
            // colTank
            // 
            this.colTank.HeaderText = "槽位";
            this.colTank.Name = "colTank";
            this.colTank.ReadOnly = true;
            this.colTank.Width = 120;
            // 
            // colStartTime
            // 
            this.colStartTime.HeaderText = "入槽时间";
            this.colStartTime.Name = "colStartTime";
            this.colStartTime.ReadOnly = true;
            // 
            // colEndTime
            // 
            this.colEndTime.HeaderText = "离槽时间";
            this.colEndTime.Name = "colEndTime";
            this.colEndTime.ReadOnly = true;
            // 
            // colStayTime
            // 
            this.colStayTime.HeaderText = "停留时间";
            this.colStayTime.Name = "colStayTime";
            this.colStayTime.ReadOnly = true;
            // 
            // colExp
            // 
            this.colExp.HeaderText = "异常";
            this.colExp.Name = "colExp";
            this.colExp.ReadOnly = true;
            // 
            // tabCurrent
            // 
            this.tabCurrent.Controls.Add(this.wbCurrent);
            this.tabCurrent.Location = new System.Drawing.Point(4, 22);
            this.tabCurrent.Name = "tabCurrent";
            this.tabCurrent.Padding = new System.Windows.Forms.Padding(3);
            this.tabCurrent.Size = new System.Drawing.Size(692, 337);
            this.tabCurrent.TabIndex = 1;
            this.tabCurrent.Text = "电流曲线";
            this.tabCurrent.UseVisualStyleBackColor = true;
            // 
            // laFiebar
            // 
            this.laFiebar.AutoSize = true;
            this.laFiebar.Font = new System.Drawing.Font("宋体", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.laFiebar.ForeColor = System.Drawing.Color.Blue;
            this.laFiebar.Location = new System.Drawing.Point(234, 9);
            this.laFiebar.Name = "laFiebar";
            this.laFiebar.Size = new System.Drawing.Size(76, 21);
            this.laFiebar.TabIndex = 2;
            this.laFiebar.Text = "飞钯：";
            // 
            // tmRefresh
            // 
            this.tmRefresh.Interval = 300;
            this.tmRefresh.Tick += new System.EventHandler(this.tmRefresh_Tick);
            // 
            // laParam
            // 
            this.laParam.AutoSize = true;
            this.laParam.Font = new System.Drawing.Font("宋体", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.laParam.ForeColor = System.Drawing.Color.Blue;
            this.laParam.Location = new System.Drawing.Point(378, 9);
            this.laParam.Name = "laParam";
            this.laParam.Size = new System.Drawing.Size(76, 21);
            this.laParam.TabIndex = 3;
            this.laParam.Text = "参数：";
            // 
            // tabThermostate
            // 
            this.tabThermostate.Controls.Add(this.wbTemperature);
            this.tabThermostate.Location = new System.Drawing.Point(4, 22);
            this.tabThermostate.Name = "tabThermostate";
            this.tabThermostate.Padding = new System.Windows.Forms.Padding(3);
            this.tabThermostate.Size = new System.Drawing.Size(692, 337);
            this.tabThermostate.TabIndex = 2;
            this.tabThermostate.Text = "温度曲线";
            this.tabThermostate.UseVisualStyleBackColor = true;
            // 
            // wbCurrent
            // 
            this.wbCurrent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbCurrent.Location = new System.Drawing.Point(3, 3);
            this.wbCurrent.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbCurrent.Name = "wbCurrent";
            this.wbCurrent.Size = new System.Drawing.Size(686, 331);
            this.wbCurrent.TabIndex = 141;
            // 
            // wbTemperature
            // 
            this.wbTemperature.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbTemperature.Location = new System.Drawing.Point(3, 3);
            this.wbTemperature.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbTemperature.Name = "wbTemperature";
            this.wbTemperature.Size = new System.Drawing.Size(686, 331);
            this.wbTemperature.TabIndex = 142;
            // 
            // FormTankDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(708, 416);
            this.Controls.Add(this.laParam);
            this.Controls.Add(this.laFiebar);
            this.Controls.Add(this.tabctlMain);
            this.Controls.Add(this.laTank);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "FormTankDetail";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "槽位详细信息";
            this.Load += new System.EventHandler(this.FormTankDetail_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormTankDetail_KeyDown);
            this.tabctlMain.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdDetail)).EndInit();
            this.tabCurrent.ResumeLayout(false);
            this.tabThermostate.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label laTank;
        private System.Windows.Forms.TabControl tabctlMain;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabCurrent;
        private System.Windows.Forms.Label laFiebar;
        private System.Windows.Forms.Timer tmRefresh;
        private PlatingComponent.PlatingGrid grdDetail;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTank;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStartTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colEndTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStayTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colExp;
        private System.Windows.Forms.Label laParam;
        private System.Windows.Forms.TabPage tabThermostate;
        private System.Windows.Forms.WebBrowser wbCurrent;
        private System.Windows.Forms.WebBrowser wbTemperature;
    }
}
