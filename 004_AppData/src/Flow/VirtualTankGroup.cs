/*
 * Holds the VirtualTank objects belonging to one TankGroup and picks out those with no fiebar
 * assigned, taking its name from the wrapped group.
 */
using System.Collections.Generic;

using AppData.Dev;
using AppData.Line;
using AppData.Comm;

using ClientUtil.LogUtil;

namespace AppData.Flow
{
    public class VirtualTankGroup
    {
        private TankGroup _TankGrp;
        public List<VirtualTank> Tanks = new List<VirtualTank>();

        public VirtualTankGroup(TankGroup tankgrp)
        {
            this._TankGrp = tankgrp;
        }

        public override string ToString()
        {
            return _TankGrp.ToString();
        }

        public TankGroup TankGrp
        {
            get { return this._TankGrp; }
        }

        /// <summary>
        /// Builds a new list on each call, in Tanks order, holding tanks whose VTFiebar is null.
        /// For example, with three tanks where only the second holds a fiebar, the result is the
        /// first and third. An empty Tanks list, or one where every tank holds a fiebar, gives an
        /// empty list.
        /// </summary>
        public List<VirtualTank> GetIdleTanks()
        {
            List<VirtualTank> list = new List<VirtualTank>();
            foreach (VirtualTank tank in Tanks)
            {
                if (tank.VTFiebar == null)
                    list.Add(tank);
            }
            return list;
        }

    }

}
