/*
 * Runs the production-line monitor. The first Load reads Cfg\MonitorConfig.xml, applies its theme
 * and builds a SampleImageLayout inside the docked pnlMonitor, then attaches the double-click
 * callback and the context menu. RefreshForm turns each tank's data (variables, bar status,
 * trolley, alarms) into state strings on layout items and sub-items, then redraws. The
 * double-click and the context menu handlers both find a tank from the layout item's "tankid"
 * argument through LineMgr. They then either ask the main form to run its "load" action or open a
 * FormTankDetail. RefreshForm relies on Load having built imglayout first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using ClientUtil.LogUtil;
using AppData.Config;
using ClientUtil.Comm;
using AppComm.Display;
using AppData.Line;

namespace AppForm.Line
{
    public partial class FormMonitor : Form
    {
        public FormMonitor()
        {
            InitializeComponent();
            // The logger must exist before Load runs, because Load's catch block writes the
            // failure to it before rethrowing.
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG,"FormMonitor");

        }

        private bool _isFront;

        public bool IsFront
        {
            get { return _isFront; }
            set { _isFront = value; }
        }
        private PlatingLog logger;
        private SampleImageLayout imglayout;
        private Dictionary<MainWndAreaConfig.DataItem, object> LeftBottomCtls = new Dictionary<MainWndAreaConfig.DataItem, object>();
        /// <summary>
        /// A single detail window reused by menuFiebarData_Click. Its FormClosed handler sets this
        /// back to null, so the next click creates a new window.
        /// </summary>
        private FormTankDetail frmTankDtl;
        private void FormMonitor_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void FormMonitor_Load(object sender, EventArgs e)
        {
            // Load runs again each time the form is shown again (under Mono), and the monitor keeps
            // the layout built the first time.
            if (imglayout != null)
                return;
            try
            {
                // The path is built from the application base directory rather than the working
                // directory, so the file is found wherever the process was started from.
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Cfg\MonitorConfig.xml");
                XmlDocument doc = new XmlDocument();
                doc.Load(file);

                // If the root is not /config, xmlNode is null and the next use throws. The catch
                // below turns that into the wrapped exception.
                XmlNode xmlNode = doc.SelectSingleNode("/config");
                AppComm.Display.LayoutInit.InitVCPTheme(doc);

                AppComm.Display.ImageLayoutConfig iconfig = AppComm.Display.LayoutInit.ReadImageLayoutConfig(xmlNode.SelectSingleNode("imagelayout"));
                imglayout = new SampleImageLayout(this.pnlMonitor, iconfig);
                imglayout.Init();
                imglayout.OnDBClickImageItem = DBClickImageItem;
                // The callback and menu are attached only after Init, so the layout is fully built
                // before either can be used.
                imglayout.CtxMenu = this.ctxMenu;

            }
            catch (Exception ex)
            {

                logger.Debug(ex.ToString());
                // The full exception goes to the debug log. The caller gets only its message,
                // wrapped in a new exception.
                throw new Exception(string.Format("读取产线布局配置文件失败:{0}", ex.Message));
            }


        }

        /// <summary>
        /// A tank with no bar is handed to the main form's "load" action, keyed "tank". A tank with
        /// a bar opens a new detail window each time; the shared frmTankDtl is not used here.
        /// </summary>
        public void DBClickImageItem(object sender, ImageLayoutItem item)
        {

            String tankIdText = item.Config.Args["tankid"];
            int tankId;
            // For example, "12" selects tank 12, while "" or "A3" makes the double-click do
            // nothing.
            if (!int.TryParse(tankIdText, out tankId)) return;
            TankData td = LineMgr.GetTank(tankId);
            if (td == null) return;
            if (td.Fiebar == null)
            {
                DictionaryEx<String, Object> args = new DictionaryEx<String, Object>();
                args["tank"] = td;
                AppComm.Comm.MainFormFunc.DoActionByName("load", args);

            }
            else
            {
                //弹出钯缸详细界面
                FormTankDetail fTankDtl = new FormTankDetail();
                fTankDtl.ShowForm(td);
            }
        }
 
 
        private void FormMonitor_SizeChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The order matters: item states are updated first, then the layout refreshes, and the
        /// panel repaints last so it shows the new states.
        /// </summary>
        public void RefreshForm()
        {
            this.RefreshImgItems();
            imglayout.Refresh();
            this.pnlMonitor.Refresh();

        }
        /// <summary>
        /// Checks its sources in order. A fixed "text" argument wins. Otherwise data="var" reads a
        /// global variable and data="device" reads a device property. Any other value, or a null
        /// result, gives "".
        /// </summary>
        public string GetShapeText(ShapeItem shape)
        {
            string txt = shape.Args["text"];
            if (!string.IsNullOrEmpty(txt)) return txt;
            string datatype = shape.Args["data"];
            object val  ;
            if (datatype == "var")
            {
                val = GloableVars.GetVariable(shape.Args["varname"]);

                return val == null ? "" : val.ToString();
            }
            else if (datatype == "device")
            {
                int index;
                // If parsing fails, index stays 0, so a missing or malformed index reads device 0.
                int.TryParse(shape.Args["index"],out index);
                val = GridConfig.GetDevProperty(shape.Args["devtype"],index,shape.Args["property"]);
                return val == null ? "" : val.ToString();
            }
            else return "";
        }
        private void RefreshImgItems()
        {
            foreach (ShapeItem shape in imglayout.Config.Shapes)
            {
                shape.Text = GetShapeText(shape);
            }
            foreach (ImageLayoutItem item in imglayout.LayoutItems )
            {
                string tankIdText = item.Config.Args["tankid"];
                int tankid;
                // Items without a numeric tankid are skipped and keep whatever state they had.
                if(String.IsNullOrEmpty(tankIdText)||!int.TryParse(tankIdText,out tankid)) continue;
                TankData td = LineMgr.GetTank(tankid);
                if (td == null)
                {

                    continue;
                }
                FiebarData fd = td.Fiebar;
               
                // Every tank variable is copied onto the item before its state is set.
                foreach (string var in td.GetVarNames())
                {
                    item.SetVariable(var, td.GetVariable(var));
                }
                // EmptyBar maps to "emptyfiebar" and NullBar to "nullfiebar". Any other status
                // maps to "fiebar", and no bar at all maps to "ok".
                if (fd != null)
                {
                  if (fd.Status == FiebarStats.EmptyBar)
                    {
                        item.State = "emptyfiebar";
                    }
                  else if(fd.Status == FiebarStats.NullBar)
                    {
                      item.State = "nullfiebar";
                    }
                    else item.State = "fiebar";
                }else item.State ="ok";


                // Both sub-item lookups are null-checked, so a layout item may leave out either
                // sub-item.
                ImageLayoutItem.SubItem sub = item.SubItemDict["trolley"];
                ImageLayoutItem.SubItem sub2 = item.SubItemDict["trolleystatus"];
                if (td.Trolley != null)
                {
                    if (sub != null)
                    {
                        // An error outranks a carried bar: a trolley that has an error and also
                        // holds a bar shows "err".
                        if (td.Trolley.HasError) sub.State = "err";
                        else if (td.Trolley.Fiebar != null) sub.State = "fiebar";
                        else sub.State = "ok";
                    }
                    if (sub2 != null)
                    {

                        if (td.Trolley.CurrAction == AppData.Dev.TrolleyAction.Auto) sub2.State = "auto";
                        else if (td.Trolley.CurrAction == AppData.Dev.TrolleyAction.Manual) sub2.State = "manual";
                        else if (td.Trolley.CurrAction == AppData.Dev.TrolleyAction.Error) sub2.State = "err";
                        else sub2.State = "";

                    }

                }
                else
                {
                    // With no trolley, both sub-items are cleared so no stale state stays on
                    // screen.
                    if (sub != null) sub.State = "";
                    if (sub2 != null) sub2.State = "";
                }

                // Up gives "up" and Down gives "down". Auto, Manual, Error and any other action
                // leave this sub-item blank.
                sub = item.SubItemDict["trolleyaction"];
                if (sub != null)
                {
                    if (td.Trolley != null)
                        sub.State = td.Trolley.CurrAction == AppData.Dev.TrolleyAction.Up ? "up" : (td.Trolley.CurrAction == AppData.Dev.TrolleyAction.Down ? "down" : "");
                    else sub.State = "";

                }
                sub = item.SubItemDict["alarm"];
                if (sub != null)
                {
                    // A serious error outranks an ordinary one, so a tank with both shows "err".
                    if (td.HasSeriousError) sub.State = "err";
                    else if (td.HasError) sub.State = "warning";
                    else sub.State = "";
                }
            }

        }
        /// <summary>
        /// 获取弹出事件发生时的钯槽
        /// </summary>
        /// <param name="menu"></param>
        /// <returns></returns>
        private TankData GetMenuTank(ContextMenuStrip menu)
        {
            // Expects menu.Tag to hold the ImageLayoutItem the menu opened on. Any other Tag, or a
            // tankid that is not numeric, gives null.
            ImageLayoutItem litem =  menu.Tag as ImageLayoutItem;
            if (litem == null) return null;
            string tankid =litem.Config.Args["tankid"];
            int id ;
            if(string.IsNullOrEmpty(tankid)|| !int.TryParse(tankid,out id)){
                return null;
            }
            return LineMgr.GetTank(id);
        }
     

        private void ctxMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TankData td = GetMenuTank(this.ctxMenu);
            // When no tank is found the menu still opens, keeping the texts and enabled states
            // left from its previous opening.
            if (td == null)return ;
            this.menuTankLoad.Text = string.Format("[{0}-{1}]投料", td.Index, td.Name);
            menuFiebarData.Enabled = td.Fiebar!=null;
            // td.Fiebar.FiebarNo is read only when Enabled is true, which is exactly when Fiebar
            // is not null.
            menuFiebarData.Text = menuFiebarData.Enabled ? string.Format("飞钯[{0}]详细资料", td.Fiebar.FiebarNo) : "飞钯资料";
            menuCurrData.Enabled = td.Fiebar!=null;
        }

        /// <summary>
        /// Runs the same "load" action as a double-click, but here it runs whether or not the tank
        /// already has a bar.
        /// </summary>
        private void menuTankLoad_Click(object sender, EventArgs e)
        {
            TankData td = GetMenuTank(this.ctxMenu);
            if (td == null)return ;
            DictionaryEx<String, Object> args = new DictionaryEx<String, Object>();
            args["tank"] = td;
           AppComm.Comm.MainFormFunc.DoActionByName("load", args);
        }

        private void menuFiebarData_Click(object sender, EventArgs e)
        {
            TankData td = GetMenuTank(this.ctxMenu);
            if (td == null)return ;
            // A window left open is reused and shown for the newly chosen tank, instead of
            // stacking extra windows.
            if (frmTankDtl == null)
            {
                frmTankDtl = new FormTankDetail();
                frmTankDtl.FormClosed += new FormClosedEventHandler(frmTankDtl_FormClosed);
            }
            frmTankDtl.ShowForm(td);
        }

        void frmTankDtl_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Dropping the reference lets the next menuFiebarData click build a new window.
            frmTankDtl = null;
        }

        private void menuCurrData_Click(object sender, EventArgs e)
        {
            TankData td = GetMenuTank(this.ctxMenu);
            if (td == null)return ;
            // Passing true as the second argument is the only difference from
            // menuTankDevice_Click, and each click opens a separate window.
            new FormTankDetail().ShowForm(td, true);
        }


        private void menuTankDevice_Click(object sender, EventArgs e)
        {
            TankData td = GetMenuTank(this.ctxMenu);
            if (td == null)return ;
            // The detail window heads with the tank's device readings (temperature, current).
            new FormTankDetail().ShowForm(td);
        }

        /// <summary>
        /// 底部状态窗口内容刷新
        /// </summary>
        /// <param name="ctlList"></param>
        private void ShowBottom(Dictionary<MainWndAreaConfig.DataItem, object> ctlList)
        {
            // Only items whose DataType is "var" reach the update. The control's type then decides
            // how text is applied: through Text for Label and TextBox, or through SetText followed
            // by ShowBitmap for PlatingLED.
            foreach (MainWndAreaConfig.DataItem item in ctlList.Keys)
            {
                string text="";
                if (item.DataType == "var")
                {

                }
                else
                {
                    continue;
                }

                object ctl = ctlList[item];
                if (ctl is Label) (ctl as Label).Text = text;
                else if (ctl is TextBox) (ctl as TextBox).Text = text;
                else if(ctl is PlatingLED )
                {
                    PlatingLED led=ctl as PlatingLED;
                    led.SetText(text);
                    led.ShowBitmap();
                }

            }


        }
    }
}
