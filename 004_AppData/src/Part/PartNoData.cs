/*
 * Holds one part number's record and its process parameters. The constructor builds PartParams
 * from PartNoMgr's tank, numeric and string parameter configs, applying default values and then
 * evaluating formula-based extended parameters. Lookups find a parameter by config ID, or by tank
 * type together with name. Program is resolved from the part-level "program" parameter against
 * DevMgr.Program.Devs. SaveToDB and DeleteFromDB keep the TPart_Info and TPart_NumParam rows keyed
 * by PartNo, and GetChangeInfo compares two instances parameter by parameter in list order.
 */
using System;
using System.Collections.Generic;
using ClientUtil.Comm;
using AppData.Dev;
using AppData.Line;
using AppComm.DB;

namespace AppData.Part
{
    /// <summary>
    /// 对应生产工艺资料，料号资料等
    /// </summary>
    public class PartNoData
    {
        ClientUtil.LogUtil.PlatingLog logger;

        /// <summary>
        /// 料号序号
        /// </summary>
        public int PartID;
        /// <summary>
        /// 料号
        /// </summary>
        public string PartNo;
        /// <summary>
        /// 版本
        /// </summary>
        public string Rev="";
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark="";
        /// <summary>
        /// 客户
        /// </summary>
        public string Customer="";
        /// <summary>
        /// 对应生产工艺
        /// </summary>
        public string FlowCode = "";
        
        /// <summary>
        /// 应用程序
        /// </summary>
        ProgramDev _Program;
        public ProgramDev Program 
        {
            // Resolved on first use and then cached: a "program" LocalValue of 3.0 matches the
            // device with Index 3. With no match the cache stays null, and the search runs again
            // on the next read.
            get
            {
                if (_Program == null)
                {
                    PartParamData prg = GetPartParamByParamName(0, "program");
                    if (prg == null) return null;
                    foreach (ProgramDev p in DevMgr.Program.Devs)
                    {
                        if (p.Index == prg.LocalValue)
                        {
                            _Program = p;
                            break;
                        }
                    }
                }
                return _Program;
            }
            // The cache takes the new value even when the "program" parameter is missing; a null
            // value leaves the parameter unchanged.
            set
            {
                _Program = value;
                PartParamData prg = GetPartParamByParamName(0, "program");
                if (prg == null || _Program == null) return;
                prg.LocalValue = _Program.Index;
            }
        }
        /// <summary>
        /// 最后更新时间
        /// </summary>
        public DateTime LastUpdTime;
        public PLCPartNo PLCPart;

        public List<PartParamData> PartParams = new List<PartParamData>();

        public PartNoData()
        {
            logger = ClientUtil.LogUtil.LogFactory.GetLog(ClientUtil.LogUtil.LogFactory.DEFAULT_LOG, "");
            InitPartParams();
        }

        /// <summary>
        /// Order matters: tank parameters, then numeric parameters, then extended formulas are
        /// evaluated, then string parameters. Formulas therefore see only tank and numeric values,
        /// and GetChangeInfo relies on every instance having the same order.
        /// </summary>
        private void InitPartParams()
        {
            PartParams.Clear();

            foreach (PartParamConfig c in PartNoMgr.TankPartParamCfgs)
            {
                PartParamConfig cfg = c as PartParamConfig;
                PartParamData pd = new PartParamData(this, cfg);
                // A default that does not parse as a double leaves LocalValue as the PartParamData
                // constructor set it.
                if (!String.IsNullOrEmpty(cfg.DefaultValue))
                {
                    double dv;
                    if (Double.TryParse(cfg.DefaultValue, out dv))
                        pd.LocalValue = dv;
                }
                this.PartParams.Add(pd);
            }//end foreach (PartParamConfig c in PartNoMgr.TankPartParamCfgs)

            foreach (PartParamConfig c in PartNoMgr.NumPartParamCfgs)
            {
                PartParamConfig cfg = c as PartParamConfig;
                PartParamData pd = new PartParamData(this, cfg);
                if (!String.IsNullOrEmpty(cfg.DefaultValue))
                {
                    double dv;
                    if (Double.TryParse(cfg.DefaultValue, out dv))
                        pd.LocalValue = dv;
                }
                this.PartParams.Add(pd);
            }//end foreach (PartParamConfig c in PartNoMgr.NumPartParamCfgs)

            this.RefreshAllExtParams(null);

            foreach (PartParamConfig c in PartNoMgr.StrPartParamCfgs)
            {
                PartParamConfig cfg = c as PartParamConfig;
                PartParamData pd = new PartParamData(this, cfg);
                if (!String.IsNullOrEmpty(cfg.DefaultValue))
                {
                    // String defaults are stored unparsed in StrValue.
                    pd.StrValue = cfg.DefaultValue;
                }
                this.PartParams.Add(pd);
            }//end foreach (PartParamConfig c in PartNoMgr.StrPartParamCfgs)
        }//end private void InitPartParams()

        public override string ToString()
        {
            return PartNo;
        }

        /// <summary>
        /// 根据ID获取值
        /// [可知工艺参数插入数据库该项目才有值]
        /// </summary>
        /// <param name="paramid"></param>
        /// <returns></returns>
        public PartParamData GetPartParamByParamID(int paramid)
        {
            // Returns the first parameter whose config ID matches, or null.
            foreach (PartParamData pd in PartParams)
            {
                if (pd.Config.ID == paramid)
                    return pd;
            }//end foreach (PartParamData pd in PartParams)
            return null;
        }
        /// <summary>
        /// 根据名称获取值
        /// [可知工艺参数插入数据库该项目才有值]
        /// </summary>
        /// <param name="paramname"></param>
        /// <returns></returns>
        public PartParamData GetPartParamByParamName(int tanktypeid, string paramname)
        {
            foreach (PartParamData pd in PartParams)
            {
                // Parameters without a tank type count as type 0, so 0 selects part-level
                // parameters. The name match ignores case.
                int tt = pd.Config.TankType == null ? 0 : pd.Config.TankType.ID;
                if (tt == tanktypeid && pd.Config.ParamName.Equals(paramname, StringComparison.OrdinalIgnoreCase))
                    return pd;
            }//end foreach (PartParamData pd in PartParams)
            return null;
        }

        public PartParamData GetPartParamByParamName(string paramname)
        {
            return GetPartParamByParamName(0, paramname);
        }

        /// <summary>
        /// 根据生产数的系数[可知工艺参数插入数据库该项目才有值]
        /// </summary>
        public double Cofficient
        {
            get
            {
                // Uses an exact, case-sensitive name match and ignores tank type; returns 1 when
                // no such parameter exists.
                foreach (PartParamData pd in PartParams)
                {
                    if (pd.Config.ParamName == "cofficient")
                        return pd.LocalValue;
                }//end foreach (PartParamData pd in PartParams)
                return 1;
            }
        }

        public void SetCofficient(double value)
        {
            // Updates the first parameter with this name; does nothing when there is none.
            foreach (PartParamData pd in PartParams)
            {
                if (pd.Config.ParamName == "cofficient")
                {
                    pd.LocalValue = value;
                    break;
                }//end if (pd.Config.ParamName=="cofficient")
            }//end foreach (PartParamData pd in PartParams)
        }

        /// <summary>
        /// The copy builds a fresh parameter list from the current configs and takes LocalValue by
        /// config ID. String values keep their defaults, and Program is resolved again on demand.
        /// </summary>
        public PartNoData Clone()
        {
            PartNoData copy = new PartNoData();
            copy.PartID = this.PartID;
            copy.PartNo = this.PartNo;
            copy.Remark = this.Remark;
            copy.FlowCode = this.FlowCode;
            copy.Rev = this.Rev;
            copy.Customer = this.Customer;
            copy.PLCPart = this.PLCPart;
            copy.LastUpdTime = this.LastUpdTime;
            copy.UpdUser = this.UpdUser;
            foreach (PartParamData pd in copy.PartParams)
            {
                PartParamData source = this.GetPartParamByParamID(pd.Config.ID);
                if (source != null)
                {
                    pd.LocalValue = source.LocalValue;
                }//end if (source!=null)
            }//end foreach (PartParamData pd in PartParams)
            return copy;
        }

        /// <summary>
        /// 刷新所有扩展参数的值
        /// </summary>
        /// <param name="vars"></param>
        public void RefreshAllExtParams(Dictionary<string, double> vars)
        {
            foreach (PartParamData pd in this.PartParams)
            {
                if (!pd.Config.isExtParam || String.IsNullOrEmpty(pd.Config.Formula))
                    continue;
                CalcParamValue(pd, vars);
            }
        }

        /// <summary>
        /// 计算扩展公式的值
        /// </summary>
        /// <param name="param"></param>
        /// <param name="vars"></param>
        public bool CalcParamValue(PartParamData param, Dictionary<string, double> vars)
        {
            string exception;
            Dictionary<string, double> vars1 = new Dictionary<string, double>();
            if (vars != null)
            {
                foreach (string k in vars.Keys)
                    vars1[k.ToLower()] = vars[k];
            }
            foreach (PartParamData pd in this.PartParams)
            {
                vars1[pd.Config.ParamName.ToLower()] = pd.LocalValue;
            }
            double d;
            if (CalcExpression.Calculate(param.Config.Formula, vars1, out param.UsedParamNames, out d, out exception))
            {
                param.LocalValue = d;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取所有的字符串
        /// </summary>
        /// <returns></returns>
        public string GetContent()
        {
            string ret = "";
            // Lists only numeric parameters whose ShowIndex is positive, one per line.
            ret += String.Format("料号:{0}-{1}\n料号参数:", PartID, PartNo);
            foreach (PartParamConfig c in PartNoMgr.NumPartParamCfgs)
            {
                PartParamData dt = GetPartParamByParamID(c.ID);
                if (dt == null) continue;
                if (c.ShowIndex <= 0) continue;
                ret += String.Format("\n{0}:{1}", dt.Config.Name, dt.LocalValue);
            }//end foreach (PartParamConfig c in PartNoMgr.NumPartParamCfgs)
            return ret;
        }

        /// <summary>
        /// 存储到数据库
        /// </summary>
        /// <returns></returns>
        public bool SaveToDB()
        {
            // Updates the part row by PartNo, including PartID; a zero count means no row exists
            // yet, so one is inserted.
            string sql = "update TPart_Info set PartID=:1,Flow=:2,Remark=:3,LastUpdTime=:4,LastUpdUser=:5 where PartNo=:6";
            if (LocalDB.CfgDB.Update(sql
                , this.PartID
                , this.FlowCode
                , this.Remark
                , this.LastUpdTime.ToString("yyyy-MM-dd HH:mm:ss")
                , this.UpdUser
                , this.PartNo) == 0)
            {
                sql = "insert into TPart_Info(PartID,PartNo,Flow,Remark,LastUpdTime,LastUpdUser) values (:1,:2,:3,:4,:5,:6)";
                LocalDB.CfgDB.Update(sql, this.PartID, this.PartNo, this.FlowCode, this.Remark, this.LastUpdTime.ToString("yyyy-MM-dd HH:mm:ss"), this.UpdUser);
            }//end if (CfgDB.Update(sql,...)==0)

            foreach (PartParamConfig cfg in PartNoMgr.NumPartParamCfgs)
            {
                // Only configs with Save set are stored. Numeric and tank parameters both go to
                // TPart_NumParam, keyed by PartNo and ParamID.
                if (!cfg.Save) continue;
                PartParamData pd = this.GetPartParamByParamID(cfg.ID);
                // Parameters without a tank type are stored with TankTypeID 0.
                int tankType = pd.Config.TankType == null ? 0 : pd.Config.TankType.ID;
                sql = "update TPart_NumParam set TankTypeID=:1,ParamName=:2,ParamDesc=:3,ParamValue=:4 where PartNo=:5 and ParamID=:6";
                if (LocalDB.CfgDB.Update(sql
                    , tankType
                    , pd.Config.ParamName
                    , pd.Config.Name
                    , pd.LocalValue
                    , PartNo
                    , pd.Config.ID
                    ) == 0)
                {
                    //更新数据不存在则插入数据
                    sql = "insert into TPart_NumParam(PartNo,ParamID,TankTypeID,ParamName,ParamDesc,ParamValue) values (:1,:2,:3,:4,:5,:6)";
                    LocalDB.CfgDB.Update(sql, PartNo, pd.Config.ID, tankType, pd.Config.ParamName, pd.Config.Name, pd.LocalValue);
                }//end if (CfgDB.Update(sql,...)==0)
            }//end foreach (PartParamConfig cfg in PartNoMgr.NumPartParamCfgs)

            foreach (PartParamConfig cfg in PartNoMgr.TankPartParamCfgs)
            {
                if (!cfg.Save) continue;
                PartParamData pd = this.GetPartParamByParamID(cfg.ID);
                int tankType = pd.Config.TankType == null ? 0 : pd.Config.TankType.ID;
                sql = "update TPart_NumParam set TankTypeID=:1,ParamName=:2,ParamDesc=:3,ParamValue=:4 where PartNo=:5 and ParamID=:6";
                if (LocalDB.CfgDB.Update(sql
                    , tankType
                    , pd.Config.ParamName
                    , pd.Config.Name
                    , pd.LocalValue
                    , PartNo
                    , pd.Config.ID
                    ) == 0)
                {
                    //更新数据不存在则插入数据
                    sql = "insert into TPart_NumParam(PartNo,ParamID,TankTypeID,ParamName,ParamDesc,ParamValue) values (:1,:2,:3,:4,:5,:6)";
                    LocalDB.CfgDB.Update(sql, PartNo, pd.Config.ID, tankType, pd.Config.ParamName, pd.Config.Name, pd.LocalValue);
                }//end if (CfgDB.Update(sql,...)==0)
            }//end foreach (PartParamConfig cfg in PartNoMgr.TankPartParamCfgs)

            return true;
        }

        /// <summary>
        /// 删除此料号
        /// </summary>
        /// <returns></returns>
        public bool DeleteFromDB()
        {
            // Removes the part row and all of its parameter rows by PartNo.
            string sql = "delete from TPart_Info where PartNo=:1";
            LocalDB.CfgDB.Update(sql, PartNo);
            sql = "delete from TPart_NumParam where PartNo=:1";
            LocalDB.CfgDB.Update(sql, PartNo);
            return true;
        }
        /// <summary>
        /// Stored as LastUpdUser by SaveToDB and carried over by Clone.
        /// </summary>
        public string UpdUser = "";

        /// <summary>
        /// Compares by list position, so both instances must come from the same config lists in the
        /// same order, and oldPart must have at least as many parameters. Only LocalValue is
        /// compared, with exact equality; a PartID change appears as "PartID:3-&gt;4;".
        /// </summary>
        public string GetChangeInfo(PartNoData oldPart)
        {
            string ret = "";
            if (this.PartID != oldPart.PartID) ret += String.Format("PartID:{0}->{1};", oldPart.PartID, this.PartID);
            if (this.Remark != oldPart.Remark) ret += String.Format("备注:{0}->{1}", oldPart.Remark, this.Remark);
            for (int i = 0; i < this.PartParams.Count; i++)
            {
                PartParamData n = PartParams[i];
                PartParamData o = oldPart.PartParams[i];
                if (n.LocalValue != o.LocalValue)
                {
                    if (n.Config.TankType == null) ret += String.Format("{0}:{1}->{2}", n.Config.Name, o.LocalValue, n.LocalValue);
                    else ret += String.Format("{0}{1}:{2}->{3}", n.Config.TankType.Name, n.Config.Name, o.LocalValue, n.LocalValue);
                }
            }
            return ret;
        }
    }//end public class PartNoData
}//end namespace AppData.Part
