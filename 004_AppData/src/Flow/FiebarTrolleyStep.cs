/*
 * Models a move of a fiebar by trolley from one route step's tank group to the next, with a fixed
 * action time of 20 seconds. VirtualFiebar.SetCurrTankStep sets the leave tank when the preceding
 * tank step gets its tank. Prepare later binds the trolley and the destination tank and records
 * the simulated time of that choice. VirtualFiebar.SetCurrTrolleyStep does not start the step
 * until a trolley is bound.
 */
using System;

namespace AppData.Flow
{
    public class FiebarTrolleyStep:FiebarStep
    {
        public FiebarTankStep TankStep;
        public RouteStep LeaveStep;
        public RouteStep ToStep;
        private VirtualTank _LeaveTank;
        private VirtualTank _ToTank;
        public int ActionTime;

        private VirtualTrolley _Trolley;

        private DateTime _PrepareTime;
        public DateTime TakeFiebarTime = DateTime.Now;

        public FiebarTrolleyStep(VirtualLine line, VirtualFiebar fiebar, RouteStep leaveStep, RouteStep toStep)
            : base(line, fiebar)
        {
            LeaveStep = leaveStep;
            ToStep = toStep;

            _StepType = FiebarStepType.Trolley;

            ActionTime = 20;
        }

        public override string ToString()
        {
            if (Finished)
                return string.Format("天车[{0}->{1}],Time[{2}->{3}],{4}秒", LeaveStep.TankGrp, ToStep.TankGrp
                    , BeginTime.ToString("HH:mm:ss")
                    , EndTime.ToString("HH:mm:ss")
                    ,ActionTime);
            else
                return string.Format("天车[{0}->{1}],{2}秒", LeaveStep.TankGrp, ToStep.TankGrp
                      , ActionTime);
        }

        public VirtualTank LeaveTank
        {
            get { return _LeaveTank; }
        }

        public void SetLeaveTank(VirtualTank tank)
        {
            _LeaveTank = tank;
        }

        public VirtualTank ToTank
        {
            get { return _ToTank; }
        }

        public VirtualTrolley Trolley
        {
            get { return _Trolley; }
        }

        public void ClearTrolley()
        {
            _Trolley = null;
        }

        public DateTime PrepareTime
        {
            get { return _PrepareTime; }
        }

        /// <summary>
        /// Must be called before SetCurrTrolleyStep, which returns without starting the step while
        /// Trolley is null. ClearTrolley removes only the trolley binding and leaves ToTank and
        /// PrepareTime as they are.
        /// </summary>
        public void Prepare(VirtualTrolley trolley, VirtualTank destTank)
        {
            _Trolley = trolley;
            _PrepareTime = Line.CurrTime;
            _ToTank = destTank;
        }
    }
}
