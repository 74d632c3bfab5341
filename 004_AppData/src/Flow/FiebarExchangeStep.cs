/*
 * Models a fiebar moving through an exchange unit from one route step to another. The constructor
 * takes the leave and target tanks from the first tank of each route step's tank group. It fixes
 * the action time at 10 seconds, and VirtualFiebar.SetCurrExchangeStep adds that time to the start
 * time to get the step's end time.
 */
using System;

namespace AppData.Flow
{
    public class FiebarExchangeStep : FiebarStep
    {
        public RouteStep LeaveExchange;
        public VirtualTank LeaveTank;
        public RouteStep ToExchange;
        public VirtualTank ToTank;
        private VirtualExchange _Exchange;
        public int ActionTime;
        public FiebarStep NextTankStep;

        public FiebarExchangeStep(VirtualLine line, VirtualFiebar fiebar, VirtualExchange exchg, RouteStep leaveExchg, RouteStep toExchg)
            : base(line, fiebar)
        {
            LeaveExchange = leaveExchg;
            ToExchange = toExchg;
            LeaveTank = line.GetTank(LeaveExchange.TankGrp.Tanks[0].Index);
            ToTank = line.GetTank(ToExchange.TankGrp.Tanks[0].Index);

            _Exchange = exchg;

            _StepType = FiebarStepType.Exchange;

            ActionTime = 10;
        }

        public VirtualExchange Exchange
        {
            get { return _Exchange; }
        }

        public void Prepare()
        { 
        }
        public override string ToString()
        {
            return string.Format("交换台车[{0}->{1}]，{2}秒", LeaveExchange.TankGrp, ToExchange.TankGrp, ActionTime);
        }
    }
}
