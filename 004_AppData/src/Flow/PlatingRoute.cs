/*
 * Defines a plating route and the helpers that plan trolley moves along the line. PlatingRoute
 * holds RouteSteps, each tied to a tank group, and writes itself to the TFlow_Info and TFlow_Step
 * tables of the local config database, following the global tank order list. RouteTime turns XML
 * settings into lift, exchange and move times, with the move time picked by how many tanks a move
 * passes. TrolleyTask records the tanks a trolley will pass for a come or move command, and
 * TrolleyFunc compares those lists with neighbouring trolleys' positions and tasks.
 */
using System;
using System.Collections.Generic;
using AppData.Line;
using ClientUtil.Comm;
using AppData.Dev;
using AppData.Config;
using System.Xml;
using AppComm.DB;

namespace AppData.Flow
{
    public class PlatingRoute
    {
        public int ID;
        public string Code;
        public string Name;
        public string Remark;

        public bool FiebarBack = true;

        public List<RouteStep> Steps = new List<RouteStep>();

        public override string ToString()
        {
            return string.Format("{0}-{1}", this.Code, this.Name);
        }

        /// <summary>
        /// Returns the longest per-tank time of any step, which is StdTime divided by the number of
        /// tanks in its group. Example: steps of 120 s over 2 tanks and 50 s over 1 tank give 60.
        /// No steps gives 0. A group with no tanks gives an infinite quotient, or NaN when StdTime
        /// is 0, which the comparison then passes over.
        /// </summary>
        public double GetMaxStepTime()
        {
            double ret = 0;
            double st;
            foreach (RouteStep step in this.Steps)
            {
                st = (double)step.StdTime / (double)step.TankGrp.Tanks.Count;
                if (st > ret) ret = st;
            }
            return ret;
        }

        /// <summary>
        /// Returns the first step whose tank group contains the tank, or null, which SaveStep
        /// treats as a request to delete that tank's row.
        /// </summary>
        public RouteStep GetStep(TankData tank)
        {
            foreach (RouteStep step in this.Steps)
            {
                if (step.TankGrp.Tanks.Contains(tank)) return step;
            }
            return null;
        }

        /// <summary>
        /// Upserts the route header: an update matched by FlowID, then an insert when no row
        /// changed. All steps are then marked out of use and re-saved following
        /// RouteMgr.TankOrders, so rows for tanks that no order reaches stay at InUse '0'. Always
        /// returns true.
        /// </summary>
        public bool SaveToDB()
        {
            string sql = "update TFlow_Info set FlowCode=:1,FlowName=:2,FlowRemark=:3,LastTime=:4 where FlowID=:5";
            object[] args;
            int rst;
            args = new object[] { this.Code, this.Name, this.Remark, 
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), this.ID };
            rst = LocalDB.CfgDB.Update(sql, args);
            if (rst == 0)
            {
                sql = "insert into TFlow_Info(FlowID,FlowCode,FlowName,FlowRemark,LastTime) values (:1,:2,:3,:4,:5)";
                args = new object[] { this.ID,this.Code, this.Name, this.Remark,
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
                LocalDB.CfgDB.Update(sql, args);
            }
            sql = "update TFlow_Step set InUse='0' where FlowID=:1";
            args = new object[] { this.ID };
            LocalDB.CfgDB.Update(sql, args);
            RouteStep srcStep;
            foreach (TankOrderItem order in RouteMgr.TankOrders)
            {
                // An exchange order covers two tanks. The step of each is saved under the order's
                // combined TankStr, and a side with no step deletes that row.
                if (order.IsExchange)
                {
                    srcStep = this.GetStep(order.PriorTank);
                    SaveStep(srcStep, order.TankStr);
                    srcStep = this.GetStep(order.NextTank);
                    SaveStep(srcStep, order.TankStr);
                }
                else
                {
                    // A plain order is matched through the first tank of its group.
                    srcStep = this.GetStep(order.TankGrp.Tanks[0]);
                    SaveStep(srcStep, order.TankStr);
                }
            }
            
            return true;
        }

        /// <summary>
        /// With a null step, the row keyed by the given tank string is removed. Otherwise the row
        /// keyed by the step's own TankStr is updated, or inserted when the update touches no row,
        /// and is marked in use.
        /// </summary>
        private void SaveStep(RouteStep step, string tankstr)
        {
            string sql;
            object[] args;
            int rst;
            if (step == null)
            {
                sql = "delete from TFlow_Step where FlowID=:1 and Tank=:2";
                args = new object[] { this.ID, tankstr };
                LocalDB.CfgDB.Update(sql, args);
            }
            else
            {
                sql = "update TFlow_Step set Seq=:1,StepDesc=:2,StdTime=:3,MaxTime=:4,StepLevel=:5,InUse='1' where FlowID=:6 and Tank=:7";
                args = new object[] { 
                            step.Seq, step.Desc, step.StdTime, step.MaxTime, step.Level.Level, this.ID, step.TankStr };
                rst = LocalDB.CfgDB.Update(sql, args);
                if (rst == 0)
                {
                    sql = "insert into TFlow_Step(FlowID,Tank,Seq,StepDesc,StdTime,MaxTime,StepLevel,InUse) values (:1,:2,:3,:4,:5,:6,:7,'1')";
                    args = new object[] { this.ID, step.TankStr, step.Seq, step.Desc, step.StdTime, step.MaxTime, step.Level.Level };
                    LocalDB.CfgDB.Update(sql, args);
                }
            }
        }

        /// <summary>
        /// Deletes the header and all step rows of this FlowID without checking row counts; always
        /// returns true.
        /// </summary>
        public bool DeleteFromDB()
        {
            string sql = "delete from TFlow_Info where FlowID=:1";
            object[] args = new object[] { this.ID };
            LocalDB.CfgDB.Update(sql, args);
            sql = "delete from TFlow_Step where FlowID=:1";
            args = new object[] { this.ID };
            LocalDB.CfgDB.Update(sql, args);
            return true;
        }
    }

    public class RouteStep
    {
        public string Desc;
        public int Seq;
        public string TankStr;
        public TankGroup TankGrp;

        public int StdTime;
        public int MaxTime;

        public StepLevel Level;

        public bool IsFirst = false;
        public bool IsLast = false;

        /// <summary>
        /// Example: group 5, desc Rinse, times 30 and 60 gives "5-Rinse:[30-&gt;60秒]".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}-{1}:[{2}->{3}秒]", this.TankGrp.ID, this.Desc,
                this.StdTime, this.MaxTime);
        }

    }

    public class RouteTime
    {
        /// <summary>
        /// Parallel arrays filled by Init: TankCnts holds tank-count thresholds and MoveTimes the
        /// time for counts up to each threshold. Both must be set before GetMoveTime is called.
        /// </summary>
        private static int[] TankCnts;
        private static double[] MoveTimes;

        public static int DownTime = 7000;
        public static int UpTime = 7000;
        public static double ExchangeTime = 10000;
        public static double LoadAdjust = 60;

        /// <summary>
        /// Picks the first band whose threshold is at least the number of tanks passed. Example
        /// with thresholds 2, 5, 10 and times 3, 6, 9: 1 tank gives 3, 4 tanks give 6, and 12 tanks
        /// fall past every band and get the last time, 9. Thresholds must ascend, and at least one
        /// tank node must exist.
        /// </summary>
        public static double GetMoveTime(List<VirtualTank> ThroughTanks)
        {
            int cnt = ThroughTanks.Count;
            if (cnt <= TankCnts[0]) return MoveTimes[0];
            for (int i = 1; i < TankCnts.Length; i++)
            {
                if (cnt > TankCnts[i - 1] && cnt <= TankCnts[i])
                    return MoveTimes[i];
            }
            return MoveTimes[MoveTimes.Length - 1];
        }

        public static void Init(XmlNode cfgRoot)
        {
            // Settings are read in seconds and stored in milliseconds, so down 7 becomes 7000.
            // ExchangeTime is truncated to a whole number like the lift times; LoadAdjust is kept
            // as read.
            DownTime = (int)(1000 * CommUtils.GetDoubleNodeAttr(cfgRoot, "down"));
            UpTime = (int)(1000 * CommUtils.GetDoubleNodeAttr(cfgRoot, "up"));
            ExchangeTime = (int)(1000 * CommUtils.GetDoubleNodeAttr(cfgRoot, "exchg"));
            LoadAdjust = CommUtils.GetDoubleNodeAttr(cfgRoot, "loadadjust");
            // Each tank node adds one band, in document order.
            XmlNodeList nodes = cfgRoot.SelectNodes("tank");
            TankCnts = new int[nodes.Count];
            MoveTimes = new double[nodes.Count];
            for (int i = 0; i < nodes.Count; i++)
            {
                TankCnts[i] = CommUtils.GetIntNodeAttr(nodes[i], "cnt");
                MoveTimes[i] = CommUtils.GetDoubleNodeAttr(nodes[i], "value");
            }
        }
    }

    public class StepLevel
    {
        /// <summary>
        /// This number is what SaveStep stores in the StepLevel column.
        /// </summary>
        public int Level;
        public string Desc;
        public int AheadTime;
    }

    public class TankOrderItem
    {
        public string Name;
        public bool IsDry;
        /// <summary>
        /// When true, PriorTank and NextTank name the two tanks of the exchange; otherwise SaveToDB
        /// uses TankGrp.
        /// </summary>
        public bool IsExchange;

        public TankData PriorTank;
        public TankData NextTank;

        public string TankStr;
        public TankGroup TankGrp;

        public bool DefaultValue;
        public int DefaultMin;
        public int DefaultMax;
        public ExchangeDev exchg;

        public string Remark;
    }

    /// <summary>
    /// 行车任务--解决行车运行中行车间保持距离的问题
    /// </summary>
    public class TrolleyTask
    {
        public VirtualTrolley Trolley;
        private VirtualLine Line;
        /// <summary>
        /// Taken from RouteMgr.GetTaskSeq when the task is built and never changed here.
        /// </summary>
        private long _Seq;
        public long Seq
        {
            get { return _Seq; }
        }

        public string Cmd;
        public VirtualTank DestTank = null;

        public VirtualTank SrcTank = null;
        public VirtualFiebar MoveFiebar = null;

        public FiebarTankStep TankStep = null;

        public bool IsFiebarBack = false;        

        /// <summary>
        /// Every tank the trolley will pass for this task; CheckTrolleyPos compares it with stopped
        /// neighbours and with other trolleys' tasks.
        /// </summary>
        public List<VirtualTank> NotRunTanks = new List<VirtualTank>();
        public List<VirtualTank> ThroughTanks1 = null;
        public List<VirtualTank> ThroughTanks2 = null;

        public VirtualTrolley avoidTrolley;

        /// <summary>
        /// A come task moves the trolley from its current position to dstTank and records a trolley
        /// to avoid. Its path is a single through-tank list.
        /// </summary>
        public TrolleyTask(VirtualTrolley trolley, VirtualTank dstTank, VirtualTrolley avdTrolley)
        {
            this.Cmd = "come";
            this.Trolley = trolley;
            this.Line = trolley.Line;
            this.DestTank = dstTank;
            this.avoidTrolley = avdTrolley;
            this._Seq = RouteMgr.GetTaskSeq();

            this.ThroughTanks1 = trolley.Line.GetThroughTanks(trolley.Trolley.CurrPos, dstTank.Tank.Index);
            foreach (VirtualTank tank in this.ThroughTanks1)
                this.NotRunTanks.Add(tank);
        }

        /// <summary>
        /// A move task goes first to srcTank and then to dstTank with the fiebar. Both paths are
        /// appended to NotRunTanks, so a tank in both appears twice.
        /// </summary>
        public TrolleyTask(VirtualTrolley trolley, FiebarTankStep tkStep, VirtualTank srcTank, VirtualTank dstTank, VirtualFiebar fiebar)
        {
            this.Trolley = trolley;
            this.Line = trolley.Line;
            this.Cmd = "move";
            this.SrcTank = srcTank;
            this.DestTank = dstTank;
            this.MoveFiebar = fiebar;
            this.TankStep = tkStep;
            this._Seq = RouteMgr.GetTaskSeq();

            this.ThroughTanks1 = trolley.Line.GetThroughTanks(trolley.Trolley.CurrPos, srcTank.Tank.Index);
            this.ThroughTanks2 = trolley.Line.GetThroughTanks(this.SrcTank.Tank.Index, dstTank.Tank.Index);
            foreach (VirtualTank tank in this.ThroughTanks1)
                this.NotRunTanks.Add(tank);
            foreach (VirtualTank tank in this.ThroughTanks2)
                this.NotRunTanks.Add(tank);
        }

        public override string ToString()
        {
            // Example: task 12 coming from position 3 to tank 7 gives "12:3=>7". A move via tank 5
            // with fiebar 8 to tank 9 gives "12:3=>5(8)=>9", with "null" when no fiebar is set.
            // Other commands show only the sequence.
            switch (this.Cmd)
            {
                case "come":
                    return string.Format("{0}:{1}=>{2}", this._Seq, this.Trolley.Trolley.CurrPos, this.DestTank.Tank.Index);
                case "move":
                    return string.Format("{0}:{1}=>{2}({3})=>{4}", this._Seq, this.Trolley.Trolley.CurrPos,
                        this.SrcTank.Tank.Index, this.MoveFiebar == null ? "null" : this.MoveFiebar.FiebarNo.ToString(), this.DestTank.Tank.Index);
                default: return this._Seq.ToString();
            }
        }
    }

    public class TrolleyFunc
    {
        /// <summary>
        /// Returns false with a message at the first conflict, and true when none is found. A
        /// stopped neighbour blocks the task if any tank it will pass is the neighbour's tank or is
        /// linked to it through ExtTanks in either direction.
        /// </summary>
        public static bool CheckTrolleyPos(VirtualTrolley trolley, TrolleyTask task, out string Msg)
        {
            Msg = "";
            VirtualTank stopTank;
            TrolleyTask anoTask;
            bool ret;
            foreach (VirtualTrolley neighbor in trolley.Neighbors)
            {
                if (neighbor.IsStop())
                {
                    stopTank = trolley.Line.GetTank(neighbor.Trolley.CurrPos);
                    foreach (VirtualTank tank in task.NotRunTanks)
                    {
                        if (tank == stopTank || tank.ExtTanks.Contains(stopTank) || stopTank.ExtTanks.Contains(tank))
                        {
                            Msg = string.Format("目标位[{0}]与停止在[{1}]的[{2}]距离过近", task.DestTank.Tank, stopTank.Tank, neighbor.Trolley);
                            return false;
                        }
                    }
                }
                // Any trolley here whose current task comes too close fails the whole check.
                foreach (VirtualTrolley tr in neighbor.Neighbors)
                {
                    // The checking trolley is skipped so its own task is not compared with itself;
                    // trolleys with no current task cannot conflict.
                    if (tr == trolley) continue;
                    anoTask = tr.CurrTask;
                    if (anoTask == null) continue;
                    ret = CheckTaskInterval(trolley, task.NotRunTanks, anoTask.NotRunTanks);
                    if (!ret) Msg = string.Format("[{0}]目标位[{1}]与[{2}]目标位[{3}]距离过近", trolley.Trolley, task.DestTank.Tank, tr.Trolley, anoTask.DestTank.Tank);
                    if (!ret) return ret;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when a free tank lies between the two tasks' first tanks. The scan runs
        /// from the lower first-tank index up to, but not including, the higher one. It stops at
        /// the first tank that neither list occupies, directly or through ExtTanks. Example: tasks
        /// starting at 3 (passing 3, 4) and at 7 (passing 7, 6) have tanks 3 and 4 occupied and 5
        /// free, so the result is true. Equal first indexes run no loop and give false, and an
        /// empty list gives true.
        /// </summary>
        private static bool CheckTaskInterval(VirtualTrolley trolley, List<VirtualTank> tanks1, List<VirtualTank> tanks2)
        {
            VirtualTank[] tks1 = tanks1.ToArray();
            VirtualTank[] tks2 = tanks2.ToArray();
            if (tks1.Length == 0 || tks2.Length == 0) return true;
            int t1 = Math.Min(tks2[0].Tank.Index, tks1[0].Tank.Index);
            int t2 = Math.Max(tks2[0].Tank.Index, tks1[0].Tank.Index);
            bool ret = false;
            VirtualTank tank;
            bool occupied;            
            for (int i = t1; i < t2; i++)
            {
                tank = trolley.Line.GetTank(i);
                occupied = false;
                foreach (VirtualTank tk in tks1)
                {
                    if (tank == tk || tank.ExtTanks.Contains(tk) || tk.ExtTanks.Contains(tank))
                    {
                        occupied = true;
                        break;
                    }
                }
                if (!occupied)
                {
                    foreach (VirtualTank tk in tks2)
                    {
                        if (tank == tk || tank.ExtTanks.Contains(tk) || tk.ExtTanks.Contains(tank))
                        {
                            occupied = true;
                            break;
                        }
                    }
                }
                if (!occupied)
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }
    }
}
