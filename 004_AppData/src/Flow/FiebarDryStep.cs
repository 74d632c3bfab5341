/*
 * Represents a drying step in a fiebar's route. The constructor looks up the dry unit's entry and
 * exit tanks on the line by their indexes and marks the step type as Dry. ToString shows the
 * unit's entry and exit positions.
 */
using System;

namespace AppData.Flow
{
    public class FiebarDryStep : FiebarStep
    {
        public VirtualTank EnterTank;
        public VirtualTank OutTank;
        private VirtualDry _Dry;
        public FiebarStep NextTankStep;
        public FiebarDryStep(VirtualLine line, VirtualFiebar fiebar, VirtualDry dry)
            : base(line, fiebar)
        {
            EnterTank = line.GetTank(dry.Dry.ReadyEnter.Index);
            OutTank = line.GetTank(dry.Dry.ReadyOut.Index);

            _StepType = FiebarStepType.Dry;

            _Dry = dry;
        }

        public VirtualDry Exchange
        {
            get { return _Dry; }
        }

        public void Prepare()
        {
        }

        public override string ToString()
        {
            return string.Format("烘干[{0}->{1}]", _Dry.Dry.ReadyEnter, _Dry.Dry.ReadyOut);
        }
    }
}
