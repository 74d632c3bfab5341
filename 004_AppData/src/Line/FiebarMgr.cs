/*
 * Tracks each fiebar as it moves along the line's tanks, driven by periodic PLC scans. Each scan,
 * ProcessRealtimeData has GetTankPLCParam read the per-tank fiebar-number, part-index and quantity
 * blocks into every tank's PLCParam and sort tanks into on, off and empty lists.
 * ProcessTankPLCParam then ends cycles for fiebars that left, attaches fiebars to tanks by
 * restoring them from database history or creating them, and manages placeholder fiebars that have
 * no number. The in-memory registry (Fiebars, FiebarDict, NullFiebarDict) shares one lock, and
 * history IDs come from counters seeded from the database. Init must run first because it creates
 * the logger and loads the per-tank data configuration from XML.
 */
using System;
using System.Collections.Generic;
using ClientUtil;
using ClientUtil.Comm;
using ClientUtil.LogUtil;
using AppData.Part;
using System.Xml;
using AppData.Config;
using AppData.Comm;
using AppComm.DB;
using AppComm;
using System.Data;

namespace AppData.Line
{
    /// <summary>
    /// 飞钯管理相关
    /// </summary>
    public class FiebarMgr
    {

        #region 读取的参数
        /// <summary>
        /// 上挂栈板号
        /// </summary>
        public static ushort LoadFiebarNo;

        /// <summary>
        /// 上挂槽
        /// </summary>
        public static TankData LoadTank;

        /// <summary>
        /// 是否A棒
        /// </summary>
        public static bool LoadAbar = false;

        /// <summary>
        /// 上挂料号
        /// </summary>
        public static PLCPartNo LoadPartA;

        /// <summary>
        /// 上挂数量
        /// </summary>
        public static ushort LoadQtyA;

        /// <summary>
        /// 上挂实到数
        /// </summary>
        public static ushort LoadFQtyA;

        /// <summary>
        /// A批号
        /// </summary>
        public static string LoadBatchNoA;

        /// <summary>
        /// 是否B棒
        /// </summary>
        public static bool LoadBbar = false;

        /// <summary>
        /// 上挂料号
        /// </summary>
        public static PLCPartNo LoadPartB;

        /// <summary>
        /// 上挂数量
        /// </summary>
        public static ushort LoadQtyB;

        /// <summary>
        /// 上挂实到数
        /// </summary>
        public static ushort LoadFQtyB;

        /// <summary>
        /// B批号
        /// </summary>
        public static string LoadBatchNoB;

        #endregion

        /// <summary>
        /// Assigned only in Init, so Init must run before any method here that logs.
        /// </summary>
        private static PlatingLog logger;

        /// <summary>
        /// Highest IDs in TRun_FiebarHis and TRun_FiebarCycleHis, seeded in Init.
        /// GetMaxID_FiebarHis and GetMaxID_CycleHis increment them under v_maxidlock to hand out
        /// new IDs. Writing these public fields directly bypasses that lock.
        /// </summary>
        public static int MaxID_FiebarHis = 0;
        public static int MaxID_CycleHis = 0;

        /// <summary>
        /// 飞钯挂上
        /// </summary>
        public static void DoLoad(TankData tank, ushort fiebarno, PLCPartNo PartA, ushort QtyA, string batchNoA)
        {
            // Stores A-side load values only; LoadAbar, LoadFQtyA and every B field keep whatever
            // they held before. HasSync is reset to false each time new load values are stored.
            FiebarMgr.LoadFiebarNo = fiebarno;
            FiebarMgr.LoadTank = tank;
            FiebarMgr.LoadPartA = PartA;
            FiebarMgr.LoadQtyA = QtyA;
            FiebarMgr.LoadBatchNoA = batchNoA;
            HasSync = false;
        }

        /// <summary>
        /// Stores both the A and B sides, including the flags and actual counts, replacing every
        /// load field at once.
        /// </summary>
        public static void DoLoad(TankData tank, ushort fiebarno,
            bool loadA, PLCPartNo PartA, ushort QtyA, ushort FQtyA, string batchNoA,
            bool loadB, PLCPartNo PartB, ushort QtyB, ushort FQtyB, string batchNoB)
        {
            FiebarMgr.LoadFiebarNo = fiebarno;
            FiebarMgr.LoadTank = tank;

            FiebarMgr.LoadAbar = loadA;
            FiebarMgr.LoadPartA = PartA;
            FiebarMgr.LoadQtyA = QtyA;
            FiebarMgr.LoadFQtyA = FQtyA;
            FiebarMgr.LoadBatchNoA = batchNoA;

            FiebarMgr.LoadBbar = loadB;
            FiebarMgr.LoadPartB = PartB;
            FiebarMgr.LoadQtyB = QtyB;
            FiebarMgr.LoadFQtyB = FQtyB;
            FiebarMgr.LoadBatchNoB = batchNoB;
            HasSync = false;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            // The logger is created before anything else because the catch block below writes to
            // it.
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "FiebarMgr");
            FiebarFunc.Init();
            // max() over an empty table returns one row holding DBNull, whose ToString is empty,
            // so the counter starts at 0. If the max is 57, the next GetMaxID_FiebarHis returns
            // 58.
            DataTable dt = LocalDB.RunningDB.Query("select max(Rec_ID) as F1 from TRun_FiebarHis");
            string s = dt.Rows[0]["F1"].ToString();
            MaxID_FiebarHis = (string.IsNullOrEmpty(s) ? 0 : int.Parse(s));

            // Same seeding for cycle IDs. These queries sit outside the try, so a database error
            // here propagates unwrapped.
            dt = LocalDB.RunningDB.Query("select max(Cycle_ID) as F1 from TRun_FiebarCycleHis");
            s = dt.Rows[0]["F1"].ToString();
            MaxID_CycleHis = (string.IsNullOrEmpty(s) ? 0 : int.Parse(s));

            // Only reading the XML configuration is wrapped; any failure there is logged and
            // rethrown as a load error.
            try
            {
                string filepath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cfg\\DataConfig.xml");
                XmlDocument doc = new XmlDocument();
                doc.Load(filepath);
                // Both collections are cleared first, so calling Init again rebuilds them from the
                // file.
                AllDataCfgs.Clear();
                DataCfgDict.Clear();

                FiebarDataConfig cfg;
                string trig;
                string[] trigs;
                TankGroup grp;
                TankData tank;
                int tankID;
                foreach (XmlNode nd in doc.SelectNodes("/config/fiebar/data"))
                {
                    cfg = new FiebarDataConfig();
                    // IDs are lower-cased, so DataCfgDict lookups need lowercase keys. With
                    // duplicate ids the later node replaces the earlier one in the dictionary,
                    // while AllDataCfgs keeps both.
                    cfg.ID = CommUtils.GetNodeAttr(nd, "id").ToLower();
                    cfg.Text = CommUtils.GetNodeAttr(nd, "text");
                    cfg.Param = CommUtils.GetNodeAttr(nd, "param");
                    cfg.Field = CommUtils.GetNodeAttr(nd, "field");
                    cfg.TankID = CommUtils.GetNodeAttr(nd, "tankid");
                    // "leave" and "enter" are fixed triggers. Any other value is a sampling
                    // trigger whose period is the second comma-separated item: "sample,30" gives
                    // SampleTime 30, and a non-numeric item gives 0. A value with no comma makes
                    // trigs[1] throw, which the catch turns into the load error.
                    trig = CommUtils.GetNodeAttr(nd, "trig").ToLower();
                    if (trig == "leave") cfg.Trig = FiebarDataConfig.TrigType.Leave;
                    else if (trig == "enter") cfg.Trig = FiebarDataConfig.TrigType.Enter;
                    else
                    {
                        cfg.Trig = FiebarDataConfig.TrigType.Sample;
                        trigs = trig.Split(',');
                        int.TryParse(trigs[1], out cfg.SampleTime);
                    }
                    cfg.Bar = CommUtils.GetNodeAttr(nd, "bar");
                    AllDataCfgs.Add(cfg);
                    DataCfgDict[cfg.ID] = cfg;
                    // Each tankid entry is first looked up as a tank group, and every tank in the
                    // group gets the config. Otherwise it must parse as a tank number. For "G1,3",
                    // G1's tanks and tank 3 receive it; entries that are neither a group nor a
                    // known number are skipped silently.
                    foreach (string tid in cfg.TankID.Split(','))
                    {
                        grp = LineMgr.GetTankGrp(tid);
                        if (grp != null)
                        {
                            foreach (TankData t in grp.Tanks)
                            {
                                tank = t as TankData;
                                tank.DataCfg.AddCfg(cfg);
                            }
                        }
                        else
                        {
                            if (!int.TryParse(tid, out tankID)) continue;
                            tank = LineMgr.GetTank(tankID);
                            if (tank != null) tank.DataCfg.AddCfg(cfg);
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // The full exception goes to the log; the rethrown exception carries only the
                // message.
                logger.Error(e.ToString());
                throw new Exception(string.Format("读取飞钯数据配置文件失败:{0}", e.Message));
            }
        }

        /// <summary>
        /// Increments and returns under the lock, so concurrent callers never get the same ID;
        /// after an empty table the first call returns 1.
        /// </summary>
        public static int GetMaxID_FiebarHis()
        {
            lock (v_maxidlock)
            {
                MaxID_FiebarHis++;
                return MaxID_FiebarHis;
            }
        }

        public static int GetMaxID_CycleHis()
        {
            lock (v_maxidlock)
            {
                MaxID_CycleHis++;
                return MaxID_CycleHis;
            }
        }

        /// <summary>
        /// 从数据库中加载最后一挂历史数据
        /// </summary>
        /// <param name="FiebarNo"></param>
        /// <param name="fiebarTank"></param>
        public static FiebarData LoadHisFromDB(int FiebarNo, int fiebarTank)
        {
            // Restores the fiebar's latest history record only if it is recent enough. Returns
            // null when there is no record, the record is too old, the stored part no longer
            // matches, or anything throws.
            logger.Debug(string.Format("Load fiebar[{0}]From DB", FiebarNo));

            FiebarData fiebar = null;
            try
            {

                string sql = "select max(Rec_ID) as F1 from TRun_FiebarHis where FiebarNo=:1";
                DataTable dt = LocalDB.RunningDB.Query(sql, FiebarNo);
                int RecID = CommUtils.GetIntField(dt.Rows[0], "F1", 0);
                // A RecID of 0 is treated as no history for this fiebar number.
                if (RecID == 0) return null;
                sql = "select * from TRun_FiebarHis where Rec_ID=:1 ";
                DataTable dt2 = LocalDB.RunningDB.Query(sql, RecID);
                DataRow dr = dt2.Rows[0];
                int FiebarTankID = CommUtils.GetIntField(dr, "TankID", 0);
                string timestr = dr["CreateTime"].ToString();
                // The age limit is 5 days when the record's tank equals the current tank and 10
                // hours otherwise. A record created 6 days ago on the same tank is dropped; one
                // created 3 hours ago on another tank is restored; one created 12 hours ago on
                // another tank is dropped.
                if (fiebarTank == FiebarTankID)
                {
                    //同槽重新生成
                    if (DateTime.Parse(timestr) < DateTime.Now.AddDays(-5)) return null;
                }
                else
                {
                    if (DateTime.Parse(timestr) < DateTime.Now.AddHours(-10)) return null;
                }
                fiebar = new FiebarData();
                fiebar.CurrHisID = RecID;
                fiebar.FiebarNo = FiebarNo;
                // Only the A-side part, quantity and batch are restored; no B fields are read from
                // the row.
                if (!ReadFiebarPart(fiebar, dr, "PARTIDA", "PARTNOA")) return null;
                fiebar.Qty = CommUtils.GetIntField(dr, "QtyA", 0);
                fiebar.BatchNo = dr["BatchNOA"].ToString();
                timestr = dr["LoadTime"].ToString();
                if (!string.IsNullOrEmpty(timestr)) fiebar.LoadTime = DateTime.Parse(timestr);
                // Cycles with Status '2' are excluded, and ordering by Cycle_ID makes the last row
                // the current cycle.
                sql = "select * from TRun_FiebarCycleHis where His_ID=:1 and Status<>'2' order by Cycle_ID";
                DataTable dtCycle = LocalDB.RunningDB.Query(sql, fiebar.CurrHisID);
                int tankID;
                TankData tank;
                FiebarCycle cycle;
                foreach (DataRow drc in dtCycle.Rows)
                {
                    tankID = CommUtils.GetIntField(drc, "TankID", 0);
                    tank = LineMgr.GetTank(tankID);
                    // Rows whose tank no longer exists are skipped rather than failing the
                    // restore.
                    if (tank == null)
                    {//不应出现此情况
                        continue;
                    }
                    cycle = new FiebarCycle(tank, fiebar);
                    cycle.CycleID = CommUtils.GetIntField(drc, "Cycle_ID", 0);
                    timestr = drc["CycleBegin"].ToString();
                    if (!string.IsNullOrEmpty(timestr)) cycle.BeginTime = DateTime.Parse(timestr);
                    timestr = drc["CycleEnd"].ToString();
                    if (!string.IsNullOrEmpty(timestr)) cycle.EndTime = DateTime.Parse(timestr);
                    else cycle.EndTime = cycle.BeginTime;
                    cycle.Status = drc["Status"].ToString();
                    fiebar.CycleHis.Add(cycle);
                }
                if (fiebar.CycleHis.Count > 0)
                    fiebar.CurrCycle = fiebar.CycleHis[fiebar.CycleHis.Count - 1];
            }
            catch (Exception e)
            {
                // Exceptions are logged at debug level and give null, so the caller falls back to
                // CreateFiebar.
                logger.Debug(e.ToString());
                return null;
            }
            return fiebar;
        }

        /// <summary>
        /// 读取料号信息
        /// </summary>
        /// <param name="fiebar"></param>
        /// <param name="drFiebar"></param>
        /// <returns></returns>
        private static bool ReadFiebarPart(FiebarData fiebar, DataRow drFiebar, string idField, string partnoField)
        {
            // Returns true, meaning the restore may continue, when no part id is stored (id <= 0)
            // or the part number is empty. The id maps as the PLC scan does: EmptyBarPartID gives
            // EmptyBar, and 1..Length index PLCPartNos one-based (id 5 gives index 4). Any other
            // id returns false.
            int partid = CommUtils.GetIntField(drFiebar, idField, 0);
            if (partid <= 0) return true;
            string partno = drFiebar[partnoField].ToString();
            if (!string.IsNullOrEmpty(partno))
            {
                PLCPartNo pn;
                if (partid == PartNoMgr.EmptyBarPartID)
                    pn = PartNoMgr.EmptyBar;
                else if (partid > 0 && partid <= PartNoMgr.PLCPartNos.Length)
                    pn = PartNoMgr.PLCPartNos[partid - 1];
                else return false;
                // Rejects the history when the current part table's slot has no Part or a
                // different PartNo from the one recorded, so old history is not attached to a slot
                // that now holds another part.
                if (pn.Part == null || pn.Part.PartNo != partno)
                {
                    logger.Debug(string.Format("Firbar[{0}]PLCPartNo[{1}-{2}] Changed,Ignore", fiebar.FiebarNo, partid, partno));
                    return false;
                }
                fiebar.PLCPart = pn;
            }
            return true;
        }

        /// <summary>
        /// 所有正在使用的飞钯栈板
        /// </summary>
        public static List<FiebarData> Fiebars = new List<FiebarData>();
        /// <summary>
        /// 飞钯字典
        /// </summary>
        private static DictionaryEx<int, FiebarData> FiebarDict = new DictionaryEx<int, FiebarData>();
        /// <summary>
        /// Fiebars with FiebarNo 0 have no number to key on, so they are kept here by Seq instead.
        /// </summary>
        private static DictionaryEx<int, FiebarData> NullFiebarDict = new DictionaryEx<int, FiebarData>();

        /// <summary>
        /// 按栈板号读取飞钯
        /// </summary>
        /// <param name="fiebarno"></param>
        /// <returns></returns>
        public static FiebarData GetFiebar(int fiebarno)
        {
            // Callers treat a null result as no fiebar registered under that number.
            lock (v_fiebarLock)
            {
                return FiebarDict[fiebarno];
            }
        }

        /// <summary>
        /// Null is ignored. A fiebar goes into the list and into exactly one dictionary, chosen by
        /// whether it has a number. Adding a second fiebar with the same number replaces the
        /// dictionary entry, while the list keeps both.
        /// </summary>
        public static void AddFiebar(FiebarData fiebar)
        {
            if (fiebar == null) return;
            logger.Debug(string.Format("Add fiebar[{0}]Seq[{1}]", fiebar.FiebarNo, fiebar.Seq));
            lock (v_fiebarLock)
            {
                Fiebars.Add(fiebar);
                if (fiebar.FiebarNo != 0)
                    FiebarDict[fiebar.FiebarNo] = fiebar;
                else NullFiebarDict[fiebar.Seq] = fiebar;
            }
        }

        /// <summary>
        /// Mirrors AddFiebar and picks the dictionary by FiebarNo, so FiebarNo must not change
        /// between adding and removing a fiebar.
        /// </summary>
        public static void RemoveFiebar(FiebarData fiebar)
        {
            if (fiebar == null) return;
            logger.Debug(string.Format("Remove fiebar[{0}]Seq[{1}]", fiebar.FiebarNo, fiebar.Seq));
            lock (v_fiebarLock)
            {
                Fiebars.Remove(fiebar);
                if (fiebar.FiebarNo != 0)
                    FiebarDict.Remove(fiebar.FiebarNo);
                else NullFiebarDict.Remove(fiebar.Seq);
            }
        }

        /// <summary>
        /// 用新参数生成一个飞钯信息
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static FiebarData CreateFiebar(PLCFiebarParam param)
        {
            // Copies only the number, parts and quantities from a scan. The result is not
            // registered; callers call AddFiebar when needed.
            FiebarData fiebar = new FiebarData();
            fiebar.FiebarNo = param.FiebarNo;
            fiebar.PLCPart = param.Part;
            fiebar.Qty = param.Qty;

            fiebar.PLCPartB = param.PartB;
            fiebar.QtyB = param.QtyB;

            return fiebar;
        }

        /// <summary>
        /// v_maxidlock guards the two ID counters; v_fiebarLock guards Fiebars, FiebarDict and
        /// NullFiebarDict.
        /// </summary>
        private static object v_maxidlock = new object();
        public static bool HasSync = false;
        /// <summary>
        /// Filled by Init from the XML configuration.
        /// </summary>
        public static List<FiebarDataConfig> AllDataCfgs = new List<FiebarDataConfig>();
        public static DictionaryEx<string, FiebarDataConfig> DataCfgDict = new DictionaryEx<string, FiebarDataConfig>();
        private static object v_fiebarLock = new object();

        #region 处理新的扫描周期数据

        /// <summary>
        /// Lists from the previous successful scan. pirorEmptyList is compared with the new empty
        /// list to find tanks whose numberless fiebar has gone.
        /// </summary>
        private static List<PLCFiebarParam> priorOnList;
        private static List<PLCFiebarParam> pirorOffList;
        private static List<PLCFiebarParam> pirorEmptyList;

        /// <summary>
        /// 获得槽的配料参数
        /// </summary>
        /// <returns></returns>
        public static bool ProcessRealtimeData(List<PLCDataBlock> datas, bool isFirst, DictionaryEx<string, object> args)
        {
            // Soak times are taken only on the first scan and only when args holds "soaktime". On
            // later scans args is never touched, because isFirst short-circuits the check.
            DictionaryEx<TankData, int> initSoakTimes = isFirst && args.ContainsKey("soaktime") ? args["soaktime"] as DictionaryEx<TankData, int> : null;
            List<PLCFiebarParam> onList;
            List<PLCFiebarParam> offList;
            List<PLCFiebarParam> emptyList;
            // If a required block failed to read, this returns false before processing, and the
            // prior lists are kept for the next comparison. Tank PLCParams were still refreshed
            // from the blocks that did read.
            if (!GetTankPLCParam(out onList, out offList, out emptyList, initSoakTimes)) return false;
            // Processing runs only when at least one tank reports something in this scan.
            if (onList.Count > 0 || offList.Count > 0 || emptyList.Count > 0)
            {
                ProcessTankPLCParam(onList, offList, pirorEmptyList, emptyList);
            }
            priorOnList = onList;
            pirorOffList = offList;
            pirorEmptyList = emptyList;

            // Display variables are refreshed after every successful scan, even when nothing
            // changed.
            SetTankVarialbles();
            return true;
        }

        /// <summary>
        /// 设置当前槽数据到变量字典
        /// </summary>
        private static void SetTankVarialbles()
        {
            // For each tank, publishes display variables as strings, using an empty string when
            // there is no value.
            FiebarData fiebar;
            bool isEmpty;
            TimeSpan span;
            int secs;
            foreach (TankData tank in LineMgr.Tanks)
            {
                fiebar = tank.Fiebar;
                tank.SetVariable("trolleyid", tank.Trolley == null ? "" : tank.Trolley.Index.ToString());
                // A fiebar counts as empty when its Status or Qty is zero, or its PartIndex is 0.
                // For example, Status 1 with Qty 0 is empty, and its timers are blanked.
                isEmpty = fiebar != null && (!(fiebar.Status != 0 && fiebar.Qty != 0) || fiebar.PartIndex == 0);
                if (fiebar == null || fiebar.LastPLCParam == null || isEmpty || fiebar.CurrCycle == null)
                {
                    tank.SetVariable("errtime", "");
                    tank.SetVariable("time", "");
                }
                else
                {
                    // Whole seconds since the current cycle began, written to errtime instead of
                    // time once the cycle is OverTime, so at most one of the two is non-empty. A
                    // cycle that began 90.7 s ago shows "90".
                    span = DateTime.Now - fiebar.CurrCycle.BeginTime;
                    secs = (int)span.TotalSeconds;
                    if (fiebar.CurrCycle.OverTime)
                    {
                        tank.SetVariable("time", "");
                        tank.SetVariable("errtime", secs.ToString());
                    }
                    else
                    {
                        tank.SetVariable("time", secs.ToString());
                        tank.SetVariable("errtime", "");
                    }
                }
                if (tank.TankDev.Thermostate != null) tank.SetVariable("temperature", tank.TankDev.Thermostate.ActualValue.ToString());
                else tank.SetVariable("temperature", "");
                if (tank.TankDev.Rectifier != null)
                {
                    tank.SetVariable("current", tank.TankDev.Rectifier.ActualCurrent.ToString());
                    tank.SetVariable("voltage", tank.TankDev.Rectifier.Voltage.ToString());
                }
                else
                {
                    tank.SetVariable("current", "");
                    tank.SetVariable("voltage", "");
                }
                if (fiebar != null) tank.SetVariable("fiebarno", fiebar.FiebarNo.ToString());
                else tank.SetVariable("fiebarno", "");
            }
        }

        /// <summary>
        /// 轮询PLC参数
        /// </summary>
        /// <returns></returns>
        private static bool GetTankPLCParam(out List<PLCFiebarParam> onList,
            out List<PLCFiebarParam> offList, out List<PLCFiebarParam> emptyList, DictionaryEx<TankData, int> initSoakTimes)
        {
            // Success needs all three core blocks. Each block that did read is still applied, and
            // block item i belongs to LineMgr.Tanks[i].
            bool succ = LineMgr.Block_Fiebar.ReadSucc && LineMgr.Block_PartNo.ReadSucc && LineMgr.Block_Qty.ReadSucc;
            onList = new List<PLCFiebarParam>();
            offList = new List<PLCFiebarParam>();
            emptyList = new List<PLCFiebarParam>();
            for (int i = 0; i < LineMgr.Tanks.Count; i++)
            {
                TankData tank = LineMgr.Tanks[i];
                // Reset runs before filling, so a field whose block failed this scan holds what
                // Reset leaves, not last scan's value.
                tank.PLCParam.Reset();
                if (LineMgr.Block_Fiebar.ReadSucc)
                {
                    PLCDataBlockSubItem m = LineMgr.Block_Fiebar.Items[i].SubItems[0];
                    tank.PLCParam.FiebarNo = (int)m.GetLocalDoubleValue();
                }
                if (initSoakTimes != null)
                {
                    // Tanks missing from the soak-time dictionary get 0.
                    tank.PLCParam.InitSoakTime = initSoakTimes.ContainsKey(tank) ? initSoakTimes[tank] : 0;
                }
                if (LineMgr.Block_PartNo != null && LineMgr.Block_PartNo.ReadSucc)
                {
                    PLCDataBlockSubItem m = LineMgr.Block_PartNo.Items[i].SubItems[0];
                    tank.PLCParam.PartIndex = (int)m.GetLocalDoubleValue();
                    // Maps the PLC part index: EmptyBarPartID gives EmptyBar, indexes outside
                    // 1..Length give null, and the rest are one-based, so index 3 gives
                    // PLCPartNos[2].
                    if (tank.PLCParam.PartIndex == PartNoMgr.EmptyBarPartID)
                    {
                        tank.PLCParam.Part = PartNoMgr.EmptyBar;
                    }
                    else if (tank.PLCParam.PartIndex <= 0 || tank.PLCParam.PartIndex > PartNoMgr.PLCPartNos.Length)
                    {
                        tank.PLCParam.Part = null;
                    }
                    else
                    {
                        tank.PLCParam.Part = PartNoMgr.PLCPartNos[tank.PLCParam.PartIndex - 1];
                    }
                }
                if (LineMgr.Block_PartNoB != null && LineMgr.Block_PartNoB.ReadSucc)
                {
                    PLCDataBlockSubItem m = LineMgr.Block_PartNoB.Items[i].SubItems[0];
                    tank.PLCParam.PartIndexB = (int)m.GetLocalDoubleValue();
                    // The B side uses the same mapping as A.
                    if (tank.PLCParam.PartIndexB == PartNoMgr.EmptyBarPartID)
                    {
                        tank.PLCParam.PartB = PartNoMgr.EmptyBar;
                    }
                    else if (tank.PLCParam.PartIndexB <= 0 || tank.PLCParam.PartIndexB > PartNoMgr.PLCPartNos.Length)
                    {
                        tank.PLCParam.PartB = null;
                    }
                    else
                    {
                        tank.PLCParam.PartB = PartNoMgr.PLCPartNos[tank.PLCParam.PartIndexB - 1];
                    }
                }
                if (LineMgr.Block_Qty != null && LineMgr.Block_Qty.ReadSucc)
                {
                    PLCDataBlockSubItem m = LineMgr.Block_Qty.Items[i].SubItems[0];
                    tank.PLCParam.Qty = (int)m.GetLocalDoubleValue();
                }
                if (LineMgr.Block_QtyB != null && LineMgr.Block_QtyB.ReadSucc)
                {
                    PLCDataBlockSubItem m = LineMgr.Block_QtyB.Items[i].SubItems[0];
                    tank.PLCParam.QtyB = (int)m.GetLocalDoubleValue();
                }
                //分析数据
                if (tank.PLCParam.FiebarNo > 0)
                {
                    // Classification, checked in this order: any fiebar number above 0 puts the
                    // tank in onList. Otherwise any part index puts it in emptyList as a
                    // numberless fiebar. Otherwise a tank that still holds a fiebar goes to
                    // offList. Tanks with none of these are ignored.
                    onList.Add(tank.PLCParam);
                }
                else if (tank.PLCParam.PartIndex > 0 || tank.PLCParam.PartIndexB > 0)
                {
                    emptyList.Add(tank.PLCParam);
                }
                else if (tank.Fiebar != null)
                {
                    offList.Add(tank.PLCParam);
                }
            }
            // Returned after all tanks are filled, so tank parameters are current even when this
            // is false.
            return succ;
        }

        /// <summary>
        /// Order matters. Departures come first so tanks are freed, then arrivals and changes, then
        /// numberless fiebars, and finally placeholders whose tanks are no longer empty.
        /// </summary>
        private static void ProcessTankPLCParam(List<PLCFiebarParam> onList,
            List<PLCFiebarParam> offList, List<PLCFiebarParam> pirorEmptyList,
            List<PLCFiebarParam> emptyList)
        {
            PLCFiebarParam param;
            FiebarData fiberData;
            bool isEmpty;

            foreach (PLCFiebarParam p in offList) //寻找所有A、B钯都下槽的飞钯
            {
                param = p;
                // Ends the cycle and detaches the fiebar from its tank; the fiebar stays
                // registered so it can be found on its next tank.
                ProcessFiebarLeaveTank(param.Tank, param); //删除这些飞钯
            }
            foreach (PLCFiebarParam p in onList) //上挂到槽位上的飞钯
            {
                param = p;
                // A tank already holding a fiebar with a different number has that fiebar removed
                // from the registry entirely.
                if (param.Tank.Fiebar != null)
                {
                    if (param.FiebarNo != param.Tank.Fiebar.FiebarNo)
                    {
                        //不同作删除挂在槽上的飞钯资料
                        RemoveFiebar(param.Tank.Fiebar);
                    }
                }
                fiberData = GetFiebar(param.FiebarNo);
                // Example: fiebar 12 is registered on tank 5 and now appears on load tank 1, and
                // tank 5 is not a load tank. Fiebar 12 is discarded here and rebuilt below from
                // history or afresh.
                if (fiberData != null && param.Tank.IsLoad(fiberData))
                {//在进行中的飞钯，但不在的槽上的飞钯
                    if (fiberData.CurrTank != null && param.Tank != fiberData.CurrTank && !fiberData.CurrTank.IsLoad(fiberData))
                    {
                        //区别于正常下飞钯，可能为排单或跳槽-被删除
                        RemoveFiebar(fiberData);
                        fiberData = null;
                    }
                }
                if (fiberData == null)
                {
                    // The tank's Index is compared with the history record's TankID to choose the
                    // age limit. Whichever fiebar results is registered.
                    fiberData = LoadHisFromDB(param.FiebarNo, param.Tank.Index);
                    if (fiberData == null) fiberData = CreateFiebar(param);
                    AddFiebar(fiberData);
                }
                // Only a change, as judged by CheckIsEvent, reaches ReceiveTankEvent.
                if (CheckIsEvent(fiberData, param))
                {
                    ReceiveTankEvent(fiberData, param);
                }
            }//end foreach
            foreach (PLCFiebarParam p in emptyList)
            {
                param = p;
                // Places or reuses a numberless fiebar on each tank that reports a part but no
                // number.
                ProcessNullFiebar(param.Tank, param);
            }
            // A tank that was empty last scan but not this scan, and still holds a numberless
            // fiebar, has that fiebar removed. Example: tank 4 showed a part without a number, and
            // now shows nothing.
            if (pirorEmptyList != null)
            {
                foreach (PLCFiebarParam p in pirorEmptyList)
                {
                    param = p;
                    isEmpty = false;
                    foreach (PLCFiebarParam p2 in emptyList)
                    {
                        if (param.Tank == p2.Tank)
                        {
                            isEmpty = true;
                            break;
                        }
                    }
                    if (!isEmpty && param.Tank.Fiebar != null && param.Tank.Fiebar.FiebarNo == 0)
                    {
                        ProcessNullFiebar(param.Tank, null);
                    }
                }
            }
        }

        /// <summary>
        /// 判断本次参数与上次的区别
        /// </summary>
        /// <returns></returns>
        private static bool CheckIsEvent(FiebarData fiebar, PLCFiebarParam param)
        {
            // Until param.CTime is more than 2 seconds old, this returns false, and LastPLCParam
            // stays null, so the same check repeats on each scan.
            if (fiebar.LastPLCParam == null)
            {//上次没有出现过这个钯，超过两秒则入槽
                if ((DateTime.Now - param.CTime).TotalSeconds > 2) return true;
                else return false;
            }
            else if (fiebar.LastPLCParam.Tank != param.Tank) return true;
            else if (param.SameAs(fiebar)) return false; //和当前飞钯PLC完全一致，不行动
            else return true;
        }

        /// <summary>
        /// 接收到槽位发来的数据，判断发生什么事情
        /// </summary>
        /// <param name="param"></param>
        private static void ReceiveTankEvent(FiebarData fiebar, PLCFiebarParam param)
        {
            try
            {
                // A fiebar that is new or has moved tanks is attached to the tank. Otherwise the
                // change is logged, and ProcessInfoChange runs only when number, PartIndex, Qty
                // and tank all match the previous parameters.
                if (fiebar.LastPLCParam == null || fiebar.LastPLCParam.Tank != param.Tank)
                {
                    ProcessFiebarToTank(param.Tank, fiebar, param);
                }
                else
                {
                    logger.Debug(string.Format("[{0}]Fiebar[{1}]PLC ParamChange:PartIndex[{2}],Qty[{3}]", 
                        param.Tank,fiebar.FiebarNo,param.PartIndex,param.Qty));
                    if (fiebar.LastPLCParam.FiebarNo == param.FiebarNo &&
                        fiebar.LastPLCParam.PartIndex == param.PartIndex &&
                        fiebar.LastPLCParam.Qty == param.Qty &&
                        fiebar.LastPLCParam.Tank == param.Tank)
                    {
                        ProcessInfoChange(param.Tank, fiebar, param);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Debug(e.ToString());
            }
            // Assigned even when processing threw, so the next scan compares against these
            // parameters.
            fiebar.LastPLCParam = param;
        }

        private static void ProcessFiebarToTank(TankData tank, FiebarData fiebar, PLCFiebarParam param)
        {
            // Links the tank and fiebar both ways before any cycle processing, which reads them.
            tank.Fiebar = fiebar;
            tank.Fiebar.CurrTank = tank;

            // On an unload tank the fiebar goes to unloading and no cycle begins.
            if (tank.IsUnload(fiebar))
            { //上飞钯，但还没有挂上
                FiebarFunc.Unloading(fiebar, tank, false);
            }
            else
            {
                // A CurrHisID of 0 means no history record was restored for this fiebar, so
                // new-fiebar processing runs before the first cycle begins.
                bool isFirst = fiebar.CurrHisID == 0;
                if (isFirst)
                { 
                    FiebarFunc.NewFiebarProcess(fiebar, tank, param.InitSoakTime);
                }
                FiebarFunc.FireCycleBegin(fiebar, tank, param.InitSoakTime);
            }
        }

        private static void ProcessInfoChange(TankData tank, FiebarData fiebar, PLCFiebarParam param)
        {
            // Overwrites only the A-side part and quantity, then begins a new cycle with the same
            // soak time and posts a warning message.
            fiebar.PLCPart = param.Part;
            fiebar.Qty = param.Qty;
            FiebarFunc.FireCycleBegin(fiebar, tank, param.InitSoakTime);
            LineMgr.AddMessage(string.Format("飞钯[{0}]发生资料变化", fiebar.FiebarNo),
                CommonMsgItem.MsgType.Warning);
        }

        /// <summary>
        /// 检查飞钯离开槽位
        /// </summary>
        /// <param name="tank"></param>
        /// <param name="param"></param>
        private static void ProcessFiebarLeaveTank(TankData tank, PLCFiebarParam param)
        {
            // A tank without a fiebar needs nothing done. A numbered fiebar ends its cycle; a
            // numberless one is only detached.
            if (tank.Fiebar == null) return;
            if (tank.Fiebar.FiebarNo > 0)
            {//正常有一个飞钯的离开，要删除
                FiebarFunc.FireCycleEnd(tank.Fiebar, tank);
            }
            else
            {//无栈板号的飞钯
            }
            // Both links are cleared; the fiebar stays in the registry.
            tank.Fiebar.CurrTank = null;
            tank.Fiebar = null;
        }

        private static void ProcessNullFiebar(TankData tank, PLCFiebarParam param)
        {
            // Null param means the tank's numberless fiebar has gone: it is removed from the
            // registry and unlinked from the tank.
            if (param == null)
            {
                if (tank.Fiebar != null)
                {
                    RemoveFiebar(tank.Fiebar);
                    tank.Fiebar.CurrTank = null;
                    tank.Fiebar = null;
                }
            }
            else
            {
                // A numbered fiebar is still on a tank that now reports a part but no number. An
                // unload tank logs completion; any other tank logs a warning that the fiebar's
                // data was lost.
                if (tank.Fiebar != null && tank.Fiebar.FiebarNo > 0)
                {//FiebarPos为0，同时有栈板号，说明飞钯退出了
                    if (tank.IsUnload(tank.Fiebar))
                    {
                        LineMgr.AddMessage(string.Format("飞钯[{0}]完成下料", tank.Fiebar.FiebarNo), CommonMsgItem.MsgType.Event);
                    }
                    else
                    {
                        LineMgr.AddMessage(string.Format("飞钯[{0}]资料异常丢失", tank.Fiebar.FiebarNo),
                                           CommonMsgItem.MsgType.Warning);
                    }
                    // The fiebar leaves the registry only on the last tank; elsewhere it stays
                    // registered but is unlinked.
                    if (tank.IsLast) RemoveFiebar(tank.Fiebar);
                    tank.LastUnloadTime = DateTime.Now;
                    tank.Fiebar.CurrTank = null;
                    tank.Fiebar = null;
                }
                // A placeholder is placed on the now-free tank. A pending TempFiebar is used once
                // and cleared, and is attached without AddFiebar. Otherwise a new fiebar is built
                // from this scan and registered under its Seq.
                if (tank.Fiebar == null)
                {//生成一个空的栈板
                    FiebarData fiebar;
                    if (tank.TempFiebar != null)
                    {
                        fiebar = tank.TempFiebar;
                        tank.TempFiebar = null;
                    }
                    else
                    {
                        fiebar = CreateFiebar(param);
                        AddFiebar(fiebar);
                    }
                    tank.Fiebar = fiebar;
                    fiebar.CurrTank = tank;
                }
            }
        } //end fuction ProcessNullFiebar

        #endregion
    }
}
