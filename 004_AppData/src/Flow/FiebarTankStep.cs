/*
 * Models a fiebar's stay in one tank group of its route. The step is linked to the next and
 * previous tank steps and to the trolley or exchange step that follows it. Standard time, maximum
 * time, level and the last-step flag come straight from the RouteStep. The concrete tank is
 * assigned later through SetStepTank, when VirtualFiebar.SetCurrTankStep places the fiebar.
 * GetNextTrolleyAndTank plans the following move: it picks an idle tank in the next group and
 * finds the trolleys that can carry the fiebar there.
 */
using System;
using System.Collections.Generic;

using AppData.Line;

namespace AppData.Flow
{
    public class FiebarTankStep : FiebarStep
    {
        public RouteStep Step;
        public VirtualTankGroup TankGrp;
        private FiebarTankStep _NextTankStep;
        private FiebarTankStep _PriorTankStep;
        public FiebarTrolleyStep NextTrolleyStep;
        public FiebarExchangeStep NextExchangeStep;
        private VirtualTank _Tank;

        public FiebarTankStep(VirtualLine line, VirtualFiebar fiebar, RouteStep step)
            : base(line, fiebar)
        {
            // Resolves the line's VirtualTankGroup by the ID of the route step's tank group.
            TankGrp = line.TankGrpDict[step.TankGrp.ID];
            Step = step;

            _StepType = FiebarStepType.Tank;
        }

        public override int StdTime
        {
            get { return Step.StdTime; }
        }

        public override int MaxTime
        {
            get { return Step.MaxTime; }
        }

        public override StepLevel Level
        {
            get { return Step.Level; }
        }

        public override int LevelVal
        {
            // Requires Step.Level to be set. Level itself simply passes a null through, but this
            // property reads a member of it.
            get { return Step.Level.Level; }
        }

        public override bool IsLast
        {
            get { return Step.IsLast; }
        }

        /// <summary>
        /// Begin and end times are shown only once the step is finished, because before that they
        /// hold planned or initial values.
        /// </summary>
        public override string ToString()
        {
            if (Finished)
                return string.Format("{0}[{1}->{2}]秒,Time[{3}=>{4}]", TankGrp.TankGrp, StdTime, MaxTime, BeginTime.ToString("HH:mm:ss"), EndTime.ToString("HH:mm:ss"));
            else
                return string.Format("{0}[{1}->{2}秒]", TankGrp.TankGrp, StdTime, MaxTime);
        }

        public FiebarTankStep NextTankStep
        {
            get { return _NextTankStep; }
        }
        public void SetNextTankStep(FiebarTankStep step)
        {
            _NextTankStep = step;
        }

        public FiebarTankStep PriorTankStep
        {
            get { return _PriorTankStep; }
        }
        public void SetPriorankStep(FiebarTankStep step)
        {
            _PriorTankStep = step;
        }

        public override VirtualTank Tank
        {
            get { return _Tank; }
        }
        public void SetStepTank(VirtualTank tank)
        {
            _Tank = tank;
        }

        /// <summary>
        /// Returns true with an empty trolley list and a null destination when no trolley step
        /// follows, so callers must check destTank as well as the result. Otherwise it takes the
        /// first idle tank of the next tank group as the destination. It then asks the line which
        /// trolleys can move the fiebar from the trolley step's leave tank to that destination. It
        /// returns false with Msg filled in when no tank is idle or no trolley is available.
        /// </summary>
        public bool GetNextTrolleyAndTank(out List<VirtualTrolley> enableTrolleys, out VirtualTank destTank, out string Msg)
        {
            enableTrolleys = new List<VirtualTrolley>();
            destTank = null;
            Msg = "";

            if (NextTrolleyStep == null)
                return true;

            // NextTankStep must be set whenever NextTrolleyStep is set.
            List<VirtualTank> idleTanks = NextTankStep.TankGrp.GetIdleTanks();
            if (idleTanks.Count == 0)
            {
                Msg = string.Format("[{0}]没有空闲槽位", NextTankStep.TankGrp);
                return false;
            }

            destTank = idleTanks[0];
            if (!this.Line.GetEnableTrolleys(NextTrolleyStep.LeaveTank, destTank, out enableTrolleys) || enableTrolleys.Count==0)
            {
                Msg = string.Format("飞钯[{0}]在执行[{1}=>{2}]时无可用天车", Fiebar.Fiebar.FiebarNo
                    , NextTrolleyStep.LeaveTank.Tank
                     , destTank);

                return false;
            }

            // With exactly two candidates, the trolley whose current position is nearer the
            // destination tank's index is put first. For example, with the destination at 12 and
            // trolleys at 5 and 15, the distances are 7 and 3, so the two are swapped. Equal
            // distances keep the order the line returned, and lists of any other size are left
            // unsorted.
            if (enableTrolleys.Count == 2)
            {
                VirtualTrolley trly1 = enableTrolleys[0];
                VirtualTrolley trly2 = enableTrolleys[1];
                int d1 = Math.Abs(trly1.Trolley.CurrPos - destTank.Tank.Index);
                int d2 = Math.Abs(trly2.Trolley.CurrPos - destTank.Tank.Index);
                if (d1 > d2)
                {
                    enableTrolleys[0] = trly2;
                    enableTrolleys[1] = trly1;
                }
            }


            return true;
        }
    }
}
