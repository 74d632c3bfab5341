/*
 * Reads the layout of an area made of rows of data items from an XML element. It takes whether the
 * area shows, its row count and height, spacing, font size, and each item's display and binding
 * attributes. Init rebuilds Rows from the row children in document order, numbering them from 1.
 * Height derives the area height from the row settings.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace AppData.Config
{
    public class MainWndAreaConfig
    {
        public bool Show;

        public int RowCount = 1;
        public int RowHeight = 35;
        /// <summary>
        /// For example, RowCount 2 and RowHeight 25 give 50. The value is computed on each read, so
        /// it follows later changes to either field.
        /// </summary>
        public int Height
        {
            get { return RowCount * RowHeight; }
        }

        public int XInterval = 10;

        public int FontSize = 9;

        public List<Row> Rows = new List<Row>();

        public void Init(XmlNode root)
        {
            // A missing element hides the area and leaves every other setting at its current
            // value, including rows from an earlier Init.
            if (root == null)
            {
                Show = false;
                return;
            }

            // Any attribute value other than "0" shows the area.
            Show = ClientUtil.Comm.CommUtils.GetNodeAttr(root, "show") != "0";

            RowCount = ClientUtil.Comm.CommUtils.GetIntNodeAttr(root, "rowcount", 1);
            // The fallback of 25 differs from the field's starting value of 35, so an element
            // without rowheight gets 25 while an area never passed a non-null element keeps 35.
            RowHeight = ClientUtil.Comm.CommUtils.GetIntNodeAttr(root, "rowheight", 25);
            XInterval = ClientUtil.Comm.CommUtils.GetIntNodeAttr(root, "xinterval", 10);
            FontSize = ClientUtil.Comm.CommUtils.GetIntNodeAttr(root, "fontsize", 9);


            Rows.Clear();

            Row row;
            DataItem item;
            foreach (XmlNode node in root.SelectNodes("row"))
            {
                row = new Row();
                row.Index = Rows.Count + 1;

                foreach (XmlNode itemNode in node.SelectNodes("item"))
                {
                    item = new DataItem();
                    item.Name = ClientUtil.Comm.CommUtils.GetNodeAttr(itemNode, "name");
                    item.DataType = ClientUtil.Comm.CommUtils.GetNodeAttr(itemNode, "type");
                    item.VarName = ClientUtil.Comm.CommUtils.GetNodeAttr(itemNode, "varname");
                    item.Width = ClientUtil.Comm.CommUtils.GetIntNodeAttr(itemNode, "width", 80);
                    item.Height = ClientUtil.Comm.CommUtils.GetIntNodeAttr(itemNode, "height", 0);
                    item.Style = ClientUtil.Comm.CommUtils.GetNodeAttr(itemNode, "style");
                    // LabelStyle comes from the attribute labelsyle, exactly as spelled here.
                    item.LabelStyle = ClientUtil.Comm.CommUtils.GetNodeAttr(itemNode, "labelsyle");
                    item.LabelWidth = ClientUtil.Comm.CommUtils.GetIntNodeAttr(itemNode, "labelwidth", 0);
                    // DevIndex comes from the attribute named index, with 0 as the fallback.
                    item.DevIndex = ClientUtil.Comm.CommUtils.GetIntNodeAttr(itemNode, "index", 0);
                    item.PropertyName = ClientUtil.Comm.CommUtils.GetNodeAttr(itemNode, "property");
                    row.Items.Add(item);
                }

                Rows.Add(row);
            }
        }

        public class Row
        {
            public int Index;
            public List<DataItem> Items = new List<DataItem>();
        }

        public class DataItem
        {
            public string Name;
            public string DataType;
            public int Width;
            public int Height;
            public string Style;
            public string VarName;
            public string LabelStyle;
            public int LabelWidth;
            public int DevIndex;
            public string PropertyName;
        }
    }
}
