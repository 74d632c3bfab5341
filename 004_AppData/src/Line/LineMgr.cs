/*
 * Loads the line layout from Cfg\LineConfig.xml into static registries of tanks and tank groups,
 * sizes the per-tank PLC data blocks to the tank count, and then initialises devices, trolley flow
 * and routes in that order. Tanks are found by index and groups by lower-cased ID, and GetTanks
 * resolves a comma list that mixes both. Each TankData carries its load/unload role, trolley
 * range, pending device exceptions, its devices grouped in TankDevices, and a variable table. A
 * message cache capped at 200 entries lets callers poll for the messages added since their last
 * poll.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ClientUtil.Comm;
using ClientUtil.LogUtil;
using AppData.Config;

namespace AppData.Line
{
    public class LineMgr
    {
        private static PlatingLog logger;

        #region 槽组管理工艺

        public static List<TankGroup> TankGrps = new List<TankGroup>();

        /// <summary>
        /// Keys are lower-cased IDs, so GetTankGrp ignores case. TankGrps keeps insertion order,
        /// while a repeated ID replaces only the dictionary entry.
        /// </summary>
        private static DictionaryEx<string, TankGroup> TankGrpDict1 = new DictionaryEx<string, TankGroup>();

        public static TankGroup GetTankGrp(string grpid)
        {
            return TankGrpDict1[grpid.ToLower()];
        }

        public static void AddTankGrp(TankGroup grp)
        {
            TankGrps.Add(grp);
            TankGrpDict1[grp.ID.ToLower()] = grp;
        }
        #endregion

        #region 槽数据

        //槽列表
        public static List<TankData> Tanks = new List<TankData>();

        /// <summary>
        /// Maps Index to tank, and a repeated index overwrites the earlier entry. AddTank and
        /// GetTank take v_tankLock around the list and this dictionary.
        /// </summary>
        private static DictionaryEx<int, TankData> TankDict = new DictionaryEx<int, TankData>();
        private static object v_tankLock = new object();
        public static TankData GetTank(int tankid)
        {
            lock (v_tankLock)
            {
                return TankDict[tankid];
            }
        }

        /// <summary>
        /// Each comma-separated token is first tried as a group ID and, if the lookup yields no
        /// group, as a tank index. Non-numeric tokens that match no group are skipped. For example,
        /// "g1,5" gives the tanks of group g1 plus tank 5, unless tank 5 is already in g1.
        /// </summary>
        public static List<TankData> GetTanks(string tankids)
        {
            List<TankData> list = new List<TankData>();
            foreach (string tank in tankids.Split(','))
            {
                TankGroup grp = GetTankGrp(tank);
                if (grp != null)
                {
                    foreach (TankData tk in grp.Tanks)
                    {
                        // The IndexOf check keeps each tank once, even when groups overlap or the
                        // same tank is named twice.
                        if (list.IndexOf(tk) == -1) list.Add(tk);
                    }
                }
                else
                {
                    int tankIdx;
                    if (!int.TryParse(tank, out tankIdx))
                    {
                        continue;
                    }
                    TankData td = GetTank(Convert.ToInt32(tankIdx));
                    if (td != null && list.IndexOf(td) == -1) list.Add(td);
                }
            }
            return list;
        }

        public static void AddTank(TankData tank)
        {
            lock (v_tankLock)
            {
                Tanks.Add(tank);
                TankDict[tank.Index] = tank;
            }
        }
        #endregion

        #region 初始化
        /// <summary>
        /// These flags are overwritten from system arguments in InitTankPLCData, where any value
        /// other than "1" means false. HasBBar's default of true therefore lasts only until Init.
        /// </summary>
        public static bool IsTwice = false;
        public static bool UseFlow = false;
        //是否带缓存段工位
        public static bool HasBBar = true;
        /// <summary>
        /// ReadTanks must come before InitTankPLCData, because the PLC blocks are sized by the tank
        /// count. Any failure is logged with its full text and rethrown as a new exception that
        /// carries only the message.
        /// </summary>
        public static void Init()
        {
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "LineMgr");
            try
            {
                string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Cfg\LineConfig.xml");
                XmlDocument xml = new XmlDocument();
                xml.Load(fileName);
                ReadTanks(xml.SelectSingleNode("/config/tanks"));
                InitTankPLCData();

                DevMgr.Init(xml.SelectSingleNode("/config/devs"));

                TrolleyFlowMgr.Init(xml.SelectSingleNode("/config/trolleyflow"));

                AppData.Flow.RouteMgr.Init();
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
                throw new Exception(string.Format("读取产线配置文件失败:{0}", e.Message));
            }
        }

        public static void Uninit()
        {
            AppData.Flow.RouteMgr.Uninit();
        }

        /// <summary>
        /// Clears both registries and rebuilds them from the children of the tanks node. Each child
        /// becomes one group: a "sametank" node uses its id attribute as the group ID, and any
        /// other node uses its index attribute. A plain tank node is therefore also a one-tank
        /// group whose ID is its index.
        /// </summary>
        private static void ReadTanks(XmlNode root)
        {
            TankGrps.Clear();
            TankGrpDict1.Clear();

            Tanks.Clear();
            TankDict.Clear();
            foreach (XmlNode node in  root.ChildNodes)
            {
                TankGroup grp = new TankGroup();
                if (node.Name.Equals("sametank", StringComparison.OrdinalIgnoreCase))
                {
                    grp.ID = CommUtils.GetNodeAttr(node, "id");
                    grp.Name = CommUtils.GetNodeAttr(node, "name");
                }
                else
                {
                    grp.ID = CommUtils.GetNodeAttr(node, "index");
                    grp.Name = CommUtils.GetNodeAttr(node, "name");//槽号
                }

              
                // A node with children contributes its <tank> children; a childless node is itself
                // the single tank of its group.
                List<XmlNode> xlist = new List<XmlNode>();
                if (node.ChildNodes.Count > 0)
                {
                    foreach (XmlNode tankNode in node.SelectNodes("tank"))
                    {
                        xlist.Add(tankNode);
                    }
                }
                else
                {
                    xlist.Add(node);
                }

                foreach (XmlNode tank in xlist)
                {
                    int index = CommUtils.GetIntNodeAttr(tank, "index");
                    string name = CommUtils.GetNodeAttr(tank, "name");
					TankData td = new TankData(index, name);
					bool isFiebarReady;
					// A tank-level attribute wins, and an empty one falls back to the enclosing
					// node. Only the exact text "1" counts as true, so "true" or "yes" read as
					// false.
					string p = CommUtils.GetNodeAttr(tank, "fiebarready");
					if (string.IsNullOrEmpty(p))
						p = CommUtils.GetNodeAttr(node, "fiebarready");
					isFiebarReady = p == "1";

					bool isLoad;
					p = CommUtils.GetNodeAttr(tank, "load");
					if (string.IsNullOrEmpty(p))
						p = CommUtils.GetNodeAttr(node, "load");
					isLoad = p == "1";

					bool isUnload;
					p = CommUtils.GetNodeAttr(tank, "unload");
					if (string.IsNullOrEmpty(p))
						p = CommUtils.GetNodeAttr(node, "unload");
					isUnload = p == "1";
					td.SetTankType(isFiebarReady, isLoad, isUnload);
					td.IsLast = CommUtils.GetNodeAttr(node, "islast") == "1";
					td.RangTankStr = CommUtils.GetNodeAttr(tank, "trolleyrange");
                    grp.Tanks.Add(td);
                    Tanks.Add(td);
                    TankDict[td.Index] = td;
                }
                AddTankGrp(grp);
            }

            // Trolley ranges are resolved only after every tank is loaded, so a range may name
            // tanks that appear later in the file. Entries that are non-numeric, or that match no
            // tank, are dropped.
            foreach (TankData td in Tanks)
            {
                if (string.IsNullOrEmpty(td.RangTankStr)) continue;
                foreach (string s in td.RangTankStr.Split(','))
                {
                    int tankIdx;
                    if (!int.TryParse(s, out tankIdx))
                    {
                        continue;
                    }
                    TankData rtank = GetTank(tankIdx);
                    if (rtank != null) td.RangTanks.Add(rtank);
                }
            }

            // Sorts Tanks by ascending Index; each group's own list keeps file order.
            Tanks.Sort(delegate(TankData left, TankData right)
            {
                if (left.Index > right.Index) return 1;
                else if (left.Index == right.Index) return 0;
                else return -1;
            });
        }


        #region PLC数据
        //料号链表
        public static PLCDataBlock Block_PartNo;
        //数量链表
        public static PLCDataBlock Block_Qty;
        //料缸链表
        public static PLCDataBlock Block_Fiebar;

        public static PLCDataBlock Block_PartNoB;
        //数量链表
        public static PLCDataBlock Block_QtyB;
        //实际浸泡时间
        public static PLCDataBlock Block_SoakTime;

        /// <summary>
        /// The part and quantity blocks fall back to their "a"-suffixed names. The "b" blocks are
        /// optional and stay null when not configured. Every block that exists is sized to
        /// Tanks.Count.
        /// </summary>
        private static void InitTankPLCData()
        {
            Block_PartNo = PLCConfig.GetBlock("move.partno");
            if (Block_PartNo == null) Block_PartNo = PLCConfig.GetBlock("move.partnoa");
            Block_PartNo.Init(Tanks.Count);

            Block_Qty = PLCConfig.GetBlock("move.qty");
            if (Block_Qty == null) Block_Qty = PLCConfig.GetBlock("move.qtya");
            Block_Qty.Init(Tanks.Count);

            Block_PartNoB = PLCConfig.GetBlock("move.partnob");
            if (Block_PartNoB != null) Block_PartNoB.Init(Tanks.Count);

            Block_QtyB = PLCConfig.GetBlock("move.qtyb");
            if (Block_QtyB != null) Block_QtyB.Init(Tanks.Count);

            Block_Fiebar = PLCConfig.GetBlock("move.fiebarno");
            Block_Fiebar.Init(Tanks.Count);

            Block_SoakTime = PLCConfig.GetBlock("soaktime.actual");
            Block_SoakTime.Init(Tanks.Count);

            IsTwice = AppComm.Config.SysConfig.GetSysArg("istwice") == "1";
            UseFlow = AppComm.Config.SysConfig.GetSysArg("useflow") == "1";
            HasBBar = AppComm.Config.SysConfig.GetSysArg("hasbbar") == "1";
        }
        #endregion


        #endregion

        #region 消息缓存
        /// <summary>
        /// v_lastPollTime records the newest time handed out by GetMessage; AddMessage and
        /// GetMessage share it under v_msgLock.
        /// </summary>
        private static object v_msgLock = new object();
        private static DateTime v_lastPollTime = DateTime.MinValue;
        public static List<CommonMsgItem> Messages = new List<CommonMsgItem>();

        public static void ClearMsg()
        {
            lock (v_msgLock)
            {
                Messages.Clear();
            }
        }

        /// <summary>
        /// A message created at or before the latest poll time is moved one tick past it. Example:
        /// a poll returns lastTime T, and a message is then stamped with the same clock reading T.
        /// It would fail the next poll's CreateTime &gt; T test, but at T+1 tick it is returned.
        /// </summary>
        public static void AddMessage(string msg,CommonMsgItem.MsgType msgtype)
        {
            logger.Debug(msg);
            lock (v_msgLock)
            {
                CommonMsgItem item = new CommonMsgItem(msg, msgtype);
                // Keep every new message strictly later than the most recent poll time.
                if (item.CreateTime <= v_lastPollTime) item.CreateTime = v_lastPollTime.AddTicks(1);
                Messages.Add(item);
                while (Messages.Count > 200) Messages.RemoveAt(0);
            }
        }

        public static void AddMessage(string msg)
        {
            AddMessage(msg, CommonMsgItem.MsgType.Event);
        }

        /// <summary>
        /// Returns the messages newer than the caller's lastTime, then advances lastTime to the new
        /// poll time. Each caller keeps its own lastTime, while the poll time is shared by all
        /// callers.
        /// </summary>
        public static List<CommonMsgItem> GetMessage(ref DateTime lastTime)
        {
            List<CommonMsgItem> msgs = new List<CommonMsgItem>();
            lock (v_msgLock)
            {
                foreach (CommonMsgItem msg in Messages)
                {
                    if (msg.CreateTime > lastTime) msgs.Add(msg);
                }

                DateTime now = DateTime.Now;
                // Poll times strictly increase, even if the clock repeats or steps back, so the
                // ordering that AddMessage relies on holds.
                if (now <= v_lastPollTime) now = v_lastPollTime.AddTicks(1);
                v_lastPollTime = now;
                lastTime = now;
            }

            return msgs;
        }

        #endregion
    }

    public class TankGroup
    {
        public string ID;
        public string Name;

        public override string ToString()
        {
            return string.Format("{0}-{1}", ID, Name);
        }
        public List<TankData> Tanks = new List<TankData>();
    }


    //槽数据
    public class TankData
    {
        private int _Index;
        private string _Name;
        public bool IsFiebarReady;
        public string RangTankStr;
        public List<TankData> RangTanks = new List<TankData>();
        public bool IsLast = false;
        private bool _IsLoad = false;
        private bool _IsUnload = false;
        private bool _IsLoadUnload = false;

        public FiebarData Fiebar;
        public Dev.TrolleyDev Trolley;
        //上槽时间是工艺配置时间
        public int ConfigTime = 0;
        public DateTime LastUnloadTime = DateTime.Now;
        public PLCFiebarParam PLCParam;
        public FiebarData TempFiebar;

        //当前槽里还存在没有确认的异常信息
        private List<DeviceExp> DevExps = new List<DeviceExp>();

        public TankDevices TankDev;

        public TankFiebarDataCfg DataCfg;
        /// <summary>
        /// The helper objects receive this tank before its index and name are set. The index and
        /// name are also stored as the variables "index" and "tankname".
        /// </summary>
        public TankData(int index, string name)
        {
            PLCParam = new PLCFiebarParam(this);
            DataCfg = new TankFiebarDataCfg(this);
            TankDev = new TankDevices(this);
            _Index = index;
            _Name = name;
            SetVariable("index", Index);
            SetVariable("tankname", Name);
        }

        public override string ToString()
        {
            return string.Format("{0}-{1}", Index, Name);
        }
        #region 变量读取
        private object v_varLock = new object();
        private DictionaryEx<string, object> Vars = new DictionaryEx<string, object>();

        public int Index { get { return _Index; } }
        public string Name { get { return _Name; } }

        /// <summary>
        /// When a tank is both load and unload, it is stored as a single combined role, and the
        /// fiebar's cycle history decides which applies in IsLoad and IsUnload.
        /// </summary>
        public void SetTankType(bool fiebarready, bool isload, bool isunload)
        {
            IsFiebarReady = fiebarready;
            if (isload && isunload)
            {
                _IsLoad = false;
                _IsUnload = false;
                _IsLoadUnload = true;
            }
            else
            {
                _IsLoad = isload;
                _IsUnload = isunload;
                _IsLoadUnload = false;
            }
        }

        /// <summary>
        /// In the combined role, a fiebar with fewer than 2 cycle-history entries is loading, for
        /// example 0 or 1. With a null fiebar, neither IsLoad nor IsUnload is true.
        /// </summary>
        public bool IsLoad(FiebarData fb)
        {
            if (_IsLoad) return true;
            else if (_IsLoadUnload && fb != null && fb.CycleHis.Count < 2) return true;
            return false;
        }

        /// <summary>
        /// In the combined role, 2 or more cycle-history entries mean unloading, which is the
        /// complement of IsLoad for any non-null fiebar.
        /// </summary>
        public bool IsUnload(FiebarData fb)
        {
            if (_IsUnload) return true;
            else if (_IsLoadUnload && fb != null && fb.CycleHis.Count >= 2) return true;
            return false;
        }

        //有重要设备异常
        public bool HasSeriousError
        {
            // True as soon as any pending exception's config is marked Serious.
            get
            {
                foreach (DeviceExp exp in DevExps)
                {
                    if (exp.Config.Serious) return true;
                }
                return false;
            }
        }

        //有设备异常
        public bool HasError
        {
            get
            {
                return DevExps.Count > 0;
            }
        }

        /// <summary>
        /// Exceptions from trolley devices are never recorded on the tank, and an exception already
        /// listed is not added again.
        /// </summary>
        public void AddDevExp(DeviceExp exp)
        {
            if (!(exp.Config.Device is Dev.TrolleyDev) && DevExps.IndexOf(exp) == -1)
                DevExps.Add(exp);
        }

        //正常清除设备异常
        public void FinishDevExp(DeviceExp exp)
        {
            DevExps.Remove(exp);
        }

        public void AddDev(Dev.BaseDev dev)
        {
            TankDev.AddDev(dev);
        }
        #endregion




        #region 变量读取
        public string[] GetVarNames()
        {
            lock (v_varLock)
            {
                return Vars.Keys.ToArray();
            }
        }

        /// <summary>
        /// Keys are lower-cased in both SetVariable and GetVariable, so variable names ignore case.
        /// </summary>
        public object GetVariable(string key)
        {
            lock (v_varLock)
            {
                return Vars[key.ToLower()];
            }
        }

        public void SetVariable(string key, object value)
        {
            lock (v_varLock)
            {
                Vars[key.ToLower()] = value;
            }
        }
        #endregion
    }

    public class TankDevices
    {
        public TankData Tank;
        public AppData.Dev.RectifierDev Rectifier;//整流器
        public AppData.Dev.AutoAHDev AutoAH;//AH值设定
        public AppData.Dev.AutoAreaDev AutoArea;//面积补偿控制
        public AppData.Dev.MgrTankDev MgrTank;//电镀槽管理控制
        public AppData.Dev.ShockMotorDev ShockMotor;//摆动马达
        public AppData.Dev.ShockCylinderDev ShockCylinder;//上下摆动气缸控制
        public AppData.Dev.ThermostateDev Thermostate;//恒温器
        public AppData.Dev.TankPropDev TankProp;//产品参数

        public List<AppData.Dev.BaseDev> AllDevs = new List<AppData.Dev.BaseDev>();
		public List<AppData.Dev.RectifierDev> Rectifiers = new List<AppData.Dev.RectifierDev>();

        public TankDevices(TankData tank)
        {
            Tank = tank;
        }

        /// <summary>
        /// A device already in AllDevs is not added twice; ParseDev later sorts the devices into
        /// the typed fields.
        /// </summary>
        public void AddDev(AppData.Dev.BaseDev dev)
        {
            if (AllDevs.IndexOf(dev) >= 0) return;
            AllDevs.Add(dev);
        }

        /// <summary>
        /// When several devices share a type, the last one in AllDevs fills the typed field, and
        /// every rectifier is collected. Only Rectifiers is cleared first, so the other fields keep
        /// their earlier values when no device of that type is present.
        /// </summary>
        public void ParseDev()
        {
            Rectifiers.Clear();
            foreach (AppData.Dev.BaseDev dev in AllDevs)
            {
                if (dev is AppData.Dev.AutoAHDev) AutoAH = dev as AppData.Dev.AutoAHDev;
                else if (dev is AppData.Dev.AutoAreaDev) AutoArea = dev as AppData.Dev.AutoAreaDev;
                else if (dev is AppData.Dev.MgrTankDev) MgrTank = dev as AppData.Dev.MgrTankDev;
				else if (dev is AppData.Dev.ShockMotorDev) ShockMotor = dev as AppData.Dev.ShockMotorDev;
				else if (dev is AppData.Dev.ShockCylinderDev) ShockCylinder = dev as AppData.Dev.ShockCylinderDev;
                else if (dev is AppData.Dev.ThermostateDev) Thermostate = dev as AppData.Dev.ThermostateDev;
                else if (dev is AppData.Dev.RectifierDev) Rectifiers.Add(dev as AppData.Dev.RectifierDev);
                else if (dev is AppData.Dev.TankPropDev) TankProp = dev as AppData.Dev.TankPropDev;
            }

			// Rectifier is the first rectifier in AllDevs order, or null when there is none.
			Rectifier = Rectifiers.Count>0 ? Rectifiers[0] : null;
        }
    }
    //消息，支持弹窗提示
    public class CommonMsgItem
    {
        public enum MsgType
        {
            Event,
            Success,
            Warning,
            Err,
        }
        /// <summary>
        /// Set when the message is created; AddMessage may move it forward to stay after the latest
        /// poll time.
        /// </summary>
        public DateTime CreateTime;
        public MsgType msgtype;
        public string Message;
        public CommonMsgItem(string msg, MsgType mtype)
        {
            msgtype = mtype;
            CreateTime = DateTime.Now;
            Message = msg;
        }
    }
}
