/*
 * A borderless, topmost startup notice whose constructor only builds the designer layout.
 */
using System.Windows.Forms;

namespace ABSApp
{
    /// <summary>
    /// 启动提示窗口：系统加载配置和登录前显示
    /// </summary>
    public partial class FormTip : Form
    {
        public FormTip()
        {
            InitializeComponent();
        }
    }
}
