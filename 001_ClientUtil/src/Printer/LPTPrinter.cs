/*
 * Writes print data to a parallel port opened as a file through the kernel32 CreateFile and
 * WriteFile calls. ParseParam takes the port name, and Connect opens it. DoPrint writes the
 * encoded bytes, then closes the handle and opens it again. Close releases it. The int handle
 * field is the only state: -1 means not open, and IsConnected checks for that value alone.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace ClientUtil.Printer
{
    /// <summary>
    /// 并口打印机
    /// </summary>
    class LPTPrinter : Printer
    {
        const int INVALID_HANDLE_VALUE = -1;
        /// <summary>
        /// Created zero-filled in DoPrint and passed by reference to WriteFile; its fields are
        /// never read here.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)] 
        private struct OVERLAPPED
        { 
            int Internal; 
            int InternalHigh; 
            int Offset; 
            int OffSetHigh; 
            int hEvent;
        }

       [DllImport("kernel32.dll", EntryPoint = "CreateFile")]
       private static extern int CreateFile (string lpFileName, uint dwDesiredAccess, int dwShareMode, int lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, int hTemplateFile);
       /// <summary>
       /// SetLastError lets the failure path in DoPrint read the Win32 error code with
       /// Marshal.GetLastWin32Error.
       /// </summary>
       [DllImport("kernel32.dll", EntryPoint = "WriteFile", SetLastError = true)]
       private static extern bool WriteFile (int hFile, byte[] lpBuffer, int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten, ref OVERLAPPED lpOverlapped);
       [DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
       private static extern bool CloseHandle (int hObject);

       private string _PortName = "LPT1";
       /// <summary>
       /// -1 equals INVALID_HANDLE_VALUE, which CreateFile returns on failure, so a failed open
       /// leaves the printer not connected.
       /// </summary>
       private int _lptHandle = -1;//LPT句柄

        //解析参数，Parameter为LPT端口名称
        public override bool ParseParam(string param)
        {
            _PortName = param;
            return true;
        }

        //将打印内容发送到LPT，Contents为需打印内容
        public override bool DoPrint(string content, Encoding coding)
        {
            bool retVal = false;
            if (IsConnected())
            {
                OVERLAPPED ov = new OVERLAPPED();
                int BytesWritten = 0;
                // The coding argument is used; Encoding.Default (system ANSI code page) only when it is null.
                byte[] c = (coding ?? System.Text.Encoding.Default).GetBytes(content);
                retVal = WriteFile (this._lptHandle, c, c.Length, ref BytesWritten, ref ov);
                if (!retVal)
                {                    
                    // The message carries the Win32 error code, the handle and the count of bytes
                    // written before the failure.
                    throw new Exception(string.Format("Error Code:{0};Handle:{1};NumberOfBytesWritten:{2}", Marshal.GetLastWin32Error(), _lptHandle, BytesWritten));
                }
                try
                {
                     // After each successful write, the handle is replaced with a new one for the
                     // same port; if reopening fails, the field becomes -1 and the next DoPrint
                     // throws "Print not connected".
                     CloseHandle(this._lptHandle);
                     _lptHandle = CreateFile (_PortName, 0x40000000, 0, 0, 3, 0, 0);
                }
                catch 
                {
                }
            }
            else
                throw new Exception("Print not connected");
            return retVal;
        }

        //打开LPT
        public override bool Connect()
        {
            // Uses the same access and creation arguments as the reopen in DoPrint; the result is
            // judged only by whether it equals -1.
            _lptHandle = CreateFile (_PortName, 0x40000000, 0, 0, 3, 0, 0);
            if (!IsConnected())
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        //关闭LPT
        public override void Close()
        {
            try
            {
                if (this.IsConnected())
                    CloseHandle (this._lptHandle);
            }
            catch
            {
            }
            // Reset even when closing fails, so IsConnected reports false afterwards.
            this._lptHandle = -1;
        }

        //返回端口是否开启
        public override bool IsConnected()
        {
            return !(this._lptHandle == INVALID_HANDLE_VALUE);
        }

    }
}
