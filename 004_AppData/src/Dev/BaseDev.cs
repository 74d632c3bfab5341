/*
 * Base device model. Each device belongs to a device type and a list of tanks and reads its index,
 * title and tankid text from an XML node. IsRunning derives the running state from the fiebars in
 * its tanks and resets StartRunTime whenever that state differs from the previous read. AutoAHDev
 * and AutoAreaDev only add four stored numeric settings each.
 */
using System;
using System.Collections.Generic;
using AppData.Line;
using AppData.Part;
using System.Xml;
using ClientUtil.Comm;
using ClientUtil.LogUtil;
using AppData.Comm;

namespace AppData.Dev
{
    public abstract class BaseDev
    {
        protected PlatingLog logger;
        public BaseDev(BaseDeviceType devType)
        {
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "");
            DevType = devType;
        }
        
        /// <summary>
        /// 设备类型
        /// </summary>
        public BaseDeviceType DevType;

        /// <summary>
        /// Filled through AddTank without duplicates.
        /// </summary>
        public List<TankData> Tanks = new List<TankData>();

        private int index = 0;
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        private string title = "";
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Result of the previous IsRunning read, used to detect a change of state.
        /// </summary>
        private bool _oldIsRun = false;
        /// <summary>
        /// Moved to the current time only when an IsRunning read sees the state flip, so it tracks
        /// changes observed by readers, not exact change times.
        /// </summary>
        public DateTime StartRunTime = DateTime.Now;
        public override string ToString()
        {
            return string.Format("{0}-{1}", Index, Title);
        }
        /// <summary>
        /// Raw tankid attribute text, stored unparsed by Init.
        /// </summary>
        public string TankIDs;
        /// <summary>
        /// A device counts as running when any tank holds a fiebar numbered above 0 whose part
        /// index is neither 0 nor PartNoMgr.EmptyBarPartID. Reading this property also updates
        /// StartRunTime and _oldIsRun.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                bool isrun = false;
                foreach (TankData item in Tanks)
                {
                    if (item.Fiebar != null && item.Fiebar.FiebarNo > 0 && item.Fiebar.PartIndex != PartNoMgr.EmptyBarPartID && item.Fiebar.PartIndex != 0)
                    {
                        isrun = true;
                        break;
                    }
                }
                if (_oldIsRun != isrun) StartRunTime = DateTime.Now;
                _oldIsRun = isrun;
                return isrun;
            }
        }

      
        /// <summary>
        /// Calls tank.AddDev for every tank passed in, even one already listed, but adds each tank
        /// to Tanks only once. A null or empty list does nothing.
        /// </summary>
        public  void AddTank(List<TankData> tanks)
        {
            if (tanks == null || tanks.Count == 0) return;
            foreach (TankData tank in tanks)
            {
                tank.AddDev(this);
                if (Tanks.IndexOf(tank) == -1)
                {
                    Tanks.Add(tank);
                }
            }
        }
        /// <summary>
        /// Reads only the attributes. Tanks are attached separately through AddTank.
        /// </summary>
        public virtual void Init(XmlNode node)
        {
            Index = CommUtils.GetIntNodeAttr(node, "index");
            Title = CommUtils.GetNodeAttr(node, "title");
            TankIDs = CommUtils.GetNodeAttr(node, "tankid");
        }

    }
    /// <summary>
    /// Adds four stored settings with no logic of their own.
    /// </summary>
    public class AutoAHDev : BaseDev
    {
        public AutoAHDev(BaseDeviceType devType) : base(devType) { }
        private double _AmountConfig = 0;
        /// <summary>
        /// 当前表面积设定值
        /// </summary>
        public double AmountConfig
        {
            get { return _AmountConfig; }
            set { _AmountConfig = value; }
        }

        private double _AddTimeConfig = 0;
        /// <summary>
        /// 当前添加时间设定值
        /// </summary>
        public double AddTimeConfig
        {
            get { return _AddTimeConfig; }
            set { _AddTimeConfig = value; }
        }


        private double _Summary = 0;
        /// <summary>
        /// 当前运行时间
        /// </summary>
        public double Summary
        {
            get { return _Summary; }
            set { _Summary = value; }
        }


        private double _TotalSummary = 0;
        /// <summary>
        /// 总运行时间
        /// </summary>
        public double TotalSummary
        {
            get { return _TotalSummary; }
            set { _TotalSummary = value; }
        }
    }
    /// <summary>
    /// Same four stored settings as AutoAHDev, kept as a separate type.
    /// </summary>
    public class AutoAreaDev : BaseDev
    {
        public AutoAreaDev(BaseDeviceType devType) : base(devType) { }
        private double _AmountConfig = 0;
        /// <summary>
        /// 当前表面积设定值
        /// </summary>
        public double AmountConfig
        {
            get { return _AmountConfig; }
            set { _AmountConfig = value; }
        }


        private double _AddTimeConfig = 0;
        /// <summary>
        /// 当前添加时间设定值
        /// </summary>
        public double AddTimeConfig
        {
            get { return _AddTimeConfig; }
            set { _AddTimeConfig = value; }
        }


        private double _Summary = 0;
        /// <summary>
        /// 当前运行时间
        /// </summary>
        public double Summary
        {
            get { return _Summary; }
            set { _Summary = value; }
        }


        private double _TotalSummary = 0;
        /// <summary>
        /// 总运行时间
        /// </summary>
        public double TotalSummary
        {
            get { return _TotalSummary; }
            set { _TotalSummary = value; }
        }

    }

}
