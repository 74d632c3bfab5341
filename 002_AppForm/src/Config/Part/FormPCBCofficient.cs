/*
 * Modal dialog that edits one current coefficient. ShowForm fills the text box and shows the
 * dialog. btnOK_Click parses and range-checks the input into _value, and ShowForm copies it back
 * through the ref argument only on OK.
 */
using System;
using System.Windows.Forms;
using AppData.Part;

namespace AppForm.Config.Part
{
    /// <summary>
    /// PCB单槽电流系数修改
    /// </summary>
    public partial class FormPCBCofficient : Form
    {
        /// <summary>
        /// Holds the parsed input; it is only meaningful after btnOK_Click has accepted it.
        /// </summary>
        private double _value;

        public FormPCBCofficient()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 输入电流系数,确定返回true并写回cofficient
        /// </summary>
        public bool ShowForm(ref double cofficient)
        {
            txtCofficient.Text = cofficient.ToString();
            // On cancel the caller's cofficient is left untouched.
            if (this.ShowDialog() != DialogResult.OK) return false;
            cofficient = _value;
            return true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!double.TryParse(txtCofficient.Text, out _value))
            {
                MessageBox.Show("电流系数必须是数字");
                txtCofficient.Focus();
                return;
            }
            // 范围取料号参数cofficient的配置,小于等于0表示不限
            PartParamConfig cfg = PartNoMgr.GetPartParamCfgByName("cofficient");
            // && binds tighter than ||, so each bound is checked only when it is above 0, and a
            // null config skips the check. Example: Min 0, Max 5, input 6 is rejected; Min 0, Max
            // 0 accepts anything.
            if (cfg != null && (cfg.Min > 0 && _value < cfg.Min || cfg.Max > 0 && _value > cfg.Max))
            {
                MessageBox.Show(string.Format("电流系数必须在{0}->{1}之间", cfg.Min, cfg.Max));
                return;
            }
            // Setting DialogResult closes the modal dialog; the early returns above keep it open.
            this.DialogResult = DialogResult.OK;
        }
    }
}
