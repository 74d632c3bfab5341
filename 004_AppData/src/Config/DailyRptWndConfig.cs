/*
 * Loads grid layouts and extra export columns from an XML element. The main grid's size, font and
 * columns come from its fiebargrid child, the second grid's from detailgrid, and groups of tanks
 * from exportextcolumn. Column and group nodes are turned into GridColumnConfig objects by
 * GridConfig. Plain main-grid columns are also collected into MainGridAllDataCols, which is passed
 * to the group reader. Init clears each list before filling it, so calling it again does not
 * duplicate entries.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace AppData.Config
{
    public class DailyRptWndConfig
    {
        /// <summary>
        /// These values only hold until Init runs, which replaces all four from fiebargrid
        /// attributes read without a fallback argument.
        /// </summary>
        public int FiebarHeaderHeight = 25;
        public int FiebarRowHeight = 25;
        public int FontSize = 11;
        public int Deep = 1;

        //水槽参数表格
        public List<GridColumnConfig> MainGridColumns = new List<GridColumnConfig>();

        //表格所有可用的数据字段
        public List<GridColumnConfig> MainGridAllDataCols = new List<GridColumnConfig>();
        public int DetailHeaderHeight = 25;
        public int DetailRowHeight = 25;
        
        //详细记录表格
        public List<GridColumnConfig> DetailGridColumns = new List<GridColumnConfig>();

        //槽液导出时额外列
        public List<CycleTankGroup> ExtCols = new List<CycleTankGroup>();

        public void Init(XmlNode root)
        {
            // Init expects fiebargrid, detailgrid and exportextcolumn children to exist under
            // root, since each selected node is used directly.
            XmlNode nd = root.SelectSingleNode("fiebargrid");
            this.FiebarHeaderHeight = ClientUtil.Comm.CommUtils.GetIntNodeAttr(nd, "headrowheight");
            this.FiebarRowHeight = ClientUtil.Comm.CommUtils.GetIntNodeAttr(nd, "rowheight");
            this.FontSize = ClientUtil.Comm.CommUtils.GetIntNodeAttr(nd, "fontsize");
            this.Deep = ClientUtil.Comm.CommUtils.GetIntNodeAttr(nd, "deep");

            
            nd = root.SelectSingleNode("fiebargrid");
            MainGridColumns.Clear();
            MainGridAllDataCols.Clear();
            GridColumnConfig cfg;
            // ChildNodes is walked in document order, so column and group entries keep their
            // configured sequence. Other node kinds, such as comments, leave cfg null and are
            // skipped.
            foreach (object column in nd.ChildNodes)
            {
                XmlNode column_nd = (XmlNode)column;
                cfg = null;
                if ("column".Equals(column_nd.Name, StringComparison.OrdinalIgnoreCase))
                {
                    cfg = GridConfig.ReadColumnNode(column_nd);

                    // Only plain columns are added to MainGridAllDataCols here, while
                    // MainGridColumns receives both plain columns and groups in document order.
                    MainGridAllDataCols.Add(cfg);
                }
                else if ("group".Equals(column_nd.Name, StringComparison.OrdinalIgnoreCase))
                {
                    cfg = GridConfig.ReadColumnGroupNode(column_nd, MainGridAllDataCols);
                }
                if (cfg != null) MainGridColumns.Add(cfg);
            }

            nd = root.SelectSingleNode("detailgrid");
            this.DetailHeaderHeight = ClientUtil.Comm.CommUtils.GetIntNodeAttr(nd, "headrowheight");
            this.DetailRowHeight = ClientUtil.Comm.CommUtils.GetIntNodeAttr(nd, "rowheight");

            DetailGridColumns.Clear();
            GridColumnConfig colCfg;
            // Only direct column children are read here, so group nodes under detailgrid are not
            // read.
            foreach (object column in nd.SelectNodes("column"))
            {
                XmlNode column_nd = (XmlNode)column;
                colCfg = GridConfig.ReadColumnNode(column_nd);
                DetailGridColumns.Add(colCfg);
            }

            ExtCols.Clear();
            nd = root.SelectSingleNode("exportextcolumn");
            CycleTankGroup tankGroup;
            CycleTank tank;
            // Each column child becomes one CycleTankGroup, with 100 passed as the fallback width,
            // and each of its tank children adds one CycleTank in document order.
            foreach (object column in nd.SelectNodes("column"))
            {
                XmlNode column_nd = (XmlNode)column;
                tankGroup = new CycleTankGroup();
                tankGroup.Name = ClientUtil.Comm.CommUtils.GetNodeAttr(column_nd, "name");
                tankGroup.Width = ClientUtil.Comm.CommUtils.GetIntNodeAttr(column_nd, "width", 100);
                foreach (XmlNode tank_nd in column_nd.SelectNodes("tank"))
                {
                    tank = new CycleTank();
                    tank.TankID = ClientUtil.Comm.CommUtils.GetIntNodeAttr(tank_nd, "id");
                    tank.Description = ClientUtil.Comm.CommUtils.GetNodeAttr(tank_nd, "desc");
                    
                    tankGroup.AddTank(tank);
                }
                ExtCols.Add(tankGroup);
            }
        }

        public class CycleTankGroup
        {
            public string Name;
            public int Width;
            public List<int> TankIDs = new List<int>();
            public List<CycleTank> Tanks = new List<CycleTank>();

            /// <summary>
            /// Keeps TankIDs and Tanks in step, so TankIDs[i] matches Tanks[i].TankID as long as
            /// tanks are added only through this method.
            /// </summary>
            public void AddTank(CycleTank tank)
            {
                this.TankIDs.Add(tank.TankID);
                this.Tanks.Add(tank);
            }
        }

        public class CycleTank
        {
            public int TankID;
            public string Description;
        }
    }
}
