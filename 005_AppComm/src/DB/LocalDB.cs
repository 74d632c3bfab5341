/*
 * Sets up the application's named databases from two XML definition files and keeps them in static
 * fields, and writes system log rows through the SysLog database. Init must run before SaveSysLog,
 * because SaveSysLog uses both SysLogDB and the logger that Init assigns.
 */
using System;
using System.IO;
using System.Data.OleDb;
using ClientUtil.Comm;
using ClientUtil.LogUtil;
using AppComm.Config;

namespace AppComm.DB
{
    public class LocalDB
    {
        public static BaseDB CfgDB;//基本配置信息
        public static BaseDB RunningDB;
        public static BaseDB SysCfgDB;
        public static BaseDB SysLogDB;
        public static BaseDB ExpDB;
        public static AccessDatabase ThermostatDB;

        private static PlatingLog logger;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public static bool Init()
        {
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "");

            // Both definition files are loaded before any database is looked up, so a name can
            // come from either file.
            DBMgr.LoadDBFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Cfg\DBComm.xml"));
            DBMgr.LoadDBFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Cfg\DBCust.xml"));

            CfgDB = DBMgr.GetDB("CfgData");
            RunningDB = DBMgr.GetDB("Running");
            SysCfgDB = DBMgr.GetDB("SysConfig");
            SysLogDB = DBMgr.GetDB("SysLog");
            ExpDB = DBMgr.GetDB("ExpLog");

            // Always returns true; failures show up only as exceptions from the calls above.
            return true;
        }

        /// <summary>
        /// 保存系统日志到数据库
        /// </summary>
        /// <param name="EventName">事件描叙</param>
        /// <param name="User">用户</param>
        /// <param name="content">内容</param>
        public static void SaveSysLog(string EventName, LoginUser User, string content)
        {
            string sql = SysLogDB.GetSQLByID("InsertLogSystem");
            // If no SQL is defined under InsertLogSystem, the log entry is silently skipped.
            if (string.IsNullOrEmpty(sql)) return;

            // The argument order must match the placeholders in the SQL: the timestamp as text
            // with a 24-hour clock, the event name, the user ID (empty when there is no user),
            // then the content.
            object[] args = new object[] { DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), EventName, User == null ? "" : User.UserID, content };

            logger.Debug(CommUtils.FormatSQL(sql, args));
            SysLogDB.Update(sql, args);
        }
    }
}
