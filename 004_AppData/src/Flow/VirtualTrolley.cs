/*
 * Drives one overhead trolley on a plating line. It takes tasks from a single task slot and turns
 * each into PLC command writes, then polls the trolley's reported position. Other threads fill the
 * slot through ComeToTank, through ConfirmTask after CreateMoveTask has checked the position and
 * locked the route, or through TryMoveEmptyFiebar. The background thread started by Start polls
 * the slot every 100 ms and runs whatever it finds through DoTask. Before moving, DoTask has
 * CheckNeighborTrolleys ask any neighbor standing on the route to step aside via AvoidTanks, which
 * queues a come task on that neighbor. In test mode a second thread writes simulated position and
 * action values to the PLC, so the polling loops see motion.
 */
using System;
using System.Collections.Generic;
using ClientUtil.LogUtil;
using AppData.Line;
using ClientUtil;
using AppData.Comm;
using AppData.Part;
using AppData.Config;
using System.Data.SqlClient;
using AppData.Dev;
using System.Threading;
using System.Linq;

namespace AppData.Flow
{
    public class VirtualTrolley
    {
        public PlatingLog logger;
        public VirtualLine Line;
        /// <summary>
        /// Device record whose CurrPos is polled by every movement loop and whose CurrAction
        /// decides IsStop.
        /// </summary>
        private TrolleyDev _Trolley;
        /// <summary>
        /// Kept in step with _Trolley.Fiebar by SetFiebar.
        /// </summary>
        private VirtualFiebar _Fiebar = null;
        /// <summary>
        /// Set to null both by Stop and by TrolleyProc itself when its loop ends.
        /// </summary>
        private Thread BGThread;

        /// <summary>
        /// Only Tanks[0] is read here. AvoidTanks compares it with the other trolley's first tank
        /// to decide which way to step aside.
        /// </summary>
        public List<VirtualTank> Tanks = new List<VirtualTank>();
        private bool _IsRun = false;
        /// <summary>
        /// Single task slot shared across threads. Writers put a task here and TrolleyProc runs it.
        /// A null value is how ComeToTank, CreateMoveTask and TryMoveEmptyFiebar decide this
        /// trolley is free.
        /// </summary>
        private TrolleyTask _CurrTask = null;
        /// <summary>
        /// Scanned by CheckNeighborTrolleys for trolleys whose current tank conflicts with a task's
        /// route.
        /// </summary>
        public List<VirtualTrolley> Neighbors = new List<VirtualTrolley>();

        public VirtualTrolley ErrorTrolley;
        public VirtualFiebar ErrorFiebar;
        public bool ManualMode = false;

        /// <summary>
        /// Raised when DoTask starts handling a task and lowered after a known command has
        /// finished.
        /// </summary>
        public bool IsBusy = false;

        /// <summary>
        /// Opens a log named "Trolley" plus the device ID (for example Trolley3, written to
        /// Trolley3.log), so each trolley logs to its own file.
        /// </summary>
        public VirtualTrolley(VirtualLine line, TrolleyDev trolley)
        {
            Line = line;
            _Trolley = trolley;
            string subtitle = string.Format("Trolley{0}", _Trolley.ID);
            LogFactory.StartLog(subtitle, subtitle + ".log");
            this.logger = LogFactory.GetLog(subtitle, this.GetType().ToString());
        }

        /// <summary>
        /// _IsRun is set before the thread starts so the loop in TrolleyProc does not exit on its
        /// first test.
        /// </summary>
        public void Start()
        {
            this.BGThread = new Thread(TrolleyProc);
            this.BGThread.Name = string.Format("{0} thread", _Trolley);
            this._IsRun = true;
            this.BGThread.Start();
        }

        /// <summary>
        /// Clearing _IsRun ends TrolleyProc after its current pass, and Interrupt wakes a sleeping
        /// thread early. If the interrupt lands in one of DoTask's polling sleeps, the exception is
        /// caught inside DoTask, so its failure path still runs. Join waits at most 100 ms, so the
        /// thread may still be running when Stop returns.
        /// </summary>
        public void Stop()
        {
            _IsRun = false;

            if (BGThread != null)
            {
                try
                {
                    this.BGThread.Interrupt();
                    this.BGThread.Join(100);
                }
                catch (Exception) { }

                this.BGThread = null;
            }
        }

        public override string ToString()
        {
            return _Trolley.Title;
        }

        public TrolleyDev Trolley
        {
            get { return _Trolley; }
        }

        /// <summary>
        /// True when the device reports a manual or error action. The test simulators and
        /// AvoidTanks use this to abandon their work.
        /// </summary>
        public bool IsStop()
        {
            return _Trolley.CurrAction ==  TrolleyAction.Manual || _Trolley.CurrAction == TrolleyAction.Error;
        }

        public VirtualFiebar Fiebar
        {
            get { return _Fiebar; }
        }

        /// <summary>
        /// A null argument clears both the virtual fiebar and the device-level one.
        /// </summary>
        public void SetFiebar(VirtualFiebar fiebar)
        {
            this._Fiebar = fiebar;
            this._Trolley.Fiebar = fiebar == null ? null : fiebar.Fiebar;
        }
        
        public TrolleyTask CurrTask
        {
            get { return this._CurrTask; }
        }

        /// <summary>
        /// Background loop: copies the slot into a local, runs it through DoTask, then sleeps 100
        /// ms. The local copy gives DoTask a stable task even if other threads write _CurrTask
        /// meanwhile.
        /// </summary>
        private void TrolleyProc()
        {
            logger.Debug(string.Format("{0} thread begin", _Trolley.Title));

            while (_IsRun)
            {
                TrolleyTask runTask = _CurrTask;
                if (runTask != null)
                {
                    try
                    {
                        DoTask(runTask);
                    }
                    catch (Exception ex)
                    {
                        logger.Debug(ex.ToString());
                    }

                    // The task slot is cleared, if it still holds this task, even when DoTask failed
                    // or threw. Other threads read a null slot as meaning this trolley is free.
                    Interlocked.CompareExchange(ref _CurrTask, null, runTask);
                }

                try
                {
                    // An interrupt from Stop throws here and is swallowed, so the loop goes
                    // straight back to testing _IsRun.
                    Thread.Sleep(100);
                }
                catch (Exception) { }
            }

            // Clearing BGThread here means a later Stop on an exited thread skips the interrupt
            // and join.
            BGThread = null;
            logger.Debug(string.Format("{0} thread exit", _Trolley.Title));
        }

        /// <summary>
        /// 处理行车移动任务
        /// </summary>
        private bool DoTask(TrolleyTask task)
        {
            // Dispatches on the command: "come" and "move" each first get neighbors off the route,
            // with 120 passed as the maximum wait, then run their process method. After any known
            // command, success or not, Line.UnlockTrolley is called for this trolley. On failure,
            // the next step's trolley assignment is also cleared.
            logger.Debug(string.Format("Do task[{0}]", task));

            bool succeeded = false;

            IsBusy = true;

            try
            {
                string Msg;
                // Cmd is compared in lower case, so "Move" and "MOVE" also match. A null Cmd
                // throws, and the catch below records it as a failure.
                switch (task.Cmd.ToLower())
                {
                    case "come":
                        if (CheckNeighborTrolleys(task, 120, out Msg))
                        {
                            succeeded = ComeToTankProc(task);
                        }
                        break;
                    case "move":
                        if (CheckNeighborTrolleys(task, 120, out Msg))
                        {
                            succeeded = MoveFiebarToTankProc(task);
                        }
                        break;
                    // An unknown command returns false here, before IsBusy is lowered and before
                    // the clear and unlock steps below run.
                    default:
                        return false;
                }

                logger.Debug(string.Format("Task[{0}]finish {1}.", task, succeeded ? "Success" : "Fail"));
            }
            catch (Exception ex)
            {
                succeeded = false;
                logger.Debug(ex.ToString());
            }

            IsBusy = false;

            // Only task-step moves carry a TankStep. Empty-bar returns queued by
            // TryMoveEmptyFiebar have none, so they skip this.
            if (!succeeded && task.TankStep != null)
                task.TankStep.NextTrolleyStep.ClearTrolley();

            // Runs after both success and failure, releasing whatever the line still holds for
            // this trolley.
            this.Line.UnlockTrolley(this);
            return succeeded;
        }

        /// <summary>
        /// Queues a move to a tank and records avoidTrolley, so this trolley's own
        /// CheckNeighborTrolleys will not ask that trolley to step aside in turn. If a task is
        /// already in the slot, it polls every 10 ms for the slot to empty. It gives up with false
        /// after 60 s of line time.
        /// </summary>
        public bool ComeToTank(VirtualTank tank, VirtualTrolley avoidTrolley)
        {
            TrolleyTask lastTask = this._CurrTask;
            if (lastTask != null)
            {
                logger.Debug(string.Format("[{0}]is doing task[{1}-{2}]", _Trolley.Title, lastTask.Seq, lastTask.Cmd));
                // The timeout is measured on Line.CurrTime rather than the wall clock.
                DateTime sTime = this.Line.CurrTime;
                while (true)
                {
                    Thread.Sleep(10);
                    if (this._CurrTask == null)
                        break;

                    if ((this.Line.CurrTime - sTime).TotalSeconds > 60)
                    {
                        logger.Debug(string.Format("Wait[{0}]finish task[{1}-{2}]overtime", _Trolley.Title, lastTask.Seq, lastTask.Cmd));
                        return false;
                    }
                }
            }

            TrolleyTask task = new TrolleyTask(this, tank, avoidTrolley);

            logger.Debug(string.Format("Create Task[{0}]", task));
            // TrolleyProc picks this up on its next pass, within about 100 ms.
            this._CurrTask = task;
            return true;
        }

        /// <summary>
        /// Second half of a fiebar move. After CreateMoveTask has checked the position and locked
        /// the route, this prepares the next step with this trolley and the destination, then puts
        /// the task in the slot. It does not check whether the slot is empty and always returns
        /// true.
        /// </summary>
        public bool ConfirmTask(TrolleyTask task)
        {
            task.TankStep.NextTrolleyStep.Prepare(this, task.DestTank);
            logger.Debug(string.Format("Trolley[{0}](at[{1}])Add Task:move fiebar[{2}]from[{3}]to[{4}]",
                    _Trolley.Title, _Trolley.CurrPos, task.MoveFiebar.FiebarNo, task.SrcTank.Tank,
                    task.DestTank.Tank));

            this._CurrTask = task;
            return true;
        }

        /// <summary>
        /// Backs out of a task from CreateMoveTask that will not be confirmed, by releasing the
        /// locks the line holds for the task's trolley.
        /// </summary>
        public void CancelTask(TrolleyTask task)
        {
            this.Line.UnlockTrolley(task.Trolley);
        }

        /// <summary>
        /// Builds and validates a fiebar move without queuing it. It returns null, with the reason
        /// in fiebar.StopReason, in three cases: this trolley already has a task,
        /// TrolleyFunc.CheckTrolleyPos rejects the position, or Line.LockTank cannot lock the
        /// route. On success the route is locked and the task is returned for ConfirmTask or
        /// CancelTask.
        /// </summary>
        public TrolleyTask CreateMoveTask(FiebarTankStep tkStep,
             VirtualTank srcTank, VirtualTank destTank, VirtualFiebar fiebar)
        {
            string Msg = string.Format("Try call[{0}](at[{1}])move[{2}]from[{3}]to[{4}]", 
                _Trolley.Title, _Trolley.CurrPos, fiebar.FiebarNo, srcTank.Tank,  destTank.Tank);
            // The last message is remembered on the step, so a caller retrying every cycle logs
            // each distinct message once instead of every time.
            if (Msg != tkStep.TryMoveLog1)
            {
                logger.Debug(Msg);
                tkStep.TryMoveLog1 = Msg;
            }
           

            TrolleyTask lastTask = this._CurrTask;
            if (lastTask != null)
            {
                Msg = string.Format("[{0}]is doing task[{1}-{2}]", this, lastTask.Seq, lastTask.Cmd);
                if (Msg != tkStep.TryMoveLog2)
                {
                    logger.Debug(Msg);
                    tkStep.TryMoveLog2 = Msg;
                }
                fiebar.StopReason = string.Format("[{0}]正忙", this);
                return null;
            }
            
            TrolleyTask task = new TrolleyTask(this, tkStep, srcTank, destTank, fiebar);
            // logTryMove is passed by ref to DebugOnece on each refusal and reset to false on
            // success. While it is set, the "Create Task" line is not logged.
            if(!tkStep.logTryMove)
                logger.Debug(string.Format("Create Task[{0}]", task.Seq));

            //检查轨道上的闪车位置
            string Msg1;
            // The position check runs before locking, so a rejected position never leaves tanks
            // locked.
            if (!TrolleyFunc.CheckTrolleyPos(this, task, out Msg1))
            {

                fiebar.StopReason = Msg1;
                logger.DebugOnece(Msg1, ref tkStep.logTryMove);
                return null;
            }

            //闪车路线和目标槽位上锁
            string Msg2;
            // ThroughTanks1 and ThroughTanks2 are locked together. The test simulator walks the
            // first to reach the source and the second to go on to the destination.
            if (!Line.LockTank(this, task.ThroughTanks1, task.ThroughTanks2, out Msg2))
            {
                fiebar.StopReason = Msg2;
                logger.DebugOnece(Msg2, ref tkStep.logTryMove);
                return null;
            }
            logger.Debug(Msg2);
            tkStep.logTryMove = false;
            return task;
        }

        /// <summary>
        /// Runs the same busy, position and lock checks as CreateMoveTask, but for returning the
        /// bar held in srcTank, with no tank step. A refusal just returns false. On success the
        /// task is marked IsFiebarBack and queued straight into the slot, with no ConfirmTask call.
        /// </summary>
        public bool TryMoveEmptyFiebar(VirtualTank srcTank,  VirtualTank destTank)
        {
            logger.Debug(string.Format("Try call[{0}](at[{1}])move emptybar from[{2}]to[{3}]",
                _Trolley.Title, _Trolley.CurrPos, srcTank.Tank, destTank.Tank));

            TrolleyTask lastTask = this._CurrTask;
            if (lastTask != null)
            {
                logger.Debug(string.Format("[{0}]is doing task[{1}-{2}]", _Trolley, lastTask.Seq, lastTask.Cmd));
                return false;
            }

            // The null step means DoTask's failure path has no next step to clear, and
            // MoveFiebarToTankProc skips setting ConfigTime.
            TrolleyTask task = new TrolleyTask(this, null, srcTank, destTank, srcTank.VTFiebar);
            logger.Debug(string.Format("Create Task[{0}]", task.Seq));

            //检查轨道上的闪车位置
            string Msg1;
            if (!TrolleyFunc.CheckTrolleyPos(this, task, out Msg1))
            {
                return false;
            }

            //闪车路线和目标槽位上锁
            string Msg2;
            if (!Line.LockTank(this, task.ThroughTanks1, task.ThroughTanks2, out Msg2))
            {
                return false;
            }

            logger.Debug(Msg2);

            logger.Debug(string.Format("Trolley[{0}](at[{1}])Add Task:move empty fiebar from[{2}]to[{3}]",
                    _Trolley.Title, _Trolley.CurrPos, srcTank.Tank, destTank.Tank));

            task.IsFiebarBack = true;
            // Queued directly, so the locked route stays locked until DoTask calls
            // Line.UnlockTrolley at the end of the task.
            this._CurrTask = task;
            return true;
        }
        /// <summary>
        /// 行车到达槽位
        /// </summary>
        private bool ComeToTankProc(TrolleyTask task)
        {
            // Moves the trolley to task.DestTank without a fiebar. It writes a ten-word command,
            // then polls the reported position every 10 ms, releasing passed tanks as it goes. It
            // stops when the trolley is at the destination or after 120 s of line time. It does
            // not watch _IsRun, so Stop ends it early only through the interrupt.
            logger.Debug(string.Format("Trolley[{0}]Begin move to tank[{1}]", _Trolley.Title, task.DestTank.Tank));

            //检查行车是否已经到达槽位
            if (this._Trolley.CurrPos == task.DestTank.Tank.Index)
            {
                logger.Debug(string.Format("[{0}]already at position[{1}]", _Trolley.Title, _Trolley.CurrPos));
                return true;
            }

            this._CurrTask = task;
            bool succeeded = true;
            string addr = this.PLCItemCmd.GetAddr();

            // The first word is 0x3000 plus the tank index read as hexadecimal digits. Index 12
            // becomes the string "12", parsed as 0x12 (18), giving 0x3012. An index of 8000 or
            // more parses above Int16's range, and Convert.ToInt16 throws.
            ushort[] value = new ushort[10] { 
                (ushort)(0x3000 + Convert.ToInt16(task.DestTank.Tank.Index.ToString(), 16)),  
                0xF000, 
                0, 0, 0, 0, 0, 0, 0, 0 };

            // The write's result is not checked; success is judged only by the polled position.
            PLCMgr.PLC.WriteUInt16Array("TrolleyCmd", addr, value);

            //设置为测试模式
            if (RouteMgr.TestMode)
            {
                // The simulator runs on its own thread so this method can keep polling while
                // simulated motion happens.
                new Thread(() => TestComeToTankProc(task)).Start();
            }

            int currPos = this._Trolley.CurrPos;
            DateTime sTime = this.Line.CurrTime;

            while (true)
            {
                Thread.Sleep(10);

                //到达当前槽位
                if (currPos != this._Trolley.CurrPos)
                {
                    // On each change of position, UnlockTank drops the passed tanks from the front
                    // of task.NotRunTanks and hands the shortened list to Line.UnlockTank.
                    UnlockTank(this, this._Trolley.CurrPos, task.NotRunTanks);
                    currPos = this._Trolley.CurrPos;
                }

                if (this._Trolley.CurrPos == task.DestTank.Tank.Index)
                {
                    logger.Debug(string.Format("Arrive:{0}", this._Trolley.CurrPos));
                    break;
                }

                //超时
                if((this.Line.CurrTime - sTime).TotalSeconds > 120)
                {
                    // On timeout the slot is not cleared here; TrolleyProc's CompareExchange
                    // clears it after DoTask returns.
                    LineMgr.AddMessage(string.Format("等待[{0}]到[{1}]超时,当前位置[{2}]", this._Trolley.Title, task.DestTank.Tank, this._Trolley.CurrPos),
                        CommonMsgItem.MsgType.Err);
                    return false;
                }
            }

            // Clearing the slot on success, before DoTask unlocks, shows the trolley as free
            // slightly earlier. TrolleyProc's CompareExchange then finds null, or a newer task,
            // and leaves the slot alone.
            this._CurrTask = null;

            logger.Debug(string.Format("Trolley[{0}]move to tank[{1}]finish.", _Trolley.Title, task.DestTank.Tank));
            return succeeded;
        }

        private bool TestComeToTankProc(TrolleyTask task)
        {
            bool succeeded = true;

            try
            {
                TankData currtk = LineMgr.GetTank(this._Trolley.CurrPos);
                logger.Debug(string.Format("[{0}]从[{1}]往[{2}]移动", this._Trolley.Title, currtk, task.DestTank.Tank));

                //行车动作为移动
                ushort value = DevMgr.Trolley.Block_Trolley.GetPLCValue(3);
                string addr = DevMgr.Trolley.TrolleyCurrAction.GetAddr(this._Trolley.Index);
                succeeded = succeeded && PLCMgr.PLC.WriteUInt16("CurrAct", addr, value);

                //设置目标槽位
                value = DevMgr.Trolley.Block_Trolley.GetPLCValue((ushort)task.DestTank.Tank.Index);
                addr = DevMgr.Trolley.TrolleyDestPos.GetAddr(this._Trolley.Index);
                succeeded = succeeded && PLCMgr.PLC.WriteUInt16("DestPos", addr, value);
                logger.Debug(string.Format("Set DestPos:{0}", value));

                //行车路线运行时间
                double time = RouteTime.GetMoveTime(task.ThroughTanks1);
                //模拟行车移动时间
                double interval = 1000 * time / task.ThroughTanks1.Count;

                //设置当前槽位
                foreach (VirtualTank tk in task.ThroughTanks1)
                {
                    // IsStop is checked after each sleep, so a manual or error state halts the
                    // simulation within one tank's interval.
                    Thread.Sleep((int)interval);

                    if (IsStop())
                        return false;

                    value = DevMgr.Trolley.Block_Trolley.GetPLCValue((ushort)tk.Tank.Index);
                    addr = DevMgr.Trolley.TrolleyCurrPos.GetAddr(this._Trolley.Index);
                    // Position writes do not feed succeeded; only the action and destination
                    // writes do.
                    PLCMgr.PLC.WriteUInt16("CurrPos", addr, value);
                }

                //行车动作为停止
                value = DevMgr.Trolley.Block_Trolley.GetPLCValue(5);
                addr = DevMgr.Trolley.TrolleyCurrAction.GetAddr(this._Trolley.Index);
                succeeded = succeeded && PLCMgr.PLC.WriteUInt16("CurrAct", addr, value);

                logger.Debug("Stop Trolley");
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
                succeeded = false;
            }

            return succeeded;
        }

        /// <summary>
        /// 挪飞钯到目标槽位
        /// </summary>
        private bool MoveFiebarToTankProc(TrolleyTask task)
        {
            // Carries a fiebar from SrcTank to DestTank in four polled phases. Each phase is
            // limited to 120 s of line time and ends the task with false once _IsRun drops. The
            // phases are: reach the source, wait for the source tank to report no fiebar, reach
            // the destination, and wait for the fiebar to report the destination as its current
            // tank. The first phase is skipped when the trolley already stands at the source.
            logger.Debug(string.Format("Task[{0}]:Begin move fiebar[{1}]from[{2}]to[{3}],CurrPos[{4}]",
                task.Seq, task.MoveFiebar == null ? "null" : task.MoveFiebar.Fiebar.FiebarNo.ToString(),
                task.SrcTank.Tank, task.DestTank.Tank, _Trolley.CurrPos));

            this._CurrTask = task;

            bool succeeded = true;

            string addr = this.PLCItemCmd.GetAddr();
            // The first command carries only the source tank word, encoded as in ComeToTankProc,
            // followed by 0xF000.
            ushort[] value = new ushort[10] { (ushort)(0x3000 + Convert.ToInt16(task.SrcTank.Tank.Index.ToString(), 16)),  
                0xF000, 0, 0, 0, 0, 0, 0, 0, 0 };
            PLCMgr.PLC.WriteUInt16Array("TrolleyCmd1", addr, value);

            //设置为测试模式
            if (RouteMgr.TestMode)
            {
                // Started before any polling, so the simulated motion and this method's loops run
                // side by side.
                new Thread(() => TestMoveFiebarToTankProc(task)).Start();
            }

            if (this._Trolley.CurrPos != task.SrcTank.Tank.Index)
            {
                int currPos = this._Trolley.CurrPos;
                DateTime sTime = this.Line.CurrTime;
                while(true)
                {
                    Thread.Sleep(10);
                    if (!this._IsRun)
                        return false;

                    if (this._Trolley.CurrPos == task.SrcTank.Tank.Index)
                    {
                        logger.Debug(string.Format("Task[{0}]:Arrive[{1}]", task.Seq, this._Trolley.CurrPos));
                        break;
                    }

                    if (currPos !=  this._Trolley.CurrPos)
                    {
                        UnlockTank(this, this._Trolley.CurrPos,  task.NotRunTanks);
                        currPos = this._Trolley.CurrPos;
                    }

                    //超时
                    if ((this.Line.CurrTime - sTime).TotalSeconds > 120)
                    {
                        logger.Debug(string.Format("Task[{0}]:wait[{1}]to[{2}]overtime,currpos[{3}]",
                             task.Seq, _Trolley.Title, task.SrcTank.Tank, this._Trolley.CurrPos));

                        LineMgr.AddMessage(string.Format("等待[{0}]到[{1}]超时", this._Trolley.Title, task.SrcTank.Tank),
                            CommonMsgItem.MsgType.Err);
                        return false;
                    }
                }
            }
        
            //飞钯正在槽位中
            if (task.MoveFiebar != null && task.MoveFiebar.FiebarNo > 0)
            {
                //如果当前时间小于标准时间,继续等待飞钯直到标准时间
                double time = task.TankStep.StdTime - (this.Line.CurrTime - task.MoveFiebar.Fiebar.CurrCycle.BeginTime).TotalSeconds;
                // Remaining time is StdTime minus the seconds since the fiebar's cycle began. With
                // StdTime 300 and a cycle begun 280 s ago, the thread sleeps 20 000 ms. This sleep
                // is not bounded by the 120 s timeouts.
                if (time > 0)
                    Thread.Sleep((int)(1000 * time));
            }

            addr = this.PLCItemCmd.GetAddr();
            // This command is written only after the standard time has run out. It lists the
            // source word, 0x1000, the destination word, 0x2000 and 0xF000, using the same
            // encoding as above.
            value = new ushort[10] { (ushort)(0x3000 + Convert.ToInt16(task.SrcTank.Tank.Index.ToString(), 16)), 0x1000, (ushort)(0x3000 + Convert.ToInt16(task.DestTank.Tank.Index.ToString(), 16)), 0x2000,
                   0xF000, 0, 0, 0, 0, 0 };
            PLCMgr.PLC.WriteUInt16Array("TrolleyCmd2", addr, value);
            
            //等待飞钯槽位工序结束
            DateTime sTime2 = this.Line.CurrTime;
            while (true)
            {
                if (!this._IsRun)
                    return false;

                // A null Fiebar on the source tank ends this wait. Unlike the other loops, the
                // sleep comes after the checks here.
                if (task.SrcTank.Tank.Fiebar == null)
                {
                    break;
                }

                if ((this.Line.CurrTime - sTime2).TotalSeconds > 120)
                {
                    logger.Debug(string.Format("Task[{0}]:wait fiebar[{1}][{2}]cycle finish overtime",
                            task.Seq, task.MoveFiebar == null ? "null" : task.MoveFiebar.FiebarNo.ToString(), task.SrcTank.Tank));

                    LineMgr.AddMessage(string.Format("[{0}]等待飞钯[{1}]结束[{2}]超时",
                        _Trolley.Title, task.MoveFiebar == null ? "null" : task.MoveFiebar.FiebarNo.ToString(), task.SrcTank.Tank),
                        CommonMsgItem.MsgType.Err);
                    return false;
                }
                Thread.Sleep(10);
            }

            if (task.MoveFiebar != null)
            {
                // The destination tank is given the fiebar and, for task-step moves, its standard
                // time before the trolley has carried the fiebar there.
                task.DestTank.Tank.TempFiebar = task.MoveFiebar.Fiebar;
                if (task.TankStep != null)
                    task.DestTank.Tank.ConfigTime = task.TankStep.StdTime;
            }
            
            int currPos2 = this._Trolley.CurrPos;
            DateTime sTime3 = this.Line.CurrTime;
            while(true)
            {
                if (!this._IsRun)
                    return false;

                Thread.Sleep(10);

                if (this._Trolley.CurrPos == task.DestTank.Tank.Index)
                {
                    logger.Debug(string.Format("Task[{0}]:Arrive[{1}]", task.Seq, this._Trolley.CurrPos));
                    break;
                }

                if (currPos2 != this._Trolley.CurrPos)
                {
                    UnlockTank(this, this._Trolley.CurrPos, task.NotRunTanks);
                    currPos2 = this._Trolley.CurrPos;
                }

                if ((this.Line.CurrTime - sTime3).TotalSeconds > 120)
                {
                    LineMgr.AddMessage(string.Format("等待[{0}]到[{1}]超时,当前位置[{2}]", this._Trolley.Title, task.DestTank.Tank, this._Trolley.CurrPos),
                        CommonMsgItem.MsgType.Err);
                    return false;
                }
            }

            //等待飞钯进入目标槽位
            DateTime sTime4 = this.Line.CurrTime;

            if (task.MoveFiebar != null)
            {
                // LastTime is stamped with wall-clock time when the final wait starts.
                task.MoveFiebar.LastTime = DateTime.Now;
                while (true)
                {
                    if (!this._IsRun)
                        return false;

                    // Completion is judged by the fiebar's own CurrTank, not by the trolley's
                    // position. A task with a null MoveFiebar skips this wait.
                    if (task.MoveFiebar.Fiebar.CurrTank == task.DestTank.Tank)
                    {
                        break;
                    }

                    if ((this.Line.CurrTime - sTime4).TotalSeconds > 120)
                    {
                        LineMgr.AddMessage(string.Format("等待飞钯[{0}]进入[{1}]超时", task.MoveFiebar.FiebarNo, task.DestTank.Tank),
                            CommonMsgItem.MsgType.Err);
                        return false;
                    }

                    Thread.Sleep(10);
                }
            }

            // As in ComeToTankProc, the slot is cleared here only on success; every false return
            // leaves it for TrolleyProc.
            this._CurrTask = null;

            logger.Debug(string.Format("Trolley[{0}]move fiebar[{1}]from[{2}]to[{3}]finish.",
                    _Trolley.Title,  task.MoveFiebar == null ? "null" : task.MoveFiebar.FiebarNo.ToString(), 
                    task.SrcTank.Tank, task.DestTank.Tank));

            return succeeded;
        }

        private bool TestMoveFiebarToTankProc(TrolleyTask task)
        {
            //标识执行成功
            bool succeeded = true;

            try
            {
                ushort value;
                string addr;

                #region 行车到达目标飞钯槽位

                //如果行车不在目标飞钯槽位,移动行车
                if (this._Trolley.CurrPos != task.SrcTank.Tank.Index)
                {
                    //行车动作为移动
                    value = DevMgr.Trolley.Block_Trolley.GetPLCValue(3);
                    addr = DevMgr.Trolley.TrolleyCurrAction.GetAddr(this._Trolley.Index);
                    succeeded = succeeded && PLCMgr.PLC.WriteUInt16("CurrAct", addr, value);

                    //设置目标槽位为飞钯所在的槽位
                    value = DevMgr.Trolley.Block_Trolley.GetPLCValue((ushort)task.SrcTank.Tank.Index);
                    addr = DevMgr.Trolley.TrolleyDestPos.GetAddr(this._Trolley.Index);
                    succeeded = succeeded && PLCMgr.PLC.WriteUInt16("DestPos", addr, value);
                    logger.Debug(string.Format("Task[{0}]:Set DestPos[{1}]", task.Seq, value));

                    //行车路线run时间
                    double time = RouteTime.GetMoveTime(task.ThroughTanks1);
                    //模拟行车路线run时间
                    double interval = 1000 * time / task.ThroughTanks1.Count;

                    //模拟设置当前槽位值
                    foreach (VirtualTank tk in task.ThroughTanks1)
                    {
                        Thread.Sleep((int)interval);
                        if (IsStop())
                            return false;

                        value = DevMgr.Trolley.Block_Trolley.GetPLCValue((ushort)tk.Tank.Index);
                        addr = DevMgr.Trolley.TrolleyCurrPos.GetAddr(this._Trolley.Index);
                        PLCMgr.PLC.WriteUInt16("CurrPos", addr, value);
                    }

                    //到达飞钯所在槽位前冲
                    Thread.Sleep(500);
                }

                //如果Run被设置为false
                if(!this._IsRun || IsStop())
                    return false;

                //行车动作为停止
                value = DevMgr.Trolley.Block_Trolley.GetPLCValue(5);
                addr = DevMgr.Trolley.TrolleyCurrAction.GetAddr(this._Trolley.Index);
                succeeded = succeeded && PLCMgr.PLC.WriteUInt16("CurrAct", addr, value);
                logger.Debug(string.Format("Task[{0}]:Trolley Stop", task.Seq));

                #endregion

                #region 行车下降取飞钯

                //如果飞钯正在该槽位中,行车需要等待工序完成
                if (task.MoveFiebar != null && task.MoveFiebar.FiebarNo > 0)
                {
                    //如果当前时间小于标准时间,继续等待飞钯直到标准时间
                    double sec = task.TankStep.StdTime - (this.Line.CurrTime - task.MoveFiebar.Fiebar.CurrCycle.BeginTime).TotalSeconds;
                    if (sec > 0)
                        Thread.Sleep((int)(1000 * sec));
                    else
                        Thread.Sleep(500);
                }

                if (!this._IsRun || IsStop())
                    return false;

                //清空当前槽位的装挂载数据
                succeeded = LoadFormFunc.WriteLoadData(0, true,null,0, task.SrcTank.Tank.Index);
                logger.Debug(string.Format("Task[{0}]:Clear[{1}]Fiebar[{2}]", 
                    task.Seq, task.SrcTank.Tank, task.MoveFiebar == null ? "null" : task.MoveFiebar.Fiebar.FiebarNo.ToString()));

                value = DevMgr.Trolley.Block_Trolley.GetPLCValue(1);
                addr = DevMgr.Trolley.TrolleyCurrAction.GetAddr(this._Trolley.Index);
                succeeded = succeeded && PLCMgr.PLC.WriteUInt16("CurrAct", addr, value);
                logger.Debug(string.Format("Task[{0}]:Trolley Up", task.Seq));

                Thread.Sleep(RouteTime.UpTime);

                if (!this._IsRun || IsStop())
                    return false;
                #endregion

                #region 移动行车和飞钯到目标槽位

                //行车动作为移动
                value = DevMgr.Trolley.Block_Trolley.GetPLCValue(3);
                addr = DevMgr.Trolley.TrolleyCurrAction.GetAddr(this._Trolley.Index);
                succeeded = succeeded && PLCMgr.PLC.WriteUInt16("CurrAct", addr, value);

                //设置目标槽位
                value = DevMgr.Trolley.Block_Trolley.GetPLCValue((ushort)task.DestTank.Tank.Index);
                addr = DevMgr.Trolley.TrolleyDestPos.GetAddr(this._Trolley.Index);
                succeeded = succeeded && PLCMgr.PLC.WriteUInt16("DestPos", addr, value);
                logger.Debug(string.Format("Task[{0}]:Set DestPos[{1}]", task.Seq, value));

                //行车路线run时间
                double time2 = RouteTime.GetMoveTime(task.ThroughTanks2);
                //模拟行车路线run时间
                double interval2 = 1000 * time2 / task.ThroughTanks2.Count;

                //模拟设置当前槽位值
                foreach (VirtualTank tk in task.ThroughTanks2)
                {
                    Thread.Sleep((int)interval2);
                    if (IsStop())
                        return false;

                    if (!this._IsRun)
                        return false;

                    value = DevMgr.Trolley.Block_Trolley.GetPLCValue((ushort)tk.Tank.Index);
                    addr = DevMgr.Trolley.TrolleyCurrPos.GetAddr(this._Trolley.Index);
                    PLCMgr.PLC.WriteUInt16("CurrPos", addr, value);
                }

                //到达目标飞钯槽位前冲
                Thread.Sleep(500);
                logger.Debug(string.Format("Task[{0}]:Arrive[{1}]", task.Seq, this._Trolley.CurrPos));
                value = DevMgr.Trolley.Block_Trolley.GetPLCValue(2);
                addr = DevMgr.Trolley.TrolleyCurrAction.GetAddr(this._Trolley.Index);
                succeeded = succeeded && PLCMgr.PLC.WriteUInt16("CurrAct", addr, value);
                logger.Debug(string.Format("Task[{0}]:Trolley Down", task.Seq));

                Thread.Sleep(RouteTime.DownTime);
                // For an empty bar, the destination gets PartNoMgr.EmptyBar with fiebar number and
                // quantity 0. Otherwise it gets the fiebar's number, PLC part and quantity.
                if(!this._IsRun || IsStop())
                    return false;


                //更新飞钯所在装挂槽位的装挂条数据
                if (task.MoveFiebar == null)
                    LoadFormFunc.WriteLoadData(0, true, PartNoMgr.EmptyBar, 0, task.DestTank.Tank.Index);
                else
                    LoadFormFunc.WriteLoadData((ushort)task.MoveFiebar.Fiebar.FiebarNo, true, task.MoveFiebar.Fiebar.PLCPart, 
                        (ushort)task.MoveFiebar.Fiebar.Qty, task.DestTank.Tank.Index);

                //行车动作为停止
                value = DevMgr.Trolley.Block_Trolley.GetPLCValue(5);
                addr = DevMgr.Trolley.TrolleyCurrAction.GetAddr(this._Trolley.Index);
                succeeded = succeeded && PLCMgr.PLC.WriteUInt16("CurrAct", addr, value);

                #endregion
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
                succeeded = false;
            }

            return succeeded;
        }

        /// <summary>
        /// 闪车避让
        /// </summary>
        private bool CheckNeighborTrolleys(TrolleyTask mastTask, int maxWaitTime, out string Msg)
        {
            // Finds each neighbor, other than the task's avoidTrolley, whose current tank
            // conflicts with the task's NotRunTanks, and has each one step aside. A conflict means
            // the neighbor's tank is a NotRunTank, is listed in a NotRunTank's ExtTanks, or lists
            // a NotRunTank in its own ExtTanks. For each conflict it calls AvoidTanks on the
            // neighbor, then polls until the neighbor stands on the returned safe tank. It returns
            // false when a neighbor cannot give a safe tank, or when the wait runs out, which also
            // sets Msg.
            Msg = "";

            while (true)
            {
                List<VirtualTrolley> notRunTrolleys = new List<VirtualTrolley>();

                //找到占用行车
                foreach (VirtualTrolley trolley in this.Neighbors)
                {
                    //如果是被避让的行车,忽略
                    if (trolley == mastTask.avoidTrolley)
                        continue;

                    //找到占用该槽位的行车
                    VirtualTank currTank = this.Line.GetTank(trolley.Trolley.CurrPos);

                    bool IsFind = false;
                    foreach (VirtualTank notRunTank in mastTask.NotRunTanks)
                    {
                        //目标槽位被占用
                        if (currTank == notRunTank || notRunTank.ExtTanks.Contains(currTank))
                        {
                            IsFind = true;
                            break;
                        }

                        if (currTank.ExtTanks.Contains(notRunTank))
                        {
                            IsFind = true;
                            break;
                        }
                    }

                    if (IsFind)
                    {
                        notRunTrolleys.Add(trolley);
                    }
                }

                if (notRunTrolleys.Count == 0)
                {
                    return true;
                }
                else
                {
                    //如果有多个行车,则先从离当前行车近的那个行车开始避让
                    if (notRunTrolleys.Count > 1)
                    {
                        // Nearest first by trolley index difference: with this trolley at index 2
                        // and conflicts at 3 and 5, the one at 3 is asked first.
                        notRunTrolleys.Sort((left, right) =>
                        {
                            double count1 = Math.Abs(this._Trolley.Index - left.Trolley.Index);
                            double count2 = Math.Abs(this._Trolley.Index - right.Trolley.Index);

                            if (count1 > count2)
                                return 1;
                            else if (count1 == count2)
                                return 0;
                            else
                                return -1;
                        });
                    }

                    foreach (VirtualTrolley trolley in notRunTrolleys)
                    {
                        //找到离占用行车最近的那个,没有占用的槽位前闪车避让
                        logger.Debug(string.Format("[{0}]move to[{1}]conflict with[{2}](at[{3}])", _Trolley.Title, mastTask.DestTank,
                            trolley.Trolley, trolley.Trolley.CurrPos));
                        VirtualTank safeTank = null;

                        // AvoidTanks runs on this thread but on the neighbor's object, so it logs
                        // to the neighbor's log. Through ComeToTank it can block here for up to 60
                        // s.
                        if (!trolley.AvoidTanks(this, mastTask, out safeTank))
                        {
                            return false;
                        }
                        else
                        {
                            //最大等待时间
                            DateTime sTime = DateTime.Now;

                            while (true)
                            {
                                Thread.Sleep(10);
                                
                                if (safeTank == null)
                                {
                                    break;
                                }
                                //如果闪车已经到达该槽位,则继续
                                else if (safeTank.Tank.Index == trolley.Trolley.CurrPos)
                                {
                                    break;
                                }

                                //最大等待
                                if ((this.Line.CurrTime - sTime).TotalSeconds >= maxWaitTime)
                                {
                                    Msg = string.Format("等待[{0}](当前在[{1}])超时", trolley.Trolley, trolley.Trolley.CurrPos);
                                    logger.Debug(Msg);
                                    return false;
                                }
                            }
                        }
                    }

                    return true;
                }
            }
        }

        /// <summary>
        /// 闪车避让
        /// </summary>
        public bool AvoidTanks(VirtualTrolley masterTrolley, TrolleyTask mastTask, out VirtualTank safeTank)
        {
            // Picks where this trolley should wait while masterTrolley runs mastTask. Starting at
            // the master's current position, it walks one index at a time and takes the first tank
            // that conflicts with none of NotRunTanks, using the same test as
            // CheckNeighborTrolleys. The walk fails if GetTank returns null first. If this
            // trolley's current task already heads outside NotRunTanks, that destination is
            // reported without queuing anything; otherwise a come task to the safe tank is queued.
            safeTank = null;

            if (IsStop())
                return false;

            // The walk goes downward when this trolley's first tank lies before the master's,
            // upward otherwise. Example: first tanks 1 and 10 give Before true; with the master at
            // 7 and NotRunTanks 7, 6 and 5 (no ExtTanks links), the walk tries 7, 6 and 5, then
            // settles on 4.
            bool Before = this.Tanks[0].Tank.Index < masterTrolley.Tanks[0].Tank.Index;
            int currPos = masterTrolley.Trolley.CurrPos;
            while (true)
            {
                VirtualTank tk = this.Line.GetTank(currPos);
                if (tk == null)
                    break;

                bool found = false;
                foreach (VirtualTank notRunTank in mastTask.NotRunTanks)
                {
                    //目标槽位被占用
                    if (tk == notRunTank || notRunTank.ExtTanks.Contains(tk))
                    {
                        found = true;
                        break;
                    }

                    if (tk.ExtTanks.Contains(notRunTank))
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    safeTank = tk;
                    break;
                }

                if (Before)
                    currPos--;
                else
                    currPos++;
            }

            if (safeTank == null)
            {
                logger.Debug("Get safe tank fail");
                return false;
            }

            TrolleyTask currTask = this._CurrTask;

            //如果当前行车有目标槽位,且目标槽位不在主行车运行的轨道内,则不避让
            if (currTask != null && !mastTask.NotRunTanks.Contains(currTask.DestTank))
            {
                logger.Debug(string.Format("[{0}]Has CurrTask[{1}-{2}],DestTank[{3}]", _Trolley.Title,
                    currTask.Seq, currTask.Cmd, currTask.DestTank.Tank));

                safeTank = currTask.DestTank;
                return true;
            }

            string mssg = string.Format("[{0}]闪车到[{1}]等待[{2}]", _Trolley.Title, safeTank.Tank, masterTrolley);
            logger.Debug(mssg);
            LineMgr.AddMessage(mssg);

            // The master is passed as avoidTrolley so this trolley's own neighbor check will not
            // ask the master to move out of the way in turn.
            return ComeToTank(safeTank, masterTrolley);
        }
        
        /// <summary>
        /// Reserves a window starting at sTime and lasting interval seconds. It refuses when a
        /// window is already held and either end of the new window falls inside it. For a held
        /// window from 0 s to 30 s, a request at 20 s for 30 s starts inside, so it returns false.
        /// Otherwise the held window is replaced by the new one.
        /// </summary>
        public bool VirtualLock(DateTime sTime, int interval, List<VirtualTank> tanks) 
        {
            DateTime eTime = sTime.AddSeconds(interval);
            if (this.isLocked &&
                ((sTime >= LockStartTime && sTime <= LockEndTime) || (eTime >= LockStartTime && eTime <= LockEndTime)))
            {
                return false;
            }

            LockStartTime = sTime;
            LockEndTime = eTime;
            this.isLocked = true;
            
            return true;
        }

        /// <summary>
        /// Drops tanks from the front of notRunTanks until the first one is the tank at currIndex,
        /// then passes what remains to Line.UnlockTank. The list is changed in place, so the task's
        /// NotRunTanks shrinks as the trolley advances: [3, 4, 5, 6] with currIndex 5 becomes [5,
        /// 6]. If currIndex is not in the list, the list ends up empty.
        /// </summary>
        public void UnlockTank(VirtualTrolley trolley, int currIndex, List<VirtualTank> notRunTanks) 
        {
            while (true)
            {
                if (notRunTanks.Count == 0)
                    break;

                    if (notRunTanks[0].Tank.Index == currIndex)
                        break;
                    else
                        notRunTanks.RemoveAt(0);
                
            }

            this.Line.UnlockTank(trolley, notRunTanks);
        }

        /// <summary>
        /// Supplies the address for the ten-word command arrays. It must be assigned before any
        /// come or move task runs, since both process methods call GetAddr on it.
        /// </summary>
        public PLCDataBlockSubItem PLCItemCmd;
        /// <summary>
        /// State for VirtualLock: whether a window is held, and that window's start and end times.
        /// </summary>
        private bool isLocked = false;
        private DateTime LockStartTime = DateTime.Now;
        private DateTime LockEndTime = DateTime.Now;
    }
}
