/*
 * Manages part numbers in two grids: local parts on the left and the parts loaded into the PLC on
 * the right. Add, edit, copy and delete are each gated by the "partedit" permission. Each of these
 * changes writes a part log carrying CurrUser and saves the part to the database. OnMoveFront
 * prepares the grid, applies the saved runtime configuration and fills both lists, while
 * OnMoveBack stores that configuration back. Grid clicks choose their action from a string in the
 * clicked cell's Tag ("read", "start", "stop"). The row's Tag carries the PartNoData or PLCPartNo
 * it shows.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using ClientUtil.LogUtil;
using AppData.Line;
using AppData.Part;

namespace AppForm.Config.Part
{
    public partial class FormABSPartNos : Form
    {
        public FormABSPartNos()
        {
            InitializeComponent();
            // The logger field is declared without a value in the designer part, so this
            // assignment must come before OnMoveFront or OnMoveBack use the logger.
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "FormPartNos");
        }

        #region 窗口初始,加载,关闭

        private void FormPartNos_Load(object sender, EventArgs e)
        {

        }

        #endregion

        #region 配置和访问参数

        /// <summary>
        /// Passed to the edit form, to every part log entry and to the PLC insert and delete
        /// helpers. It is an empty string until the host sets it.
        /// </summary>
        private string _CurrUser = ""; //当前用户
        public string CurrUser
        {
            get { return _CurrUser; }
            set { _CurrUser = value; }
        }

        bool _isFront;
        public bool IsFront
        {
            set { _isFront = value; }
            get { return _isFront; }
        }

        #endregion

        #region 窗口前后切换

        public void OnMoveFront()
        {
            logger.Debug("PartNos Window Move to Front.");  
            // The part grid is prepared before ProcessForm applies the saved form configuration.
            // Both lists are filled only after that. The local list is filtered by the text in
            // txtPartName, the same way btnFilter_Click does it.
            ABSPartNoFunc.InitPartGrid(grdAllPartNos);
            AppComm.Comm.RuntimeFormMgr.ProcessForm(this);

            ABSPartNoFunc.ShowPLCPartNoList(grdPLC);
            ABSPartNoFunc.ShowAllPartNoList(grdAllPartNos, txtPartName.Text);
        }

        public void OnMoveBack()
        {
            // Counterpart of ProcessForm in OnMoveFront: it reads the form's current configuration
            // back before the window goes to the back.
            AppComm.Comm.RuntimeFormMgr.GetCfgFromForm(this);
            logger.Debug("PartNos Window Move to Back.");  
        }

        #endregion

        #region 窗口关闭

        private void FormPartNos_FormClosing(object sender, FormClosingEventArgs e)
        {

        }        

        #endregion

        private void grdAllPartNos_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks (index -1) are ignored. The action comes from the cell's Tag rather
            // than from the column, so a cell without a string Tag does nothing. The PLC must be
            // connected before either action runs.
            if (e.ColumnIndex < 0 || e.RowIndex < 0) return;
            DataGridViewColumn col = grdAllPartNos.Columns[e.ColumnIndex];
            DataGridViewRow row = grdAllPartNos.Rows[e.RowIndex];
            DataGridViewCell cell = row.Cells[e.ColumnIndex];

            //单元格上面的操作
            string opt = cell.Tag as string;
            if (string.IsNullOrEmpty(opt)) return;
            if (PLCMgr.PLC == null || !PLCMgr.PLC.Connected)
            {
                MessageBox.Show("PLC未连接");
                return;
            }

            PartNoData pn = row.Tag as PartNoData;
            if (opt == "read")
            {   //从PLC读取
                // Reading applies only to parts that already have a PLC slot. CheckPLC returns the
                // part number currently in the PLC. If that number differs from the local one, the
                // read stops with a message and no log is written. If CheckPLC fails, the row is
                // still redrawn and a read log is saved.
                if (pn.PLCPart != null)
                {
                    // This description is built before LoadPLCData runs, so the log records the
                    // part's content as it was before the read.
                    string Desc = string.Format("从PLC读取料号[{0}-{1}],内容[{2}]", pn.PartID, pn.PartNo, pn.GetContent());
                    string rsPart = null;
                    if (pn.PLCPart.CheckPLC(out rsPart))
                    {
                        if (rsPart != pn.PartNo)
                        {
                            MessageBox.Show(string.Format("PLC料号[{0}]与本地料号[{1}]不一致", rsPart, pn.PartNo));
                            return;
                        }
                        pn.PLCPart.LoadPLCData(rsPart);
                    }
                    ABSPartNoFunc.ShowAllPartNoItem(grdAllPartNos, row, pn);
                    PartNoMgr.SavePartLog(pn, "read", "读取料号", "", "", 0, 0, Desc, CurrUser);
                }
            }
            else if (opt == "start")
            {   //传PLC
                // For "start", parameters are validated first. The insert and the updates to both
                // grids are left to InsertPartToPLC.
                if (!ABSPartNoFunc.CheckPLCPartParamValide(pn)) return;
                ABSPartNoFunc.InsertPartToPLC(this, grdPLC, grdAllPartNos, row, pn, CurrUser);
            }
        }

        private void grdAllPartNos_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Double-clicking any data or row cell runs the edit handler, but only while the edit
            // button is visible and enabled, so the permission check in btnEdit_Click still
            // applies.
            if (e.ColumnIndex == -1) return;

            string colName = this.grdAllPartNos.Columns[e.ColumnIndex].Name;
            if (btnEdit.Visible && btnEdit.Enabled)
                btnEdit_Click(null, null);
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (!AppComm.Comm.MainFormFunc.CheckExecAuth(this, "partedit", "料号修改")) return;

            FormABSPartEdit form = new FormABSPartEdit();
            // Passing null opens the edit form for a new part; a null result means the user
            // cancelled. The part is then registered with PartNoMgr, appended as a new last row,
            // drawn, logged and saved. Finally the current cell moves to the new row while keeping
            // the current column.
            PartNoData pn = form.ShowForm(null, CurrUser);
            if (pn != null)
            {
                string Desc = string.Format("用户[{0}]新增料号[{1}-{2}]", CurrUser, pn.PartID, pn.PartNo);
                PartNoMgr.AddPartNo(pn);
                grdAllPartNos.Rows.Add();
                DataGridViewRow row = grdAllPartNos.Rows[grdAllPartNos.Rows.Count - 1];
                ABSPartNoFunc.ShowAllPartNoItem(this.grdAllPartNos, row, pn);
                PartNoMgr.SavePartLog(pn, "add", "新增料号", "", "", 0, 0, Desc, CurrUser);
                pn.SaveToDB();
                grdAllPartNos.CurrentCell = row.Cells[grdAllPartNos.CurrentCell.ColumnIndex];
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (!AppComm.Comm.MainFormFunc.CheckExecAuth(this, "partedit", "料号修改")) return;

            if (grdAllPartNos.CurrentRow == null) return;
            PartNoData pn = grdAllPartNos.CurrentRow.Tag as PartNoData;
            // A part that occupies a PLC slot cannot be edited. The message shows its PLC index
            // instead.
            if (pn.PLCPart != null)
            {
                MessageBox.Show(string.Format("料号[{0}-{1}]正在使用,PLC位置[{2}]", pn.PartID, pn.PartNo, pn.PLCPart.Index));
                return;
            }

            // The clone is the before-state for GetChangeInfo. The log, the grid row and the
            // database save all use pn, the object handed to the form, not rsPn. An empty change
            // text is logged as "无修改内容".
            PartNoData pn1 = pn.Clone();
            FormABSPartEdit form = new FormABSPartEdit();
            PartNoData rsPn = form.ShowForm(pn, CurrUser);
            if (rsPn != null)
            {
                string change = pn.GetChangeInfo(pn1);
                string Desc = string.Format("用户[{0}]修改料号[{1}-{2}]:{3}", CurrUser, pn.PartID, pn.PartNo, string.IsNullOrEmpty(change) ? "无修改内容" : change);
                PartNoMgr.SavePartLog(pn, "modify", "修改料号", "", "", 0, 0, Desc, CurrUser);
                ABSPartNoFunc.ShowAllPartNoItem(this.grdAllPartNos, grdAllPartNos.CurrentRow, pn);
                pn.SaveToDB();
            }
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            if (!AppComm.Comm.MainFormFunc.CheckExecAuth(this, "partedit", "料号修改")) return;

            if (grdAllPartNos.CurrentRow == null) return;
            // The copy is a clone with its part number cleared and its PLC link removed, so the
            // new part starts unnumbered and outside the PLC. After the form closes it follows the
            // same path as btnAdd_Click.
            PartNoData pn = (grdAllPartNos.CurrentRow.Tag as PartNoData).Clone();
            pn.PartNo = "";
            pn.PLCPart = null;

            FormABSPartEdit form = new FormABSPartEdit();
            PartNoData rsPn = form.ShowForm(pn, CurrUser);
            if (rsPn != null)
            {
                string Desc = string.Format("用户[{0}]新增料号[{1}-{2}]", CurrUser, rsPn.PartID, rsPn.PartNo);
                PartNoMgr.AddPartNo(rsPn);
                grdAllPartNos.Rows.Add();
                DataGridViewRow row = grdAllPartNos.Rows[grdAllPartNos.Rows.Count - 1];
                ABSPartNoFunc.ShowAllPartNoItem(this.grdAllPartNos, row, rsPn);
                PartNoMgr.SavePartLog(rsPn, "add", "新增料号", "", "", 0, 0, Desc, CurrUser);
                rsPn.SaveToDB();
                grdAllPartNos.CurrentCell = row.Cells[grdAllPartNos.CurrentCell.ColumnIndex];
            }
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            if (!AppComm.Comm.MainFormFunc.CheckExecAuth(this, "partedit", "料号修改")) return;

            if (grdAllPartNos.CurrentRow == null)
            {
                MessageBox.Show("请先选择料号");
            }
            else 
            {
                PartNoData pn = grdAllPartNos.CurrentRow.Tag as PartNoData;
                // The actual removal, together with its grid update and log, is done by
                // DeletePartNo using the current row's part and the user.
                ABSPartNoFunc.DeletePartNo(grdAllPartNos, pn, CurrUser);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Exports the local part grid, including any active filter, under the title "料号资料".
            AppComm.Comm.PlatingComm.ExportGrid("料号资料", grdAllPartNos);
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            // Reloads the local list, keeping only the parts that match the text in txtPartName.
            ABSPartNoFunc.ShowAllPartNoList(grdAllPartNos, txtPartName.Text);
        }

        private void grdPLC_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0) return;
            DataGridViewColumn col = grdPLC.Columns[e.ColumnIndex];
            // Only the option column acts. Its cell Tag must be "stop" to unload the PLC part. The
            // local grid is passed in as well so DeletePartNoFromPLC can refresh it too.
            if (col.Name != "colPLCOpt") return;  //单元格上面的操作

            if (PLCMgr.PLC == null || !PLCMgr.PLC.Connected)
            {
                MessageBox.Show("PLC未连接");
                return;
            }
            DataGridViewRow row = grdPLC.Rows[e.RowIndex];
            PLCPartNo plcPn = row.Tag as PLCPartNo;
            if (col.Name == "colPLCOpt")
            {
                string opt = row.Cells["colPLCOpt"].Tag as string;
                if (opt == "stop")
                {   //卸载
                    ABSPartNoFunc.DeletePartNoFromPLC(this, grdAllPartNos, row, plcPn, CurrUser);
                }
                else return;
            }
        }

        private void btnReadAll_Click(object sender, EventArgs e)
        {
            string retStr;
            // Passing null to LoadPartFromPLC loads the PLC's parts. On failure the returned text
            // is shown and both grids stay unchanged. On success both lists are redrawn using the
            // current filter text.
            if (!PartNoMgr.LoadPartFromPLC(null, out retStr))
            {
                MessageBox.Show(retStr);
                return;
            }
            //显示到界面
            ABSPartNoFunc.ShowPLCPartNoList(grdPLC);
            ABSPartNoFunc.ShowAllPartNoList(grdAllPartNos, txtPartName.Text);
        }
    }
}
