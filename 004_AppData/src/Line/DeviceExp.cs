/*
 * Records one device exception, described by an ErrorCodeConfig, in the local exception database
 * and links it to a trolley or to tanks. SetConfig must run before Begin or Finish because both
 * read Config and Tanks. Begin takes a new ID and inserts an open row into TExp_MainDev for
 * trolley codes or into TExp_OtherDev for all other codes. For non-trolley codes it also attaches
 * itself to each tank, flags the current Fiebar cycle, and for rectifier codes writes a detail
 * row. Finish closes the same row with end time and duration, detaches from the trolley or tanks,
 * and closes the rectifier detail row using DetailID.
 */
using System;
using System.Collections.Generic;
using AppData.Dev;
using AppData.Config;
using ClientUtil.LogUtil;
using ClientUtil.Comm;
using AppComm.DB;

namespace AppData.Line
{
    /// <summary>
    /// 设备类型的异常
    /// </summary>
    public class DeviceExp : BaseExp
    {
        /// <summary>
        /// The SQL of each write is logged here at debug level just before it runs.
        /// </summary>
        PlatingLog logger;
        public DeviceExp()
        {
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "");
        }

        /// <summary>
        /// Set only by SetConfig; Begin, Finish and the rectifier methods read Config without a
        /// null check, so they throw if SetConfig was not called first.
        /// </summary>
        ErrorCodeConfig _Config;
        public string DevName;
        /// <summary>
        /// Rec_ID of the TExp_Rectifier detail row; 0 means no detail row was written, and
        /// RectifierExpEnd then does nothing.
        /// </summary>
        public int DetailID;

        /// <summary>
        /// 所属的槽
        /// </summary>
        public List<TankData> Tanks = new List<TankData>();
        /// <summary>
        /// Content starts as the error name. Tanks becomes the device's tanks plus the code's own
        /// TankID tank, added only if absent. Example: device tanks [T1, T2] and TankID of T2 leave
        /// [T1, T2]; a TankID for T5 gives [T1, T2, T5].
        /// </summary>
        public void SetConfig(ErrorCodeConfig cfg)
        {
            _Config = cfg;
            Content = _Config.ErrName;
            // Clearing first keeps a repeated call from attaching the same tanks twice.
            Tanks.Clear();
            if (Config.Device != null)
            {
                Tanks.AddRange(Config.Device.Tanks);                
            }
            // A TankID of 0 or less means the code names no extra tank.
            if (Config.TankID > 0)
            {
                var tank = LineMgr.GetTank(Config.TankID);
                if (Tanks.IndexOf(tank) == -1)
                    Tanks.Add(tank);
            }
        }
        public ErrorCodeConfig Config
        {
            get { return _Config; }
        }



        #region 异常落地
        /// <summary>
        /// 异常开始  异常序号需要从DB组合生成
        /// </summary>
        /// <returns></returns>
        public bool Begin()
        {
            // LastTime is what ExpMgr.GetExpList compares with, so setting it here makes the new
            // exception visible to the next poll.
            LastTime = DateTime.Now;
            BeginTime = DateTime.Now;
            string sql;
            object[] args;
            // This name test decides both the table and the ID counter; Finish makes the same
            // test, so the update lands in the table that received the insert.
            if (Config.ErrDevType.Name == "trolley")
            {
                // IDs come from an in-memory counter that ExpMgr.InitCfg seeds from the table's
                // largest Rec_ID.
                RecID = ExpMgr.GetMaxID_MainDevExp();
                var trl = Config.Device as TrolleyDev;

                // Status '0' marks the row as open; ExpMgr.LoadExpFromDB and ExpMgr's cleanup of
                // open rows search for that value.
                sql = "insert into TExp_MainDev(Rec_ID,DevID,ExpBeginTime,ErrCode,ErrName,FiebarNo,PartA,Status) values (:1,:2,:3,:4,:5,:6,:7,'0')";
                // Without a trolley device the row gets DevID 0, FiebarNo 0 and an empty part
                // number.
                if (trl == null)
                {
                    args = new object[] { RecID, 0, BeginTime.ToString("yyyy-MM-dd HH:mm:ss"), Config.ErrCode, Config.ErrName, 0, "" };
                }
                else
                {
                    args = new object[] {  RecID, trl.ID, BeginTime.ToString("yyyy-MM-dd HH:mm:ss"), Config.ErrCode, Config.ErrName,
                        (trl.Fiebar == null) ? 0 : trl.Fiebar.FiebarNo,
                        (trl.Fiebar == null) ? "" : trl.Fiebar.PartNo  };
                }
                logger.Debug(CommUtils.FormatSQL(sql, args));
                LocalDB.ExpDB.Update(sql, args);

                // The trolley keeps this exception until Finish calls FinishDevExp with it.
                if (trl != null) trl.AddDevExp(this);
            }
            else
            {
                RecID = ExpMgr.GetMaxID_OtherDevExp();
                sql = "insert into TExp_OtherDev(Rec_ID,ErrCode,ErrName,ExpBeginTime,DevTypeName,DevType,DevIndex,DevName,TankID,TankName,Status)"+
                    " values (:1,:2,:3,:4,:5,:6,:7,:8,:9,:10,'0')";
                args = new object[] {RecID,Config.ErrCode, Config.ErrName,
                    BeginTime.ToString("yyyy-MM-dd HH:mm:ss"),Config.ErrDevType.Name,Config.ErrDevType.DevTypeName,Config.DevIndex,
                    Config.ErrorDev,
                    Config.TankID,Config.TankName
                    };
                logger.Debug(CommUtils.FormatSQL(sql, args));
                LocalDB.ExpDB.Update(sql, args);

                // Rectifier codes also get a detail row with the configured and actual current.
                if (Config.ErrDevType.Name == "rectifier")
                {
                    RectifierExpBegin();
                }

                //挂在到所有槽上
                //当lastTime清0时清空关联
                foreach (var tank in Tanks)
                {
                    tank.AddDevExp(this);
                    //如果有关联菲巴,更新菲巴的错误编码和菲巴的部门名称
                    
                    if (tank.Fiebar != null && tank.Fiebar.CurrCycle != null && tank.Fiebar.CurrCycle.Status == "0")
                    {
                        tank.Fiebar.CurrCycle.hasException = true;
                        tank.Fiebar.CurrCycle.ExpContent =  Config.ErrName;
                        sql = "update TRun_FiebarCycleHis set ExpID=:1,ExpContent=:2 where Cycle_ID=:3";
                        args = new object[] { RecID,
                            tank.Fiebar.CurrCycle.ExpContent,
                            tank.Fiebar.CurrCycle.CycleID  };
                        logger.Debug(CommUtils.FormatSQL(sql, args));
                        LocalDB.RunningDB.Update(sql, args);

                        //只有关键异常才记录到挂具数据中
                        if (Config.ErrDevType.IsKeyExp)
                        {
                            sql = "update TRun_FiebarPartData set LastExpID=:1,LastExpContent=:2 where Rec_ID=:3";
                            args = new object[] { RecID, Config.ErrName, tank.Fiebar.CurrHisID };
                            logger.Debug(CommUtils.FormatSQL(sql, args));
                            LocalDB.RunningDB.Update(sql, args);
                        }
                    }
                }
            }

            // Returns true on every path.
            return true;
        }

        /// <summary>
        /// 异常结束
        /// </summary>
        /// <param name="force"></param>
        /// <returns></returns>
        public bool Finish(bool force)
        {
            LastTime = DateTime.Now;
            // ExpTime below is the whole seconds between BeginTime and EndTime, truncated: begin
            // 10:00:00 and end 10:02:05.7 give 125. ExpEndTime is a separate DateTime.Now read, so
            // it can differ slightly from EndTime.
            EndTime = DateTime.Now;
            IsFinished = true;

            string sql;
            object[] args;
            // RecID must be the Rec_ID of the row Begin inserted or of the row read back from the
            // database, since the update matches on it.
            if (Config.ErrDevType.Name == "trolley")
            {
                sql = "update TExp_MainDev set ExpEndTime=:1,ExpTime=:2,Status='1' where Rec_ID=:3";
                args = new object[] { DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    (int)(EndTime - BeginTime).TotalSeconds,
                    RecID };
                logger.Debug(CommUtils.FormatSQL(sql, args));
                LocalDB.ExpDB.Update(sql, args);

                var trl = Config.Device as TrolleyDev;
                // Detaching mirrors the AddDevExp call made in Begin.
                if(trl != null) trl.FinishDevExp(this);
            }
            else
            {
                sql = "update TExp_OtherDev set ExpEndTime=:1,ExpTime=:2,Status='1' where Rec_ID=:3";
                args = new object[] { DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    (int)(EndTime - BeginTime).TotalSeconds,
                    RecID };
                logger.Debug(CommUtils.FormatSQL(sql, args));
                LocalDB.ExpDB.Update(sql, args);

                // Detaches from every tank that Begin attached to, using the Tanks list built by
                // SetConfig.
                foreach (var tank in Tanks)
                {
                    tank.FinishDevExp(this);
                }

                if (Config.ErrDevType.Name == "rectifier")
                {
                    RectifierExpEnd();
                }
            }

            return true;
        }
        #endregion

        #region  整流器异常记录
        /// <summary>
        /// Uses the device's first tank. It writes nothing when there is no device, no tank, no
        /// rectifier on that tank, or the device is not a rectifier device; DetailID then stays 0.
        /// </summary>
        public virtual void RectifierExpBegin()
        {
            if (Config.Device == null || Config.Device.Tanks.Count == 0) return;
            var rectifier = Config.Device as RectifierDev;
            var tank = Config.Device.Tanks[0];
            if (tank.TankDev.Rectifier == null || rectifier == null) return;

            // With no Fiebar on the tank, the row gets 0 for number, index and quantity and an
            // empty part number.
            int FiebarNo = tank.Fiebar == null ? 0 : tank.Fiebar.FiebarNo;
            int PartIdx = tank.Fiebar == null ? 0 : tank.Fiebar.PartIndex;
            string PartNo = tank.Fiebar == null ? "" : tank.Fiebar.PartNo;
            int Qty = tank.Fiebar == null ? 0 : tank.Fiebar.Qty;
            string Content;
            // The message is chosen by comparing currents: configured greater than actual gives
            // the too-small message (100 set, 80 read), smaller gives too-large, and equal gives a
            // general abnormal-current message.
            if (rectifier.ConfigCurrent > rectifier.ActualCurrent)
                Content = string.Format("{0}電流太小,設定電流:{1},實際電流{2}", Config.ErrorDev, rectifier.ConfigCurrent, rectifier.ActualCurrent);
            else if (rectifier.ConfigCurrent < rectifier.ActualCurrent)
                Content = string.Format("{0}電流太大,設定電流:{1},實際電流{2}", Config.ErrorDev, rectifier.ConfigCurrent, rectifier.ActualCurrent);
            else Content = string.Format("{0}電流異常,設定電流:{1},實際電流{2}", Config.ErrorDev, rectifier.ConfigCurrent, rectifier.ActualCurrent);
            // This replaces the plain error name that SetConfig put in Content.
            this.Content = Content;
             
            // The detail row has its own counter, separate from RecID, so Finish can close it
            // through DetailID.
            DetailID = ExpMgr.GetMaxID_RectifierExp();
            var sql = "insert into TExp_Rectifier(Rec_ID,DevID,DevName,TankID,TankName,FiebarNo,PartID,PartNo,Qty,ExpBeginTime,ConfigValue,ActualValue,Content) values (:1,:2,:3,:4,:5,:6,:7,:8,:9,:10,:11,:12,:13)";
            object[] args = new object[] { DetailID, Config.DevIndex, Config.ErrorDev, 
                Config.TankID, Config.TankName,  FiebarNo, PartIdx, PartNo,Qty,
                BeginTime.ToString("yyyy-MM-dd HH:mm:ss"),
                rectifier.ConfigCurrent, rectifier.ActualCurrent,
                Content
               };
            logger.Debug(CommUtils.FormatSQL(sql, args));
            LocalDB.ExpDB.Update(sql, args);
        }
        /// <summary>
        /// The early return mirrors RectifierExpBegin's guards. An exception rebuilt from the
        /// database keeps DetailID 0, so no detail row is closed for it.
        /// </summary>
        public virtual void RectifierExpEnd()
        {
            if (Config.Device == null || Config.Device.Tanks.Count == 0 || DetailID == 0) return;
            string sql = "update TExp_Rectifier set ExpEndTime=:1 where Rec_ID=:2";
            object[] args = new object[] { DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), DetailID };
            logger.Debug(CommUtils.FormatSQL(sql, args));
            LocalDB.ExpDB.Update(sql, args);
        }
        #endregion
    }
}
