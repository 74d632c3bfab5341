/*
 * Records each fiebar's passage through the line in the running database, keyed by the history ID
 * held in fiebar.CurrHisID. NewFiebarProcess creates the TRun_FiebarHis row and its matching
 * TRun_FiebarPartData row. FireCycleBegin and FireCycleEnd then add and close one
 * TRun_FiebarCycleHis row per tank visit and refresh the history row, and Unloading closes the
 * history row. Entering and leaving a tank also write per-tank configured fields into the
 * part-data row. The static logger is shared by all methods, so Init has to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppData.Line;
using AppComm.Config;
using AppComm.DB;
using ClientUtil.Comm;
using System.Timers;
using ClientUtil.LogUtil;

namespace AppData.Comm
{
    public class FiebarFunc
    {
        /// <summary>
        /// Stays null until Init runs; every public method logs before anything else, so calling
        /// one earlier throws.
        /// </summary>
        static PlatingLog logger = null;
        public static void Init()
        {
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "");
        }

        /// <summary>
        /// Returns false after logging if anything in the try block throws; CurrHisID may by then
        /// already hold the newly fetched ID even when the inserts did not complete.
        /// </summary>
        public static bool NewFiebarProcess(FiebarData fiebar, TankData tank, int soaktime)
        {
            logger.Debug(string.Format("Fiebar[{0}]start in tank[{1}-{2}],PartA[{3}-{4}]QtyA[{5}]BatchNoA[{6}],SoakTime[{7}]", fiebar.FiebarNo, tank.Index, tank.Name, fiebar.PartIndex, fiebar.PartNo, fiebar.Qty, fiebar.BatchNo, soaktime));
            try
            {
                // In the load tank, or when the tank reports IsFiebarReady, the load time is now;
                // elsewhere it is back-dated by soaktime, e.g. a soaktime of 30 at 10:00:30 gives
                // 10:00:00, and a soaktime of zero or less gives now.
                if (tank.IsLoad(fiebar) || tank.IsFiebarReady)
                    fiebar.LoadTime = DateTime.Now;
                else
                    fiebar.LoadTime = (soaktime>0)?DateTime.Now.AddSeconds(-1 * soaktime):DateTime.Now;
                // UnloadTime starts equal to LoadTime and is only moved by Unloading; FireCycleEnd
                // writes it into the LoadTime column.
                fiebar.UnloadTime = fiebar.LoadTime;
                string loadtime = (tank.IsLoad(fiebar) || tank.IsFiebarReady) ? fiebar.LoadTime.ToString("yyyy-MM-dd HH:mm:ss") : "";
                string shift = SysConfig.ShiftCfg == null ? "" : SysConfig.ShiftCfg.GetShift(DateTime.Now);
                string status = "9";

                // The ID is fetched before the insert and becomes Rec_ID here, rec_id of the
                // part-data row and the key of all later history, cycle and extra-data updates.
                fiebar.CurrHisID = FiebarMgr.GetMaxID_FiebarHis();

                string sql = "insert into TRun_FiebarHis(Rec_ID,FiebarNo,PartIDA,PartNoA,QtyA,BatchNoA,CreateTime,Shift,LoadTime,FiebarStatus)values(:1,:2,:3,:4,:5,:6,:7,:8,:9,:10)";
                object[] args = new object[]{ fiebar.CurrHisID, fiebar.FiebarNo, fiebar.PartIndex, fiebar.PartNo, fiebar.Qty, fiebar.BatchNo, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), shift, loadtime, status};
                logger.Debug(CommUtils.FormatSQL(sql, args));
                LocalDB.RunningDB.Update(sql, args);

                logger.Debug(string.Format("FeibarLoading:fiebar[{0}]new rec_id[{1}]", fiebar.FiebarNo, fiebar.CurrHisID));

                sql = "insert into TRun_FiebarPartData(rec_id,FiebarNo,Program,CfgCycleTime,ActualCycleTime)  values (:1,:2,:3,:4,:5)";
                // ConfigTime falls back to 0 when no program is current; the enter, sample and
                // leave updates later fill further columns of this row.
                args = new object[] {fiebar.CurrHisID, fiebar.FiebarNo, DevMgr.Program.CurrProgID, DevMgr.Program.CurrProgram == null?0: DevMgr.Program.CurrProgram.ConfigTime, DevMgr.Program.CurrActualTime};
                logger.Debug(CommUtils.FormatSQL(sql, args));
                LocalDB.RunningDB.Update(sql, args);

                return true;
            }
            catch (Exception exp)
            {
                logger.Debug(exp.ToString());
                return false;
            }
        }

        /// <summary>
        /// Has no try block, so a database error propagates to the caller; otherwise always returns
        /// true. The status written is "3" for a forced end and "2" otherwise, and the shift is
        /// recomputed at unload time, replacing the one stored at creation.
        /// </summary>
        public static bool Unloading(FiebarData fiebar, TankData tank, bool ForceEnd)
        {
            logger.Debug(string.Format("Fiebar[{0}]{1} unload in tank[{2}-{3}],PartA[{4}]QtyA[{5}]BatchNoA[{6}]", fiebar.FiebarNo, ForceEnd?"force":"", tank.Index, tank.Name, fiebar.PartNo, fiebar.Qty, fiebar.BatchNo));
            fiebar.UnloadTime = DateTime.Now;
            string shift = SysConfig.ShiftCfg == null ? "" : SysConfig.ShiftCfg.GetShift(DateTime.Now);
            string sql = "update TRun_FiebarHis set UnloadTime=:1,FiebarStatus=:2,Shift=:3 where rec_id=:4";
            object[] args = new object[] { fiebar.UnloadTime.ToString("yyyy-MM-dd HH:mm:ss"), ForceEnd?"3":"2", shift, fiebar.CurrHisID};
            logger.Debug(CommUtils.FormatSQL(sql, args));
            LocalDB.RunningDB.Update(sql, args);

            logger.Debug(string.Format("{0}FiebarUnloading:fiebar[{1}]new rec_id[{2}]", ForceEnd?"Force ":"", fiebar.FiebarNo, fiebar.CurrHisID));

            return true;
        }

        public static bool FireCycleBegin(FiebarData fiebar, TankData tank, int soaktime)
        {
            logger.Debug(string.Format("Fiebar[{0}]cycle begin in tank[{1}-{2}],PartA[{3}-{4}]QtyA[{5}]BatchNoA[{6}],hisid[{7}],soaktime[{8}]", fiebar.FiebarNo, tank.Index, tank.Name, fiebar.PartIndex, fiebar.PartNo, fiebar.Qty, fiebar.BatchNo, fiebar.CurrHisID, soaktime));
            // Without a history ID from NewFiebarProcess the cycle is refused and nothing on the
            // fiebar changes.
            if (fiebar.CurrHisID <= 0)
                return false;
            fiebar.PriorCycle = fiebar.CurrCycle;
            //记录当前cycle
            fiebar.CurrTank = tank;
            fiebar.CurrCycle = new FiebarCycle(tank, fiebar);
            fiebar.CurrCycle.CycleID = FiebarMgr.GetMaxID_CycleHis();
            fiebar.CycleHis.Add(fiebar.CurrCycle);
            fiebar.CurrCycle.BeginCycle(soaktime);
            fiebar.CurrCycle.PartA = fiebar.PLCPart;

            string expcontent = "";

            // The ID fetched here, after BeginCycle, is the one stored in the cycle row and in
            // LastCycleID.
            fiebar.CurrCycle.CycleID = FiebarMgr.GetMaxID_CycleHis();

            string sql = "insert into TRun_FiebarCycleHis(Cycle_ID,His_ID,FiebarNo,TankID,TankName,CycleBegin,Status,PartIDA,PartNoA,QtyA,ProgramID,ExpID,ExpContent) values (:1,:2,:3,:4,:5,:6,:7,:8,:9,:10,:11,:12,:13)";
            // ExpID is written as 0 and ExpContent as empty; the cycle row gets its end time and
            // final status from FireCycleEnd.
            object[] args = new object[] { fiebar.CurrCycle.CycleID, fiebar.CurrHisID, fiebar.FiebarNo, tank.Index, tank.Name, fiebar.CurrCycle.BeginTime.ToString("yyyy-MM-dd HH:mm:ss"), fiebar.CurrCycle.Status,  fiebar.PartIndex, fiebar.PartNo, fiebar.Qty, DevMgr.Program.CurrProgID, 0, expcontent};
            logger.Debug(CommUtils.FormatSQL(sql, args));
            LocalDB.RunningDB.Update(sql, args);

            string status;
            // The unload check comes first, so a tank that is both load and unload tank yields
            // "2"; then load gives "0", ready "9", and any other tank "1".
            if (tank.IsUnload(fiebar))
                status = "2";
            else if (tank.IsLoad(fiebar))
                status = "0";
            else if (tank.IsFiebarReady)
                status = "9";
            else
                status = "1";
            sql = "update TRun_FiebarHis set LastCycleID=:1,TankID=:2,TankName=:3,FiebarStatus=:4,PartIDA=:5,PartNoA=:6,BatchNoA =:7,QtyA=:8 where Rec_ID=:9";
            args = new object[] { fiebar.CurrCycle.CycleID, tank.Index, tank.Name,  status,fiebar.PartIndex, fiebar.PartNo, fiebar.BatchNo, fiebar.Qty, fiebar.CurrHisID };
            logger.Debug(CommUtils.FormatSQL(sql, args));
            LocalDB.RunningDB.Update(sql, args);

            ProcessEnterExtData(fiebar, tank);

            return true;
        }

        /// <summary>
        /// Expects FireCycleBegin to have set CurrCycle, which is dereferenced before anything
        /// else; always returns true and lets database errors propagate.
        /// </summary>
        public static bool FireCycleEnd(FiebarData fiebar, TankData tank)
        {
            string str = string.Format("Fiebar[{0}] cycle end in Tank[{1}-{2}],CurCycle[{3}],", fiebar.FiebarNo, tank.Index, tank.Name, fiebar.CurrCycle.CycleID);
            logger.Debug(str);
            // EndCycle runs before the write, which takes EndTime and Status from CurrCycle.
            fiebar.CurrCycle.EndCycle();
            
            //results check
            fiebar.FinishExps();

            // Only in the load tank: the LoadTime column, left empty by NewFiebarProcess outside
            // the load or ready case, receives UnloadTime, which still equals the computed
            // LoadTime unless Unloading has run.
            if (tank.IsLoad(fiebar))
            {
                string sql = "update TRun_FiebarHis set LoadTime=:1 where rec_id=:2";
                object[] args = new object[] { fiebar.UnloadTime.ToString("yyyy-MM-dd HH:mm:ss"), fiebar.CurrHisID};
                logger.Debug(CommUtils.FormatSQL(sql, args));
                LocalDB.RunningDB.Update(sql, args);
            }

            string sql1 = "update TRun_FiebarCycleHis set CycleEnd=:1,Status=:2 where Cycle_ID=:3";
            object[] args1 = new object[] { fiebar.CurrCycle.EndTime.ToString("yyyy-MM-dd HH:mm:ss"), fiebar.CurrCycle.Status, fiebar.CurrCycle.CycleID };
            logger.Debug(CommUtils.FormatSQL(sql1, args1));
            LocalDB.RunningDB.Update(sql1, args1);

            ProcessLeaveExtData(fiebar, tank);
                 
            return true;
        }

        /// <summary>
        /// Builds one UPDATE from the tank's EnterCfgs, numbering each parameter by the argument
        /// count after it is added: fields F1 and F2 give "F1=:1,F2=:2" and then "where rec_id=:3"
        /// bound to CurrHisID. With no configs no update is issued, but the sample timers are still
        /// started.
        /// </summary>
        public static bool ProcessEnterExtData(FiebarData fiebar, TankData tank)
        {
            string sql = "";
            List<object> args = new List<object>();
            foreach (FiebarDataConfig cfg in tank.DataCfg.EnterCfgs)
            {
                if (!string.IsNullOrEmpty(sql))
                    sql += ",";
                args.Add(cfg.GetValue(tank, fiebar));
                sql += string.Format("{0}=:{1}", cfg.Field, args.Count);
            }

            if (!string.IsNullOrEmpty(sql))
            {
                args.Add(fiebar.CurrHisID);
                sql = "update TRun_FiebarPartData set " + sql + " where rec_id=:" + args.Count.ToString();
                object[] vs = args.ToArray();
                logger.Debug(CommUtils.FormatSQL(sql, vs));
                LocalDB.RunningDB.Update(sql, vs);
            }

            // Each key is a delay in seconds; its timer fires once (AutoReset is false) on a
            // thread-pool thread, and a key of 0 or less makes the Interval setter throw. The
            // handler reads fiebar.CurrHisID when it fires, not when it was scheduled.
            foreach (int sec in tank.DataCfg.SampleCfgs.Keys)
            {
                Timer timer = new Timer();
                List<FiebarDataConfig> cfgs = tank.DataCfg.SampleCfgs[sec];
                timer.Elapsed += delegate(object s, ElapsedEventArgs e) { OnSampleEvent(s, e, fiebar, tank, cfgs); };
                timer.Interval = sec * 1000;
                timer.AutoReset = false;
                timer.Enabled = true;
            }

            return true;
        }

        /// <summary>
        /// Runs on the timer's thread and writes the sampled fields with the same parameter
        /// numbering as ProcessEnterExtData; an empty list writes nothing.
        /// </summary>
        protected static void OnSampleEvent(object source, ElapsedEventArgs e, FiebarData fiebar, TankData tank, List<FiebarDataConfig> cfgs)
        {
            logger.Debug(string.Format("Get tank[{0}] fiebar[{1}] sample data.", tank.Name, fiebar.FiebarNo.ToString()));
            string sql = "";
            List<object> args = new List<object>();
            foreach (FiebarDataConfig cfg in cfgs)
            {
                if (!string.IsNullOrEmpty(sql))
                    sql += ",";
                args.Add(cfg.GetValue(tank, fiebar));
                sql += string.Format("{0}=:{1}", cfg.Field, args.Count);
            }

            if (!string.IsNullOrEmpty(sql))
            {
                args.Add(fiebar.CurrHisID);
                sql = "update TRun_FiebarPartData set " + sql + " where rec_id=:" + args.Count.ToString();
                object[] vs = args.ToArray();
                logger.Debug(CommUtils.FormatSQL(sql, vs));
                LocalDB.RunningDB.Update(sql, vs);
            }

        }

        /// <summary>
        /// Same statement building as ProcessEnterExtData, from LeaveCfgs, but starts no timers;
        /// always returns true.
        /// </summary>
        public static bool ProcessLeaveExtData(FiebarData fiebar, TankData tank)
        {
            string sql = "";
            List<object> args = new List<object>();
            foreach (FiebarDataConfig cfg in tank.DataCfg.LeaveCfgs)
            {
                if (!string.IsNullOrEmpty(sql))
                    sql += ",";
                args.Add(cfg.GetValue(tank, fiebar));
                sql += string.Format("{0}=:{1}", cfg.Field, args.Count);
            }

            if (!string.IsNullOrEmpty(sql))
            {
                args.Add(fiebar.CurrHisID);
                sql = "update TRun_FiebarPartData set " + sql + " where rec_id=:" + args.Count.ToString();
                object[] vs = args.ToArray();
                logger.Debug(CommUtils.FormatSQL(sql, vs));
                LocalDB.RunningDB.Update(sql, vs);
            }

            return true;
        }
    }
}
