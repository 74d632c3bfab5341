/*
 * Manages part-number records and their assignment to PLC slots through two grids: the full local
 * part list and the list of parts currently held in the PLC. Add, edit and copy open
 * FormPCBPartEdit, then record the result in PartNoMgr, redraw the row, write a part log and save
 * the part to the database. Grid clicks choose an action from a string kept in the clicked cell's
 * Tag, and PLC actions first require a connected PLCMgr.PLC. OnMoveFront reloads both grids from
 * current data, and OnMoveBack stores the form's settings through Comm.RuntimeFormMgr.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ClientUtil.LogUtil;
using PlatingComponent;
using AppData.Part;
using AppData.Line;
using AppComm;
using Comm = AppComm.Comm;

namespace AppForm.Config.Part
{
    public class FormPCBPartNos : Form
    {
        /// <summary>
        /// Created in the constructor under the name "FormPartNos2", not the class name.
        /// </summary>
        private PlatingLog logger;

        public FormPCBPartNos()
        {
            InitializeComponent();
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "FormPartNos2");            
        }

        private void FormPartNos2_Load(object sender, EventArgs e)
        {            
        }

        public string CurrUser { get; set; }
        public bool IsFront { get; set; }
        /// <summary>
        /// Sets up the part grid's columns before ProcessForm runs, then refills both grids; the
        /// part list uses whatever filter text is in txtPartName.
        /// </summary>
        public void OnMoveFront()
        {
            logger.Debug("PartNos Window Move to Front.");            
            PCBPartNoFunc.InitPartGrid(grdAllPartNos);
            Comm.RuntimeFormMgr.ProcessForm(this); 
            PCBPartNoFunc.ShowPLCPartNoList(grdPLC);
            PCBPartNoFunc.ShowAllPartNoList(grdAllPartNos, txtPartName.Text);
        }

        public void OnMoveBack()
        {
            // Settings are pulled from the form before the log line is written.
            Comm.RuntimeFormMgr.GetCfgFromForm(this);
            logger.Debug("PartNos Window Move to Back.");
        }

        private void grdAllPartNos_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks report -1 for the row or column, so they are ignored.
            if (e.ColumnIndex < 0 || e.RowIndex < 0) return;
            DataGridViewColumn col = grdAllPartNos.Columns[e.ColumnIndex];
            DataGridViewRow row = grdAllPartNos.Rows[e.RowIndex];
            DataGridViewCell cell = row.Cells[e.ColumnIndex];
            // The action ("read" or "start") is stored in the cell's Tag; cells with no string tag
            // do nothing and show no PLC message.
            string opt = cell.Tag as string;
            if (string.IsNullOrEmpty(opt)) return;

            if (PLCMgr.PLC == null || !PLCMgr.PLC.Connected)
            {
                MessageBox.Show("PLC未连接");
                return;
            }

            // Each row's Tag carries its PartNoData.
            PartNoData part = row.Tag as PartNoData;
            if (opt == "read")
            {
                // Reading only applies to a part already linked to a PLC slot; an unlinked part is
                // left untouched.
                if (part.PLCPart != null)
                {
                    // The log text is built before loading, so it records the part's content as it
                    // was before the read.
                    string log = string.Format("从PLC读取料号[{0}-{1}],内容[{2}]",
                        part.PartID, part.PartNo, part.GetContent());
                    string data = null;                    
                    // If the PLC holds a different part number, the method returns without
                    // loading, redrawing or logging. If CheckPLC returns false, nothing is loaded,
                    // but the row is still redrawn and the read is still logged.
                    if (part.PLCPart.CheckPLC(out data))
                    {
                        if (data != part.PartNo)
                        {
                            MessageBox.Show(string.Format("PLC料号[{0}]与本地料号[{1}]不一致", data, part.PartNo));
                            return;
                        }
                        part.PLCPart.LoadPLCData(data);                       
                    }                    

                    PCBPartNoFunc.ShowAllPartNoItem(grdAllPartNos, row, part);
                    PartNoMgr.SavePartLog(part, "read", "读取料号", "", "",
                        0, 0, log, CurrUser);
                }
            }
            else if (opt == "start")
            {
                // Parameters are validated before the part is written into the PLC, and an invalid
                // part stops here.
                if (!PCBPartNoFunc.CheckPLCPartParamValide(part)) return;
                PCBPartNoFunc.InsertPartToPLC(this, grdPLC, grdAllPartNos, row, part, CurrUser);
            }
        }

        private void grdAllPartNos_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only a header column is rejected. Any other double-click acts as the edit button,
            // but only while that button is visible and enabled.
            if (e.ColumnIndex == -1) return;
            string colName = grdAllPartNos.Columns[e.ColumnIndex].Name;
            if (btnEdit.Visible && btnEdit.Enabled)
                btnEdit_Click(null, null); 
        }

        /// <summary>
        /// ShowForm returns null on cancel. Otherwise the part is registered, appended as a new
        /// row, logged and saved, then selection moves to the new row in the same column.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            FormPCBPartEdit f = new FormPCBPartEdit();
            PartNoData part = f.ShowForm(null, CurrUser);
            if (part != null)
            {
                string log = string.Format("用户[{0}]新增料号[{1}-{2}]", CurrUser,
                    part.PartID, part.PartNo);
                PartNoMgr.AddPartNo(part);
                grdAllPartNos.Rows.Add();
                DataGridViewRow newRow = grdAllPartNos.Rows[grdAllPartNos.Rows.Count - 1];
                PCBPartNoFunc.ShowAllPartNoItem(grdAllPartNos, newRow, part);

                PartNoMgr.SavePartLog(part, "add", "新增料号", "", "",
                        0, 0, log, CurrUser);
                part.SaveToDB();

                grdAllPartNos.CurrentCell = newRow.Cells[grdAllPartNos.CurrentCell.ColumnIndex];
            }            
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (grdAllPartNos.CurrentRow == null) return;
            PartNoData part = grdAllPartNos.CurrentRow.Tag as PartNoData;            
            // A part linked to a PLC slot cannot be edited; the message shows its slot index.
            if (part.PLCPart != null)
            {
                MessageBox.Show(string.Format("料号[{0}-{1}]正在使用,PLC位置[{2}]",
                    part.PartID, part.PartNo, part.PLCPart.Index));
                return;
            }            
            // A snapshot is taken before editing so that GetChangeInfo can list what changed. The
            // log, the redraw and the save then use part itself, not the returned newPart.
            PartNoData oldPart = part.Clone();
            FormPCBPartEdit f = new FormPCBPartEdit();
            PartNoData newPart = f.ShowForm(part, CurrUser);
            if (newPart != null)
            {
                string change = part.GetChangeInfo(oldPart);
                               
                string log = string.Format("用户[{0}]修改料号[{1}-{2}]:{3}", CurrUser,
                    part.PartID, part.PartNo, string.IsNullOrEmpty(change) ? "无修改内容" : change);
                PartNoMgr.SavePartLog(part, "modify", "修改料号", "", "",
                        0, 0, log, CurrUser);
                PCBPartNoFunc.ShowAllPartNoItem(grdAllPartNos, grdAllPartNos.CurrentRow, part);
                part.SaveToDB();
            }
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            // Unlike edit and copy, deleting with no row selected shows a message.
            if (grdAllPartNos.CurrentRow == null)
            {
                MessageBox.Show("请先选择料号");
                return;
            }
            PartNoData part = grdAllPartNos.CurrentRow.Tag as PartNoData;

            // PCBPartNoFunc.DeletePartNo handles the removal, including the grid and the user
            // name.
            PCBPartNoFunc.DeletePartNo(grdAllPartNos, part, CurrUser);
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            if (grdAllPartNos.CurrentRow == null) return;
            PartNoData part = grdAllPartNos.CurrentRow.Tag as PartNoData;
            // The copy keeps every other field but starts with an empty part number and no PLC
            // link, so it is not tied to the source's slot. It then follows the same path as
            // btnAdd_Click.
            PartNoData newPart = part.Clone();
            newPart.PartNo = "";
            newPart.PLCPart = null;

            FormPCBPartEdit f = new FormPCBPartEdit();
            PartNoData editPart = f.ShowForm(newPart, CurrUser);

            if (editPart != null)
            {
                string log = string.Format("用户[{0}]新增料号[{1}-{2}]", CurrUser,
                    editPart.PartID, editPart.PartNo);
                PartNoMgr.AddPartNo(editPart);
                grdAllPartNos.Rows.Add();
                DataGridViewRow row = grdAllPartNos.Rows[grdAllPartNos.Rows.Count - 1];
                PCBPartNoFunc.ShowAllPartNoItem(grdAllPartNos, row, editPart);

                PartNoMgr.SavePartLog(editPart, "add", "新增料号", "", "",
                        0, 0, log, CurrUser);
                editPart.SaveToDB();

                grdAllPartNos.CurrentCell = row.Cells[grdAllPartNos.CurrentCell.ColumnIndex];
            }    
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Exports the part grid as it is shown, so an active filter limits the export.
            Comm.PlatingComm.ExportGrid("料号资料", grdAllPartNos);            
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            // Redraws the part list using the text box as the filter.
            PCBPartNoFunc.ShowAllPartNoList(grdAllPartNos, txtPartName.Text);
        }

        private void grdPLC_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0) return;
            DataGridViewColumn col = grdPLC.Columns[e.ColumnIndex];
            // Only the link column acts. The test at 211 repeats this check and always passes.
            if (col.Name != "colPLCOpt") return;

            if (PLCMgr.PLC == null || !PLCMgr.PLC.Connected)
            {
                MessageBox.Show("PLC未连接");
                return;
            }

            DataGridViewRow row = grdPLC.Rows[e.RowIndex];
            PLCPartNo plcPart = row.Tag as PLCPartNo;
            if (col.Name == "colPLCOpt")
            {
                // Only a cell tagged "stop" removes the part from the PLC; other tags do nothing.
                string opt = row.Cells["colPLCOpt"].Tag as string;
                if (opt == "stop")
                {
                    PCBPartNoFunc.DeletePartNoFromPLC(this, grdAllPartNos, row, plcPart, CurrUser);
                }
            }
        }

        private void btnReadAll_Click(object sender, EventArgs e)
        {
            string err;
            // The null first argument is passed through as given. On failure the err text is not
            // shown, but both grids are still redrawn from whatever data is loaded.
            if (!PartNoMgr.LoadPartFromPLC(null, out err))
            {
                MessageBox.Show("读取失败");
            }
            PCBPartNoFunc.ShowPLCPartNoList(grdPLC);
            PCBPartNoFunc.ShowAllPartNoList(grdAllPartNos, txtPartName.Text);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer container that owns both grids.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the part grid (fill) and PLC grid (docked right) with a splitter inside panel1,
        /// and wires the click handlers. Grid merge settings come from the form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPCBPartNos));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnReadAll = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnFilter = new System.Windows.Forms.Button();
            this.txtPartName = new System.Windows.Forms.TextBox();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnDel = new System.Windows.Forms.Button();
            this.colPLCOpt = new System.Windows.Forms.DataGridViewLinkColumn();
            this.colPLCPartNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPLCIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.grdAllPartNos = new PlatingComponent.PlatingGrid(this.components);
            this.colIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPartNo = new System.Windows.Forms.DataGridViewLinkColumn();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.grdPLC = new PlatingComponent.PlatingGrid(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnCopy = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.grdAllPartNos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdPLC)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnReadAll
            // 
            this.btnReadAll.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnReadAll.Image = global::AppForm.Properties.Resources.communication;
            this.btnReadAll.Location = new System.Drawing.Point(880, 5);
            this.btnReadAll.Name = "btnReadAll";
            this.btnReadAll.Size = new System.Drawing.Size(75, 28);
            this.btnReadAll.TabIndex = 102;
            this.btnReadAll.Text = "读取";
            this.btnReadAll.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnReadAll.UseVisualStyleBackColor = true;
            this.btnReadAll.Click += new System.EventHandler(this.btnReadAll_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Image = global::AppForm.Properties.Resources.edit;
            this.btnEdit.Location = new System.Drawing.Point(108, 7);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(75, 28);
            this.btnEdit.TabIndex = 101;
            this.btnEdit.Text = "修改";
            this.btnEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnFilter
            // 
            this.btnFilter.Image = global::AppForm.Properties.Resources.query;
            this.btnFilter.Location = new System.Drawing.Point(556, 6);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(75, 28);
            this.btnFilter.TabIndex = 100;
            this.btnFilter.Text = "过滤";
            this.btnFilter.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnFilter.UseVisualStyleBackColor = true;
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // txtPartName
            // 
            this.txtPartName.Location = new System.Drawing.Point(415, 10);
            this.txtPartName.Name = "txtPartName";
            this.txtPartName.Size = new System.Drawing.Size(139, 21);
            this.txtPartName.TabIndex = 99;
            // 
            // btnExport
            // 
            this.btnExport.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnExport.Image = global::AppForm.Properties.Resources.download;
            this.btnExport.Location = new System.Drawing.Point(691, 8);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(91, 27);
            this.btnExport.TabIndex = 97;
            this.btnExport.Text = "导出Excel";
            this.btnExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnDel
            // 
            this.btnDel.Image = global::AppForm.Properties.Resources.minus_2;
            this.btnDel.Location = new System.Drawing.Point(294, 7);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(75, 28);
            this.btnDel.TabIndex = 96;
            this.btnDel.Text = "删除";
            this.btnDel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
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
            // grdAllPartNos
            // 
            this.grdAllPartNos.AllowUserToAddRows = false;
            this.grdAllPartNos.AllowUserToDeleteRows = false;
            this.grdAllPartNos.AllowUserToResizeRows = false;
            this.grdAllPartNos.BackgroundColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.grdAllPartNos.CellHeight = 25;
            this.grdAllPartNos.ColumnDeep = 1;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdAllPartNos.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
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
            this.grdAllPartNos.Size = new System.Drawing.Size(739, 425);
            this.grdAllPartNos.TabIndex = 33;
            this.grdAllPartNos.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdAllPartNos_CellContentClick);
            this.grdAllPartNos.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdAllPartNos_CellDoubleClick);
            // 
            // colIndex
            // 
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.LightGray;
            this.colIndex.DefaultCellStyle = dataGridViewCellStyle3;
            this.colIndex.HeaderText = "序号";
            this.colIndex.Name = "colIndex";
            this.colIndex.ReadOnly = true;
            this.colIndex.Width = 40;
            // 
            // colPartNo
            // 
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.LightGray;
            this.colPartNo.DefaultCellStyle = dataGridViewCellStyle4;
            this.colPartNo.HeaderText = "本地料号";
            this.colPartNo.Name = "colPartNo";
            this.colPartNo.ReadOnly = true;
            this.colPartNo.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colPartNo.Width = 120;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter1.Location = new System.Drawing.Point(739, 0);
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
            this.grdPLC.BackgroundColor = System.Drawing.Color.FromArgb(192, 192, 255);
            this.grdPLC.CellHeight = 25;
            this.grdPLC.ColumnDeep = 1;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdPLC.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle5;
            this.grdPLC.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdPLC.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colPLCIndex,
            this.colPLCPartNo,
            this.colPLCOpt});
            this.grdPLC.ColumnTreeView = null;
            this.grdPLC.Dock = System.Windows.Forms.DockStyle.Right;
            this.grdPLC.Location = new System.Drawing.Point(742, 0);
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
            // panel1
            // 
            this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panel1.Controls.Add(this.grdAllPartNos);
            this.panel1.Controls.Add(this.splitter1);
            this.panel1.Controls.Add(this.grdPLC);
            this.panel1.Location = new System.Drawing.Point(10, 41);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(957, 425);
            this.panel1.TabIndex = 98;
            // 
            // btnAdd
            // 
            this.btnAdd.Image = global::AppForm.Properties.Resources.plus_2;
            this.btnAdd.Location = new System.Drawing.Point(14, 7);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 28);
            this.btnAdd.TabIndex = 95;
            this.btnAdd.Text = "新增";
            this.btnAdd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnCopy
            // 
            this.btnCopy.Image = global::AppForm.Properties.Resources.copy;
            this.btnCopy.Location = new System.Drawing.Point(198, 7);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(75, 28);
            this.btnCopy.TabIndex = 103;
            this.btnCopy.Text = "复制";
            this.btnCopy.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // FormPCBPartNos
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(976, 470);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.btnReadAll);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnFilter);
            this.Controls.Add(this.txtPartName);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnAdd);
            this.Name = "FormPCBPartNos";
            this.Text = "料号资料配置";
            this.Load += new System.EventHandler(this.FormPartNos2_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdAllPartNos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdPLC)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnReadAll;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnFilter;
        private System.Windows.Forms.TextBox txtPartName;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.DataGridViewLinkColumn colPLCOpt;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPLCPartNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPLCIndex;
        private PlatingComponent.PlatingGrid grdAllPartNos;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIndex;
        private System.Windows.Forms.DataGridViewLinkColumn colPartNo;
        private System.Windows.Forms.Splitter splitter1;
        private PlatingComponent.PlatingGrid grdPLC;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnCopy;
    }
}
