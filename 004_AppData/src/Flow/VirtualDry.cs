/*
 * Simulates a dry device moving a fiebar from one tank to another on a background thread.
 * MoveFiebarToTank stores the source tank, destination tank and fiebar in fields, then starts a
 * named thread that runs MoveToTankProc. That procedure writes an empty load record for the source
 * tank and waits RouteTime.ExchangeTime. It then writes the fiebar's number, PLC part and quantity
 * for the destination tank, logging any exception at debug level.
 */
using System;

using AppData.Dev;
using AppData.Comm;

using System.Threading;
using ClientUtil.LogUtil;

namespace AppData.Flow
{
    public class VirtualDry
    {
        private PlatingLog logger;
        private DryDev _Dry;

        private Thread BGThread;

        public VirtualDry(DryDev dry)
        {
            this._Dry = dry;
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG,"");
        }

        public override string ToString()
        {
            return _Dry.ToString();
        }

        public DryDev Dry
        {
            get { return this._Dry; }
        }

        /// <summary>
        /// These fields pass the move's arguments to MoveToTankProc, which reads them on its own
        /// thread; each call overwrites them.
        /// </summary>
        private VirtualTank _DestTank = null;
        private VirtualTank _SrcTank = null;
        private VirtualFiebar _MoveFiebar = null;

        public bool MoveFiebarToTank(VirtualTank srcTank,VirtualTank destTank, VirtualFiebar fiebar)
        {
            this._SrcTank = srcTank;
            this._DestTank = destTank;
            this._MoveFiebar = fiebar;

            // Returns true as soon as the thread starts, before either write happens, so the
            // result says nothing about whether the writes succeeded.
            BGThread = new Thread(new ThreadStart(MoveToTankProc));
            BGThread.Name = string.Format("{0} move thread", this._Dry);
            BGThread.Start();
            return true;
        }

        private void MoveToTankProc()
        {
            logger.Debug(string.Format("{0} thread begin", this._Dry));
            try
            {
                // Number 0, null part and quantity 0 at the source index give that tank a zero
                // record before the destination is written.
                LoadFormFunc.WriteLoadData(0, true, null, 0, _SrcTank.Tank.Index);
                // The cast to int is the millisecond count Thread.Sleep expects.
                Thread.Sleep((int)RouteTime.ExchangeTime);

                LoadFormFunc.WriteLoadData((ushort)_MoveFiebar.Fiebar.FiebarNo, true, _MoveFiebar.Fiebar.PLCPart, (ushort)_MoveFiebar.Fiebar.Qty, _DestTank.Tank.Index);
            }
            catch (Exception ex)
            {
                logger.Debug(ex.ToString());
            }

            // Reached whether or not the writes threw, because the catch swallows the exception.
            this.BGThread = null;
            logger.Debug(string.Format("{0} thread exit", this._Dry));
        }

    }
}
