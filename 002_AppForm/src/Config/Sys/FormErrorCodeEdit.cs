/*
 * Dialog to add or edit an error-code entry of WarningConfig. ShowForm fills the device-type and
 * tank lists, preselects values from data or template, and shows the dialog. btnOK_Click
 * validates, writes the fields into the edited object or a new one, and keeps WarningConfig's
 * registration in step when the code or device type changes. ShowForm returns the resulting object
 * on OK.
 */
using System;
using System.Windows.Forms;
using AppData.Config;
using AppData.Dev;
using AppData.Line;

namespace AppForm.Config.Sys
{
    /// <summary>
    /// 错误码新增/修改
    /// </summary>
    public partial class FormErrorCodeEdit : Form
    {
        /// <summary>
        /// Null while adding until OK creates the entry; otherwise it is the entry being edited in
        /// place.
        /// </summary>
        private ErrorCodeConfig _data;

        public FormErrorCodeEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// data为空时新增(设备类型/设备/槽位/字位序号取template),返回新的错误码,由调用者加入WarningConfig;
        /// 否则直接修改data并返回data。取消返回null
        /// </summary>
        public ErrorCodeConfig ShowForm(ErrorCodeConfig data, ErrorCodeConfig template)
        {
            _data = data;
            // Preselection falls back from data to template to an empty config.
            ErrorCodeConfig src = data ?? template ?? new ErrorCodeConfig();
            foreach (ErrorDeviceType edt in WarningConfig.ErrorDevTypes)
                cmbDevType.Items.Add(edt);
            // The empty first item means no tank; choosing it, or having no matching tank, saves
            // TankID 0.
            cmbTank.Items.Add("");
            foreach (TankData tank in LineMgr.Tanks)
            {
                cmbTank.Items.Add(tank);
                if (tank.Index == src.TankID) cmbTank.SelectedItem = tank;
            }
            // 选择设备类型时会重新载入设备列表
            cmbDevType.SelectedItem = src.ErrDevType;
            // This must follow the device-type selection so the device is already in cmbDev's
            // items. cmbDev is editable, so free-text ErrorDev is shown when there is no device
            // object.
            if (src.Device != null) cmbDev.SelectedItem = src.Device; else cmbDev.Text = src.ErrorDev;
            // Clamped because NumericUpDown throws on out-of-range values. Example: WordIndex 0
            // becomes 1, and BitIndex 20 becomes 16.
            numWord.Value = Math.Max(numWord.Minimum, Math.Min(numWord.Maximum, src.WordIndex));
            numBit.Value = Math.Max(numBit.Minimum, Math.Min(numBit.Maximum, src.BitIndex));
            // For a new entry, code, name, severity and solution stay blank even with a template.
            if (data != null)
            {
                txtErrCode.Text = data.ErrCode;
                txtErrName.Text = data.ErrName;
                chkSerious.Checked = data.Serious;
                txtDesc.Text = data.Description;
            }
            return this.ShowDialog() == DialogResult.OK ? _data : null;
        }

        /// <summary>
        /// Clearing first stops the previous type's devices from lingering; a type without DevType
        /// leaves the list empty.
        /// </summary>
        private void cmbDevType_SelectedIndexChanged(object sender, EventArgs e)
        {
            cmbDev.Items.Clear();
            ErrorDeviceType edt = cmbDevType.SelectedItem as ErrorDeviceType;
            if (edt == null || edt.DevType == null) return;
            foreach (BaseDev dev in edt.DevType.Devs)
                cmbDev.Items.Add(dev);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string code = txtErrCode.Text.Trim();
            ErrorDeviceType edt = cmbDevType.SelectedItem as ErrorDeviceType;
            if (string.IsNullOrEmpty(code))
            {
                MessageBox.Show("请输入错误码");
                txtErrCode.Focus();
                return;
            }
            ErrorCodeConfig exist = WarningConfig.GetErrorCode(code);
            // Reference comparison lets an edited entry keep its own code while still rejecting
            // another entry's code.
            if (exist != null && exist != _data)
            {
                MessageBox.Show(string.Format("错误码[{0}]已经存在", code));
                txtErrCode.Focus();
                return;
            }
            if (edt == null)
            {
                MessageBox.Show("请选择设备类型");
                cmbDevType.Focus();
                return;
            }
            ErrorCodeConfig d = _data ?? new ErrorCodeConfig();
            // 修改时错误码或设备类型改变,需重新登记,WarningConfig的错误码表和设备类型的列表才一致
            bool reAdd = _data != null && (d.ErrCode != code || d.ErrDevType != edt);
            // Removal must happen before ErrCode and ErrDevType are overwritten, since it uses the
            // old values. New entries skip this; the caller adds them.
            if (reAdd) WarningConfig.RemoveErrorCode(d);
            d.ErrCode = code;
            d.ErrName = txtErrName.Text;
            d.ErrDevType = edt;
            d.Device = cmbDev.SelectedItem as BaseDev;
            // 设备序号从1开始,同导入
            d.DevIndex = d.Device == null ? 0 : edt.DevType.Devs.IndexOf(d.Device) + 1;
            // Without a picked device, the typed text is kept as the device name.
            d.ErrorDev = d.Device == null ? cmbDev.Text : d.Device.Title;
            TankData tank = cmbTank.SelectedItem as TankData;
            d.TankID = tank == null ? 0 : tank.Index;
            d.TankName = tank == null ? "" : tank.Name;
            d.WordIndex = (int)numWord.Value;
            d.BitIndex = (int)numBit.Value;
            d.Serious = chkSerious.Checked;
            d.Description = txtDesc.Text;
            if (reAdd) WarningConfig.AddErrorCode(d);
            _data = d;
            this.DialogResult = DialogResult.OK;
        }
    }
}
