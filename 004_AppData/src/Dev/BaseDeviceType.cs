/*
 * Builds device objects from XML configuration and copies values from PLC data blocks into them.
 * BaseDeviceType.Init reads the devclass attribute, and InitDevs creates one BaseDev per
 * configured item by reflection, attaching tanks looked up through LineMgr. Subclasses override
 * Init to bind named PLC blocks and override ProcessPLCDatas to copy freshly read values into
 * device properties, either by reflection on a configured property name or into dedicated fields.
 * GetReadBlocks reports the blocks each type reads from. Order matters: base.Init must fill Devs
 * before a block is initialised with Devs.Count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ClientUtil.Comm;
using AppData.Config;
using System.Reflection;
using AppData.Line;
using ClientUtil.LogUtil;

namespace AppData.Dev
{
    /// <summary>
    /// 设备类型的基类
    /// </summary>
    public abstract class BaseDeviceType
    {
        public BaseDeviceType()
        {
            // Every device type writes to the shared default log; MultiBlockDevType uses it to
            // record failures when setting a property.
            this.logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "");
        }

        protected PlatingLog logger;

        /// <summary>
        /// 获取设备
        /// </summary>
        public BaseDev GetDevByName(string name)
        {
            foreach (BaseDev dev in this.Devs)
            {
                // A device matches on its Title ignoring case, or on its Index as exact decimal
                // text (for example "3" for Index 3). The middle test compares name with this
                // type's own ToString, so when that matches, the first device in Devs is returned
                // whatever its title. name must not be null, since Equals is called on it.
                if (name.Equals(dev.Title, StringComparison.OrdinalIgnoreCase)
                    || name.Equals(this.ToString(), StringComparison.OrdinalIgnoreCase)
                    || name.Equals(dev.Index.ToString()))
                    return dev;
            }
            // No match, or an empty Devs list, gives null, so callers must check the result.
            return null;
        }

        /// <summary>
        /// 名称，内部使用的名称
        /// </summary>
        public string Name;

        /// <summary>
        /// 中文名称，对外名称
        /// </summary>
        public string Title;

        /// <summary>
        /// 设备列表节点，系统内部不能改变这个集合中的项
        /// </summary>
        public List<BaseDev> Devs = new List<BaseDev>();

        /// <summary>
        /// 开发语言的类名称，可能与名称不同
        /// </summary>
        public string DevClassName;

        /// <summary>
        /// 初始化
        /// </summary>
        public virtual void Init(XmlNode cfgRoot)
        {
            // devclass is the full type name looked up in this assembly for every device. It must
            // be read before InitDevs runs, because InitDevs resolves each device type from it.
            this.DevClassName = CommUtils.GetNodeAttr(cfgRoot, "devclass");

            // A missing devs node leaves Devs empty instead of failing; subclasses that size PLC
            // blocks by Devs.Count then pass zero.
            XmlNode devs = cfgRoot.SelectSingleNode("devs");
            if (devs != null)
                this.InitDevs(devs);
        }

        /// <summary>
        /// 初始化每个设备
        /// </summary>
        public virtual void InitDevs(XmlNode devRoot)
        {
            //初始化设备列表的设备
            Assembly asm = Assembly.GetExecutingAssembly();
            // Two layouts are accepted: an item node creates one device, and a group node creates
            // one device per nested item and supplies a shared tankid fallback. Child nodes with
            // any other name, comments included, are ignored.
            foreach (XmlNode xnDev in devRoot.ChildNodes)
            {
                if (xnDev.Name=="item")
                {
                    // The type is resolved only inside the executing assembly from the devclass
                    // name. The chosen class needs a constructor that takes the device type, which
                    // is passed as the single argument.
                    Type devType = asm.GetType(this.DevClassName);
                    BaseDev curDev = Activator.CreateInstance(devType, new object[] { this }) as BaseDev;
                    // If the created object is not a BaseDev, the as-cast gives null and the item
                    // is skipped without any log entry.
                    if (curDev == null)
                        continue;
                    // TankIDs is read only after Init(xnDev), so the value the device holds after
                    // initialising from its own node decides its tanks.
                    curDev.Init(xnDev);

                    List<TankData> tanks = LineMgr.GetTanks(curDev.TankIDs);
                    curDev.AddTank(tanks);
                    // Devs keeps configuration order, and GetDevByName relies on that order when
                    // it returns the first match.
                    this.Devs.Add(curDev);
                }
                else if (xnDev.Name == "group")
                {
                    // The group-level tankid applies only to nested items whose own TankIDs is
                    // null or empty. For example, in a group with tankid A, an item without
                    // tankids gets the tanks for A, while an item with tankids B keeps B.
                    string tankIDs = CommUtils.GetNodeAttr(xnDev, "tankid");
                    foreach (XmlNode xnSubDev in xnDev.SelectNodes("item"))
                    {
                        Type devType = asm.GetType(this.DevClassName);
                        BaseDev curDev = Activator.CreateInstance(devType, new object[] { this }) as BaseDev;
                        if (curDev == null)
                            continue;
                        curDev.Init(xnSubDev);

                        List<TankData> tanks = LineMgr.GetTanks(string.IsNullOrEmpty(curDev.TankIDs) ? tankIDs : curDev.TankIDs);
                        curDev.AddTank(tanks);
                        this.Devs.Add(curDev);
                    }
                }
            }
        }

        /// <summary>
        /// 处理从PLC读到的数据
        /// </summary>
        /// <param name="args">其它参数，比如批次ID</param>
        /// <param name="datas">都读取到PLC数据块</param>
        /// <returns>是否继续处理其它设备类型</returns>
        public virtual bool ProcessPLCDatas(List<PLCDataBlock> datas,bool isFirst,DictionaryEx<string,object> args)
        {
            // The base type consumes no data and returns true, which by the documented contract
            // lets processing continue with other device types.
            return true;
        }

        /// <summary>
        /// The base type reads no blocks, so it returns an empty list instead of null and callers
        /// can iterate without a check.
        /// </summary>
        public virtual List<PLCDataBlock> GetReadBlocks()
        {
            return new List<PLCDataBlock>();
        }
    }

    /// <summary>
    /// 一般性的设备
    /// </summary>
    public class CommonDevType:BaseDeviceType
    {

    }

    /// <summary>
    /// 一般性的设备
    /// </summary>
    public class CommonDev:BaseDev
    {
        /// <summary>
        /// The public constructor takes a BaseDeviceType, which matches the single argument
        /// InitDevs passes to Activator.CreateInstance, so CommonDev can be named as devclass.
        /// </summary>
        public CommonDev(BaseDeviceType devType)
            : base(devType)
        {

        }

        /// <summary>
        /// Prop1 to Prop3 are double and Status1 is bool. These are the two property kinds
        /// MultiBlockDevType.ProcessPLCDatas can fill by reflection when a readblock names them.
        /// </summary>
        private double _Prop1;
        public double Prop1
        {
            get { return _Prop1; }
            set { _Prop1 = value; }
        }

        private double _Prop2;
        public double Prop2
        {
            get { return _Prop2; }
            set { _Prop2 = value; }
        }

        private double _Prop3;
        public double Prop3
        {
            get { return _Prop3; }
            set { _Prop3 = value; }
        }

        private bool _Status1;
        public bool Status1
        {
            get { return _Status1; }
            set { _Status1 = value; }
        }
    }

    /// <summary>
    /// 设备，存在数据块长度与设备列表长度不一致的情况
    /// 数据块只包含一个数值，通过属性名来设置
    /// </summary>
    public class MultiBlockDevType:BaseDeviceType
    {
        /// <summary>
        /// 读取数据块列表
        /// </summary>
        public List<DevBlockConfig> ReadBlocks = new List<DevBlockConfig>();

        /// <summary>
        /// PropBlockDict indexes the same read configs by property name. A later readblock for the
        /// same property replaces the earlier entry here, while ReadBlocks still keeps both.
        /// </summary>
        public DictionaryEx<string, DevBlockConfig> PropBlockDict = new DictionaryEx<string, DevBlockConfig>();

        /// <summary>
        /// Keyed by block name, so duplicate write blocks keep only the last one. Write entries are
        /// stored without resolving a PLC block.
        /// </summary>
        public DictionaryEx<string, DevBlockConfig> WriteBlock = new DictionaryEx<string, DevBlockConfig>();

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="cfgRoot">配置节点</param>
        public override void Init(XmlNode cfgRoot)
        {
            // base.Init runs first so that Devs is already filled when a read block is initialised
            // with Devs.Count.
            base.Init(cfgRoot);

            //初始化读取的数据块
            DevBlockConfig blockCfg;
            foreach (XmlNode xnBlock in cfgRoot.SelectNodes("readblock/item"))
            {
                blockCfg = new DevBlockConfig();
                blockCfg.Block = CommUtils.GetNodeAttr(xnBlock, "block");
                blockCfg.PLCBlock = PLCConfig.GetBlock(blockCfg.Block);
                blockCfg.Property = CommUtils.GetNodeAttr(xnBlock, "property");
                // Entries whose block name has no PLC block, or that name no property, are
                // dropped, so every stored read config has a non-null PLCBlock and a property
                // name.
                if (blockCfg.PLCBlock == null || string.IsNullOrEmpty(blockCfg.Property))
                    continue;

                // A block shared by several types is initialised only once, by whichever type
                // reaches it first, using that type's device count. For example, with 4 devices
                // Init is called with 4, and a later type with 6 devices does not initialise it
                // again.
                if(!blockCfg.PLCBlock.HasInited)
                {
                    blockCfg.PLCBlock.Init(this.Devs.Count);
                }

                blockCfg.Desc = CommUtils.GetNodeAttr(xnBlock, "desc");
                blockCfg.DataType = CommUtils.GetNodeAttr(xnBlock, "type");
                this.ReadBlocks.Add(blockCfg);
                this.PropBlockDict[blockCfg.Property] = blockCfg;
            }

            //设置
            foreach (XmlNode xnBlock in cfgRoot.SelectNodes("writeblock/item"))
            {
                blockCfg = new DevBlockConfig();
                blockCfg.Block = CommUtils.GetNodeAttr(xnBlock, "block");
                blockCfg.Desc = CommUtils.GetNodeAttr(xnBlock, "desc");
                blockCfg.Property = CommUtils.GetNodeAttr(xnBlock, "property");
                blockCfg.DataType = CommUtils.GetNodeAttr(xnBlock, "type");
                this.WriteBlock[blockCfg.Block] = blockCfg;
            }
        }

        /// <summary>
        /// 解析数据块数据到设备的属性中
        /// </summary>
        public override bool ProcessPLCDatas(List<PLCDataBlock> datas, bool isFirst, DictionaryEx<string, object> args)
        {
            // 数据块中的一个数值对应一个属性
            PropertyInfo pi;
            bool newvalue;
            PLCDataBlockItem item;
            double val;

            // A block without a new read (isNewRead false) is skipped, so device properties keep
            // their last values until the block is read again.
            foreach (DevBlockConfig blockCfg in this.ReadBlocks)
            {
                if (!blockCfg.PLCBlock.isNewRead)
                    continue;

                foreach (BaseDev dev in this.Devs)
                {
                    // Device Index is 1-based: Index 1 maps to Items[0], and 0, negative values or
                    // values beyond Items.Count are skipped. For example, with 3 items, Index 3
                    // uses Items[2] while Index 4 is ignored.
                    if (dev.Index <= 0 || dev.Index > blockCfg.PLCBlock.Items.Count)
                        continue;

                    // The property is looked up by the configured name on the device's runtime
                    // type. A name the device class lacks gives null and is skipped without a log
                    // entry.
                    pi = dev.GetType().GetProperty(blockCfg.Property);
                    if (pi == null)
                        continue;
                    try
                    {
                        // A bool property takes the bit for the device Index through GetBitValue,
                        // and a failed bit read leaves it unchanged. Any other property is given
                        // the first sub-item's value as a double.
                        if (pi.PropertyType == typeof(bool))
                        {
                            if (!blockCfg.PLCBlock.GetBitValue(dev.Index, out newvalue))
                                continue;
                            pi.SetValue(dev, newvalue, null);
                        }
                        else//只支持double类型
                        {
                            item = blockCfg.PLCBlock.Items[dev.Index-1];
                            val = item.SubItems[0].GetLocalDoubleValue();
                            pi.SetValue(dev, val, null);
                        }
                    }
                    catch (Exception exp)
                    {
                        // A failure for one device is logged only at Debug level, and the loop
                        // continues with the remaining devices and blocks.
                        this.logger.Debug(string.Format("Dev[{0}]Set Property[{1}]Value Fail:{2}", dev.Title, blockCfg.Property, exp.Message));
                    }
                }
            }

            // Returns true on every normal completion, so later device types are still processed.
            return true;
        }

        public override List<PLCDataBlock> GetReadBlocks()
        {
            // One entry per read config, in configuration order; a block used by two configs
            // appears twice in the list.
            List<PLCDataBlock> res = new List<PLCDataBlock>();
            foreach (DevBlockConfig blockCfg in this.ReadBlocks)
                res.Add(blockCfg.PLCBlock);
            return res;
        }
    }

    /// <summary>
    /// 一个数据块对对应一个设备，但是
    /// 一个数据块包含了多个数值
    /// 这与Block/Print是不同的，Block/Print是数据块数据里定义了接口
    /// </summary>
    public class SingleBlockDevType : BaseDeviceType
    {
        /// <summary>
        /// 设备数据块的名称
        /// </summary>
        public string DevBlockName;

        /// <summary>
        /// 设备对应的数据块
        /// </summary>
        public PLCDataBlock PLCBlock=null;

        /// <summary>
        /// 项定义的列表
        /// </summary>
        public List<DevBlockConfig> SubBlocks = new List<DevBlockConfig>();
        /// <summary>
        /// Keyed by property name, so a duplicated property keeps the last sub-item config, while
        /// SubBlocks keeps all of them.
        /// </summary>
        public DictionaryEx<string, DevBlockConfig> PropSubBlockDict = new DictionaryEx<string, DevBlockConfig>();

        public override void Init(XmlNode cfgRoot)
        {
            // base.Init runs first so that Devs.Count is known when the block is initialised
            // below.
            base.Init(cfgRoot);

            this.DevBlockName = CommUtils.GetNodeAttr(cfgRoot, "block");
            // An unknown block name leaves PLCBlock null, and ProcessPLCDatas then returns at once
            // without touching any device.
            this.PLCBlock = PLCConfig.GetBlock(this.DevBlockName);
            if (this.PLCBlock != null && !this.PLCBlock.HasInited)
            {
                this.PLCBlock.Init(this.Devs.Count);
            }

            DevBlockConfig blockCfg;
            // Each sub-item config links a named sub-item inside a device's block item to a
            // property of that device.
            foreach (XmlNode xn in cfgRoot.SelectNodes("subitems/item"))
            {
                blockCfg = new DevBlockConfig();
                blockCfg.SubItemName = CommUtils.GetNodeAttr(xn, "subitem");
                blockCfg.Desc = CommUtils.GetNodeAttr(xn, "desc");
                blockCfg.Property = CommUtils.GetNodeAttr(xn, "property");
                this.SubBlocks.Add(blockCfg);
                this.PropSubBlockDict[blockCfg.Property] = blockCfg;
            }
        }

        public override bool ProcessPLCDatas(List<PLCDataBlock> datas,bool isFirst, DictionaryEx<string, object> args)
        {
            //因为是对应的单数据块
            if (this.PLCBlock == null)
                return true;
            // Without a new read, device values stay as they are, and the method still returns
            // true so other types go on.
            if (!this.PLCBlock.isNewRead)
                return true;

            PLCDataBlockItem blockItem;
            PropertyInfo pi;
            PLCDataBlockSubItem val;
            double v;
            //用设备的值来刷新数据项的值，数据块只用来刷新设备显示，不用来设置数据块
            foreach (BaseDev dev in this.Devs)
            {
                // Each device uses block item Index - 1 as its own item; out-of-range indices are
                // skipped by the same 1-based rule as in MultiBlockDevType.
                if (dev.Index <= 0 || dev.Index > this.PLCBlock.Items.Count)
                    continue;
                blockItem = this.PLCBlock.Items[dev.Index - 1];
                foreach (DevBlockConfig subBlock in this.SubBlocks)
                {
                    pi = dev.GetType().GetProperty(subBlock.Property);
                    if (pi == null)
                        continue;
                    // The sub-item is looked up by name in the item's dictionary, and a null
                    // result skips only that property.
                    val = blockItem.SubItemDict[subBlock.SubItemName];
                    if (val == null)
                        continue;
                    v = val.GetLocalDoubleValue();
                    // Values are always set as double, so a mapped property must accept a double
                    // for SetValue to succeed.
                    pi.SetValue(dev, v, null);
                }
            }

            return true;
        }

        public override List<PLCDataBlock> GetReadBlocks()
        {
            // The list holds PLCBlock even when the block name was not found, so callers can then
            // receive a one-element list whose entry is null.
            return new List<PLCDataBlock>() { this.PLCBlock };
        }
    }


    /// <summary>
    /// 设备块的配置
    /// 数据块与设备属性的映射关系
    /// </summary>
    public class DevBlockConfig
    {
        /// <summary>
        /// 块名
        /// </summary>
        public string Block;

        /// <summary>
        /// PLC数据块块
        /// </summary>
        public PLCDataBlock PLCBlock;

        /// <summary>
        /// 数据块子项名
        /// </summary>
        public string SubItemName;

        /// <summary>
        /// 块说明
        /// </summary>
        public string Desc;

        /// <summary>
        /// 属性名，需要与实例属性一致
        /// </summary>
        public string Property;

        /// <summary>
        /// 类型
        /// </summary>
        public string DataType;
    }

    /// <summary>
    /// 清洗机
    /// </summary>
    public class DryDevType:BaseDeviceType
    {
        /// <summary>
        /// Holds the last configured devs item; the type treats that device as its single station.
        /// </summary>
        public DryDev Dry;

        /// <summary>
        /// 默认两个点
        /// </summary>
        public override void Init(XmlNode cfgRoot)
        {
            // Devs is cleared and base.Init is not called, so devclass and InitDevs are not used:
            // each device is built directly as a DryDev.
            this.Devs.Clear();

            DryDev dev;
            int ind;
            TankData td;
            foreach (XmlNode xn in cfgRoot.SelectNodes("devs/item"))
            {
                dev = new DryDev(this);
                // Each of the four position attributes is read as an integer tank id and resolved
                // through LineMgr.GetTank.
                ind = CommUtils.GetIntNodeAttr(xn, "readyenter");
                dev.ReadyEnter = LineMgr.GetTank(ind);
                ind = CommUtils.GetIntNodeAttr(xn, "enter");
                dev.EnterPos = LineMgr.GetTank(ind);
                ind = CommUtils.GetIntNodeAttr(xn, "readyout");
                dev.ReadyOut = LineMgr.GetTank(ind);
                ind = CommUtils.GetIntNodeAttr(xn, "out");
                dev.OutPos = LineMgr.GetTank(ind);

                // Index and Title are set here by hand, because this path does not call the
                // device's own Init.
                dev.Index = CommUtils.GetIntNodeAttr(xn, "index");
                dev.Title = CommUtils.GetNodeAttr(xn, "title");
                string tankids = CommUtils.GetNodeAttr(xn, "tankids");
                // tankids is split on commas. Parts that are not integers, or that find no tank,
                // are skipped; for example, "3,x,5" adds tanks 3 and 5 when both exist.
                foreach (string siTankid in tankids.Split(','))
                {
                    if (int.TryParse(siTankid, out ind))
                    {
                        td = LineMgr.GetTank(ind);
                        if (td != null)
                            dev.Tanks.Add(td);
                    }
                }
                //默认只有一个处理站
                this.Dry = dev;
                // Every configured item is added to Devs, even though Dry keeps only the last one.
                this.Devs.Add(dev);
            }
        }
    }

    public class DryDev : BaseDev
    {
        public DryDev(BaseDeviceType devType) 
            : base(devType)
        {

        }

        /// <summary>
        /// The four positions are filled from the readyenter, enter, readyout and out attributes by
        /// DryDevType.Init.
        /// </summary>
        public TankData ReadyEnter;
        public TankData EnterPos;
        public TankData OutPos;
        public TankData ReadyOut;


    }

    /// <summary>
    /// 槽子配液
    /// </summary>
    public class MgrTankDev:BaseDev
    {
        public MgrTankDev(BaseDeviceType devType) 
            : base(devType)
        {

        }

        /// <summary>
        /// These four values are plain double properties, so they can be filled by name through the
        /// reflection mapping of MultiBlockDevType or SingleBlockDevType.
        /// </summary>
        private double _AmountConfig;

        /// <summary>
        /// 设置总量，不用添加多余的部分
        /// </summary>
        public double AmountConfig
        {
            get { return _AmountConfig; }
            set { _AmountConfig = value; }
        }

        private double _AddTimeConfig;
        /// <summary>
        /// 添加时间
        /// </summary>
        public double AddTimeConfig
        {
            get { return _AddTimeConfig; }
            set { _AddTimeConfig = value; }
        }

        private double _Summary;

        /// <summary>
        /// 汇总值
        /// </summary>
        public double Summary
        {
            get { return _Summary; }
            set { _Summary = value; }
        }

        private double _TotalSummary;
        /// <summary>
        /// 总汇总值
        /// </summary>
        public double TotalSummary
        {
            get { return _TotalSummary; }
            set { _TotalSummary = value; }
        }
    }

    /// <summary>
    /// Tracks the PLC's running program: program.actual supplies the current program number and the
    /// elapsed time, and program.setting supplies one configured time per program device.
    /// </summary>
    public class ProgramDevType : BaseDeviceType
    {
        //当前时间
        public double CurrActualTime=0d;

        //当前程序
        public int CurrProgID=0;

        //当前程序
        public ProgramDev CurrProgram=null;

        /// <summary>
        /// Maps a program number (the device Index) to its device, so the program number read from
        /// the PLC can be turned into a device.
        /// </summary>
        public DictionaryEx<int,ProgramDev> ProgDict = new DictionaryEx<int,ProgramDev>();

        //定义的数据块
        public PLCDataBlock Block_Setting = null;
        //设置数据块的值
        public PLCDataBlock Block_Actual = null;


        public PLCDataBlockSubItem SubItemActualTime = null;
        public PLCDataBlockSubItem SubItemCurrProgram = null;

        public override void Init(XmlNode cfgRoot)
        {
            // Both blocks are fetched by fixed names and initialised here without checking
            // HasInited. Block_Setting is sized by its own ItemCount, and Block_Actual by one
            // item.
            this.Block_Setting = PLCConfig.GetBlock("program.setting");
            this.Block_Setting.Init(this.Block_Setting.ItemCount);

            this.Block_Actual = PLCConfig.GetBlock("program.actual");
            this.Block_Actual.Init(1);

            // Both sub-items are cached from the single actual item, so ProcessPLCDatas reads them
            // without dictionary lookups.
            this.SubItemActualTime = this.Block_Actual.Items[0].SubItemDict["actual"];
            this.SubItemCurrProgram = this.Block_Actual.Items[0].SubItemDict["currprogram"];

            // base.Init is not called; program devices are built directly from the devs/item
            // nodes.
            this.Devs.Clear(); this.ProgDict.Clear();
            ProgramDev dev;
            foreach (XmlNode xn in cfgRoot.SelectNodes("devs/item"))
            {
                dev = new ProgramDev(this);
                dev.Index = CommUtils.GetIntNodeAttr(xn, "index");
                dev.Title = CommUtils.GetNodeAttr(xn, "title");
                // Each program device binds to the first sub-item of setting item Index - 1, so
                // Index must lie between 1 and the setting block's item count. For example, Index
                // 2 reads Items[1].SubItems[0].
                dev.PLCSubItem = this.Block_Setting.Items[dev.Index - 1].SubItems[0];

                this.Devs.Add(dev);
                this.ProgDict[dev.Index] = dev;
            }
        }

        public override bool ProcessPLCDatas(List<PLCDataBlock> datas, bool isFirst, DictionaryEx<string, object> args)
        {
            // Actual values are copied and published to GloableVars only after a fresh read of
            // program.actual.
            if (this.Block_Actual.isNewRead)
            {
                // The program number arrives as a double and the int cast truncates it toward
                // zero, so 3.0 becomes 3.
                this.CurrProgID = (int)this.SubItemCurrProgram.GetLocalDoubleValue();
                this.CurrProgram = this.ProgDict[this.CurrProgID];
                this.CurrActualTime = this.SubItemActualTime.GetLocalDoubleValue();
                GloableVars.SetVariable(GloableVars.VarName_CurrProgram, this.CurrProgID);
                // If the program lookup gives null, 0 is published as the configured period time.
                GloableVars.SetVariable(GloableVars.VarName_ConfigPeriodTime, this.CurrProgram == null ? 0 : this.CurrProgram.ConfigTime);
                GloableVars.SetVariable(GloableVars.VarName_ActualPeriodTime, this.CurrActualTime);
            }

            // Setting values are truncated to whole numbers when copied into ConfigTime, so 12.7
            // becomes 12.
            if (this.Block_Setting.isNewRead)
            {
                foreach (ProgramDev dev in this.Devs)
                {
                    dev.ConfigTime = (int)(dev.PLCSubItem.GetLocalDoubleValue());
                }
            }

            return true;
        }
    }

    public class ProgramDev:BaseDev
    {
        public ProgramDevType Parent;

        public PLCDataBlockSubItem PLCSubItem;

        public double ConfigTime=0;

        public ProgramDev(BaseDeviceType devType) 
            : base(devType)
        {
            // Parent is the owning type when it is a ProgramDevType; the as-cast gives null for
            // any other BaseDeviceType.
            Parent = this.DevType as ProgramDevType;
        }

    }

    /// <summary>
    /// 设备类型
    /// </summary>
    public class SameTankDevType : BaseDeviceType
    {
        /// <summary>
        /// 选择的块
        /// </summary>
        public PLCDataBlock Block_Select = null;

        /// <summary>
        /// 下个槽位置块
        /// </summary>
        public PLCDataBlock Block_Next = null;

        public override void Init(XmlNode cfgRoot)
        {
            // Both blocks use fixed names and are initialised with one item each. Every
            // SameTankDev indexes the sub-items of that single item.
            this.Block_Select = PLCConfig.GetBlock("sametank.seltank");
            this.Block_Select.Init(1);

            this.Block_Next = PLCConfig.GetBlock("sametank.next");
            this.Block_Next.Init(1);

            // Devs is cleared and base.Init is not called, so devices come only from the item
            // children of the config root.
            this.Devs.Clear();

            SameTankDev tmpDev;
            PLCDataBlockItem pdbItem;

            SameTankDevItem tmpItem;
            foreach (XmlNode xn in cfgRoot.SelectNodes("item"))
            {
                tmpDev = new SameTankDev(this);
                tmpDev.ID = CommUtils.GetNodeAttr(xn, "id");
                tmpDev.Title = CommUtils.GetNodeAttr(xn, "title");

                tmpDev.SelIndex = CommUtils.GetIntNodeAttr(xn, "selindex");
                tmpDev.CfgIndex = CommUtils.GetIntNodeAttr(xn, "cfgindex");
                tmpDev.ShowIndex = CommUtils.GetIntNodeAttr(xn, "showindex");

                pdbItem = this.Block_Select.Items[0];
                // SelIndex is 1-based: 1 maps to SubItems[0] of the single select item. A value of
                // 0, a negative value or one beyond the sub-item count leaves SelPLCItem null, and
                // ProcessPLCDatas then skips the device's usage update.
                tmpDev.SelPLCItem = tmpDev.SelIndex > 0 
                    && tmpDev.SelIndex <= pdbItem.SubItems.Count ? pdbItem.SubItems[tmpDev.SelIndex-1] : null;

                pdbItem = this.Block_Next.Items[0];
                // CfgIndex and ShowIndex select sub-items of the same next item independently,
                // under the same 1-based rule. A null result leaves CurrCfgNext or CurrNext
                // unchanged on each read.
                tmpDev.NextCfgPLCItem = tmpDev.CfgIndex > 0 && tmpDev.CfgIndex <= pdbItem.SubItems.Count 
                    ? pdbItem.SubItems[tmpDev.CfgIndex - 1] : null;
                tmpDev.NextShowPLCItem = tmpDev.ShowIndex > 0 && tmpDev.ShowIndex <= pdbItem.SubItems.Count
                    ? pdbItem.SubItems[tmpDev.ShowIndex - 1] : null;

                foreach (XmlNode xnSub in xn.SelectNodes("dev"))  
                {
                    tmpItem = new SameTankDevItem();
                    tmpItem.Index = CommUtils.GetIntNodeAttr(xnSub, "index");
                    tmpItem.Title = CommUtils.GetNodeAttr(xnSub, "title");
                    // tankid defaults to 0 when the attribute is missing. A position whose tank
                    // lookup gives null is dropped, and it is added neither to Items nor to the
                    // device's tanks.
                    tmpItem.Tank = LineMgr.GetTank(CommUtils.GetIntNodeAttr(xnSub, "tankid", 0));
                    if(tmpItem.Tank==null)
                        continue;
                    // The tank is also added to the device's own tank list, so the device is
                    // linked to every tank it can use.
                    tmpDev.AddTank(new List<TankData>{tmpItem.Tank});
                    tmpDev.Items.Add(tmpItem);
                }
                this.Devs.Add(tmpDev);
            }
        }


        public override bool ProcessPLCDatas(List<PLCDataBlock> datas, bool isFirst, ClientUtil.Comm.DictionaryEx<string, object> args)
        {
            SameTankDev sameDev;
            if (this.Block_Select.isNewRead)
            {
                ushort bitValue;
                foreach (BaseDev dev in this.Devs)
                {
                    // Every device in Devs was created as a SameTankDev by Init, which this cast
                    // depends on.
                    sameDev = (SameTankDev)dev;
                    if (sameDev.SelPLCItem == null)
                        continue;
                    // The select value is a bit mask; the ushort cast keeps it to 16 bits.
                    bitValue = (ushort)sameDev.SelPLCItem.GetLocalDoubleValue();
                    foreach (SameTankDevItem item in sameDev.Items)
                    {
                        // A clear bit marks a position as in use, and bit Index - 1 belongs to
                        // item Index. For example, value 5 (binary 101) with items 1 to 3 gives
                        // item 1 false, item 2 true and item 3 false.
                        item.InUse = ((1 << (item.Index - 1)) & bitValue)==0;
                    }
                }
            }

            if (this.Block_Next.isNewRead)
            {
                foreach (BaseDev dev in this.Devs)
                {
                    sameDev = (SameTankDev)dev;
                    if(sameDev.NextCfgPLCItem !=null)
                    {
                        // The next positions are truncated to int from the double value the PLC
                        // sub-item gives.
                        sameDev.CurrCfgNext = (int)sameDev.NextCfgPLCItem.GetLocalDoubleValue();
                    }
                    if(sameDev.NextShowPLCItem!=null)
                    {
                        sameDev.CurrNext = (int)sameDev.NextShowPLCItem.GetLocalDoubleValue();
                    }
                }
            }
            // Returns true so other device types are still processed.
            return true;
        }
    }

    /// <summary>
    /// 需要判断复用槽位的设备，只需要知道复用的槽位，和它对应的下一个，比如WasherEx
    /// 最多支持折叠8个
    /// </summary>
    public class SameTankDev : BaseDev
    {
        public string ID;

        //配置的下一个使用
        public PLCDataBlockSubItem SelPLCItem;
        //配置使用的下一个位置
        public PLCDataBlockSubItem NextCfgPLCItem;
        //显示使用的下一个位置
        public PLCDataBlockSubItem NextShowPLCItem;
        //使用状态的位数
        public int SelIndex;
        //配置使用的下一个位置的索引
        public int CfgIndex;
        //显示使用的下一个的索引
        public int ShowIndex;

        /// <summary>
        /// Holds only the positions whose tank was found, in configuration order.
        /// </summary>
        public List<SameTankDevItem> Items = new List<SameTankDevItem>();

        public SameTankDev(BaseDeviceType devType)
            : base(devType)
        {
           
        }

        //当前使用的下一个配置值
        private int _CurrCfgNext;
        public int CurrCfgNext
        {
            get { return _CurrCfgNext; }
            set { _CurrCfgNext = value; }
        }

        //当前设备使用的下一个槽
        private int _CurrNext;
        public int CurrNext
        {
            get { return _CurrNext; }
            set { _CurrNext = value; }
        }
    }

    /// <summary>
    /// One usable position of a SameTankDev. Index is the 1-based bit position in the select mask,
    /// and InUse is rewritten on each fresh read of sametank.seltank.
    /// </summary>
    public class SameTankDevItem
    {
        /// <summary>
        /// 使用下标
        /// </summary>
        public int Index;

        /// <summary>
        /// 标题
        /// </summary>
        public string Title;

        /// <summary>
        /// 对应的槽
        /// </summary>
        public TankData Tank;

        /// <summary>
        /// true:可用，假设冲洗未启用则置为false;
        /// </summary>
        public bool InUse = true;
    }

    /// <summary>
    /// 整流机
    /// </summary>
    public class RectifierDeviceType:MultiBlockDevType
    {
        /// <summary>
        /// 设备类型参数
        /// </summary>
        public PLCDataBlock BlockParam = null;

        /// <summary>
        /// 过载值
        /// </summary>
        public PLCDataBlockSubItem LimitPLCSubItem;

        /// <summary>
        /// 持续时间
        /// </summary>
        public PLCDataBlockSubItem TimePLCSubItem;

        /// <summary>
        /// 当前警戒值
        /// </summary>
        public double CurrWarningLimit;

        /// <summary>
        /// 当前警戒时间
        /// </summary>
        public double CurrWarningTime;

        public override void Init(XmlNode cfgRoot)
        {
            // base.Init fills Devs and the read blocks. The ConfigCurrent lookup below relies on a
            // readblock whose property is ConfigCurrent.
            base.Init(cfgRoot);

            // The value is compared with elapsed TotalSeconds, so it is a number of seconds.
            this.StopDataInterval = CommUtils.GetDoubleNodeAttr(cfgRoot, "stopdatainterval");

            // The parameter block has a fixed name and one item, which holds the limit and warning
            // sub-items.
            this.BlockParam = PLCConfig.GetBlock("recfierparam");
            this.BlockParam.Init(1);

            // The read config mapped to ConfigCurrent is cached, because its block is read for
            // setpoints on every cycle.
            this.ConfigDataBlock = this.PropBlockDict["ConfigCurrent"];

            this.LimitPLCSubItem = this.BlockParam.Items[0].SubItemDict["limit"];
            this.TimePLCSubItem = this.BlockParam.Items[0].SubItemDict["warning"];
        }

        /// <summary>
        /// Seconds between saved samples for a stopped device; 0 turns off saving while a device is
        /// stopped.
        /// </summary>
        public double StopDataInterval = 0;

        /// <summary>
        /// 设定值的块
        /// </summary>
        public DevBlockConfig ConfigDataBlock;

        public override bool ProcessPLCDatas(List<PLCDataBlock> datas,bool isFirst, DictionaryEx<string, object> args)
        {
            // The base mapping runs first, so ActualCurrent, Voltage and the other mapped
            // properties are current before the save check.
            bool res = base.ProcessPLCDatas(datas,isFirst, args);
            // The warning limit and time are taken only on the first call; later reads of the
            // parameter block do not update them.
            if (isFirst)
            {
                this.CurrWarningLimit = this.LimitPLCSubItem.GetLocalDoubleValue();
                this.CurrWarningTime = this.TimePLCSubItem.GetLocalDoubleValue();
            }

            PLCDataBlockItem item; double val;
  
            // The foreach casts every element, so every device in Devs must be a RectifierDev.
            foreach (RectifierDev dev in this.Devs)
            {
                //每次重新取一遍设置
                item = this.ConfigDataBlock.PLCBlock.Items[dev.Index - 1];
                // ConfigCurrent is refreshed on every call, even without a new read, from item
                // Index - 1 of the ConfigCurrent block. The values 1 and ConfigPoint are passed to
                // GetLocalDoubleValue.
                dev.ConfigCurrent = item.SubItems[0].GetLocalDoubleValue(1, dev.ConfigPoint);

                // A running device uses StartInterval for the first StartTime seconds after
                // StartRunTime and DataInterval after that; a stopped device uses
                // StopDataInterval. For example, with StartTime 60, StartInterval 5 and
                // DataInterval 30, a device 20 s after start saves every 5 s, and after 60 s every
                // 30 s.
                if (dev.IsRunning)
                {
                    if (dev.StartTime > 0 && (DateTime.Now - dev.StartRunTime).TotalSeconds < dev.StartTime)
                        val = dev.StartInterval;
                    else
                        val = dev.DataInterval;
                }
                else
                    val = this.StopDataInterval;
                // An interval of 0 turns saving off. Otherwise a save waits until at least val
                // seconds have passed since LastDataTime.
                if (val == 0 || (DateTime.Now - dev.LastDataTime).TotalSeconds < val)
                    continue;
                dev.SaveData();
            }
            return res;
        }
    }

    public class RectifierDev : BaseDev
    {
        public RectifierDev(BaseDeviceType devType)
            : base(devType)
        {

        }

        /// <summary>
        /// Created in Init and re-initialised by SaveData whenever the setpoint differs from its
        /// CurrStd.
        /// </summary>
        private RectifierProcData _procData;

        //冗余
        private TankData _Tank;

        private double _ActualCurrent;
        public double ActualCurrent
        {
            get { return _ActualCurrent; }
            set { _ActualCurrent = value; }
        }

        private double _ConfigCurrent;
        public double ConfigCurrent
        {
            get { return _ConfigCurrent; }
            set { _ConfigCurrent = value; }
        }

        private double _Voltage;
        public double Voltage
        {
            get { return _Voltage; }
            set { _Voltage = value; }
        }

        private bool _CommStatus;
        public bool CommStatus
        {
            get { return _CommStatus; }
            set { _CommStatus = value; }
        }

        private bool _StartStatus;
        public bool StartStatus
        {
            get { return _StartStatus; }
            set { _StartStatus = value; }
        }

        private string _ErrorCode;
        public string ErrorCode
        {
            get { return _ErrorCode; }
            set { _ErrorCode = value; }
        }

        /// <summary>
        /// Passed to GetLocalDoubleValue when RectifierDeviceType reads this device's setpoint.
        /// </summary>
        public int ConfigPoint = 0;

        /// <summary>
        /// DataInterval, StartTime and StartInterval are seconds compared against elapsed
        /// TotalSeconds in RectifierDeviceType.ProcessPLCDatas.
        /// </summary>
        public double DataInterval=0;
        public int StartTime=0;
        public int StartInterval=0;

        /// <summary>
        /// Starts at construction time, so the first save waits one full interval after the device
        /// is created.
        /// </summary>
        public DateTime LastDataTime = DateTime.Now;

        public override void Init(XmlNode node)
        {
            // The attributes are read after base.Init; ProcData stays null until this method has
            // run.
            base.Init(node);

            this.DataInterval = CommUtils.GetDoubleNodeAttr(node, "datainterval");
            this.ConfigPoint = CommUtils.GetIntNodeAttr(node, "configpoint");
            this.StartTime = CommUtils.GetIntNodeAttr(node, "starttime");
            this.StartInterval = CommUtils.GetIntNodeAttr(node, "startinterval");

            _procData = new RectifierProcData(this);
        }

        public RectifierProcData ProcData
        {
            get { return _procData; }
        }

        public bool SaveData()
        {
            // LastDataTime is set before the recorder is called, so the interval restarts even if
            // recording fails.
            this.LastDataTime = DateTime.Now;
            // A changed setpoint re-initialises the recorder with the new ConfigCurrent and 0
            // before the sample is passed on. For example, a setpoint change from 100 to 120 leads
            // to Init(120, 0).
            if(!(this._procData.CurrStd==this.ConfigCurrent))
            {
                //在正常运行中更新
                this._procData.Init(this.ConfigCurrent, 0);
            }
            // Without a tank, null is passed in place of Fiebar. The tanks are added after Init.
            _Tank = this.Tanks.Count > 0 ? this.Tanks[0] : null;
            this._procData.RecvData(this._Tank==null?null:this._Tank.Fiebar, this.ActualCurrent, this.Voltage);
            // Returns true on every normal completion.
            return true;
        }
    }

    /// <summary>
    /// 震动气缸
    /// </summary>
    public class ShockCylinderDev:BaseDev
    {
        public ShockCylinderDev(BaseDeviceType devType)
            : base(devType)
        {

        }
        /// <summary>
        /// StartTime, ShockTime, StopTime and RepeatTime are plain double properties, so they can
        /// be filled by name through the reflection mappings.
        /// </summary>
        private double _StartTime;
        /// <summary>
        /// 震动开始
        /// </summary>
        public double StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value; }
        }
        private double _ShockTime;
        /// <summary>
        /// 震动持续时间
        /// </summary>
        public double ShockTime
        {
            get { return _ShockTime; }
            set { _ShockTime = value; }
        }
        private double _StopTime;
        /// <summary>
        /// 震动停止时间
        /// </summary>
        public double StopTime
        {
            get { return _StopTime; }
            set { _StopTime = value; }
        }
        private double _RepeatTime;
        /// <summary>
        /// 震动重复时间
        /// </summary>
        public double RepeatTime
        {
            get { return _RepeatTime; }
            set { _RepeatTime = value; }
        }
    }

    /// <summary>
    /// Has the same four double timing properties as ShockCylinderDev, and they can be filled by
    /// name in the same way.
    /// </summary>
    public class ShockMotorDev : BaseDev
    {
        public ShockMotorDev(BaseDeviceType devType)
            : base(devType)
        {

        }

        private double _StartTime;
        /// <summary>
        /// 震动开始
        /// </summary>
        public double StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value; }
        }
        private double _ShockTime;
        /// <summary>
        /// 震动持续时间
        /// </summary>
        public double ShockTime
        {
            get { return _ShockTime; }
            set { _ShockTime = value; }
        }
        private double _StopTime;
        /// <summary>
        /// 震动停止时间
        /// </summary>
        public double StopTime
        {
            get { return _StopTime; }
            set { _StopTime = value; }
        }
        private double _RepeatTime;
        /// <summary>
        /// 震动重复时间
        /// </summary>
        public double RepeatTime
        {
            get { return _RepeatTime; }
            set { _RepeatTime = value; }
        }


    }
}
