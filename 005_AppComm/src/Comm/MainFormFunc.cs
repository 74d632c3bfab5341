/*
 * Runs menu and toolbar functions of a WinForms main window from configuration entries. Init has
 * to be called first. It stores the logger, the host form, the panel that hosts embedded forms,
 * and the assembly used when an entry names no plugin DLL. DoActionByName and DoAction choose the
 * acting user, sometimes after a login check, and then call the handler registered in MenuActions
 * under the entry's Action. The three ActionShow methods create the entry's form type by
 * reflection. They show it as a modal dialog, as a cached free window, or as a cached form docked
 * in the main panel, and Uninit closes every cached form and empties both caches.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using ClientUtil.Comm;
using ClientUtil.LogUtil;
using AppComm.Config;
using AppComm.Frm;

namespace AppComm.Comm
{
    /// <summary>
    /// 主菜单功能处理
    /// </summary>
    public delegate void MainMenuEventHandler(MenuFuncConfig cfg, DictionaryEx<string, object> args);

    /// <summary>
    /// All members are static, so the form caches and the current inner form are shared by the
    /// whole process.
    /// </summary>
    public class MainFormFunc
    {
        /// <summary>
        /// Assigned in Init; every logging call in this class goes through it.
        /// </summary>
        private static PlatingLog logger;
        /// <summary>
        /// Fallback assembly used to create forms when a config entry has an empty DllID or its DLL
        /// lookup yields null.
        /// </summary>
        private static Assembly MainAssembly;
        /// <summary>
        /// Container into which ActionShowInnerForm docks the current inner form.
        /// </summary>
        private static Panel pnlMain;
        private static Form AppForm;
        /// <summary>
        /// Must be assigned before InitMainToolbar runs, since it is queried for the image of every
        /// shown button.
        /// </summary>
        public static System.Resources.ResourceManager MainResource;
        public static void Init(Form frmMain, Panel pnl, Assembly assembly)
        {
            MainFormFunc.logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "MainFormFunc");
            MainFormFunc.AppForm = frmMain;
            MainFormFunc.pnlMain = pnl;
            MainFormFunc.MainAssembly = assembly;
        }

        /// <summary>
        /// Maps a config Action name to its handler; DoAction looks up cfg.Action here, and a null
        /// entry makes the call do nothing.
        /// </summary>
        public static DictionaryEx<string, MainMenuEventHandler> MenuActions = new DictionaryEx<string, MainMenuEventHandler>();
        /// <summary>
        /// 执行主菜单功能
        /// </summary>
        public static void DoActionByName(string actionname, DictionaryEx<string, object> args)
        {
            // If the lookup yields null, the call ends without doing anything.
            MenuFuncConfig cfg = MenuConfig.Functions[actionname];
            if (cfg == null)
                return;
            DoAction(cfg, args);
        }

        public static void DoAction(MenuFuncConfig cfg, DictionaryEx<string, object> args)
        {
            // Handlers always receive a non-null dictionary, because the user entry is written
            // into it below.
            if (args == null)
                args = new DictionaryEx<string, object>();
            // Variables is reset on every run, so values left by an earlier run of the same entry
            // do not carry over.
            cfg.Variables.Clear();
            // Entries that require a check show a top-most login dialog for ExecAuth. If the check
            // fails nothing runs; if it passes, the user who passed it acts instead of the
            // logged-in user.
            if (cfg.CheckExec)
            {
                WndLogin frmLogin = new WndLogin();
                frmLogin.TopMost = true;
                if (!frmLogin.DoCheckAuth(cfg.ExecAuth, cfg.Desc))
                    return;
                args["user"] = UserConfig.LastCheckUser;
            }
            else
            {
                args["user"] = UserConfig.CurrrUser;
            }
            // The handler receives the same cfg and the args, which now hold the user.
            MainMenuEventHandler handler = MenuActions[cfg.Action];
            if (handler != null)
            {
                handler(cfg, args);
            }
        }

        /// <summary>
        /// Shows the entry's form modally; a new instance is created on each call and nothing is
        /// cached.
        /// </summary>
        public static void ActionShowDlgForm(MenuFuncConfig cfg, DictionaryEx<string, object> args)
        {
            if (cfg == null)
                return;
            Form frm = null;
            try
            {
                // A non-empty DllID selects a loaded plugin assembly; otherwise, or if that lookup
                // gives null, the main assembly is used.
                var dll = string.IsNullOrEmpty(cfg.DllID) ? null : MenuConfig.LoadDlls[cfg.DllID];
                var ass = dll == null ? MainAssembly : dll.Ass;
                // CreateInstance needs a full type name with a public parameterless constructor. A
                // null result, from a missing type or a type that is not a Form, shows an error
                // and stops.
                frm = ass.CreateInstance(cfg.FormType) as Form;
                if (frm == null)
                {
                    MessageBox.Show(string.Format("创建窗口失败，类型：{0}", cfg.FormType));
                    return;
                }
                frm.Font = new System.Drawing.Font("宋体", SysConfig.DefaultFontSize);
                // Relies on args holding user, as DoAction ensures. CurrUser is set only if the
                // form declares that property, and it receives the name string, not the user
                // object.
                var user = args["user"] as AppComm.Config.LoginUser;
                PropertyInfo p;
                p = frm.GetType().GetProperty("CurrUser");
                if (p != null && user != null)
                    p.SetValue(frm, user.GetName(), null);
                // OnMoveFront and IsFront are optional members found by name; a failure in them is
                // logged but does not stop the form from being shown.
                MethodInfo method = frm.GetType().GetMethod("OnMoveFront");
                try
                {
                    if (method != null)
                        method.Invoke(frm, new object[] { });
                    p = frm.GetType().GetProperty("IsFront");
                    if (p != null)
                        p.SetValue(frm, true, null);
                }
                catch (Exception e)
                {
                    logger.Debug(e.ToString());
                }
                // A form's own ShowForm, called with the form, the entry and the args, replaces
                // the default display. ShowDialog blocks until the dialog closes, so all setup has
                // to come before it.
                method = frm.GetType().GetMethod("ShowForm");
                if (method != null)
                    method.Invoke(frm, new object[] { frm, cfg, args });
                else
                    frm.ShowDialog();//必须放最后
            }
            catch (Exception e)
            {
                // Any failure while creating or showing closes the form, if one exists, and is
                // only logged.
                if (frm != null)
                    frm.Close();
                logger.Debug(e.ToString());
            }
        }

        /// <summary>
        /// Shows a non-modal window and keeps at most one instance per entry Name in
        /// _AllNormalForms.
        /// </summary>
        public static void ActionShowNormalForm(MenuFuncConfig cfg, DictionaryEx<string, object> args)
        {
            if (cfg == null)
                return;
            Form frm = null;
            try
            {
                // A cached instance is reused: a minimized one is restored, otherwise it is
                // brought to the front, and neither the hooks nor ShowForm run again.
                frm = _AllNormalForms[cfg.Name];
                if (null == frm)
                {
                    var dll = string.IsNullOrEmpty(cfg.DllID) ? null : MenuConfig.LoadDlls[cfg.DllID];
                    var ass = dll == null ? MainAssembly : dll.Ass;
                    frm = ass.CreateInstance(cfg.FormType) as Form;
                    if (frm == null)
                    {
                        MessageBox.Show(string.Format("创建窗口失败，类型：{0}", cfg.FormType));
                        return;
                    }
                    frm.Font = new System.Drawing.Font("宋体", SysConfig.DefaultFontSize);
                    // The form is cached before it is shown. Tag holds the entry so that
                    // Normal_FormClosed can find the cache key when the window closes.
                    _AllNormalForms[cfg.Name] = frm;

                    frm.Tag = cfg;
                    frm.FormClosed += new FormClosedEventHandler(Normal_FormClosed);

                    var user = args["user"] as AppComm.Config.LoginUser;
                    PropertyInfo p;
                    p = frm.GetType().GetProperty("CurrUser");
                    if (p != null && user != null)
                        p.SetValue(frm, user.GetName(), null);
                    MethodInfo method = frm.GetType().GetMethod("OnMoveFront");
                    try
                    {
                        if (method != null)
                            method.Invoke(frm, new object[] { });
                        p = frm.GetType().GetProperty("IsFront");
                        if (p != null)
                            p.SetValue(frm, true, null);
                    }
                    catch (Exception e)
                    {
                        logger.Debug(e.ToString());
                    }
                    // Unlike the dialog path, Show returns at once and leaves the window open.
                    method = frm.GetType().GetMethod("ShowForm");
                    if (method != null)
                        method.Invoke(frm, new object[] { frm, cfg, args });
                    else
                        frm.Show();
                }
                else
                {
                    if (frm.WindowState == FormWindowState.Minimized)
                        frm.WindowState = FormWindowState.Normal;
                    else
                        frm.BringToFront();
                }
            }
            catch (Exception e)
            {
                logger.Debug(e.ToString());
            }
        }

        /// <summary>
        /// The inner form now docked in pnlMain, or null before the first inner form is shown.
        /// </summary>
        private static Form _currForm = null;
        public static Form CurrForm
        {
            get
            {
                return _currForm;
            }
        }
        /// <summary>
        /// Inner forms keyed by entry Name. They are only hidden when another one is shown, so each
        /// keeps its state until Uninit.
        /// </summary>
        private static DictionaryEx<string, Form> _AllInnerForms = new DictionaryEx<string, Form>();
        /// <summary>
        /// Open free windows keyed by entry Name; an entry leaves this cache through
        /// Normal_FormClosed when its window closes.
        /// </summary>
        private static DictionaryEx<string, Form> _AllNormalForms = new DictionaryEx<string, Form>();
        /// <summary>
        /// Creates or reuses the entry's form and makes it the only form in pnlMain.
        /// </summary>
        public static void ActionShowInnerForm(MenuFuncConfig cfg, DictionaryEx<string, object> args)
        {
            var frm = _AllInnerForms[cfg.Name];
            if (null == frm)
            {
                var dll = string.IsNullOrEmpty(cfg.DllID) ? null : MenuConfig.LoadDlls[cfg.DllID];
                var ass = dll == null ? MainAssembly : dll.Ass;
                frm = ass.CreateInstance(cfg.FormType) as Form;
                if (frm == null)
                {
                    MessageBox.Show(string.Format("创建窗口失败，类型：{0}", cfg.FormType));
                    return;
                }
                frm.Font = new System.Drawing.Font("宋体", SysConfig.DefaultFontSize);
                _AllInnerForms[cfg.Name] = frm;
            }
            // Asking for the form already shown does nothing, so its hooks are not run twice.
            if (_currForm == frm)
                return;
            // The outgoing form gets OnMoveBack and IsFront false. It is then hidden and taken out
            // of the panel, but it stays cached.
            if (_currForm != null)
            {
                try
                {
                    MethodInfo method = _currForm.GetType().GetMethod("OnMoveBack");
                    if (method != null)
                        method.Invoke(_currForm, new object[] { });
                    PropertyInfo p = _currForm.GetType().GetProperty("IsFront");
                    if (p != null)
                        p.SetValue(_currForm, false, null);
                }
                catch (Exception e)
                {
                    logger.Debug(e.ToString());
                }
                _currForm.Hide();
                pnlMain.Controls.Remove(_currForm);
            }
            _currForm = frm;
            // A Form must stop being top-level before it can be added to another control's
            // Controls. Without a border and docked Fill, it covers the whole panel.
            frm.FormBorderStyle = FormBorderStyle.None;
            frm.TopLevel = false;
            pnlMain.Controls.Add(frm);
            frm.Dock = DockStyle.Fill;
            // Unlike the reuse path in ActionShowNormalForm, CurrUser, OnMoveFront and ShowForm
            // run every time an inner form is brought back, so a changed user is picked up.
            var user = args["user"] as AppComm.Config.LoginUser;
            PropertyInfo p2;
            p2 = frm.GetType().GetProperty("CurrUser");
            if (p2 != null && user != null)
                p2.SetValue(frm, user.GetName(), null);
            MethodInfo method2 = _currForm.GetType().GetMethod("OnMoveFront");
            try
            {
                if (method2 != null)
                    method2.Invoke(_currForm, new object[] { });
                p2 = _currForm.GetType().GetProperty("IsFront");
                if (p2 != null)
                    p2.SetValue(_currForm, true, null);
            }
            catch (Exception e)
            {
                logger.Debug(e.ToString());
            }
            try
            {
                // ShowForm or Show runs after the form has been added to the panel, so the form
                // appears inside it.
                method2 = frm.GetType().GetMethod("ShowForm");
                if (method2 != null)
                    method2.Invoke(frm, new object[] { frm, cfg, args });
                else
                    frm.Show();
            }
            catch (Exception e)
            {
                logger.Debug(e.ToString());
            }
        }

        /// <summary>
        /// Handles FormClosed for normal forms; a form without a MenuFuncConfig Tag is ignored.
        /// Removing the key lets the next ActionShowNormalForm create a fresh instance.
        /// </summary>
        private static void Normal_FormClosed(object sender, FormClosedEventArgs e)
        {
            var frm = sender as Form;
            var cfg = frm == null ? null : frm.Tag as MenuFuncConfig;
            if (cfg == null)
                return;
            _AllNormalForms.Remove(cfg.Name);
        }

        /// <summary>
        /// Shuts down both caches: forms whose IsFront is true get OnMoveBack before closing.
        /// Failures are swallowed so the remaining forms are still handled.
        /// </summary>
        public static void Uninit()
        {
            try
            {
                foreach (var s in _AllInnerForms.Values)
                {
                    var frm = s;
                    try
                    {
                        var p = frm.GetType().GetProperty("IsFront");
                        if (p != null)
                        {
                            // IsFront must be a bool property; any other type makes the cast
                            // throw, which is logged, and the form is still closed.
                            bool isFront = (bool)p.GetValue(frm, null);
                            if (isFront)
                            {
                                MethodInfo method = frm.GetType().GetMethod("OnMoveBack");
                                if (method != null)
                                    method.Invoke(frm, new object[] { });
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        logger.Debug(e.ToString());
                    }
                    try
                    {
                        frm.Close();
                    }
                    catch { }
                }
            }
            catch { }
            _AllInnerForms.Clear();
            try
            {
                // The normal forms are copied first because Close raises Normal_FormClosed, which
                // removes entries from _AllNormalForms while the loop runs.
                foreach (var s in new List<Form>(_AllNormalForms.Values))
                {
                    var frm = s;
                    try
                    {
                        var p = frm.GetType().GetProperty("IsFront");
                        if (p != null)
                        {
                            bool isFront = (bool)p.GetValue(frm, null);
                            if (isFront)
                            {
                                MethodInfo method = frm.GetType().GetMethod("OnMoveBack");
                                if (method != null)
                                    method.Invoke(frm, new object[] { });
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        logger.Debug(e.ToString());
                    }
                    try
                    {
                        frm.Close();
                    }
                    catch { }
                }
            }
            catch { }
            _AllNormalForms.Clear();
        }

        /// <summary>
        /// Rebuilds the menu bar from MenuConfig.Menus. Each item's Tag holds its Function, and
        /// every item shares evtHandler for clicks.
        /// </summary>
        public static void InitMainMenu(MenuStrip mainMenu, List<MenuConfig.PlatingRootMenuCfg> Menus, EventHandler evtHandler)
        {
            mainMenu.Items.Clear();
            foreach (MenuConfig.PlatingRootMenuCfg mc in MenuConfig.Menus)
            {
                // A root menu is added only if it has at least one shown item that is not a
                // separator; a root holding only separators or hidden items is left out.
                bool flag = false;
                foreach (MenuConfig.PlatingMenuItemCfg smc in mc.Items)
                {
                    if (!smc.IsSeparator && smc.IsShow)
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    continue;
                ToolStripMenuItem menu = new ToolStripMenuItem();
                menu.Text = mc.Name;
                mainMenu.Items.Add(menu);
                foreach (MenuConfig.PlatingMenuItemCfg smc in mc.Items)
                {
                    // Hidden items, separators included, are skipped; a shown separator becomes a
                    // ToolStripSeparator.
                    if (!smc.IsShow)
                        continue;
                    if (smc.IsSeparator)
                    {
                        ToolStripSeparator separator = new ToolStripSeparator();
                        menu.DropDownItems.Add(separator);
                    }
                    else
                    {
                        ToolStripMenuItem mit = new ToolStripMenuItem();
                        mit.Text = smc.Name;
                        mit.Tag = smc.Function;
                        mit.Click += evtHandler;
                        menu.DropDownItems.Add(mit);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the toolbar in list order, using the same IsShow and IsSeparator rules as the
        /// menu.
        /// </summary>
        public static void InitMainToolbar(ToolStrip mainToolbar, List<MenuConfig.PlatingToolbtnItemCfg> ToolBtnCfgs, EventHandler evtHandler)
        {
            mainToolbar.Items.Clear();
            foreach (MenuConfig.PlatingToolbtnItemCfg btn in ToolBtnCfgs)
            {
                if (!btn.IsShow)
                    continue;
                if (btn.IsSeparator)
                {
                    ToolStripSeparator separator = new ToolStripSeparator();
                    mainToolbar.Items.Add(separator);
                }
                else
                {
                    ToolStripButton button = new ToolStripButton();
                    button.Text = btn.Name;
                    button.Tag = btn.Function;
                    button.TextImageRelation = TextImageRelation.ImageAboveText;
                    button.ImageScaling = ToolStripItemImageScaling.None;

                    // The image name is looked up in MainResource first, then in the theme. A
                    // result that is not an Image leaves the button without an image.
                    object obj = MainResource.GetObject(btn.Image);
                    if (null == obj)
                        obj = Display.ThemeMgr.GetImageFile(btn.Image);//加载皮肤中定义的图标
                    if (obj != null)
                        button.Image = obj as System.Drawing.Image;
                    button.Click += evtHandler;
                    mainToolbar.Items.Add(button);
                }
            }
        }

        /// <summary>
        /// 打开HTML页面
        /// </summary>
        /// <param name="wb"></param>
        /// <param name="x_Names"></param>
        /// <param name="y_Values"></param>
        public static void ShowHTMLPage(WebBrowser wb, string name, string[] x_Names, double[] y_Values)
        {
            // Builds a chart option as a script object literal string and passes it as the only
            // argument to the page's testFunc, so the page must already be loaded. Example: name
            // "Out", x_Names {"A","B"} and y_Values {1, 2.5} give legend data ['Out'], category
            // data ["A","B"] and a line series with data [1,2.5].
            object[] paras = new object[1];
            string param = "{tooltip: {show: true},legend: {data:['" + name + "']},xAxis : [" +
                "{" +
                "        type : 'category'," +
                "        data : [";
            // Category names are joined with commas inside double quotes, while values are
            // inserted unquoted; the two arrays need not have the same length.
            for (int i = 0; i < x_Names.Length; i++)
            {
                if (i != 0)
                    param += ",";
                param += "\"" + x_Names[i] + "\"";
            }
            param += "]" +
                       "    }" +
                       "]," +
                       "yAxis : [" +
                         "{" +
                         "        type : 'value'" +
                         "    }" +
                         "]," +
                         "series : " +
                         "[" +
                         "{" +
                         "        \"name\":\"" + name + "\"," +
                         "        \"type\":\"line\"," +
                         "        \"data\":[";
            for (int i = 0; i < y_Values.Length; i++)
            {
                param += y_Values[i].ToString();
                if (i != y_Values.Length - 1)
                    param += ",";
            }
            param += "]" +
                    "    }" +
                    "]" +
                    "}";
            paras[0] = param;
            wb.Document.InvokeScript("testFunc", paras);
        }

        /// <summary>
        /// 验证操作权限
        /// </summary>
        /// <param name="parentfrm"></param>
        /// <param name="authid"></param>
        /// <param name="authname"></param>
        /// <returns></returns>
        public static bool CheckExecAuth(Form parentfrm, string authid, string authname)
        {
            // Returns the outcome of a top-most login dialog that checks one permission, given by
            // its id and name.
            WndLogin frmLogin = new WndLogin();
            frmLogin.TopMost = true;
            if (!frmLogin.DoCheckAuth(authid, authname))
            {
                return false;
            }
            return true;
        }

        public static bool CheckExecAuths(Form parentfrm, DictionaryEx<string, string> Auths)
        {
            // Same flow as CheckExecAuth, but a set of permissions is checked through DoCheckAuths
            // in one dialog.
            WndLogin frmLogin = new WndLogin();
            frmLogin.TopMost = true;
            if (!frmLogin.DoCheckAuths(Auths))
            {
                return false;
            }
            return true;
        }
    }
}
