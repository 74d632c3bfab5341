/*
 * Modal yes/no confirmation whose caller sets the caption and message and always gets back either
 * Yes or No.
 */
using System.Windows.Forms;

namespace AppComm.Frm
{
    /// <summary>
    /// 是/否确认对话框
    /// </summary>
    public partial class FormYesNo : Form
    {
        public FormYesNo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 模态显示确认框，返回DialogResult.Yes或No(关闭窗口为No)
        /// </summary>
        public DialogResult ShowYesNo(string title, string msg)
        {
            this.Text = title;
            laContent.Text = msg;
            // Escape maps to No through the cancel button, and closing the window any other way
            // also maps to No here.
            return this.ShowDialog() == DialogResult.Yes ? DialogResult.Yes : DialogResult.No;
        }
    }
}
