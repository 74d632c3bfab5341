/*
 * Builds the production line's device-type registry from configuration and passes each cycle of
 * PLC data on to it. Init runs three steps in order. ReadLineDevConfig creates one device type per
 * child element of the given XML node by reflection and stores it under its lowercased name.
 * ReadSwitchDevice loads switch devices from a separate XML file into SwitchDevs. InitDevTypes
 * copies well-known types from the registry into static fields. ProcessRealtimeData then hands the
 * same block list to every configured type and every switch device, all through shared static
 * state.
 */
using System;
using System.Collections.Generic;
using ClientUtil.Comm;
using ClientUtil.LogUtil;
using System.Xml;
using System.Reflection;
using AppData.Dev;
using AppData.Config;
using System.IO;

namespace AppData.Line
{
    public class DevMgr
    {
        /// <summary>
        /// Set only in Init; the config readers and ProcessRealtimeData write to it, so Init must
        /// run before any of them.
        /// </summary>
        private static PlatingLog logger;
        /// <summary>
        /// 线上设备集合，配置的设备集合
        /// </summary>
        private static DictionaryEx<string, BaseDeviceType> LineDevs = new DictionaryEx<string, BaseDeviceType>();

        /// <summary>
        /// Keyed by lowercased name and filled from Cfg\SwitchConfig.xml; ReadSwitchDevice never
        /// clears it, so a second load replaces same-named entries and keeps the rest.
        /// </summary>
        public static DictionaryEx<string, SwitchDeviceType> SwitchDevs = new DictionaryEx<string, SwitchDeviceType>();



        /// <summary>
        /// 整流设备
        /// </summary>
        public static RectifierDeviceType Rectifier;
        /// <summary>
        /// 自动升降缸
        /// </summary>
        public static BaseDeviceType AutoAH;
        /// <summary>
        /// 移动升降缸
        /// </summary>
        public static BaseDeviceType AutoArea;
        /// <summary>
        /// 管理槽子
        /// </summary>
        public static BaseDeviceType MgrTank;
        /// <summary>
        /// 电机震动设备
        /// </summary>
        public static BaseDeviceType ShockMotor;
        /// <summary>
        /// 气囊震动设备
        /// </summary>
        public static BaseDeviceType ShockCylinder;
        /// <summary>
        /// 加热保温设备
        /// </summary>
        public static BaseDeviceType Thermostate;
        /// <summary>
        /// 槽属性
        /// </summary>
        public static BaseDeviceType TankProp;
        /// <summary>
        /// 程控设备类型
        /// </summary>
        public static ProgramDevType Program;

        public static SameTankDevType SameTank;

        public static TrolleyDevType Trolley;

        public static ExchangeDevType Exchange;

        public static DryDevType Dry;
        /// <summary>
        /// 清空设备
        /// </summary>
        public static void ClearLineDevs()
        {
            LineDevs.Clear();
        }
        /// <summary>
        /// 添加配置的设备
        /// </summary>
        /// <param name="name"></param>
        /// <param name="devtype"></param>
        public static void AddLineDev(string name, BaseDeviceType devtype)
        {
            // Keys are lowercased, so names that differ only in case share one entry and the later
            // call replaces the earlier one.
            LineDevs[name.ToLower()] = devtype;
        }

        public static BaseDeviceType GetDevType(string name)
        {
            // A null or empty name yields null, not the fallback type.
            if (string.IsNullOrEmpty(name)) return null;

            BaseDeviceType dev = LineDevs[name.ToLower()];

            // When the lookup yields null, a fresh CommonDevType is returned but not stored, so
            // two lookups of an unknown name give two different objects.
            if (dev == null)
            {
                dev = new CommonDevType();
            }

            return dev;
        }

        public static void Init(XmlNode devRoot)
        {
            // The logger has to exist before the readers below, which log on failure.
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "");

            //读取线体设备配置
            ReadLineDevConfig(devRoot);
            //读取开关量设备
            ReadSwitchDevice();

            //创建系统内置设备
            InitDevTypes();
        }



        /// <summary>
        /// 读取线体配置
        /// </summary>
        /// <param name="root"></param>
        private static void ReadLineDevConfig(XmlNode root)
        {
            // Clearing first makes a repeated Init rebuild the registry instead of keeping types
            // from an earlier configuration.
            ClearLineDevs();

            foreach (XmlNode cfg in root.ChildNodes)
            {
                BaseDeviceType btype = ReadDevTypeConfig(cfg);

                // Elements without a devtypeclass attribute are skipped; a class that cannot be
                // created throws instead.
                if (btype == null) continue;

                AddLineDev(btype.Name, btype);
            }
            // Tanks parse their device settings only after every configured type has been
            // registered.
            foreach (TankData tank in LineMgr.Tanks)
            {
                tank.TankDev.ParseDev();
            }
        }


        //读取开关量设备
        private static void ReadSwitchDevice()
        {
            try
            {
                // Resolved against the application base directory, not the current working
                // directory.
                string filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Cfg\SwitchConfig.xml");
                XmlDocument doc = new XmlDocument();
                doc.Load(filename);

                // If /config/switchs is absent, root is null and the SelectNodes call below
                // throws, which the catch turns into the general read failure.
                XmlNode root = doc.SelectSingleNode("/config/switchs");

                foreach (XmlNode node in root.SelectNodes("dev"))
                {
                    SwitchDeviceType dev = new SwitchDeviceType();
                    dev.Name = CommUtils.GetNodeAttr(node, "name");
                    dev.Title = CommUtils.GetNodeAttr(node, "title");
                    string blockname = CommUtils.GetNodeAttr(node, "block");

                    dev.PLCBlock = PLCConfig.GetBlock(blockname);

                    // A dev element whose block name PLCConfig cannot resolve stops the whole
                    // load; devices read before it stay in SwitchDevs.
                    if (dev.PLCBlock == null)
                        throw new Exception(string.Format("开关类型[{0}]PLC块配置错误[{1}]", dev.Title, blockname));

                    dev.Init(node);

                    SwitchDevs[dev.Name.ToLower()] = dev;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.ToString());
                // The full exception goes to the log; callers receive only its message, wrapped in
                // a new exception.
                throw new Exception(string.Format("读取开关设备配置文件失败:{0}", ex.Message));
            }
        }


        /// <summary>
        /// 创建设备类型
        /// </summary>
        private static void InitDevTypes()
        {
            //整流设备
            Rectifier = GetDevType("rectifier") as RectifierDeviceType;
            // These fields are typed as BaseDeviceType, so for a name that is not configured they
            // hold the unstored CommonDevType fallback rather than null.
            AutoAH = GetDevType("autoah");
            AutoArea = GetDevType("autoarea");
            //管理槽子
            MgrTank = GetDevType("mgrtank");
            //震动设备
            ShockMotor = GetDevType("shockmotor");
            ShockCylinder = GetDevType("shockcylinder");

            Thermostate = GetDevType("thermostate");

            TankProp = GetDevType("tankprop");


            // With as-casts, a missing name or a registered type of another class leaves the field
            // null, because the CommonDevType fallback fails the cast.
            Program = GetDevType("program") as ProgramDevType;

            SameTank = GetDevType("sametank") as SameTankDevType;

            Trolley = GetDevType("trolley") as TrolleyDevType;
            Exchange = GetDevType("exchange") as ExchangeDevType;
            Dry = GetDevType("dry") as DryDevType;
        }

        /// <summary>
        /// 读取设备类型配置
        /// </summary>
        /// <param name="cfgRoot"></param>
        private static BaseDeviceType ReadDevTypeConfig(XmlNode cfgRoot)
        {
            // Class names in devtypeclass are resolved only against this assembly, so they must be
            // full names of types defined here.
            Assembly asb = Assembly.GetExecutingAssembly();

            string devtypeclass = CommUtils.GetNodeAttr(cfgRoot, "devtypeclass");
            if (string.IsNullOrEmpty(devtypeclass)) return null;


            BaseDeviceType btype = null;
            try
            {
                // Creation errors are only logged at debug level and end in the null check below,
                // so a bad class name and a class that is not a BaseDeviceType raise the same
                // exception.
                btype = asb.CreateInstance(devtypeclass) as BaseDeviceType;
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
            }

            if (btype == null)
            {
                throw new Exception(string.Format("创建设备[{0}-{1}]({2})失败", cfgRoot.Name, CommUtils.GetNodeAttr(cfgRoot, "title"), devtypeclass));
            }

            // The key comes from the XML element name, not an attribute; for example, an element
            // named Rectifier registers as rectifier.
            btype.Name = cfgRoot.Name.ToLower();
            btype.Title = CommUtils.GetNodeAttr(cfgRoot, "title");
            btype.Init(cfgRoot);

            return btype;
        }

        /// <summary>
        /// 处理实时信号
        /// </summary>
        public static bool ProcessRealtimeData(List<PLCDataBlock> datas, bool isFirst, DictionaryEx<string, object> args)
        {
            bool succ = true;

            // Each type runs in its own try block, so a type that throws is logged and skipped
            // while the rest still see the data.
            foreach (BaseDeviceType type in LineDevs.Values)
            {
                BaseDeviceType dev = type;
                try
                {
                    dev.ProcessPLCDatas(datas, isFirst, args);
                }
                catch (System.Exception ex)
                {
                    logger.Debug(ex.ToString());
                    succ = false;
                    continue;
                }
            }

            foreach (SwitchDeviceType dev in SwitchDevs.Values)
            {
                BaseDeviceType type = dev;
                try
                {
                    type.ProcessPLCDatas(datas, isFirst, args);
                }
                catch (System.Exception ex)
                {
                    logger.Debug(ex.ToString());
                    succ = false;
                    continue;
                }
            }

            // False means at least one device threw during this call; it does not say which.
            return succ;
        }
    }
}
