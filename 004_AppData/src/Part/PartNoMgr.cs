/*
 * Keeps the catalogue of part numbers with their parameter definitions, plus the fixed set of PLC
 * part-number slots. Init must run first. It takes the partno block out of the shared read list,
 * builds the EmptyBar and EmptyTank placeholders, reads parameter definitions from
 * Cfg\PartConfig.xml, creates one cloned PLC block per slot, and loads parts and stored values
 * from the local database. AddPartNo and LoadFromDB keep PartNos and PartNoDict in step.
 * LoadPartFromPLC walks the slots, reads each one's part number and parameters, and registers
 * unknown numbers. SavePartLog records part operations in the system log database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AppComm.Config;
using AppData.Config;
using AppData.Line;
using AppData.Flow;
using ClientUtil.Comm;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using ClientUtil.Frm;
using ClientUtil.LogUtil;

namespace AppData.Part
{
    /// <summary>
    /// 料号管理类
    /// </summary>
    public class PartNoMgr
    {
        /// <summary>
        /// Set once a full LoadPartFromPLC pass ends without an exception; the background thread
        /// keeps calling the loader until then.
        /// </summary>
        public static bool HasLoadPLCPartNo = false;

        /// <summary>
        /// Template for the slot blocks; after Init it is no longer in PLCConfig's shared block
        /// list.
        /// </summary>
        public static PLCDataBlock PartBlockCfg;
        public static int MaxPartNoCount;
        public static int PartNameLength;
        /// <summary>
        /// Starts an hour in the past so the first LoadPartFromPLC is not throttled.
        /// </summary>
        private static DateTime _lastLoadPartTime = DateTime.Now.AddHours(-1);
        /// <summary>
        /// Part ID reserved for the empty-bar placeholder and skipped by GetNotUsedMinPartID; Init
        /// replaces this value with the emptybarid setting.
        /// </summary>
        public static int EmptyBarPartID = 999;

        public static List<PartNoData> PartNos = new List<PartNoData>();
        /// <summary>
        /// Lookup by part-number string; LoadPLCData relies on it yielding null for an unknown
        /// number.
        /// </summary>
        public static DictionaryEx<string, PartNoData> PartNoDict = new DictionaryEx<string, PartNoData>();

        /// <summary>
        /// 所有药水槽类型
        /// </summary>
        public static List<PartTankType> TankTypes = new List<PartTankType>();
        /// <summary>
        /// Every parameter defined under a tank element, across all tank types.
        /// </summary>
        public static List<PartParamConfig> TankPartParamCfgs = new List<PartParamConfig>();
        /// <summary>
        /// 扩展参数(非针对特定槽类型)
        /// </summary>
        public static List<PartParamConfig> ExtPartParamCfgs = new List<PartParamConfig>();

        /// <summary>
        /// 所有数值型参数
        /// </summary>
        public static List<PartParamConfig> NumPartParamCfgs = new List<PartParamConfig>();
        /// <summary>
        /// 所有字符型参数
        /// </summary>
        public static List<PartParamConfig> StrPartParamCfgs = new List<PartParamConfig>();
        /// <summary>
        /// 空靶
        /// </summary>
        public static PLCPartNo EmptyBar;
        /// <summary>
        /// 空槽
        /// </summary>
        public static PLCPartNo EmptyTank;

        /// <summary>
        /// Array index is 0-based while each slot's Index is 1-based, so slot n sits at
        /// PLCPartNos[n - 1].
        /// </summary>
        public static PLCPartNo[] PLCPartNos;

        private static PlatingLog logger;

        /// <summary>
        /// 增加料号
        /// </summary>
        /// <param name="part"></param>
        public static void AddPartNo(PartNoData part)
        {
            // No duplicate check: a second part with the same number is added to the list and
            // takes over the dictionary entry. CheckAddPartNo does that check.
            PartNos.Add(part);
            PartNoDict[part.PartNo] = part;
        }

        public static void Init()
        {
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "PartNoMgr");

            // The partno block is removed so the shared realtime refresh does not read it; slots
            // are read on demand through their clones.
            PartBlockCfg = PLCConfig.GetBlock("partno");
            //料号读取已单独部分来做，不在公共部分
            PLCConfig.RemoveBlock(PartBlockCfg);

            // Slot count defaults to 20; the part-number length comes from the first subitem
            // config.
            MaxPartNoCount = PartBlockCfg.GetIntArg("maxpartnocnt", 20);
            PartNameLength = PartBlockCfg.SubCfgs[0].Length;

            EmptyBarPartID = SysConfig.GetIntSysArg("emptybarid", 9999);

            EmptyBar = new PLCPartNo();
            EmptyBar.Index = EmptyBarPartID;
            // The placeholders are bound to new, empty parts that carry only a display name.
            EmptyBar.SetPart(new PartNoData());
            EmptyBar.Part.PartNo = "空靶";

            EmptyTank = new PLCPartNo();
            EmptyTank.Index = 0;
            EmptyTank.SetPart(new PartNoData());
            EmptyTank.Part.PartNo = "空槽";

            // Exceptions from the config read and the slot setup pass out of Init, so a bad config
            // stops start-up.
            ReadPartConfig();

            InitPLCBlock();
            LoadFromDB();
        }

        /// <summary>
        /// 初始化PLC的参数区
        /// </summary>
        private static void InitPLCBlock()
        {
            //料号长度永远是一维的
            string addrstr = PartBlockCfg.GetArg("addr");
            // Size of one slot in bytes; it must be configured, or Init throws.
            int bytelen = PartBlockCfg.GetIntArg("itembytes", 0);
            if (bytelen == 0) throw new Exception(string.Format("未配置料号长度[itembytes]"));

            // In word mode, addresses count 2-byte words, so each slot moves the address by half
            // its byte length.
            int unitlen = PartBlockCfg.WordMode ? bytelen / 2 : bytelen;

            PLCPartNos = new PLCPartNo[MaxPartNoCount];
            for (int i = 0; i < MaxPartNoCount; i++)
            {
                PLCPartNos[i] = new PLCPartNo();
                PLCPartNos[i].Index = i + 1;

                // Slot address is the base number plus i slot lengths. Example: base 100 and
                // itembytes 40 in word mode give a unit of 20, so slot 3 (i = 2) starts at 140.
                // The new address string is built by replacing the base number's text in
                // StartAddr.
                int addr = PartBlockCfg.AddrValBlock + i * unitlen;
                string newaddr = PartBlockCfg.StartAddr.Replace(PartBlockCfg.AddrValBlock.ToString(), addr.ToString());

                // Each clone is named Part1, Part2 and so on, the same names WriteToPLC uses for
                // its writes.
                PLCPartNos[i].PLCBlock = PartBlockCfg.Clone("Part" + (i + 1).ToString(), newaddr);
                // Each clone has one item; its partno subitem holds the slot's part number.
                PLCPartNos[i].PLCBlock.Init(1);
                PLCPartNos[i].PLCBlockItem = PLCPartNos[i].PLCBlock.Items[0];
                PLCPartNos[i].PartNoItem = PLCPartNos[i].PLCBlockItem.SubItemDict["partno"];
            }
        }

        /// <summary>
        /// 从PLC读取料号
        /// </summary>
        /// <param name="parentForm"></param>
        /// <param name="Msg"></param>
        /// <returns></returns>
        public static bool LoadPartFromPLC(Form parentForm, out string Msg)
        {
            // Refuses while the PLC is disconnected, or within 10 seconds of the last slot read.
            // The timestamp is updated for each slot, so the window runs from the end of the
            // previous pass.
            if (PLCMgr.PLC == null || !PLCMgr.PLC.Connected)
            {
                Msg = "PLC断连";
                return false;
            }

            if ((DateTime.Now - _lastLoadPartTime).TotalSeconds <= 10)  //读取太频繁
            {
                Msg = "请稍后再读";
                return false;
            }

            Msg = "";
            // The progress form is shown with parentForm, which may be null, as in the background
            // thread; the finally block always closes it.
            FormProgress frmp = new FormProgress();
            frmp.ShowForm(parentForm);

            try
            {
                frmp.ShowHint(parentForm, "读取PLC料号区资料");
                frmp.SetMax(parentForm, MaxPartNoCount);

                for (int i = 1; i <= MaxPartNoCount; i++)
                {
                    _lastLoadPartTime = DateTime.Now;

                    // In test mode only slots 1 to 19 are read.
                    if (RouteMgr.TestMode && i>=20)
                    {
                        break;
                    }
                    frmp.ShowHint(parentForm, string.Format("正在读取位置[{0}]资料", i));
                    PLCPartNo slot= PLCPartNos[i - 1];
                    string s;
                    // A slot that can't be read is skipped and keeps its current binding.
                    if (!slot.CheckPLC(out s))
                    {
                        frmp.AddValue(parentForm);
                        continue;
                    }
                    // An empty part number clears the slot's binding.
                    if (string.IsNullOrEmpty(s))
                    {
                        if (slot.Part != null)
                            slot.SetPart(null);

                        frmp.AddValue(parentForm);
                        continue;
                    }
                    // A different part number unbinds the old part before LoadPLCData binds the
                    // new or newly created one; the same number is reloaded in place.
                    if (slot.Part != null && s != slot.Part.PartNo)
                    {
                        //料号不同
                        slot.SetPart(null);
                    }

                    slot.LoadPLCData(s);

                    frmp.AddValue(parentForm);
                }
                // Reached only when no slot threw; an exception leaves the flag false, so the
                // background thread tries again later.
                HasLoadPLCPartNo = true;
                return true;
            }
            catch (Exception err)
            {
                logger.Error(err.ToString());
                Msg = err.Message;
                return false;
            }
            finally
            {
                frmp.CloseForm(parentForm);
            }
        }

        /// <summary>
        /// 获取一个未被使用的料号ID(自动增长,但是可能会重复)
        /// </summary>
        /// <returns></returns>
        public static int GetNotUsedMinPartID()
        {
            //这样搜索有漏洞，可能会紊乱。
            int id = 0;
            // Returns the smallest positive ID that no part in PartNos holds, skipping
            // EmptyBarPartID; with IDs 1, 2 and 4 taken it returns 3. Each candidate scans the
            // whole list, so the cost grows with the square of the part count.
            while (true)
            {
                id++;
                if (id == EmptyBarPartID) continue;

                bool used = false;
                foreach (PartNoData part in PartNos)
                {
                    if (part.PartID == id)
                    {
                        used = true;
                        break;
                    }
                }
                if (!used)
                {
                    break;
                }
            }
            if (id == 0)
            {
                id = GetMaxPartID() + 1;
            }
            return id;
        }

        /// <summary>
        /// 获取当前最大料号ID
        /// </summary>
        /// <returns></returns>
        public static int GetMaxPartID()
        {
            // Returns 0 when PartNos is empty.
            int maxid = 0;
            foreach (PartNoData part in PartNos)
            {
                if (part.PartID > maxid) maxid = part.PartID;
            }
            return maxid;
        }

        /// <summary>
        /// 是否可以新增料号
        /// </summary>
        /// <param name="partno"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool CheckAddPartNo(string partno,out string msg)
        {
            msg="";
            // Compares part numbers exactly and case-sensitively, unlike the parameter-name
            // lookups, which ignore case.
            foreach (PartNoData part in PartNos)
            {
                if (part.PartNo ==partno)
                {
                    msg=string.Format("料号[{0}]已经存在",partno);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 通过名称获取所有数值型参数
        /// </summary>
        /// <param name="paramname"></param>
        /// <returns></returns>
        public static PartParamConfig GetPartParamCfgByName(string paramname)
        {
            // Searches the numeric list, which holds the top-level and extended parameters but not
            // the tank or string ones; the match ignores case and the result is null when nothing
            // matches.
            foreach (PartParamConfig cfg in NumPartParamCfgs)
            {
                if (cfg.ParamName.Equals(paramname, StringComparison.OrdinalIgnoreCase))
                    return cfg;
            }
            return null;
        }

        /// <summary>
        /// 读配置文件
        /// </summary>
        private static void ReadPartConfig()
        {
            // The path is built from the application's base directory, not the current directory.
            string cfgfile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg\\PartConfig.xml");
            try
            {
                XmlDocument xd = new XmlDocument();
                xd.Load(cfgfile);

                // All lists are cleared first, so a repeated call does not duplicate entries.
                TankTypes.Clear();
                TankPartParamCfgs.Clear();
                NumPartParamCfgs.Clear();
                ExtPartParamCfgs.Clear();
                StrPartParamCfgs.Clear();

                // If a section is missing, the null reference is caught below and passed on, so
                // Init stops.
                XmlNode xn = xd.SelectSingleNode("/config/partparams");
                // Top-level params of partparams are numeric parameters with no tank type.
                foreach (XmlNode xp in xn.SelectNodes("param"))
                {
                    PartParamConfig pc = ReadParamNode(xp, null);

                    NumPartParamCfgs.Add(pc);
                }

                // Each tank element defines a tank type. Its params are added to both the global
                // tank list and the type's own list, with TankType set so their PLC values are
                // converted with that tank's ID.
                foreach (XmlNode tn in xn.SelectNodes("tank"))
                {
                    int id = CommUtils.GetIntNodeAttr(tn, "id");
                    PartTankType newTank = new PartTankType();
                    newTank.ID = id;
                    newTank.Name = CommUtils.GetNodeAttr(tn, "name");
                    newTank.CurrentLimit = CommUtils.GetIntNodeAttr(tn, "currlimit");
                    TankTypes.Add(newTank);

                    foreach (XmlNode xp in tn.SelectNodes("param"))
                    {
                        PartParamConfig pc = ReadParamNode(xp, newTank);

                        TankPartParamCfgs.Add(pc);
                        newTank.ParamCfgs.Add(pc);
                    }
                }

                //*******扩展参数
                xn = xd.SelectSingleNode("/config/extparams");
                foreach (XmlNode xp in xn.SelectNodes("param"))
                {
                    PartParamConfig pc = ReadParamNode(xp, null);
                    // Extended parameters are numeric too, so they also go into NumPartParamCfgs.
                    pc.isExtParam = true;

                    ExtPartParamCfgs.Add(pc);
                    NumPartParamCfgs.Add(pc);
                }
                //*******字符参数
                xn = xd.SelectSingleNode("/config/strparams");
                foreach (XmlNode xp in xn.SelectNodes("param"))
                {
                    PartParamConfig pc = ReadParamNode(xp, null);
                    // String parameters are kept only in StrPartParamCfgs, so
                    // GetPartParamCfgByName never returns them.
                    pc.isStrParam = true;

                    StrPartParamCfgs.Add(pc);
                }
            }
            catch (Exception err)
            {
                // Errors are logged and passed on, so Init stops instead of carrying on with
                // partial lists.
                logger.Error(err.ToString());
                throw;
            }
        }

        private static PartParamConfig ReadParamNode(XmlNode xn, PartTankType tanktype)
        {
            // Format is assigned through its property, which also sets Formatpoint. save and
            // calcqty are false only when the attribute is exactly "0"; edit is true only when it
            // is exactly "1".
            PartParamConfig cfg= new PartParamConfig()
            {
                 ID = CommUtils.GetIntNodeAttr(xn, "id"),
                 Name = CommUtils.GetNodeAttr(xn, "name"),
                 ParamName = CommUtils.GetNodeAttr(xn, "paramname"),
                 TankType = tanktype,
                 PLCIndex = CommUtils.GetIntNodeAttr(xn, "plcindex"),
                 ShowIndex = CommUtils.GetIntNodeAttr(xn, "showindex"),
                 EditIndex = CommUtils.GetIntNodeAttr(xn, "editindex"),
                 Format = CommUtils.GetNodeAttr(xn, "format"),
                 Unit = CommUtils.GetNodeAttr(xn, "unit"),
                 Min = CommUtils.GetDoubleNodeAttr(xn, "min"),
                 Max = CommUtils.GetDoubleNodeAttr(xn, "max"),
                 Formula = CommUtils.GetNodeAttr(xn, "value"),
                 DefaultValue = CommUtils.GetNodeAttr(xn, "defaultvalue"),
                 Save = CommUtils.GetNodeAttr(xn, "save") != "0",
                 ColText = CommUtils.GetNodeAttr(xn, "coltext"),
                 CalcQty = CommUtils.GetNodeAttr(xn, "calcqty") != "0",
                 CanEdit = CommUtils.GetNodeAttr(xn, "edit") == "1"
            };
            return cfg;
        }

        /// <summary>
        /// 从数据库加载
        /// </summary>
        public static void LoadFromDB()
        {
            // Replaces the in-memory catalogue with the TPart_Info rows in PartID order.
            DataTable dtPart = AppComm.DB.LocalDB.CfgDB.Query("select * from TPart_Info order by PartID", new object[0]);
            PartNos.Clear();
            PartNoDict.Clear();
            foreach (DataRow dr in dtPart.Rows)
            {
                PartNoData part = new PartNoData();
                part.PartID = CommUtils.GetIntField(dr, "PartID", 0);
                part.PartNo = dr["PartNo"].ToString().Replace("\0","");
                // Rows whose part number is empty after NUL removal are skipped.
                if (part.PartNo == "") continue;

                part.FlowCode = dr["Flow"].ToString();
                part.Remark = dr["Remark"].ToString();
                try
                {
                    // A timestamp that can't be parsed falls back to the current time.
                    part.LastUpdTime = DateTime.Parse(dr["LastUpdTime"].ToString());
                }
                catch
                {
                    part.LastUpdTime = DateTime.Now;
                }
                part.UpdUser = dr["LastUpdUser"].ToString();

                //加载参数值
                DataTable dtParams = AppComm.DB.LocalDB.CfgDB.Query("select * from TPart_NumParam where PartNo=:1", new object[] { part.PartNo });
                // Stored values are matched by ParamID; rows for parameters the part no longer has
                // are ignored.
                foreach (DataRow dr2 in dtParams.Rows)
                {
                    int paramid = CommUtils.GetIntField(dr2, "ParamID", 0);
                    PartParamData data = part.GetPartParamByParamID(paramid);
                    if (data == null) continue; //可能参数配置变动

                    double val;
                    // A value that doesn't parse becomes 0, since TryParse sets its output to 0 on
                    // failure.
                    double.TryParse(dr2["ParamValue"].ToString(), out val);
                    data.LocalValue = val;
                }

                PartNos.Add(part);
                PartNoDict[part.PartNo] = part;
            }
        }

        /// <summary>
        /// Writes one TLog_PartOpt row with the current time as text; a null part is logged with ID
        /// 0 and an empty part number. The SQL with its values goes to the debug log before the
        /// insert.
        /// </summary>
        public static void SavePartLog(PartNoData part, string opttype,
            string OptName,string paramname, string paramtitle,
            double OldValue, double NewValue,
            string Content, string UserID)
        {

            if(!string.IsNullOrEmpty(Content)) logger.Debug(Content);

            string sql = "insert into TLog_PartOpt(CTime,OptUserID,PartID,PartNo,OptType,OptName,Content,ParamName,ParamTitle,OldValue,NewValue) " +
"values (:1,:2,:3,:4,:5,:6,:7,:8,:9,:10,:11)";

            object[] paras = new object[]{
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                UserID,
                part==null?0:part.PartID,
                part==null?"":part.PartNo,                
                opttype,OptName,
                Content,paramname,paramtitle,OldValue,NewValue
            };

            logger.Debug(CommUtils.FormatSQL(sql, paras));

            AppComm.DB.LocalDB.SysLogDB.Update(sql, paras);
        }


    }
}
