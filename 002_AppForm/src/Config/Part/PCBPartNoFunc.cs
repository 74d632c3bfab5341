/*
 * Static helpers for the PCB part-number screens. List and PLC operations forward unchanged to
 * ABSPartNoFunc. The edit window's parameter grid is built and checked here. ShowPartParamGrid
 * picks the parameters and calls ShowParamItem per row, which stores the PartParamData in row.Tag.
 * CheckPartParamGrid later reads those tags back, so it checks LocalValue on the tagged objects,
 * not the cell text.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PlatingComponent;
using AppData.Part;

namespace AppForm.Config.Part
{
    /// <summary>
    /// PCB料号画面(FormPCBPartNos/FormPCBPartEdit)的公共函数。料号列表与PLC位置的操作与ABS相同,
    /// 直接调用ABSPartNoFunc;料号编辑窗口的参数表为PCB自有。
    /// </summary>
    public class PCBPartNoFunc
    {
        /// <summary>
        /// These wrappers add nothing, so any change in ABSPartNoFunc changes the PCB screens too.
        /// </summary>
        public static void InitPartGrid(PlatingGrid grd) { ABSPartNoFunc.InitPartGrid(grd); }
        public static void ShowPLCPartNoList(PlatingGrid grdPLC) { ABSPartNoFunc.ShowPLCPartNoList(grdPLC); }
        public static void ShowAllPartNoList(PlatingGrid grd, string filter) { ABSPartNoFunc.ShowAllPartNoList(grd, filter); }
        public static void ShowAllPartNoItem(PlatingGrid grd, DataGridViewRow row, PartNoData part) { ABSPartNoFunc.ShowAllPartNoItem(grd, row, part); }
        public static bool CheckPLCPartParamValide(PartNoData part) { return ABSPartNoFunc.CheckPLCPartParamValide(part); }
        public static void InsertPartToPLC(Form form, PlatingGrid grdPLC, PlatingGrid grd, DataGridViewRow row, PartNoData part, string user)
        {
            ABSPartNoFunc.InsertPartToPLC(form, grdPLC, grd, row, part, user);
        }
        public static void DeletePartNo(PlatingGrid grd, PartNoData part, string user) { ABSPartNoFunc.DeletePartNo(grd, part, user); }
        public static void DeletePartNoFromPLC(Form form, PlatingGrid grd, DataGridViewRow row, PLCPartNo plcPart, string user)
        {
            ABSPartNoFunc.DeletePartNoFromPLC(form, grd, row, plcPart, user);
        }

        /// <summary>
        /// 编辑窗口参数表:料号级(不分槽类型)的数值参数中 editindex>0 的,按 editindex 排序,每行一个参数
        /// </summary>
        public static void ShowPartParamGrid(PlatingGrid grd, PartNoData data, bool locked)
        {
            grd.Rows.Clear();
            // Only part-level (TankType null), numeric parameters with EditIndex above 0 are
            // shown. Example: EditIndex 3, 0 and 1 give rows in the order 1 then 3, and the 0 one
            // is hidden.
            foreach (var p in data.PartParams.Where(p => p.Config.TankType == null && !p.Config.isStrParam && p.Config.EditIndex > 0)
                .OrderBy(p => p.Config.EditIndex))
                ShowParamItem(grd.Rows[grd.Rows.Add()], p, locked);
        }

        /// <summary>
        /// 显示一个参数行(名称/值/单位/上下限,下限或上限小于等于0表示不限)。locked或配置不可编辑时值只读
        /// </summary>
        public static void ShowParamItem(DataGridViewRow row, PartParamData data, bool locked)
        {
            var cfg = data.Config;
            row.Cells["colName"].Value = cfg.Name;
            row.Cells["colUnit"].Value = cfg.Unit;
            // The object cast gives the conditional a common type for a double and a string. A
            // bound of 0 or less shows as blank, meaning no limit.
            row.Cells["colMin"].Value = cfg.Min > 0 ? (object)cfg.Min : "";
            row.Cells["colMax"].Value = cfg.Max > 0 ? (object)cfg.Max : "";
            var cell = row.Cells["colValue"];
            cell.Value = data.LocalValue;
            // A value is read-only when the whole window is locked or the config forbids editing;
            // grey marks it.
            cell.ReadOnly = locked || !cfg.CanEdit;
            cell.Style.BackColor = cell.ReadOnly ? Color.LightGray : Color.White;
            // CheckPartParamGrid relies on this Tag to find the parameter behind each row.
            row.Tag = data;
        }

        /// <summary>
        /// 保存前检查参数表:值超出配置上下限则提示并返回false
        /// </summary>
        public static bool CheckPartParamGrid(PlatingGrid grd)
        {
            foreach (DataGridViewRow row in grd.Rows)
            {
                var p = row.Tag as PartParamData;
                // Rows without a PartParamData tag are skipped.
                if (p == null) continue;
                // Stops at the first violation, so only one message appears. Example: Min 2,
                // LocalValue 1.5 shows a message and returns false.
                if (p.Config.Min > 0 && p.LocalValue < p.Config.Min)
                {
                    MessageBox.Show(string.Format("[{0}]输入值[{1}]小于配置最小值[{2}]", p.Config.Name, p.LocalValue, p.Config.Min));
                    return false;
                }
                if (p.Config.Max > 0 && p.LocalValue > p.Config.Max)
                {
                    MessageBox.Show(string.Format("[{0}]输入值[{1}]大于配置最大值[{2}]", p.Config.Name, p.LocalValue, p.Config.Max));
                    return false;
                }
            }
            return true;
        }
    }
}
