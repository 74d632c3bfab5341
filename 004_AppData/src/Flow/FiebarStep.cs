/*
 * Base class for the tank, trolley, exchange and dry steps. It holds the line and fiebar the step
 * belongs to, its begin and end times, and its Started and Finished flags. Its virtual timing,
 * level and tank members default to zero, false or null, and subclasses override the ones that
 * apply to them.
 */
using System;

namespace AppData.Flow
{
    public abstract class FiebarStep
    {
        public VirtualLine Line;
        public VirtualFiebar Fiebar;
        public DateTime BeginTime = DateTime.Now;

        private DateTime _EndTime=DateTime.Now;
        
        public int StayTime;
        public bool Started = false;
        public bool Finished = false;

        protected FiebarStepType _StepType;

        public bool log1 = false;
        public bool logStdTime = false;
        public bool logMaxTime = false;
        public bool logTryMove = false;
        public bool logLockTask = false;
        public string TryMoveLog1;
        public string TryMoveLog2;

        public FiebarStep(VirtualLine line, VirtualFiebar fiebar)
        {
            this.Line = line;
            Fiebar = fiebar;
        }

        /// <summary>
        /// Setting EndTime recomputes StayTime as whole seconds since BeginTime, truncated toward
        /// zero. For example, a BeginTime of 10:00:00 and an EndTime of 10:01:30.9 give 90.
        /// BeginTime must therefore be set before EndTime, which is the order VirtualFiebar's
        /// SetCurr...Step methods use.
        /// </summary>
        public DateTime EndTime
        {
            get { return _EndTime; }
            set
            {
                _EndTime = value;
                StayTime = (int)(_EndTime - BeginTime).TotalSeconds;
            }
        }

        public virtual bool IsLast
        {
            get { return false; }
        }
        public virtual int StdTime
        {
            get { return 0; }
        }

        public virtual int MaxTime
        {
            get { return 0; }
        }

        public virtual StepLevel Level
        {
            get { return null; }
        }

        public virtual int LevelVal
        {
            get { return 0; }
        }

        public virtual VirtualTank Tank
        {
            get { return null; }
        }

        public FiebarStepType StepType
        {
            get { return _StepType; }
        }

        /// <summary>
        /// Begin and End stamp times from the line's simulated clock, Line.CurrTime, not from wall
        /// time. The DateTime.Now values from the field initializers hold only until these methods
        /// run.
        /// </summary>
        public virtual void Begin()
        {
            BeginTime = Line.CurrTime;
            Started = true;
        }

        /// <summary>
        /// End goes through the EndTime setter, so StayTime is updated here as well.
        /// </summary>
        public virtual void End()
        {
            EndTime = Line.CurrTime;
            Finished = true;
        }
    }
}
