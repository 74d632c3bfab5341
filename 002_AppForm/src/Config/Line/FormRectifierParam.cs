/*
 * Edits two rectifier alarm parameters, a current deviation limit and an alarm reaction time, and
 * writes them to the PLC. Load fills the range labels and text boxes from DevMgr.Rectifier. The
 * write handler parses and range-checks both values, then writes each one in turn. It updates the
 * in-memory value only after that value's PLC write returns true. The timer only hides the status
 * label once its keep time has passed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

using AppData;
using ClientUtil;
using PlatingComponent;
using AppComm.Comm;
using AppData.Dev;
using AppData.Config;
using AppData.Line;

namespace AppForm.Config.Line
{
    public partial class FormRectifierParam : Form
    {
        public FormRectifierParam()
        {
            InitializeComponent();
        }
        public string CurrUser { get; set; }
        public bool IsFront { get; set; }

        #region 界面相关控制事件
        private void FormRectifier_Load(object sender, EventArgs e)
        {
            // The labels show the same configured Min and Max that btnWrite_Click enforces.
            laLimitRange.Text = string.Format("{0}->{1}", DevMgr.Rectifier.LimitPLCSubItem.Config.Min, DevMgr.Rectifier.LimitPLCSubItem.Config.Max);
            laTimeRange.Text = string.Format("{0}->{1}", DevMgr.Rectifier.TimePLCSubItem.Config.Min, DevMgr.Rectifier.TimePLCSubItem.Config.Max);

            txtWarningLimit.Text = DevMgr.Rectifier.CurrWarningLimit.ToString();
            txtWarningTime.Text = DevMgr.Rectifier.CurrWarningTime.ToString();

            tmRefresh.Enabled = true;
        }

        private void FormRectifier_KeyDown(object sender, KeyEventArgs e)
        {
            // Because KeyPreview is set on the form, Escape closes it even while a text box has
            // focus.
            if (e.KeyCode == Keys.Escape)
                this.Close();
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            double currLimit;
            // A parse failure moves focus back to the offending box, while a range failure only
            // reports the bounds.
            if (!double.TryParse(txtWarningLimit.Text, out currLimit))
            {
                MessageBox.Show("电流偏差量必须是数字");
                txtWarningLimit.Focus();
                return;
            }
            // A bound of 0 or less is not enforced. With Min 0 and Max 100, -5 passes because only
            // Max is checked, while 150 is rejected.
            if (DevMgr.Rectifier.LimitPLCSubItem.Config.Min > 0 && currLimit < DevMgr.Rectifier.LimitPLCSubItem.Config.Min ||
                DevMgr.Rectifier.LimitPLCSubItem.Config.Max > 0 && currLimit > DevMgr.Rectifier.LimitPLCSubItem.Config.Max )
            {
                MessageBox.Show(string.Format("电流偏差量必须在{0}->{1}之间", DevMgr.Rectifier.LimitPLCSubItem.Config.Min, DevMgr.Rectifier.LimitPLCSubItem.Config.Max));
                return;
            }

            double warnTime;
            if (!double.TryParse(txtWarningTime.Text, out warnTime))
            {
                MessageBox.Show("警报反应时间必须是数字");
                txtWarningTime.Focus();
                return;
            }
            if (DevMgr.Rectifier.TimePLCSubItem.Config.Min > 0 && warnTime < DevMgr.Rectifier.TimePLCSubItem.Config.Min ||
                DevMgr.Rectifier.TimePLCSubItem.Config.Max > 0 && warnTime > DevMgr.Rectifier.TimePLCSubItem.Config.Max)
            {
                MessageBox.Show(string.Format("警报反应时间必须在{0}->{1}之间", DevMgr.Rectifier.TimePLCSubItem.Config.Min, DevMgr.Rectifier.TimePLCSubItem.Config.Max));
                return;
            }

            // The sub-item converts the double to the raw register value, which is written to its
            // address for index 1.
            ushort PLCVal = DevMgr.Rectifier.LimitPLCSubItem.GetPLCValue(currLimit);
            string addr = DevMgr.Rectifier.LimitPLCSubItem.GetAddr(1);
            // Both values are checked before any write, but the writes are separate. If the time
            // write fails, the limit already written stays in the PLC and in CurrWarningLimit.
            if (!PLCMgr.PLC.WriteUInt16("RecitfierLimit", addr, PLCVal))
            {
                MessageBox.Show("保存电流偏差量失败");
                return;
            }
            DevMgr.Rectifier.CurrWarningLimit = currLimit;

            PLCVal = DevMgr.Rectifier.TimePLCSubItem.GetPLCValue(warnTime);
            addr = DevMgr.Rectifier.TimePLCSubItem.GetAddr(1);
            if (!PLCMgr.PLC.WriteUInt16("RecitfierWarnTime", addr, PLCVal))
            {
                MessageBox.Show("保存警报反应时间失败");
                return;
            }
            DevMgr.Rectifier.CurrWarningTime = warnTime;

            // The success message stays for 1.5 seconds, while failures use message boxes instead
            // of the label.
            ShowMsg(true, "写入到PLC成功", 1.5);
        }

        private DateTime _MsgKeepTime = DateTime.Now;
        private bool _ShowMsg = false;
        private void tmRefresh_Tick(object sender, EventArgs e)
        {
            // This tick does nothing else, so the 300 ms timer here only serves the message
            // timeout.
            if(_ShowMsg && DateTime.Now > _MsgKeepTime)
            {
                _ShowMsg = false;
                laMessage.Visible = false;
            }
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
