using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AppData.Part;

namespace AppForm.Config.Part
{
    /// <summary>
    /// ABS料号电流系数修改:每个槽类型的cofficient参数一行,直接改写传入料号的参数值
    /// </summary>
    public partial class FormABSCofficient : Form
    {
        private bool _changed = false;

        public FormABSCofficient()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 修改data中各槽类型的电流系数,有值被修改返回true
        /// </summary>
        public bool ShowForm(PartNoData data)
        {
            foreach (PartTankType tanktype in PartNoMgr.TankTypes)
            {
                PartParamConfig cfg = tanktype.GetParamCfgByName("cofficient");
                AddRow(grdCofficient, tanktype.Name, cfg == null ? null : data.GetPartParamByParamID(cfg.ID));
            }
            return ShowGrid();
        }

        /// <summary>
        /// 显示已加入的行,有值被修改返回true
        /// </summary>
        protected bool ShowGrid()
        {
            this.ShowDialog();
            return _changed;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!SaveGrid(grdCofficient, out _changed)) return;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 增加一行(名称,值),行Tag为参数;参数为空不增加
        /// </summary>
        protected static void AddRow(DataGridView grd, string name, PartParamData p)
        {
            if (p == null) return;
            grd.Rows[grd.Rows.Add(name, p.LocalValue)].Tag = p;
        }

        /// <summary>
        /// 检查每行的值(数字,配置上下限,小于等于0表示不限),全部通过才写回参数;输入有误返回false
        /// </summary>
        private static bool SaveGrid(DataGridView grd, out bool changed)
        {
            changed = false;
            grd.EndEdit();
            List<double> values = new List<double>();
            foreach (DataGridViewRow row in grd.Rows)
            {
                PartParamData p = (PartParamData)row.Tag;
                object name = row.Cells[0].Value;
                double v;
                if (!double.TryParse(Convert.ToString(row.Cells[1].Value), out v))
                {
                    MessageBox.Show(string.Format("{0}必须是数字", name));
                    return false;
                }
                if (p.Config.Min > 0 && v < p.Config.Min)
                {
                    MessageBox.Show(string.Format("[{0}]输入值[{1}]小于配置最小值[{2}]", name, v, p.Config.Min));
                    return false;
                }
                if (p.Config.Max > 0 && v > p.Config.Max)
                {
                    MessageBox.Show(string.Format("[{0}]输入值[{1}]大于配置最大值[{2}]", name, v, p.Config.Max));
                    return false;
                }
                values.Add(v);
            }
            for (int i = 0; i < values.Count; i++)
            {
                PartParamData p = (PartParamData)grd.Rows[i].Tag;
                if (p.LocalValue == values[i]) continue;
                p.LocalValue = values[i];
                changed = true;
            }
            return true;
        }
    }
}
