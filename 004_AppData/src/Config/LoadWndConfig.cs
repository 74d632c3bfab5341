/*
 * Reads a window's size, help text and a parameter table from an XML element. The columns child
 * defines the table's columns. Each row under paramrows lists item nodes that are paired with
 * those columns by position, giving one LoadParamRow whose Fields map each column config to its
 * cell settings. Each Init builds a fresh LoadParamConfig, so earlier rows and columns are dropped
 * rather than merged.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ClientUtil.Comm;

namespace AppData.Config
{
    public class LoadWndConfig
    {
        public int MaxQty = 10;
        public LoadParamConfig ParamCfg;

        public int WindowWidth;
        public int WindowHeight;

        public int GridHeaderHeight;
        public int GridRowHeight;

        public string HelpContent;

        public void Init(XmlNode root)
        {
            this.WindowWidth = ClientUtil.Comm.CommUtils.GetIntNodeAttr(root, "width", 800);
            this.WindowHeight = ClientUtil.Comm.CommUtils.GetIntNodeAttr(root, "height", 480);
            this.GridHeaderHeight = ClientUtil.Comm.CommUtils.GetIntNodeAttr(root, "gridheaderheight", 40);
            this.GridRowHeight = ClientUtil.Comm.CommUtils.GetIntNodeAttr(root, "gridrowheight", 20);
            // Unlike the four sizes above, MaxQty is read without a fallback argument, so the
            // field's starting value of 10 is always replaced by what GetIntNodeAttr returns.
            this.MaxQty = ClientUtil.Comm.CommUtils.GetIntNodeAttr(root, "maxqty");

            XmlNode helpNode = root.SelectSingleNode("help");
            // A missing help node yields an empty string rather than null.
            this.HelpContent = helpNode == null ? "" : helpNode.InnerText;

            // Both columns and paramrows must be present, because the loops below call SelectNodes
            // on them directly.
            XmlNode columnsNode = root.SelectSingleNode("columns");
            XmlNode rowsNode = root.SelectSingleNode("paramrows");

            ParamCfg = new LoadParamConfig();
                        
            XmlNode nd;
            GridColumnConfig cfg;
            //参数行的列
            foreach (object node in columnsNode.SelectNodes("column"))
            {
                nd = (XmlNode)node;
                cfg = GridConfig.ReadColumnNode(nd);
                ParamCfg.Columns.Add(cfg);
            }

            LoadParamRow row;
            LoadParamRowFieldItem item;
            int i;
            foreach (XmlNode rowNode in rowsNode.SelectNodes("row"))
            {
                row = new LoadParamRow();
                // Index is 1-based and counts the rows already added, so the third row gets 3.
                row.Index = ParamCfg.Rows.Count + 1;
                i = 0;

                foreach (object node in rowNode.SelectNodes("item"))
                {
                    nd = (XmlNode)node;
                    // Items are matched to columns by position. With 3 columns, a row's fourth
                    // item is dropped by this break, and a row with only 2 items leaves the third
                    // column with no entry in Fields.
                    if (i >= ParamCfg.Columns.Count) break;

                    cfg = ParamCfg.Columns[i];
                    item = new LoadParamRowFieldItem();

                    item.ColCfg = cfg;                                                            
                    item.Text = CommUtils.GetNodeAttr(nd, "text");
                    item.DataType = CommUtils.GetNodeAttr(nd, "type");
                    item.DataID = CommUtils.GetNodeAttr(nd, "dataid");
                    // Only the exact text "1" turns the limit check on.
                    item.CheckLimit = CommUtils.GetNodeAttr(nd, "checklimit") == "1";
                    item.SameTank = CommUtils.GetNodeAttr(nd, "sametank");

                    // Fields is keyed by the column config object itself, so lookups must use the
                    // same instances held in ParamCfg.Columns.
                    row.Fields[cfg] = item;
                    i++;
                }

                ParamCfg.Rows.Add(row);
            }
        }

        public class LoadParamConfig
        {
            public List<GridColumnConfig> Columns = new List<GridColumnConfig>();
            public List<LoadParamRow> Rows = new List<LoadParamRow>();
        }

        public class LoadParamRow
        {
            public int Index;
            //正常装载量
            public double CurrentLimit;
            public string Text;
            //装载限制文本
            public string LimitText;
            //字段信息
            public DictionaryEx<GridColumnConfig, LoadParamRowFieldItem> Fields = new DictionaryEx<GridColumnConfig, LoadParamRowFieldItem>();
        }

        public class LoadParamRowFieldItem
        {
            public GridColumnConfig ColCfg;

            public string DataType;
            private string _DataID = "";
            public int IntDataID = 0;
            public string DataID
            {
                get { return _DataID; }
                // Every assignment also refreshes IntDataID. "12" gives 12, and text that is not
                // an integer gives 0 because TryParse writes 0 on failure.
                set
                {
                    _DataID = value;
                    Int32.TryParse(_DataID, out IntDataID);
                }
            }
            public string Text;
            
            //检查装载限制
            public bool CheckLimit = false;

            //同一杆罐中同一行的列ID.用于查询杆罐中的数据
            public string SameTank;
        }
    }
}
