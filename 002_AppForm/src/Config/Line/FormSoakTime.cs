/*
 * Shows the tank devices in a grid and keeps it live while the form is open. On load, the form
 * switches the tank device type's PLC blocks to realtime reading and keeps the returned settings,
 * which it restores on close. A timer refreshes the grid on each tick. An edited cell must parse
 * as a number before LineCfgComm saves it to the PLC; if it fails to parse or cannot be saved, the
 * cell is reset to the device's current property value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ClientUtil.Comm;
using PlatingComponent;
using AppData.Dev;
using AppData.Line;

namespace AppForm.Config.Line
{
	/// <summary>
	/// 浸泡时间配置
	/// </summary>
    public partial class FormSoakTime : Form
    {
        public FormSoakTime()
        {
            InitializeComponent();
        }

        private MultiBlockDevType devType;
        /// <summary>
        /// 当前使用者
        /// </summary>
        public string CurrUser { get; set; }

        /// <summary>
        /// 前工序
        /// </summary>
        public bool IsFront { get; set; }

        /// <summary>
        /// 备份原有配置
        /// </summary>
        private DictionaryEx<string, Object> _BackupCfgs;

        private void FormSoakTime_Load(object sender, EventArgs e)
        {
            // PropName must match a property on the row's device, because grdItems_CellEndEdit
            // looks it up by reflection. The two limit columns set ReadOnly false so that edits to
            // them reach the save path.
            List<MultiBlockColumnConfig> columns = new List<MultiBlockColumnConfig>
            {
                new MultiBlockColumnConfig() { Title = "序号",      PropName = "Index",         Width = 60,     BackColor = Color.LightBlue },
                new MultiBlockColumnConfig() { Title = "名称",      PropName = "Title",         Width = 200,    BackColor = Color.LightBlue },
                new MultiBlockColumnConfig() { Title = "浸泡时间",  PropName = "ActualValue",   Width = 80,     ReadOnly = true },
                new MultiBlockColumnConfig() { Title = "浸泡时间下限",    PropName = "LowValue",  Width = 100,   ReadOnly = false },
                new MultiBlockColumnConfig() { Title = "浸泡时间上限",  PropName = "UpValue",       Width = 100,   ReadOnly = false }
            };
            // The as cast leaves devType null when TankProp is not a MultiBlockDevType.
            devType = DevMgr.TankProp as MultiBlockDevType;
            //初始化列表
            LineCfgComm.MultiBlockGrid_InitGrid(grdItems, columns, devType);
            //设置为实时模式
            _BackupCfgs = LineCfgComm.SetDevicePLCBlockRealtime(devType);
            LineCfgComm.MultiBlockGrid_RefreshList(grdItems);

            grdItems.CellEndEdit += grdItems_CellEndEdit;
            // The timer is enabled only after the grid is built, so the first tick's refresh finds
            // it initialized.
            tmRefresh.Enabled = true;
        }

        /// <summary>
        /// 窗体关闭，恢复PLC读取范围配置
        /// </summary>
        private void FormSoakTime_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Relies on Load having already filled devType and _BackupCfgs.
            LineCfgComm.RestoreDevicePLCBlockCfg(devType, _BackupCfgs);
        }

        /// <summary>
        /// Esc键退出
        /// </summary>
        private void FormSoakTime_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) this.Close();
        }

        /// <summary>
        /// 改变值
        /// </summary>
        private void grdItems_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewColumn col = grdItems.Columns[e.ColumnIndex];
            MultiBlockColumnConfig column = col.Tag as MultiBlockColumnConfig;
            DataGridViewRow row = grdItems.Rows[e.RowIndex];
            BaseDev dev = row.Tag as BaseDev;
            DataGridViewCell cell = row.Cells[col.Index];
            System.Reflection.PropertyInfo piName = dev.GetType().GetProperty(column.PropName);
            // Properties that are missing, read-only columns and emptied cells are ignored before
            // any parsing.
            if (piName == null || column.ReadOnly || cell.Value == null) return;

            //获取上一个值
            object oldValue = piName.GetValue(dev, null);
            //尝试将用户输入的新值转换为数字
            double newValue;
            // For input such as "abc", a message is shown and the cell takes back the device's
            // stored value rather than the typed text.
            if (!System.Double.TryParse(cell.Value.ToString(), out newValue))
            {
                MessageBox.Show(string.Format("{0}必须是数字", col.HeaderText));
                cell.Value = oldValue;
                return;
            }

            string errMsg;
            //判断是否满足保存的条件，如果满足的话，则保存到PLC
            if (!LineCfgComm.MultiBlockGrid_SaveCell(column, dev, cell, this.CurrUser, true, out errMsg))
            {
                // errMsg comes from the save helper and explains why the value was rejected.
                MessageBox.Show(errMsg);
                cell.Value = oldValue;
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            //导出文件
            AppComm.Comm.PlatingComm.ExportGrid(this.Text, grdItems);
        }

        //是否显示消息
        private bool _ShowMsg = false;
        //保持到时间继续不显示消息
        private DateTime _MsgKeepTime = DateTime.Now;
        private void tmRefresh_Tick(object sender, EventArgs e)
        {
            // The label hides on the first tick after _MsgKeepTime, so with a 300 ms interval it
            // may stay up to about 0.3 s longer.
            if (_ShowMsg && DateTime.Now > _MsgKeepTime)
            {
                _ShowMsg = false;
                laMessage.Visible = false;
            }

            LineCfgComm.MultiBlockGrid_RefreshList(grdItems);
        }

        private void ShowMsg(bool succ, string msg, double keepTime)
        {
            laMessage.Text = msg;
            laMessage.ForeColor = succ ? Color.Green : Color.Red;
            laMessage.Visible = true;
            // keepTime is in seconds, so 3 hides the message about three seconds from now.
            _MsgKeepTime = DateTime.Now.AddSeconds(keepTime);
            _ShowMsg = true;
        }
    }
}
