/*
 * Keeps remembered sizes of forms, tagged panels and grid columns in the static FrmCfgs map, keyed
 * by form name. Init fills the map from Cfg\RuntimeForm.xml, and Save writes the whole map back to
 * that file. GetCfgFromForm captures the current panel and grid sizes of a live form into its
 * entry, and ProcessForm applies a stored entry back to a form's controls. Captured values reach
 * disk only through Save, and stored values reach a form only through ProcessForm.
 */
using System;
using System.IO;
using ClientUtil.Comm;
using System.Xml;
using PlatingComponent;
using System.Windows.Forms;

namespace AppComm.Comm
{
    public class RuntimeFormMgr
    {
        /// <summary>
        /// Shared by all forms; each key is a Form.Name, so two forms with the same Name share one
        /// entry.
        /// </summary>
        public static DictionaryEx<string, RuntimeFormConfig> FrmCfgs = new DictionaryEx<string, RuntimeFormConfig>();

        /// <summary>
        /// Rebuilds FrmCfgs from the file. The map is cleared first, so a missing file leaves it
        /// empty rather than keeping old entries. Each child element of /config is one form, named
        /// by its element name, with optional panel and grid sections whose child element names are
        /// the panel and grid names.
        /// </summary>
        public static void Init()
        {
            var logger = ClientUtil.LogUtil.LogFactory.GetLog(ClientUtil.LogUtil.LogFactory.DEFAULT_LOG, "RuntimeFormMgr");
            var cfgpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg\\RuntimeForm.xml");
            FrmCfgs.Clear();

            if (!File.Exists(cfgpath))
            {
                return;
            }

            try
            {
                XmlDocument xdoc = new XmlDocument();
                // Without a resolver, external entities or DTDs referenced by the file are not
                // fetched while loading.
                xdoc.XmlResolver = null;
                xdoc.Load(cfgpath);
                var xnodes = xdoc.SelectSingleNode("/config");
                // If the file has no /config root, xnodes is null and the resulting exception is
                // caught below, leaving the map empty.
                foreach (XmlNode xnode in xnodes.ChildNodes)
                {
                    var frmname = xnode.Name;
                    var frmcfg = new RuntimeFormConfig(frmname);
                    // The entry is stored before its attributes are read, so a failure partway
                    // through still leaves the partly filled form in the map; a repeated form
                    // element replaces the earlier one.
                    FrmCfgs[frmname] = frmcfg;

                    frmcfg.Width = CommUtils.GetIntNodeAttr(xnode, "width");
                    frmcfg.Height = CommUtils.GetIntNodeAttr(xnode, "height");

                    var node = xnode.SelectSingleNode("panel");
                    if (node != null)
                    {
                        foreach (XmlNode xn2 in node.ChildNodes)
                        {
                            var pnlcfg = new RuntimePanelConfig(xn2.Name);
                            pnlcfg.Width = CommUtils.GetIntNodeAttr(xn2, "width");
                            pnlcfg.Height = CommUtils.GetIntNodeAttr(xn2, "height");
                            frmcfg.PnlCfgs[pnlcfg.PanelName] = pnlcfg;
                        }
                    }

                    node = xnode.SelectSingleNode("grid");
                    if (node != null)
                    {
                        foreach (XmlNode xn2 in node.ChildNodes)
                        {
                            var grdcfg = new RuntimeGridConfig(xn2.Name);
                            grdcfg.Width = CommUtils.GetIntNodeAttr(xn2, "width");
                            grdcfg.Height = CommUtils.GetIntNodeAttr(xn2, "height");

                            // Columns are keyed by their name attribute, so of two column elements
                            // with the same name only the later one is kept.
                            foreach (XmlNode xn3 in xn2.SelectNodes("column"))
                            {
                                var col = new RuntimeGridConfig.Column();
                                col.ColName = CommUtils.GetNodeAttr(xn3, "name");
                                col.Title = CommUtils.GetNodeAttr(xn3, "text");
                                col.Width = CommUtils.GetIntNodeAttr(xn3, "width");
                                grdcfg.Cols[col.ColName] = col;
                            }

                            frmcfg.GrdCfgs[grdcfg.GridName] = grdcfg;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged at debug level; forms parsed before the failure stay
                // loaded and the rest are dropped.
                logger.Debug(ex.ToString());
            }
        }

        /// <summary>
        /// Writes the whole map over Cfg\RuntimeForm.xml in the layout Init reads. Form, panel and
        /// grid names become element names, so each must be a valid XML name or CreateElement
        /// throws; nothing here catches that or a missing Cfg directory.
        /// </summary>
        public static void Save()
        {
            var cfgpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg\\RuntimeForm.xml");
            XmlDocument xdoc = new XmlDocument();
            var root = xdoc.CreateElement("config");
            xdoc.AppendChild(root);

            foreach (RuntimeFormConfig frmcfg in FrmCfgs.Values)
            {
                var frmnode = xdoc.CreateElement(frmcfg.FormName);
                root.AppendChild(frmnode);
                // Form sizes of zero or less are left out of the file, while panel, grid and
                // column sizes are always written.
                if (frmcfg.Width > 0) frmnode.SetAttribute("width", frmcfg.Width.ToString());
                if (frmcfg.Height > 0) frmnode.SetAttribute("height", frmcfg.Height.ToString());

                // Empty panel or grid sections are omitted entirely, which Init handles through
                // its null checks.
                if (frmcfg.PnlCfgs.Count > 0)
                {
                    var pnode = xdoc.CreateElement("panel");
                    frmnode.AppendChild(pnode);
                    foreach (RuntimePanelConfig pnlcfg in frmcfg.PnlCfgs.Values)
                    {
                        var node = xdoc.CreateElement(pnlcfg.PanelName);
                        pnode.AppendChild(node);
                        node.SetAttribute("width", pnlcfg.Width.ToString());
                        node.SetAttribute("height", pnlcfg.Height.ToString());
                    }
                }

                if (frmcfg.GrdCfgs.Count > 0)
                {
                    var pnode = xdoc.CreateElement("grid");
                    frmnode.AppendChild(pnode);
                    foreach (RuntimeGridConfig grdcfg in frmcfg.GrdCfgs.Values)
                    {
                        var node = xdoc.CreateElement(grdcfg.GridName);
                        pnode.AppendChild(node);
                        node.SetAttribute("width", grdcfg.Width.ToString());
                        node.SetAttribute("height", grdcfg.Height.ToString());
                        foreach (RuntimeGridConfig.Column col in grdcfg.Cols.Values)
                        {
                            var cnode = xdoc.CreateElement("column");
                            node.AppendChild(cnode);
                            cnode.SetAttribute("name", col.ColName);
                            cnode.SetAttribute("text", col.Title);
                            cnode.SetAttribute("width", col.Width.ToString());
                        }
                    }
                }
            }

            xdoc.Save(cfgpath);
        }

        /// <summary>
        /// Gets or creates the entry for this form, then captures its panel and grid sizes into it;
        /// the change stays in memory until Save. The entry's own Width and Height are not updated
        /// here.
        /// </summary>
        public static void GetCfgFromForm(Form frm)
        {
            // A null result is treated as no entry for this form name.
            var frmcfg = FrmCfgs[frm.Name];
            if (frmcfg == null)
            {
                frmcfg = new RuntimeFormConfig(frm.Name);
                FrmCfgs[frm.Name] = frmcfg;
            }
            frmcfg.GetCfgFromForm(frm);
        }

        /// <summary>
        /// Applies stored sizes to the form; a form without an entry is left unchanged.
        /// </summary>
        public static void ProcessForm(Form frm)
        {
            var frmcfg = FrmCfgs[frm.Name];
            if (frmcfg == null)
            {
                return;
            }
            frmcfg.ProcessForm(frm);
        }
    }

    /// <summary>
    /// Saved layout of one form: its size plus panel and grid entries keyed by control name.
    /// </summary>
    public class RuntimeFormConfig
    {
        public string FormName;
        public int Width;
        public int Height;
        public DictionaryEx<string, RuntimeGridConfig> GrdCfgs = new DictionaryEx<string, RuntimeGridConfig>();
        public DictionaryEx<string, RuntimePanelConfig> PnlCfgs = new DictionaryEx<string, RuntimePanelConfig>();

        public RuntimeFormConfig(string frmName)
        {
            this.FormName = frmName;
        }

        /// <summary>
        /// Captures sizes from the controls CommUtils.GetAllControls returns. Only panels and
        /// PlatingGrid controls are recorded, and for a grid only its columns, not its own Width
        /// and Height.
        /// </summary>
        public void GetCfgFromForm(Form frm)
        {
            foreach (Control cl in CommUtils.GetAllControls(frm))
            {
                // Visible is false when any parent is hidden, including a form that is not shown
                // yet, so capture only sees controls of a displayed form.
                if (!cl.Visible) continue;
                if (cl is Panel)
                {
                    var pnl = cl as Panel;
                    // Only panels tagged with a string are remembered; fill-docked panels are
                    // skipped because their size follows the parent.
                    if (pnl.Tag == null || !(pnl.Tag is string) || pnl.Dock == DockStyle.Fill)
                    {
                        continue;
                    }
                    var cfg = PnlCfgs[pnl.Name];
                    if (cfg == null)
                    {
                        cfg = new RuntimePanelConfig(pnl.Name);
                        PnlCfgs[pnl.Name] = cfg;
                    }
                    cfg.Width = pnl.Width;
                    cfg.Height = pnl.Height;
                }
                else if (cl is PlatingGrid)
                {
                    var pnl = cl as PlatingGrid;
                    var cfg = GrdCfgs[pnl.Name];
                    if (cfg == null)
                    {
                        cfg = new RuntimeGridConfig(pnl.Name);
                        GrdCfgs[pnl.Name] = cfg;
                    }
                    // Every current column overwrites its stored entry; columns stored earlier but
                    // no longer on the grid are kept.
                    foreach (DataGridViewColumn col in pnl.Columns)
                    {
                        var cc = new RuntimeGridConfig.Column();
                        cc.ColName = col.Name;
                        cc.Title = col.HeaderText;
                        cc.Width = col.Width;
                        cfg.Cols[col.Name] = cc;
                    }
                }
            }
        }

        /// <summary>
        /// Applies stored sizes to matching controls whether visible or not. Sizes of zero are
        /// skipped, so an entry without a value leaves the control's current size.
        /// </summary>
        public void ProcessForm(Form frm)
        {
            foreach (Control cl in CommUtils.GetAllControls(frm))
            {
                if (cl is Panel)
                {
                    var pnl = cl as Panel;
                    // Unlike capture, any non-null Tag qualifies here, but a panel still needs a
                    // stored entry and must not be fill-docked.
                    if (pnl.Tag == null || !PnlCfgs.ContainsKey(pnl.Name) || pnl.Dock == DockStyle.Fill)
                    {
                        continue;
                    }
                    var cfg = PnlCfgs[pnl.Name];
                    // A docked panel only takes its free dimension: Left and Right docking take
                    // only the width, Top and Bottom only the height, and an undocked panel takes
                    // both. Example: Dock Top with a stored 300 by 120 sets Height to 120 and
                    // leaves Width alone.
                    if (pnl.Dock != DockStyle.Left && pnl.Dock != DockStyle.Right)
                    {
                        if (cfg.Height > 0) pnl.Height = cfg.Height;
                    }

                    if (pnl.Dock != DockStyle.Top && pnl.Dock != DockStyle.Bottom)
                    {
                        if (cfg.Width > 0) pnl.Width = cfg.Width;
                    }
                }
                else if (cl is PlatingGrid)
                {
                    var pnl = cl as PlatingGrid;
                    if (!GrdCfgs.ContainsKey(((Control)pnl).Name))
                    {
                        continue;
                    }

                    var cfg = GrdCfgs[pnl.Name];
                    foreach (DataGridViewColumn col in pnl.Columns)
                    {
                        // Columns not in the stored entry keep their current width; stored columns
                        // are matched by Name, not by header text.
                        if (!cfg.Cols.ContainsKey(col.Name))
                        {
                            continue;
                        }
                        col.Width = cfg.Cols[col.Name].Width;
                    }

                    // Grid size is applied after the column widths and only when positive; since
                    // capture never sets it, the values read from the file are its only source.
                    if (cfg.Height > 0) cl.Height = cfg.Height;
                    if (cfg.Width > 0) cl.Width = cfg.Width;
                }
            }
        }
    }

    /// <summary>
    /// Saved size of one tagged panel, keyed by PanelName in RuntimeFormConfig.PnlCfgs.
    /// </summary>
    public class RuntimePanelConfig
    {
        public string PanelName;
        public int Width;
        public int Height;

        public RuntimePanelConfig(string pnlname)
        {
            this.PanelName = pnlname;
        }
    }

    /// <summary>
    /// Saved size of one grid plus its columns keyed by column name.
    /// </summary>
    public class RuntimeGridConfig
    {
        public string GridName;
        public int Width;
        public int Height;
        public DictionaryEx<string, Column> Cols = new DictionaryEx<string, Column>();

        public RuntimeGridConfig(string grdname)
        {
            this.GridName = grdname;
        }

        /// <summary>
        /// One column's name, header text and width; ProcessForm applies only the width back.
        /// </summary>
        public class Column
        {
            public string ColName;
            public string Title;
            public int Width;
        }
    }
}
