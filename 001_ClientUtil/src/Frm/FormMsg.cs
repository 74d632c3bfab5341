/*
 * Shows a borderless pop-up notice with a title and a message. It fades in, closes itself after a
 * set time and fades out. The static ShowMessage overloads create a form and pass everything to
 * ShowMsg, which stores the position and delay and then calls Show. Show raises Load, and the Load
 * handler places the window, runs the fade-in and starts timerClose. Entering the form stops the
 * countdown and leaving restarts it, and pressing the left button on the form itself starts a
 * window move, since the form has no title bar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ClientUtil.Frm
{
    /// <summary>
    /// 弹出式消息界面
    /// </summary>
    public partial class FormMsg : Form
    {
        #region 动画接口
        /// <param name="hwnd">窗体句柄</param>
        /// <param name="dateTime">动画时长</param>
        /// <param name="dwFlags">动画类型</param>设置方式实例AnimateWindow(this.Handle, 1000, AW_SLIDE | AW_HOR_POSITIVE);
        [DllImport("user32.dll")]
        private static extern bool AnimateWindow(IntPtr hwnd, int dateTime, int dwFlags);

        /// <summary>
        /// 动画效果
        /// </summary>
        private int AW_ACTIVE = 0x00020000;

        /// <summary>
        /// 隐藏
        /// </summary>
        private int AW_HIDE = 0x00010000;

        /// <summary>
        /// 淡入淡出
        /// </summary>
        private int AW_BLEND = 0x00080000;

        /// <summary>
        /// 滑动
        /// </summary>
        private int AW_SLIDE = 0x00040000;

        private int AW_CENTER = 0x00000010;

        /// <summary>
        /// 从左到右
        /// </summary>
        private int AW_HOR_POSITIVE = 0x00000001;

        /// <summary>
        /// 从右到左
        /// </summary>
        private int AW_HOR_NEGATIVE = 0x00000002;

        /// <summary>
        /// 从上到下
        /// </summary>
        private int AW_VER_POSITIVE = 0x00000004;

        /// <summary>
        /// 从下到上
        /// </summary>
        private int AW_VER_NEGATIVE = 0x00000008;

        [DllImport("user32.dll")]
        private static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr handle, int m, int p, int h);
        #endregion

        /// <summary>
        /// Top-left position stored by ShowMsg and applied in FormMsg_Load; it must be set before
        /// Show, because Load runs during the first Show.
        /// </summary>
        private int currentX;
        private int currentY;
        /// <summary>
        /// 无参构造函数
        /// </summary>
        public FormMsg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 根据指定的坐标位置和持续时间显示提示框
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="msg">提示内容</param>
        /// <param name="x">窗体左下角默认开始坐标</param>
        /// <param name="y">窗体左下角默认开始坐标</param>
        /// <param name="time">停留时间</param>
        public static void ShowMessage(string title, string msg, int x, int y, int time)
        {
            FormMsg frm = new FormMsg();
            frm.ShowMsg(title, msg, x, y, time);
        }

        /// <summary>
        /// 在屏幕工作区右下角显示提示框，持续时间为3秒
        /// </summary>
        public static void ShowMessage(string title, string msg)
        {
            FormMsg frm = new FormMsg();
            // The working area's width and height are used as the far corner: with a 1920×1040
            // working area and this 283×177 form, ShowMsg gets (1637, 863), and FormMsg_Load then
            // moves x to 1627.
            Rectangle wndRect = Screen.PrimaryScreen.WorkingArea;
            frm.ShowMsg(title, msg, wndRect.Width - frm.Width, wndRect.Height - frm.Height, 3000);
        }

        /// <summary>
        /// 根据指定的坐标位置显示提示框
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="msg">消息内容</param>
        /// <param name="x">窗体左下角默认开始坐标</param>
        /// <param name="y">窗体左下角默认开始坐标</param>
        /// <param name="time">停留时间</param>
        public void ShowMsg(string title, string msg, int x, int y, int time)
        {
            laTitle.Text = title;
            laContent.Text = msg;
            // The delay is set before Show so the timer started in Load already uses it;
            // Timer.Interval rejects zero or negative values, so time must be positive.
            timerClose.Interval = time;
            this.currentX = x;
            this.currentY = y;
            this.Show();

        }

        /// <summary>
        /// 淡入淡出动画；没有user32动画的平台(如Mono)上直接显示/关闭
        /// </summary>
        private void Animate(int time, int flags)
        {
            try { FormMsg.AnimateWindow(this.Handle, time, flags); }
            catch (EntryPointNotFoundException) { }
            catch (DllNotFoundException) { }
        }

        #region 事件
        private void FormMsg_Load(object sender, EventArgs e)
        {
            // The 10 is subtracted from x only, so the window sits 10 pixels left of the requested
            // position.
            this.Location = new Point(currentX - 10, currentY);
            Animate(500, this.AW_BLEND);
            // Pumps queued window messages after the fade-in and before the close timer is
            // enabled.
            Application.DoEvents();
            this.timerClose.Enabled = true;

        }

        private void FormMsg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Fades the window out over 2000 ms as it closes, whether the close came from
            // timerClose or btnExit.
            Animate(2000, this.AW_HIDE | this.AW_BLEND);
        }

        private void timerClose_Tick(object sender, EventArgs e)
        {
            // Fires after Interval ms of enabled time; closing a form shown with Show also
            // disposes it, so the instance cannot be shown again.
            this.Close();
        }

        private void FormMsg_MouseLeave(object sender, EventArgs e)
        {
            this.timerClose.Enabled = true;
        }

        private void FormMsg_MouseEnter(object sender, EventArgs e)
        {
            // Disabling stops the countdown; when MouseLeave enables the timer again, it counts
            // the full Interval from the start.
            this.timerClose.Enabled = false;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }        
        private void FormMsg_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.Cursor = Cursors.SizeAll;//设置光标图标，设置为“移动”。           
                FormMsg.ReleaseCapture();//释放对鼠标的捕获
                FormMsg.SendMessage(this.Handle, 0x00A1, 2, 0);//发送移动窗体的消息                             
                this.Cursor = Cursors.Default;//恢复光标图标
            }
        }
        #endregion
    }
}
