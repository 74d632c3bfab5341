/*
 * Shows the rectifier devices of DevMgr.Rectifier in an editable grid where the user can write
 * settings to the PLC, send a per-row reset signal and export to Excel. Load builds the columns,
 * stores the device's PLC block configuration returned by LineCfgComm in _BackupCfgs, and then
 * starts the timer. Each timer tick refreshes the grid and hides the status label once its keep
 * time has passed. Closing the form hands the stored configuration back to LineCfgComm.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

using AppData;
using ClientUtil;
using ClientUtil.Comm;
using PlatingComponent;
using AppComm.Comm;
using AppData.Dev;
using AppData.Config;
using AppData.Line;

namespace AppForm.Config.Line
{
    public partial class FormRectifier : Form
    {
        /// <summary>
        /// Set in Load and reused on close, so the restore targets the same device type the grid
        /// was built for.
        /// </summary>
        private MultiBlockDevType devType;
        private DictionaryEx<string, object> _BackupCfgs;// 暂存初始值

        public FormRectifier()
        {
            InitializeComponent();
        }
        public string CurrUser { get; set; }
        public bool IsFront { get; set; }
        #region 界面相关控制事件
        private void FormRectifier_Load(object sender, EventArgs e)
        {
            #region 设置内容列表
            // Each entry binds a grid column to a device property by PropName. The reset column
            // has an empty PropName and instead names, through LinkBlock, the PLC block that
            // grdItems_CellContentClick looks up.
            List<MultiBlockColumnConfig> lstCols = new List<MultiBlockColumnConfig>()
            {
                new MultiBlockColumnConfig(){Title="序号", PropName="Index", Width=50, BackColor=Color.LightBlue},
                new MultiBlockColumnConfig(){Title="槽位号", PropName="Title", Width=150, BackColor=Color.LightBlue},
                new MultiBlockColumnConfig(){Title="设定电流", PropName="ConfigCurrent", Width=70, ReadOnly=false},
                new MultiBlockColumnConfig(){Title="实际电流", PropName="ActualCurrent", Width=70, BackColor=Color.LightGray},
                new MultiBlockColumnConfig(){Title="实际电压", PropName="Voltage", Width=70, BackColor=Color.LightGray},
                new MultiBlockColumnConfig(){Title="通信状态", PropName="CommStatus", Width=60, BackColor=Color.LightBlue, ColType="image", OnImage="switchopen", OffImage="switchclose"},
                new MultiBlockColumnConfig(){Title="启动状态", PropName="StartStatus", Width=60, BackColor=Color.LightBlue, ColType="image", OnImage="switchopen", OffImage="switchclose"},
                new MultiBlockColumnConfig(){Title="复归设定", PropName="", Width=60, LinkText="复位", LinkBlock="rectifiercomm.reset", BackColor=Color.LightGray},
                new MultiBlockColumnConfig(){Title="故障代码", PropName="ErrorCode", Width=160, BackColor=Color.LightGray},
            };
            #endregion
            devType = DevMgr.Rectifier;
            LineCfgComm.MultiBlockGrid_InitGrid(grdItems, lstCols, devType);
            // Taken after the grid is initialised and before the first refresh.
            // FormRectifier_FormClosed passes it back unchanged.
            _BackupCfgs = LineCfgComm.SetDevicePLCBlockRealtime(devType);
            LineCfgComm.MultiBlockGrid_RefreshList(grdItems);
            grdItems.CellEndEdit += new DataGridViewCellEventHandler(grdItems_CellEndEdit);

            // The timer is enabled only here, after the grid and the stored configuration exist.
            tmRefresh.Enabled = true;
        }

        private void FormRectifier_FormClosed(object sender, FormClosedEventArgs e)
        {
            LineCfgComm.RestoreDevicePLCBlockCfg(devType, _BackupCfgs);
        }

        private void FormRectifier_KeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                this.Close();
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            bool doSave, succ;
            string err;
            // The message is shown only when doSave comes back true. A success stays 1 second; a
            // failure stays 2 seconds and shows the returned error text.
            LineCfgComm.MultiBlockGrid_SaveGrid(grdItems, this.CurrUser, true, out doSave, out succ, out err);
            if(doSave)
                ShowMsg(succ, succ ? "保存到PLC成功" : err, succ ? 1 : 2);
        }

        private void grdItems_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            string msg;
            bool succ = LineCfgComm.MultiBlockGrid_ProcessGridEditEnd(grdItems, e.ColumnIndex, e.RowIndex, out msg);
            // Only a non-empty message is displayed, coloured green or red by succ.
            if(!string.IsNullOrEmpty(msg))
                ShowMsg(succ, msg, 1);
        }

        private void grdItems_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the header row, so clicks there are ignored.
            if (e.RowIndex < 0) return;
            DataGridViewColumn col = grdItems.Columns[e.ColumnIndex];
            MultiBlockColumnConfig tag = col.Tag as MultiBlockColumnConfig;

            // Columns without a PLC block are treated as plain data columns and ignore clicks.
            if (tag.PLCBlock == null) return;

            DataGridViewRow row = grdItems.Rows[e.RowIndex];
            BaseDev dev = row.Tag as BaseDev;
            PLCDataBlock block = PLCConfig.GetBlock(tag.LinkBlock);
            if (block == null) return;
            string addr = null;
            int bit = 0;
            // The row device's Index selects the address and bit within the linked block. If that
            // index has no mapping, no signal is sent.
            if (!block.GetBitAddr(dev.Index, out addr, out bit)) return;
            // 复位信号
            bool succ = block.PLC.TrigBit("Reset", addr, bit, true, 1000);
            ShowMsg(succ, succ ? "复位成功" : "复位失败", 1);
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            PlatingComm.ExportGrid(this.Text, grdItems);
        }

        private DateTime _MsgKeepTime = DateTime.Now;
        private bool _ShowMsg = false;
        private void tmRefresh_Tick(object sender, EventArgs e)
        {
            // With the 300 ms timer, a 1 second message shown at t=0 is hidden on the first tick
            // after t=1 s, so it disappears between about 1.0 and 1.3 s.
            if(_ShowMsg && DateTime.Now > _MsgKeepTime)
            {
                _ShowMsg = false;
                laMessage.Visible = false;
            }
            // Runs on every tick, whether or not a message is showing.
            LineCfgComm.MultiBlockGrid_RefreshList(grdItems);
        }

        private void ShowMsg(bool succ, string msg, double keepTime)
        {
            laMessage.Text = msg;
            laMessage.ForeColor = succ ? Color.Green : Color.Red;
            laMessage.Visible = true;
            _MsgKeepTime = DateTime.Now.AddSeconds(keepTime);
            _ShowMsg = true;
        }
        #endregion
    }
}
