/*
 * Runs the main window: the constructor shows a tip form, initializes data, licence and utility
 * managers, optionally requires a login, and logs the start. Load then builds the menu and toolbar
 * from MenuConfig, registers the built-in action handlers, loads plating DLLs and runs the default
 * action. Menu and toolbar clicks take a MenuFuncConfig from the item's Tag and dispatch it by
 * name through MainFormFunc.DoActionByName. A 200 ms timer refreshes the current inner form
 * through reflection, and on every fifth tick scrolls the help text and updates the PLC status.
 * Closing can be routed through the configured "exit" action, with HasCheckExit recording that
 * ActionExit ran.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using ClientUtil;
using ClientUtil.Comm;
using ClientUtil.LogUtil;
using AppData;
using AppComm.Config;
using AppComm.Frm;
using AppComm.Comm;
using AppComm.DB;

namespace ABSApp
{
    public partial class FormMain : Form
    {
        private PlatingLog logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "FormMain");

        /// <summary>
        /// Tip window shown during construction and again during Load; Load's finally closes it, so
        /// it cannot be shown after Load.
        /// </summary>
        private FormTip _frmtip = null;
        /// <summary>
        /// Set only by ActionExit; FormClosing runs a checked exit action and cancels the close
        /// while this stays false, and skips the check once it is true.
        /// </summary>
        private bool HasCheckExit = false;

        public FormMain()
        {
            InitializeComponent();
            DataMgr.AppForm = this;
            MainFormFunc.MainResource = global::ABSApp.Properties.Resources.ResourceManager;
            _frmtip = new FormTip();
            // Update paints the tip synchronously, because the UI thread blocks next; the sleep
            // keeps it visible for one second.
            _frmtip.Show(this);
            _frmtip.Update();
            System.Threading.Thread.Sleep(1000);
            string msg = null;
            // On failure the message is shown and the process ends with code 0 before any main
            // window appears.
            if (!DataMgr.Init(out msg))
            {
                MessageBox.Show(msg);
                System.Environment.Exit(0);
            }
            else
            {
                // The licence manager is initialized first because its key is passed to
                // UtilMgr.Init.
                LincenseMgr.Init();
                UtilMgr.Init(LincenseMgr.LincenseKey, "Platting");
                this.Text = SysConfig.MainTitle;
                // A configured size of zero or less keeps the default font.
                if (SysConfig.DefaultFontSize > 0)
                    this.Font = new System.Drawing.Font("宋体", SysConfig.DefaultFontSize);
                // Hidden rather than closed because FormMain_Load shows it again.
                _frmtip.Hide();
                if (MenuConfig.DoLogin)
                {
                    WndLogin frmLogin = new WndLogin();
                    // If DoLogin returns false, the tip is closed and the process exits without
                    // showing the main window.
                    if (!frmLogin.DoLogin())
                    {
                        _frmtip.Close();
                        System.Environment.Exit(0);
                        return;
                    }
                }
                LocalDB.SaveSysLog("系统启动", UserConfig.CurrrUser, string.Format("系统在[{0}]启动", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
            }
        }


        /// <summary>
        /// Order matters: menus and toolbar get their click handlers first, then action handlers
        /// are registered, DLLs loaded and MainFormFunc initialized with pnlMain before InitFinish
        /// is set. The timer is enabled last, so ticks never run before the help strings and PLC
        /// label are set. The finally closes the tip even when a step throws.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            try
            {
                _frmtip.Show();
                _frmtip.Update();
                System.Threading.Thread.Sleep(1000);
                MainFormFunc.InitMainMenu(menuMain, MenuConfig.Menus,  menu_Click);
                MainFormFunc.InitMainToolbar(tsMain, MenuConfig.ToolBtns, toolbtn_Click);
                RegisterDefaultActions();
                MenuConfig.LoadPlatingDlls();
                MainFormFunc.Init(this, pnlMain, Assembly.GetExecutingAssembly());
                DataMgr.InitFinish = true;
                // Unregistered builds show the automatic exit time in the status bar and in a
                // message box; registered ones show the licensed company.
                if (!PlatingLicence.HasLicence)
                {
                    this.laLicense.Text = "版本未注册，系统将在" + PlatingLicence.GetExitTime().ToString("HH:mm:ss") + "自动退出";
                    MessageBox.Show(this.laLicense.Text);
                }
                else
                {
                    this.laLicense.Text = string.Format("版权所有:{0}", SysConfig.LinceseCompany);
                }
                if (!string.IsNullOrEmpty(MenuConfig.DefaultAction))
                {
                    DictionaryEx<string, object> args = new DictionaryEx<string, object> {
                    };
                    MainFormFunc.DoActionByName(MenuConfig.DefaultAction, args);
                }
                // These two strings are measured and drawn by labelMain_Paint.
                this.MainHelpInfo1 = SysConfig.GetExtArg("company", "mainhelp", "helptitle");
                this.MainHelpInfo2 = SysConfig.GetExtArg("company", "mainhelp", "helpcontent");
                this.labelPLCParam.Text = AppData.Line.PLCMgr.PLC.GetPLCParam();
                this.tmMain.Enabled = true;
            }
            finally
            {
                _frmtip.Close();
            }
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (!HasCheckExit)
                {
                    // Only an exit entry with CheckExec set is run here; otherwise the close goes
                    // ahead directly.
                    var cfg = MenuConfig.Functions["exit"];
                    if (cfg != null && cfg.CheckExec)
                    {
                        MainFormFunc.DoAction(cfg, null);
                        // Running the action without reaching ActionExit leaves the flag false, so
                        // the close is cancelled.
                        if (!HasCheckExit)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failing check is logged and closing continues with cleanup.
                if (this.logger != null) { this.logger.Debug(ex.ToString()); }
            }
            // Cleanup runs on every close that is not cancelled, in this order, with runtime form
            // state saved last.
            MainFormFunc.Uninit();
            DataMgr.Uninit();
            RuntimeFormMgr.Save();
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            LocalDB.SaveSysLog("系统退出", UserConfig.CurrrUser, string.Format("系统在[{0}]退出", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
            this.logger.Debug("**********************Sample App Exit*********************************");
        }

        /// <summary>
        /// Both click handlers dispatch the same way: the item's Tag supplies the MenuFuncConfig,
        /// whose Name selects the action, with an empty argument dictionary.
        /// </summary>
        private void toolbtn_Click(object sender, EventArgs e)
        {
            MenuFuncConfig mfg = (sender as ToolStripButton).Tag as MenuFuncConfig;
            DictionaryEx<string, object> args = new DictionaryEx<string, object> { };
            MainFormFunc.DoActionByName(mfg.Name, args);
        }

        private void menu_Click(object sender, EventArgs e)
        {
            MenuFuncConfig mfg = (sender as ToolStripMenuItem).Tag as MenuFuncConfig;
            DictionaryEx<string, object> args = new DictionaryEx<string, object> { };
            MainFormFunc.DoActionByName(mfg.Name, args);
        }

        /// <summary>
        /// Entries are assigned by key, so registering the same name again replaces the earlier
        /// handler.
        /// </summary>
        private void RegisterDefaultActions()
        {
            MainFormFunc.MenuActions["changuser"] = ActionLogin;
            MainFormFunc.MenuActions["command"] = ActionCommand;
            MainFormFunc.MenuActions["logoff"] = ActionLogoff;
            MainFormFunc.MenuActions["exit"] = ActionExit;            
            MainFormFunc.MenuActions["showform"] = MainFormFunc.ActionShowInnerForm;
            MainFormFunc.MenuActions["showdlgform"] = MainFormFunc.ActionShowDlgForm;
            MainFormFunc.MenuActions["shownormalform"] = MainFormFunc.ActionShowNormalForm;
        }

        /// <summary>
        /// Starts whatever the action's "param" argument names, through Process.Start.
        /// </summary>
        private void ActionCommand(MenuFuncConfig cfg, DictionaryEx<string, object> args)
        {
            System.Diagnostics.Process.Start(cfg.CfgArgs["param"]);
        }

        /// <summary>
        /// A successful login reruns the default action with the caller's args; a failed one
        /// changes nothing further.
        /// </summary>
        private void ActionLogin(MenuFuncConfig cfg, DictionaryEx<string, object> args)
        {
            WndLogin frmLogin = new WndLogin();
            if (!frmLogin.DoLogin())
            {
                return;
            }
            if (!string.IsNullOrEmpty(MenuConfig.DefaultAction))
            {
                MainFormFunc.DoActionByName(MenuConfig.DefaultAction, args);
            }
        }

        private void ActionLogoff(MenuFuncConfig cfg, DictionaryEx<string, object> args)
        {
            // No-op when nobody is logged in; otherwise the user is cleared and the default action
            // rerun.
            if (null == UserConfig.CurrrUser)
                return;
            UserConfig.CurrrUser = null;
            if (!string.IsNullOrEmpty(MenuConfig.DefaultAction))
            {
                MainFormFunc.DoActionByName(MenuConfig.DefaultAction, args);
            }
        }

        private void ActionExit(MenuFuncConfig cfg, DictionaryEx<string, object> args)
        {
            // Set before Close so that FormClosing sees it and skips the exit check.
            HasCheckExit = true;
            this.Close();
        }

        #region help area

        private string MainHelpInfo1;
        private string MainHelpInfo2;

        /// <summary>
        /// helpLeft is the scroll offset in pixels, advanced by RefreshState; the widths are filled
        /// in on the first paint.
        /// </summary>
        int helpLeft;
        int helpWidth1; int helpWidth2;
        Font helpFont = new System.Drawing.Font("宋体", 13F, System.Drawing.FontStyle.Bold);
        /// <summary>
        /// Cycles 0, 1, 2 in RefreshState; the second help line changes colour when it is 0.
        /// </summary>
        int helpinterval = 0;
        System.Drawing.Color help2Color = Color.Red;

        private void labelMain_Paint(object sender, PaintEventArgs e)
        {
            // Measured lazily because MeasureString needs the Graphics of a paint; while
            // helpWidth1 stays 0, measuring repeats on each paint.
            if (helpWidth1 == 0)
            {
                SizeF sz = e.Graphics.MeasureString(MainHelpInfo1, helpFont);
                SizeF sz2 = e.Graphics.MeasureString(MainHelpInfo2, helpFont);
                helpWidth1 = (int)sz.Width;
                helpWidth2 = (int)sz2.Width;
            }
            e.Graphics.DrawString(MainHelpInfo1, helpFont, new System.Drawing.SolidBrush(Color.Blue), new PointF(helpLeft, 0));
            // Red and green alternate on paints where helpinterval is 0, which RefreshState sets
            // on every third call.
            if (helpinterval == 0)
            {
                if (help2Color == Color.Red)
                    help2Color = Color.Green;
                else help2Color = Color.Red;
            }
            // Drawn right after the first text so both scroll as one line.
            e.Graphics.DrawString(MainHelpInfo2, helpFont, new System.Drawing.SolidBrush(help2Color), new PointF(helpLeft + helpWidth1, 0));

        }

        #endregion help area

        #region state area

        private int _refreshinterval = 0;
        private bool oldConnected = false;

        /// <summary>
        /// Each 200 ms tick calls a public RefreshForm on the current inner form if it has one,
        /// skipping it when that form has an IsFront property that returns false. Exceptions,
        /// including a non-bool IsFront failing the cast, are logged, and the timer keeps running.
        /// </summary>
        private void tmMain_Tick(object sender, EventArgs e)
        {
            try
            {
                if (MainFormFunc.CurrForm != null)
                {
                    MethodInfo refreshMethod = MainFormFunc.CurrForm.GetType().GetMethod("RefreshForm");
                    if (refreshMethod != null)
                    {
                        bool isFront = true;
                        PropertyInfo isFrontProperty = MainFormFunc.CurrForm.GetType().GetProperty("IsFront");
                        if (isFrontProperty != null) isFront = (bool)isFrontProperty.GetValue(MainFormFunc.CurrForm, null);
                        if (isFront) refreshMethod.Invoke(MainFormFunc.CurrForm, new object[] { });
                    }
                }
                // Ticks 1 to 4 only count; the fifth resets to 0 and calls RefreshState, about
                // once per second.
                _refreshinterval++;
                if (_refreshinterval >= 5)
                {
                    _refreshinterval = 0;
                    RefreshState();
                }
            }
            catch (Exception ex)
            {
                this.logger.Debug(ex.ToString());
            }
        }


        /// <summary>
        /// interval counts RefreshState calls while disconnected; img1 picks which of the two
        /// disconnect images is shown.
        /// </summary>
        int interval = 0;

        bool img1 = true;
        bool isfirst = true;

        private void RefreshState()
        {
            helpinterval++;
            if (helpinterval >= 3) helpinterval = 0;
            // Scrolls 2 px per call and wraps once both texts would reach the label's right edge;
            // with a width of 400 and text widths 150 and 200, helpLeft returns to 0 when it
            // reaches 50.
            helpLeft += 2;
            if (helpLeft + helpWidth1 + helpWidth2 >= labelMain.Width) helpLeft = 0;
            // Having no PLC object counts as disconnected.
            bool connected = AppData.Line.PLCMgr.PLC != null && AppData.Line.PLCMgr.PLC.Connected;
            // isfirst forces the label to be set on the first call, because oldConnected already
            // starts out equal to a disconnected state.
            if (isfirst || oldConnected != connected)
            {
                isfirst = false;
                oldConnected = connected;
                if (connected)
                {
                    labelStatus.Image = global::ABSApp.Properties.Resources.connected_s;
                    labelStatus.ForeColor = Color.Green;
                    labelStatus.Text = "PLC已连接";
                }
                else
                {
                    labelStatus.Image = global::ABSApp.Properties.Resources.disconnect1_s;
                    // Entering the disconnected state resets the blink so it starts from the first
                    // image.
                    img1 = true;
                    interval = 0;
                    labelStatus.ForeColor = Color.Red;
                    labelStatus.Text = "PLC断连";
                }
            }
            // interval is not reset while disconnected: the first call raises it to 1, and from
            // the second call on, the image toggles on every call.
            if (!oldConnected)
            {
                interval++;
                if (interval >= 2)
                {
                    img1 = !img1;
                    labelStatus.Image = img1 ? global::ABSApp.Properties.Resources.disconnect1_s : global::ABSApp.Properties.Resources.disconnect2_s;
                }
            }
            // Repainting the strip also repaints labelMain, which draws the help text at the new
            // offset.
            this.statusMain.Refresh();
        }

        #endregion

    }
}
