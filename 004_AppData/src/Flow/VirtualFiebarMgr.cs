/*
 * Keeps the virtual fiebars of a line and records what holds each of them. Three maps tie tanks,
 * trolleys and exchange units to the fiebar currently on them, and two dictionaries find a fiebar
 * by Seq or by FiebarNo. The SetFiebarTo... methods move a fiebar to a new holder. Each one clears
 * the holders of the other two kinds on the holder object, on the fiebar and in the map, then
 * links the new holder in all three places. The Get... methods select fiebars by the type of their
 * current step, and every list and map access happens under one lock.
 */
using System;
using System.Collections.Generic;

using ClientUtil.Comm;
using ClientUtil.LogUtil;
namespace AppData.Flow
{
    public class VirtualFiebarMgr
    {
        PlatingLog logger;

        /// <summary>
        /// A single lock covers every list and map below. Each method holds it for the whole
        /// update, so a move between holders is done as one locked step.
        /// </summary>
        object v_Lock = new object();
        /// <summary>
        /// FiebarDict holds only fiebars whose FiebarNo is above 0, while SeqDict holds every added
        /// fiebar by Seq. A later fiebar with the same key replaces the earlier entry.
        /// </summary>
        DictionaryEx<int, VirtualFiebar> FiebarDict = new DictionaryEx<int, VirtualFiebar>();
        DictionaryEx<int, VirtualFiebar> SeqDict = new DictionaryEx<int, VirtualFiebar>();
        List<VirtualFiebar> Fiebars = new List<VirtualFiebar>();

        /// <summary>
        /// Maps each holder to the fiebar on it. Reset also uses these keys to clear the fiebar
        /// reference held by each tank, trolley and exchange.
        /// </summary>
        DictionaryEx<VirtualTank, VirtualFiebar> TankFiebar = new DictionaryEx<VirtualTank, VirtualFiebar>();

        DictionaryEx<VirtualTrolley, VirtualFiebar> TrolleyFiebar = new DictionaryEx<VirtualTrolley, VirtualFiebar>();

        DictionaryEx<VirtualExchange, VirtualFiebar> ExchgFiebar = new DictionaryEx<VirtualExchange, VirtualFiebar>();

        VirtualLine Line;

        public VirtualFiebarMgr(VirtualLine line)
        {
            this.logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "");
            Line = line;
        }

        /// <summary>
        /// Clears the holder objects through the map keys first and only then clears the maps. In
        /// the reverse order the holders could no longer be found and would keep pointing at
        /// removed fiebars. The fiebars' own CurrTank, CurrTrolley and CurrExchg are not reset.
        /// </summary>
        public void Reset()
        {
            lock (v_Lock)
            {
                Fiebars.Clear();
                FiebarDict.Clear();
                SeqDict.Clear();

                foreach (VirtualTank tk in TankFiebar.Keys)
                    tk.SetFiebar(null);

                foreach (VirtualTrolley trly in TrolleyFiebar.Keys)
                    trly.SetFiebar(null);

                foreach (VirtualExchange exchg in ExchgFiebar.Keys)
                    exchg.SetFiebar(null);

                TankFiebar.Clear();
                TrolleyFiebar.Clear();
                ExchgFiebar.Clear();
            }
        }

        /// <summary>
        /// Returns a snapshot array so that callers can iterate outside the lock.
        /// </summary>
        public VirtualFiebar[] GetAllFiebars()
        {
            lock (v_Lock)
            {
                return Fiebars.ToArray();
            }
        }
        public VirtualFiebar GetTankVFiebar(VirtualTank tank)
        {
            lock (v_Lock)
            {
                return TankFiebar[tank];
            }
        }
        public VirtualFiebar GetVFiebarBySeq(int seq)
        {
            lock (v_Lock)
            {
                return SeqDict[seq];
            }
        }

        /// <summary>
        /// Places the fiebar into vtk after detaching it from any trolley and exchange. A tank the
        /// fiebar was already in keeps its entry in TankFiebar and its reference to the fiebar.
        /// </summary>
        public void SetFiebarToTank(VirtualFiebar fiebar, VirtualTank vtk)
        {
            lock (v_Lock)
            {
                string Msg = "";
                VirtualTrolley oldTrly = fiebar.CurrTrolley;
                VirtualExchange oldExchg = fiebar.CurrExchg;
 
                if (oldTrly != null)
                {
                    oldTrly.SetFiebar(null);
                    fiebar.SetTrolley(null);
                    TrolleyFiebar.Remove(oldTrly);

                    Msg = string.Format("From trolley[{0}]", oldTrly.Trolley.Title);
                }

                if (oldExchg != null)
                {
                    oldExchg.SetFiebar(null);
                    fiebar.SetExchg(null);
                    ExchgFiebar.Remove(oldExchg);

                    // If the fiebar was on both a trolley and an exchange, the exchange text
                    // overwrites the trolley text in the log message.
                    Msg = string.Format("From exchg[{0}]", oldExchg.Exchange.Title);
                }

                Msg = string.Format("Fiebar[FirbarNo:{0},Seq:{1}]{2}to[{3}]"
                    , fiebar.FiebarNo
                    , fiebar.Fiebar.Seq
                    , Msg
                    , vtk.Tank);

                logger.Debug(Msg);

                // The link is written on the fiebar, on the tank and in the map, and
                // GetTankVFiebar reads only the map.
                fiebar.SetTank(vtk);
                vtk.SetFiebar(fiebar);
                TankFiebar[vtk] = fiebar;
            }
        }

        /// <summary>
        /// Mirrors SetFiebarToTank: it detaches the fiebar from any tank and exchange, leaves a
        /// previous trolley entry as it is, and then binds trly.
        /// </summary>
        public void SetFiebarToTrolley(VirtualFiebar fiebar, VirtualTrolley trly)
        {
            lock (v_Lock)
            {
                string Msg = "";
                VirtualTank oldTank = fiebar.CurrTank;
                VirtualExchange oldExchg = fiebar.CurrExchg;

                if (oldTank != null)
                {
                    oldTank.SetFiebar(null);
                    fiebar.SetTank(null);
                    TankFiebar.Remove(oldTank);

                    Msg = string.Format("From tank[{0}]", oldTank.Tank.ToString());
                }

                if (oldExchg != null)
                {
                    oldExchg.SetFiebar(null);
                    fiebar.SetExchg(null);
                    ExchgFiebar.Remove(oldExchg);

                    Msg = string.Format("From exchg[{0}]", oldExchg.Exchange.Title);
                }

                Msg = string.Format("Fiebar[FirbarNo:{0},Seq:{1}]{2}to[{3}]"
                     , fiebar.FiebarNo
                     , fiebar.Fiebar.Seq
                     , Msg
                     , trly.Trolley.Title);

                logger.Debug(Msg);

                fiebar.SetTrolley(trly);
                trly.SetFiebar(fiebar);
                TrolleyFiebar[trly] = fiebar;
            }
        }

        /// <summary>
        /// Same pattern for an exchange: it detaches the fiebar from any tank and trolley and
        /// leaves a previous exchange entry as it is.
        /// </summary>
        public void SetFiebarToExchg(VirtualFiebar fiebar, VirtualExchange exchg)
        {
            lock (v_Lock)
            {
                string Msg = "";
                VirtualTank oldTank = fiebar.CurrTank;
                VirtualTrolley oldTrly = fiebar.CurrTrolley;

                if (oldTank != null)
                {
                    oldTank.SetFiebar(null);
                    fiebar.SetTank(null);
                    TankFiebar.Remove(oldTank);
                    Msg = string.Format("From tank[{0}]", oldTank.Tank);
                }

                if (oldTrly != null)
                {
                    oldTrly.SetFiebar(null);
                    fiebar.SetTrolley(null);
                    TrolleyFiebar.Remove(oldTrly);
                    Msg = string.Format("From trolley[{0}]", oldTrly.Trolley.Title);
                }

                Msg = string.Format("Fiebar[FirbarNo:{0},Seq:{1}]{2}to[{3}]"
                     , fiebar.FiebarNo
                     , fiebar.Fiebar.Seq
                     , Msg
                     , exchg.Exchange.Title);

                logger.Debug(Msg);

                exchg.SetFiebar(fiebar);
                fiebar.SetExchg(exchg);
                ExchgFiebar[exchg] = fiebar;
            }
        }

        /// <summary>
        /// Null input is ignored. Registering only adds the fiebar to the list and the lookups; the
        /// holder maps fill in when a SetFiebarTo... method places it.
        /// </summary>
        public void AddFiebar(VirtualFiebar fiebar)
        {
            if (fiebar == null)
                return;

            logger.Debug(string.Format("Add fiebar[FiebarNo:{0},Seq:{1}]"
                    , fiebar.FiebarNo
                    , fiebar.Fiebar.Seq));

            lock (v_Lock)
            {
                Fiebars.Add(fiebar);
                SeqDict[fiebar.Fiebar.Seq] = fiebar;
                if (fiebar.FiebarNo > 0)
                    FiebarDict[fiebar.Fiebar.FiebarNo] = fiebar;
            }
        }

        /// <summary>
        /// Removes the fiebar from the list and the lookups, and removes any holder-map entry found
        /// through its CurrTank, CurrTrolley or CurrExchg. Unlike Reset, it does not call
        /// SetFiebar(null) on the holders, so those objects keep their reference to the fiebar.
        /// </summary>
        public void RemoveFiebar(VirtualFiebar fiebar)
        {
            if (fiebar == null)
                return;

            logger.Debug(string.Format("Remove fiebar[FiebarNo:{0},Seq:{1}],CurrTank[{2}]"
                    , fiebar.FiebarNo
                    , fiebar.Fiebar.Seq
                    , fiebar.CurrTank == null ? "null" : fiebar.CurrTank.Tank.ToString()));

            lock (v_Lock)
            {
                // A fiebar with FiebarNo 0 has no entry here, because AddFiebar stores only
                // numbered fiebars.
                FiebarDict.Remove(fiebar.Fiebar.FiebarNo);
                SeqDict.Remove(fiebar.Fiebar.Seq);

                Fiebars.Remove(fiebar);

                if (fiebar.CurrTank != null)
                    TankFiebar.Remove(fiebar.CurrTank);

                if (fiebar.CurrTrolley != null)
                    TrolleyFiebar.Remove(fiebar.CurrTrolley);

                if (fiebar.CurrExchg != null)
                    ExchgFiebar.Remove(fiebar.CurrExchg);
            }
        }

        /// <summary>
        /// Collects the fiebars in a tank step that are due at the given level and sets each one's
        /// LeftTime for sorting. Fiebars with FiebarNo 0 qualify at two levels: at
        /// RouteMgr.FiebarBackLevel only when they are in the route's last step, and at
        /// RouteMgr.NullFiebarLevel whatever their step. Their LeftTime is the level's AheadTime.
        /// Numbered fiebars must be in a step of this level and are included when the seconds left
        /// to the step's EndTime are at most AheadTime.
        /// </summary>
        public List<VirtualFiebar> GetFiebars(StepLevel level)
        {
            List<VirtualFiebar> lst = new List<VirtualFiebar>();

            lock (v_Lock)
            {
                foreach (VirtualFiebar fiebar in Fiebars)
                {
                    if (fiebar.CurrStep == null)
                        continue;

                    if (fiebar.CurrStep.StepType != FiebarStepType.Tank)
                        continue;

                    FiebarTankStep step = fiebar.CurrStep as FiebarTankStep;

                    if (fiebar.FiebarNo == 0)
                    {
                        if (level == RouteMgr.FiebarBackLevel && step.IsLast)
                        {
                            fiebar.LeftTime = level.AheadTime;
                            lst.Add(fiebar);
                        }
                        else if (level == RouteMgr.NullFiebarLevel)
                        {
                            fiebar.LeftTime = level.AheadTime;
                            lst.Add(fiebar);
                        }
                    }
                    else
                    {
                        if (level != step.Level)
                            continue;
                        
                        // For example, an EndTime of 10:05:00, a Line.CurrTime of 10:04:20 and an
                        // AheadTime of 60 give a LeftTime of 40, so the fiebar is included. A step
                        // already past its end gives a negative LeftTime and sorts first.
                        fiebar.LeftTime = (int)(fiebar.CurrStep.EndTime - Line.CurrTime).TotalSeconds;
                        if (fiebar.LeftTime <= level.AheadTime)
                            lst.Add(fiebar);
                    }
                }
            }

            // Sorts by ascending LeftTime outside the lock. List.Sort is not stable, so fiebars
            // with equal LeftTime may come out in any order.
            lst.Sort(delegate(VirtualFiebar left, VirtualFiebar right)
            {
                if (left.LeftTime > right.LeftTime)
                    return 1;
                else if (left.LeftTime == right.LeftTime)
                    return 0;
                else
                    return -1;
            }
                );

            return lst;
        }

        /// <summary>
        /// Returns, in registration order, the fiebars whose current step is an exchange step.
        /// Unlike GetFiebars, it applies no time filter and does not set LeftTime.
        /// </summary>
        public List<VirtualFiebar> GetExchgFiebars()
        {
            List<VirtualFiebar> lst = new List<VirtualFiebar>();

            lock (v_Lock)
            {
                foreach (VirtualFiebar fiebar in Fiebars)
                {
                    if (fiebar.CurrStep == null)
                        continue;

                    if (fiebar.CurrStep.StepType != FiebarStepType.Exchange)
                        continue;
                    lst.Add(fiebar);
                }
            }

            return lst;
        }

        /// <summary>
        /// Returns the same kind of selection for trolley steps. This includes trolley steps that
        /// are current but not started, because AddReadyStep and FinishCurrentStep make steps
        /// current without starting them.
        /// </summary>
        public List<VirtualFiebar> GetTrolleyFiebars()
        {
            List<VirtualFiebar> lst = new List<VirtualFiebar>();

            lock (v_Lock)
            {
                foreach (VirtualFiebar fiebar in Fiebars)
                {
                    if (fiebar.CurrStep == null)
                        continue;

                    if (fiebar.CurrStep.StepType != FiebarStepType.Trolley)
                        continue;
                    lst.Add(fiebar);
                }
            }

            return lst;
        }
    }
}
