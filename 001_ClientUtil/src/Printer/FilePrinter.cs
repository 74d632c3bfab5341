/*
 * Writes print output to a file whose path is the whole parameter text; each DoPrint replaces the
 * file with the new content.
 */
using System.Text;
using System.IO;

namespace ClientUtil.Printer
{
    /// <summary>
    /// 文件打印机
    /// </summary>
    class FilePrinter : Printer
    {
        private string _FileName = "";//需输出的文件路径，以参数形式传出
        /// <summary>
        /// 构造函数
        /// </summary>
        public FilePrinter()
        {
        }
     
        //解析Parament，将参数解析出
        public override bool ParseParam(string Parameter)
        {
            _FileName = Parameter;
            return true;
        }

        //向文件写
        public override bool DoPrint(string content, Encoding coding)
        {
            StreamWriter sw = null;
            try
            {
                // File.CreateText creates or truncates the file and writes UTF-8 text; a missing
                // folder or a bad path throws to the caller.
                sw = File.CreateText(_FileName);
                sw.Write(content);
                return true;
            }
            finally
            {
                // Closing flushes the buffered text to the file; the writer is null here only when
                // CreateText itself failed.
                if (sw != null)
                    sw.Close();
            }
        }

        //关闭文件
        public override void Close()
        {
        }

        //连接文件
        public override bool Connect()
        {
            return true;
        }

        //返回是否连接成功
        public override bool IsConnected()
        {
            return true;
        }

    }
}
