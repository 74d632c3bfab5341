/*
 * Backs the line-parameter grids: it builds a PlatingGrid from column configs and a device type,
 * refreshes cells from device properties via reflection, validates edits and writes pending edits
 * to the PLC. State is kept in Tag fields: grid.Tag holds the device type, each row.Tag its
 * device, each col.Tag its column config, and a text cell's Tag holds an edited value not yet
 * saved, which turns the cell yellow and stops refresh from overwriting it. The expected order is
 * InitGrid once, RefreshList repeatedly, ProcessGridEditEnd after each edit, then SaveGrid, which
 * writes tagged cells and clears their Tag. A separate pair of methods forces a device type's read
 * blocks to realtime with a read count of 2 and later restores them from the dictionary the first
 * call returns.
 */
using System;
using System.Collections.Generic;
using PlatingComponent;
using System.Windows.Forms;
using ClientUtil.Comm;
using AppData;
using AppData.Dev;
using AppData.Config;
using AppData.Line;
using System.Reflection;
using System.Drawing;
using AppComm.Display;
namespace AppForm.Config.Line
{
    /// <summary>
    /// 线体参数配置公用类
    /// </summary>
    public class LineCfgComm
    {
        #region 更新设备的PLCBlock的Realtime属性
        /// <summary>
        /// 设置设备的PLCBlock的Realtime属性为True
        /// </summary>
        /// <param name="devType">FCM设备类型</param>
        /// <returns>修改属性名和原有属性值的字典，用于恢复使用</returns>
        public static DictionaryEx<string, object> SetDevicePLCBlockRealtime(BaseDeviceType devType)
        {
            // Only values that are actually changed are recorded, keyed by block name plus a
            // suffix. For example, a block named A with Realtime false and ReadCount 5 yields
            // A_realtime=false and A_readcount=5, so a restore touches only those two settings.
            DictionaryEx<string, object> cfgs = new DictionaryEx<string, object>();
            List<PLCDataBlock> blocks = devType.GetReadBlocks();
            string txt;
            foreach (PLCDataBlock block in blocks)
            {
                // Write-only blocks are left untouched and get no entry in the dictionary.
                if (block.OnlyForWrite)
                    continue;
                if (block.Realtime == false)
                {

                    txt = block.Name + "_realtime";
                    cfgs[txt] = block.Realtime;

                    block.Realtime = true;
                }
                // A ReadCount of 0, or anything above 2, is forced to 2; counts of 1 or 2 are kept
                // and not recorded. For example, 0 is stored as 0 and replaced by 2.
                if (block.ReadCount == 0 || block.ReadCount > 2)
                {
                    txt = block.Name + "_readcount";
                    cfgs[txt] = block.ReadCount;
                    block.ReadCount = 2;
                }
            }
            return cfgs;
        }
        /// <summary>
        /// 还原设备的PLCBlock的Realtime属性
        /// </summary>
        /// <param name="devType">FCM设备类型</param>
        /// <param name="cfgs">修改属性名和原有属性值的字典</param>
        public static void RestoreDevicePLCBlockCfg(BaseDeviceType devType, DictionaryEx<string, object> cfgs)
        {
            // The dictionary must come from SetDevicePLCBlockRealtime for the same device type,
            // because entries are found by block name. The casts expect a bool under _realtime and
            // an int under _readcount, which is what the set method stores. Blocks without an
            // entry keep their current settings.
            List<PLCDataBlock> blocks = devType.GetReadBlocks();
            string txt;
            foreach (PLCDataBlock block in blocks)
            {
                txt = block.Name + "_realtime";
                if (cfgs.ContainsKey(txt))
                    block.Realtime = (bool)cfgs[txt];
                txt = block.Name + "_readcount";
                if (cfgs.ContainsKey(txt))
                    block.ReadCount = (int)cfgs[txt];
            }
        }
        #endregion
        #region 多块参数分项
        /// <summary>
        /// 显示多块分项参数表格 编辑结束后的验证
        /// </summary>
        /// <param name="grid">表格控件</param>
        /// <param name="colIndex">列号</param>
        /// <param name="rowIndex">行号</param>
        /// <param name="ErrMsg">输出错误信息</param>
        /// <returns>验证是否通过</returns>
        public static bool MultiBlockGrid_ProcessGridEditEnd(PlatingGrid grid, int colIndex, int rowIndex, out string ErrMsg)
        {
            ErrMsg = "";
            // Relies on InitGrid having put a MultiBlockColumnConfig in the column Tag and a
            // BaseDev in the row Tag.
            DataGridViewColumn col = grid.Columns[colIndex];
            MultiBlockColumnConfig colCfg = col.Tag as MultiBlockColumnConfig;
            DataGridViewRow row = grid.Rows[rowIndex];
            BaseDev dev = row.Tag as BaseDev;
            DataGridViewCell cell = row.Cells[col.Index];
            // The property is looked up by name on the device's runtime type. A missing property,
            // a read-only column or an empty cell returns false without touching the cell.
            PropertyInfo pi = dev.GetType().GetProperty(colCfg.PropName);
            if (pi == null || colCfg.ReadOnly || cell.Value == null)
                return false;
            object oldVal = pi.GetValue(dev, null);
            double inputVal;
            // On a failed check, the cell shows the pending value again if one exists, or else the
            // device's current value, so an invalid entry never stays visible.
            if (!MultiBlockGrid_CheckNumInputValide(colCfg, cell, out inputVal, out ErrMsg))
            {
                cell.Value = cell.Tag == null ? oldVal : cell.Tag; //如果有已编辑的值，返回编辑值，否则可能是一开始就越界，那么返回当前值
                return false;
            }
            // oldVal is the boxed property value and inputVal a boxed double. Equals is true only
            // when the property is a double with the same value. For example, property 1.5 and
            // input 1.5 match and clear the edit, while any property of another type never matches
            // and is always marked pending.
            if (!oldVal.Equals(inputVal))
            {
                cell.Style.BackColor = Color.Yellow;
                // The Tag now holds the pending value. SaveGrid writes only cells with a Tag, and
                // RefreshList leaves such cells alone.
                cell.Tag = inputVal;
            }
            else
            {
                // Typing the original value back cancels the pending edit, so nothing is written
                // for this cell.
                if (cell.Tag != null)
                    cell.Tag = null;
                cell.Style.BackColor = Color.White;
            }
            return true;
        }
        /// <summary>
        /// 保存多块分项参数表格
        /// </summary>
        /// <param name="grid">表格控件</param>
        /// <param name="UserID">用户名</param>
        /// <param name="SavePLCLog">是否保存PLC修改操作日志</param>
        /// <param name="doSave">是否进行了保存操作</param>
        /// <param name="saveRS">保存是否成功</param>
        /// <param name="Msg">保存消息</param>
        public static void MultiBlockGrid_SaveGrid(PlatingGrid grid, string UserID, bool SavePLCLog, out bool doSave, out bool saveRS, out string Msg)
        {
            Msg = "";
            // The connection is checked before any cell is visited, so pending Tags are kept.
            // doSave=true with saveRS=false tells the caller a save was requested but nothing was
            // written.
            if (PLCMgr.PLC == null || PLCMgr.PLC.Connected == false)
            {
                Msg = "PLC未连接!";
                doSave = true;//这时用户应该知道自己的操作是不会保存的 所以这里设置为True,表示有用户操作保存没保存
                saveRS = false;
                return;
            }
            // doSave stays false when no cell in an editable column has a pending Tag.
            doSave = false;
            saveRS = true;
            MultiBlockColumnConfig colCfg;
            BaseDev dev;
            DataGridViewCell cell;
            string err;
            foreach (DataGridViewColumn col in grid.Columns)
            {
                colCfg = col.Tag as MultiBlockColumnConfig;
                // The cast assumes every column carries a config. Read-only columns cannot hold
                // edits, so they are skipped.
                if (colCfg.ReadOnly)
                    continue;
                foreach (DataGridViewRow row in grid.Rows)
                {
                    dev = row.Tag as BaseDev;
                    cell = row.Cells[col.Index];
                    if (cell.Tag == null)
                        continue;
                    doSave = true;
                    // The first failing cell ends the whole save. Cells saved before it already
                    // have their Tag cleared, while this cell and all later ones keep their Tag,
                    // so the next save retries only them.
                    if (!MultiBlockGrid_SaveCell(colCfg, dev, cell, UserID, SavePLCLog, out err))
                    {
                        Msg = string.Format("保存[{0}]{1}值[{2}]失败:{3}", dev.Title, colCfg.Title, cell.Tag, err);
                        saveRS = false;
                        return;
                    }
                    // Clearing the Tag after a successful write lets the next RefreshList show the
                    // device value and reset the colour to white.
                    cell.Tag = null;
                }
            }
        }
        /// <summary>
        /// 保存某个单元格的编辑到PLC
        /// </summary>
        /// <param name="colCfg">列配置信息</param>
        /// <param name="dev">设备</param>
        /// <param name="cell">表格单元格</param>
        /// <param name="UserID">操作用户</param>
        /// <param name="SavePLCLog">是否保存PLC操作</param>
        /// <param name="Msg">错误消息</param>
        /// <returns>是否操作成功</returns>
        public static bool MultiBlockGrid_SaveCell(MultiBlockColumnConfig colCfg, BaseDev dev, DataGridViewCell cell, string UserID, bool SavePLCLog, out string Msg)
        {
            Msg = "";
            try
            {
                // The value comes from cell.Value, not cell.Tag, so the cell must still display
                // the pending value. A parse failure throws and ends in the catch below.
                double val = double.Parse(cell.Value.ToString());
                // The address is taken from the column's block, using the device's Index as the
                // position within that block.
                string addr = colCfg.PLCBlock.GetAddr(dev.Index);
                bool ok = false;
                uint val32;
                ushort val16;
                // UInt32 blocks take a 32-bit write; every other data type is written as 16
                // bits.
                if (colCfg.PLCBlock.BlockDataType == PLCDataType.UInt32)
                {
                    val32 = colCfg.PLCBlock.GetPLC32Value(val);
                    ok = PLCMgr.PLC.WriteUInt32(colCfg.PropName, addr, val32);
                }
                else
                {
                    val16 = colCfg.PLCBlock.GetPLCValue(val);
                    ok = PLCMgr.PLC.WriteUInt16(colCfg.PropName, addr, val16);
                }
                // When the write fails, the device property is not changed, so the local value
                // still matches the last value read.
                if (!ok)
                {
                    Msg = "保存失败";
                    return false;
                }
                //保存成功，则修改本地内存
                PropertyInfo pi = dev.GetType().GetProperty(colCfg.PropName);
                // The cast requires a double property; any other type throws and is reported
                // through the catch below, after the PLC write has already taken place.
                double oldVal = (double)pi.GetValue(dev, null);
                pi.SetValue(dev, val, null);
                //保存操作日志
                if (SavePLCLog)
                {
                    string txt = string.Format("用户[{0}]将[{1}{2}]由[{3}]修改为[{4}]", UserID, dev.Title, colCfg.Title, oldVal, val);
                    // The log records the device type, device, property, old value and new value,
                    // along with a readable sentence.
                    DataMgr.SavePLCOptLog(dev.DevType.Name, dev.DevType.Title, dev.Title, colCfg.PropName, colCfg.Title, oldVal, val, txt, UserID);
                }
            }
            catch (Exception err)
            {
                // The full exception text becomes the message, and SaveGrid places it inside its
                // own failure message.
                Msg = err.ToString();
                return false;
            }
            return true;
        }
        /// <summary>
        /// 检查指定单元格输入是否正确
        /// </summary>
        /// <param name="colCfg">配置信息</param>
        /// <param name="cell">单元格</param>
        /// <param name="inputVal">输出输入值</param>
        /// <param name="ErrMsg">输出错误消息</param>
        /// <returns>是否检查通过</returns>
        public static bool MultiBlockGrid_CheckNumInputValide(MultiBlockColumnConfig colCfg, DataGridViewCell cell, out double inputVal, out string ErrMsg)
        {
            ErrMsg = "";
            // The caller has already returned early on a null cell value, so ToString here is not
            // called on null.
            if (!double.TryParse(cell.Value.ToString(), out inputVal))
            {
                ErrMsg = string.Format("{0}必须是数字", colCfg.Title);
                return false;
            }
            // The lower bound applies only when Min is positive, and it is inclusive. With Min 0,
            // an input of -5 passes; with Min 10, 9 fails and 10 passes. A column with no PLC
            // block has no range check.
            if (colCfg.PLCBlock != null && colCfg.PLCBlock.Min > 0 && inputVal < colCfg.PLCBlock.Min)
            {
                ErrMsg = string.Format("{0}输入值[{1}]小于最小值[{2}]", colCfg.Title, inputVal, colCfg.PLCBlock.Min); 
                return false;
            }
            // The upper bound follows the same rule. With Max 100, 150 fails and 100 passes; a Max
            // of 0 or less means no upper limit.
            if (colCfg.PLCBlock != null && colCfg.PLCBlock.Max > 0 && inputVal > colCfg.PLCBlock.Max)
            {
                ErrMsg = string.Format("{0}输入值[{1}]大于最大值[{2}]", colCfg.Title, inputVal, colCfg.PLCBlock.Max); 
                return false;
            }
            return true;
        }
        /// <summary>
        /// 初始化一个显示多块分线参数的表格
        /// </summary>
        /// <param name="grid">表格控件</param>
        /// <param name="colCfgs">列配置信息</param>
        /// <param name="devType">设备类型</param>
        public static void MultiBlockGrid_InitGrid(PlatingGrid grid, List<MultiBlockColumnConfig> colCfgs, MultiBlockDevType devType)
        {
            grid.Columns.Clear();
            System.Windows.Forms.TreeView topHeader = new TreeView();
            DataGridViewColumn col;
            string colName;
            TreeNode node;
            foreach (MultiBlockColumnConfig cfg in colCfgs)
            {
                // Column names are positional: col1, col2 and so on, in config order.
                colName = "col" + (grid.Columns.Count + 1);
                // The image check comes first, so it wins over LinkBlock. Image columns are
                // read-only with a fixed width of 60. NullValue null makes an empty image cell
                // show nothing instead of the default placeholder image.
                if (cfg.ColType == "image")
                {
                    col = new DataGridViewImageColumn();
                    (col as DataGridViewImageColumn).ImageLayout = DataGridViewImageCellLayout.Stretch;
                    col.DefaultCellStyle.NullValue = null;
                    col.HeaderText = cfg.Title;
                    col.Name = colName;
                    col.ReadOnly = true;
                    col.Width = 60;
                    grid.Columns.Add(col);
                }
                else if (cfg.ColType == "link" || !string.IsNullOrEmpty(cfg.LinkBlock))
                {
                    col = new DataGridViewLinkColumn();
                    col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    col.HeaderText = cfg.Title;
                    col.Name = colName;
                    col.ReadOnly = true;
                    col.Width = cfg.Width;
                    grid.Columns.Add(col);

                }
                //普通文本框
                else
                {
                    // Only text columns look up their PLC block from the device type. Image and
                    // link columns keep the PLCBlock their config already holds, which for link
                    // columns is the one set through LinkBlock.
                    grid.AddColumn(cfg.Title, colName, cfg.ReadOnly, cfg.Width);
                    col = grid.Columns[grid.Columns.Count - 1];
                    // Only text columns set PLCBlock here. A null block config leaves PLCBlock
                    // null, which turns off the range checks and the min/max tooltip for this
                    // column.
                    DevBlockConfig blockcfg = devType.PropBlockDict[cfg.PropName];
                    cfg.PLCBlock = blockcfg == null ? null : blockcfg.PLCBlock;
                }
                // Every column gets a header node: the grid draws header node i over column i.
                node = new TreeNode(cfg.Title);
                topHeader.Nodes.Add(node);
                // The column config stored here is what every other grid method reads back.
                col.Tag = cfg;
                col.DefaultCellStyle.BackColor = cfg.BackColor;
            }
            // The header tree has a single level, one node per column, in column order.
            grid.ColumnTreeView = new TreeView[] { topHeader };
            grid.ColumnDeep = 1; //表示表头只有一行
            grid.ColumnHeadersHeight = 20;
            grid.SetDefalutProperty(20);
            // Rows follow the order of devType.Devs, and each row's Tag is its device. Refresh,
            // validation and save all find the device this way.
            foreach (BaseDev dev in devType.Devs)
            {
                grid.Rows.Add();
                DataGridViewRow row = grid.Rows[grid.Rows.Count - 1];
                row.Tag = dev;
            }
            // The device type is stored on the grid as well, alongside the per-column and per-row
            // Tags.
            grid.Tag = devType;
        }
        /// <summary>
        /// 刷新多块分项参数表格显示
        /// </summary>
        /// <param name="grid">表格控件</param>
        public static void MultiBlockGrid_RefreshList(PlatingGrid grid)
        {
            BaseDev dev;
            object val;
            DataGridViewCell cell;
            MultiBlockColumnConfig colCfg;
            PropertyInfo pi;
            string img;
            string tip;
            // Every cell is visited on each refresh. Values and colours are assigned only when
            // they differ, so unchanged cells are not rewritten.
            foreach (DataGridViewRow row in grid.Rows)
            {
                dev = row.Tag as BaseDev;
                foreach (DataGridViewColumn col in grid.Columns)
                {
                    cell = row.Cells[col.Index];
                    colCfg = col.Tag as MultiBlockColumnConfig;
                    if (colCfg == null)
                        continue;
                    //颜色参数关联块，根据关联块中的PLC值显示
                    if (!string.IsNullOrEmpty(colCfg.LinkBlock))
                    {
                        val = colCfg.LinkText;
                        if (!val.Equals(cell.Value))
                            cell.Value = val;
                        continue;
                    }
                    // A column whose property the device lacks is left as it is.
                    pi = dev.GetType().GetProperty(colCfg.PropName);
                    if (pi == null)
                    {
                        continue;
                    }
                    // For a bool property in an image column, the Tag holds the image name rather
                    // than a pending edit, so the image file is loaded only when the on/off state
                    // changes.
                    if (colCfg.ColType == "image" && pi.PropertyType == typeof(bool))
                    {
                        img = (bool)pi.GetValue(dev, null) ? colCfg.OnImage : colCfg.OffImage;
                        if (cell.Tag == null || cell.Tag.ToString() != img)
                        {
                            cell.Value = ThemeMgr.GetImageFile(img);
                            cell.Tag = img;

                        }
                    }
                    else
                    {
                        val = pi.GetValue(dev, null);
                        // A null string property is shown as empty text. Any other null is passed
                        // on as is.
                        if (val == null && pi.PropertyType == typeof(string))
                            val = "";
                        tip = "";
                        // A pending edit keeps the user's value on screen. The tooltip shows the
                        // value currently held by the device, and the cell stays yellow.
                        if (cell.Tag != null)
                        {
                            tip = string.Format("[{0}]{1}PLC值[{2}]\n", dev.Title, colCfg.Title, val);
                            if (cell.Style.BackColor != Color.Yellow)
                                cell.Style.BackColor = Color.Yellow;
                        }
                        else
                        {
                            if (!val.Equals(cell.Value))
                                cell.Value = val;
                            // Read-only cells keep the column's configured back colour. Only
                            // editable cells are reset to white.
                            if (colCfg.ReadOnly == false && cell.Style.BackColor != Color.White)
                                cell.Style.BackColor = Color.White;
                        }
                        // The tooltip limits come from the block's Args entries "min" and "max",
                        // not from the Min and Max used in validation. The result looks like
                        // "[device]titlePLC值[25]\n最小值[10]最大值[90]".
                        if (colCfg.PLCBlock != null && colCfg.PLCBlock.Args.ContainsKey("min"))
                        {
                            tip += string.Format("最小值[{0}]", colCfg.PLCBlock.Args["min"]);
                        }
                        if (colCfg.PLCBlock != null && colCfg.PLCBlock.Args.ContainsKey("max"))
                        {
                            tip += string.Format("最大值[{0}]", colCfg.PLCBlock.Args["max"]);
                        }
                        cell.ToolTipText = tip;
                    }
                }
            }
        }
        #endregion
        #region 单块分项
        /// <summary>
        /// 初始化显示单块分项参数的表格
        /// </summary>
        /// <param name="grid">表格控件</param>
        /// <param name="colCfgs">列配置</param>
        /// <param name="devType">设备类型</param>
        public static void SingleBlockGrid_InitGrid(PlatingGrid grid, List<SingleBlockColumnConfig> colCfgs, SingleBlockDevType devType)
        {
            // Every column here is a plain text column, and no per-column block is looked up.
            // Range and address come from the single block on devType, which all columns share.
            grid.Columns.Clear();
            System.Windows.Forms.TreeView topHeader = new TreeView();
            DataGridViewColumn col;
            string colName;
            TreeNode node;
            foreach (SingleBlockColumnConfig cfg in colCfgs)
            {
                colName = "col" + (grid.Columns.Count + 1);
                grid.AddColumn(cfg.Title, colName, cfg.ReadOnly, cfg.Width);
                node = new TreeNode(cfg.Title);
                topHeader.Nodes.Add(node);
                col = grid.Columns[grid.Columns.Count - 1];
                col.Tag = cfg;
                col.DefaultCellStyle.BackColor = cfg.BackColor;
            }
            grid.ColumnTreeView = new TreeView[] { topHeader };
            grid.ColumnDeep = 1; //表示表头只有一行
            grid.ColumnHeadersHeight = 20;
            grid.SetDefalutProperty(20);
            foreach (BaseDev dev in devType.Devs)
            {
                grid.Rows.Add();
                DataGridViewRow row = grid.Rows[grid.Rows.Count - 1];
                row.Tag = dev;
            }
            grid.Tag = devType;
        }
        /// <summary>
        /// 刷新单块分项参数表格显示
        /// </summary>
        /// <param name="grid">表格控件</param>
        public static void SingleBlockGrid_RefreshList(PlatingGrid grid)
        {
            // The device type comes from grid.Tag as set by SingleBlockGrid_InitGrid. Its block
            // supplies the min/max tooltip for every column.
            SingleBlockDevType devType = grid.Tag as SingleBlockDevType;
            BaseDev dev;
            object val;
            DataGridViewCell cell;
            SingleBlockColumnConfig colCfg;
            PropertyInfo pi;
            string tip;
            foreach (DataGridViewRow row in grid.Rows)
            {
                dev = row.Tag as BaseDev;
                foreach (DataGridViewColumn col in grid.Columns)
                {
                    cell = row.Cells[col.Index];
                    colCfg = col.Tag as SingleBlockColumnConfig;
                    if (colCfg == null)
                        continue;
                    pi = dev.GetType().GetProperty(colCfg.PropName);
                    if (pi == null)
                    {
                        continue;
                    }
                    val = pi.GetValue(dev, null);
                    tip = "";
                    if (cell.Tag != null)
                    {
                        tip = string.Format("[{0}]{1}PLC值[{2}]\n", dev.Title, colCfg.Title, val);
                        if (cell.Style.BackColor != Color.Yellow)
                            cell.Style.BackColor = Color.Yellow;
                    }
                    else
                    {
                        if (!val.Equals(cell.Value))
                            cell.Value = val;
                        if (colCfg.ReadOnly == false && cell.Style.BackColor != Color.White)
                            cell.Style.BackColor = Color.White;
                    }
                    // All columns show the same limits because they share devType.PLCBlock.
                    if (devType.PLCBlock != null && devType.PLCBlock.Args.ContainsKey("min"))
                    {
                        tip += string.Format("最小值[{0}]", devType.PLCBlock.Args["min"]);
                    }
                    if (devType.PLCBlock != null && devType.PLCBlock.Args.ContainsKey("max"))
                    {
                        tip += string.Format("最大值[{0}]", devType.PLCBlock.Args["max"]);
                    }
                    cell.ToolTipText = tip;
                }
            }
        }
        /// <summary>
        /// 显示单块分项参数表格 编辑结束后的验证
        /// </summary>
        /// <param name="grid">表格控件</param>
        /// <param name="colIndex">列号</param>
        /// <param name="rowIndex">行号</param>
        /// <param name="ErrMsg">输出错误信息</param>
        /// <returns>验证是否通过</returns>
        public static bool SingleBlockGrid_ProcessGridEditEnd(PlatingGrid grid, int colIndex, int rowIndex, out string ErrMsg)
        {
            ErrMsg = "";
            // Same flow as the multi-block version, except that the range check uses the device
            // type's block taken from grid.Tag.
            SingleBlockDevType devType = grid.Tag as SingleBlockDevType;
            DataGridViewColumn col = grid.Columns[colIndex];
            SingleBlockColumnConfig colCfg = col.Tag as SingleBlockColumnConfig;
            DataGridViewRow row = grid.Rows[rowIndex];
            BaseDev dev = row.Tag as BaseDev;
            DataGridViewCell cell = row.Cells[col.Index];
            PropertyInfo pi = dev.GetType().GetProperty(colCfg.PropName);
            if (pi == null || colCfg.ReadOnly || cell.Value == null)
                return false;
            object oldVal = pi.GetValue(dev, null);
            double inputVal;
            if (!SingleBlockGrid_CheckNumInputValide(devType, colCfg, cell, out inputVal, out ErrMsg))
            {
                cell.Value = cell.Tag == null ? oldVal : cell.Tag; //如果有已编辑的值，返回编辑值，否则可能是一开始就越界，那么返回当前值
                return false;
            }
            if (!oldVal.Equals(inputVal))
            {
                cell.Style.BackColor = Color.Yellow;
                cell.Tag = inputVal;
            }
            else
            {
                if (cell.Tag != null)
                    cell.Tag = null;
                cell.Style.BackColor = Color.White;
            }
            return true;
        }
        /// <summary>
        /// 检查指定单元格输入是否正确
        /// </summary>
        /// <param name="colCfg">配置信息</param>
        /// <param name="cell">单元格</param>
        /// <param name="inputVal">输出输入值</param>
        /// <param name="ErrMsg">输出错误消息</param>
        /// <returns>是否检查通过</returns>
        public static bool SingleBlockGrid_CheckNumInputValide(SingleBlockDevType devtype, SingleBlockColumnConfig colCfg, DataGridViewCell cell, out double inputVal, out string ErrMsg)
        {
            ErrMsg = "";
            if (!double.TryParse(cell.Value.ToString(), out inputVal))
            {
                ErrMsg = string.Format("{0}必须是数字", colCfg.Title);
                return false;
            }
            // Limits come from the device type's single block and follow the same rule: a bound
            // applies only when it is positive, and it is inclusive. For example, Min 5 rejects
            // 4.9 and accepts 5.
            if (devtype.PLCBlock.Min > 0 && inputVal < devtype.PLCBlock.Min)
            {
                ErrMsg = string.Format("{0}输入值[{1}]小于最小值[{2}]", colCfg.Title, inputVal, devtype.PLCBlock.Min); 
                return false;
            }
            if (devtype.PLCBlock.Max > 0 && inputVal > devtype.PLCBlock.Max)
            {
                ErrMsg = string.Format("{0}输入值[{1}]大于最大值[{2}]", colCfg.Title, inputVal, devtype.PLCBlock.Max); 
                return false;
            }
            return true;
        }
        /// <summary>
        /// 保存单块分项参数表格
        /// </summary>
        /// <param name="grid">表格控件</param>
        /// <param name="UserID">用户名</param>
        /// <param name="SavePLCLog">是否保存PLC修改操作日志</param>
        /// <param name="doSave">是否进行了保存操作</param>
        /// <param name="saveRS">保存是否成功</param>
        /// <param name="Msg">保存消息</param>
        public static void SingleBlockGrid_SaveGrid(PlatingGrid grid, string UserID, bool SavePLCLog, out bool doSave, out bool saveRS, out string Msg)
        {
            Msg = "";
            // The device type is read once from grid.Tag and passed to every cell save.
            SingleBlockDevType devType = grid.Tag as SingleBlockDevType;
            if (PLCMgr.PLC == null || PLCMgr.PLC.Connected == false)
            {
                Msg = "PLC未连接!";
                doSave = true;//这时用户应该知道自己的操作是不会保存的 所以这里设置为True,表示有用户操作保存没保存
                saveRS = false;
                return;
            }
            doSave = false;
            saveRS = true;
            SingleBlockColumnConfig colCfg;
            BaseDev dev;
            DataGridViewCell cell;
            string err;
            foreach (DataGridViewColumn col in grid.Columns)
            {
                colCfg = col.Tag as SingleBlockColumnConfig;
                if (colCfg.ReadOnly)
                    continue;
                foreach (DataGridViewRow row in grid.Rows)
                {
                    dev = row.Tag as BaseDev;
                    cell = row.Cells[col.Index];
                    if (cell.Tag == null)
                        continue;
                    doSave = true;
                    // As in the multi-block save, the first failure stops the loop and leaves that
                    // cell and all later cells pending.
                    if (!SingleBlockGrid_SaveCell(devType, colCfg, dev, cell, UserID,SavePLCLog, out err))
                    {
                        Msg = string.Format("保存[{0}]{1}值[{2}]失败:{3}", dev.Title, colCfg.Title, cell.Tag, err);
                        saveRS = false;
                        return;
                    }
                    cell.Tag = null;
                }
            }
        }
        /// <summary>
        /// 保存某个单元格的编辑到PLC
        /// </summary>
        /// <param name="colCfg">列配置信息</param>
        /// <param name="dev">设备</param>
        /// <param name="cell">表格单元格</param>
        /// <param name="UserID">操作用户</param>
        /// <param name="SavePLCLog">是否保存PLC操作</param>
        /// <param name="Msg">错误消息</param>
        /// <returns>是否操作成功</returns>
        public static bool SingleBlockGrid_SaveCell(SingleBlockDevType devtype,SingleBlockColumnConfig colCfg, BaseDev dev, DataGridViewCell cell, string UserID, bool SavePLCLog, out string Msg)
        {
            Msg = "";
            try
            {
                double val = double.Parse(cell.Value.ToString());
                // The property name maps to a sub-item name. The device's item is
                // Items[dev.Index-1], so device indices are treated as 1-based here: a device with
                // Index 3 uses Items[2]. The address is the sub-item's own address, not one
                // computed from the block.
                DevBlockConfig blockCfg = devtype.PropSubBlockDict[colCfg.PropName];
                PLCDataBlockSubItem subItem = devtype.PLCBlock.Items[dev.Index-1].SubItemDict[blockCfg.SubItemName];
                string addr = subItem.GetAddr();
                bool ok = false;
                uint val32;
                ushort val16;
                // The 32-bit path converts through the block, while the 16-bit path converts
                // through the sub-item, so each sub-item can apply its own conversion.
                if (devtype.PLCBlock.BlockDataType == PLCDataType.UInt32)
                {
                    val32 = devtype.PLCBlock.GetPLC32Value(val);
                    ok = PLCMgr.PLC.WriteUInt32(colCfg.PropName, addr, val32);
                }
                else
                {
                    val16 = subItem.GetPLCValue(val);
                    ok = PLCMgr.PLC.WriteUInt16(colCfg.PropName, addr, val16);
                }
                if (!ok)
                {
                    Msg = "保存失败";
                    return false;
                }
                //保存成功，则修改本地内存
                PropertyInfo pi = dev.GetType().GetProperty(colCfg.PropName);
                // As in the multi-block save, the cast needs a double property, and this happens
                // only after the PLC write succeeded.
                double oldVal = (double)pi.GetValue(dev, null);
                pi.SetValue(dev,  val, null);
                //保存操作日志
                if (SavePLCLog)
                {
                    string txt = string.Format("用户[{0}]将[{1}{2}]由[{3}]修改为[{4}]", UserID, dev.Title, colCfg.Title, oldVal, val);
                    DataMgr.SavePLCOptLog(dev.DevType.Name, dev.DevType.Title, dev.Title, colCfg.PropName, colCfg.Title, oldVal, val, txt, UserID);
                }
            }
            catch (Exception err)
            {
                Msg = err.ToString();
                return false;
            }
            return true;
        }
        #endregion
    }
    /// <summary>
    /// 多块参数表格数据配置
    /// </summary>
    public class MultiBlockColumnConfig 
    {
        /// <summary>
        /// 对应设备的属性名
        /// </summary>
        public string PropName;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title = "";
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool ReadOnly = true;
        /// <summary>
        /// 宽度
        /// </summary>
        public int Width;
        /// <summary>
        /// 背景色
        /// </summary>
        public Color BackColor = Color.White;
        /// <summary>
        /// 绑定的关联连接块名称 这类块是指双头机的超低压块，高压块等
        /// </summary>
        private string _LinkBlock;
        /// <summary>
        /// [内存对象]PLC块
        /// </summary>
        public PLCDataBlock PLCBlock;
        /// <summary>
        /// 链接块里面相关的显示文字 这里配置时用键值对， 键是查找替换前缀：val，定义模型代表模型，val 是填入块数据值 key和val用冒号隔开。如果多个键值对之间 用分号隔开
        /// </summary>
        public string LinkText = "";
        /// <summary>
        /// 如果是图片值 开启时对应的图片
        /// </summary>
        public string OnImage;
        /// <summary>
        /// 如果是图片值 关闭时对应的图片
        /// </summary>
        public string OffImage;
        /// <summary>
        /// 具体数据单元格类型
        /// </summary>
        public string ColType = "text";
        /// <summary>
        /// The config's text form is its title.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }
        /// <summary>
        /// Setting LinkBlock makes the column read-only and, when the named block is found,
        /// replaces PLCBlock with it; otherwise PLCBlock is unchanged. Because InitGrid assigns
        /// PLCBlock only for text columns, the linked block survives grid setup. A ReadOnly value
        /// assigned after this setter runs overrides the forced true.
        /// </summary>
        public string LinkBlock
        {
            get { return _LinkBlock; }
            set 
            {
                _LinkBlock = value;
                this.ReadOnly = true;
                PLCDataBlock block = PLCConfig.GetBlock(_LinkBlock);
                if (block != null)
                    PLCBlock = block;
            }
        }
    }
    /// <summary>
    /// Column config for single-block grids. It has no block, column type or image fields, because
    /// range and address come from the SingleBlockDevType and every column is plain text.
    /// </summary>
    public class SingleBlockColumnConfig
    {
        /// <summary>
        /// 对应设备的属性名
        /// </summary>
        public string PropName;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title = "";
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool ReadOnly = true;
        /// <summary>
        /// 宽度
        /// </summary>
        public int Width;
        /// <summary>
        /// 背景色
        /// </summary>
        public Color BackColor = Color.White;
        public override string ToString()
        {
            return Title;
        }
    }
}
