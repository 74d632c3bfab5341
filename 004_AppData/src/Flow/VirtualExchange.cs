/*
 * Simulates an exchange device moving a fiebar between tanks on a background thread and reports
 * progress through IsRunning. MoveFiebarToTank sets IsRunning, stores the source tank, destination
 * tank and fiebar, and starts a named thread running MoveToTankProc. That thread writes a zero
 * load record for the source tank and waits RouteTime.ExchangeTime. It then writes the fiebar's
 * number, PLC part and quantity for the destination tank and clears IsRunning. The fiebar stored
 * through SetFiebar is kept separately from the one being moved.
 */
using System;
using System.Collections.Generic;

using AppData.Dev;
using AppData.Comm;

using System.Threading;
using ClientUtil.LogUtil;

namespace AppData.Flow
{
    public class VirtualExchange
    {
        private PlatingLog logger;
        private ExchangeDev _Exchange;
        /// <summary>
        /// True from the moment MoveFiebarToTank is called until MoveToTankProc finishes, including
        /// when that procedure ends in an exception.
        /// </summary>
        public bool IsRunning = false;
        public List<VirtualTank> Tanks = new List<VirtualTank>();
        private VirtualFiebar _VTFiebar;

        private Thread BGThread;

        public VirtualExchange(ExchangeDev exchg)
        {
            this._Exchange = exchg;
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG,"");
        }

        public override string ToString()
        {
            return _Exchange.ToString();
        }

        public ExchangeDev Exchange
        {
            get { return this._Exchange; }
        }
        public VirtualFiebar VTFiebar
        {
            get { return this._VTFiebar; }
        }

        /// <summary>
        /// Only records the fiebar that VTFiebar returns; MoveFiebarToTank neither reads nor
        /// changes it.
        /// </summary>
        public void SetFiebar(VirtualFiebar fiebar)
        {
            this._VTFiebar = fiebar;
        }

        private VirtualTank _DestTank = null;
        private VirtualTank _SrcTank = null;
        private VirtualFiebar _MoveFiebar = null;
        public bool MoveFiebarToTank(VirtualTank srcTank, VirtualTank destTank, VirtualFiebar fiebar)
        {
            // Set before the thread starts, so a caller checking IsRunning right after this
            // returns sees true.
            this.IsRunning = true;
            this._SrcTank = srcTank;
            this._DestTank = destTank;
            this._MoveFiebar = fiebar;

            BGThread = new Thread(new ThreadStart(MoveToTankProc));
            BGThread.Name = string.Format("{0} move thread", this._Exchange);
            BGThread.Start();
            // True is returned without waiting for the move, so callers follow its progress
            // through IsRunning.
            return true;
        }

        private void MoveToTankProc()
        {
            logger.Debug(string.Format("{0} thread begin", this._Exchange));

            try
            {
                // Fiebar number 0, null part and quantity 0 clear the source tank's record before
                // the destination is loaded.
                LoadFormFunc.WriteLoadData(0, true, null, 0, _SrcTank.Tank.Index);

                Thread.Sleep((int)RouteTime.ExchangeTime);

                LoadFormFunc.WriteLoadData((ushort)_MoveFiebar.Fiebar.FiebarNo, true, _MoveFiebar.Fiebar.PLCPart, (ushort)_MoveFiebar.Fiebar.Qty, _DestTank.Tank.Index);
            }
            catch (Exception ex)
            {
                 logger.Debug(ex.ToString());
            }
            this.BGThread = null;
            // Cleared after the catch, so a failed write still ends with IsRunning false.
            this.IsRunning = false;
            logger.Debug(string.Format("{0} thread exit", this._Exchange));
        }
    }
}
