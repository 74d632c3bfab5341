/*
 * Static helpers that build and fill two WinForms grids, one listing every part number with its
 * parameter values and one listing the PLC part slots. InitPartGrid must run before the all-parts
 * grid is filled, because ShowAllPartNoItem finds its cells by fixed column names and by columns
 * whose Tag holds a PartParamConfig. Each row stores its PartNoData or PLCPartNo in Tag, and the
 * insert and delete handlers use that to find and redraw the affected rows. PLC inserts and
 * deletes change the slot in memory, write it to the PLC, undo the change if the write fails, and
 * log only on success.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PlatingComponent;
using ClientUtil.LogUtil;
using System.Drawing;
using AppData.Part;
using AppComm.Comm;
using AppData.Line;
using AppData;

namespace AppForm.Config.Part
{
    public class ABSPartNoFunc
    {
        /// <summary>
        /// Rebuilds every column from scratch, so any rows already in the grid should be refilled
        /// afterwards. Each column is paired with a header tree node added in the same order. Tank
        /// parameters add one parent node with a child per tank type, which is why ColumnDeep is 2.
        /// </summary>
        public static void InitPartGrid(PlatingGrid grdAllPartNos)
        {
            grdAllPartNos.Columns.Clear();
            TreeView tvColumn = new TreeView();

            var colIndex = grdAllPartNos.AddColumn("编号", "colIndex", true, 40);
            TreeNode tnIndex = new TreeNode("编号"); tvColumn.Nodes.Add(tnIndex);
            var colPartNo = grdAllPartNos.AddColumn("料号", "colPartNo", true, 120);
            tnIndex = new TreeNode("料号"); tvColumn.Nodes.Add(tnIndex); 
            PlatingComm.AddLinkColumn(grdAllPartNos, tvColumn, "colPartOpt", "", 40);
            var colProgram = grdAllPartNos.AddColumn("使用程式", "colProgram", true, 80);
            tnIndex = new TreeNode("使用程式"); tvColumn.Nodes.Add(tnIndex);
            // These three parameters get a single column each, looked up by name; a null config
            // would throw in AddPartParamCol when it reads cfg.ParamName.
            var partparamcfg = AppData.Part.PartNoMgr.GetPartParamCfgByName("platingarea");
            AddPartParamCol(grdAllPartNos, partparamcfg, tvColumn);
            partparamcfg = AppData.Part.PartNoMgr.GetPartParamCfgByName("surfacearea");
            AddPartParamCol(grdAllPartNos, partparamcfg, tvColumn);
            partparamcfg = AppData.Part.PartNoMgr.GetPartParamCfgByName("singleqty");
            AddPartParamCol(grdAllPartNos, partparamcfg, tvColumn);

            // Tank parameters can yield several columns each, one per tank type that has a config
            // with this name; a name with no matching config adds no column and no header node.
            AddPartParamCol(grdAllPartNos, "density", tvColumn);
            AddPartParamCol(grdAllPartNos, "cofficient", tvColumn);
            AddPartParamCol(grdAllPartNos, "current", tvColumn);
            AddPartParamCol(grdAllPartNos, "platingtime", tvColumn);
            AddPartParamCol(grdAllPartNos, "protcofficient", tvColumn);
            AddPartParamCol(grdAllPartNos, "protcurr", tvColumn);
            AddPartParamCol(grdAllPartNos, "starttime", tvColumn);
            AddPartParamCol(grdAllPartNos, "startcurr", tvColumn);
            AddPartParamCol(grdAllPartNos, "buffertime", tvColumn);
            AddPartParamCol(grdAllPartNos, "buffercurr", tvColumn);

            var colRemark = grdAllPartNos.AddColumn("备注", "colRemark", true, 60);
            tnIndex = new TreeNode("备注"); tvColumn.Nodes.Add(tnIndex);
            var colUpdTime = grdAllPartNos.AddColumn("更新时间", "colUpdTime", true, 80);
            tnIndex = new TreeNode("更新时间"); tvColumn.Nodes.Add(tnIndex);
            var colUpdUser = grdAllPartNos.AddColumn("更新人员", "colUpdUser", true, 60);
            tnIndex = new TreeNode("更新人员"); tvColumn.Nodes.Add(tnIndex);
                        
            grdAllPartNos.ColumnTreeView = new TreeView[] { tvColumn };
            grdAllPartNos.ColumnDeep = 2;
            grdAllPartNos.ColumnHeadersHeight = 35;

            grdAllPartNos.SetDefalutProperty(20);
        }
        /// <summary>
        /// The column name is "col" plus ParamName, so ParamName "singleqty" gives "colsingleqty".
        /// The header adds the unit in parentheses only when Unit is non-empty. Storing the config
        /// in the column Tag is what lets ShowAllPartNoItem fill this column.
        /// </summary>
        private static void AddPartParamCol(PlatingGrid grdAllPartNos, PartParamConfig cfg, TreeView tv)
        {
            var colName = "col" + cfg.ParamName;
            var header = string.IsNullOrEmpty(cfg.Unit) ? cfg.Name:
                string.Format("{0}({1})", cfg.Name, cfg.Unit);
            var col = grdAllPartNos.AddColumn(header, colName, true, 60);
            grdAllPartNos.Columns[colName].Tag = cfg;
            if (!string.IsNullOrEmpty(cfg.Format)) grdAllPartNos.Columns[colName].DefaultCellStyle.Format = cfg.Format; 
            TreeNode tn = new TreeNode(cfg.Name);
            tv.Nodes.Add(tn);
        }
        /// <summary>
        /// Matches ParamName case-insensitively against all TankPartParamCfgs. The group node is
        /// created on the first match only, so a name with no configs leaves no empty header group.
        /// </summary>
        private static void AddPartParamCol(PlatingGrid grdAllPartNos, string paramname,TreeView tv)
        {
            TreeNode tnPartParam = null;
            foreach (var partparamcfg in AppData.Part.PartNoMgr.TankPartParamCfgs)
            {
                if (!paramname.Equals(partparamcfg.ParamName, StringComparison.OrdinalIgnoreCase)) continue;

                if (tnPartParam == null) 
                {
                    var header = string.IsNullOrEmpty(partparamcfg.Unit) ? partparamcfg.Name :
                    string.Format("{0}({1})", partparamcfg.Name, partparamcfg.Unit);
                    tnPartParam = new TreeNode(header); 
                    tv.Nodes.Add(tnPartParam);
                }
                // For example, tank type ID 3 and ParamName "current" give "col_Tank3_current";
                // the column header is the tank type name and the group node carries the parameter
                // name and unit.
                var colName = string.Format("col_Tank{0}_{1}", partparamcfg.TankType.ID, partparamcfg.ParamName);
                var col = grdAllPartNos.AddColumn(partparamcfg.TankType.Name, colName, true, 70);
                grdAllPartNos.Columns[colName].Tag = partparamcfg;
                if (!string.IsNullOrEmpty(partparamcfg.Format)) grdAllPartNos.Columns[colName].DefaultCellStyle.Format = partparamcfg.Format;
                TreeNode tn = new TreeNode(partparamcfg.TankType.Name);
                tnPartParam.Nodes.Add(tn); 
            }
        }
        /// <summary>
        /// Adds one row per entry of PLCPartNos in array order, so row i shows slot i;
        /// InsertPartToPLC relies on this when it redraws grdPLC.Rows[index].
        /// </summary>
        public static void ShowPLCPartNoList(PlatingGrid grdPLC)
        {
            grdPLC.Rows.Clear();
            foreach (var plcpart in AppData.Part.PartNoMgr.PLCPartNos)
            {
                grdPLC.Rows.Add();
              
                // The row just added is the last one, so it is taken by Rows.Count - 1.
                var row = grdPLC.Rows[grdPLC.Rows.Count - 1];
                ShowPLCPartNoItem(row, plcpart);
            }
        }
       
        /// <summary>
        /// The filter is a case-insensitive substring match on PartNo, so "ab" keeps "XAB12". A
        /// null or empty filter shows every part.
        /// </summary>
        public static void ShowAllPartNoList(PlatingGrid grdAllPartNos, string filter)
        {
            grdAllPartNos.Rows.Clear();
            foreach (var partno in AppData.Part.PartNoMgr.PartNos)
            {
                if (!string.IsNullOrEmpty(filter) && partno.PartNo.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0) continue;
               
                grdAllPartNos.Rows.Add();

                var row = grdAllPartNos.Rows[grdAllPartNos.Rows.Count - 1];
                ShowAllPartNoItem(grdAllPartNos, row, partno);
            }
        }
        /// <summary>
        /// Also used to redraw an existing row, so every style is set in both branches. Light blue
        /// marks a part that occupies a PLC slot.
        /// </summary>
        public static void ShowAllPartNoItem(PlatingGrid grdAllPartNos, DataGridViewRow row, PartNoData data)
        {
            row.Cells["colIndex"].Value = data.PartID;
            if (data.PLCPart != null)
            {
                row.Cells["colPartNo"].Style.ForeColor = Color.Black;
                row.Cells["colPartNo"].Style.BackColor = Color.LightBlue;
                row.Cells["colPartNo"].Value = data.PartNo;
                row.Cells["colPartNo"].ToolTipText = string.Format("料号[{0}-{1}]PLC位置[{2}]",data.PartID,data.PartNo,data.PLCPart.Index);

                row.Cells["colIndex"].Style.ForeColor = Color.Black;
                row.Cells["colIndex"].Style.BackColor = Color.LightBlue;
                row.Cells["colUpdTime"].Style.BackColor = Color.LightBlue;
                row.Cells["colUpdUser"].Style.BackColor = Color.LightBlue;
                row.Cells["colRemark"].Style.BackColor = Color.LightBlue;
            }
            else
            {
                row.Cells["colPartNo"].Style.ForeColor = Color.Black;
                row.Cells["colPartNo"].Style.BackColor = Color.White;
                row.Cells["colPartNo"].Value = data.PartNo;
                row.Cells["colPartNo"].ToolTipText = "";

                row.Cells["colIndex"].Style.ForeColor = Color.Black;
                row.Cells["colIndex"].Style.BackColor = Color.White;
                row.Cells["colUpdTime"].Style.BackColor = Color.White;
                row.Cells["colUpdUser"].Style.BackColor = Color.White;
                row.Cells["colRemark"].Style.BackColor = Color.White;
            }

            // The link cell's Tag records which action a click should take: "start" inserts the
            // part into the PLC, "read" reloads it from the PLC.
            if (data.PLCPart == null)
            {
                row.Cells["colPartOpt"].Value = "插入";
                row.Cells["colPartOpt"].ToolTipText = string.Format("料号[{0}]插入PLC",data.PartNo);
                row.Cells["colPartOpt"].Tag = "start";
            }
            else
            {
                row.Cells["colPartOpt"].Value = "读取";
                row.Cells["colPartOpt"].ToolTipText = string.Format("从PLC读取料号[{0}]资料覆盖本地",data.PartNo);
                row.Cells["colPartOpt"].Tag = "read";
            }
            var prog = data.Program;
            row.Cells["colProgram"].Value = prog == null ? "" : prog.ToString();
            // Only columns tagged with a PartParamConfig are filled. If the part has no parameter
            // for that config ID, the cell is skipped and keeps whatever it held before.
            foreach (DataGridViewColumn col in grdAllPartNos.Columns)
            {
                var partparamcfg = col.Tag as PartParamConfig;
                if (partparamcfg == null) continue;
                var partparam = data.GetPartParamByParamID(partparamcfg.ID);
                if (partparam == null) continue;
                var cell = row.Cells[col.Index];
                if (data.PLCPart != null)
                {
                    // Red marks a PLC-mapped parameter (PLCIndex above 0) whose local value
                    // differs from the value read from the PLC. The tooltip then shows the PLC
                    // value. Unmapped parameters are never flagged.
                    if (partparamcfg.PLCIndex > 0 && partparam.LocalValue != partparam.PLCValue)
                    {
                        cell.Style.ForeColor = Color.Red;
                        cell.Value = partparam.LocalValue.ToString();
                        cell.ToolTipText = string.Format("料号[{0}][{1}]PLC值[{2}]\n配置下限[{3}]上限[{4}]\nPLC位置[{5}]",
                             data.PartNo, grdAllPartNos.Columns[cell.ColumnIndex].HeaderText, partparam.PLCValue, partparamcfg.Min, partparamcfg.Max,partparam.Config.PLCIndex);
                    }
                    else
                    {
                        cell.Style.ForeColor = Color.Black;
                        cell.Value = partparam.LocalValue.ToString();
                        cell.ToolTipText = string.Format("料号[{0}][{1}]配置下限[{2}]上限[{3}]\nPLC位置[{4}]",
                             data.PartNo, grdAllPartNos.Columns[cell.ColumnIndex].HeaderText, partparamcfg.Min, partparamcfg.Max, partparam.Config.PLCIndex);
                    }
                    // Parameters of a part loaded into the PLC are shown read-only.
                    cell.ReadOnly = true;
                    cell.Style.BackColor = Color.LightBlue;
                }
                else
                {
                    // Light gray marks a parameter whose config does not allow editing.
                    if (!partparam.Config.CanEdit) cell.Style.BackColor = Color.LightGray; else cell.Style.BackColor = Color.White;
                    cell.Style.ForeColor = Color.Black;
                    cell.Value = partparam.LocalValue.ToString();
                    cell.ToolTipText = string.Format("料号[{0}][{1}]配置下限[{2}]上限[{3}]\nPLC位置[{4}]",
                             data.PartNo, grdAllPartNos.Columns[cell.ColumnIndex].HeaderText, partparamcfg.Min, partparamcfg.Max, partparam.Config.PLCIndex);
                }   
                // The cell Tag keeps the parameter object so other code can reach it from the
                // cell.
                cell.Tag = partparam;
            }
            // Only the date part of the last update time is shown.
            row.Cells["colUpdTime"].Value = data.LastUpdTime.ToString("yyyy-MM-dd");
            row.Cells["colUpdUser"].Value = data.UpdUser;
            row.Cells["colRemark"].Value = data.Remark;

            row.Tag = data;
        }
        /// <summary>
        /// 是否可以写入到PLC  如果料号参数超出最大最小值，则不能写入
        /// </summary>
        public static bool CheckPLCPartParamValide(PartNoData part)
        {
            // Only parameters mapped to a PLC address are checked, and a Min or Max of 0 or less
            // turns that bound off. With Min 0, Max 50 and a value of 60, only the upper check
            // fails. The loop stops at the first failing parameter, so at most one message is
            // shown.
            foreach (var partparam in part.PartParams)
            {
                if (partparam.Config.PLCIndex <= 0) continue;
                if (partparam.Config.Min > 0 && partparam.LocalValue < partparam.Config.Min)
                {
                    MessageBox.Show(string.Format("[{0}]当前值[{1}]小于最小值[{2}]",partparam.Config.Name, partparam.LocalValue,partparam.Config.Min));
                    return false;
                }
                if (partparam.Config.Max > 0 &&  partparam.LocalValue > partparam.Config.Max)
                {
                    MessageBox.Show(string.Format("[{0}]当前值[{1}]大于最大值[{2}]", partparam.Config.Name, partparam.LocalValue, partparam.Config.Max));
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The target slot is the selected PLC row if its slot is empty. Otherwise it is the first
        /// empty slot in PLCPartNos. For example, with slots 0 and 1 full and slot 2 empty, and
        /// slot 0 selected, index becomes 2. The logged position is index + 1, so it is 1-based.
        /// </summary>
        public static void InsertPartToPLC(Form form, PlatingGrid grdPLC, PlatingGrid grdAllPartNos, DataGridViewRow row, PartNoData partno, string CurrUser)
        {
            PlatingLog LOG = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "");

            int index = -1;
            // The selected row's Tag holds the PLCPartNo set by ShowPLCPartNoItem, so a row with
            // no slot yields null and falls through to the search.
            var plcpart1 = grdPLC.CurrentRow == null ? null : grdPLC.CurrentRow.Tag as PLCPartNo;
            if (plcpart1 != null && plcpart1.Part == null)
            {
                index = grdPLC.CurrentRow.Index;
            }
            else
            {
                for (int i = 0; i < PartNoMgr.PLCPartNos.Length; i++)
                {
                    var plcpart = PartNoMgr.PLCPartNos[i];
                    if (plcpart.Part != null) continue;
                    index = i;
                    break;
                }
            }
           
            if (index == -1)
            {
                MessageBox.Show("找不到插入位置");
                return;
            }
            var plcpart0 =  PartNoMgr.PLCPartNos[index];
            var log = string.Format("[{0}]将料号[{1}-{2}]插入PLC位置[{3}]", CurrUser, partno.PartID,partno.PartNo, index + 1);
            // The log entry is saved only after the part is assigned and written successfully.
          
            string error;
            // The slot holds the part before the write and is cleared again if the write fails, so
            // the in-memory slot and the failed PLC write do not disagree.
            plcpart0.SetPart(partno);
            if (!plcpart0.WriteToPLC(out error))
            {
                plcpart0.SetPart(null);
                MessageBox.Show("写入PLC失败:" + error);
                return;
            }
            PartNoMgr.SavePartLog(partno, "modify", "插入料号", "", "", 0, 0, log, CurrUser);

            // The PLC write and the log entry are already done at this point, so a failure while
            // redrawing the rows is only logged at debug level.
            try
            {
                ShowAllPartNoItem(grdAllPartNos,row, partno);
                ShowPLCPartNoItem(grdPLC.Rows[index], plcpart0);
            }
            catch (Exception ee)
            {
                LOG.Debug(ee.ToString());
            }
        }
        /// <summary>
        /// The index column shows the 1-based row position rather than plcpart.Index. The action
        /// Tag is "stop" only for an occupied slot, and empty for an empty one.
        /// </summary>
        public static void ShowPLCPartNoItem(DataGridViewRow row, PLCPartNo plcpart)
        {
            row.Cells["colPLCIndex"].Value = row.Index + 1;
            if (plcpart.Part != null)
            {
                row.Cells["colPLCPartNo"].Style.ForeColor = Color.Black;
                row.Cells["colPLCPartNo"].Style.BackColor = Color.LightBlue;
                row.Cells["colPLCPartNo"].Value = plcpart.Part.PartNo;
                row.Cells["colPLCPartNo"].ToolTipText = string.Format("料号[{0}]编号:{1}", plcpart.Part.PartNo, plcpart.Part.PartID);
            }
            else
            {
                row.Cells["colPLCPartNo"].Style.ForeColor = Color.Black;
                row.Cells["colPLCPartNo"].Style.BackColor = Color.White;
                row.Cells["colPLCPartNo"].Value = "";
                row.Cells["colPLCPartNo"].ToolTipText = "";
            }

            if (plcpart.Part != null)
            {
                row.Cells["colPLCOpt"].Value = "删除";
                row.Cells["colPLCOpt"].ToolTipText = string.Format("从PLC删除料号[{0}]", plcpart.Part.PartNo);
                row.Cells["colPLCOpt"].Tag = "stop";
            }
            else
            {
                row.Cells["colPLCOpt"].Value = "";
                row.Cells["colPLCOpt"].ToolTipText = "";
                row.Cells["colPLCOpt"].Tag = "";
            }
            row.Tag = plcpart;
        }
        /// <summary>
        /// Parts that occupy a PLC slot cannot be deleted here. The grid's current row is the one
        /// removed, so the caller must make the row holding data current. The database delete
        /// happens before the in-memory and grid removal, and the log is written last.
        /// </summary>
        public static void DeletePartNo(PlatingGrid grdAllPartNos, PartNoData data, string CurrUser)
        {
            if (data.PLCPart != null)
            {
                MessageBox.Show(string.Format("料号[{0}-{1}]正在使用",data.PartID, data.PartNo));
                return;
            }
          
            var dlgrs = MessageBox.Show(string.Format("确实要删除料号[{0}-{1}]吗？", data.PartID, data.PartNo), "删除提示", MessageBoxButtons.YesNo);
            if (dlgrs != System.Windows.Forms.DialogResult.Yes) return;

            var log = string.Format("[{0}]删除料号[{1}-{2}]", CurrUser,data.PartID, data.PartNo);
            data.DeleteFromDB();
            PartNoMgr.PartNos.Remove(data);
            grdAllPartNos.Rows.Remove(grdAllPartNos.CurrentRow);
            PartNoMgr.SavePartLog(data, "delete", "删除料号", "", "", 0, 0, log, CurrUser);
        }
        /// <summary>
        /// Refuses while any tank is still running this part, then asks for confirmation. The part
        /// is kept in a local variable so it can be restored after a failed write and so its grid
        /// row can be found afterwards.
        /// </summary>
        public static void DeletePartNoFromPLC(Form form, PlatingGrid grdAllPartNos, DataGridViewRow row, PLCPartNo plcpart, string CurrUser)
        {

            if (!PartNoCanStop(plcpart.Part)) return;
        
            var dlgrs = MessageBox.Show(string.Format("确实要从PLC位置[{0}]删除料号[{1}]吗？", plcpart.Index, plcpart.Part.PartNo), "提示", MessageBoxButtons.YesNo);
            if (dlgrs != System.Windows.Forms.DialogResult.Yes) return;
         
            var log = string.Format("[{0}]从PLC位置[{1}]删除料号[{2}]", CurrUser, plcpart.Index, plcpart.Part.PartNo);

            string error;
            var part = plcpart.Part;
            // The slot is cleared before the write. If the write fails, the part is restored and
            // nothing is refreshed or logged.
            plcpart.SetPart(null);
            if (!plcpart.WriteToPLC(out error))
            {
                plcpart.SetPart(part);
                MessageBox.Show("写入PLC失败:" + error);
                return;
            }
            // After a successful write, the PLC row is redrawn empty. The matching all-parts row
            // is then found by reference equality on its Tag and redrawn, which turns it back to
            // white with the insert action. If the filter hides the part, no row is found and none
            // is redrawn.
            ShowPLCPartNoItem(row, plcpart);

            foreach (DataGridViewRow row1 in grdAllPartNos.Rows)
            {
                var part1 = row1.Tag as PartNoData;
                if (part1 == part)
                {
                    ShowAllPartNoItem(grdAllPartNos, row1, part1);
                    break;
                }
            }
            PartNoMgr.SavePartLog(part, "modify", string.Format("删除位置[{0}]PLC料号[{1}]",plcpart.Index, part.PartNo), "", "", 0, 0, log, CurrUser);
        }
        /// <summary>
        /// Blocks the action when any tank has a flybar whose PartNo string equals this part's
        /// PartNo, using exact case-sensitive comparison, and names the first such tank. Tanks with
        /// no flybar are skipped, and if no tank matches the result is true.
        /// </summary>
        public static bool PartNoCanStop(PartNoData part)
        {
            foreach (var tank in LineMgr.Tanks)
            {
                if (tank.Fiebar == null) continue;
                if (tank.Fiebar.PartNo == part.PartNo)
                {
                    MessageBox.Show(string.Format("料号[{0}]在槽位[{1}-{2}]正在使用",part.PartNo, tank.Index, tank.Name));
                    return false;
                }
            }
            return true;
        }
    }
}
