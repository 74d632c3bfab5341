/*
 * Reads a grid's row heights, depth and font size from an XML element, and builds its column list
 * from column and group children in document order.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace AppData.Config
{
    public class TankGridConfig
    {
        public int HeaderRowHeight = 25;
        public int RowHeight = 25;
        public int Deep = 2;
        public int FontSize = 9;
        
        public List<GridColumnConfig> Columns = new List<GridColumnConfig>();

        public void Init(XmlNode root)
        {
            this.HeaderRowHeight = ClientUtil.Comm.CommUtils.GetIntNodeAttr(root, "headerrowheight", 25);
            this.RowHeight = ClientUtil.Comm.CommUtils.GetIntNodeAttr(root, "rowheight", 25);
            this.Deep = ClientUtil.Comm.CommUtils.GetIntNodeAttr(root, "deep", 2);
            this.FontSize = ClientUtil.Comm.CommUtils.GetIntNodeAttr(root, "fontsize", 9);
            
            
            Columns.Clear();

            // Group reading is given this local list, which is dropped when Init returns, so only
            // Columns is kept.
            List<GridColumnConfig> extCols = new List<GridColumnConfig>();

            GridColumnConfig cfg;
            foreach (XmlNode column in root.ChildNodes)
            {
                cfg = null;
                if ("column".Equals(column.Name, StringComparison.OrdinalIgnoreCase))
                {
                    cfg = GridConfig.ReadColumnNode(column);
                }
                else if ("group".Equals(column.Name, StringComparison.OrdinalIgnoreCase))
                {
                    cfg = GridConfig.ReadColumnGroupNode(column, extCols);
                }
                if (cfg != null) Columns.Add(cfg);
            }
        }

        /// <summary>
        /// Only top-level columns are checked, comparing DataType while ignoring case. The first
        /// match's Show is returned, and no match gives false.
        /// </summary>
        public bool GetColumnShow(string datatype)
        {
            foreach (GridColumnConfig col in Columns)
            {
                if (col.DataType.Equals(datatype, StringComparison.OrdinalIgnoreCase))
                {
                    return col.Show;
                }
            }
            return false;
        }
    }
}
