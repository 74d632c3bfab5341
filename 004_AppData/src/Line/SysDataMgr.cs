/*
 * Runs one background thread that keeps the PLC connection open and, on each monitoring interval,
 * reads the configured PLC blocks and passes the fresh data to ExpMgr, DevMgr, FiebarMgr and
 * RouteMgr in that order. Init starts the thread once. Uninit clears the run flag, interrupts the
 * sleep and waits briefly for the thread to end. The isFirst flag marks the first good cycle after
 * start or after a reconnect; in that cycle the initial soak times are read and passed in a shared
 * argument dictionary. The flag is cleared only after all four managers run without throwing.
 */
using System;
using System.Threading;
using ClientUtil.LogUtil;
using AppData.Line;
using AppComm.Config;
using ClientUtil.Comm;
using AppData.Config;
using AppData.Part;
using AppData.Flow;

namespace AppData.Line
{
    /// <summary>
    /// 动作类型
    /// </summary>
    public enum StepActionType
    {
        None=0,
        Up=1,
        Down=2,
        Move=3,
        Wait=4,
    }
    
    /// <summary>
    /// 系统数据管理线程
    /// </summary>
    public class SysDataMgr
    {
        private static Thread BGThread;

        /// <summary>
        /// Loop condition of the background thread; Uninit clears it so the thread leaves after its
        /// current sleep or interrupt.
        /// </summary>
        private static bool _IsRun = false;
        private static PlatingLog logger = null;

        /// <summary>
        /// When false, the thread still reconnects and loads part numbers but skips the block reads
        /// and manager updates of each cycle.
        /// </summary>
        public static bool RealtimeScan = true;

        public static void Init()
        {
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "SysDataMgr");
            // A repeated Init only refreshes the logger; a new thread starts only after Uninit or
            // thread exit has cleared BGThread.
            if (BGThread != null) return;

            BGThread = new Thread(BGThreadProc);
            BGThread.Name = "SysData Thread.";
            _IsRun = true;
            BGThread.Start();
        }
        public static void Uninit()
        {
            _IsRun = false;
            if (BGThread != null)
            {
                try
                {
                    // Interrupt wakes the thread out of Thread.Sleep, whose catch absorbs the
                    // ThreadInterruptedException, so it can see _IsRun is false; Join waits at
                    // most 100 ms.
                    BGThread.Interrupt();
                    BGThread.Join(100);
                }
                catch (Exception)
                {
                }
                BGThread = null;
            }

        }

        /// <summary>
        /// 后台线程
        /// </summary>
        private static void BGThreadProc()
        {
            logger.Debug("SysData thread begin");

            bool isFirst = true;
            int errCount = 0;
            while (_IsRun)
            {
                // Without a PLC object the loop polls every 5 seconds and skips the
                // monitor-interval sleep.
                if (PLCMgr.PLC == null)
                {
                    try { Thread.Sleep(5000); } catch (Exception) { }
                    continue;
                }

                try
                {
                    if (!PLCMgr.PLC.Connected)
                    {
                        // After a disconnect, the next good cycle is treated as a first cycle
                        // again, so the soak times are read again.
                        if (!isFirst)
                            isFirst = true;
                        //作了断开，重新连接
                        PLCMgr.PLC.Connect();
                    }

                    if (PLCMgr.PLC.Connected && DataMgr.InitFinish)
                    {
                        // Retried on each cycle until a full pass succeeds; LoadPartFromPLC
                        // refuses calls within 10 seconds of its last slot read, so a retry lands
                        // on a later cycle.
                        if(!PartNoMgr.HasLoadPLCPartNo)
                        {
                            string msg;
                            PartNoMgr.LoadPartFromPLC(null, out msg);
                        }

                        if (RealtimeScan)
                        {
                            ProcessRealTime(ref isFirst, ref errCount);
                        }
                    }
                }
                catch (Exception)
                {
                    // Counts failed cycles in a row; ProcessRealTime resets it after each good
                    // block refresh.
                    errCount++;
                }

                try
                {
                    Thread.Sleep(SysConfig.Monitor_Interval);
                }
                catch (Exception)
                {
                }

            }
            // Clearing the reference on exit lets a later Init start a new thread.
            BGThread = null;
            logger.Debug("SysData thread exit");
        }

        /// <summary>
        /// Runs the managers only when the block refresh succeeds; a failed read leaves isFirst
        /// unchanged, so the first-cycle work is repeated on the next good read. SyncBlockPriorData
        /// and the errCount reset run after the managers, even when one of them threw.
        /// </summary>
        private static void ProcessRealTime(ref bool isFirst, ref int errCount)
        {
            if (PLCMgr.RefreshBlockDataList("SysData", PLCConfig.ReadBlocks))
            {
                // A new dictionary is made each cycle and shared by all four managers; on a first
                // cycle it also carries the soaktime entry.
                DictionaryEx<string, object> args = new DictionaryEx<string, object>();
                try
                {
                    if (isFirst)
                    {
                        ProcessInitSoakTime(args);
                    }

                    // The managers run in this fixed order on the same blocks; an exception in one
                    // skips the later ones for this cycle and keeps isFirst true.
                    ExpMgr.ProcessRealtimeData(PLCConfig.ReadBlocks, isFirst, args);
                    DevMgr.ProcessRealtimeData(PLCConfig.ReadBlocks, isFirst, args);
                    FiebarMgr.ProcessRealtimeData(PLCConfig.ReadBlocks, isFirst, args);
                    RouteMgr.ProcessRealtimeData(PLCConfig.ReadBlocks, isFirst, args);

                    if (isFirst) isFirst = false;

                }
                catch (Exception err)
                {
                    logger.Debug(err.ToString());
                }

                PLCMgr.SyncBlockPriorData(PLCConfig.ReadBlocks);
                errCount = 0;
            }
            else
            {
            }
        }

        /// <summary>
        /// Maps each tank, by position, to the first subitem of the block item at the same index,
        /// cut to an int. Example: three tanks reading 120.7, 0 and 45 give 120, 0 and 45, logged
        /// as 120,0,45. The block needs at least as many items as there are tanks. If the read
        /// fails, no soaktime entry is added.
        /// </summary>
        private static void ProcessInitSoakTime(DictionaryEx<string, object> args)
        {
            if (!LineMgr.Block_SoakTime.ReadPLC(false))
            {
                logger.Debug("初始化读取浸泡时间失败");
                return;
            }

            DictionaryEx<TankData, int> dict = new DictionaryEx<TankData, int>();
            string msg = "";
            for (int i = 0; i < LineMgr.Tanks.Count; i++)
            {
                int soaktime = (int)LineMgr.Block_SoakTime.Items[i].SubItems[0].GetLocalDoubleValue();
                if (!string.IsNullOrEmpty(msg)) msg += ",";
                msg += soaktime.ToString();
                dict[LineMgr.Tanks[i]] = soaktime;
            }
            logger.Debug("初始化实际浸泡时间[{"+msg+"}]");

            args["soaktime"] = dict;
        }


    }
}
