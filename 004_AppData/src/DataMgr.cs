/*
 * Static hub for application data. Init calls each subsystem initializer in a fixed order inside
 * one try; the first exception stops the rest, is logged, and its message is returned through
 * ErrMsg with a false result. Uninit shuts down three of those subsystems. The Save*Log methods
 * each insert one operation record into LocalDB.SysLogDB. They bind values to positional :n
 * placeholders in array order, stamp the row with local time as "yyyy-MM-dd HH:mm:ss", and write
 * the filled-in SQL to the debug log.
 */
using System;
using System.Windows.Forms;
using AppComm.Comm;
using AppComm.Config;
using AppComm.DB;
using AppData.Line;
using ClientUtil.Comm;
using AppData.Config;
using AppData.Part;
using ClientUtil.LogUtil;

namespace AppData
{
    public class DataMgr
    {
        public static bool InitFinish = false;
        /// <summary>
        /// 界面
        /// </summary>
        public static Form AppForm;

        private static PlatingLog logger;

        /// <summary>
        /// 应用程序数据初始化方法
        /// </summary>
        /// <param name="ErrMsg">返回错误信息</param>
        /// <returns>返回初始化成功或失败</returns>
        public static bool Init(out string ErrMsg)
        {
            ErrMsg = "";
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "DataMgr");
            try
            {
                #region 初始化部分	
                //初始化本地数据库
                LocalDB.Init();
                //// 初始化菜单配置信息.
                MenuConfig.Init();
                //// 初始化用户信息.
                UserConfig.Init();

                //初始化硬件通讯配置信息
                CommunicationConfig.Init();

                //init device
                PLCMgr.Init();
                // Steps run strictly in sequence, so a throw here means every later initializer
                // never runs.
                PLCConfig.Init();
                LineMgr.Init();
                ExpMgr.InitCfg();
                
                PartNoMgr.Init();

                //初始化隔离管
                FiebarMgr.Init();
                //初始化表格
                GridConfig.Init();

                // 初始化系统数据.
                SysDataMgr.Init();

                //加载窗体以及方法
                AppData.Comm.LoadFormFunc.Init();
               
                // The return sits inside the try, so any earlier throw is reported through the
                // catch instead.
                return true;
                #endregion
            }
            catch (Exception ex)
            {
                // Only the message reaches the caller; the full exception with its stack trace
                // goes to the log.
                ErrMsg = ex.Message;
                logger.Error(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// 应用程序数据卸载方法
        /// </summary>
        public static void Uninit()
        {
            #region 反初始化部分
            // Only these three subsystems are torn down, with SysDataMgr first.
            SysDataMgr.Uninit();

            LineMgr.Uninit();
            PLCMgr.Uninit();
            #endregion
        }

        /// <summary>
        /// Writes one TLog_LoadOpt row. The nine array entries fill :1 to :9 in order. A null partA
        /// records PartID 0 and an empty PartNo, while tank must be non-null.
        /// </summary>
        public static void SaveLoadLog(TankData tank, int fiebarno, string BatchNoA, PLCPartNo partA, int QtyA, string BatchNoB, PLCPartNo partB, int QtyB, string Content, string UserID)
        {
          
            if (!string.IsNullOrEmpty(Content)) logger.Debug(Content);
            string sql = "insert into TLog_LoadOpt(CTime,OptUserID,TankID,TankName,FiebarNo,PartID,PartNo,Qty,Content) values (:1,:2,:3,:4,:5,:6,:7,:8,:9)";
            object[] parms = new object[] {
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                UserID,
                tank.Index,
                tank.Name,
                fiebarno,
                partA == null ? 0 : partA.Index,
                partA == null ? "" : partA.Part.PartNo,
                QtyA,
                Content};
            // FormatSQL only produces the log text; the database call binds the parameters
            // separately.
            logger.Debug(CommUtils.FormatSQL(sql, parms));
            LocalDB.SysLogDB.Update(sql,parms );
        }
        /// <summary>
        /// Same TLog_LoadOpt row as the longer overload, built from one part and quantity.
        /// </summary>
        public static void SaveLoadLog(TankData tank, int fiebarno, PLCPartNo partA, int QtyA, string Content, string UserID)
        {
            if (!string.IsNullOrEmpty(Content)) logger.Debug(Content);
            string sql = "insert into TLog_LoadOpt(CTime,OptUserID,TankID,TankName,FiebarNo,PartID,PartNo,Qty,Content) values (:1,:2,:3,:4,:5,:6,:7,:8,:9)";
            object[] parms = new object[] {
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                UserID,
                tank.Index,
                tank.Name,
                fiebarno,
                partA == null ? 0 : partA.Index,
                partA == null ? "" : partA.Part.PartNo,
                QtyA,
                Content };
            logger.Debug(CommUtils.FormatSQL(sql, parms));
            LocalDB.SysLogDB.Update(sql, parms);
        }
        /// <summary>
        /// Writes one TLog_PartOpt row with eleven positional values. A null part records PartID 0
        /// and an empty PartNo.
        /// </summary>
        public static void SavePartLog(PartNoData part, string opttype, string OptName, string paramname, string paramtitle, double OldValue, double NewValue, string Content, string UserID)
        {
            if (!string.IsNullOrEmpty(Content)) logger.Debug(Content);
            string sql = "insert into TLog_PartOpt(CTime,OptUserID,PartID,PartNo,OptType,OptName,Content,ParamName,ParamTitle,OldValue,NewValue) values (:1,:2,:3,:4,:5,:6,:7,:8,:9,:10,:11)";
            object[] parms = new object[] {
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                UserID,
                part == null ? 0 : part.PartID,
                part == null ? "" : part.PartNo,
                opttype,
                OptName,
                Content,paramname,paramtitle,OldValue,NewValue
                };
            logger.Debug(CommUtils.FormatSQL(sql, parms));
            LocalDB.SysLogDB.Update(sql, parms);
        }
        /// <summary>
        /// Writes one TLog_PLCOpt row. All ten values are taken from the arguments except the time
        /// stamp.
        /// </summary>
        public static void SavePLCOptLog(string OptType, string OptName, string PLCItemName, string paramname, string paramtitle, double OldValue, double NewValue, string Content, string UserID)
        {
            if (!string.IsNullOrEmpty(Content)) logger.Debug(Content);
            string sql = "insert into TLog_PLCOpt(CTime,OptUserID,OptType,OptName,PLCItemName,ParamName,ParamTitle,OldValue,NewValue,Content) values (:1,:2,:3,:4,:5,:6,:7,:8,:9,:10)";
            object[] parms = new object[] {
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                UserID,
                OptType,
                OptName,
                PLCItemName,paramname,paramtitle,OldValue,NewValue,
                Content};
            logger.Debug(CommUtils.FormatSQL(sql, parms));
            LocalDB.SysLogDB.Update(sql, parms);
        }
    }

}
