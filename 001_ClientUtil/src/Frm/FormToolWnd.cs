/*
 * Shows read-only text in a small tool window at given screen coordinates and size, and closes the
 * window as soon as it loses activation.
 */
using System;
using System.Windows.Forms;

namespace ClientUtil.Frm
{
    /// <summary>
    /// 工具提示窗口类
    /// </summary>
    public partial class FormToolWnd : Form
    {
        public FormToolWnd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 当窗口失去焦点自动关闭窗口
        /// </summary>
        private void FormToolWnd_Deactivate(object sender, EventArgs e)
        {
            // Closing a form shown with Show disposes it, so each new ShowWnd after a deactivation
            // needs a new instance.
            this.Close();
        }

        /// <summary>
        /// 重载显示窗口
        /// </summary>
        public void ShowWnd(int x, int y, int width, int height, string title, string content)
        {
            this.Left = x;
            this.Top = y;
            this.Width = width;
            this.Height = height;
            this.Text = title;
            this.txtContent.Text = content;
            this.Show();
        }
    }
}
