/*
 * Models a fiebar that carries up to two part loads (slots A and B), together with the tank it is
 * in and its cycle history. It also holds a PLC-side snapshot of a bar and the rules for capturing
 * data per tank. FiebarCycle records the begin and end times of one stay in a tank. PLCFiebarParam
 * is compared against a FiebarData with SameAs. TankFiebarDataCfg sorts FiebarDataConfig rules by
 * trigger for one tank, and each FiebarDataConfig parses its Param string into a part, tank or
 * device source that GetValue reads.
 */
using System;
using System.Collections.Generic;
using AppData.Part;
using ClientUtil.Comm;
using AppData.Dev;

namespace AppData.Line
{
    /// <summary>
    /// 反射杆
    /// </summary>
    public class FiebarData
    {
        public int FiebarNo = 0;
        public int Seq = 0;
        private static int _SeqNum = 0;
        public int CurrHisID = 0;

        private PLCPartNo _Part = null;
        public int Qty = 0;
        public int FQty = 0;
        public string BatchNo = "";
        private PLCPartNo _PartB = null;
        public int QtyB = 0;
        public int FQtyB = 0;
        public string BatchNoB = "";

        public TankData CurrTank = null;
        public FiebarCycle PriorCycle = null;
        public FiebarCycle CurrCycle = null;

        public DateTime LoadTime = DateTime.Now;
        public DateTime UnloadTime = DateTime.Now;

        public bool Finished = false;

        public PLCFiebarParam LastPLCParam = null;

        public List<FiebarCycle> CycleHis = new List<FiebarCycle>();

        /// <summary>
        /// Seq comes from a process-wide counter, so the first bar created gets 1 and the next gets
        /// 2, independent of FiebarNo; nothing here resets the counter.
        /// </summary>
        public FiebarData()
        {
            _SeqNum++;
            Seq = _SeqNum;
        }

        public override string ToString()
        {
            return string.Format("{0}(Seq:{1})({2})", FiebarNo, Seq, (_Part == null ? "null" : _Part.ToString()));
        }

        public PLCPartNo PLCPart
        {
            set
            {
                _Part = value;
            }
            get
            {
                return _Part;
            }
        }

        public int PartIndex
        {
            get
            {
                return _Part == null ? 0 : _Part.Index;
            }
        }

        public string PartNo
        {
            get
            {
                return (_Part == null || _Part.Part == null ? "" : _Part.Part.PartNo);
            }
        }

        public FiebarStats Status
        {
            get
            {
                // Checks run in order: bar number 0 wins over everything, then zero quantity, then
                // a missing part. For example, FiebarNo 7 with Qty 0 and a part set reports
                // EmptyBar, while Qty 5 with no part reports EmptyTank.
                if (FiebarNo == 0)
                    return FiebarStats.NullBar;
                if (Qty == 0)
                    return FiebarStats.EmptyBar;
                if (_Part == null)
                    return FiebarStats.EmptyTank;

                return FiebarStats.Normal;
            }
        }

        public PLCPartNo PLCPartB
        {
            set
            {
                _PartB = value;
            }
            get
            {
                return _PartB;
            }
        }

        public int PartIndexB
        {
            get
            {
                return _PartB == null ? 0 : _PartB.Index;
            }
        }

        public string PartNoB
        {
            get
            {
                return (_PartB == null || _PartB.Part == null ? "" : _PartB.Part.PartNo);
            }
        }

        public FiebarStats StatusB
        {
            get
            {
                // Same order as Status, applied to the B slot; FiebarNo is shared by both slots.
                if (FiebarNo == 0)
                    return FiebarStats.NullBar;
                if (QtyB == 0)
                    return FiebarStats.EmptyBar;
                if (_PartB == null)
                    return FiebarStats.EmptyTank;

                return FiebarStats.Normal;
            }
        }

        /// <summary>
        /// 工艺流程完成
        /// </summary>
        /// <returns></returns>
        public bool FinishExps()
        {
            // Returns true unconditionally; no process state is checked.
            return true;
        }
    }

    //锅格游历周期
    public class FiebarCycle
    {
        public int CycleID = 0;

        public FiebarData Fiebar = null;

        public TankData Tank = null;

        public DateTime BeginTime = new DateTime();
        public DateTime EndTime = new DateTime();

        public PLCPartNo PartA = null;
        public int QtyA = 0;
        public string BatchNoA = "";


        public string ExpContent = "";

        public bool hasException = false;

        /// <summary>
        /// Set to "0" by either Begin method, "1" by EndCycle and "2" by EndInheriteCycle.
        /// </summary>
        private string _Status = "0";

        public bool OverTime = false;

        public FiebarCycle(TankData tank, FiebarData fiebar)
        {
            Tank = tank;

            Fiebar = fiebar;
        }

        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        public void BeginCycle(int soaktime)
        {
            // If the tank reports this bar as loaded or reports a bar as ready, timing starts now.
            // Otherwise BeginTime is backdated by soaktime seconds: soaktime 30 makes the cycle
            // look 30 s old, and 0 or a negative value starts it now.
            if (Tank.IsLoad(Fiebar) || Tank.IsFiebarReady)
                BeginTime = DateTime.Now;
            else
                BeginTime = (soaktime > 0 ? DateTime.Now.AddSeconds(-1 * soaktime) : DateTime.Now);
            // EndTime is provisionally now; EndCycle or EndInheriteCycle overwrites it.
            EndTime = DateTime.Now;
            _Status = "0";
        }

        public void BeginInheriteCycle(FiebarCycle priorCycle)
        {
            // Copying the prior cycle's times lets a stay time measured from BeginTime carry on
            // across the handover instead of restarting.
            BeginTime = priorCycle.BeginTime;
            EndTime = priorCycle.EndTime;
            _Status = "0";
        }

        public void EndCycle()
        {
            EndTime = DateTime.Now;
            _Status = "1";
        }
        public void EndInheriteCycle()
        {
            EndTime = DateTime.Now;
            _Status = "2";
        }
    }

    public class PLCFiebarParam
    {
        public TankData Tank = null;
        public int FiebarNo = 0;
        public int PartIndex = 0;
        public PLCPartNo Part = null;
        public int Qty = 0;
        public int PartIndexB = 0;
        public PLCPartNo PartB = null;
        public int QtyB = 0;

        public int InitSoakTime = 0;

        public DateTime CTime = DateTime.Now;

        public PLCFiebarParam(TankData tank)
        {
            Tank = tank;
         }

        public bool SameAs(FiebarData fiebar)
        {
            // Matches tank, bar number, both part references and both quantities; PartIndex,
            // PartIndexB, InitSoakTime and CTime are not compared.
            if ( (Tank == fiebar.CurrTank)
                && (FiebarNo == fiebar.FiebarNo)
                && (Part==fiebar.PLCPart)
                && (Qty == fiebar.Qty)
                && (PartB == fiebar.PLCPartB)
                && (QtyB == fiebar.QtyB))
                return true;
            return false;
        }

        public void Reset()
        {
            // Only the bar number, slot-A part and quantity, and soak time are cleared; PartIndex,
            // the B slot and CTime keep their values.
            FiebarNo = 0;
            Part = null;
            Qty = 0;
            InitSoakTime = 0;
        }
    }

    public class TankFiebarDataCfg
    {
        public TankData Tank=null;
        public List<FiebarDataConfig> EnterCfgs = new List<FiebarDataConfig>();
        public List<FiebarDataConfig> LeaveCfgs = new List<FiebarDataConfig>();
        public DictionaryEx<int, List<FiebarDataConfig>> SampleCfgs = new DictionaryEx<int, List<FiebarDataConfig>>(); 


        public TankFiebarDataCfg(TankData tank)
        {
            Tank = tank;
        }

        public void AddCfg(FiebarDataConfig cfg)
        {
            // Any trigger other than Enter or Leave is treated as sampling.
            if( cfg.Trig == FiebarDataConfig.TrigType.Enter)
            {
                EnterCfgs.Add(cfg);
            }
            else if (cfg.Trig == FiebarDataConfig.TrigType.Leave)
            {
                LeaveCfgs.Add(cfg);
            }
            else
            {
                // A sampling rule without a positive SampleTime is dropped here, and the tank is
                // then not added to its Tanks list.
                if (cfg.SampleTime <= 0)
                    return;
                // Sampling rules are grouped by SampleTime: two rules with SampleTime 60 share one
                // list under key 60, created on first use.
                List<FiebarDataConfig> cfgs = SampleCfgs[cfg.SampleTime];
                if( cfgs == null)
                {
                    cfgs = new List<FiebarDataConfig>();
                    SampleCfgs[cfg.SampleTime] = cfgs;
                }
                cfgs.Add(cfg);
            }


            // Keeps each tank at most once in the rule's Tanks list, even if the same rule is
            // added again.
            if (cfg.Tanks.IndexOf(Tank) == -1) cfg.Tanks.Add(Tank);
        }
    }
    public class FiebarDataConfig
    {
        public string ID;
        public string Text;
        public string Field;
        public string TankID;

        public TrigType Trig;
        public int SampleTime = 0;

        public string Bar;
        private string _Param;

        //取值类型
        public string ParamType;
        //料方参数
        public string PartParamName;
        //槽子参数
        public string TankParamName;
        //设备+属性
        public BaseDeviceType DevType;
        public int DevIndex;
        public string PropName;


        public List<TankData> Tanks = new List<TankData>();

        public override string ToString()
        {
            return Text;
        }

        public enum TrigType
        {
            Enter,
            Leave,
            Sample
        }
        public string Param
        {
            get
            {
                return _Param;
            }
            set
            {
                // Setting Param fills only the fields of the chosen kind; fields of the other
                // kinds keep their previous values.
                _Param = value;

                //Part参数 Part,ParName
                //Tank参数 Tank,ParName
                //Device参数 Device,DevTypeName,DevIndex,DevPropName
                string[] ss = _Param.Split(',');

                // Only "part" and "tank" are recognised by name; any other first field is read as
                // a device reference with four comma-separated fields, e.g.
                // "device,rectifier,2,PropName" gives type rectifier, index 2 and property
                // PropName.
                ParamType = ss[0].ToLower();
                switch (ParamType)
                {
                    case "part":
                        PartParamName = ss[1].ToLower();
                        break;
                    case "tank":
                        TankParamName = ss[1].ToLower();
                        break;
                    default:
                        // The type is looked up in DevMgr when Param is assigned, so it should be
                        // set after DevMgr.Init; an unregistered name resolves to a fresh
                        // CommonDevType.
                        DevType = DevMgr.GetDevType(ss[1].ToLower());
                        // A non-numeric index leaves DevIndex at 0, which GetDeviceValue treats as
                        // out of range.
                        int.TryParse(ss[2], out DevIndex);
                        PropName = ss[3];
                        break;
                }
            }
        }

        /// <summary>
        /// 根据配置获取当前值
        /// </summary>
        /// <param name="tank"></param>
        /// <param name="fiebar"></param>
        /// <returns></returns>
        public object GetValue(TankData tank, FiebarData fiebar)
        {
            // A device is read only when the first Param field was "device" in any case; other
            // unrecognised kinds return 0, even though the setter parsed them as devices.
            switch (ParamType)
            {
                case "part":
                    return GetPartParamValue(fiebar, PartParamName);
                case "tank":
                    // staytime is whole seconds since the current cycle began, e.g. 95.6 s rounds
                    // to 96; it dereferences fiebar.CurrCycle.
                    if (TankParamName.Equals("staytime"))
                        return Math.Round((DateTime.Now - fiebar.CurrCycle.BeginTime).TotalSeconds);
                    else if (TankParamName.Equals("cfgtime"))
                        return tank.ConfigTime;
                    else if (TankParamName.Equals("tankname"))
                        return tank.Name;
                    // Any other tank parameter name yields the current time as a "yyyy-MM-dd
                    // HH:mm:ss" string.
                    return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                case "device":
                    return GetDeviceValue(DevType, DevIndex, PropName);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// 读取料方数值
        /// </summary>
        /// <param name="fiebar"></param>
        /// <param name="paramname"></param>
        /// <returns></returns>
        private double GetPartParamValue(FiebarData fiebar, string paramname)
        {
            PLCPartNo part = fiebar.PLCPart;
            // No part, no part definition, or an unknown parameter name all read as 0.
            if (part == null || part.Part == null) return 0;
            PartParamData param = part.Part.GetPartParamByParamName(0, paramname);

            if (param == null) return 0;

            return param.LocalValue;
        }

        /// <summary>
        /// 读取设备反射值
        /// </summary>
        /// <param name="devtype"></param>
        /// <param name="index"></param>
        /// <param name="propname"></param>
        /// <returns></returns>
        private object GetDeviceValue(BaseDeviceType devtype, int index, string propname)
        {
            // DevIndex is 1-based: index 1 reads Devs[0], while 0 or anything above Devs.Count
            // returns 0.
            if (index <= 0 || index > devtype.Devs.Count) return 0;
            BaseDev dev = devtype.Devs[index - 1];
            // The property is looked up by exact, case-sensitive name on the device's runtime
            // type; a missing property returns 0.
            var att = dev.GetType().GetProperty(propname);
            if (att == null) return 0;
            return att.GetValue(dev, null);
        }
    }
}
