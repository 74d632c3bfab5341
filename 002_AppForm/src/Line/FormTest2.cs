/*
 * Simulation test window for the line. Load fills the part combo and one row per trolley and per
 * tank from RouteMgr.Line, then enables tmRefresh, whose ticks repeatedly redraw the load
 * indicator, the fiebar rows, trolley tasks, tank occupancy and new messages. The start button
 * toggles RouteMgr's trolley control and pushes the chosen part and auto-load flag into RouteMgr;
 * the combo and the checkbox also push these on their own. In test mode each tick writes per-tank
 * soak seconds to the PLC, and soakTimes remembers the last value sent so that only changes are
 * written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using ClientUtil.Comm;
using AppData.Flow;
using AppData.Part;
using AppData.Line;
using AppData.Dev;

namespace AppForm.Line
{
    /// <summary>新线模拟测试窗口</summary>
    public partial class FormTest2 : Form
    {
        /// <summary>
        /// Red and green icons loaded in Load and swapped into picResult on each tick by
        /// RouteMgr.CanLoad.
        /// </summary>
        private Bitmap _imgNotOK;
        private Bitmap _imgOK;
        /// <summary>
        /// Cursor handed by reference to LineMgr.GetMessage on every tick; it starts at
        /// DateTime.MinValue and is not otherwise changed here.
        /// </summary>
        private DateTime _lastTime;
        /// <summary>
        /// Last soak value written per tank. Load adds every tank at 0, and WriteSoakTime indexes
        /// it by each tank of RouteMgr.Line.Tanks, so it relies on Load having run.
        /// </summary>
        private DictionaryEx<VirtualTank,int> soakTimes = new DictionaryEx<VirtualTank, int>();

        /// <summary>构造函数</summary>
        public FormTest2()
        {
            InitializeComponent();
        }

        /// <summary>加载事件</summary>
        private void FormTest2_Load(object sender, EventArgs e)
        {
            // Image.FromFile throws if an icon is missing, which ends Load before the timer is
            // enabled.
            _imgOK = Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Img", "IconGreen.png")) as Bitmap;
            _imgNotOK = Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Img", "IconRed.png")) as Bitmap;

            foreach (PLCPartNo part in PartNoMgr.PLCPartNos)
            {
                // Only PLC part numbers with a linked Part are offered for loading.
                if (part.Part != null)
                    cmbPLCPart.Items.Add(part);
            }

            // Setting SelectedIndex raises SelectedIndexChanged, so RouteMgr.TestLoadPart is set
            // to the first part here.
            if (cmbPLCPart.Items.Count > 0)
                cmbPLCPart.SelectedIndex = 0;

            // Starting every tank at 0 means the first WriteSoakTime writes only tanks that
            // already hold a fiebar.
            soakTimes.Clear();
            
            foreach (VirtualTank tank in RouteMgr.Line.Tanks)            
                soakTimes[tank] = 0;

            //天车
            grdTrolley.Rows.Clear();
            foreach (VirtualTrolley trolley in RouteMgr.Line.Trolleys)
            {
                grdTrolley.Rows.Add();
                // The added row is the last one; its Tag keeps the trolley so each tick can read
                // its current task.
                DataGridViewRow row = grdTrolley.Rows[grdTrolley.Rows.Count - 1];
                row.Cells["colTrolley"].Value = trolley.Trolley.Title;
                row.Tag = trolley;
            }

            //槽位
            grdTanks.Rows.Clear();
            foreach (VirtualTank tank in RouteMgr.Line.Tanks)
            {
                grdTanks.Rows.Add();
                DataGridViewRow row = grdTanks.Rows[grdTanks.Rows.Count - 1];
                row.Cells["colTank"].Value = tank.Tank.ToString();
                row.Tag = tank;
            }

            // Control may already be running when the window opens, so the caption follows the
            // current state.
            btnStartRun.Text = RouteMgr.ControlTrolley ? "停止模拟" : "启动模拟";

            // Enabled last so the first tick finds every grid populated.
            tmRefresh.Enabled = true;
        }
        
        /// <summary>启动/停止</summary>
        private void btnStartRun_Click(object sender, EventArgs e)
        {
            // After the toggle, part and auto-load flag are pushed in either direction, start or
            // stop.
            RouteMgr.SetControlTrolley(!RouteMgr.ControlTrolley);

            RouteMgr.TestLoadPart = cmbPLCPart.SelectedItem as PLCPartNo;
            RouteMgr.TestLoad = chbAutoLoad.Checked;

            btnStartRun.Text = RouteMgr.ControlTrolley ? "停止模拟" : "启动模拟";
        }

        /// <summary>自动投料</summary>
        private void chbAutoLoad_CheckedChanged(object sender, EventArgs e)
        {
            // Wired to Click in the designer; Checked already holds the new state when this runs.
            RouteMgr.TestLoad = chbAutoLoad.Checked;
        }

        /// <summary>投料料号</summary>
        private void cmbPLCPart_SelectedIndexChanged(object sender, EventArgs e)
        {
            PLCPartNo part = cmbPLCPart.SelectedItem as PLCPartNo;
            // With no selection the previously chosen part is kept.
            if (part != null)
                RouteMgr.TestLoadPart = part;
        }      

        /// <summary>定时刷新</summary>
        private void tmRefresh_Tick(object sender, EventArgs e)
        {
            picResult.Image = RouteMgr.CanLoad ? _imgOK : _imgNotOK;
            RefreshFiebars();

            // Soak times go to the PLC only in test mode.
            if (RouteMgr.TestMode)
                WriteSoakTime();

            laReason.Text = RouteMgr.CannotLoadReason;

            //天车
            foreach (DataGridViewRow row in grdTrolley.Rows)
            {
                VirtualTrolley trolley = row.Tag as VirtualTrolley;
                TrolleyTask task = trolley.CurrTask;
                if (task == null)
                    row.Cells["colTrolleyState"].Value = "";
                else
                    row.Cells["colTrolleyState"].Value = task.ToString();
            }

            //槽
            foreach (DataGridViewRow row in grdTanks.Rows)
            {
                VirtualTank tank = row.Tag as VirtualTank;
                // An empty tank shows a blank status.
                VirtualFiebar fiebar = tank.VTFiebar;

                if (fiebar == null)
                    row.Cells["colTankStatus"].Value = "";
                else
                    row.Cells["colTankStatus"].Value = string.Format("当前虚拟飞钯[{0}],起始时间:{1}",
                        fiebar.FiebarNo,
                        fiebar.CurrStep.BeginTime.ToString("HH:mm:ss"));
            }

            ShowMsgGrid();
        }

        #region WriteSoakTime()

        /// <summary>计算Soak时间</summary>
        private void WriteSoakTime()
        {
            int oldSoakTime, newSoakTime;
            
            foreach (VirtualTank tank in RouteMgr.Line.Tanks)
            {
                oldSoakTime = soakTimes[tank];
                // Whole seconds since the current step began, truncated: begun 12:00:00 and now
                // 12:00:07.6 gives 7. An empty tank gives 0, so one 0 is written when a fiebar
                // leaves.
                newSoakTime = tank.VTFiebar == null ? 0 : (int)(DateTime.Now - tank.VTFiebar.CurrStep.BeginTime).TotalSeconds;
                // Unchanged values are skipped, so at two ticks a second an occupied tank is
                // written about once per second.
                if (oldSoakTime == newSoakTime) continue;

                soakTimes[tank] = newSoakTime;
                // The address comes from the tank's index and the raw value from Block_SoakTime's
                // conversion.
                PLCMgr.PLC.WriteUInt16("SoakTime", LineMgr.Block_SoakTime.GetAddr(tank.Tank.Index), LineMgr.Block_SoakTime.GetPLCValue(newSoakTime));
            }
        }

        #endregion

        #region RefreshFiebars()

        /// <summary>刷新飞钯信息</summary>
        private void RefreshFiebars()
        {
            // Starts with every existing row index; matched rows are struck off, and what remains
            // are rows whose fiebar no longer exists.
            List<int> rowIDs = new List<int>();

            for (int i = 0; i < grdFiebar.Rows.Count; i++)
                rowIDs.Add(i);
            
            DataGridViewRow row;
            VirtualFiebar detRow;
            
            // Each fiebar is searched for linearly among the rows, matching by the reference
            // stored in Tag.
            foreach (VirtualFiebar fiebar in RouteMgr.Line.VFiebarMgr.GetAllFiebars())
            {
                row = null;
                foreach (DataGridViewRow row1 in grdFiebar.Rows)
                {
                    detRow = row1.Tag as VirtualFiebar;
                    if (detRow == fiebar)
                    {
                        row = row1;
                        rowIDs.Remove(row1.Index);
                        break;
                    }
                }

                // A row added for a new fiebar is not in rowIDs, so it survives this pass.
                if (row == null)
                {
                    grdFiebar.Rows.Add();
                    row = grdFiebar.Rows[grdFiebar.Rows.Count - 1];
                }

                ShowRow(row, fiebar);
            }

            // Removal runs from the highest index down so earlier indexes stay valid. Example:
            // rows 0 to 3 with fiebars matched in 1 and 3 leave [0,2]; row 2 goes first, then row
            // 0.
            for (int i = rowIDs.Count - 1; i >= 0; i--)
                grdFiebar.Rows.RemoveAt(rowIDs[i]);
        }

        /// <summary>初始化数据行</summary>
        private void ShowRow(DataGridViewRow row, VirtualFiebar fiebar)
        {
            row.Cells["colFiebarNo"].Value = string.Format("{0}(Seq:{1})", fiebar.FiebarNo, fiebar.Fiebar.Seq);
            row.Cells["colPart"].Value = fiebar.Fiebar.PLCPart;            
            row.Cells["colStep"].Value = fiebar.CurrStep;
            row.Cells["colStartTime"].Value = fiebar.CurrStep.BeginTime.ToString("HH:mm:ss");
            // Formatted with F0, so this rounds where soak time truncates: 7.6 seconds shows "8".
            row.Cells["colStayTime"].Value = (DateTime.Now - fiebar.CurrStep.BeginTime).TotalSeconds.ToString("F0");
            row.Cells["colOther"].Value = string.Format("CurrStn:{0},CurrTrly:{1}", 
                fiebar.CurrTank == null ? @"null" : fiebar.CurrTank.Tank.ToString(),
                fiebar.CurrTrolley == null ? @"null": fiebar.CurrTrolley.ToString());
            row.Cells[colReason.Index].Value = fiebar.StopReason;
            // Tag is what RefreshFiebars matches on in later ticks.
            row.Tag = fiebar;
        }

        #endregion        

        /// <summary>显示消息表格</summary>
        private void ShowMsgGrid()
        {
            // Only items returned for the current cursor are appended; earlier rows stay in the
            // grid.
            List<CommonMsgItem> items = LineMgr.GetMessage(ref _lastTime);
            bool hasValue = false;
            
            foreach (CommonMsgItem item in items)
            {
                hasValue = true;
                grdMsg.Rows.Add();
                DataGridViewRow row = grdMsg.Rows[grdMsg.Rows.Count - 1];
                row.Cells["colContent"].Value = item.Message;
                row.Cells["colTime"].Value = item.CreateTime.ToString("HH:mm:ss");
            }

            if (hasValue)
            {
                // The grid keeps at most 200 rows, dropping the oldest first.
                while (grdMsg.Rows.Count > 200)
                    grdMsg.Rows.RemoveAt(0);

                // Scrolls so the newest message is visible.
                if (grdMsg.Rows.Count > 0)
                    grdMsg.FirstDisplayedScrollingRowIndex = grdMsg.Rows[grdMsg.Rows.Count - 1].Index;
            }
        }

        /// <summary>清除日志</summary>
        private void btnClearLog_Click(object sender, EventArgs e)
        {
            // Clears the stored messages as well as the grid.
            LineMgr.ClearMsg();
            grdMsg.Rows.Clear();
        }

        /// <summary>初始化天车位置</summary>
        private void btnInitTrolleyPos_Click(object sender, EventArgs e)
        {
            foreach (TrolleyDev trolley in DevMgr.Trolley.Devs)
            {
                // A trolley at position 0 is given its initial tank as position.
                if (trolley.CurrPos == 0)
                    trolley.CurrPos = (ushort)trolley.InitTankID;

                // The position is sent only while the PLC is connected; CurrPos is updated either
                // way.
                if (PLCMgr.PLC.Connected)
                {
                    ushort destPos = DevMgr.Trolley.Block_Trolley.GetPLCValue(trolley.CurrPos);
                    string addr = DevMgr.Trolley.Block_Trolley.GetAddr(trolley.Index);
                    PLCMgr.PLC.WriteUInt16("DestPos", addr, destPos);
                }
            }
        }
    }
}
