/*
 * Shows a fixed, always-on-top progress dialog with a hint label and a progress bar, driven by the
 * methods below. Each method takes a form. When that form is null, the change runs at once on the
 * calling thread. Otherwise it is queued with that form's BeginInvoke and runs later on the thread
 * that owns the form, which lets a worker thread report progress. Queued calls run in the order
 * they were posted, and each ends with Update so the change is repainted at once.
 */
using System.Windows.Forms;

namespace ClientUtil.Frm
{
    /// <summary>
    /// 提示进度窗口类
    /// </summary>
    public partial class FormProgress : Form
    {
        public FormProgress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 划出显示窗口
        /// </summary>
        public void ShowForm(Form frm)
        {
            if (frm == null)
            {
                this.Show();
            }
            else
            {
                // BeginInvoke returns at once without waiting; frm must already have a window
                // handle, and this dialog should belong to frm's UI thread so the queued call
                // touches it on its own thread.
                frm.BeginInvoke((MethodInvoker)delegate()
                {
                    this.Show();
                });
            }   
        }

        /// <summary>
        /// 关闭进度显示窗口
        /// </summary>
        public void CloseForm(Form frm)
        {
            if (frm == null)
            {
                this.Close();
            }
            else
            {
                frm.BeginInvoke((MethodInvoker)delegate()
                {
                    this.Close();
                });
            }  
        }

        /// <summary>
        /// 设置窗口提示信息
        /// </summary>
        public void ShowHint(Form frm, string hint)
        {
            if (frm == null)
            {
                this.laHint.Text = hint;
                this.Update();
            }
            else
            {
                frm.BeginInvoke((MethodInvoker)delegate()
                {
                    this.laHint.Text = hint;
                    this.Update();
                });
            }            
        }

        /// <summary>
        /// 设置进度条
        /// </summary>
        public void SetMax(Form frm, int max)
        {
            if (frm == null)
            {
                this.pbProgress.Maximum = max;
                // Resetting Value to 0 restarts the bar for the new total; for example,
                // SetMax(frm, 50) followed by 50 AddValue calls fills it.
                this.pbProgress.Value = 0;
                this.Update();
            }
            else
            {
                frm.BeginInvoke((MethodInvoker)delegate()
                {
                    this.pbProgress.Maximum = max;
                    this.pbProgress.Value = 0;
                    this.Update();
                });
            }
        }

        /// <summary>
        /// 增加进度
        /// </summary>
        public void AddValue(Form frm)
        {
            if (frm == null)
            {
                // Value must stay within Minimum and Maximum; an AddValue past Maximum makes the
                // setter throw ArgumentOutOfRangeException, and on the queued path that happens on
                // frm's thread.
                this.pbProgress.Value = this.pbProgress.Value + 1;
                this.Update();
            }
            else
            {
                frm.BeginInvoke((MethodInvoker)delegate()
                {
                    this.pbProgress.Value = this.pbProgress.Value + 1;
                    this.Update();
                });
            }            
        }

        /// <summary>
        /// 设置进度
        /// </summary>
        public void SetValue(Form frm, int value)
        {
            if (frm == null)
            {
                // value must lie between the bar's Minimum and Maximum, or the setter throws.
                this.pbProgress.Value = value;
                this.Update();
            }
            else
            {
                frm.BeginInvoke((MethodInvoker)delegate()
                {
                    this.pbProgress.Value = value;
                    this.Update();
                });
            }  
        }
    }
}
