/*
 * Shows the AH auto-add devices in a grid where the add amount and add time can be edited and
 * written to the PLC, the accumulated and total accumulated values can be reset per row through
 * link cells, and the grid can be exported. Load builds the column configs, initializes the grid
 * from the AutoAH multi-block device type, and calls SetDevicePLCBlockRealtime, whose returned
 * backup FormClosed passes back to RestoreDevicePLCBlockCfg. A 300 ms timer then refreshes the
 * grid and hides the status label once its deadline passes. Saving, cell edits and resets all
 * report through ShowMsg, which sets the label and the deadline that the timer checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using ClientUtil.Comm;
using PlatingComponent;

using AppData.Dev;
using AppData.Line;
using AppData.Config;
using AppComm.Comm;

namespace AppForm.Config.Line
{
    /// <summary>
    /// AH药水自动添加
    /// </summary>
    public partial class FormAutoAH : Form
    {
        /// <summary>
        /// Together with _MsgKeepTime this marks whether the status label is showing and the time
        /// after which the next timer tick hides it.
        /// </summary>
        private bool _ShowMsg = false;
        private DateTime _MsgKeepTime = DateTime.Now;
        /// <summary>
        /// Set in Load with an "as" cast, so it is null if DevMgr.AutoAH is not a
        /// MultiBlockDevType.
        /// </summary>
        private MultiBlockDevType devType;
        /// <summary>
        /// Backup returned when the blocks are set to realtime in Load, kept so FormClosed can
        /// restore it.
        /// </summary>
        private DictionaryEx<string, Object> _BackupCfgs;

        public FormAutoAH()
        {
            InitializeComponent();
        }

        public string CurrUser
        {
            get;
            set;
        }

        public bool IsFront
        {
            get;
            set;
        }

        private void FormAutoAH_Load(object sender, EventArgs e)
        {
            #region 初始化表格
            // Columns appear in list order. Only the amount and add-time columns set ReadOnly to
            // false. The two link columns have an empty PropName and name the PLC block in
            // LinkBlock, which the click handler looks up.
            List<MultiBlockColumnConfig> cols = new List<MultiBlockColumnConfig> 
            {
                new MultiBlockColumnConfig()
                {
                    Title = "序号",
                    PropName = "Index",
                    Width = 60,
                    BackColor = Color.LightBlue,
                },
                new MultiBlockColumnConfig()
                {
                    Title = "名称",
                    PropName = "Title",
                    Width = 200,
                    BackColor = Color.LightBlue,
                },
                new MultiBlockColumnConfig()
                {
                    Title = "AH添加量",
                    PropName = "AmountConfig",
                    Width = 100,
                    ReadOnly = false,
                },
                new MultiBlockColumnConfig()
                {
                    Title = "添加时间(sec)",
                    PropName = "AddTimeConfig",
                    Width = 100,
                    ReadOnly = false,
                },
                new MultiBlockColumnConfig()
                {
                    Title = "AH累积量",
                    PropName = "Summary",
                    Width = 80,
                    BackColor = Color.LightGray,
                },
                new MultiBlockColumnConfig()
                {
                    Title = "",
                    PropName = "",
                    Width = 60,
                    LinkText = "复位",
                    LinkBlock = "autoah.summaryreset",
                    BackColor = Color.LightGray,
                },
                new MultiBlockColumnConfig()
                {
                    Title = "AH总累积量",
                    PropName = "TotalSummary",
                    Width = 80,
                    BackColor = Color.LightGray,
                },
                new MultiBlockColumnConfig()
                {
                    Title = "",
                    PropName = "",
                    Width = 60,
                    LinkText = "复位",
                    LinkBlock = "autoah.totalsummaryreset",
                    BackColor = Color.LightGray,
                },
            };
            #endregion

            devType = DevMgr.AutoAH as MultiBlockDevType;
            #region 初始化表格
            LineCfgComm.MultiBlockGrid_InitGrid(grdItems, cols, devType);
            #endregion

            // Runs after the grid is initialized. The returned backup must be kept until close,
            // because that is the only place the form restores it.
            _BackupCfgs = LineCfgComm.SetDevicePLCBlockRealtime(devType);

            LineCfgComm.MultiBlockGrid_RefreshList(grdItems);

            // The handlers are attached only after the first refresh, so the initial fill raises
            // no edit or click handling here.
            grdItems.CellContentClick += new DataGridViewCellEventHandler(grdItems_CellContentClick);
            grdItems.CellEndEdit += new DataGridViewCellEventHandler(grdItems_CellEndEdit);

            // The timer is enabled last, so ticks only start refreshing once the grid and backup
            // are in place.
            tmRefresh.Enabled = true;
        }

        private void FormAutoAH_FormClosed(object sender, FormClosedEventArgs e)
        {
            LineCfgComm.RestoreDevicePLCBlockCfg(devType,_BackupCfgs);
        }

        private void FormAutoAH_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                this.Close();
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            bool doSave, isAllDone;
            string info;

            LineCfgComm.MultiBlockGrid_SaveGrid(grdItems, CurrUser, true, out doSave, out isAllDone, out info);
            // With nothing to save nothing is shown. A failed save shows the returned info in red
            // for 2 seconds, and a full save shows green for 1 second.
            if(doSave)
                ShowMsg(isAllDone, isAllDone ? "保存到PLC成功" : info, isAllDone ? 1 : 2);
        }

        private void grdItems_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks report a row index of -1 and are ignored.
            if (e.RowIndex < 0) return;
            DataGridViewColumn col = grdItems.Columns[e.ColumnIndex];
            MultiBlockColumnConfig colCfg = col.Tag as MultiBlockColumnConfig;
            if (colCfg.PLCBlock == null)
                return;

            DataGridViewRow row = grdItems.Rows[e.RowIndex];
            var dev = row.Tag as BaseDev;
            // The block is found by the column's LinkBlock name, such as "autoah.summaryreset", so
            // each link column resets a different counter.
            var block = PLCConfig.GetBlock(colCfg.LinkBlock);
            if (block == null)
                return;

            String addr = null;
            int bitOffset = 0;
            // The bit address comes from the row device's Index. If none can be resolved, nothing
            // is triggered and no message is shown.
            if (!block.GetBitAddr(dev.Index, out addr, out bitOffset))
                return;

            bool succ = block.PLC.TrigBit("Reset", addr, bitOffset, true, 1000);
            ShowMsg(succ, succ ? "复位成功" : "复位失败", 1);
        }

        private void grdItems_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            string message;
            var succ = LineCfgComm.MultiBlockGrid_ProcessGridEditEnd(grdItems, e.ColumnIndex, e.RowIndex, out message);
            // An empty message means there is nothing to report, so the label is left as it is.
            if (!string.IsNullOrEmpty(message))
                ShowMsg(succ, message, 1);
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            PlatingComm.ExportGrid(Text, grdItems);
        }

        private void tmRefresh_Tick(object sender, EventArgs e)
        {
            // For example, ShowMsg called at 10:00:00 with keepTime 2 sets the deadline to
            // 10:00:02. The first 300 ms tick after that hides the label, so it can stay up to one
            // interval longer.
            if (_ShowMsg && DateTime.Now > _MsgKeepTime)
            {
                _ShowMsg = false;
                laMessage.Visible = false;
            }

            LineCfgComm.MultiBlockGrid_RefreshList(grdItems);
        }

        /// <summary>
        /// keepTime is in seconds. A new message replaces the current one and restarts its
        /// deadline, so only the latest message is shown.
        /// </summary>
        private void ShowMsg(bool succ, string msg, double keepTime)
        {
            laMessage.Text = msg;
            laMessage.ForeColor = succ ? Color.Green : Color.Red;
            laMessage.Visible = true;
            _MsgKeepTime = DateTime.Now.AddSeconds(keepTime);
            _ShowMsg = true;
        }
       
    }
}
