using System.Text;

namespace ClientUtil.Printer
{
    /// <summary>
    /// 打印机类
    /// </summary>
    public abstract class Printer
    {
        /// <summary>
        /// 打印机类型
        /// </summary>
        public enum PrinterType
        {
            /// <summary>
            /// 输出到文件
            /// </summary>
            File,
            /// <summary>
            /// 输出到以太网
            /// </summary>
            Ethernet,

            /// <summary>
            /// 输出到串口打印机
            /// </summary>
            Com,
            /// <summary>
            /// 输出到并口打印机
            /// </summary>
            LPT,

            /// <summary>
            /// 输出到打印共享
            /// </summary>
            Spooler
        };

        /// <summary>
        /// 解析参数清单
        /// </summary>
        public abstract bool ParseParam(string param);

        /// <summary>
        /// 输出打印
        /// </summary>
        public abstract bool DoPrint(string content, System.Text.Encoding coding);

        /// <summary>
        /// 输出文件
        /// </summary>
        public virtual bool DoPrintFile(string path)
        {
            // The file is read with StreamReader's default encoding detection.
            using (System.IO.StreamReader sr = new System.IO.StreamReader(path))
            {
                // The text is handed on as ASCII, so where an implementation uses the coding,
                // characters above 127 are sent as '?'.
                return this.DoPrint(sr.ReadToEnd(), Encoding.ASCII);    
            }
        }

        /// <summary>
        /// 连接打印机
        /// </summary>
        public abstract bool  Connect();

        /// <summary>
        /// 断开连接
        /// </summary>
        public abstract void Close();

        /// <summary>
        /// 返回是否连接
        /// </summary>
        public abstract bool IsConnected();
    }
}
