using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace ClientUtil.LogUtil
{
    /// <summary>
    /// 按名称管理日志：StartLog把日志名和文件(程序目录下)关联，GetLog取得写到该日志的对象
    /// </summary>
    public static class LogFactory
    {
        public const string DEFAULT_LOG = "Client";

        /// <summary>
        /// 日志文件编码，须在StartLog之前设置
        /// </summary>
        public static Encoding LogEncoding = Encoding.Default;

        static Dictionary<string, PlatingLog.Target> _logs = new Dictionary<string, PlatingLog.Target>();

        static PlatingLog.Target GetTarget(string logName)
        {
            lock (_logs)
            {
                PlatingLog.Target t;
                if (!_logs.TryGetValue(logName, out t))
                {
                    t = new PlatingLog.Target();
                    _logs[logName] = t;
                }
                return t;
            }
        }

        public static void StartLog(string logName, string fileName)
        {
            GetTarget(logName).File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        }

        public static PlatingLog GetLog(string logName, string title)
        {
            return new PlatingLog(GetTarget(logName), title);
        }
    }
}
