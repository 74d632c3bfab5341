/*
 * Defines tank types, parameter definitions and per-part parameter values. PartParamConfig holds a
 * parameter's settings from the configuration file, and its Format setter sets the decimal count
 * used for rounding. PartParamData pairs one config with one part, holds the local, PLC and string
 * values, and can link to a PLC subitem. RefreshParentExtParams recalculates the extended
 * parameters that depend, directly or through other extended parameters, on a changed one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ClientUtil.Frm;
using ClientUtil.Comm;
using ClientUtil.LogUtil;
using AppComm.Config;
using AppData.Config;
using AppData.Line;
using AppData.Flow;

namespace AppData.Part
{
    /// <summary>
    /// 药水槽类型
    /// </summary>
    public class PartTankType
    {
        public int ID;
        public string Name;
        public double CurrentLimit;  //电流大小上限

        public override string ToString()
        {
            return string.Format("{0}-{1}", ID, Name);
        }

        /// <summary>
        /// 按参数名称查找配置
        /// </summary>
        /// <param name="paramname"></param>
        /// <returns></returns>
        public PartParamConfig GetParamCfgByName(string paramname)
        {
            // Ignores case; returns null when none of this type's parameters match.
            foreach (PartParamConfig cfg in ParamCfgs)
            {
                if (cfg.ParamName.Equals(paramname, StringComparison.OrdinalIgnoreCase))
                    return cfg;
            }
            return null;
        }

        public List<PartParamConfig> ParamCfgs = new List<PartParamConfig>();
    }

    /// <summary>
    /// 工艺参数配置
    /// </summary>
    public class PartParamConfig
    {
        public int ID;
        public string Name;
        public string ParamName;
        public PartTankType TankType;
        public int PLCIndex;
        public int ShowIndex;
        public int EditIndex;
        /// <summary>
        /// Decimal places parsed from a Format of the form pointN; 0 for any other format.
        /// </summary>
        public int Formatpoint;
        private string _format;
        public string Unit;
        public double Min;
        public double Max;
        public bool CanEdit;
        public string ColText;
        //配置值
        public string DefaultValue = "";
        public bool CalcQty = true;  //计算批量数
        public bool Save = true;      //是否记录到数据库
        public bool isExtParam = false;      //是否扩展参数
        public bool isStrParam = false;  //是否字符串参数
        /// <summary>
        /// 扩展参数的计算公式
        /// </summary>
        public string Formula = "";

        public PartParamConfig()
        {
        }

        public override string ToString()
        {
            return string.Format("{0}-{1}", ParamName, Name);
        }

        public string Format
        {
            get { return _format; }
            set
            {
                _format = value;
                Formatpoint = 0;
                // Example: "point2" gives 2; "point" or "pointx" leave 0 because TryParse fails.
                if (!string.IsNullOrEmpty(_format) && _format.StartsWith("point"))
                {
                    int.TryParse(_format.Substring(5), out Formatpoint);
                }
            }
        }
    }

    /// <summary>
    /// 料号参数数据
    /// </summary>
    public class PartParamData
    {
        public PartParamConfig Config;
        public PartNoData Part;
        /// <summary>
        /// Set by PLCPartNo.SetPart while the part is bound to a slot; null otherwise.
        /// </summary>
        public AppData.Config.PLCDataBlockSubItem PLCSubItem;
        /// <summary>
        /// 用到的参数
        /// </summary>
        public List<string> UsedParamNames = new List<string>();
        /// <summary>
        /// 字符串格式值
        /// </summary>
        public string StrValue = "";

        private double _LocalValue;
        public double LocalValue
        {
            get { return _LocalValue; }
            set
            {
                // Values are normalised when assigned. "ceiling" rounds up, so 2.1 becomes 3.
                // pointN rounds to N decimals with Math.Round's default round-half-to-even, so
                // point1 turns 2.25 into 2.2. Other formats keep the value. Config.Format must not
                // be null here, because StartsWith is called on it.
                if (Config.Format == "ceiling") //进一法取整
                    _LocalValue = Math.Ceiling(value);
                else if (Config.Format.StartsWith("point"))
                    _LocalValue = Math.Round(value, Config.Formatpoint);
                else
                    _LocalValue = value;
            }
        }
        /// <summary>
        /// Value decoded from the PLC, kept without format rounding.
        /// </summary>
        public double PLCValue;

        public PartParamData(PartNoData part, PartParamConfig cfg)
        {
            this.Config = cfg;
            this.Part = part;
            // A default that doesn't parse is ignored, and LocalValue stays 0.
            if (!string.IsNullOrEmpty(cfg.DefaultValue))
            {
                double val;
                if (double.TryParse(cfg.DefaultValue, out val))
                    LocalValue = val;
            }
        }

        /// <summary>
        /// 克隆一个相同的实例
        /// </summary>
        /// <param name="part"></param>
        /// <returns></returns>
        public PartParamData Clone(PartNoData part)
        {
            PartParamData d = new PartParamData(part, this.Config);
            // Assigned after the constructor, so it overrides the default value.
            d.LocalValue = LocalValue;
            d.PLCValue = PLCValue;
            // The list is shared by reference with the source, so adding a name to one list also
            // shows it in the other.
            d.UsedParamNames = UsedParamNames;
            d.StrValue = StrValue;
            return d;
        }

        public override string ToString()
        {
            return string.Format("{0}-{1}:{2}", Config.ParamName, Config.Name, LocalValue);
        }

        /// <summary>
        /// 刷新父模式套用的扩展参数
        /// </summary>
        public void RefreshParentExtParams()
        {
            // Walks a queue of lower-case names, starting with this parameter. Each extended
            // parameter whose UsedParamNames holds the current name is recalculated and queued, so
            // a chain A to B to C updates in order. A name is skipped only while it is still
            // pending, so a name already handled can be queued again.
            List<string> pending = new List<string>();
            pending.Add(this.Config.ParamName.ToLower());
            int tryCount = 0;
            while (pending.Count > 0)
            {
                string name = pending[0];
                // tryCount counts the names taken from the queue, so parameters that depend on
                // each other in a loop stop after 50 rounds.
                tryCount++;
                if(tryCount>50) //尝试了50次还有待处理的,自动跳出。一般不会出现
                    return ;

                foreach (PartParamData pp in Part.PartParams)
                {
                    if (!pp.Config.isExtParam)
                        continue;
                    //依赖此参数的扩展参数
                    if (pp.UsedParamNames.IndexOf(name) >= 0)
                    {
                        Part.CalcParamValue(pp, null);
                        string key = pp.Config.ParamName.ToLower();
                        //出现依赖
                        if (pending.IndexOf(key) == -1)
                        {
                            pending.Add(key);
                        }
                    }
                }
                pending.RemoveAt(0); //放在最后，避免超次数后死循环
            }

        }
    }

}
