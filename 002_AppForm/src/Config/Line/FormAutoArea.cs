/*
 * Shows a grid whose rows are tagged with devices of the auto-area device type, with editable add
 * amount and add time columns, read-only accumulated values and reset links. Load builds the
 * column list, sets up the grid for the device type, keeps the backup returned by
 * SetDevicePLCBlockRealtime and starts the refresh timer; closing hands that backup to
 * RestoreDevicePLCBlockCfg. Cell edits, the write button and reset links all report through
 * ShowMsg, and the timer hides the message once its keep time has passed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AppData.Dev;
using AppData.Line;
using ClientUtil.Comm;
using PlatingComponent;
using AppComm.Comm;
using AppData.Config;

namespace AppForm.Config.Line
{
    public partial class FormAutoArea : Form
    {
        public FormAutoArea()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set in Load and used again on close, so the close handler depends on Load having run
        /// first.
        /// </summary>
        private MultiBlockDevType devType;

        /// <summary>
        /// Passed to MultiBlockGrid_SaveGrid when the grid is written.
        /// </summary>
        public string CurrUser { get; set; }

        public bool IsFront { get; set; }

        /// <summary>
        /// Holds what SetDevicePLCBlockRealtime returned at load so the same object can be restored
        /// when the form closes.
        /// </summary>
        DictionaryEx<string, object> _BackupCfgs;

        private void FormAutoArea_Load(object sender, EventArgs e)
        {
            // The list order fixes the grid's column order; only AmountConfig and AddTimeConfig
            // set ReadOnly to false, and the two entries with an empty PropName carry a LinkBlock
            // name that the click handler looks up.
            List<MultiBlockColumnConfig> columns = new List<MultiBlockColumnConfig>
            {
                new MultiBlockColumnConfig
                {
                    Title = "序号", PropName = "Index", Width = 60,
                    BackColor = Color.LightBlue,
                },
                new MultiBlockColumnConfig
                {
                    Title = "名称", PropName = "Title", Width = 200,
                    BackColor = Color.LightBlue,
                },
                new MultiBlockColumnConfig
                {
                    Title = "添加量(DM^2)", PropName = "AmountConfig", Width = 100,
                    ReadOnly = false,
                },
                new MultiBlockColumnConfig
                {
                    Title = "添加时间(sec)", PropName = "AddTimeConfig", Width = 100,
                    ReadOnly = false,
                },
                new MultiBlockColumnConfig
                {
                    Title = "累积量值(DM^2)", PropName = "Summary", Width = 100,
                    BackColor = Color.LightGray,
                },
                new MultiBlockColumnConfig
                {
                    Title = "", PropName = "", Width = 60, LinkText = "复位", LinkBlock = "autoarea.summaryreset",
                    BackColor = Color.LightGray,
                },
                new MultiBlockColumnConfig
                {
                    Title = "总累积量(DM^2)", PropName = "TotalSummary", Width = 100,
                    BackColor = Color.LightGray,
                },
                new MultiBlockColumnConfig
                {
                    Title = "", PropName = "", Width = 60, LinkText = "复位", LinkBlock = "autoarea.totalsummaryreset",
                    BackColor = Color.LightGray,
                },
            };
            // Yields null if AutoArea is not a MultiBlockDevType.
            this.devType = DevMgr.AutoArea as MultiBlockDevType;
            LineCfgComm.MultiBlockGrid_InitGrid(this.grdItems, columns, this.devType);

            // The backup is taken before the first refresh and before the timer starts.
            this._BackupCfgs = LineCfgComm.SetDevicePLCBlockRealtime(this.devType);
            LineCfgComm.MultiBlockGrid_RefreshList(this.grdItems);
            // The handlers are attached only after setup and the first refresh, so events raised
            // while the grid is built don't reach them.
            this.grdItems.CellContentClick += grdItems_CellContentClick;
            this.grdItems.CellEndEdit += grdItems_CellEndEdit;
            this.tmRefresh.Enabled = true;
        }

        private void FormAutoArea_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Uses the devType and backup saved in Load.
            LineCfgComm.RestoreDevicePLCBlockCfg(this.devType, this._BackupCfgs);
        }

        private void FormAutoArea_KeyDown(object sender, KeyEventArgs e)
        {
            // The form sees this key before its controls because KeyPreview is set.
            if (e.KeyCode == Keys.Escape)
                this.Close();
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            bool doSave;
            bool writePLC;
            string msg;
            // The true argument asks for the controller to be written along with the save.
            LineCfgComm.MultiBlockGrid_SaveGrid(this.grdItems, this.CurrUser, true, out doSave, out writePLC, out msg);
            // Nothing is shown when there was nothing to save. When the controller is not
            // written, the returned text is shown in red for 2 s.
            if (doSave)
                this.ShowMsg(writePLC, writePLC ? "保存到PLC成功" : msg, writePLC ? 1 : 2);
        }

        /// <summary>
        /// PLC块链接点击事件【复位】
        /// </summary>
        private void grdItems_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index means a header cell was clicked.
            if (e.RowIndex < 0) return;
            var column = this.grdItems.Columns[e.ColumnIndex];
            var blDev = column.Tag as MultiBlockColumnConfig;
            // Columns with no PLC block ignore clicks.
            if (blDev.PLCBlock == null)
                return;

            var row = this.grdItems.Rows[e.RowIndex];
            var dev = row.Tag as BaseDev;

            // Looks up the block by the column's LinkBlock name, for example
            // "autoarea.summaryreset".
            var blockOpt = PLCConfig.GetBlock(blDev.LinkBlock);
            if (blockOpt == null)
                return;
            string addrOpt;
            int bitOpt;
            // The bit address comes from the row device's Index; when none is found the click does
            // nothing and shows no message.
            if (!blockOpt.GetBitAddr(dev.Index, out addrOpt, out bitOpt))
                return;
            bool succ = blockOpt.PLC.TrigBit("Reset", addrOpt, bitOpt, true, 1000);
            this.ShowMsg(succ, succ ? "复位成功" : "复位失败", 1);
        }

        /// <summary>
        /// 更新配置值
        /// </summary>
        private void grdItems_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            string msg;
            // A message is shown only when one is returned, in green on success and red otherwise.
            bool succ = LineCfgComm.MultiBlockGrid_ProcessGridEditEnd(this.grdItems, e.ColumnIndex, e.RowIndex, out msg);
            if (!string.IsNullOrEmpty(msg))
                this.ShowMsg(succ, msg, 1);
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            PlatingComm.ExportGrid(this.Text, this.grdItems);
        }

        #region 界面刷新

        private void tmRefresh_Tick(object sender, EventArgs e)
        {
            // With a 300 ms interval, a message set to stay 1 s from 10:00:00.000 is hidden at the
            // first tick after 10:00:01.000, up to 300 ms later.
            if (this._ShowMsg && DateTime.Now > this._MsgKeepTime)
            {
                this._ShowMsg = false;
                this.laMessage.Visible = false;
            }
            LineCfgComm.MultiBlockGrid_RefreshList(this.grdItems);
        }

        /// <summary>
        /// keepTime is in seconds; a later call replaces the text and restarts the countdown.
        /// </summary>
        private void ShowMsg(bool succ, string msg, double keepTime)
        {
            this.laMessage.Text = msg;
            this.laMessage.ForeColor = succ ? Color.Green : Color.Red;
            this.laMessage.Visible = true;
            this._MsgKeepTime = DateTime.Now.AddSeconds(keepTime);
            this._ShowMsg = true;
        }
        /// <summary>
        /// Read by the timer tick to decide whether the label still needs to be hidden.
        /// </summary>
        bool _ShowMsg = false;
        DateTime _MsgKeepTime = DateTime.Now;
        #endregion
    }
}
