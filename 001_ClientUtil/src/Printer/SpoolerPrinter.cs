/*
 * Printer implementation over SpoolHelper: ParseParam stores the raw parameter as the printer
 * name, Connect only checks that the printer can be opened, and DoPrint sends the whole string as
 * one raw spooler job.
 */
using System;
using System.Text;

namespace ClientUtil.Printer
{
    class SpoolerPrinter : Printer
    {
        string _name = null;
        bool _connected = false;

        public override bool ParseParam(string param)
        {
            _name = param;
            return true;
        }
        public override bool DoPrint(string content, Encoding coding)
        {
            return SpoolHelper.SendStringToPrinter(_name, content, coding);
        }

        public override bool Connect()
        {
            IntPtr hPrinter;
            // The handle is closed right away, so no handle is kept between calls and Close has
            // nothing to release; _connected records only the last check.
            if (SpoolHelper.OpenPrinter(_name.Normalize(), out hPrinter, IntPtr.Zero))
            {
                SpoolHelper.ClosePrinter(hPrinter);
                _connected = true;
                return true;
            }
            else
            {
                _connected = false;
                return false;
            }
        }
        public override void Close() { }
        public override bool IsConnected()
        {
            return _connected;
        }
    }
}
