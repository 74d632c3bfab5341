/*
 * Loads global settings from Cfg\SysConfig.xml into static fields and lookup tables, then answers
 * typed queries on them. ReadXMLConfig stores each child of the system element in SysArgs, keyed
 * by lowercased element name, with its value attribute as the value. It reads the database and
 * shift sections, and puts every other top-level section into ExtArgs by section, item and
 * attribute name, all lowercased. The getters lowercase their arguments to match, so they return
 * loaded values only after ReadXMLConfig has run. Any failure during loading comes out as one
 * exception carrying only the inner message.
 */
using System;
using System.Xml;
using ClientUtil.Comm;
using System.IO;
using System.Drawing;
using AppComm.Comm;

namespace AppComm.Config
{
    /// <summary>   系统设置
    /// 
    /// </summary>
    public class SysConfig
    {
        /// <summary> 编辑器字体大小
        /// 
        /// </summary>
        public static int DefaultFontSize = 9;
       
        /// <summary> 服务端TCP端口
        /// 
        /// </summary>
        public static int Tcp_Port = 5801;

        /// <summary> 刷新频率
        /// 
        /// </summary>
        public static int Monitor_Interval = 800;

        public static string MainTitle;
        public static string LinceseCompany;

        /// <summary> 客户端ID
        /// 
        /// </summary>
        public static string ClientID;

        /// <summary>   系统配置
        /// 
        /// </summary>
        static DictionaryEx<string, string> SysArgs = new DictionaryEx<string, string>();

        /// <summary> 自定义配置
        /// 
        /// </summary>
        static DictionaryEx<string, DictionaryEx<string, DictionaryEx<string, string>>> ExtArgs = new DictionaryEx<string, DictionaryEx<string, DictionaryEx<string, string>>>();

        /// <summary>   班次管理
        /// 
        /// </summary> 
        public static ShiftManager ShiftCfg;


        #region 算法

        /// <summary>
        /// Lowercases the name to match how ReadXMLConfig stored it, so "TcpPort" and "tcpport"
        /// read the same entry.
        /// </summary>
        public static string GetSysArg(string name)
        {
            return SysArgs[name.ToLower()];
        }

        /// <summary>
        /// A value that is missing or is not an integer, such as "abc", gives defaultval.
        /// </summary>
        public static int GetIntSysArg(string name, int defaultval)
        {
            string sval = SysArgs[name.ToLower()];
            int val;
            if (!int.TryParse(sval, out val))
                return defaultval;
            return val;
        }

        /// <summary>
        /// Walks section, then item, then attribute, and a missing section or item gives an empty
        /// string. For example, &lt;company&gt;&lt;maintitle value="X"/&gt;&lt;/company&gt; gives
        /// "X" for ("company", "maintitle", "value").
        /// </summary>
        public static string GetExtArg(string rootname, string itemname, string attrname)
        {
            DictionaryEx<string, DictionaryEx<string, string>> root = ExtArgs[rootname.ToLower()];
            if (root == null)
                return "";

            DictionaryEx<string, string> item = root[itemname.ToLower()];
            if (item == null)
                return "";

            return item[attrname.ToLower()];
        }

        public static int GetIntExtArg(string rootname, string itemname, string attrname, int defaultval)
        {
            string sval = GetExtArg(rootname, itemname, attrname);
            int val;
            if (!int.TryParse(sval, out val))
                return defaultval;
            return val;
        }

        /// <summary>
        /// Accepts any value that ColorTranslator.FromHtml parses, such as "#FF0000" or a color
        /// name. An empty value or a parse failure gives defaultColor.
        /// </summary>
        public static System.Drawing.Color GetColorExtArg(string rootname, string itemname, string attrname, System.Drawing.Color defaultColor)
        {
            string sval = GetExtArg(rootname, itemname, attrname);
   
            try
            {
                if (!string.IsNullOrEmpty(sval))
                    return System.Drawing.ColorTranslator.FromHtml(sval);
                return defaultColor;
            }
            catch
            {
                return defaultColor;
            }
        }

        #endregion 

        /// <summary>   加载配置文件
        /// 
        /// </summary>
        public static void ReadXMLConfig()
        {
            try
            {
                string cfg_path = Path.Combine(
                    AppDomain.CurrentDomain.BaseDirectory, @"Cfg\SysConfig.xml");
                XmlDocument doc = new XmlDocument();
                doc.Load(cfg_path);
                XmlNode root = doc.SelectSingleNode("/config");

                #region 系统配置
                XmlNode node_sys = root.SelectSingleNode("system");
                foreach (XmlNode node in node_sys.ChildNodes)
                {
                    if (node.NodeType != XmlNodeType.Element)
                        continue;
                    // When an element name repeats, the last element's value is kept.
                    SysArgs[node.Name.ToLower()] = node.GetNodeAttr("value");
                }

                // A missing tcpport gives 0, which replaces the 5801 initializer. A missing
                // monitorinterval or defaultfontsize falls back to the same value as its
                // initializer.
                Tcp_Port = GetIntSysArg("tcpport", 0);
                ClientID = GetSysArg("clientid");
                Monitor_Interval = GetIntSysArg("monitorinterval", 800);

                DefaultFontSize = GetIntSysArg("defaultfontsize", 9);
                #endregion
                #region 数据库设置

                XmlNode node_db = root.SelectSingleNode("database");

                AccessDatabase.AccessVersion = node_db.GetNodeAttr("accessversion");


                #endregion

                #region 班次配置
                ReadShiftNode(root.SelectSingleNode("shift"));
                #endregion

                #region 自定义设置

                // Cleared so that a reload drops sections removed from the file. The four reserved
                // section names below are either read above or ignored here.
                ExtArgs.Clear();

                string lower_name;
                foreach (XmlNode root_node in root.ChildNodes)
                {
                    lower_name = root_node.Name.ToLower();
                    if (lower_name == "system" || lower_name == "shift" || lower_name == "database" || lower_name == "language")
                        continue;
                  
                   

                    DictionaryEx<string, DictionaryEx<string, string>> root_dict = new DictionaryEx<string, DictionaryEx<string, string>>();

                    // Only element children become items, and each item holds all of its
                    // attributes by lowercased name. A repeated item name replaces the earlier
                    // item.
                    foreach (XmlNode item_node in root_node.ChildNodes)
                    {
                        if (item_node.NodeType != XmlNodeType.Element)
                            continue;
                        DictionaryEx<string, string> item_dict = new DictionaryEx<string, string>();
                        foreach (XmlAttribute attr in item_node.Attributes)
                            item_dict[attr.Name.ToLower()] = attr.Value;
                        root_dict[item_node.Name.ToLower()] = item_dict;
                    }
                    ExtArgs[lower_name] = root_dict;
                }
                #endregion

                MainTitle = GetExtArg("company", "maintitle", "value");

                LinceseCompany = GetExtArg("company", "licensecompany", "value");


                // These calls run only after every setting above is loaded, and the same handler
                // wraps their failures.
                RuntimeConfig.Init();

                RuntimeFormMgr.Init();
            }
            catch (Exception ex)
            {
                // Only the message survives, and the inner stack trace is dropped.
                throw new Exception(string.Format("读取系统配置文件失败:{0}", ex.Message));
            }
        
        }

        #region 班次设置

        /// <summary>
        /// ShiftCfg is replaced even when the shift section is missing, which leaves an empty list
        /// so that GetShift returns an empty string. Each time entry keeps only the time of day of
        /// its start and end, so start "08:00" becomes 08:00:00. An entry whose start or end does
        /// not parse is skipped. Entries stay in file order, which GetShift depends on.
        /// </summary>
        private static void ReadShiftNode(XmlNode root)
        {
            ShiftCfg = new ShiftManager();
            if (root == null)
                return;
            ShiftCfg.StrFieldIndex = root.GetIntNodeAttr("strfieldindex", 0);
            foreach (XmlNode node in root.SelectNodes("time"))
            {
                ShiftManager.ShiftItem item = new ShiftManager.ShiftItem();
                DateTime startdt,enddt;
                if (!DateTime.TryParse(node.GetNodeAttr("start"), out startdt))
                    continue;
                if (!DateTime.TryParse(node.GetNodeAttr("end"), out enddt))
                    continue;
                item.Start = startdt.TimeOfDay;
                item.End = enddt.TimeOfDay;
                item.Shift = node.GetNodeAttr("shift");
                ShiftCfg.Items.Add(item);
            }
          
        }

        #endregion
       

    }
}
