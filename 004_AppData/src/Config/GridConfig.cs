/*
 * Reads the main window's layout settings from Cfg\GridConfig.xml under the application base
 * directory into four static config objects, and turns such settings into WinForms controls.
 * Column definitions are read recursively into groups and leaf columns, and grid columns plus a
 * matching header tree are built from them. InitPanelArea lays out a panel's labels and value
 * controls and records the value controls in a dictionary; RefreshPanelArea later fills those
 * controls from global variables or device properties read by reflection. Init has to succeed
 * before the static config fields hold anything.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.IO;
using ClientUtil.Comm;
using PlatingComponent;
using ClientUtil.LogUtil;

namespace AppData.Config
{
    public class GridConfig
    {
        static PlatingLog logger = null;

        public static LoadWndConfig LoadWndCfg;
        public static TankGridConfig TankGridCfg;
        public static DailyRptWndConfig DailyRptWndCfg;

        public static MainWndAreaConfig LeftBottomCfg;

        public static void Init()
        {
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "GridConfig");
            // Resolved against the application's base directory, so the current working directory
            // does not matter.
            string cfg_file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Cfg\GridConfig.xml");
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(cfg_file);

                LoadWndCfg = new LoadWndConfig();
                LoadWndCfg.Init (doc.SelectSingleNode("/config/loadwnd"));

                TankGridCfg = new TankGridConfig();
                TankGridCfg.Init(doc.SelectSingleNode("/config/tankgrid"));

                DailyRptWndCfg = new DailyRptWndConfig();
                DailyRptWndCfg.Init(doc.SelectSingleNode("/config/dailyreport"));

                LeftBottomCfg = new MainWndAreaConfig();
                LeftBottomCfg.Init(doc.SelectSingleNode("/config/leftbottom"));
            }
            catch (Exception ex)
            {
                // Any failure, from a missing file to an error inside one of the section Init
                // calls, is rethrown with only the original message kept; config objects assigned
                // before the failure stay assigned.
                throw new Exception(string.Format("读取主界面配置文件失败:{0}", ex.Message));
            }
        }



        /// <summary>
        /// Unset attributes fall back as coded: shown unless show is "0", editable only when edit
        /// is "1", width from GetIntNodeAttr with 80 given as default, colors with Transparent.
        /// Every attribute, mapped or not, is also copied into Args by name.
        /// </summary>
        public static GridColumnConfig ReadColumnNode(XmlNode node)
        {
            GridColumnConfig cfg = new GridColumnConfig();
            cfg.ColName = CommUtils.GetNodeAttr(node, "name");
            cfg.ColText = CommUtils.GetNodeAttr(node, "text");
            cfg.Show = CommUtils.GetNodeAttr(node, "show") != "0";
            cfg.Width = CommUtils.GetIntNodeAttr(node, "width", 80);
            cfg.DataType = CommUtils.GetNodeAttr(node, "type");
            cfg.Edit = CommUtils.GetNodeAttr(node, "edit") == "1";
            cfg.Field = CommUtils.GetNodeAttr(node, "field");
            cfg.DataIDs = CommUtils.GetNodeAttr(node, "dataids");
            cfg.Format = CommUtils.GetNodeAttr(node, "format");
            cfg.Alignment = CommUtils.GetNodeAttr(node, "alignment");
            cfg.BackColor = CommUtils.GetColorNodeAttr(node, "backcolor", Color.Transparent);
            cfg.ForeColor = CommUtils.GetColorNodeAttr(node, "forecolor", Color.Transparent);
            foreach (XmlAttribute attr in node.Attributes)
                cfg.Args[attr.Name] = attr.Value;

            return cfg;
        }

        /// <summary>
        /// Leaf columns go both into the group's Childs and into the flat allColList in document
        /// order, while nested groups only enter Childs; a group can be stored there because it is
        /// assigned to a GridColumnConfig variable. Elements with other names are skipped.
        /// </summary>
        public static GridColumnGroupConfig ReadColumnGroupNode(XmlNode node, List<GridColumnConfig> allColList)
        {
            GridColumnGroupConfig cfg = new GridColumnGroupConfig();
            cfg.ColText = CommUtils.GetNodeAttr(node, "text");
            cfg.Show = CommUtils.GetNodeAttr(node, "show") != "0";
            cfg.DataType = CommUtils.GetNodeAttr(node, "type");

            GridColumnConfig child_cfg;
            foreach (XmlNode child_node in node.ChildNodes)
            {
                child_cfg = null;
                if (string.Equals("column", child_node.Name, StringComparison.OrdinalIgnoreCase))
                {
                    child_cfg = ReadColumnNode(child_node);
                    allColList.Add(child_cfg);
                }
                else if (string.Equals("group", child_node.Name, StringComparison.OrdinalIgnoreCase))
                {
                    child_cfg = ReadColumnGroupNode(child_node, allColList);
                }
                if (child_cfg != null)
                    cfg.Childs.Add(child_cfg);
            }

            return cfg;
        }

        /// <summary>
        /// Clears ctlList first, so a hidden panel leaves it empty. Each item yields a name part
        /// (LED or Label) and a value part (Label, LED or read-only TextBox), and only the value
        /// part is recorded, keyed by its item, for RefreshPanelArea.
        /// </summary>
        public static void InitPanelArea(Panel pnl, MainWndAreaConfig cfg, ref Dictionary<MainWndAreaConfig.DataItem, object> ctlList)
        {
            ctlList.Clear();
            pnl.Visible = cfg.Show;
            if (!cfg.Show)
                return;

            pnl.Height = cfg.Height;
            pnl.Font = new Font("宋体", cfg.FontSize);

            // Centers a 12-pixel text line in the row: RowHeight 30 gives y 9, and each further
            // row adds RowHeight, giving 39, 69 and so on.
            int y = (cfg.RowHeight - 12) / 2;

            int x;
            foreach (MainWndAreaConfig.Row row in cfg.Rows)
            {
                // x restarts at the left margin XInterval for every row and grows by each
                // control's width.
                x = cfg.XInterval;
                foreach (MainWndAreaConfig.DataItem item in row.Items)
                {
                    if (item.LabelStyle == "led")
                    {
                        PictureBox lblLED = new PictureBox();
                        pnl.Controls.Add(lblLED);
                        lblLED.Width = item.LabelWidth;
                        lblLED.Height = item.Height;
                        // LED boxes sit 8 pixels above the text line and text boxes 3 pixels
                        // above, relative to the labels at y.
                        lblLED.Location = new Point(x, y-8);

                        PlatingLED ledlbl = new PlatingLED(lblLED);
                        ledlbl.BackColor = Brushes.DarkBlue;
                        ledlbl.ForeColor = Color.Yellow;
                        ledlbl.TopMargin = 1;
                        ledlbl.CellSize = 1;
                        ledlbl.BorderSize = 0;
                        ledlbl.FontSize = 9;
                        // A literal backslash-n in the configured name becomes a real line break
                        // in the LED text.
                        ledlbl.SetText(item.Name.Replace(@"\n", "\n"));
                        ledlbl.ShowBitmap();
                        x += lblLED.Width;
                    }
                    else
                    {
                        Label lblName = new Label();
                        pnl.Controls.Add(lblName);
                        lblName.AutoSize = true;
                        lblName.Text = item.Name;
                        lblName.Location = new Point(x, y);
                        x += lblName.Width;
                    }

                    if (item.Style == "label")
                    {
                        Label lbl = new Label();
                        pnl.Controls.Add(lbl);
                        lbl.AutoSize = true;
                        lbl.ForeColor = Color.Blue;
                        lbl.Location = new Point(x, y);
                        lbl.Width = item.Width;

                        // Label and TextBox values add an XInterval gap after them, LED values do
                        // not: with XInterval 10, a 40-pixel name and a value Width of 60, the
                        // next item in a label-style row starts at 10+40+60+10 = 120.
                        ctlList[item] = lbl;
                        x += item.Width;
                        x += cfg.XInterval;
                    }
                    else if (item.Style == "led")
                    {
                        PictureBox led = new PictureBox();
                        pnl.Controls.Add(led);
                        led.Width = item.Width;
                        led.Height = item.Height;
                        led.Location = new Point(x, y-8);

                        PlatingLED ledlbl = new PlatingLED(led);
                        ledlbl.BackColor = Brushes.DarkBlue;
                        ledlbl.ForeColor = Color.Lime;
                        ledlbl.CellSize = 2;
                        ledlbl.FontSize = 9;
                        // The PlatingLED wrapper, not its PictureBox, is stored, so
                        // RefreshPanelArea recognizes it by that type.
                        ctlList[item] = ledlbl;
                        x += item.Width;
                    }
                    else
                    {
                        TextBox textbox = new TextBox();
                        pnl.Controls.Add(textbox);
                        textbox.Location = new Point(x, y-3);
                        textbox.Width = item.Width;
                        textbox.ReadOnly = true;
                        ctlList[item] = textbox;
                        x += item.Width;
                        x += cfg.XInterval;
                    }

                }

                y += cfg.RowHeight;
            }
        }

        /// <summary>
        /// Groups produce only tree nodes, recursing into their children; leaves produce a grid
        /// column and a tree node, so the tree mirrors the config hierarchy while the grid gets the
        /// leaves in depth-first order.
        /// </summary>
        public static void CreateCommColGroupNode(PlatingGrid grid, GridColumnGroupConfig colcfg, TreeNodeCollection nodes)
        {
            TreeNode node = new TreeNode(colcfg.ColText);
            nodes.Add (node);

            foreach (GridColumnConfig child_cfg in colcfg.Childs)
            {
                if (child_cfg is GridColumnGroupConfig)
                    CreateCommColGroupNode(grid, child_cfg as GridColumnGroupConfig, node.Nodes);
                else
                    CreateCommColNode(grid, child_cfg, node.Nodes);
            }
        }

        public static void CreateCommColNode(PlatingGrid grid, GridColumnConfig colcfg, TreeNodeCollection nodes)
        {
            grid.AddColumn(colcfg.ColText, colcfg.ColName, !colcfg.Edit, colcfg.Width);
            // The column's Tag keeps its config so later code can get back from a grid column to
            // its settings.
            grid.Columns[colcfg.ColName].Tag = colcfg;

            // Compared case-insensitively; any other value, including empty, centers the column.
            if ("left".Equals(colcfg.Alignment, StringComparison.OrdinalIgnoreCase))
                grid.Columns[colcfg.ColName].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            else if ("right".Equals(colcfg.Alignment, StringComparison.OrdinalIgnoreCase))
                grid.Columns[colcfg.ColName].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            else
                grid.Columns[colcfg.ColName].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            TreeNode node = new TreeNode(colcfg.ColText);
            nodes.Add(node);
        }

        /// <summary>
        /// DevIndex is 1-based (1 selects Devs[0]); null comes back for an unknown type, an index
        /// out of range, no public property of that exact name, or a getter that throws.
        /// </summary>
        public static object GetDevProperty(string devtype, int devIdx, string PropName)
        {
            AppData.Dev.BaseDeviceType type = AppData.Line.DevMgr.GetDevType(devtype);
            if (type == null)
                return null;
            if (devIdx <= 0 || devIdx > type.Devs.Count)
                return null;

            AppData.Dev.BaseDev dev = type.Devs[devIdx - 1];
            try
            {
                System.Reflection.PropertyInfo info = dev.GetType().GetProperty(PropName);
                if (info != null)
                {
                    return info.GetValue(dev, null);
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// The value for each control is found the same way as in GetDevProperty, except that "var"
        /// items read GloableVars; any failed lookup leaves empty text. A device property returning
        /// null makes ToString throw, which the catch also turns into empty text.
        /// </summary>
        public static void RefreshPanelArea(Dictionary<MainWndAreaConfig.DataItem, object> ctlList)
        {
            string value;
            object obj;
            foreach (MainWndAreaConfig.DataItem item in ctlList.Keys)
            {
                value = "";
                if (item.DataType == "var")
                {
                    obj = GloableVars.GetVariable(item.VarName);
                    value = obj==null?"": obj.ToString();
                }
                else
                {
                    AppData.Dev.BaseDeviceType type = AppData.Line.DevMgr.GetDevType(item.DataType);
                    if (type != null && item.DevIndex > 0 && item.DevIndex <= type.Devs.Count)
                    {
                        AppData.Dev.BaseDev dev = type.Devs[item.DevIndex - 1];
                        try
                        {

                            System.Reflection.PropertyInfo info = dev.GetType().GetProperty(item.PropertyName);
                            if (info != null)
                            {
                                value = info.GetValue(dev, null).ToString();
                            }
                        }
                        catch
                        {
                            value = "";
                        }
                    }
                }

                obj = ctlList[item];
                // Controls are matched by type; LED values get SetText followed by ShowBitmap, the
                // same pair InitPanelArea uses for LED name labels.
                if (obj is Label)
                    (obj as Label).Text = value;
                else if (obj is TextBox)
                    (obj as TextBox).Text = value;
                else if (obj is PlatingLED)
                {
                    PlatingLED led = obj as PlatingLED;
                    led.SetText(value);
                    led.ShowBitmap();
                }
            }
        }
    }
}
