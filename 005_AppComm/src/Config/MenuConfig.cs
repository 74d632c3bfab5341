/*
 * Loads the system menu configuration from Cfg\MenuConfig.xml under the application base directory
 * into static lists and dictionaries shared by the whole process. Init reads the file once and
 * fills, in order, the function table, the DLL list, the menus, the toolbar and the permission
 * dictionary. Functions must be read first because menu and toolbar items resolve their function
 * attribute against it. LoadPlatingDlls is a separate later step: it uses the DLL list that Init
 * filled to load each assembly, create its manager object, run its init method and record the
 * result in LoadDlls.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ClientUtil.Comm;
using ClientUtil.LogUtil;
using System.IO;
using System.Reflection;

namespace AppComm.Config
{
    /// <summary>
    /// 系统菜单配置
    /// </summary>
    public class MenuConfig
    {
        /// <summary>
        /// One top-level menu: its display name and its items in the order they appear in the file.
        /// </summary>
        public class PlatingRootMenuCfg
        {
            public string Name;

            public List<PlatingMenuItemCfg> Items = new List<PlatingMenuItemCfg>();
        }
        /// <summary>
        /// 菜单配置
        /// </summary>
        public class PlatingMenuItemCfg
        {
            /// <summary>
            /// 菜单显示名称
            /// </summary>
            public string Name;

            /// <summary>
            /// 菜单功能
            /// </summary>
            public MenuFuncConfig Function;


            /// <summary>
            /// 菜单是否显示
            /// </summary>
            public bool IsShow;

            //是分隔条
            public bool IsSeparator = false;
        }

        /// <summary>
        /// 工具栏按钮配置
        /// </summary>
        public class PlatingToolbtnItemCfg
        {//工具栏
            /// <summary>
            /// 显示名称
            /// </summary>
            public string Name;

            /// <summary>
            /// 工具栏功能
            /// </summary>
            public MenuFuncConfig Function;


            /// <summary>
            /// 菜单是否显示
            /// </summary>
            public bool IsShow;

            /// <summary>
            /// 功能显示图标
            /// </summary>
            public string Image;
            //是分隔条
            public bool IsSeparator = false;
        }

        /// <summary>
        /// 默认操作入口
        /// </summary>
        public static string DefaultAction;

        /// <summary>
        ///  是否执行登录操作,默认是的
        /// </summary>
        public static bool DoLogin = true;

        /// <summary>
        /// 功能列表
        /// </summary>
        public static DictionaryEx<string, MenuFuncConfig> Functions = new DictionaryEx<string, MenuFuncConfig>();

        /// <summary>
        /// 菜单配置
        /// </summary>
        public static List<PlatingRootMenuCfg> Menus = new List<PlatingRootMenuCfg>();

        /// <summary>
        /// 工具栏按钮
        /// </summary>
        public static List<PlatingToolbtnItemCfg> ToolBtns = new List<PlatingToolbtnItemCfg>();

        //日志
        private static PlatingLog logger;

        /// <summary>
        /// 初始化(从配置文件)
        /// </summary>
        public static void Init()
        {
            // The logger is assigned here, so Init must run before LoadPlatingDlls, whose catch
            // block writes to it.
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "MenuConfig");

            // Any failure, including a missing file, bad XML or a missing section, ends in the
            // catch below. For a missing section, SelectSingleNode returns null and the reader
            // then calls SelectNodes on it, which throws.
            try
            {
                //读取配置文件
                string cfgfile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Cfg\MenuConfig.xml");
                XmlDocument doc = new XmlDocument();
                doc.Load(cfgfile);

                // Must run before ReadMenus and ReadToolBtns, which look up items in Functions by
                // name.
                ReadFunctions(doc.SelectSingleNode("/config/functions"));

                ReadDllCfg(doc.SelectSingleNode("/config/dlls"));

                ReadMenus(doc.SelectSingleNode("/config/mainmenus"));

                ReadToolBtns(doc.SelectSingleNode("/config/toolbar"));

                ReadAuthDict(doc.SelectSingleNode("/config/auths"));

            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
                // The full exception text goes only to the log; the caller receives a new
                // exception that carries just the original message.
                throw new Exception(string.Format("读取菜单配置文件失败:{0}", e.Message));
            }
        }
        /// <summary>
        /// Rebuilds Functions from the item children. An item is keyed by its name attribute, so a
        /// later item with the same name replaces an earlier one.
        /// </summary>
        static void ReadFunctions(XmlNode rootnode)
        {
            Functions.Clear();

            DefaultAction = CommUtils.GetNodeAttr(rootnode, "default");

            // Only the literal "0" turns login off; any other value keeps DoLogin true.
            DoLogin = CommUtils.GetNodeAttr(rootnode, "dologin") != "0";

            foreach (XmlNode node in rootnode.SelectNodes("item"))
            {
                MenuFuncConfig cfg = new MenuFuncConfig();
                cfg.Name = CommUtils.GetNodeAttr(node, "name");

                cfg.Desc = CommUtils.GetNodeAttr(node, "desc");
                cfg.Action = CommUtils.GetNodeAttr(node, "action");
                cfg.DllID = CommUtils.GetNodeAttr(node, "dllid");
                cfg.FormType = CommUtils.GetNodeAttr(node, "form");
                cfg.ShowMenuAuth = CommUtils.GetNodeAttr(node, "showauth");
                cfg.ExecAuth = CommUtils.GetNodeAttr(node, "execauth");
                // Only "1" enables the check; any other value leaves it false.
                cfg.CheckExec = CommUtils.GetNodeAttr(node, "checkexec") == "1";

                //获取参数值
                foreach (XmlAttribute attr in node.Attributes)
                    cfg.CfgArgs[attr.Name] = attr.Value;

                // CfgArgs holds every attribute of the item, including name, action and the others
                // already copied into fields above.
                Functions[cfg.Name] = cfg;
            }
        }

        /// <summary>
        /// Each rootmenu element becomes one PlatingRootMenuCfg, and its item children become its
        /// entries in file order.
        /// </summary>
        static void ReadMenus(XmlNode menunode)
        {
            Menus.Clear();

            foreach (XmlNode root in menunode.SelectNodes("rootmenu"))
            {
                PlatingRootMenuCfg rootmenu = new PlatingRootMenuCfg();
                rootmenu.Name = CommUtils.GetNodeAttr(root, "name");

                foreach (XmlNode node in root.SelectNodes("item"))
                {
                    PlatingMenuItemCfg cfg = new PlatingMenuItemCfg();
                    // A separator skips the function lookup, so its Name and Function stay null,
                    // although its show flag is still read below.
                    cfg.IsSeparator = CommUtils.GetNodeAttr(node, "separator") == "1";
                    if (!cfg.IsSeparator)
                    {
                        MenuFuncConfig func = Functions[CommUtils.GetNodeAttr(node, "function")];
                        // An item whose function lookup yields null is dropped: it is not added to
                        // the menu.
                        if (func == null) continue;
                        cfg.Name = CommUtils.GetNodeAttr(node, "name");
                        cfg.Function = func;
                    }
                    cfg.IsShow = CommUtils.GetNodeAttr(node, "show") != "0";
                    rootmenu.Items.Add(cfg);
                }
                Menus.Add(rootmenu);
            }
        }
        /// <summary>
        /// 读取工具栏配置
        /// </summary>
        /// <param name="toolbtnnode"></param>
        static void ReadToolBtns(XmlNode toolbtnnode)
        {
            // Follows the same rules as ReadMenus. Separators keep a null Function, Name and
            // Image, and items whose function lookup yields null are dropped.
            ToolBtns.Clear();

            foreach (XmlNode node in toolbtnnode.SelectNodes("item"))
            {
                PlatingToolbtnItemCfg cfg = new PlatingToolbtnItemCfg();
                cfg.IsSeparator = CommUtils.GetNodeAttr(node, "separator") == "1";
                if (!cfg.IsSeparator)
                {
                    MenuFuncConfig func = Functions[CommUtils.GetNodeAttr(node, "function")];
                    if (func == null) continue;
                    cfg.Function = func;
                    cfg.Name = CommUtils.GetNodeAttr(node, "name");
                    cfg.Image = CommUtils.GetNodeAttr(node, "image");
                }
                cfg.IsShow = CommUtils.GetNodeAttr(node, "show") != "0";

                ToolBtns.Add(cfg);
            }
        }

        /// <summary>
        /// DLL配置
        /// </summary>
        public class PlatingDllCfg
        {
            /// <summary>
            /// DllID
            /// </summary>
            public string DllID;

            /// <summary>
            /// DLL名称
            /// </summary>
            public string DllName;

            /// <summary>
            /// DLL功能管理类
            /// </summary>
            public string MgrClass;

            /// <summary>
            /// 是否自动加载(初始化信息加载DLL或用到时再加载)
            /// </summary>
            public bool Load = true;

            /// <summary>
            /// 加载成功后初始化动作
            /// </summary>
            public string Init;

            /// <summary>
            /// 卸载时动作
            /// </summary>
            public string UnInit;

            /// <summary>
            /// The DLL's function entries, keyed by FuncID. A repeated id replaces the earlier
            /// entry.
            /// </summary>
            public DictionaryEx<string, PlatingDllFunction> Functions = new DictionaryEx<string, PlatingDllFunction>();

            public class PlatingDllFunction
            {
                //功能ID
                public string FuncID;

                //功能函数
                public string Function;

                /// <summary>
                /// Every attribute of the function element except id and function. For example,
                /// &lt;function id="a" function="Run" mode="x"/&gt; gives args {mode: x}.
                /// </summary>
                public DictionaryEx<string, string> args = new DictionaryEx<string, string>();
            }
        }

        /// <summary>
        /// Runtime state of one loaded DLL. It pairs the configuration with the loaded assembly,
        /// the manager type and the manager instance, and is filled in by LoadPlatingDlls.
        /// </summary>
        public class PlatingDllData
        {
            public PlatingDllCfg Cfg;
            public Assembly Ass;

            public Type MgrType;
            public Object MgrObj;

            public PlatingDllData(PlatingDllCfg c)
            {
                Cfg = c;
            }
        }

        /// <summary>
        /// Every configured DLL in file order, including those marked load="0".
        /// </summary>
        public static List<PlatingDllCfg> Dlls = new List<PlatingDllCfg>();

        /// <summary>
        /// Only the DLLs that LoadPlatingDlls loaded without error, keyed by DllID.
        /// </summary>
        public static DictionaryEx<string, PlatingDllData> LoadDlls = new DictionaryEx<string, PlatingDllData>();

        static void ReadDllCfg(XmlNode dllroot)
        {
            Dlls.Clear();

            foreach (XmlNode dllnode in dllroot.SelectNodes("dll"))
            {
                PlatingDllCfg cfg = new PlatingDllCfg();
                cfg.DllID = CommUtils.GetNodeAttr(dllnode, "id");
                cfg.DllName = CommUtils.GetNodeAttr(dllnode, "name");
                cfg.MgrClass = CommUtils.GetNodeAttr(dllnode, "mgrclass");
                cfg.Init = CommUtils.GetNodeAttr(dllnode, "init");
                cfg.UnInit = CommUtils.GetNodeAttr(dllnode, "uninit");
                // As with the other flags, only "0" disables loading.
                cfg.Load = CommUtils.GetNodeAttr(dllnode, "load") != "0";

                foreach (XmlNode funcnode in dllnode.SelectNodes("function"))
                {
                    PlatingDllCfg.PlatingDllFunction func = new PlatingDllCfg.PlatingDllFunction();
                    func.FuncID = CommUtils.GetNodeAttr(funcnode, "id");
                    func.Function = CommUtils.GetNodeAttr(funcnode, "function");

                    //参数
                    foreach (XmlAttribute attr in funcnode.Attributes)
                    {
                        if (attr.Name == "id" || attr.Name == "function")
                            continue;
                        func.args[attr.Name] = attr.Value;
                    }

                    cfg.Functions[func.FuncID] = func;
                }

                Dlls.Add(cfg);
            }
        }

        /// <summary>
        /// Fills the shared UserConfig.AuthDict. Each item's ParentID comes from the name of its
        /// enclosing auth element.
        /// </summary>
        static void ReadAuthDict(XmlNode root)
        {
            UserConfig.AuthDict.Clear();

            foreach (XmlNode authnode in root.SelectNodes("auth"))
            {
                foreach (XmlNode node in authnode.SelectNodes("item"))
                {
                    UserConfig.AuthItem ai = new UserConfig.AuthItem();
                    ai.AuthID = CommUtils.GetNodeAttr(node, "authid");
                    ai.ParentID = CommUtils.GetNodeAttr(authnode, "name");
                    ai.AuthName = CommUtils.GetNodeAttr(node, "desc");
                    bool show = CommUtils.GetNodeAttr(node, "show") != "0";
                    // Items with show="0" are left out of the dictionary entirely. An authid that
                    // appears again, even under another group, replaces the earlier entry.
                    if (!show) continue;
                    ai.OnlyForAdmin = CommUtils.GetNodeAttr(node, "isadmin") == "1";

                    UserConfig.AuthDict[ai.AuthID] = ai;
                }
            }
        }

        /// <summary>
        /// Call this after Init, since it works from Dlls and uses the logger. Each DLL is loaded
        /// inside its own try block, so one failure is logged and the loop moves on; the failed DLL
        /// is simply absent from LoadDlls.
        /// </summary>
        public static void LoadPlatingDlls()
        {
            LoadDlls.Clear();

            foreach (PlatingDllCfg c in Dlls)
            {
                if (c.Load == false)
                    continue;

                try
                {
                    PlatingDllData dll = new PlatingDllData(c);
                    // The manager class is then looked up by its full type name; a null result is
                    // turned into an explicit exception.
                    dll.Ass = Assembly.LoadFrom(c.DllName);

                    dll.MgrType = dll.Ass.GetType(c.MgrClass);
                    if (dll.MgrType == null)
                        throw new Exception(string.Format("Not find class[{0}]in dll[{1}]", c.MgrClass, c.DllName));

                    // The manager must have a public parameterless constructor; otherwise
                    // GetConstructor returns null and the Invoke call throws, which the catch
                    // below logs.
                    dll.MgrObj = dll.MgrType.GetConstructor(Type.EmptyTypes).Invoke(new object[] { });

                    // If the manager type has a public property named Instance, the new object is
                    // stored in it, so other code can reach the manager through that property.
                    PropertyInfo pinfo = dll.MgrType.GetProperty("Instance");
                    if (pinfo != null)
                        pinfo.SetValue(dll.MgrObj, dll.MgrObj, null);

                    if (!string.IsNullOrEmpty(c.Init))
                    {
                        // The init method is found by name among public methods and is invoked
                        // with no arguments on the manager instance.
                        MethodInfo mi = dll.MgrType.GetMethod(c.Init);
                        if (mi == null)
                            throw new Exception(string.Format("Dll[{0}]class[{1}]no method[{2}]", c.DllName, c.MgrClass, c.Init));

                        mi.Invoke(dll.MgrObj, new object[] { });
                    }

                    // The DLL is recorded only after every step above has succeeded.
                    LoadDlls[c.DllID] = dll;
                }
                catch (Exception ec)
                {
                    logger.Error(ec.ToString());
                }
            }
        }
    }
}
