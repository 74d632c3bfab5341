using System;
using System.IO;
using System.Threading;

namespace ClientUtil.LogUtil
{
    /// <summary>
    /// 日志对象。由LogFactory.GetLog取得，写入其日志名对应的文件；日志名尚未StartLog时不输出。
    /// </summary>
    public class PlatingLog
    {
        internal class Target
        {
            public string File;
        }

        Target _target;
        string _title;

        internal PlatingLog(Target target, string title)
        {
            _target = target;
            _title = title;
        }

        /// <summary>
        /// 日志已经启动(有输出文件)时为true
        /// </summary>
        public bool IsDebugEnabled
        {
            get { return _target.File != null; }
        }

        public void Debug(string msg)
        {
            Write("DEBUG", msg);
        }

        public void Error(string msg)
        {
            Write("ERROR", msg);
        }

        public void Error(string msg, Exception e)
        {
            Write("ERROR", msg + Environment.NewLine + e);
        }

        /// <summary>
        /// 只输出一次：flag为true时不再输出，直到调用者把flag复位
        /// </summary>
        public void DebugOnece(string msg, ref bool flag)
        {
            if (flag) return;
            flag = true;
            Debug(msg);
        }

        void Write(string level, string msg)
        {
            string file = _target.File;
            if (file == null) return;
            string line = string.Format("{0} [{1}] {2} {3} - {4}{5}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss,fff"),
                Thread.CurrentThread.ManagedThreadId, level, _title, msg, Environment.NewLine);
            try
            {
                lock (_target) File.AppendAllText(file, line, LogFactory.LogEncoding);
            }
            catch (Exception)
            {
            }
        }
    }
}
