/*
 * Shows recorded main-device faults from TExp_MainDev in a read-only grid, filtered by a date
 * range and, optionally, by one error code. On load, the form fills the error-code list, sets both
 * dates to today and runs the query once, so the grid opens with today's records. Each query
 * rebuilds every grid row from a fresh result table, and the export button writes out whatever the
 * grid currently holds.
 */
namespace AppForm.Query.Exp
{
    using AppData.Config;
    using AppForm.Properties;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class FormMainDevExp : Form
    {
        /// <summary>
        /// btnQuery_Click writes cells using column Names as string keys, so renaming a column
        /// means changing both places.
        /// </summary>
        private PlatingComponent.PlatingGrid grdResults;
        private Button btnExport;
        private Label label4;
        private ComboBox cmbErrCodes;
        private Button btnQuery;
        private DateTimePicker dtpEnd;
        private DateTimePicker dtpStart;
        private Label label3;
        private Label label2;
        private IContainer components = null;
        private DataGridViewTextBoxColumn colDev;
        private DataGridViewTextBoxColumn colError;
        private DataGridViewTextBoxColumn colStartTime;
        private DataGridViewTextBoxColumn colEndTime;
        private DataGridViewTextBoxColumn colExpTime;
        private DataGridViewTextBoxColumn colFiebarInfo;

        public FormMainDevExp()
        {
            this.InitializeComponent();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            AppComm.Comm.PlatingComm.ExportGrid("主设备故障记录", this.grdResults);
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            string sql = "select DevID,ExpBeginTime,ErrCode,ErrName,ExpEndTime,ExpTime,FiebarNo,PartA from TExp_MainDev where ExpBeginTime>=:1 and ExpBeginTime<=:2 ";
            // Covers whole days, from the start picker's date at 00:00:00 through the end picker's
            // date at 23:59:59, and passes both bounds as text.
            List<object> args = new List<object> { this.dtpStart.Value.Date.ToString("yyyy-MM-dd 00:00:00"), this.dtpEnd.Value.Date.ToString("yyyy-MM-dd 23:59:59") };
            // The leading empty entry is a string, so this cast yields null and no error-code
            // condition or third argument is added.
            ErrorCodeConfig selectedItem = this.cmbErrCodes.SelectedItem as ErrorCodeConfig;
            if (selectedItem != null)
            {
                sql = sql + " and ErrCode=:3 ";
                args.Add(selectedItem.ErrCode);
            }
            System.Data.DataTable table = AppComm.DB.LocalDB.ExpDB.Query(sql, args.ToArray());
            this.grdResults.Rows.Clear();
            foreach (System.Data.DataRow row in table.Rows)
            {
                this.grdResults.Rows.Add();
                DataGridViewRow gridRow = this.grdResults.Rows[this.grdResults.Rows.Count - 1];
                gridRow.Cells["colDev"].Value = row["DevID"].ToString();
                // Joins code and name with a hyphen; for example, code 12 and name Jam give
                // 12-Jam.
                gridRow.Cells["colError"].Value = string.Format("{0}-{1}", row["ErrCode"].ToString(), row["ErrName"].ToString());
                gridRow.Cells["colStartTime"].Value = row["ExpBeginTime"].ToString();
                gridRow.Cells["colEndTime"].Value = row["ExpEndTime"].ToString();
                gridRow.Cells["colExpTime"].Value = row["ExpTime"].ToString();
                string fiebarInfo = "";
                string fiebarNo = row["FiebarNo"].ToString();
                // An empty FiebarNo or "0" leaves the cell blank; PartA is appended only when a
                // number is present and PartA itself is non-empty.
                if (!(string.IsNullOrEmpty(fiebarNo) || (fiebarNo == "0")))
                {
                    fiebarInfo = string.Format("钯号[{0}]", fiebarNo);
                    if (!string.IsNullOrEmpty(row["PartA"].ToString()))
                    {
                        fiebarInfo = fiebarInfo + "料号:" + row["PartA"].ToString();
                    }
                }
                gridRow.Cells["colFiebarInfo"].Value = fiebarInfo;
                gridRow.Tag = row;
            }
        }

        private void FormMainDevExp_Load(object sender, EventArgs e)
        {
            this.cmbErrCodes.Items.Clear();
            // The empty first entry stands for all codes; after it come only codes whose device
            // type is named trolley.
            this.cmbErrCodes.Items.Add("");
            foreach (ErrorCodeConfig config in WarningConfig.ErrorCodes)
            {
                if (config.ErrDevType.Name != "trolley")
                {
                    continue;
                }
                this.cmbErrCodes.Items.Add(config);
            }
            this.dtpStart.Value = DateTime.Now;
            this.dtpEnd.Value = DateTime.Now;
            // Runs the query with the dates just set; btnQuery_Click does not use its sender or
            // event arguments.
            this.btnQuery_Click(null, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid is anchored on all four sides so it grows with the form, and its merge-column
        /// list is read from the form's resource file.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormMainDevExp));
            this.grdResults = new PlatingComponent.PlatingGrid(this.components);
            this.btnExport = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbErrCodes = new System.Windows.Forms.ComboBox();
            this.btnQuery = new System.Windows.Forms.Button();
            this.dtpEnd = new System.Windows.Forms.DateTimePicker();
            this.dtpStart = new System.Windows.Forms.DateTimePicker();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.colDev = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colError = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStartTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colEndTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colExpTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFiebarInfo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grdResults)).BeginInit();
            base.SuspendLayout();
            this.grdResults.AllowUserToAddRows = false;
            this.grdResults.AllowUserToDeleteRows = false;
            this.grdResults.AllowUserToResizeRows = false;
            this.grdResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grdResults.BackgroundColor = Color.FromArgb(0xc0, 0xc0, 0xff);
            this.grdResults.CellHeight = 0x19;
            this.grdResults.ColumnDeep = 1;
            DataGridViewCellStyle style = new DataGridViewCellStyle {
                Alignment = DataGridViewContentAlignment.MiddleCenter,
                BackColor = SystemColors.Control,
                Font = new Font("宋体", 9f, FontStyle.Regular, GraphicsUnit.Point, 0x86),
                ForeColor = SystemColors.WindowText,
                SelectionBackColor = SystemColors.Highlight,
                SelectionForeColor = SystemColors.HighlightText,
                WrapMode = DataGridViewTriState.True
            };
            this.grdResults.ColumnHeadersDefaultCellStyle = style;
            this.grdResults.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdResults.Columns.AddRange(new DataGridViewColumn[] { this.colDev, this.colError, this.colStartTime, this.colEndTime, this.colExpTime, this.colFiebarInfo });
            this.grdResults.ColumnTreeView = null;
            this.grdResults.Location = new Point(11, 60);
            this.grdResults.MergeColumnNames = (List<string>) resources.GetObject("grdResults.MergeColumnNames");
            this.grdResults.Name = "grdResults";
            this.grdResults.RefreshAtHscroll = true;
            this.grdResults.RowHeadersVisible = false;
            this.grdResults.RowTemplate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            this.grdResults.RowTemplate.Height = 0x17;
            this.grdResults.Size = new Size(0x391, 0x183);
            this.grdResults.TabIndex = 0x71;
            this.btnExport.Image = Resources.download;
            this.btnExport.Location = new Point(810, 12);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(90, 0x1a);
            this.btnExport.TabIndex = 0x70;
            this.btnExport.Text = "导出Excel";
            this.btnExport.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            this.label4.AutoSize = true;
            this.label4.Location = new Point(0x1ab, 0x15);
            this.label4.Name = "label4";
            this.label4.Size = new Size(11, 12);
            this.label4.TabIndex = 110;
            this.label4.Text = "-";
            this.cmbErrCodes.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbErrCodes.FormattingEnabled = true;
            this.cmbErrCodes.Location = new Point(0x47, 0x10);
            this.cmbErrCodes.Name = "cmbErrCodes";
            this.cmbErrCodes.Size = new Size(0xa8, 20);
            this.cmbErrCodes.TabIndex = 0x6d;
            this.btnQuery.Image = Resources.query;
            this.btnQuery.Location = new Point(0x23c, 14);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new Size(0x4b, 0x1a);
            this.btnQuery.TabIndex = 0x6f;
            this.btnQuery.Text = "查询";
            this.btnQuery.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnQuery.UseVisualStyleBackColor = true;
            this.btnQuery.Click += new EventHandler(this.btnQuery_Click);
            this.dtpEnd.Location = new Point(0x1bc, 0x10);
            this.dtpEnd.Name = "dtpEnd";
            this.dtpEnd.Size = new Size(0x6d, 0x15);
            this.dtpEnd.TabIndex = 0x6c;
            this.dtpStart.Location = new Point(0x13b, 0x10);
            this.dtpStart.Name = "dtpStart";
            this.dtpStart.Size = new Size(0x6d, 0x15);
            this.dtpStart.TabIndex = 0x6b;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(0x101, 20);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0x35, 12);
            this.label3.TabIndex = 0x6a;
            this.label3.Text = "故障时间";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(0x10, 20);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x35, 12);
            this.label2.TabIndex = 0x69;
            this.label2.Text = "故障原因";
            this.colDev.HeaderText = "吊车";
            this.colDev.Name = "colDev";
            this.colDev.ReadOnly = true;
            this.colDev.Width = 80;
            this.colError.HeaderText = "异常原因";
            this.colError.Name = "colError";
            this.colError.ReadOnly = true;
            this.colError.Width = 300;
            this.colStartTime.HeaderText = "开始时间";
            this.colStartTime.Name = "colStartTime";
            this.colStartTime.ReadOnly = true;
            this.colStartTime.Width = 130;
            this.colEndTime.HeaderText = "解除时间";
            this.colEndTime.Name = "colEndTime";
            this.colEndTime.ReadOnly = true;
            this.colEndTime.Width = 130;
            this.colExpTime.HeaderText = "持续时间";
            this.colExpTime.Name = "colExpTime";
            this.colExpTime.ReadOnly = true;
            this.colFiebarInfo.HeaderText = "飞钯资料";
            this.colFiebarInfo.Name = "colFiebarInfo";
            this.colFiebarInfo.ReadOnly = true;
            this.colFiebarInfo.Width = 150;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x3a8, 0x1cb);
            base.Controls.Add(this.grdResults);
            base.Controls.Add(this.btnExport);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.cmbErrCodes);
            base.Controls.Add(this.btnQuery);
            base.Controls.Add(this.dtpEnd);
            base.Controls.Add(this.dtpStart);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.label2);
            base.Name = "FormMainDevExp";
            this.Text = "主设备异常";
            base.Load += new EventHandler(this.FormMainDevExp_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdResults)).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
