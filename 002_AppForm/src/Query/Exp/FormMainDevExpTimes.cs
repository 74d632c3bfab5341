/*
 * Counts main-device faults per trolley over a date range and shows each trolley's count and total
 * fault seconds in a grid. The same counts are drawn as a bar chart in an embedded web page.
 * Loading the form only sets a three-day default range and opens the chart page; nothing is
 * computed until the query button is pressed. The query sizes its arrays from the trolley device
 * list, so grid rows and chart bars follow that list rather than the database rows. The chart can
 * be saved as a JPEG or BMP image, and the grid can be exported.
 */
namespace AppForm.Query.Exp
{
    using AppData.Config;
    using AppData.Dev;
    using AppData.Line;
    using AppForm.Properties;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;

    public class FormMainDevExpTimes : Form
    {
        private Label label3;
        private DateTimePicker dtpStart;
        private DateTimePicker dtpEnd;
        private Label label4;
        private WebBrowser wbException;
        private Button btnExport;
        private Button btnQuery;
        private Panel panel1;
        private Button btnSaveImage;
        private Splitter splitter1;
        private PlatingComponent.PlatingGrid grdResults;
        private IContainer components = null;
        private DataGridViewTextBoxColumn colDev;
        private DataGridViewTextBoxColumn colCount;
        private DataGridViewTextBoxColumn colTime;

        public FormMainDevExpTimes()
        {
            this.InitializeComponent();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            AppComm.Comm.PlatingComm.ExportGrid("主设备故障次数", this.grdResults);
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            // Parallel arrays indexed by device position hold the labels, the fault counts and the
            // summed ExpTime; counts are floats, the form in which they are handed to
            // ShowBarChart.
            string[] data = new string[DevMgr.Trolley.Devs.Count];
            float[] counts = new float[DevMgr.Trolley.Devs.Count];
            float[] times = new float[DevMgr.Trolley.Devs.Count];
            for (int i = 0; i < DevMgr.Trolley.Devs.Count; i++)
            {
                data[i] = DevMgr.Trolley.Devs[i].ToString();
            }
            string sql = "select DevID,ErrCode,ErrName,ExpTime from TExp_MainDev where ExpBeginTime>=:1 and ExpBeginTime<=:2 ";
            System.Data.DataTable table = AppComm.DB.LocalDB.ExpDB.Query(sql, new object[] { this.dtpStart.Value.Date.ToString("yyyy-MM-dd 00:00:00"), this.dtpEnd.Value.Date.ToString("yyyy-MM-dd 23:59:59") });
            foreach (System.Data.DataRow row in table.Rows)
            {
                int devId;
                int expTime;
                // DevID is treated as 1-based, so DevID 1 goes to index 0; a row with a
                // non-numeric or out-of-range DevID is left out of both totals.
                if (int.TryParse(row["DevID"].ToString(), out devId) && (devId >= 1) && (devId <= data.Length))
                {
                    counts[devId - 1] = (float) (counts[devId - 1] + 1f);
                    // The fault is counted even when ExpTime does not parse; for example, two rows
                    // for DevID 2 with ExpTime 30 and empty give count 2 and time 30.
                    if (int.TryParse(row["ExpTime"].ToString(), out expTime))
                    {
                        times[devId - 1] = times[devId - 1] + expTime;
                    }
                }
            }
            this.grdResults.Rows.Clear();
            // Adds one row per device, including devices with zero faults.
            for (int j = 0; j < data.Length; j++)
            {
                this.grdResults.Rows.Add();
                DataGridViewRow gridRow = this.grdResults.Rows[this.grdResults.Rows.Count - 1];
                gridRow.Cells["colDev"].Value = data[j];
                gridRow.Cells["colCount"].Value = counts[j];
                gridRow.Cells["colTime"].Value = times[j];
            }
            AppComm.Comm.PlatingComm.ShowBarChart(this.wbException, data, counts, "天车故障次数", "故障次数");
        }

        private void btnSaveImage_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog {
                Filter = "图像文件(*.jpg)|*.jpg|Bmp文件(*.bmp)|*.bmp",
                FilterIndex = 0,
                RestoreDirectory = true
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Captures the browser area at its current size.
                Bitmap bitmap = new Bitmap(this.wbException.Width, this.wbException.Height);
                this.wbException.DrawToBitmap(bitmap, new Rectangle(0, 0, this.wbException.Width, this.wbException.Height));
                // Only a .bmp extension, in any letter case, gives BMP; every other name, .jpg
                // included, is saved as JPEG.
                ImageFormat format = string.Equals(Path.GetExtension(dialog.FileName), ".bmp", StringComparison.OrdinalIgnoreCase) ? ImageFormat.Bmp : ImageFormat.Jpeg;
                bitmap.Save(dialog.FileName, format);
                bitmap.Dispose();
                // Opens the saved file with whatever program the system associates with its
                // extension; where none can open it, the failure is only logged, as the exports do.
                try
                {
                    System.Diagnostics.Process.Start(dialog.FileName);
                }
                catch (Exception ex)
                {
                    ClientUtil.LogUtil.LogFactory.GetLog(ClientUtil.LogUtil.LogFactory.DEFAULT_LOG, "").Debug(ex.ToString());
                }
            }
        }

        private void FormMainDevExpTimes_Load(object sender, EventArgs e)
        {
            this.dtpStart.Value = DateTime.Now.AddDays(-3.0);
            this.dtpEnd.Value = DateTime.Now;
            // Loads the page into which btnQuery_Click later draws the chart, from an html folder
            // under the program's base directory.
            this.wbException.Navigate(new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"html\datapage.html")));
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
        /// Docking is resolved from the last-added control backwards: grdResults takes the bottom,
        /// splitter1 sits above it to resize it, panel1 takes the top and wbException fills the
        /// remaining space.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormMainDevExpTimes));
            this.grdResults = new PlatingComponent.PlatingGrid(this.components);
            this.label3 = new System.Windows.Forms.Label();
            this.dtpStart = new System.Windows.Forms.DateTimePicker();
            this.dtpEnd = new System.Windows.Forms.DateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.wbException = new System.Windows.Forms.WebBrowser();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnQuery = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSaveImage = new System.Windows.Forms.Button();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.colDev = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdResults)).BeginInit();
            base.SuspendLayout();
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(0x11, 11);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0x35, 12);
            this.label3.TabIndex = 0x61;
            this.label3.Text = "故障时间";
            this.dtpStart.Location = new System.Drawing.Point(0x4b, 7);
            this.dtpStart.Name = "dtpStart";
            this.dtpStart.Size = new System.Drawing.Size(0x6d, 0x15);
            this.dtpStart.TabIndex = 0x62;
            this.dtpEnd.Location = new System.Drawing.Point(0xcc, 7);
            this.dtpEnd.Name = "dtpEnd";
            this.dtpEnd.Size = new System.Drawing.Size(0x6d, 0x15);
            this.dtpEnd.TabIndex = 0x63;
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(0xbb, 12);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(11, 12);
            this.label4.TabIndex = 0x65;
            this.label4.Text = "-";
            this.wbException.Dock = DockStyle.Fill;
            this.wbException.Location = new System.Drawing.Point(0, 0x26);
            this.wbException.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbException.Name = "wbException";
            this.wbException.Size = new System.Drawing.Size(0x388, 0xe9);
            this.wbException.TabIndex = 0x6f;
            this.btnExport.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnExport.Image = Resources.download;
            this.btnExport.Location = new System.Drawing.Point(800, 5);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(90, 0x1a);
            this.btnExport.TabIndex = 0x67;
            this.btnExport.Text = "导出Excel";
            this.btnExport.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            this.btnQuery.Image = Resources.piechart_s;
            this.btnQuery.Location = new System.Drawing.Point(0x14c, 5);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new System.Drawing.Size(0x4b, 0x1a);
            this.btnQuery.TabIndex = 0x66;
            this.btnQuery.Text = "统计";
            this.btnQuery.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnQuery.UseVisualStyleBackColor = true;
            this.btnQuery.Click += new EventHandler(this.btnQuery_Click);
            this.panel1.Controls.Add(this.btnSaveImage);
            this.panel1.Controls.Add(this.btnExport);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.dtpStart);
            this.panel1.Controls.Add(this.dtpEnd);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.btnQuery);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(0x388, 0x26);
            this.panel1.TabIndex = 0x70;
            this.btnSaveImage.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnSaveImage.Image = Resources.image;
            this.btnSaveImage.Location = new System.Drawing.Point(675, 6);
            this.btnSaveImage.Name = "btnSaveImage";
            this.btnSaveImage.Size = new System.Drawing.Size(90, 0x1a);
            this.btnSaveImage.TabIndex = 0x6b;
            this.btnSaveImage.Text = "保存图片";
            this.btnSaveImage.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnSaveImage.UseVisualStyleBackColor = true;
            this.btnSaveImage.Click += new EventHandler(this.btnSaveImage_Click);
            this.splitter1.BackColor = Color.LightBlue;
            this.splitter1.Dock = DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(0, 0x10f);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(0x388, 3);
            this.splitter1.TabIndex = 0x71;
            this.splitter1.TabStop = false;
            this.grdResults.AllowUserToAddRows = false;
            this.grdResults.AllowUserToDeleteRows = false;
            this.grdResults.AllowUserToResizeRows = false;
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
            this.grdResults.Columns.AddRange(new DataGridViewColumn[] { this.colDev, this.colCount, this.colTime });
            this.grdResults.ColumnTreeView = null;
            this.grdResults.Dock = DockStyle.Bottom;
            this.grdResults.Location = new System.Drawing.Point(0, 0x112);
            this.grdResults.MergeColumnNames = (List<string>) resources.GetObject("grdResults.MergeColumnNames");
            this.grdResults.Name = "grdResults";
            this.grdResults.RefreshAtHscroll = true;
            this.grdResults.RowHeadersVisible = false;
            this.grdResults.RowTemplate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            this.grdResults.RowTemplate.Height = 0x17;
            this.grdResults.Size = new System.Drawing.Size(0x388, 0xba);
            this.grdResults.TabIndex = 0x6e;
            this.colDev.HeaderText = "设备";
            this.colDev.Name = "colDev";
            this.colDev.ReadOnly = true;
            this.colDev.Width = 200;
            this.colCount.HeaderText = "故障次数";
            this.colCount.Name = "colCount";
            this.colCount.ReadOnly = true;
            this.colTime.HeaderText = "总故障时间(秒)";
            this.colTime.Name = "colTime";
            this.colTime.ReadOnly = true;
            this.colTime.Width = 150;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x388, 460);
            base.Controls.Add(this.wbException);
            base.Controls.Add(this.panel1);
            base.Controls.Add(this.splitter1);
            base.Controls.Add(this.grdResults);
            base.Name = "FormMainDevExpTimes";
            this.Text = "主设备故障次数统计";
            base.Load += new EventHandler(this.FormMainDevExpTimes_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdResults)).EndInit();
            base.ResumeLayout(false);
        }
    }
}
