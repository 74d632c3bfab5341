using System;
using System.Windows.Forms;
using AppData.Part;

namespace AppForm.Config.Part
{
    /// <summary>
    /// PCB双槽电流系数修改:镀锡/镀铜 C面/S面 四个料号参数(存在的才显示),直接改写传入料号的参数值
    /// </summary>
    public partial class FormPCBCofficient2 : Form
    {
        private bool _changed = false;

        public FormPCBCofficient2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 修改data的双槽电流系数,有值被修改返回true
        /// </summary>
        public bool ShowForm(PartNoData data)
        {
            FormABSCofficient.AddRow(grdCofficient, "镀锡C面", data.GetPartParamByParamName("cofficient_tinc"));
            FormABSCofficient.AddRow(grdCofficient, "镀锡S面", data.GetPartParamByParamName("cofficient_tins"));
            FormABSCofficient.AddRow(grdCofficient, "镀铜C面", data.GetPartParamByParamName("cofficient_copperc"));
            FormABSCofficient.AddRow(grdCofficient, "镀铜S面", data.GetPartParamByParamName("cofficient_coppers"));
            this.ShowDialog();
            return _changed;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!FormABSCofficient.SaveGrid(grdCofficient, out _changed)) return;
            this.DialogResult = DialogResult.OK;
        }
    }
}
