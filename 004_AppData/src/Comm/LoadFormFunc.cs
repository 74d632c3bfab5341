/*
 * Fills a part grid from the PLC part-number list, and writes one tank's load values (an optional
 * fiebar number, a part index and a quantity) to the PLC through the address blocks held by
 * LineMgr. Init must run first, because WriteLoadData logs through the logger that Init creates.
 */
using System;
using System.Linq;
using ClientUtil.LogUtil;
using System.Windows.Forms;
using PlatingComponent;
using System.Drawing;

namespace AppData.Comm
{
    public class LoadFormFunc
    {
        private static PlatingLog logger;

        public static void Init()
        {
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "LoadFormFunc");
        }

        #region 料号料橙
        /// <summary>
        /// Rebuilds the grid from scratch on every call. Entries with no Part are skipped. A
        /// non-empty filter keeps only part numbers that contain it, ignoring case, so filter "ab"
        /// keeps "XAB12"; a null or empty filter keeps every entry.
        /// </summary>
        public static void InitLeftPartGrid(PlatingGrid grdParts, string filter)
        {
            grdParts.Rows.Clear();
            foreach (Part.PLCPartNo data in Part.PartNoMgr.PLCPartNos)
            {
                if (data.Part == null)
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(filter) && data.Part.PartNo.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0)
                    continue;
                grdParts.Rows.Add();
                // The row just added is always the last one, so it is fetched at Count - 1 and
                // filled in place.
                DataGridViewRow row = grdParts.Rows[grdParts.Rows.Count - 1];
                ShowPartItem(row, data);
            }
        }

        private static void ShowPartItem(DataGridViewRow row, Part.PLCPartNo data)
        {
            row.Cells["colPartIndex"].Value = data.Index.ToString();
            if (string.IsNullOrEmpty(data.Part.PartNo))
            {
                row.Cells["colPart"].Value = "";
                row.Cells["colPart"].ToolTipText = "";
            }
            else
            {
                row.Cells["colPart"].Value = data.Part.PartNo;
                row.Cells["colPart"].ToolTipText = string.Format("双击选择[{0}]", data.ToString());
            }
            if (data.Part != null)
                row.Cells["colPart"].Style.BackColor = Color.LightBlue;
            else row.Cells["colPart"].Style.BackColor = Color.White;
            // The row's Tag holds the PLCPartNo itself, so a selected row can be mapped back to
            // its entry.
            row.Tag = data;
        }
        #endregion

        /// <summary>
        /// Each value goes through its block's GetPLCValue and is written at that block's address
        /// for tankIdx. The &amp;&amp; chain stops sending writes after the first one fails, so the
        /// result is true only when every attempted write succeeded.
        /// </summary>
        public static bool WriteLoadData(UInt16 fiebarno, bool writeFiebarNo,Part.PLCPartNo PartA, UInt16 QtyA,int tankIdx)
        {
            if(writeFiebarNo)
                logger.Debug(string.Format("Write Load,FiebarNo[{0}],PartIndex[{1}],Qty[{2}]To Tank[{3}]",
                    fiebarno,PartA == null ? "null" : PartA.Index.ToString(),
                    QtyA,tankIdx));
            else
                logger.Debug(string.Format("Write Load,PartIndex[{0}],Qty[{1}]To Tank[{2}]",
                    PartA == null ? "null" : PartA.Index.ToString(),
                    QtyA, tankIdx));
            bool ret = true;
            UInt16 mydata;
            if (writeFiebarNo)
            {
                // A fiebar number of 0 is written as 0 without conversion; below, a null part is
                // likewise written as 0.
                mydata = fiebarno == 0 ? fiebarno : Line.LineMgr.Block_Fiebar.GetPLCValue(fiebarno);
                ret = ret && Line.PLCMgr.PLC.WriteUInt16("FiebarNo", Line.LineMgr.Block_Fiebar.GetAddr(tankIdx), mydata);
            }
  
            mydata = PartA == null ? (UInt16)0 : Line.LineMgr.Block_PartNo.GetPLCValue((UInt16)PartA.Index);
            ret = ret && Line.PLCMgr.PLC.WriteUInt16("LoadPart", Line.LineMgr.Block_PartNo.GetAddr(tankIdx), mydata);

            mydata = Line.LineMgr.Block_Qty.GetPLCValue(QtyA);
            ret = ret && Line.PLCMgr.PLC.WriteUInt16("LoadQty", Line.LineMgr.Block_Qty.GetAddr(tankIdx), mydata);

            return ret;
        }
    }
}
