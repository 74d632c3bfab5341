/*
 * Sends raw bytes to a named Windows printer through the spooler functions in winspool.Drv.
 * SendFileToPrinter and SendStringToPrinter first turn their input into a byte array. They copy it
 * into a buffer from Marshal.AllocCoTaskMem, pass that buffer to SendBytesToPrinter and free it
 * once the call returns. SendBytesToPrinter nests the spooler calls in a fixed order: open
 * printer, start document, start page, write, then end page, end document and close. Each later
 * step runs only if the step that opened it succeeded, and the bool result is true only when the
 * single WritePrinter call reports success.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;


namespace ClientUtil.Printer
{
    /// <summary>
    /// 打印机打印文件
    /// </summary>
    class SpoolHelper
    {
        #region 调用windows底层方法
        /// <summary>
        /// Bound to the ANSI entry point, so the name string is marshaled as single-byte text in
        /// the system code page; every caller in this code passes IntPtr.Zero for the defaults
        /// pointer.
        /// </summary>
        [DllImport("winspool.Drv", EntryPoint = "OpenPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPStr)] string szPrinter, out IntPtr hPrinter, IntPtr pd);
        /// <summary>
        /// 关闭打印机
        /// </summary>
        /// <param name="hPrinter"></param>
        /// <returns></returns>
        [DllImport("winspool.Drv", EntryPoint = "ClosePrinter", SetLastError = true, CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        public static extern bool ClosePrinter(IntPtr hPrinter);
        /// <summary>
        /// 开始文档打印
        /// </summary>
        /// <param name="hPrinter"></param>
        /// <param name="level"></param>
        /// <param name="di"></param>
        /// <returns></returns>
        [DllImport("winspool.Drv", EntryPoint = "StartDocPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool StartDocPrinter(IntPtr hPrinter, Int32 level, [In, MarshalAs(UnmanagedType.LPStruct)] DOCINFOA di);
        /// <summary>
        /// 结束文档打印
        /// </summary>
        /// <param name="hPrinter"></param>
        /// <returns></returns>
        [DllImport("winspool.Drv", EntryPoint = "EndDocPrinter", SetLastError = true, CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        public static extern bool EndDocPrinter(IntPtr hPrinter);
        /// <summary>
        /// 开始打印
        /// </summary>
        /// <param name="hPrinter"></param>
        /// <returns></returns>
        [DllImport("winspool.Drv", EntryPoint = "StartPagePrinter", SetLastError = true, CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        public static extern bool StartPagePrinter(IntPtr hPrinter);
        /// <summary>
        /// 结束打印
        /// </summary>
        /// <param name="hPrinter"></param>
        /// <returns></returns>
        [DllImport("winspool.Drv", EntryPoint = "EndPagePrinter", SetLastError = true, CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        public static extern bool EndPagePrinter(IntPtr hPrinter);
        /// <summary>
        /// 写入打印机
        /// </summary>
        /// <param name="hPrinter"></param>
        /// <param name="pBytes"></param>
        /// <param name="dwCount"></param>
        /// <param name="dwWritten"></param>
        /// <returns></returns>
        [DllImport("winspool.Drv", EntryPoint = "WritePrinter", SetLastError = true, CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        public static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, Int32 dwCount, out Int32 dwWritten);
        #endregion

        /// <summary>
        /// 定义按照指定格式发送读写请求到打印机
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public class DOCINFOA
        {
            /// <summary>
            /// 名称
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string pDocName;
            /// <summary>
            /// 输出文件名
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string pOutputFile;
            /// <summary>
            /// 数据类型
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string pDataType;
        }
        /// <summary>
        /// 发送字符到打印机
        /// </summary>
        /// <param name="szPrinterName"></param>
        /// <param name="pBytes"></param>
        /// <param name="dwCount"></param>
        /// <returns></returns>
        public static bool SendBytesToPrinter(string szPrinterName, IntPtr pBytes, Int32 dwCount)
        {
            int dwError = 0;
            Int32 dwWritten = 0;
            IntPtr hPrinter = new IntPtr(0);
            // pOutputFile stays null, so the job goes to the printer's port and is not redirected
            // to a file.
            DOCINFOA di = new DOCINFOA();
            bool bSuccess = false;

            // Every job appears in the print queue under this same document name.
            di.pDocName = "This is a Test";
            // RAW makes the spooler pass the bytes to the printer without driver rendering, so
            // callers must supply data already in the printer's own command language.
            di.pDataType = "RAW";

            // Normalize puts the name in Unicode normalization form C before it is converted to
            // ANSI for the call.
            if (SpoolHelper.OpenPrinter(szPrinterName.Normalize(), out hPrinter, IntPtr.Zero))
            {
                // Level 1 tells the spooler to read di as a DOC_INFO_1 structure, whose three
                // string pointers match the field order of DOCINFOA.
                if (SpoolHelper.StartDocPrinter(hPrinter, 1, di))
                {
                    if (SpoolHelper.StartPagePrinter(hPrinter))
                    {
                        // The whole buffer goes out in one call of dwCount bytes, and bSuccess
                        // takes WritePrinter's return value.
                        bSuccess = SpoolHelper.WritePrinter(hPrinter, pBytes, dwCount, out dwWritten);
                        // The page and document are ended even when the write failed, so the job
                        // is closed off in the reverse of the order it was opened.
                        SpoolHelper.EndPagePrinter(hPrinter);
                    }
                    SpoolHelper.EndDocPrinter(hPrinter);
                }
                // The handle is closed on every path where OpenPrinter succeeded.
                SpoolHelper.ClosePrinter(hPrinter);
            }
            if (bSuccess == false)
            {
                // GetLastWin32Error returns the code saved by the most recent of the calls above,
                // all of which are declared with SetLastError = true.
                dwError = Marshal.GetLastWin32Error();
            }
            return bSuccess;
        }
        /// <summary>
        /// 发送文本到打印机
        /// </summary>
        /// <param name="szPrinterName"></param>
        /// <param name="szFileName"></param>
        /// <returns></returns>
        public static bool SendFileToPrinter(string szPrinterName, string szFileName)
        {
            // FileMode.Open throws FileNotFoundException for a missing file, before any printer
            // call is made.
            FileStream fs = new FileStream(szFileName, FileMode.Open);
            BinaryReader br = new BinaryReader(fs);
            Byte[] bytes = new Byte[fs.Length];
            bool success = false;
            IntPtr ptrUnmanagedBytes = new IntPtr(0);
            // Convert.ToInt32 throws OverflowException for a file longer than Int32.MaxValue
            // bytes.
            int nLength = Convert.ToInt32(fs.Length);
            bytes = br.ReadBytes(nLength);
            // Closing the BinaryReader also closes the FileStream it wraps.
            br.Close();
            // WritePrinter takes a pointer, so the bytes are copied to unmanaged memory that stays
            // allocated until FreeCoTaskMem runs after the send returns.
            ptrUnmanagedBytes = Marshal.AllocCoTaskMem(nLength);
            Marshal.Copy(bytes, 0, ptrUnmanagedBytes, nLength);
            success = SendBytesToPrinter(szPrinterName, ptrUnmanagedBytes, nLength);
            Marshal.FreeCoTaskMem(ptrUnmanagedBytes);
            return success;
        }
        /// <summary>
        /// 发送字符串到打印机
        /// </summary>
        /// <param name="szPrinterName"></param>
        /// <param name="szString"></param>
        /// <param name="coding">编码，为null时用系统ANSI代码页</param>
        /// <returns></returns>
        public static bool SendStringToPrinter(string szPrinterName, string szString, Encoding coding)
        {
            // The length passed on is a byte count, not a character count: "AB" gives 2 bytes in
            // an ASCII-compatible encoding but 4 with Encoding.Unicode.
            byte[] bytes = (coding ?? Encoding.Default).GetBytes(szString);
            IntPtr pBytes = Marshal.AllocCoTaskMem(bytes.Length);
            Marshal.Copy(bytes, 0, pBytes, bytes.Length);
            bool success = SendBytesToPrinter(szPrinterName, pBytes, bytes.Length);
            Marshal.FreeCoTaskMem(pBytes);
            return success;
        }
    }
}
