/*
 * Tracks one fiebar through a simulated line. It holds the fiebar's current tank, trolley or
 * exchange, the step it is in, a queue of ready steps and a list of finished ones. Steps are
 * queued with AddReadyStep and advanced with FinishCurrentStep. The SetCurr...Step methods start a
 * step at a given time, move the fiebar's location through the line's VirtualFiebarMgr, and set
 * the step's end time from its duration. VirtualFiebarMgr.GetFiebars fills in LeftTime for
 * sorting.
 */
using System;
using System.Collections.Generic;

using AppData.Line;

using ClientUtil.LogUtil;

using PlatingComponent;
namespace AppData.Flow
{
    public class VirtualFiebar
    {
        PlatingLog logger;
        VirtualLine Line;
        private FiebarData _Fiebar;
        /// <summary>
        /// Written through SetTrolley, which VirtualFiebarMgr calls so that the fiebar, the trolley
        /// and the manager's map agree.
        /// </summary>
        public VirtualTrolley _CurrTrolley;

        public VirtualExchange _CurrExchg;
        private VirtualTank _CurrTank = null;
        public List<FiebarStep> Step_Finish = new List<FiebarStep>();
        private List<FiebarStep> Step_Ready = new List<FiebarStep>();
        private FiebarStep _CurrStep;

        public int LeftTime;
        public double TempTime;
        public DateTime LastTime = DateTime.Now;
        public string StopReason;

        public VirtualFiebar(VirtualLine line, FiebarData fiebar)
        {
            _Fiebar = fiebar;
            this.Line = line;
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "");
        }

        public FiebarData Fiebar
        {
            get { return _Fiebar; }
        }

        /// <summary>
        /// Replaces the underlying data without updating the manager's Seq and FiebarNo maps, which
        /// keep the keys that were current when AddFiebar ran.
        /// </summary>
        public void ChangeFiebar(FiebarData fiebar)
        {
            _Fiebar = fiebar;
        }

        public int FiebarNo
        {
            get { return _Fiebar.FiebarNo; }
        }

        public override string ToString()
        {
            // A FiebarNo of 0 is shown by its Seq instead. VirtualFiebarMgr.GetFiebars also treats
            // 0 as a fiebar without a number.
            return _Fiebar.FiebarNo == 0 ? string.Format("Seq:{0}", _Fiebar.Seq) : _Fiebar.FiebarNo.ToString();
        }

        public VirtualTank CurrTank
        {
            get { return _CurrTank; }
        }
        public void SetTank(VirtualTank tank)
        {
            _CurrTank = tank;
        }

        public VirtualTrolley CurrTrolley
        {
            get { return _CurrTrolley; }
        }

        public void SetTrolley(VirtualTrolley trly)
        {
            _CurrTrolley = trly;
        }

        public VirtualExchange CurrExchg
        {
            get { return _CurrExchg; }
        }
        public void SetExchg(VirtualExchange exchg)
        {
            _CurrExchg = exchg;
        }

        public FiebarStep CurrStep
        {
            get { return _CurrStep; }
        }
        public FiebarTankStep TankStep
        {
            get { return _CurrStep as FiebarTankStep; }
        }
        public FiebarTrolleyStep TrolleyStep
        {
            get { return _CurrStep as FiebarTrolleyStep; }
        }
        /// <summary>
        /// Starts a tank step at starttime. The manager moves the fiebar off its trolley or
        /// exchange and into the tank, and the planned end is starttime plus StdTime. That stay in
        /// seconds is copied into the tank's ConfigTime. For example, a starttime of 08:00:00 and a
        /// StdTime of 300 give an EndTime of 08:05:00 and a StayTime of 300. The tank also becomes
        /// the leave tank of the following trolley step.
        /// </summary>
        public void SetCurrTankStep(FiebarTankStep step, VirtualTank tank, DateTime starttime)
        {
            logger.Debug(string.Format("Fiebar[{0}]SetCurrTank[{1}]Step,time:{2}", _Fiebar.FiebarNo, tank.Tank, starttime.ToString("HH:mm:ss")));

            _CurrStep = step;
            _CurrStep.Started = true;
            // BeginTime is set before EndTime so that the EndTime setter computes StayTime from
            // this start.
            _CurrStep.BeginTime = starttime;
            Line.VFiebarMgr.SetFiebarToTank(this, tank);

            step.EndTime = starttime.AddSeconds(step.StdTime);
            tank.Tank.ConfigTime = step.StayTime;
            step.SetStepTank(tank);
            if (step.NextTrolleyStep != null)
                step.NextTrolleyStep.SetLeaveTank(tank);
        }
        /// <summary>
        /// Apart from the debug line, this does nothing when no trolley has been bound by
        /// FiebarTrolleyStep.Prepare, and the fiebar keeps its current step and location. Otherwise
        /// the fiebar moves onto the trolley and the step ends ActionTime seconds after starttime.
        /// </summary>
        public void SetCurrTrolleyStep(FiebarTrolleyStep step, DateTime starttime)
        {
            logger.Debug(string.Format("Fiebar[{0}]SetCurrTrolley[{1}]Step,time:{2}", _Fiebar.FiebarNo
                , step.Trolley == null ? "null" : step.Trolley.Trolley.ToString()
                , starttime.ToString("HH:mm:ss")));

            if (step.Trolley == null)
                return;

            _CurrStep = step;
            _CurrStep.Started = true;
            _CurrStep.BeginTime = starttime;
            Line.VFiebarMgr.SetFiebarToTrolley(this, step.Trolley);
            _CurrStep.EndTime = starttime.AddSeconds(step.ActionTime);
        }

        /// <summary>
        /// Follows the same pattern for an exchange. The fiebar leaves its tank or trolley for the
        /// exchange, and the step ends ActionTime seconds (10 by default) after starttime.
        /// </summary>
        public void SetCurrExchangeStep(FiebarExchangeStep step, DateTime starttime)
        {
            logger.Debug(string.Format("Fiebar[{0}]SetCurrExchange[{1}]Step,time:{2}", _Fiebar.FiebarNo, step.Exchange.Exchange, starttime.ToString("HH:mm:ss")));

            _CurrStep = step;
            _CurrStep.Started = true;
            _CurrStep.BeginTime = starttime;
            Line.VFiebarMgr.SetFiebarToExchg(this, step.Exchange);
            step.EndTime = starttime.AddSeconds(step.ActionTime);
        }



        /// <summary>
        /// Can finish any step, not only the current one, and appends it to Step_Finish. CurrStep
        /// and the ready queue are left unchanged.
        /// </summary>
        public void FinishStep(FiebarStep step, DateTime endtime)
        {
            step.EndTime = endtime;
            step.Finished = true;
            Step_Finish.Add(step);
        }

        /// <summary>
        /// Steps are queued in the order they are added. When nothing is current, the head of the
        /// queue becomes current at once and is removed from the queue.
        /// </summary>
        public void AddReadyStep(FiebarStep step)
        {
            Step_Ready.Add(step);
            if (_CurrStep == null)
            {
                _CurrStep = Step_Ready[0];
                Step_Ready.RemoveAt(0);
            }
        }

        /// <summary>
        /// Returns a copy, so callers can iterate or change it without affecting the queue.
        /// </summary>
        public List<FiebarStep> GetReadySteps()
        {
            List<FiebarStep> lst = new List<FiebarStep>();
            lst.AddRange(Step_Ready);
            return lst;
        }

        public PlatingRoute Route
        {
            get { return Fiebar.PLCPart.Route; }
        }

        /// <summary>
        /// Marks the current step finished and appends it to Step_Finish without setting its
        /// EndTime, then promotes the head of the ready queue. If the queue is empty, CurrStep
        /// still refers to the finished step. CurrStep must not be null.
        /// </summary>
        public void FinishCurrentStep(bool doLog)
        {
            string msg="";
            if (doLog)
                msg = string.Format("Fiebar[{0}]Finish Step[{1}]", Fiebar.FiebarNo, CurrStep);

            CurrStep.Finished = true;
            Step_Finish.Add(CurrStep);

            if (Step_Ready.Count > 0)
            {
                _CurrStep = Step_Ready[0];
                Step_Ready.RemoveAt(0);

                if (doLog)
                    msg += string.Format(";Set CurrStep[{0}]", CurrStep);
            }

            if (doLog)
                logger.Debug(msg);
        }
    }
}
