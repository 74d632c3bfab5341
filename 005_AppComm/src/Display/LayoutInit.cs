/*
 * Reads XML configuration into theme tables and image-layout configuration objects. InitVCPTheme
 * fills the shared ThemeMgr tables. It reads the global colors, fonts and images first, so that
 * ReadTheme can copy them into each theme before adding that theme's own entries; then it picks
 * the current theme. ReadImageLayoutConfig builds an ImageLayoutConfig from a layout element. It
 * reads hot items, templates and named constants before the images element, because img and shape
 * entries look up templates and constants. Positions marked auto depend on the img read just
 * before them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using ClientUtil.Comm;
using ClientUtil.LogUtil;

namespace AppComm.Display
{
    public class LayoutInit
    {
        static PlatingLog logger;
        /// <summary>
        /// Rebuilds the theme table from /config/themes. The first theme read becomes current when
        /// none is set, and the theme named by the default attribute replaces it when that theme
        /// exists. Any failure is logged and rethrown as a new exception carrying the original
        /// message.
        /// </summary>
        public static void InitVCPTheme(XmlDocument doc)
        {
            try
            {
                logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "LayoutInit");
                ThemeMgr.Themes.Clear();
                XmlNode root = doc.SelectSingleNode("/config/themes");
                ReadThemeGlobal(root);
                ThemeMgr.CurrThemeName = CommUtils.GetNodeAttr(root, "default");
                foreach (XmlNode child in root.SelectNodes("theme"))
                {
                    ThemeItem si = ReadTheme(child);
                    ThemeMgr.Themes[si.Name] = si;
                    if (ThemeMgr.CurrTheme == null)
                        ThemeMgr.CurrTheme = si;
                }
                if(ThemeMgr.Themes.ContainsKey(ThemeMgr.CurrThemeName))
                    ThemeMgr.CurrTheme = ThemeMgr.Themes[ThemeMgr.CurrThemeName];
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
                throw new Exception(string.Format("读取风格配置文件失败:{0}", ex.Message));
            }
        }

        /// <summary>
        /// Reads the global colors, fonts and images that every theme receives. Color keys join the
        /// group and item names and are lowercased, so group "Line" with item "Run" is stored as
        /// "line.run". Color.Transparent is passed as the fallback color value.
        /// </summary>
        static void ReadThemeGlobal(XmlNode root)
        {
            foreach (XmlNode group in root.SelectNodes("global/group"))
            {
                string cgName = CommUtils.GetNodeAttr(group, "name");
                foreach (XmlNode item in group.SelectNodes("item"))
                {
                    string ccColorname = CommUtils.GetNodeAttr(item, "name");
                    Color val = CommUtils.GetColorNodeAttr(item, "value", Color.Transparent);
                    ThemeMgr.GlobalColors[(cgName + "." + ccColorname).ToLower()] = val;
                }
            }
            foreach (XmlNode item in root.SelectNodes("global/fonts/item"))
            {
                string fcName = CommUtils.GetNodeAttr(item, "name");
                string family = CommUtils.GetNodeAttr(item, "fontname");
                int size = CommUtils.GetIntNodeAttr(item, "size");
                bool isBold = CommUtils.GetIntNodeAttr(item, "bold") == 1;
                // An empty font name gets a default family, and a size of zero or less becomes 9,
                // so each font entry can be built.
                if(string.IsNullOrEmpty(family)) family = "宋体";
                if (size <= 0) size = 9;
                Font font = new Font(family, size, isBold ? FontStyle.Bold : FontStyle.Regular);
                ThemeMgr.GlobalFonts[fcName] = font;
            }

            foreach (XmlNode item in root.SelectNodes("global/images/item"))
            {
                ThemeItem.ImageConfig img = ReadImageConfig(item);
                ThemeMgr.GlobalImages[img.Name] = img;
            }
        }

        /// <summary>
        /// Builds one image entry. The element's own img attribute gives the default image, and
        /// each status child adds a per-state image keyed by lowercase name. A mouseonimg attribute
        /// adds a single-frame image with interval 1. DefaultImgItem is null when the element has
        /// no img attribute.
        /// </summary>
        static ThemeItem.ImageConfig ReadImageConfig(XmlNode node)
        {
            ThemeItem.ImageConfig cfg = new ThemeItem.ImageConfig();
            cfg.Name = CommUtils.GetNodeAttr(node, "name");
            cfg.Desc = CommUtils.GetNodeAttr(node, "desc");
            cfg.DefaultImgItem = ReadImageConfigItem(node);
            foreach (XmlNode child in node.SelectNodes("status"))
            {
                ThemeItem.ImageConfig.Item item = ReadImageConfigItem(child);
                if (item != null)
                    cfg.ImgItems[item.Name.ToLower()] = item;
            }
            string ccImage = CommUtils.GetNodeAttr(node, "mouseonimg");
            if (!string.IsNullOrEmpty(ccImage))
            {
                cfg.MouseOnImage = new ThemeItem.ImageConfig.Item();
                cfg.MouseOnImage.Image = ccImage;
                cfg.MouseOnImage.ImageCount = 1;
                cfg.MouseOnImage.FlashInterval = 1;
            }
            return cfg;
        }

        /// <summary>
        /// Returns null when there is no img attribute. imgcnt and flashinterval default to 1 when
        /// missing or not an integer; for example, imgcnt="x" gives one frame.
        /// </summary>
        static ThemeItem.ImageConfig.Item ReadImageConfigItem(XmlNode node)
        {
            string ccImage = CommUtils.GetNodeAttr(node, "img");
            if (string.IsNullOrEmpty(ccImage))
                return null;
            ThemeItem.ImageConfig.Item item = new ThemeItem.ImageConfig.Item();
            item.Name = CommUtils.GetNodeAttr(node, "name");
            item.Image = ccImage;
            if (!int.TryParse(CommUtils.GetNodeAttr(node, "imgcnt"), out item.ImageCount))
                item.ImageCount = 1;
            if (!int.TryParse(CommUtils.GetNodeAttr(node, "flashinterval"), out item.FlashInterval))
                item.FlashInterval = 1;
            return item;
        }

        /// <summary>
        /// Builds one theme by adding the global colors, fonts and images first and the theme's own
        /// entries after them. A theme entry with the same name as a global one is therefore added
        /// second; AddColor, AddFont and AddImage decide how the two combine.
        /// </summary>
        static ThemeItem ReadTheme(XmlNode root)
        {
            ThemeItem si = new ThemeItem();
            si.Name = CommUtils.GetNodeAttr(root, "name");
            si.Title = CommUtils.GetNodeAttr(root, "title");

            foreach (string key in ThemeMgr.GlobalColors.Keys)
            {
                string name = key;
                si.AddColor(name, ThemeMgr.GlobalColors[name]);
            }

            foreach (XmlNode group in root.SelectNodes("colors/group"))
            {
                string cgName = CommUtils.GetNodeAttr(group, "name");
                foreach (XmlNode item in group.SelectNodes("item"))
                {
                    string ccColorname = CommUtils.GetNodeAttr(item, "name");
                    Color val = CommUtils.GetColorNodeAttr(item, "value", Color.Transparent);
                    // Theme color keys use the same lowercased group.item form as the global ones.
                    si.AddColor((cgName + "." + ccColorname).ToLower(), val);
                }
            }

            foreach (string key in ThemeMgr.GlobalFonts.Keys)
            {
                string name = key;
                si.AddFont(name, ThemeMgr.GlobalFonts[name]);
            }

            foreach (XmlNode item in root.SelectNodes("fonts/item"))
            {
                string fcName = CommUtils.GetNodeAttr(item, "name");
                string family = CommUtils.GetNodeAttr(item, "fontname");
                int size = CommUtils.GetIntNodeAttr(item, "size");
                bool isBold = CommUtils.GetIntNodeAttr(item, "bold") == 1;
                // Uses the same font defaults as the global fonts.
                if (string.IsNullOrEmpty(family)) family = "宋体";
                if (size <= 0) size = 9;
                Font font = new Font(family, size, isBold ? FontStyle.Bold : FontStyle.Regular);
                si.AddFont(fcName, font);
            }

            foreach (string key in ThemeMgr.GlobalImages.Keys)
            {
                string name = key;
                si.AddImage(ThemeMgr.GlobalImages[name]);
            }

            foreach (XmlNode item in root.SelectNodes("images/item"))
            {
                ThemeItem.ImageConfig img = ReadImageConfig(item);
                si.AddImage(img);
            }

            return si;
        }

        /// <summary>
        /// Returns an empty ImageLayoutConfig when root is null. Root attributes give background,
        /// size, border and default font. Hot items are read next. Templates and constants then go
        /// into local tables that only ReadImagesCfg uses, so the images element is read last.
        /// </summary>
        public static ImageLayoutConfig ReadImageLayoutConfig(XmlNode root)
        {
            ImageLayoutConfig lc = new ImageLayoutConfig();
            if (root == null)
                return lc;
            lc.BKColor = CommUtils.GetNodeAttr(root, "bkcolor");
            lc.BKImage = CommUtils.GetNodeAttr(root, "bkimg");
            lc.Width = CommUtils.GetIntNodeAttr(root, "width");
            lc.Height = CommUtils.GetIntNodeAttr(root, "height");
            lc.BorderColor = CommUtils.GetNodeAttr(root, "bordercolor");
            lc.BorderWidth = CommUtils.GetIntNodeAttr(root, "borderwidth");
            lc.FontSize = CommUtils.GetIntNodeAttr(root, "fontsize");
            lc.FontColor = CommUtils.GetNodeAttr(root, "fontcolor");

            ReadHotItemCfg(lc, root.SelectSingleNode("hotitems"));
            DictionaryEx<string, ImageLayoutItemConfig.Template> TempDict = ReadTemplateConfig(root.SelectSingleNode("templates"));
            DictionaryEx<string, int> consts = ReadConst(root.SelectSingleNode("const"));
            ReadImagesCfg(lc, root.SelectSingleNode("images"), TempDict,consts);
            return lc;
        }

        /// <summary>
        /// Replaces the hot item list with one config per item element; a missing hotitems element
        /// leaves the list untouched. Error names are split on commas with empty parts dropped, so
        /// "e1,,e2" gives e1 and e2. flashinterval passes 3 as its fallback, every attribute is
        /// also kept in Args, and the point children become the outline in OldArray in document
        /// order.
        /// </summary>
        static void ReadHotItemCfg(ImageLayoutConfig rs, XmlNode cfgroot)
        {
            if (cfgroot == null) return;
            rs.HotItemCfgs.Clear();
            foreach (XmlNode child in cfgroot.SelectNodes("item"))
            {
                ImageHotItemConfig hotcfg = new ImageHotItemConfig();
                hotcfg.Title = CommUtils.GetNodeAttr(child, "text");
                hotcfg.Action = CommUtils.GetNodeAttr(child, "action");
                hotcfg.RunColor = CommUtils.GetNodeAttr(child, "runcolor");
                hotcfg.GroupError = CommUtils.GetNodeAttr(child, "grouperror");
                string cc = CommUtils.GetNodeAttr(child, "error");
                hotcfg.Errors.Clear();
                if (!string.IsNullOrEmpty(cc))
                {
                    foreach (string err in cc.Split(','))
                    {
                        if (!string.IsNullOrEmpty(err))
                            hotcfg.Errors.Add(err);
                    }
                }
                hotcfg.FlashInterval = CommUtils.GetIntNodeAttr(child, "flashinterval", 3);
                foreach (XmlAttribute att in child.Attributes)
                    hotcfg.Args[att.Name] = att.Value;
                List<Point> ptList = new List<Point>();
                foreach (XmlNode nd in child.SelectNodes("point"))
                {
                    ptList.Add(new Point(CommUtils.GetIntNodeAttr(nd, "x"), CommUtils.GetIntNodeAttr(nd, "y")));                    
                }
                hotcfg.OldArray = ptList.ToArray();
                rs.HotItemCfgs.Add(hotcfg);
            }
        }

        /// <summary>
        /// Reads each temp element into a Template keyed by its name. When width is 0 it takes
        /// imgwidth, so a template with a positive imgwidth and no width reports imgwidth from
        /// GetWidth. Each item child becomes a TempItem with position, image, data binding, unit,
        /// size, lowercased alignment and font, plus all attributes in Args.
        /// </summary>
        static DictionaryEx<string,ImageLayoutItemConfig.Template> ReadTemplateConfig(XmlNode root)
        {
            DictionaryEx<string, ImageLayoutItemConfig.Template> temps = new DictionaryEx<string, ImageLayoutItemConfig.Template>();
            if (root == null) return temps;
            foreach (XmlNode child in root.SelectNodes("temp"))
            {
                ImageLayoutItemConfig.Template temp = new ImageLayoutItemConfig.Template();
                temp.Name = CommUtils.GetNodeAttr(child, "name");
                temp.Title = CommUtils.GetNodeAttr(child, "title");
                temp.Width = CommUtils.GetIntNodeAttr(child, "width");
                temp.Action = CommUtils.GetNodeAttr(child, "action");
                temp.ImgX = CommUtils.GetIntNodeAttr(child, "imgx");
                temp.ImgY = CommUtils.GetIntNodeAttr(child, "imgy");
                temp.ImgWidth = CommUtils.GetIntNodeAttr(child, "imgwidth");
                temp.ImgHeight = CommUtils.GetIntNodeAttr(child, "imgheight");
                if (temp.Width == 0) temp.Width = temp.ImgWidth;
                temp.FontColor = CommUtils.GetNodeAttr(child, "fontcolor");
                temp.FontSize = CommUtils.GetIntNodeAttr(child, "fontsize");
                temp.ImageName = CommUtils.GetNodeAttr(child, "image");

                foreach (XmlNode subn in child.SelectNodes("item"))
                {
                    ImageLayoutItemConfig.Template.TempItem nod = new ImageLayoutItemConfig.Template.TempItem(temp);
                    nod.Name = CommUtils.GetNodeAttr(subn, "name");
                    nod.X = CommUtils.GetIntNodeAttr(subn, "x");
                    nod.Y = CommUtils.GetIntNodeAttr(subn, "y");
                    nod.ImageName = CommUtils.GetNodeAttr(subn, "img");
                    nod.ImgWidth = CommUtils.GetIntNodeAttr(subn, "imgwidth");
                    nod.ImgHeight = CommUtils.GetIntNodeAttr(subn, "imgheight");
                    nod.Data = CommUtils.GetNodeAttr(subn, "data");
                    nod.Unit = CommUtils.GetNodeAttr(subn, "unit");
                    nod.Width = CommUtils.GetIntNodeAttr(subn, "width");
                    nod.Height = CommUtils.GetIntNodeAttr(subn, "height");
                    nod.Align = CommUtils.GetNodeAttr(subn, "align").ToLower();
                    nod.Title = CommUtils.GetNodeAttr(subn, "title");
                    nod.FontColor = CommUtils.GetNodeAttr(subn, "fontcolor");
                    nod.FontSize = CommUtils.GetIntNodeAttr(subn, "fontsize");
                    nod.FontName = CommUtils.GetNodeAttr(subn, "fontname");
                    foreach (XmlAttribute att in subn.Attributes)
                        nod.Args[att.Name] = att.Value;
                    temp.Items.Add(nod);
                }

                temps[temp.Name] = temp;
            }
            return temps;
        }

        /// <summary>
        /// Maps each const item's name to its integer value; img and shape positions that are not
        /// numbers are looked up here by name.
        /// </summary>
        static DictionaryEx<string, int> ReadConst(XmlNode cfgRoot)
        {
            DictionaryEx<string, int> cons = new DictionaryEx<string, int>();
            if (cfgRoot == null) return cons;
            foreach (XmlNode child in cfgRoot.SelectNodes("item"))
            {
                cons[CommUtils.GetNodeAttr(child, "name")] = CommUtils.GetIntNodeAttr(child, "value");
            }
            return cons;
        }

        /// <summary>
        /// Replaces the layout items and shapes with the children of the images element, in
        /// document order; a missing element leaves both lists untouched. lastCfg tracks the most
        /// recent img so that auto positions can be placed after it.
        /// </summary>
        static void ReadImagesCfg(ImageLayoutConfig rs, XmlNode cfgroot,DictionaryEx<string, ImageLayoutItemConfig.Template> TempDict,DictionaryEx<string,int> consts)
        {
            if (cfgroot == null) return;
            rs.LayoutItemCfgs.Clear();
            rs.Shapes.Clear();
            ImageLayoutItemConfig lastCfg = null;
            foreach (XmlNode child in cfgroot.ChildNodes)
            {
                if (child.Name.Equals("img", StringComparison.OrdinalIgnoreCase))
                {
                    string temp = CommUtils.GetNodeAttr(child, "temp");
                    // An img whose template lookup gives null is skipped and does not become
                    // lastCfg.
                    ImageLayoutItemConfig.Template tempCfg = TempDict[temp];
                    if (tempCfg == null)
                    {
                        continue;
                    }
                    ImageLayoutItemConfig icfg = new ImageLayoutItemConfig();
                    icfg.TempCfg = tempCfg;
                    icfg.Title = CommUtils.GetNodeAttr(child, "desc");
                    string cc = CommUtils.GetNodeAttr(child, "left");
                    // left="auto" places the item right after the previous img: a previous left of
                    // 100 and width of 50 give 150, and the first img gets 0. Otherwise a number
                    // is used as is, and any other text is taken as a constant name.
                    if ("auto".Equals(cc, StringComparison.OrdinalIgnoreCase))
                        icfg.ConfigLeft = lastCfg == null ? 0 : lastCfg.ConfigLeft + lastCfg.Width;
                    else if (!int.TryParse(cc, out icfg.ConfigLeft))
                        icfg.ConfigLeft = consts[cc];
                    cc = CommUtils.GetNodeAttr(child, "top");
                    // top has no auto form; it is either a number or a constant name.
                    if (!int.TryParse(cc, out icfg.ConfigTop))
                        icfg.ConfigTop = consts[cc];
                    icfg.Width = CommUtils.GetIntNodeAttr(child, "width");
                    icfg.Height = CommUtils.GetIntNodeAttr(child, "height");
                    // A width or height of 0 is measured from the template. The resolved width is
                    // what the next auto left adds.
                    if (icfg.Width == 0) icfg.Width = tempCfg.GetWidth();
                    if (icfg.Height == 0) icfg.Height = tempCfg.GetHeight();
                    icfg.Action = CommUtils.GetNodeAttr(child, "action");
                    icfg.GroupError = CommUtils.GetNodeAttr(child, "grouperror");
                    string sErr = CommUtils.GetNodeAttr(child, "error");
                    icfg.Errors.Clear();
                    if (!string.IsNullOrEmpty(sErr))
                    {
                        foreach (string err in sErr.Split(','))
                        {
                            if (!string.IsNullOrEmpty(err))
                                icfg.Errors.Add(err);
                        }
                    }
                    // All attributes, including those read above, are kept in Args with their
                    // original case; SubItem reads its DataField values from here.
                    foreach (object obj in child.Attributes)
                    {
                        XmlAttribute att = (XmlAttribute)obj;
                        icfg.Args[att.Name] = att.Value;
                    }
                    rs.LayoutItemCfgs.Add(icfg);
                    lastCfg = icfg;
                }
                else if (child.Name.Equals("shape", StringComparison.OrdinalIgnoreCase))
                {
                    ShapeItem si = new ShapeItem();
                    // Any type other than text, including none, draws a line, and any linetype
                    // other than pointdot is solid.
                    string cc = CommUtils.GetNodeAttr(child, "type").ToLower();
                    if (cc == "text")
                        si.Shape = ShapeItem.ShapeType.Text;
                    else
                        si.Shape = ShapeItem.ShapeType.Line;
                    string cc1 = CommUtils.GetNodeAttr(child, "linetype").ToLower();
                    if (cc1 == "pointdot")
                        si.Line = ShapeItem.LineType.PointDot;
                    else
                        si.Line = ShapeItem.LineType.Solide;
                    si.LineWidth = CommUtils.GetIntNodeAttr(child, "linewidth");
                    // param lists points as "(x,y);(x,y)". Parentheses are removed, each pair is
                    // split on the comma, and pairs without exactly two parts are skipped. Each
                    // coordinate is a number, a constant name, or auto, which takes the right or
                    // bottom edge of the last img: with last left 100, width 50, top 20 and height
                    // 30, "(auto,auto)" gives (150,50).
                    cc = CommUtils.GetNodeAttr(child, "param");
                    foreach (string pair in cc.Replace("(", "").Replace(")", "").Split(';'))
                    {
                        string[] pts = pair.Split(',');
                        if (pts.Length != 2)
                            continue;
                        Point pt = new Point();
                        int x, y;
                        if (pts[0].Equals("auto", StringComparison.OrdinalIgnoreCase))
                            x = lastCfg.ConfigLeft + lastCfg.Width;
                        else if (!int.TryParse(pts[0], out x))
                            x = consts[pts[0]];
                        if (pts[1].Equals("auto", StringComparison.OrdinalIgnoreCase))
                            y = lastCfg.ConfigTop + lastCfg.Height;
                        else if (!int.TryParse(pts[1], out y))
                            y = consts[pts[1]];
                        pt.X = x;
                        pt.Y = y;
                        si.Points.Add(pt);
                    }
                    cc = CommUtils.GetNodeAttr(child, "dashstyle");
                    // dashstyle is a comma list of numbers; parts that are not numbers, including
                    // an empty attribute, are skipped, so the array may be empty.
                    string[] dashParts = cc.Split(',');
                    List<float> fArray = new List<float>();
                    foreach (string pair in dashParts)
                    {
                        float f;
                        if (!float.TryParse(pair, out f))
                            continue;
                        fArray.Add(f);
                    }
                    si.DashStyle = fArray.ToArray();
                    si.LineColor = CommUtils.GetColorNodeAttr(child, "color", Color.Transparent);
                    si.FontName = CommUtils.GetNodeAttr(child, "fontname");
                    if (string.IsNullOrEmpty(si.FontName)) si.FontName = "宋体";
                    // A font size of 0 takes the fontsize read from the layout root. A font color
                    // equal to Color.Transparent, which is the fallback passed in, becomes black.
                    si.FontSize = CommUtils.GetIntNodeAttr(child, "fontsize");
                    if (si.FontSize == 0)
                        si.FontSize = rs.FontSize;
                    si.FontColor = CommUtils.GetColorNodeAttr(child, "fontcolor", Color.Transparent);
                    if (si.FontColor == Color.Transparent)
                        si.FontColor = Color.Black;
                    foreach (object obj in child.Attributes)
                    {
                        XmlAttribute att = (XmlAttribute)obj;
                        // Shape attribute names are lowercased here, unlike the img Args above.
                        si.Args[att.Name.ToLower()] = att.Value;
                    }
                    rs.Shapes.Add(si);
                }
            }
        }
    }
}
