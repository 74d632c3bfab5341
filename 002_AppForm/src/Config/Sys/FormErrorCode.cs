/*
 * Shows the error-code settings held in WarningConfig in a grid, one code per row, and lets the
 * user add, edit, delete, filter, export and import them. ShowListItem is the only place a config
 * is written into a row, and it stores that config in the row's Tag. Add, edit, delete and import
 * all read or change configs in WarningConfig, call WarningConfig.SaveToXml, and then refresh only
 * the affected grid rows. Device types come from WarningConfig.ErrorDevTypes, both for the filter
 * list and for matching type text during import.
 */
using System;
using AppData.Config;
using AppData;
using System.Collections.Generic;
using System.Windows.Forms;
using PlatingComponent;
using ClientUtil.LogUtil;
using ClientUtil.Comm;
using AppComm.Config;
using AppComm.Comm;

namespace AppForm.Config.Sys
{
    public partial class FormErrorCode : Form
    {
        private PlatingLog logger;

        public FormErrorCode()
        {
            InitializeComponent();
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "FormErrorCode");
        }

        private void FormErrorCode_Load(object sender, EventArgs e)
        {
            // Clearing removes the placeholder items "1" to "4" set in the designer. The combo box
            // then holds only ErrorDeviceType objects, which btnFilter_Click reads back with an
            // "as" cast.
            cmbDevType.Items.Clear();
            foreach (ErrorDeviceType edt in WarningConfig.ErrorDevTypes)
                cmbDevType.Items.Add(edt);
            ShowErrorCodes(null);
        }

        private void FormErrorCode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                Close();
        }

        /// <summary>
        /// Rebuilds the grid from scratch. A null type lists the codes of every type, in
        /// WarningConfig.ErrorDevTypes order; otherwise only that type's ErrorCodes are shown.
        /// </summary>
        private void ShowErrorCodes(ErrorDeviceType edt)
        {
            grdCodes.Rows.Clear();
            List<ErrorDeviceType> lstEdt = new List<ErrorDeviceType>();
            if (edt != null)
                lstEdt.Add(edt);
            else
                lstEdt.AddRange(WarningConfig.ErrorDevTypes);
            foreach (ErrorDeviceType et in lstEdt)
            {
                foreach (ErrorCodeConfig ec in et.ErrorCodes)
                {
                    // Add() appends an empty row. Because AllowUserToAddRows is false, the grid
                    // has no trailing new-row placeholder, so index Count - 1 is always the row
                    // just added.
                    grdCodes.Rows.Add();
                    DataGridViewRow dr = grdCodes.Rows[grdCodes.Rows.Count - 1];
                    ShowListItem(dr, ec);
                }
            }
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            // With nothing selected, SelectedItem is null, so the filter falls back to showing
            // every code. Import also calls this handler to reload the grid with the current
            // filter.
            ShowErrorCodes(cmbDevType.SelectedItem as ErrorDeviceType);
        }

        private void ShowListItem(DataGridViewRow row, ErrorCodeConfig data)
        {
            // The type column shows Desc. Import accepts either Name or Desc, so a sheet laid out
            // like this grid can be read back.
            row.Cells["colDevType"].Value = data.ErrDevType.Desc;
            row.Cells["colErrDev"].Value = data.ErrorDev;
            // A TankID of 0 means no tank and gives an empty cell. Otherwise the cell is
            // "id-name", e.g. TankID 3 and TankName "A" give "3-A", which is the format import
            // parses back.
            row.Cells["colDevTank"].Value = data.TankID == 0 ? "" : string.Format("{0}-{1}", data.TankID, data.TankName);
            row.Cells["colErrCode"].Value = data.ErrCode;
            row.Cells["colName"].Value = data.ErrName;
            row.Cells["colWordIndex"].Value = data.WordIndex;
            row.Cells["colBitIndex"].Value = data.BitIndex;
            row.Cells["colDescription"].Value = data.Description;
            row.Cells["colDescription"].ToolTipText = data.Description;
            // Every later action takes the config object from Tag rather than re-parsing the cell
            // text.
            row.Tag = data;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Add passes null as the first argument and the current row's config, or null, as the
            // second; EditData passes them the other way round.
            ErrorCodeConfig ecCurr = grdCodes.CurrentRow == null ? null : grdCodes.CurrentRow.Tag as ErrorCodeConfig;
            FormErrorCodeEdit form = new FormErrorCodeEdit();
            ErrorCodeConfig newData = form.ShowForm(null, ecCurr);
            if (newData != null)
            {
                // The new code is saved and then appended at the end of the grid, whatever type
                // filter is currently shown.
                WarningConfig.AddErrorCode(newData);
                WarningConfig.SaveToXml();
                grdCodes.Rows.Add();
                DataGridViewRow dr = grdCodes.Rows[grdCodes.Rows.Count - 1];
                ShowListItem(dr, newData);
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (grdCodes.CurrentRow == null) return;
            ErrorCodeConfig editData = grdCodes.CurrentRow.Tag as ErrorCodeConfig;

            EditData(grdCodes.CurrentRow, editData);
        }

        private void grdCodes_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            ErrorCodeConfig editData = grdCodes.CurrentRow == null ? null : grdCodes.CurrentRow.Tag as ErrorCodeConfig;
            if (editData == null) return;
            EditData(grdCodes.CurrentRow, editData);
        }

        private void EditData(DataGridViewRow row, ErrorCodeConfig data)
        {
            FormErrorCodeEdit form = new FormErrorCodeEdit();
            // ShowForm returns null on cancel, and nothing is changed. No AddErrorCode call is
            // made here: the returned object is written into the row and becomes its Tag, and
            // WarningConfig is saved as it stands.
            ErrorCodeConfig newData = form.ShowForm(data, null);
            if (newData != null)
            {
                WarningConfig.SaveToXml();
                ShowListItem(row, newData);
            }
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            // Delete acts on SelectedRows (full-row selection), not CurrentRow. One row is
            // confirmed by code and name, several rows by their count.
            if (grdCodes.SelectedRows.Count == 0) return;
            ErrorCodeConfig data;
            if (grdCodes.SelectedRows.Count == 1)
            {
                data = grdCodes.SelectedRows[0].Tag as ErrorCodeConfig;
                if (MessageBox.Show(string.Format("确实要删除错误码[{0}-{1}]吗？", data.ErrCode, data.ErrName), "删除提示", MessageBoxButtons.YesNo) != DialogResult.Yes) return;
            }
            else
            {
                if (MessageBox.Show(string.Format("确实要删除选中的[{0}]项错误码吗？", grdCodes.SelectedRows.Count), "删除提示", MessageBoxButtons.YesNo) != DialogResult.Yes) return;
            }
            // Rows are collected here and removed from the grid after the loop, so the
            // SelectedRows collection being enumerated does not change mid-loop.
            List<DataGridViewRow> lstRemove = new List<DataGridViewRow>();

            // The log text grows by one "[code-name];" entry per deleted code, and one log record
            // covers the whole batch. It is written before the config is saved.
            string opt = "删除错误码";
            foreach (var row in grdCodes.SelectedRows)
            {
                DataGridViewRow dr = (DataGridViewRow)row;
                data = dr.Tag as ErrorCodeConfig;
                opt += string.Format("[{0}-{1}];", data.ErrCode, data.ErrName);
                WarningConfig.RemoveErrorCode(data);

                lstRemove.Add(dr);
            }
            DataMgr.SavePLCOptLog("errorcode", "错误码", "删除错误码", "", "", 0, 0, opt, UserConfig.CurrUserID);
            WarningConfig.SaveToXml();
            foreach (var row in lstRemove)
            {
                DataGridViewRow dr = (DataGridViewRow)row;
                grdCodes.Rows.Remove(dr);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // The grid's column headers are the same texts used as title keys by the import below.
            PlatingComm.ExportGrid("错误码设定", grdCodes);
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "Excel文件(*.xlsx)|*.xlsx";
            fileDialog.FilterIndex = 0;
            fileDialog.RestoreDirectory = true;
            if (fileDialog.ShowDialog() != DialogResult.OK) return;

            string errMsg = null;
            // Maps each sheet column heading, identical to the grid headers, to the key read from
            // every row dictionary below.
            DictionaryEx<string, string> dictTitles = new DictionaryEx<string, string>
            {
                { "设备类型", "DevType" },
                { "错误设备", "ErrDev" },
                { "设备槽位", "DevTank" },
                { "错误码", "ErrCode" },
                { "错误说明", "ErrName" },
                { "字序号", "WordIndex" },
                { "位序号", "BitIndex" },
                { "解决方法", "Description" }
            };

            string[] hideSheets = new string[0];
            //读取Excel
            List<DictionaryEx<string, object>> lstData = ExcelFunction.ReadExcel(fileDialog.FileName, dictTitles, hideSheets, true, out errMsg);
            // A null list means the file could not be read; the reader's own message is shown and
            // nothing is changed.
            if (lstData == null)
            {
                MessageBox.Show(errMsg);
                return;
            }

            List<ErrorCodeConfig> imported = new List<ErrorCodeConfig>();
            // From here errMsg collects per-row problems. The row number i + 1 counts the data
            // rows from 1.
            errMsg = "";
            for (int i = 0; i < lstData.Count; i++)
            {
                DictionaryEx<string, object> dict = lstData[i];
                string errCode = CommUtils.GetStringValueFromDict(dict, "ErrCode");
                if (string.IsNullOrEmpty(errCode))
                {
                    errMsg += string.Format("第{0}行没有错误码\n", i + 1);
                    continue;
                }
                ErrorCodeConfig config = new ErrorCodeConfig();
                config.ErrCode = errCode;
                config.ErrName = CommUtils.GetStringValueFromDict(dict, "ErrName");

                // The type text is compared, ignoring case, against each type's Name and then
                // Desc. The first type that matches is used, and a row with no match is rejected.
                string errDevType = CommUtils.GetStringValueFromDict(dict, "DevType");
                config.ErrDevType = null;
                foreach (var data in WarningConfig.ErrorDevTypes)
                {
                    if (errDevType.Equals(data.Name, StringComparison.OrdinalIgnoreCase) ||
                        errDevType.Equals(data.Desc, StringComparison.OrdinalIgnoreCase))
                    {
                        config.ErrDevType = data;
                        break;
                    }
                }
                if (config.ErrDevType == null)
                {
                    errMsg += string.Format("第{0}行[{1}]设备类型错误:{2}\n", i + 1, config.ErrCode, errDevType);
                    continue;
                }

                config.ErrorDev = CommUtils.GetStringValueFromDict(dict, "ErrDev");
                if (!string.IsNullOrEmpty(config.ErrorDev))
                {
                    // The number before the first '-' is a 1-based index into the type's Devs,
                    // e.g. "2-xxx" selects Devs[1]. DevIndex is stored even when out of range, but
                    // Device is set only for 1..Devs.Count. Text with no '-' or no numeric prefix
                    // (the device title the grid and export show) is looked up by name, as the
                    // loader does for a code without devindex.
                    int dashIndex = config.ErrorDev.IndexOf('-');
                    if (dashIndex >= 0)
                    {
                        int id;
                        if (int.TryParse(config.ErrorDev.Substring(0, dashIndex), out id))
                        {
                            config.DevIndex = id;
                            if (id > 0 && id <= config.ErrDevType.DevType.Devs.Count)
                            {
                                config.Device = config.ErrDevType.DevType.Devs[id - 1];
                            }
                        }
                    }
                    if (config.Device == null && config.DevIndex == 0 && config.ErrDevType.DevType != null)
                        config.Device = config.ErrDevType.DevType.GetDevByName(config.ErrorDev);
                }

                // "3-A" gives TankID 3 and TankName "A". The name is everything after the first
                // dash, so "3-A-B" gives "A-B". Text with no dash or no numeric prefix leaves
                // TankID at 0, meaning no tank.
                string tankValue = CommUtils.GetStringValueFromDict(dict, "DevTank");
                if (!string.IsNullOrEmpty(tankValue))
                {
                    int dashIndex = tankValue.IndexOf('-');
                    if (dashIndex >= 0)
                    {
                        int id;
                        if (int.TryParse(tankValue.Substring(0, dashIndex), out id))
                        {
                            config.TankID = id;
                            config.TankName = tankValue.Substring(dashIndex + 1);
                        }
                    }
                }

                string value = CommUtils.GetStringValueFromDict(dict, "WordIndex");
                // TryParse writes directly into the field. Empty or non-numeric text rejects the
                // row.
                if (!int.TryParse(value, out config.WordIndex))
                {
                    errMsg += string.Format("第{0}行[{1}]字序号不是数字:{2}\n", i + 1, config.ErrCode, value);
                    continue;
                }

                value = CommUtils.GetStringValueFromDict(dict, "BitIndex");
                if (!int.TryParse(value, out config.BitIndex))
                {
                    errMsg += string.Format("第{0}行[{1}]位序号不是数字:{2}\n", i + 1, config.ErrCode, value);
                    continue;
                }

                config.Description = CommUtils.GetStringValueFromDict(dict, "Description");

                imported.Add(config);
            }

            // A problem in any row aborts the whole import: even the rows that passed are neither
            // added nor applied.
            if (!string.IsNullOrEmpty(errMsg))
            {
                MessageBox.Show(errMsg);
                return;
            }

            if (imported.Count == 0) return;

            foreach (ErrorCodeConfig config in imported)
            {
                // Codes are matched by ErrCode. An existing config is updated field by field in
                // place, so objects already held in row Tags stay the same instances; unknown
                // codes are added.
                ErrorCodeConfig errCode = WarningConfig.GetErrorCode(config.ErrCode);
                if (errCode == null)
                {
                    WarningConfig.AddErrorCode(config);
                }
                else
                {
                    errCode.ErrName = config.ErrName;
                    errCode.ErrDevType = config.ErrDevType;
                    errCode.Device = config.Device;
                    errCode.DevIndex = config.DevIndex;
                    errCode.ErrorDev = config.ErrorDev;
                    errCode.TankID = config.TankID;
                    errCode.TankName = config.TankName;
                    errCode.WordIndex = config.WordIndex;
                    errCode.BitIndex = config.BitIndex;
                    errCode.Description = config.Description;
                }
            }
            WarningConfig.SaveToXml();
            // Reloads the grid so updated and added codes appear under the current filter.
            btnFilter_Click(null, null);
        }
    }
}
