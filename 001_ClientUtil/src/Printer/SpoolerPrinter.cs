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
            if (coding == null)
                return SpoolHelper.SendStringToPrinter(_name, content);
            // The coding argument is used, as in the other printers.
            byte[] data = coding.GetBytes(content);
            IntPtr pBytes = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(data.Length);
            System.Runtime.InteropServices.Marshal.Copy(data, 0, pBytes, data.Length);
            bool success = SpoolHelper.SendBytesToPrinter(_name, pBytes, data.Length);
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(pBytes);
            return success;
        }

        public override bool Connect()
        {
            IntPtr hPrinter;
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
