/*
 * Shows one toolstrip button per SameTankDev in DevMgr.SameTank, lists the chosen device's items
 * in the grid, and writes two PLC values for it: the next tank number and a bit mask of the tanks
 * in use. Load replaces the strip's items with these buttons and clicks the first one. The click
 * sets _currDev, which both write handlers read. Results are shown through ShowMsg, which sets a
 * deadline; the 300 ms timer hides the label once that deadline has passed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PlatingComponent;




using AppData.Line;
using AppData.Dev;

namespace AppForm.Config.Line
{
    public partial class FormSameTank : Form
    {
        /// <summary>
        /// Device shown in the grid; stays null when the clicked button's Tag is not a SameTankDev,
        /// and btnWrite_Click then does nothing.
        /// </summary>
        private  SameTankDev _currDev = null;
        /// <summary>
        /// Set by ShowMsg and cleared by tmRefresh_Tick once _MsgKeepTime has passed.
        /// </summary>
        private   bool _ShowMsg = false;
        private   DateTime _MsgKeepTime = DateTime.Now;
        
		private string _currUser;
		public string CurrUser
		{
			get { return _currUser; }
			set { _currUser = value; }
		}
		private bool _isFront=false;
		public bool IsFront
		{
			get { return _isFront; }
			set { _isFront = value; }
		}
        public FormSameTank()
        {
            InitializeComponent();
        }

        private void FormSameTank_Load(object sender, EventArgs e)
        {
            leftStrip.Items.Clear();
            // With no devices this returns before Items[0] is read and before the timer starts.
            if (DevMgr.SameTank.Devs.Count == 0) return;
            ToolStripButton btn;
            foreach (SameTankDev dev in DevMgr.SameTank.Devs)
            {
                btn = new ToolStripButton();
                btn.Image = Properties.Resources.modeauto;
                btn.ImageScaling = ToolStripItemImageScaling.None;
                btn.Text = dev.Title;
                btn.Tag = dev;
                btn.Click += new EventHandler(btn_Click);
                leftStrip.Items.Add(btn);
            }
            
            // Selects the first device on open; the null event args are not read by btn_Click.
            ToolStripButton firstBtn = leftStrip.Items[0] as ToolStripButton;
            btn_Click(firstBtn, null);
            tmRefresh.Enabled = true;
        }

        void btn_Click(object sender, EventArgs e)
        {
            // Cleared first so a button with a missing or wrong Tag leaves no earlier device
            // selected.
            _currDev = null;
            ToolStripButton btn = sender as ToolStripButton;
            if (btn == null) return;
            SameTankDev dev = btn.Tag as SameTankDev;
            if (dev == null) return;
            _currDev = dev;
            laTitle.Text = string.Format("欲往{0}", dev.Title);
            txtNextTankID.Text = dev.CurrNext.ToString();
            grdTanks.Rows.Clear(); 
            DataGridViewRow ro;
            foreach (SameTankDevItem item in dev.Items)
            {
                grdTanks.Rows.Add();
                ro = grdTanks.Rows[grdTanks.Rows.Count - 1];
                ShowTankListItem(ro,item);
            }
        }
        private void btnWrite_Click(object sender, EventArgs e)
        {
            if (_currDev == null) return;
            ushort n;
            // Only 1 to Items.Count is accepted; with 4 items, "0" and "5" are refused, and text
            // that is not a number from 0 to 65535 fails TryParse.
            if (!ushort.TryParse(txtNextTankID.Text, out n))
            {
                MessageBox.Show(string.Format("{0}必须是数字", this.laTitle.Text));
                txtNextTankID.Focus(); return;
            }
            else if (n < 1 || n > _currDev.Items.Count)
            {
                MessageBox.Show(string.Format("{0}必须是{1}->{2}之间的数字", this.laTitle.Text,1,_currDev.Items.Count));
                txtNextTankID.Focus(); return;
            }
            string addr = _currDev.NextCfgPLCItem.GetAddr();
            bool succ = PLCMgr.PLC.WriteUInt16("NextTank", addr, n); 
            ShowMsg(succ, succ ? "欲往槽别写入PLC成功" : "欲往槽别写入PLC失败",1);
        }

        private void ShowTankListItem(DataGridViewRow row, SameTankDevItem item)
        {
            if (item.InUse)
                row.Cells["colSel"].Value = Properties.Resources.ok;
            else
                row.Cells["colSel"].Value = Properties.Resources.cancel;
            row.Cells["colTankName"].Value = item.Tank.ToString();
            row.Cells["colStatus"].Value = item.InUse ? "使用" : "不使用";
            row.Tag = item;
        }

        private void FormSameTank_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                this.Close();
        }

        private void grdTanks_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
            DataGridViewColumn col = grdTanks.Columns[e.ColumnIndex];
            DataGridViewRow row = grdTanks.Rows[e.RowIndex];
            if (col.Name != "colStatus") return;
            SameTankDevItem item= row.Tag as SameTankDevItem;
            bool hasOtherTank;SameTankDevItem otherItem;
            // Turning off the only item in use is refused, so at least one item stays in use;
            // every row's Tag holds its item from ShowTankListItem.
            if (item.InUse && grdTanks.Rows.Count > 0)
            {
                hasOtherTank = false;
                foreach (DataGridViewRow sibling in grdTanks.Rows)
                {
                    if (sibling == row) continue;
                    otherItem = sibling.Tag as SameTankDevItem;
                    if (otherItem.InUse)
                    {
                        hasOtherTank = true;
                        break;
                    }
                }
                if (!hasOtherTank)
                {
                    ShowMsg(false, "至少需要启用一个槽位",2);
                    return;
                }
            }
            // The item is toggled before the PLC write and stays toggled whatever the write
            // returns.
            item.InUse = !item.InUse;
            ushort val = 0;
            // Sets bit (Index - 1) for each item in use, then inverts the mask, so items in use
            // become 0 bits; for example, Index 1 and 3 in use gives 5, then 0xFFFA.
            foreach (SameTankDevItem item1 in _currDev.Items)
            {
                if (!item1.InUse) continue;
                val += (ushort)(1<<(item1.Index - 1)); 
            }
            val = (ushort)~val;
            string addr = _currDev.SelPLCItem.GetAddr();
            bool succ= PLCMgr.PLC.WriteUInt16("TankSel", addr, val);
            ShowMsg(succ, string.Format("{0}{1}{2}", item.Title, item.InUse ? "使用" : "停用", succ ? "成功" : "失败"),1);
            ShowTankListItem(row, item);
        }

        private void tmRefresh_Tick(object sender, EventArgs e)
        {
            // Because of the 300 ms tick, the label can stay visible up to about 300 ms past its
            // deadline.
            if (_ShowMsg && DateTime.Now > _MsgKeepTime)
            {
                _ShowMsg = false;
                laMessage.Visible = false;
            }
        }
        /// <summary>
        /// keepTime is in seconds; a later call replaces the text and the deadline, so the newest
        /// message gets its full time.
        /// </summary>
        private void ShowMsg(bool succ, string msg,double keepTime)
        {
            
            laMessage.Text = msg;
            laMessage.ForeColor = succ ? Color.Green : Color.Red;
            laMessage.Visible = true;
            _MsgKeepTime = DateTime.Now.AddSeconds(keepTime);
            _ShowMsg = true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
