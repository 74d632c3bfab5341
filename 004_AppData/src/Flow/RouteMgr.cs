/*
 * Holds the plating line's process configuration and its virtual line as shared static state. Init
 * opens the logs, binds the trolley command block, reads current levels, tank-order entries and
 * timing from RouteConfig.xml and routes from the config database, then builds and starts the
 * VirtualLine. ReadLevel must run before ReadRoute, because every step looks up its level in
 * StepLevels by number. CreateVirtualLine needs Block_Command already initialised. Each PLC data
 * cycle goes through ProcessRealtimeData, which refreshes the line and, only while trolley control
 * is on, moves fiebars and, in test mode, loads a test part automatically.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;

using ClientUtil.LogUtil;
using ClientUtil.Comm;
using AppComm.Comm;
using AppComm.DB;
using AppData.Comm;
using AppData.Line;
using AppData.Part;
using AppData.Config;

namespace AppData.Flow
{
    /// <summary>
    /// 线体制程配置管理
    /// </summary>
    public class RouteMgr
    {
        #region 字段
        private static PlatingLog logger;
        public static PlatingLog ErrLog;  //错误重试日志

        /// <summary>
        /// Routes in load order. They are rebuilt together with RouteCfgs, which keys the same
        /// objects by Code, so a repeated code keeps only the last route in the dictionary while
        /// both stay in this list.
        /// </summary>
        public static List<PlatingRoute> Routes = new List<PlatingRoute>();

        /// <summary>
        /// 工艺配置名称所对应的制程
        /// 方便快速获取挂点工艺流程对应的制程
        /// </summary>
        public static DictionaryEx<string, PlatingRoute> RouteCfgs = new DictionaryEx<string, PlatingRoute>();


        /// <summary>
        /// Current levels keyed by their level number; route steps and the two special levels below
        /// are resolved through this dictionary.
        /// </summary>
        public static DictionaryEx<int, StepLevel> StepLevels = new DictionaryEx<int, StepLevel>();
        /// <summary>
        /// The same level objects as StepLevels, sorted by ReadLevel into descending Level order.
        /// </summary>
        public static List<StepLevel> Levels = new List<StepLevel>();

        /// <summary>
        /// Entries from the tankorder section of RouteConfig.xml, in file order.
        /// </summary>
        public static List<TankOrderItem> TankOrders = new List<TankOrderItem>();

        /// <summary>
        /// Levels named by the nullfiebarlevel and fiebarbacklevel attributes of the level section;
        /// each number defaults to 0 when its attribute is absent.
        /// </summary>
        public static StepLevel NullFiebarLevel;
        public static StepLevel FiebarBackLevel;


        /// <summary>
        /// 指挥天车标记
        /// </summary>
        private static bool _ControlTrolley = false;
        /// <summary>
        /// TestMode comes from the testmode attribute in RouteConfig.xml. TestLoad must also be
        /// true for RefreshLoad to load parts.
        /// </summary>
        public static bool TestMode = false;
        public static bool TestLoad = false;
        
        /// <summary>
        /// Built and started by Init; while it is null, ProcessRealtimeData returns at once.
        /// </summary>
        public static VirtualLine Line;

        /// <summary>
        /// Trolley command block, initialised with one item per trolley; CreateVirtualLine indexes
        /// it by trolley Index minus one.
        /// </summary>
        public static PLCDataBlock Block_Command;
        
        /// <summary>
        /// Part that RefreshLoad loads; loading is skipped while this part or its Route is null.
        /// </summary>
        public static PLCPartNo TestLoadPart;


        #endregion

        #region 属性方法

        /// <summary>
        /// Scans every route for the largest ID; an empty list yields 0.
        /// </summary>
        public static int GetMaxRouteID()
        {
            int maxID = 0;
            foreach (PlatingRoute route in Routes)
            {
                if (maxID < route.ID) maxID = route.ID;
            }
            return maxID;
        }

        /// <summary>
        /// Read-only view that changes only through SetControlTrolley. While it is false,
        /// ProcessRealtimeData still refreshes data but moves no fiebars and loads nothing.
        /// </summary>
        public static bool ControlTrolley
        {
            get { return _ControlTrolley; }
        }

        public static void SetControlTrolley(bool value)
        {
            _ControlTrolley = value;
        }

        #endregion
        #region 启动初始化和停止
        /// <summary>
        /// 启动初始化
        /// 读取配置文件路由
        /// 读取台车命令字配置
        /// 创建线体抽象
        /// 启动线体
        /// </summary>
        public static void Init()
        {
            // The error log is started before it is fetched. Both logs are set before the try
            // block so that the catch block can write to logger.
            LogFactory.StartLog("ErrLog", "VirtualRunError.log");
            ErrLog = LogFactory.GetLog("ErrLog", "");
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "");

            try
            {
                // The block is sized from the trolley device count, so DevMgr must already hold
                // its trolleys.
                Block_Command = PLCConfig.GetBlock("trolleyctl.cmd");
                Block_Command.Init(DevMgr.Trolley.Devs.Count);

                string filePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg\\RouteConfig.xml");

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(filePath);
                XmlNode root = xmlDoc.SelectSingleNode("/config");
                // Only the exact value "1" turns test mode on; any other value leaves it off.
                TestMode = CommUtils.GetNodeAttr(root, "testmode") == "1";

                // Levels are read first because ReadRoute resolves each step's level number
                // through StepLevels.
                ReadLevel(root.SelectSingleNode("level"));
                ReadRoute();

                // Throws for a bad exchange entry or a missing dry device; the catch below turns
                // that into a startup failure.
                ReadTankStep(root.SelectSingleNode("tankorder"));

                RouteTime.Init(root.SelectSingleNode("time"));
            }
            catch (Exception ex)
            {
                // The full exception is logged, then rethrown with only its message wrapped, so
                // Init stops before the virtual line is created.
                logger.Error(ex.ToString());
                throw new Exception(string.Format("读取产线配置文件失败:{0}", ex.Message));
            }

            Line = CreateVirtualLine();
            Line.Start();
        }

        /// <summary>
        /// 读取电流等级
        /// </summary>
        /// <param name="root"></param>
        private static void ReadLevel(XmlNode root)
        {
            // Both collections are cleared so that a reload replaces the levels. A repeated level
            // number overwrites its entry in StepLevels but adds a second entry to Levels.
            StepLevels.Clear();
            Levels.Clear();
            StepLevel level;
            foreach (XmlNode node in root.SelectNodes("item"))
            {
                level = new StepLevel();
                level.Level = CommUtils.GetIntNodeAttr(node, "level");
                level.Desc = CommUtils.GetNodeAttr(node, "desc");
                level.AheadTime = CommUtils.GetIntNodeAttr(node, "aheadtime");
                StepLevels[level.Level] = level;
                Levels.Add(level);
            }
            //读取异常电流
            int fiebarNullLevel = CommUtils.GetIntNodeAttr(root, "nullfiebarlevel", 0);
            // Both special levels are looked up by number in StepLevels, so the level list needs
            // an item with each number used, 0 by default.
            int fiebarBackLevelValue = CommUtils.GetIntNodeAttr(root, "fiebarbacklevel", 0);
            NullFiebarLevel = StepLevels[fiebarNullLevel];
            FiebarBackLevel = StepLevels[fiebarBackLevelValue];

            // The comparer returns 1 when left is lower, which gives descending order: levels 1,
            // 3, 2 become 3, 2, 1.
            Levels.Sort(delegate(StepLevel left, StepLevel right)
            {
                if (left.Level < right.Level) return 1;
                else if (left.Level == right.Level) return 0;
                else return -1;
            });

        }

        /// <summary>
        /// 从XML文件中读取路由配置
        /// </summary>
        private static void ReadXmlRoute()
        {
            // Builds routes from RouteStepConfig.xml instead of the database. Unlike ReadRoute, it
            // does not clear Routes or RouteCfgs first, so anything it reads is appended to the
            // routes already loaded.
            string filePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg\\RouteStepConfig.xml");

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(filePath);
            XmlNode root = xmlDoc.SelectSingleNode("/config/route");
            PlatingRoute route;
            RouteStep step;
            string tankIDStr;
            int levelValue;
            foreach (XmlNode node in root.SelectNodes("item"))
            {
                route = new PlatingRoute();
                route.Code = CommUtils.GetNodeAttr(node, "name");
                route.Name = CommUtils.GetNodeAttr(node, "desc");
                // Only "0" turns fiebar-back off; any other value, including an empty one, turns
                // it on.
                route.FiebarBack = CommUtils.GetNodeAttr(node, "fiebarback") == "0" ? false : true;
                foreach (XmlNode stepNode in node.SelectNodes("step"))
                {
                    step = new RouteStep();
                    // Seq is taken from the count of steps kept so far, so a skipped step uses up
                    // no number: tanks A, unknown, B give Seq 1 and 2.
                    step.Seq = route.Steps.Count + 1;
                    step.Desc = CommUtils.GetNodeAttr(stepNode, "desc");
                    tankIDStr = CommUtils.GetNodeAttr(stepNode, "tank").ToLower();
                    step.TankGrp = LineMgr.GetTankGrp(tankIDStr);
                    // A step whose tank group is not found is dropped without notice.
                    if (step.TankGrp == null) continue;
                    step.StdTime = CommUtils.GetIntNodeAttr(stepNode, "stdtime");
                    step.MaxTime = CommUtils.GetIntNodeAttr(stepNode, "maxtime");
                    levelValue = CommUtils.GetIntNodeAttr(stepNode, "level");
                    step.Level = StepLevels[levelValue];
                    route.Steps.Add(step);
                }
                // Only non-empty routes get the first and last flags; in a one-step route that
                // single step is marked as both.
                if (route.Steps.Count > 0)
                {
                    route.Steps[0].IsFirst = true;
                    route.Steps[route.Steps.Count - 1].IsLast = true;
                }
                RouteCfgs[route.Code] = route;
                Routes.Add(route);
            }
        }

        /// <summary>
        /// Rewrites the route section of RouteStepConfig.xml from Routes and keeps the file's other
        /// sections. Each route's ID and Remark are not written. Errors are logged at debug level
        /// and rethrown.
        /// </summary>
        public static void SaveXmlRoute()
        {
            string filePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg\\RouteStepConfig.xml");
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(filePath);
                XmlElement root = xmlDoc.SelectSingleNode("/config/route") as XmlElement;
                // XmlElement.RemoveAll drops the route element's attributes as well as all of its
                // child items.
                root.RemoveAll();
                XmlElement routeNode, stepNode;
                foreach (PlatingRoute route in Routes)
                {
                    routeNode = xmlDoc.CreateElement("item");
                    root.AppendChild(routeNode);
                    routeNode.SetAttribute("name", route.Code);
                    routeNode.SetAttribute("desc", route.Name);
                    routeNode.SetAttribute("fiebarback", route.FiebarBack ? "1" : "0");

                    foreach (RouteStep step in route.Steps)
                    {
                        stepNode = xmlDoc.CreateElement("step");
                        routeNode.AppendChild(stepNode);
                        stepNode.SetAttribute("desc",step.Desc);
                        // The tank group ID is written so that LineMgr.GetTankGrp can resolve it
                        // again when the file is read back.
                        stepNode.SetAttribute("tank", step.TankGrp.ID);
                        stepNode.SetAttribute("stdtime", step.StdTime.ToString());
                        stepNode.SetAttribute("maxtime", step.MaxTime.ToString());
                        stepNode.SetAttribute("level", step.Level.Level.ToString());
                    }
                }
                PlatingComm.SaveXmlDocument(xmlDoc, filePath);
            }
            catch (Exception ex)
            {
                logger.Debug(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 电镀路由；电镀流程
        /// </summary>
        public static void ReadRoute()
        {
            // Reads flows from TFlow_Info, then each flow's active steps (InUse='1') from
            // TFlow_Step ordered by seq, with one step query per flow. Both collections are
            // cleared first, so calling this again reloads every route.
            RouteCfgs.Clear();
            Routes.Clear();

            string sql = "select FlowID,FlowCode,FlowName,FlowRemark from TFlow_Info";
            DataTable dtFlow = LocalDB.CfgDB.Query(sql);
            PlatingRoute route;
            foreach (DataRow flowRow in dtFlow.Rows)
            {
                route = new PlatingRoute();
                route.ID = CommUtils.GetIntField(flowRow, "FlowID", 0);
                route.Code = flowRow["FlowCode"].ToString();
                route.Name = flowRow["FlowName"].ToString();
                route.Remark = flowRow["FlowRemark"].ToString();
                // The :1 parameter is bound to route.ID in the query below.
                sql = "select Seq,Tank,StepDesc,StdTime,MaxTime,StepLevel from TFlow_Step where FlowID=:1 and InUse='1' order by seq";
                DataTable dtRouteStep = LocalDB.CfgDB.Query(sql, route.ID);
                RouteStep step;
                foreach (DataRow stepRow in dtRouteStep.Rows)
                {
                    step = new RouteStep();
                    // Steps are renumbered from 1 whatever the stored Seq values are: stored 10,
                    // 20, 30 become 1, 2, 3.
                    step.Seq = route.Steps.Count + 1;
                    step.Desc = stepRow["StepDesc"].ToString();
                    step.TankStr = stepRow["Tank"].ToString();
                    step.TankGrp = LineMgr.GetTankGrp(step.TankStr);
                    // Rows whose tank string matches no tank group are skipped, and the next kept
                    // step takes their number.
                    if (step.TankGrp == null) continue;
                    step.StdTime = CommUtils.GetIntField(stepRow, "StdTime", 0);
                    step.MaxTime = CommUtils.GetIntField(stepRow, "MaxTime", 0);
                    int levelValue = CommUtils.GetIntField(stepRow, "StepLevel", 0);
                    // A missing StepLevel value defaults to 0 and is resolved through StepLevels
                    // like any other level number.
                    step.Level = StepLevels[levelValue];
                    route.Steps.Add(step);
                }
                if (route.Steps.Count > 0)
                {
                    route.Steps[0].IsFirst = true;
                    route.Steps[route.Steps.Count - 1].IsLast = true;
                }
                RouteCfgs[route.Code] = route;
                Routes.Add(route);
            }
        }

        /// <summary>
        /// 读取TankStep配置信息
        /// </summary>
        /// <param name="root"></param>
        private static void ReadTankStep(XmlNode root)
        {
            // The type attribute, compared without regard to case, chooses the kind of each entry:
            // exchange, dry, or otherwise a tank group named by the tank attribute.
            TankOrders.Clear();
            TankOrderItem item;
            string type;
            string[] ids;
            foreach (XmlNode node in root.SelectNodes("step"))
            {
                item = new TankOrderItem();
                item.Name = CommUtils.GetNodeAttr(node, "desc");
                item.DefaultValue = CommUtils.GetNodeAttr(node, "default") == "1" ? true : false;
                item.DefaultMin = CommUtils.GetIntNodeAttr(node, "min");
                item.DefaultMax = CommUtils.GetIntNodeAttr(node, "max");
                item.TankStr = CommUtils.GetNodeAttr(node, "tank");
                type = CommUtils.GetNodeAttr(node, "type");
                item.IsExchange = string.Compare(type, "exchange", true) == 0;
                item.IsDry = string.Compare(type, "dry", true) == 0;
                if (item.IsExchange)
                {
                    try
                    {
                        // The tank attribute holds two tank numbers, prior then next, for example
                        // "5,6". The first exchange device whose Tanks contain both tanks is
                        // chosen.
                        ids = item.TankStr.Split(',');
                        item.PriorTank = LineMgr.GetTank(int.Parse(ids[0]));
                        item.NextTank = LineMgr.GetTank(int.Parse(ids[1]));

                        foreach (Dev.ExchangeDev exchg in DevMgr.Exchange.Devs)
                        {
                            if (exchg.Tanks.Contains(item.PriorTank) && exchg.Tanks.Contains(item.NextTank))
                            {
                                item.exchg = exchg;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // Any parse or lookup failure above is swallowed and leaves exchg null. A
                    // malformed tank string and a missing device therefore both end in this
                    // exception, which stops Init.
                    if (item.exchg == null)
                        throw new Exception(string.Format("错误的交换台车[{0}]", item.TankStr));
                    item.Remark = string.Format("台车[{0}=>{1}]", item.PriorTank, item.NextTank);

                }
                else if (item.IsDry)
                {
                    // A dry entry needs a dry device; its Remark shows that device's ReadyEnter
                    // and ReadyOut.
                    if (DevMgr.Dry == null || DevMgr.Dry.Dry == null) throw new Exception("未配置烘干设备");
                    item.Remark = string.Format("烘干[{0}=>{1}]", DevMgr.Dry.Dry.ReadyEnter, DevMgr.Dry.Dry.ReadyOut); 
                }
                else
                {

                    // An entry with an unknown tank group is still added, but without a TankGrp
                    // and without a Remark being set here.
                    item.TankGrp = LineMgr.GetTankGrp(item.TankStr);
                    if (item.TankGrp != null)
                    {
                        // For a group of several tanks, the remark shows the group name and the
                        // first and last tank Index; for example, group G with tanks 3 to 7 gives
                        // G,3..7.
                        TankData t=item.TankGrp.Tanks[0];
                        if (item.TankGrp.Tanks.Count == 1)
                            item.Remark = string.Format("槽序[{0}]", t);
                        else
                            item.Remark = string.Format("槽序[{0},{1}..{2}]",item.TankGrp.Name,t.Index,item.TankGrp.Tanks[item.TankGrp.Tanks.Count-1].Index);
                    }
                }
                TankOrders.Add(item);
            }
        }

        /// <summary>
        /// Stops the line only if Init created one; otherwise it does nothing.
        /// </summary>
        public static void Uninit()
        {
            if (Line != null) Line.Stop();
        }
        #endregion


        /// <summary>
        /// Mirrors the physical line. It first creates one VirtualTank for each TankData in each
        /// group, then links range tanks, trolleys, trolley neighbours and exchanges to those tanks
        /// by tank Index through vLine.GetTank. All tanks must exist before the later passes look
        /// them up.
        /// </summary>
        public static VirtualLine CreateVirtualLine()
        {
            VirtualLine vLine = new VirtualLine();
            VirtualTankGroup vTankGrp;
            TankData td;
            VirtualTank vTank;
            VirtualTrolley vTrolley;
            VirtualExchange vExchg;

            foreach (TankGroup tankGrp in LineMgr.TankGrps)
            {
                vTankGrp = new VirtualTankGroup(tankGrp);
                foreach (TankData tank in tankGrp.Tanks)
                {
                    td = tank;
                    vTank = new VirtualTank(td);
                    vTankGrp.Tanks.Add(vTank);

                    vLine.AddTank(vTank);
                }
                vLine.TankGrps.Add(vTankGrp);
                vLine.TankGrpDict[tankGrp.ID] = vTankGrp;
            }

            foreach (VirtualTank tank in vLine.Tanks)
            {
                vTank = tank;
                // ExtTanks holds each tank's RangTanks as virtual tanks.
                foreach (TankData td2 in vTank.Tank.RangTanks)
                {
                    VirtualTank vtank = vLine.GetTank(td2.Index);
                    vTank.ExtTanks.Add(vtank);
                }
            }

            foreach (Dev.TrolleyDev dev in DevMgr.Trolley.Devs)
            {
                vTrolley = new VirtualTrolley(vLine, dev);
                foreach (TankData tank in dev.Tanks)
                {
                    td = tank;
                    vTank = vLine.GetTank(td.Index);
                    vTrolley.Tanks.Add(vTank);
                    // The link goes both ways: each trolley lists its tanks, and each tank lists
                    // the trolleys that serve it.
                    vTank.Trolleys.Add(vTrolley);
                }
                // Trolley Index starts at 1, so trolley 1 uses command block item 0, first
                // sub-item.
                vTrolley.PLCItemCmd = Block_Command.Items[vTrolley.Trolley.Index - 1].SubItems[0];
                vLine.Trolleys.Add(vTrolley);
            }

            //获取天车临近的天车
            foreach (VirtualTrolley trolley in vLine.Trolleys)
            {
                // Two trolleys are neighbours when they share at least one tank. The test is run
                // from each trolley's side, so the relation ends up symmetric.
                vTrolley = trolley;
                foreach (VirtualTrolley other in vLine.Trolleys)
                {
                    if (vTrolley == other) continue;
                    foreach (VirtualTank tank in other.Tanks)
                    {
                        vTank = tank;
                        if (vTrolley.Tanks.Contains(vTank))
                        {
                            vTrolley.Neighbors.Add(other);
                            break;
                        }
                    }
                }
            }

            foreach (Dev.ExchangeDev dev in DevMgr.Exchange.Devs)
            {
                // Exchanges keep their virtual tanks, but the tanks are not linked back to the
                // exchanges.
                vExchg = new VirtualExchange(dev);
                foreach (TankData tank in dev.Tanks)
                {
                    td = tank;
                    vTank = vLine.GetTank(td.Index);
                    vExchg.Tanks.Add(vTank);
                }
                vLine.Exchanges.Add(vExchg);
            }
            return vLine;
        }

        #region 实时数据刷新
        /// <summary>
        /// Refreshes line data and stamps CurrTime on every call. Fiebar processing, and test
        /// loading in test mode, happen only while ControlTrolley is set.
        /// </summary>
        public static void ProcessRealtimeData(List<PLCDataBlock> datas, bool isFirst, DictionaryEx<string, object> args)
        {
            if (Line == null) return;
            Line.RefreshData();
            Line.CurrTime = DateTime.Now;
            if (ControlTrolley)
            {
                Line.ProcessFiebars();
                if (TestMode)
                {
                    RefreshLoad();
                }
            }
        }

        /// <summary>
        /// Both timestamps start one day back so that the first refresh and the first load are not
        /// held back.
        /// </summary>
        private static DateTime _lastLoadTime = DateTime.Now.AddDays(-1);
        private static DateTime _lastRefreshTime = DateTime.Now.AddDays(-1);

        /// <summary>
        /// 线体当前空挂物可以上料标记
        /// </summary>
        public static bool CanLoad = false;
        /// <summary>
        /// Explains why loading is blocked; it is cleared when CanLoad becomes true.
        /// </summary>
        public static string CannotLoadReason = "";
        private static void RefreshLoad()
        {
            // Runs at most once every 3 seconds. The timestamp is updated before the TestLoad
            // check, so the throttle counts down even while test loading is off.
            if ((DateTime.Now - _lastRefreshTime).TotalSeconds < 3) return;
            _lastRefreshTime = DateTime.Now;

            if (!TestLoad) return;

            PLCPartNo selectPart = TestLoadPart;
            if (selectPart == null || selectPart.Route == null) return;

            //计算是否能够间隔时间是否已到
            bool canLoad = true;
            // Successive loads are spaced by the route's longest step time plus
            // RouteTime.LoadAdjust, in seconds. For example, a 120 s longest step and a 30 s
            // adjustment keep loads at least 150 s apart.
            double interval = selectPart.Route.GetMaxStepTime() + RouteTime.LoadAdjust;
            double loadInterval = (DateTime.Now - _lastLoadTime).TotalSeconds;
            if (loadInterval < interval)
            {
                CannotLoadReason = string.Format("距离上次Load时间[{0}]间隔小于[{1}]秒", _lastLoadTime.ToString("HH:mm:ss"),interval);
                canLoad = false;
            }

            if (!canLoad)
            {
                CanLoad = false;
                return;
            }

            //计算是否有上料站为空
            TankData maxLoadTank = null;
            bool hasLoadTank = false;
            // Picks the first load station that holds no numbered fiebar. hasLoadTank separates
            // the case where no load station is configured from the case where all stations are
            // full.
            foreach (TankData tank in LineMgr.Tanks)
            {
                if (tank.IsLoad(tank.Fiebar) == false) continue;
                hasLoadTank = true;
                // A fiebar number above 0 marks the station as occupied.
                if (tank.Fiebar != null && tank.Fiebar.FiebarNo > 0) continue;

                maxLoadTank = tank;
                break;
            }
            if (!hasLoadTank)
            {
                CannotLoadReason = "未配置上料站";
                return;
            }
            if (maxLoadTank == null)
            {
                CannotLoadReason = "上料站全满";
                return;
            }

            CanLoad = true;
            CannotLoadReason = "";

            VirtualTank vTank = Line.GetTank(maxLoadTank.Index);
            // The load is written only when the station reports a fiebar numbered 0 and the
            // virtual tank's FiebarLastTime is more than 3 s old.
            if (maxLoadTank.Fiebar != null 
                && maxLoadTank.Fiebar.FiebarNo == 0
                && (DateTime.Now - vTank.FiebarLastTime).TotalSeconds > 3)
            {
                // The new number is the highest current fiebar number plus one, wrapping past 999
                // to 1: highest 41 gives 42, and highest 999 gives 1. ToArray takes a snapshot
                // before the scan.
                int maxFiebarNo = 0;
                foreach (FiebarData fb in FiebarMgr.Fiebars.ToArray())
                {
                    if (fb.FiebarNo > maxFiebarNo) maxFiebarNo = fb.FiebarNo;
                }
                maxFiebarNo++;
                if (maxFiebarNo > 999) maxFiebarNo = 1;
                //上料
                LoadFormFunc.WriteLoadData((ushort)maxFiebarNo, true,selectPart,10,maxLoadTank.Index);
                // Restarts the spacing interval checked above.
                _lastLoadTime = DateTime.Now;
            }
        }
        #endregion

        /// <summary>
        /// Checks a fiebar's finished tank steps against their MaxTime, where 0 means no limit. It
        /// returns false with a message for the first step over its limit, false with an empty
        /// message for a null fiebar, and true otherwise.
        /// </summary>
        public static bool GetResult(VirtualFiebar vfb, out string Msg)
        {
            Msg = "";
            if (vfb == null) return false;
            bool result = true;
            FiebarTankStep tankStep;
            double runtime;

            foreach (FiebarStep step in vfb.Step_Finish)
            {
                if (step.StepType != FiebarStepType.Tank) continue;
                tankStep = step as FiebarTankStep;
                if (tankStep.MaxTime == 0) continue;
                // For example, a step that begins at 10:00:00 and ends at 10:02:10 ran 130 s,
                // which fails a MaxTime of 120.
                runtime = (tankStep.EndTime - tankStep.BeginTime).TotalSeconds;
                if (runtime > tankStep.MaxTime)
                {
                    Msg = string.Format("[{0}]时间[{1}]超过最大时间[{2}]", tankStep.Tank, runtime, tankStep.MaxTime);
                    result = false;
                    break;
                }
            }

            return result;

        }

        /// <summary>
        /// Joins the tank Index values with commas, for example "3,4,7"; an empty list gives an
        /// empty string.
        /// </summary>
        public static string GetTankIDStr(List<VirtualTank> tanks)
        {
            string buff = "";
            foreach (VirtualTank tank in tanks)
            {
                if (!string.IsNullOrEmpty(buff)) buff += ",";
                buff += tank.Tank.Index.ToString();
            }
            return buff;
        }

        #region 控制消息：任务索引
        /// <summary>
        /// A single sequence shared by all callers; the lock keeps each increment and its returned
        /// value unique across threads.
        /// </summary>
        private static object v_seqLock = new object();
        private static long _taskSeq = 0;
        
        /// <summary>
        /// 获取任务ID。方便后续追踪其状态
        /// </summary>
        /// <returns></returns>
        public static long GetTaskSeq()
        {
            lock (v_seqLock)
            {
                _taskSeq++;
                // Wraps after 999999 back to 1, so 0 is never returned.
                if (_taskSeq > 999999) _taskSeq = 1;
                return _taskSeq;
            }
        }
        #endregion
    }
}
