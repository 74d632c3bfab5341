/*
 * Keeps a set of virtual fiebars in step with the live fiebar data and moves them along their
 * routes. Each virtual fiebar is a chain of tank steps, with a trolley step or an exchange step
 * between each pair. RefreshData creates, replaces or relabels virtual fiebars so they match
 * FiebarMgr. ProcessFiebars then finishes trolley moves, dispatches trolleys level by level and
 * runs exchange moves, and both compare CurrTime against step times. A background thread started
 * by Start polls the trolleys for spacing and destination conflicts. Tank reservations are held in
 * one shared tank-to-trolley map, and all lock and unlock calls go through a single lock object.
 */
using System;
using System.Collections.Generic;
using AppData.Dev;
using ClientUtil.Comm;
using AppData.Line;
using AppData.Part;
using AppData.Comm;
using System.Threading;
using ClientUtil.LogUtil;

namespace AppData.Flow
{
    /// <summary>
    /// 虚拟生产线
    /// </summary>
    public class VirtualLine
    {
        /// <summary>
        /// Debug log for fiebar creation, removal, relabelling and consistency errors found by the
        /// polling thread.
        /// </summary>
        private ClientUtil.LogUtil.PlatingLog logger;
        /// <summary>
        /// 飞钯集合
        /// </summary>
        public VirtualFiebarMgr VFiebarMgr;

        /// <summary>
        /// Runs LineProc; Stop sets it to null, and so does LineProc when its loop exits.
        /// </summary>
        private System.Threading.Thread BGThread;
        /// <summary>
        /// 线程运行标志
        /// </summary>
        private bool _IsRun = false;
        /// <summary>
        /// 是否虚拟状态
        /// </summary>
        public bool IsVirtual = false;
        /// <summary>
        /// TankGroup
        /// </summary>
        public List<VirtualTankGroup> TankGrps = new List<VirtualTankGroup>();
        /// <summary>
        /// TankGrpDict
        /// </summary>
        public DictionaryEx<string, VirtualTankGroup> TankGrpDict = new DictionaryEx<string, VirtualTankGroup>();
        /// <summary>
        /// Taken by AddTank and GetTank around TankDict; the other TankDict lookups in this class
        /// do not take it.
        /// </summary>
        private object v_tkLock = new object();
        /// <summary>
        /// 槽位集合
        /// </summary>
        public List<VirtualTank> Tanks = new List<VirtualTank>();
        /// <summary>
        /// 槽位集合
        /// </summary>
        private DictionaryEx<int, VirtualTank> TankDict = new DictionaryEx<int, VirtualTank>();
        /// <summary>
        /// 天车集合
        /// </summary>
        public List<VirtualTrolley> Trolleys = new List<VirtualTrolley>();
        /// <summary>
        /// 换缸机集合
        /// </summary>
        public List<VirtualExchange> Exchanges = new List<VirtualExchange>();
        /// <summary>
        /// 当前时间（不是系统时间,为了加速运转的控制,每隔1分钟就快跑1分钟的时间）
        /// </summary>
        public DateTime CurrTime = DateTime.Now;
        /// <summary>
        /// 锁定槽位集合,trolley相关的
        /// </summary>
        private DictionaryEx<VirtualTank, VirtualTrolley> LockTanks = new DictionaryEx<VirtualTank, VirtualTrolley>();
        /// <summary>
        /// 锁定变量，不同天车锁定槽位时，必须先执行LockTank，并锁定所有目标槽位，才能执行其他天车的LockTank
        /// </summary>
        private object v_tankLock = new object();

        /// <summary>
        /// Construct
        /// </summary>
        public VirtualLine()
        {
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "");
            // The manager receives this line; RefreshData and ProcessFiebars do every virtual
            // fiebar lookup, add and removal through it.
            VFiebarMgr = new VirtualFiebarMgr(this);
        }
        /// <summary>
        /// 更新数据
        /// </summary>
        public void RefreshData()
        {
            // Works in two phases. First it walks a snapshot of the live fiebars and brings the
            // virtual fiebars in line with them. Then it checks every virtual tank against the
            // fiebar it holds. The locals are declared once outside the loop, so route keeps its
            // value from one live fiebar to the next.
            System.DateTime dt;
            PlatingRoute route = null;
            VirtualTank vTank;
            RouteStep step;
            VirtualFiebar fiebar;
            VirtualFiebar premoveFiebar;
            VirtualFiebar tankFiebar;

            //更新阶段1
            foreach (FiebarData vo in FiebarMgr.Fiebars.ToArray())
            {
                // Only unfinished fiebars that sit in a tank can be mapped to a route step.
                if (vo.Finished) continue;
                if (vo.CurrTank == null) continue;
                // Elsewhere the code treats a missing DictionaryEx key as null, so vTank can be
                // null when no virtual tank has this index.
                vTank = GetTank(vo.CurrTank.Index);
                // A numbered fiebar with a part uses its own route. Any other fiebar borrows one:
                // first from a live fiebar whose part has a route, then from the part list. The
                // search runs only while route is still null, so a route found earlier in this
                // call is reused.
                if (vo.FiebarNo > 0 && vo.PLCPart != null) route = vo.PLCPart.Route;
                else
                {
                    // 没插入的飞钯也能处理，首先从飞钯中找
                    if (route == null)
                    {
                        // 从飞钯数据中找到该种类型的飞钯
                        foreach (FiebarData fd in FiebarMgr.Fiebars.ToArray())
                            if (fd.PLCPart != null && fd.PLCPart.Route != null)
                            {
                                route = fd.PLCPart.Route;
                                break;
                            }
                        // 没找到，从活动槽中找
                        if (route == null)
                            foreach (PLCPartNo pf in PartNoMgr.PLCPartNos)
                                if (pf.Route != null)
                                {
                                    route = pf.Route;
                                    break;
                                }
                    }
                }
                // 没找到, 没办法......
                if (route == null) continue;
                // Maps the live tank to a route step; a tank that is not in the route gives null,
                // and the fiebar is skipped.
                step = route.GetStep(vo.CurrTank);
                // 当前槽不在路由中
                if (step == null) continue;
                // 当前飞钯存不存在
                fiebar = VFiebarMgr.GetVFiebarBySeq(vo.Seq);
                if (fiebar != null)
                {
                    // 飞钯由无号变为有号, 移除旧飞钯; 由有号变为无号, 更换飞钯数据.
                    if (fiebar.FiebarNo == 0 && vo.FiebarNo != 0)
                    {
                        logger.Debug(string.Format("Old Seq[{0}]FiebarNo[{1}],NewFiebarNo[{2}],Remove Old", 
                            vo.Seq, fiebar.FiebarNo, vo.FiebarNo));
                        VFiebarMgr.RemoveFiebar(fiebar);
                        fiebar = null;
                    }
                    else if(fiebar.FiebarNo != 0 && vo.FiebarNo == 0)
                    {
                        logger.Debug(string.Format("Old Seq[{0}]FiebarNo[{1}],NewFiebarNo[{2}],Change Old",
                            vo.Seq, fiebar.FiebarNo, vo.FiebarNo));
                        fiebar.ChangeFiebar(vo);
                    }
                }
                // Any virtual fiebar that occupies this tank under a different Seq is evicted, and
                // this fiebar is rebuilt. On a route's first step the evicted fiebar is kept so
                // the new one's timing can follow it.
                premoveFiebar = null;
                tankFiebar = VFiebarMgr.GetTankVFiebar(vTank);
                if (tankFiebar != null && tankFiebar.Fiebar.Seq != vo.Seq)
                {
                    if (step.IsFirst) premoveFiebar = tankFiebar;
                    VFiebarMgr.RemoveFiebar(tankFiebar);
                    fiebar = null;
                }
                if (fiebar == null)
                {
                    logger.Debug(string.Format("Create fiebar[FiebarNo:{0},Seq:{1}]", vo.FiebarNo, vo.Seq));
                    fiebar = CreateVirtualFiebar(vo, route, step);
                    if (fiebar == null) continue;
                    if (premoveFiebar != null)
                    {
                        // The begin time is backdated by one standard time, but never before the
                        // evicted fiebar's LastTime. For example, StdTime 120 s, now 10:00:00 and
                        // LastTime 09:59:00 give BeginTime 09:59:00 and EndTime 10:01:00. This
                        // uses wall-clock Now, not CurrTime.
                        dt = System.DateTime.Now.AddSeconds(-step.StdTime);
                        fiebar.CurrStep.BeginTime = dt > premoveFiebar.LastTime ? dt : premoveFiebar.LastTime;
                        fiebar.CurrStep.EndTime = fiebar.CurrStep.BeginTime.AddSeconds(step.StdTime);
                    }
                    LineMgr.AddMessage(string.Format("[{0}]出现新飞钯[{1}]", vo.CurrTank, vo.FiebarNo));
                    VFiebarMgr.AddFiebar(fiebar);
                }
                // 飞钯已经有了
                else
                {
                    // A numbered fiebar on the route's last step gets an empty-bar load write to
                    // the PLC for its tank once its elapsed time reaches StdTime. The write
                    // repeats on every call while the live data still shows it numbered there.
                    FiebarStep tankStep = fiebar.CurrStep;
                    if (tankStep.IsLast && vo.FiebarNo > 0)
                    {
                        if (vo.CurrTank != null && (CurrTime - tankStep.BeginTime).TotalSeconds >= tankStep.StdTime)
                        {
                            logger.Debug(string.Format("Write empty to plc[{0}]for Fiebar[{1}]", vo.CurrTank, vo));
                            AppData.Comm.LoadFormFunc.WriteLoadData(0, true, PartNoMgr.EmptyBar, 0, vo.CurrTank.Index);
                        }
                    }
                }
            }

            // 清除tank上异常飞钯
            foreach (VirtualTank tk in Tanks)
            {
                // Publishes the current step's standard time as the tank's "cfgtime" variable, or
                // an empty string when the tank holds no virtual fiebar or has no tank step.
                FiebarTankStep fts = (tk.VTFiebar == null) ? null:tk.VTFiebar.TankStep;
                tk.Tank.SetVariable("cfgtime", (fts == null) ? "":tk.VTFiebar.TankStep.StdTime.ToString());
                // A tank whose virtual fiebar reports a different current tank is cleared. Only
                // this tank's reference is dropped; the fiebar itself stays in VFiebarMgr.
                if (tk.VTFiebar != null && tk.VTFiebar.CurrTank != tk)
                {
                    logger.Debug(string.Format("Error:VitualTank[{0}]Fiebar[{1}]not equals actual,clear", tk, tk.VTFiebar));
                    tk.SetFiebar(null);
                }
            }
        }
        /// <summary>
        /// 根据飞钯创建虚拟飞钯
        /// </summary>
        /// <param name="fiebar">飞钯表面数据</param>
        /// <param name="route">流程</param>
        /// <param name="currStep">当前路由步序</param>
        public VirtualFiebar CreateVirtualFiebar(FiebarData fiebar, PlatingRoute route, RouteStep currStep)
        {
            // Builds steps from currStep to the end of route.Steps; earlier steps are skipped. For
            // example, steps A,B,C with currStep B give: tank B, move B→C, tank C, move C→A. After
            // the last step, the wrap-around target is step 0.
            VirtualFiebar ret = new VirtualFiebar(this, fiebar);
            // fiebar.CurrTank must be non-null; RefreshData only calls this for fiebars that are
            // in a tank.
            VirtualTank t = TankDict[fiebar.CurrTank.Index];

            FiebarTankStep curStep = null;
            FiebarTankStep cPreStep = null;
            bool beginLoc = false;
            for (int i = 0; i < route.Steps.Count; i++)
            {
                if (!beginLoc)
                {
                    if (route.Steps[i] == currStep)
                        beginLoc = true;
                    else continue;
                }

                RouteStep tmpStep = route.Steps[i];
                RouteStep exTmpStep;
                if (i == route.Steps.Count - 1) exTmpStep = route.Steps[0];
                else exTmpStep = route.Steps[i + 1];

                // Tank steps are added to the fiebar's ready steps in route order and chained to
                // each other through the previous/next links set just below.
                FiebarTankStep tkStep = new FiebarTankStep(this, ret, tmpStep);
                ret.AddReadyStep(tkStep);
                if (tmpStep == currStep)
                {
                    curStep = tkStep;
                }
                // 增加Tank Step中的前一个，后一个指示
                if (cPreStep != null)
                {
                    cPreStep.SetNextTankStep(tkStep);
                    tkStep.SetPriorankStep(cPreStep);
                }
                cPreStep = tkStep;
                // When a tank step reports IsLast, its next tank step is a fresh one for the
                // wrap-around target. That step is linked but never passed to AddReadyStep.
                if (tkStep.IsLast)
                {
                    FiebarTankStep lastStep = new FiebarTankStep(this, ret, exTmpStep);
                    tkStep.SetNextTankStep(lastStep);
                }

                // Only the first tank of each group is used. If one exchange covers both of those
                // tanks, the move becomes an exchange step; otherwise it becomes a trolley step.
                VirtualTank lTank = exTmpStep == null ? null : TankDict[exTmpStep.TankGrp.Tanks[0].Index];
                VirtualExchange ex = lTank == null ? null : GetExchange(tkStep.TankGrp.Tanks[0], lTank);
                if (ex == null)
                {
                    FiebarTrolleyStep lyStep = new FiebarTrolleyStep(this, ret, tmpStep, exTmpStep);
                    lyStep.TankStep = tkStep;
                    ret.AddReadyStep(lyStep);
                    tkStep.NextTrolleyStep = lyStep;
                }
                else
                {
                    FiebarExchangeStep exStep = new FiebarExchangeStep(this, ret, ex, tmpStep, exTmpStep);
                    ret.AddReadyStep(exStep);
                    tkStep.NextExchangeStep = exStep;
                }
            }
            // If currStep never matched a route step, the fiebar is returned with no current step.
            // Otherwise the current step begins at the live cycle's BeginTime, or at CurrTime when
            // there is no cycle.
            if (curStep != null)
            {
                ret.SetCurrTankStep(curStep, t, fiebar.CurrCycle == null ? CurrTime : fiebar.CurrCycle.BeginTime);
                curStep.SetStepTank(t);
            }
            return ret;
        }
        /// <summary>
        /// 重置飞钯信息
        /// </summary>
        public void Reset()
        {
            VFiebarMgr.Reset();
        }
        /// <summary>
        /// 飞钯处理函数
        /// </summary>
        public void ProcessFiebars()
        {
            // 处理放 
            List<VirtualFiebar> fiebars = VFiebarMgr.GetTrolleyFiebars();

            // 处理没有分配天车的飞钯，如果是电镀槽飞钯就应该直接进入放飞钯部分，但目前需先分配天车
            // 1. 电镀中飞钯
            // 2. 放飞钯
            VirtualFiebar fiebar;
            // Order of work: trolley moves in progress first, then dispatch for each level in
            // RouteMgr.Levels order, then exchange moves. The fiebar lists are fetched again
            // before each part.
            foreach (VirtualFiebar vo in fiebars)
            {
                fiebar = vo;
                ProcessTrolleyStep(fiebar, fiebar.CurrStep as FiebarTrolleyStep);
            }
            // 调度天车
            // 调度的顺序是由工序拥塞等级决定的
            // 1. 取完电镀槽的飞钯送往下一个槽或者下线
            // 2. 一般（没有电镀）工位的飞钯送往下一个槽
            // 3. 取飞钯送往目标槽（电镀、一般工位）
            foreach (StepLevel lv in RouteMgr.Levels)
            {
                ProcessLevel(lv);
            }
            fiebars = VFiebarMgr.GetExchgFiebars();
            foreach (VirtualFiebar vo in fiebars)
            {
                fiebar = vo;
                ProcessExchangeStep(fiebar, fiebar.CurrStep as FiebarExchangeStep);
            }
        }
        /// <summary>
        /// 处理某个拥塞等级
        /// </summary>
        /// <param name="level">拥塞等级</param>
        private void ProcessLevel(StepLevel level)
        {
            // 找出此等级的飞钯（不包括取飞钯的）
            List<VirtualFiebar> fiebars = VFiebarMgr.GetFiebars(level);
            // 根据槽找到相关天车，看哪些需要天车
            DictionaryEx<VirtualTrolley, List<VirtualFiebar>> trollyDict = new DictionaryEx<VirtualTrolley, List<VirtualFiebar>>();

            // A fiebar that has started its tank step, is in a tank and whose next trolley step
            // has no trolley yet is queued under every trolley that serves its tank, so it can sit
            // in several queues. Any other fiebar is handled in place.
            FiebarTankStep tk;
            VirtualTrolley t;
            List<VirtualFiebar> lst;
            foreach (VirtualFiebar vf in fiebars)
            {
                tk = vf.CurrStep as FiebarTankStep;
                // 启动了 && 下一个天车步序存在 && 下一个天车步序没有天车
                if (vf.CurrTank != null && tk.Started && tk.NextTrolleyStep != null 
                    && tk.NextTrolleyStep.Trolley == null)
                {
                    foreach (VirtualTrolley trly in tk.Tank.Trolleys)
                    {
                        t = trly;
                        // A missing key reads as null here, which creates the list on a trolley's
                        // first fiebar.
                        lst = trollyDict[t];
                        if (lst == null)
                        {
                            lst = new List<VirtualFiebar>();
                            trollyDict[t] = lst;
                        }
                        lst.Add(vf);
                    }
                }
                // 槽内处理
                else ProcessTankStep(vf, tk);
            }
            // 统计完毕
            foreach (VirtualTrolley t1 in trollyDict.Keys)
            {
                // Trolleys are tried in key order. The loop stops at the first trolley that gets a
                // task, so at most one trolley is dispatched per level per call.
                t = t1;
                lst = trollyDict[t];
                TrolleyTask tt = DispatchTrolley(t, lst);
                if (tt != null)
                {
                    t.ConfirmTask(tt);
                    LineMgr.AddMessage(string.Format("调度[{0}]到[{1}]提飞钯[{2}]去[{3}]", 
                        t.Trolley, tt.TankStep.Tank.Tank, tt.MoveFiebar, tt.DestTank.Tank));
                    break;
                }
            }
        }

        /// <summary>
        /// 指派天车
        /// </summary>
        /// <param name="trly">天车</param>
        /// <param name="lst">飞钯集合</param>
        /// <returns>天车任务</returns>
        private TrolleyTask DispatchTrolley(VirtualTrolley trly, List<VirtualFiebar> lst)
        {
            // Works in three passes over the queued fiebars: collect candidate destination tanks,
            // score how urgent each fiebar is, then sort by urgency and try to create a move task.
            DictionaryEx<VirtualFiebar, List<VirtualTank>> dict = new DictionaryEx<VirtualFiebar, List<VirtualTank>>();
            VirtualFiebar fb;
            FiebarTankStep step;
            // 首先分配飞钯的tank可选范围
            List<VirtualTank> tkList;
            List<VirtualTank> throughTk;
            Double stdTime;
            List<VirtualTank> backTk;
            Double backTime;
            foreach (VirtualFiebar fb1 in lst)
            {
                fb = fb1;
                step = fb.CurrStep as FiebarTankStep;
                tkList = new List<VirtualTank>();
                // 下一工位中该天车可达并且没有飞钯的槽
                foreach (VirtualTank tk in step.NextTankStep.TankGrp.Tanks)
                {
                    // A candidate is a tank in the next step's group that holds no virtual fiebar,
                    // holds no live fiebar, and can be reached by this trolley.
                    if (tk.VTFiebar != null || tk.Tank.Fiebar != null) continue;
                    if (tk.Trolleys.Contains(trly)) tkList.Add(tk);
                }
                dict[fb] = tkList;
            }
            // 然后判断这些飞钯的紧迫程度(这些飞钯主要有这些动作：旋转->取飞钯->旋转->放飞钯)
            foreach (VirtualFiebar fb2 in lst)
            {
                fb = fb2;
                step = fb.CurrStep as FiebarTankStep;
                tkList = dict[fb];
                // 最后一个槽并飞钯不为Null，不调度
                if (step.IsLast && fb.FiebarNo != 0) continue;
                // 逐一计算各槽
                foreach (VirtualTank tk in tkList)
                {
                    // 从当前位置到飞钯所在槽位位置
                    throughTk = GetThroughTanks(trly.Trolley.CurrPos, fb.CurrTank.Tank.Index);
                    // Equal positions give an empty list, so GetMoveTime is called only for a real
                    // move.
                    var moveTime = throughTk.Count == 0 ? 0 : RouteTime.GetMoveTime(throughTk);
                    stdTime = moveTime + RouteTime.UpTime + RouteTime.DownTime;
                    backTk = GetThroughTanks(fb.CurrTank.Tank.Index, tk.Tank.Index);
                    backTime = backTk.Count == 0 ? 0 : RouteTime.GetMoveTime(backTk);
                    stdTime += backTime;
                    // 最紧迫程度时间
                    fb.TempTime = (CurrTime - fb.CurrStep.BeginTime).TotalSeconds - fb.CurrStep.StdTime - stdTime;
                    if (fb.FiebarNo == 0) fb.TempTime -= 2 * 60; //有效飞钯优先
                }
            }
            // 根据紧迫程度进行排序
            lst.Sort(delegate(VirtualFiebar left, VirtualFiebar right)
            {
                if (left.TempTime > right.TempTime) return -1;
                else if (left.TempTime == right.TempTime) return 0;
                else return 1;
            });
            // Returns the first task the trolley accepts. A null result means none of the fiebar
            // and tank pairs could be turned into a task.
            foreach (VirtualFiebar fb3 in lst)
            {
                fb = fb3;
                step = fb.CurrStep as FiebarTankStep;
                if (step.IsLast && fb.FiebarNo != 0) continue;
                foreach (VirtualTank tk in dict[fb])
                {
                    TrolleyTask tmpTT = trly.CreateMoveTask(step, step.Tank, tk, fb);
                    if (tmpTT != null) return tmpTT;
                }
            }
            return null;
        }
        /// <summary>
        /// 处理塔台上的飞钯
        /// </summary>
        /// <param name="fiebar">飞钯</param>
        /// <param name="tkStep">工步</param>
        private void ProcessTankStep(VirtualFiebar fiebar, FiebarTankStep tkStep)
        {
            if (tkStep == null) return;

            double d;
            // Only numbered fiebars are timed. Elapsed time is measured from the live cycle's
            // start, and a limit of zero or less turns its check off. Each flag makes its log or
            // message happen only once per step.
            if (fiebar.FiebarNo > 0)
            {
                // 记录超时
                d = (CurrTime - fiebar.Fiebar.CurrCycle.BeginTime).TotalSeconds;
                if (tkStep.StdTime > 0 && d > tkStep.StdTime && !tkStep.logStdTime)
                {
                    tkStep.logStdTime = true;
                    logger.Debug(string.Format("飞钯[{0}]停留[{1}]达到标准时间[{2}]",
                        fiebar.FiebarNo, tkStep.Tank == null ? "null" : tkStep.Tank.Tank.ToString(), tkStep.StdTime));
                }
                if (tkStep.MaxTime > 0 && d > tkStep.MaxTime && !tkStep.logMaxTime)
                {
                    tkStep.logMaxTime = true;
                    // Reaching MaxTime also marks the live cycle as over time, beyond the message
                    // itself.
                    fiebar.Fiebar.CurrCycle.OverTime = true; //记录超时
                    string msg = string.Format("飞钯[{0}]停留[{1}]达到极限时间[{2}]",
                        fiebar.FiebarNo, tkStep.Tank == null ? "null" : tkStep.Tank.Tank.ToString(), tkStep.MaxTime);
                    LineMgr.AddMessage(msg);
                }
            }
            // A step that has not started is started here, but only when the live tank belongs to
            // the step's group.
            if (!tkStep.Started)
            {
                // 飞钯目前所在的槽，应该是属于该工位的第一个槽，正常应该在开始的时候就进入Started状态
                // 这里应该不会存在
                if (tkStep.TankGrp.TankGrp.Tanks.Contains(fiebar.Fiebar.CurrTank))
                {
                    VirtualTank vTank = GetTank(fiebar.Fiebar.CurrTank.Index);
                    StartTankStep(fiebar, tkStep, vTank);
                    LineMgr.AddMessage(string.Format("飞钯[{0}]在槽位[{1}][{2}-{3}秒]步序开始", 
                        fiebar.Fiebar.FiebarNo, fiebar.Fiebar.CurrTank, tkStep.StdTime, tkStep.MaxTime));
                }
            }
            // 准备迁往下一天车槽阶段
            else if (tkStep.NextTrolleyStep != null)
            {
                // 修正了前面已经取走的有效飞钯如果有未取完的无效飞钯就不趋动的情况
                if (fiebar.FiebarNo > 0)
                {
                    // A numbered fiebar waits until the time left is at most the level's
                    // AheadTime. For example, 60 s left with AheadTime 30 returns; at 25 s left it
                    // goes on. A numbered fiebar on the last step never leaves through this path.
                    int min = tkStep.Level.AheadTime;
                    // 剩余时间较大返回
                    if ((tkStep.EndTime - CurrTime).TotalSeconds > min) return;
                    if (tkStep.IsLast) return;
                }
                // 没有天车
                if (tkStep.NextTrolleyStep.Trolley == null)
                {
                }
                else
                {
                    // 当前槽位上没有飞钯
                    if (tkStep.Tank.Tank.Fiebar == null)
                    {
                        fiebar.FinishCurrentStep(true);
                        string msg = string.Format("飞钯[{0}]结束槽位[{1}]步序", fiebar.Fiebar.FiebarNo, tkStep.Tank.Tank);
                        LineMgr.AddMessage(msg);
                        StartTrolleyStep(fiebar, tkStep.NextTrolleyStep);
                        tkStep.NextTrolleyStep.TakeFiebarTime = CurrTime;
                    }
                }
            }
            // 准备迁往下一换缸机槽阶段
            else if (tkStep.NextExchangeStep != null)
            {
                // 时间到 && 下一个槽上没有飞钯 && 换缸机可用
                if (CurrTime >= tkStep.EndTime && tkStep.NextExchangeStep.ToTank.VTFiebar == null
                    && !tkStep.NextExchangeStep.Exchange.IsRunning)
                {
                    fiebar.FinishCurrentStep(true);
                }
            }
        }
        /// <summary>
        /// 设置飞钯目前所在路由步序，并标记相关开始时间
        /// </summary>
        /// <param name="fiebar">飞钯</param>
        /// <param name="step">到达路由中步序</param>
        /// <param name="tank">到达路由中槽位</param>
        public bool StartTankStep(VirtualFiebar fiebar, FiebarTankStep step, VirtualTank tank)
        {
            // The step's tank and the fiebar's current step are set before the leave tank.
            // ProcessTrolleyStep later compares the leave tank's live fiebar to decide whether the
            // lift has happened.
            step.SetStepTank(tank);
            fiebar.SetCurrTankStep(step, tank, CurrTime);
            // 从当前槽位出去时候从当前槽位出去
            if (step.NextTrolleyStep != null) step.NextTrolleyStep.SetLeaveTank(tank);
            return true;
        }
        /// <summary>
        /// 处理天车步序
        /// </summary>
        /// <param name="fiebar">虚拟飞钯</param>
        /// <param name="trlyStep">路由步序实例</param>
        private void ProcessTrolleyStep(VirtualFiebar fiebar, FiebarTrolleyStep trlyStep)
        {
            // 接天新出槽(process out)
            if (trlyStep.LeaveTank.Tank.Fiebar == fiebar.Fiebar) return;
            // 旋转到位 (put)
            if (trlyStep.Trolley == null) return;
            // Nothing happens while the live fiebar is still in the leave tank, or while no
            // trolley is assigned. Arrival is recognised only when the live destination tank
            // reports this very fiebar.
            FiebarData tmpBar = trlyStep.ToTank.Tank.Fiebar;
            string msg;
            // 天车已经到达目标槽
            if (tmpBar != null)
            {
                // 是飞钯
                if (tmpBar == fiebar.Fiebar)
                {
                    logger.Debug(string.Format("Fiebar[{0}]arrive[{1}]", fiebar.FiebarNo, trlyStep.ToTank.Tank));
                    fiebar.FinishCurrentStep(true);
                    msg = string.Format("[{0}]到达[{1}],飞钯[{2}]步序开始[{3}-{4}秒]", trlyStep.Trolley.Trolley,
                        trlyStep.ToTank.Tank, fiebar.FiebarNo, trlyStep.ToStep.StdTime, trlyStep.ToStep.MaxTime);
                    LineMgr.AddMessage(msg);
                    // Arrival finishes the trolley step and starts the following tank step at the
                    // destination, timed from CurrTime.
                    StartTankStep(fiebar, trlyStep.TankStep.NextTankStep, trlyStep.ToTank);
                }
                else
                {
                    // Any other fiebar found at the destination is logged on every call for as
                    // long as it stays there.
                    RouteMgr.ErrLog.Debug(string.Format("[{0}]提飞钯[{1}]从[{2}]=>[{3}]，目标槽位出现异常飞钯[{4}]", trlyStep.Trolley.Trolley,
                        fiebar.FiebarNo, trlyStep.LeaveTank.Tank, trlyStep.ToTank.Tank, tmpBar.FiebarNo));
                }
            }
        }
        /// <summary>
        /// 处理换缸机步序
        /// </summary>
        /// <param name="fiebar">虚拟飞钯</param>
        /// <param name="exchgStep">路由步序实例</param>
        private void ProcessExchangeStep(VirtualFiebar fiebar, FiebarExchangeStep exchgStep)
        {
            // 未启动
            if (!exchgStep.Started)
            {
                // On the first call, the exchange is told to move the fiebar between the first
                // tanks of the two groups, and the step is made current with CurrTime.
                LineMgr.AddMessage(string.Format("飞钯[{0}]启动[{1}]步序:[{2}]=>[{3}]", fiebar.Fiebar.FiebarNo,
                    exchgStep.Exchange, exchgStep.LeaveExchange.TankGrp, exchgStep.ToExchange.TankGrp));
                // 启动换缸机，并设置开始时间
                VirtualTank fromTank = TankDict[exchgStep.LeaveExchange.TankGrp.Tanks[0].Index];
                VirtualTank toTank = TankDict[exchgStep.ToExchange.TankGrp.Tanks[0].Index];
                exchgStep.Exchange.MoveFiebarToTank(fromTank, toTank, fiebar);
                // 设置飞钯将要到达换缸机
                fiebar.SetCurrExchangeStep(exchgStep, CurrTime);
            }
            else
            {
                // 飞钯到达目标槽
                if (fiebar.Fiebar.CurrTank == exchgStep.ToExchange.TankGrp.Tanks[0])
                {
                    fiebar.FinishCurrentStep(true);
                    LineMgr.AddMessage(string.Format("飞钯[{0}]完成[{1}]步序", fiebar.Fiebar.FiebarNo, exchgStep.Exchange));
                }
            }
        }
        /// <summary>
        /// 处理天车的动作过程
        /// </summary>
        /// <param name="fiebar">虚拟飞钯</param>
        /// <param name="step">路由步序实例</param>
        public bool StartTrolleyStep(VirtualFiebar fiebar, FiebarTrolleyStep step)
        {
            // Makes the trolley step current, starting at CurrTime; it always returns true.
            fiebar.SetCurrTrolleyStep(step, CurrTime);
            return true;
        }
        /// <summary>
        /// 开始运行
        /// </summary>
        public void Start()
        {
            BGThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.LineProc));
            BGThread.Name = string.Format("Virtual line thread");
            // The flag is set before the thread starts, so LineProc does not see false and exit at
            // once.
            _IsRun = true;
            BGThread.Start();

            foreach (VirtualTrolley trolley in Trolleys)
                trolley.Start();
        }
        /// <summary>
        /// 停止运行
        /// </summary>
        public void Stop()
        {
            // Trolleys are stopped first, and their errors are ignored so every trolley still gets
            // its Stop call.
            foreach (VirtualTrolley trolley in Trolleys)
            {
                try { trolley.Stop(); }
                catch { }
            }
            _IsRun = false;
            if (BGThread != null)
            {
                try
                {
                    // Interrupt wakes the 100 ms sleep. Join waits at most 100 ms, so the thread
                    // may still be finishing its last pass after Stop returns.
                    BGThread.Interrupt();
                    BGThread.Join(100);
                }
                catch (Exception) { }
                BGThread = null;
            }
        }
        /// <summary>
        /// 线程处理
        /// </summary>
        private void LineProc()
        {
            logger.Debug(string.Format("VirtualLine thread begin"));
            while (_IsRun)
            {
                // Exceptions from the sleep, including an interrupt from Stop, are swallowed so
                // the loop goes back to checking _IsRun.
                try { System.Threading.Thread.Sleep(100); }
                catch (Exception) { }
                // The checks are skipped entirely while RouteMgr.ControlTrolley is false.
                if (!RouteMgr.ControlTrolley) continue;
                foreach (VirtualTrolley trolley in this.Trolleys)
                {
                    CheckPos(trolley);
                    CheckFiebar(trolley);
                }
            }
            BGThread = null;
            logger.Debug(string.Format("VirtualLine thread exit"));
        }
        /// <summary>
        /// 检查飞钯是否在天车出发点和终止点
        /// </summary>
        /// <param name="trolley"></param>
        private void CheckFiebar(VirtualTrolley trolley)
        {
            // 判断目标槽位是否有飞钯
            TrolleyTask task = trolley.CurrTask;
            // A conflict means the trolley's task destination already holds a live fiebar other
            // than the one being moved.
            VirtualFiebar vfb = task == null ? null : task.MoveFiebar;
            VirtualTank tk = task == null ? null : task.DestTank;
            FiebarData f = tk == null ? null : tk.Tank.Fiebar;
            bool isErrFB = false;
            // 目标槽与飞钯所在电镀槽不匹配
            if (vfb != null && tk != null)
            {
                if (f != null && f != vfb.Fiebar)
                {
                    isErrFB = true;
                }
            }
            // ErrorFiebar is set and logged only when a conflict first appears, and cleared once
            // it is gone, so the log gets one line per episode.
            if (isErrFB && trolley.ErrorFiebar == null)
            {
                trolley.ErrorFiebar = vfb;
                logger.Debug(string.Format("[{0}]提飞钯[{1}]到[{2}]，目标槽位已经有飞钯[{3}]", trolley.Trolley, vfb.FiebarNo, tk, f.FiebarNo));
            }
            else if (!isErrFB && trolley.ErrorFiebar != null)
            {
                trolley.ErrorFiebar = null;
            }
        }
        /// <summary>
        /// 判断是否相临位置过近
        /// </summary>
        /// <param name="trolley"></param>
        private void CheckPos(VirtualTrolley trolley)
        {
            // The trolley's position is used as a tank index; a position with no virtual tank
            // skips the check.
            VirtualTank tk = TankDict[trolley.Trolley.CurrPos];
            if (tk == null) return;
            //天车同位置距离
            bool haveErrTrolley = false;
            // A neighbour standing on one of this tank's ExtTanks counts as too close. For
            // example, a trolley at 5 whose ExtTanks include 6, with a neighbour at 6. The first
            // such neighbour is recorded and logged until the condition clears.
            foreach (VirtualTrolley t in trolley.Neighbors)
            {
                foreach (VirtualTank tk2 in tk.ExtTanks)
                {
                    if (tk2.Tank.Index == t.Trolley.CurrPos)
                    {
                        haveErrTrolley = true;
                        if (trolley.ErrorTrolley == null)
                        {
                            trolley.ErrorTrolley = t;
                            RouteMgr.ErrLog.Debug(string.Format("天车[{0}][{1}]与天车[{2}][{3}]位置过近",
                                trolley.Trolley.ID, tk.Tank.Index, trolley.ErrorTrolley.Trolley.ID, t.Trolley.CurrPos));
                        }
                        // This only leaves the inner loop. Later neighbours are still scanned, but
                        // they do not replace the recorded trolley.
                        break;
                    }
                }
            }
            if (!haveErrTrolley) trolley.ErrorTrolley = null;
        }
        /// <summary>
        /// 添加槽位
        /// </summary>
        /// <param name="tank">槽位</param>
        public void AddTank(VirtualTank tank)
        {
            // The list is appended outside the lock. A second tank with the same index replaces
            // the dictionary entry, while the list keeps both tanks.
            Tanks.Add(tank);
            lock (v_tkLock)
            { TankDict[tank.Tank.Index] = tank; }
        }
        /// <summary>
        /// 获取槽位
        /// </summary>
        public VirtualTank GetTank(int tankid)
        {
            lock (v_tkLock)
            { return TankDict[tankid]; }
        }
        /// <summary>
        /// 获取同时包含两个槽的换缸机
        /// </summary>
        public VirtualExchange GetExchange(VirtualTank tank1, VirtualTank tank2)
        {
            foreach (VirtualExchange ex in Exchanges)
            {
                // Returns the first exchange, in list order, whose tanks include both tanks.
                if (ex.Tanks.Contains(tank1) && ex.Tanks.Contains(tank2)) return ex;
            }
            return null;
        }
        /// <summary>
        /// 获取两个位置之间的槽
        /// 不包括起始位置
        /// </summary>
        public List<VirtualTank> GetThroughTanks(int startIdx, int endIdx)
        {
            // The start position is excluded and the end position included. For example, 3→6 gives
            // 4,5,6; 6→3 gives 5,4,3; equal positions give an empty list. An index with no tank
            // adds a null entry.
            List<VirtualTank> ret = new List<VirtualTank>();
            if (startIdx > endIdx)
            {
                for (int i = startIdx - 1; i >= endIdx; i--)
                {
                    ret.Add(TankDict[i]);
                }
            }
            else
            {
                for (int i = startIdx + 1; i <= endIdx; i++)
                {
                    ret.Add(TankDict[i]);
                }
            }
            return ret;
        }
        /// <summary>
        /// 获取所有可能（包括有故障的当天车）可执行指定任务的天车
        /// </summary>
        /// <param name="sTank">起始槽</param>
        /// <param name="eTank">结束槽</param>
        public List<VirtualTrolley> GetPossibleTrolleys(VirtualTank sTank, VirtualTank eTank)
        {
            List<VirtualTrolley> ret = new List<VirtualTrolley>();
            foreach (VirtualTrolley trly in Trolleys)
            {
                // A trolley qualifies when its own Tanks list contains both tanks; its state is
                // not checked here.
                if (trly.Tanks.Contains(sTank) && trly.Tanks.Contains(eTank)) ret.Add(trly);
            }
            return ret;
        }
        /// <summary>
        /// 获取用满执行指定任务的天车
        /// </summary>
        /// <param name="sTank">起始槽</param>
        /// <param name="eTank">结束槽</param>
        public bool GetEnableTrolleys(VirtualTank sTank, VirtualTank eTank, out List<VirtualTrolley> trolleys)
        {
            trolleys = new List<VirtualTrolley>();
            List<VirtualTrolley> allTrolleys = GetPossibleTrolleys(sTank, eTank);
            foreach (VirtualTrolley trly in allTrolleys)
            {
                // Trolleys in Error or Manual are dropped, as are busy ones. The result is true
                // only if at least one free trolley remains.
                if (trly.Trolley.CurrAction == TrolleyAction.Error || trly.Trolley.CurrAction == TrolleyAction.Manual)
                {
                    continue;
                }
                else if(!trly.IsBusy)
                {
                    trolleys.Add(trly);
                }
            }
            if (trolleys.Count == 0) return false;
            return true;
        }
        /// <summary>
        /// 天车请求锁定槽位
        /// </summary>
        /// <param name="trolley">请求者</param>
        /// <param name="tanks1">需要锁定的槽</param>
        /// <param name="tanks2">需要锁定的槽</param>
        public bool LockTank(VirtualTrolley trolley, List<VirtualTank> tanks1, List<VirtualTank> tanks2, out string Msg)
        {
            // Both lists are widened with each tank's ExtTanks (one level only) and duplicates
            // removed. For example, tanks1 {4} with ExtTanks {3,5} plus tanks2 {8} means locking
            // 3, 4, 5 and 8.
            Msg = "";
            List<VirtualTank> tmpTanks = new List<VirtualTank>();
            VirtualTank tk, tk1;
            VirtualTrolley holder;
            foreach (VirtualTank tk2 in tanks1)
            {
                tk = tk2;
                if (!tmpTanks.Contains(tk)) tmpTanks.Add(tk);
                foreach (VirtualTank tk3 in tk.ExtTanks)
                {
                    tk1 = tk3;
                    if (!tmpTanks.Contains(tk1)) tmpTanks.Add(tk1);
                }
            }
            foreach (VirtualTank tk21 in tanks2)
            {
                tk = tk21;
                if (!tmpTanks.Contains(tk)) tmpTanks.Add(tk);
                foreach (VirtualTank tk31 in tk.ExtTanks)
                {
                    tk1 = tk31;
                    if (!tmpTanks.Contains(tk1)) tmpTanks.Add(tk1);
                }
            }
            // Checking and taking happen under one lock, so the reservation is all-or-nothing. Any
            // existing holder refuses the request, including the requesting trolley itself. Msg
            // names the first blocked tank.
            lock (v_tankLock)
            {
                foreach (VirtualTank tk3 in tmpTanks)
                {
                    tk = tk3;
                    holder = LockTanks[tk];
                    if (holder != null)
                    {
                        Msg = string.Format("[{0}]Locked By[{1}]", tk.Tank, holder.Trolley);
                        return false;
                    }
                }
                Msg = string.Format("Lock Tank:{0}", RouteMgr.GetTankIDStr(tmpTanks));
                foreach (VirtualTank tk3 in tmpTanks)
                {
                    tk = tk3;
                    LockTanks[tk] = trolley;
                }
            }
            return true;
        }
        /// <summary>
        /// 解锁指定天车相关槽
        /// </summary>
        /// <param name="trolley"></param>
        public void UnlockTrolley(VirtualTrolley trolley)
        {
            // Keys held by this trolley are collected first and removed afterwards, so the map is
            // not changed while its Keys are being enumerated.
            lock (v_tankLock)
            {
                List<VirtualTank> tmpTanks = new List<VirtualTank>();
                foreach (VirtualTank key in LockTanks.Keys)
                {
                    if (LockTanks[key] == trolley) tmpTanks.Add(key);
                }
                if (tmpTanks.Count > 0) trolley.logger.Debug(string.Format("Unlock Tank:{0}", RouteMgr.GetTankIDStr(tmpTanks)));
                foreach (VirtualTank key in tmpTanks)
                {
                    LockTanks.Remove(key);
                }
            }
        }
        /// <summary>
        /// 解锁指定天车槽
        /// </summary>
        /// <param name="trolley">天车</param>
        /// <param name="lockTanks">需要锁定的槽，不解锁该槽或者该槽的扩展槽</param>
        public void UnlockTank(VirtualTrolley trolley, List<VirtualTank> lockTanks)
        {
            // Releases this trolley's tanks except those listed in lockTanks and their ExtTanks.
            // For example, holding 3, 4, 5 and 8 with lockTanks {4} (ExtTanks {3,5}) releases only
            // 8. Nothing is logged when nothing is released.
            lock (v_tankLock)
            {
                List<VirtualTank> tmpTanks = new List<VirtualTank>();
                bool exist;
                foreach (VirtualTank key in LockTanks.Keys)
                {
                    if (LockTanks[key] != trolley) continue;
                    exist = false;
                    foreach (VirtualTank lt in lockTanks)
                    {
                        if (lt == key || lt.ExtTanks.Contains(key))
                        {
                            exist = true;
                            break;
                        }
                    }
                    if (!exist) tmpTanks.Add(key);
                }
                if (tmpTanks.Count == 0) return;
                trolley.logger.Debug(string.Format("[{0}](at[{1}])Unlock[{2}]", trolley, trolley.Trolley.CurrPos, RouteMgr.GetTankIDStr(tmpTanks)));
                foreach (VirtualTank key in tmpTanks)
                {
                    LockTanks.Remove(key);
                }
            }
        }
    }
    /// <summary>
    /// 虚拟槽
    /// </summary>
    public class VirtualTank
    {
        /// <summary>
        /// 对应的实体槽
        /// </summary>
        private AppData.Line.TankData _Tank;
        /// <summary>
        /// 当前飞钯
        /// </summary>
        private VirtualFiebar _VTFiebar;
        /// <summary>
        /// 飞钯最后一次放入时间
        /// </summary>
        private DateTime _FiebarLastTime = System.DateTime.Now;
        /// <summary>
        /// 天车集合
        /// </summary>
        public List<VirtualTrolley> Trolleys = new List<VirtualTrolley>();
        /// <summary>
        /// 扩展Tank
        /// </summary>
        public List<VirtualTank> ExtTanks = new List<VirtualTank>();
        /// <summary>
        /// Constructor
        /// </summary>
        public VirtualTank(AppData.Line.TankData tank)
        {
            _Tank = tank;
        }
        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString()
        {
            if (VTFiebar == null) return _Tank.ToString();
            return string.Format("{0}:飞钯[{1}]", _Tank, VTFiebar.Fiebar.FiebarNo);
        }
        /// <summary>
        /// Tank
        /// </summary>
        public AppData.Line.TankData Tank
        {
            get { return _Tank; }
        }
        /// <summary>
        /// VTFiebar
        /// </summary>
        public VirtualFiebar VTFiebar
        {
            get { return _VTFiebar; }
        }
        /// <summary>
        /// SetFiebar
        /// </summary>
        public void SetFiebar(VirtualFiebar fiebar)
        {
            // The wall-clock time is stamped even when the fiebar is cleared to null, so
            // FiebarLastTime records the last change of occupancy, including removals.
            _VTFiebar = fiebar;
            _FiebarLastTime = System.DateTime.Now;
        }
        /// <summary>
        /// 获取飞钯最后一次放入时间
        /// </summary>
        public DateTime FiebarLastTime
        {
            get { return _FiebarLastTime; }
        }
    }
}
