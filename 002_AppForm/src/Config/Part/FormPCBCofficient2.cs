/*
 * Grid variant of FormABSCofficient for the four two-tank coefficient parameters of a part number.
 * Each parameter is handed to AddRow, and ShowGrid then shows the dialog and gives the result.
 */
using AppData.Part;

namespace AppForm.Config.Part
{
    /// <summary>
    /// PCB双槽电流系数修改:镀锡/镀铜 C面/S面 四个料号参数(存在的才显示),直接改写传入料号的参数值
    /// </summary>
    public class FormPCBCofficient2 : FormABSCofficient
    {
        public FormPCBCofficient2()
        {
            this.colName.HeaderText = "参数";
            this.Name = "FormPCBCofficient2";
        }

        /// <summary>
        /// 修改data的双槽电流系数,有值被修改返回true
        /// </summary>
        public new bool ShowForm(PartNoData data)
        {
            // Row order here sets display order. ShowForm is declared new, so a call through a
            // FormABSCofficient reference runs the base method, not this one.
            AddRow(grdCofficient, "镀锡C面", data.GetPartParamByParamName("cofficient_tinc"));
            AddRow(grdCofficient, "镀锡S面", data.GetPartParamByParamName("cofficient_tins"));
            AddRow(grdCofficient, "镀铜C面", data.GetPartParamByParamName("cofficient_copperc"));
            AddRow(grdCofficient, "镀铜S面", data.GetPartParamByParamName("cofficient_coppers"));
            return ShowGrid();
        }
    }
}
