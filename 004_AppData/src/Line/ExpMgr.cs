/*
 * Turns PLC exception bits into DeviceExp records and keeps them in memory. InitCfg must run
 * first: it creates the logger, loads the exception block and error code configuration, and seeds
 * one ID counter per exception table from that table's largest Rec_ID. ProcessRealtimeData
 * compares each error code's bit in the previous and current PLC data and sends rising bits to be
 * opened and falling bits to be closed through ProcessExp. Open exceptions live in OnLineExps
 * keyed by ErrorCodeConfig.Key, and recent ones in AllExps, which is capped at MaxExpCount. Both
 * collections are guarded by v_Lock, and GetExpList hands callers the entries changed since their
 * last poll.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using AppData.Config;
using AppData.Dev;
using ClientUtil.LogUtil;
using ClientUtil.Comm;
using AppComm.DB;
using System.Data;

namespace AppData.Line
{
    /// <summary>
    /// 异常管理器
    /// </summary>
    public class ExpMgr
    {
        /// <summary>
        /// Assigned in InitCfg; it is null until then.
        /// </summary>
        public static PlatingLog logger;
        /// <summary>
        /// Upper bound on AllExps; the oldest entries are dropped first once it is exceeded.
        /// </summary>
        public static int MaxExpCount = 200;

        /// <summary>
        /// One lock serializes all three counters, so concurrent Begin calls never receive the same
        /// ID from one counter.
        /// </summary>
        static object v_maxidlock = new object();

        #region 配置
        public static PLCDataBlock Block_Exp;
        public static void InitCfg()
        {
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "ExpMgr");
            Block_Exp = PLCConfig.GetBlock("exception");
            Block_Exp.Init(1); //异常程序块加载
            WarningConfig.LoadPLCWarningCfg();

            /*简单处理，开机获取最大异常ID, 自动更新还不方便，需要考虑退出时回写etc*/
            DataTable dt = LocalDB.ExpDB.Query("select max(Rec_ID) as F1 from TExp_MainDev");
            string v = dt.Rows[0]["F1"].ToString();
            MaxID_MainDevExp = string.IsNullOrEmpty(v) ? 0 : int.Parse(v);

            dt = LocalDB.ExpDB.Query("select max(Rec_ID) as F1 from TExp_OtherDev");
            v = dt.Rows[0]["F1"].ToString();
            MaxID_OtherDevExp = string.IsNullOrEmpty(v) ? 0 : int.Parse(v);

            dt = LocalDB.ExpDB.Query("select max(Rec_ID) as F1 from TExp_Rectifier");
            v = dt.Rows[0]["F1"].ToString();
            MaxID_RectifierExp = string.IsNullOrEmpty(v) ? 0 : int.Parse(v);
        }
        #endregion

        #region 设备异常ID生成
        public static int MaxID_MainDevExp;
        public static int MaxID_OtherDevExp;
        public static int MaxID_RectifierExp;

        /// <summary>
        /// Increment-then-return hands out the stored maximum plus one: a table whose largest
        /// Rec_ID is 41 gets 42 next. Each table has its own counter, so IDs are unique only within
        /// one table.
        /// </summary>
        public static int GetMaxID_MainDevExp()
        {
            lock (v_maxidlock)
            {
                MaxID_MainDevExp++;
                return MaxID_MainDevExp;
            }
        }
        public static int GetMaxID_OtherDevExp()
        {
            lock (v_maxidlock)
            {
                MaxID_OtherDevExp++;
                return MaxID_OtherDevExp;
            }
        }
        public static int GetMaxID_RectifierExp()
        {
            lock (v_maxidlock)
            {
                MaxID_RectifierExp++;
                return MaxID_RectifierExp;
            }
        }
        #endregion

        #region 采集处理

        /// <summary>
        /// 处理实时采集，识别出来的异常适配为实时异常返回
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static bool ProcessRealtimeData(List<PLCDataBlock> datas, bool isFirst, DictionaryEx<string, Object> args)
        {
            var BeginBits = new List<ErrorCodeConfig>();
            var FinishBits = new List<ErrorCodeConfig>(); //解除

            int index, bindex;
            byte priorBData, currBData;
            bool isPriorBitOn, isCurrBitOn;
            foreach (var err in WarningConfig.ErrorCodes)
            {
                //找到异常位对应的寄存器值
                index = (err.WordIndex - 1) * 2 + (err.BitIndex > 8 ? 0 : 1); 
                bindex = err.BitIndex > 8 ? err.BitIndex - 9 : err.BitIndex - 1;

                // A code whose byte falls outside the data is skipped; WordIndex 0, for example,
                // gives a negative index.
                if (index < 0 || index >= err.ErrDevType.PLCItem.Datas.Length) continue;

                priorBData = err.ErrDevType.PLCItem.PriorDatas[index];
                currBData = err.ErrDevType.PLCItem.Datas[index];
                // The shift binds tighter than the bitwise AND, so this tests the single bit
                // selected by bindex.
                isPriorBitOn = ((1 << bindex & priorBData) > 0);
                isCurrBitOn = ((1 << bindex & currBData) > 0);

                // Only transitions act. A bit that stays on or stays off adds nothing, so an
                // ongoing exception is neither restarted nor closed between polls.
                if (isPriorBitOn == true && isCurrBitOn == false) //异常清0
                {
                    logger.Debug(string.Format("ErrBit[{0}-{1}]Off", err.ErrCode, err.ErrName));
                    FinishBits.Add(err);
                    continue;
                }
                if (isPriorBitOn == false && isCurrBitOn == true) //异常置位
                {
                    logger.Debug(string.Format("ErrBit[{0}-{1}]On", err.ErrCode, err.ErrName));
                    BeginBits.Add(err);
                    continue;
                }
            }
            //2.通知异常开始
            var ret = ProcessExp(BeginBits, FinishBits, isFirst);

            // Callers read the newly started exceptions from args under the key "exp"; the return
            // value is true on every path.
            args["exp"] = ret;
            //3.返回新开始的异常， 用于主机优先通知CLT显示新的报警            
            return true;
        }

        public static List<DeviceExp> ProcessExp(List<ErrorCodeConfig> BeginBits, List<ErrorCodeConfig> FinishBits, bool isFirst)
        {
            var retList = new List<DeviceExp>();
            //1.处理异常开始
            foreach (var err in BeginBits)
            {
                var errbit = err;
                DeviceExp exp = null;
                // On the first read after start, an open row for the same code is reused instead
                // of inserting a duplicate for an exception that was already running.
                if (isFirst)
                {
                    exp = LoadExpFromDB(errbit);
                }
                if (exp == null)
                    exp = BeginException(errbit);
                if (exp == null) continue;
                lock (v_Lock)
                {
                    AllExps.Add(exp);
                    // The key maps to the latest record, so an earlier entry under the same key is
                    // replaced.
                    OnLineExps[errbit.Key] = exp;
                }
                retList.Add(exp);
            }
            lock (v_Lock)
            {
                while (AllExps.Count > MaxExpCount) AllExps.RemoveAt(0); //避免内存爆掉
            }

            //2.处理异常结束
            foreach (var err in FinishBits)
            {
                var errbit = err;
                FinishException(errbit);
            }

            //3.如果是第一次读取，则自动结束剩余的异常(DB在线的但是PLC不在线的异常)
            if (isFirst)
            {
                // Open rows that no online exception holds are closed before the in-memory check
                // below.
                FinishOpenDBExps("TExp_MainDev");
                FinishOpenDBExps("TExp_OtherDev");
                List<DeviceExp> onlineExps = null;
                lock (v_Lock)
                {
                    // The values are copied under the lock so that Finish, which writes to the
                    // database, runs outside it.
                    onlineExps = OnLineExps.Values.ToList();
                }

                foreach (DeviceExp exp in onlineExps)
                {
                    if (AllExps.IndexOf(exp) == -1)  //未加入到AllExps,意味着这个异常是历史读取的，而且也已经解除了
                    {
                        exp.Finish(true);
                        lock (v_Lock)
                        {
                            OnLineExps.Remove(exp.Config.Key);
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Finishes open rows of the given table that no online exception holds.
        /// </summary>
        private static void FinishOpenDBExps(string table)
        {
            // The table name decides which device type's rows this call may finish.
            bool trolley = table == "TExp_MainDev";
            // Only rows still marked open (Status '0') are read.
            DataTable dt = LocalDB.ExpDB.Query("select Rec_ID,ErrCode,ExpBeginTime from " + table + " where Status='0'");
            foreach (DataRow row in dt.Rows)
            {
                // Rows whose code is no longer in the configuration are skipped and remain open.
                var err = WarningConfig.GetErrorCode(row["ErrCode"].ToString());
                // Finish writes to the table of the code's device type, so a row is finished only
                // when that table is this one. Rec_ID is counted per table.
                if (err == null || (err.ErrDevType.Name == "trolley") != trolley) continue;
                int recId = int.Parse(row["Rec_ID"].ToString());
                lock (v_Lock)
                {
                    // A row held by an online exception is left open. Row 7 of TExp_OtherDev is
                    // matched only by a non-trolley exception with RecID 7; a trolley exception
                    // with RecID 7 belongs to the other table.
                    if (OnLineExps.Values.Any(e => e.RecID == recId && (e.Config.ErrDevType.Name == "trolley") == trolley)) continue;
                }
                // A temporary record is rebuilt from the row so that Finish can close it, compute
                // its duration from the stored begin time, and detach it from its trolley or
                // tanks.
                var exp = new DeviceExp();
                exp.SetConfig(err);
                exp.BeginTime = DateTime.Parse(row["ExpBeginTime"].ToString());
                exp.LastTime = DateTime.Now;
                exp.RecID = recId;
                exp.Finish(true);
            }
        }

        /// <summary>
        /// 获取lastTime之后结束或者正在继续的异常列表
        /// </summary>
        /// <param name="lastTime"></param>
        /// <returns></returns>
        public static List<BaseExp> GetExpList(ref DateTime lastTime)
        {
            // Each caller keeps its own lastTime. Passing DateTime.MinValue returns every entry in
            // AllExps.
            var ret = new List<BaseExp>();
            lock (v_Lock)
            {
                foreach (var exp in AllExps)
                {
                    // An entry is included when it began, finished or was reloaded at or after the
                    // caller's last poll.
                    if (exp.LastTime >= lastTime)
                        ret.Add(exp);
                }
                lastTime = DateTime.Now;  //只要每个历史列表都获取了，无论有没有获取到，时间都需要保持一致
            }
            return ret;
        }
        #endregion
        #region 异常管理处理
        /// <summary>
        /// PLC中有异常在线位置
        /// </summary>
        /// <param name="Addr"></param>
        /// <returns></returns>
        public static bool HasError(string Addr)
        {
            lock (v_Lock)
            {
                return OnLineExps.ContainsKey(Addr);
            }
        }

        /// <summary>
        /// 开启异常记录DB
        /// </summary>
        /// <param name="errbit"></param>
        /// <returns></returns>
        private static DeviceExp BeginException(ErrorCodeConfig errbit)
        {
            //IDM按照ID进行区分,而不是错误类型进行区分
            string Addr = errbit.Key;
            lock (v_Lock)
            {
                if (OnLineExps.ContainsKey(Addr))
                {
                    OnLineExps[Addr].Finish(true);
                    OnLineExps.Remove(Addr);
                }
            }
            var exp = new DeviceExp();
            exp.SetConfig(errbit);
            exp.Begin(); //落地异常数据
            return exp;
        }
        /// <summary>
        /// 结束异常DB记录DB
        /// </summary>
        /// <param name="errbit"></param>
        /// <returns></returns>
        private static void FinishException(ErrorCodeConfig errbit)
        {
            string Addr = errbit.Key;
            if (!OnLineExps.ContainsKey(Addr)) return;
            DeviceExp exp = null;
            lock (v_Lock)
            {
                exp = OnLineExps[Addr];
            }
            exp.Finish(false);
            lock (v_Lock)
            {
                OnLineExps.Remove(Addr);
            }
        }


        /// <summary>
        /// Returns the online record for the key if there is one. Otherwise it rebuilds the newest
        /// open row (highest Rec_ID) for the same ErrCode that began within the past hour: with
        /// open rows 12 and 15, row 15 is used. It returns null when no such row exists. Older open
        /// rows are not reused; in ProcessExp's first-read pass they are closed afterwards by
        /// FinishOpenDBExps.
        /// </summary>
        public static DeviceExp LoadExpFromDB(ErrorCodeConfig errbit)
        {
            string Addr = errbit.Key;
            //1.若已经开启，则返回
            lock (v_Lock)
            {
                if (OnLineExps.ContainsKey(Addr))
                {
                    return OnLineExps[Addr];
                }
            }

            DeviceExp exp = null;
            if (errbit.ErrDevType.Name == "trolley")
            {
                //从小车异常表DB加载异常信息
                var sql = "select Rec_ID,DevID,ExpBeginTime,ErrCode,ErrName,FiebarNo,PartA from TExp_MainDev where ExpBeginTime>:1 and" +
                    " ErrCode=:2 " +
                    "and Status='0' order by Rec_ID desc";
                DataTable dataTable = LocalDB.ExpDB.Query(sql, DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss"), errbit.ErrCode);

                if (dataTable.Rows.Count > 0)
                {
                    // The query matches on errbit.ErrCode, so this lookup resolves that same code.
                    var err = WarningConfig.GetErrorCode(dataTable.Rows[0]["ErrCode"].ToString());
                    if (err != null)
                    {
                        exp = new DeviceExp();
                        exp.SetConfig(err);
                        exp.BeginTime = DateTime.Parse(dataTable.Rows[0]["ExpBeginTime"].ToString());
                        exp.LastTime = DateTime.Now;
                        // A rebuilt record keeps DetailID 0 and Content set to the error name,
                        // since only Begin fills those.
                        exp.RecID = int.Parse(dataTable.Rows[0]["Rec_ID"].ToString());
                    }

                }
                //挂载到小车
                if(errbit.Device != null)
                {
                    (errbit.Device as TrolleyDev).AddDevExp(exp);
                }
            }
            else
            {
                var sql = "select Rec_ID,ErrCode,ErrName,ExpBeginTime,DevTypeName,DevType,DevIndex,DevName,TankID,TankName,Status" +
                                   " from TExp_OtherDev where ExpBeginTime>:1 and ErrCode=:2 and Status='0' order by Rec_ID desc";
                DataTable dataTable = LocalDB.ExpDB.Query(sql, DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss"), errbit.ErrCode);
                if (dataTable.Rows.Count > 0)
                {
                    var err = WarningConfig.GetErrorCode(dataTable.Rows[0]["ErrCode"].ToString());
                    if (err != null)
                    {
                        exp = new DeviceExp();
                        exp.SetConfig(err);
                        exp.BeginTime = DateTime.Parse(dataTable.Rows[0]["ExpBeginTime"].ToString());
                        exp.LastTime = DateTime.Now;
                        exp.RecID = int.Parse(dataTable.Rows[0]["Rec_ID"].ToString());
                    }
                }
                if (exp != null)
                {
                    // Reattaches the record to the tanks chosen by SetConfig, as Begin would have
                    // done.
                    foreach (var tank in exp.Tanks)
                    {
                        tank.AddDevExp(exp);
                    }
                }
            }
            return exp;
        }
        /// <summary>
        /// 当前的所有异常(包括历史的异常和当前的在线异常)
        /// 在进行这步操作之前需要一次性读完所有异常位
        /// </summary>
        static List<DeviceExp> AllExps = new List<DeviceExp>();
        /// <summary>
        /// Online exceptions by ErrorCodeConfig.Key; an entry stays until its bit falls or it is
        /// replaced or finished.
        /// </summary>
        static DictionaryEx<string, DeviceExp> OnLineExps = new DictionaryEx<string, DeviceExp>();
        /// <summary>
        /// Guards both AllExps and OnLineExps.
        /// </summary>
        static object v_Lock = new object();
        #endregion
    }
}
