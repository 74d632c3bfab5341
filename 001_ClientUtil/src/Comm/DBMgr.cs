/*
 * Loads database definitions from an XML config and keeps one connection object per definition.
 * LoadDBFile reads each /config/dbs/item and builds the matching BaseDB subclass, filling it with
 * the item's attributes, named SQL statements and table-init scripts. It then calls Init to
 * connect and InitTables to create missing tables, and registers the database under its
 * lower-cased name for GetDB. BaseDB supplies SQL lookup by id, parameterised updates and the
 * table-init logic, while each subclass supplies Init and Query for its provider. Arguments are
 * bound, in order, as parameters named "1" to "n".
 */
using System;
using System.Xml;
using System.Data;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Data.Common;
using System.Data.OracleClient;
using System.Text.RegularExpressions;
using ClientUtil.LogUtil;

namespace ClientUtil.Comm
{
    public class DBMgr
    {
        /// <summary>
        /// Registry of loaded databases keyed by lower-case name; a later item with the same name
        /// replaces the earlier one.
        /// </summary>
        static DictionaryEx<string, BaseDB> DBs = new DictionaryEx<string, BaseDB>();

        /// <summary>
        /// The name is lower-cased to match the keys written by LoadDBFile, so lookups ignore case.
        /// </summary>
        public static BaseDB GetDB(string name)
        {
            return DBs[name.ToLower()];
        }

        /// <summary>
        /// 加载数据库配置处理文件
        /// </summary>
        /// <returns></returns>
        public static bool LoadDBFile(string file)
        {
            PlatingLog logger=LogFactory.GetLog(LogFactory.DEFAULT_LOG, "");
            try
            {
                XmlDocument xDoc = new System.Xml.XmlDocument();
                xDoc.Load(file);
                XmlNode cfg = xDoc.SelectSingleNode("/config");
                BaseDB dbc;
                foreach (XmlNode node in cfg.SelectNodes("dbs/item"))
                {
                    // The type attribute selects the class without regard to case; items of any
                    // other type are skipped without error.
                    string tp = CommUtils.GetNodeAttr(node, "type").ToLower();
                    switch (tp)
                    {
                        case "access": dbc = new AccessDatabase(); break;
                        case "mysql": dbc = new MySQLDB(); break;
                        case "oracle": dbc = new OracleDB(); break;
                        case "sqlserver": dbc = new SQLServerDB(); break;
                        default: continue;
                    }
                    dbc.Name = CommUtils.GetNodeAttr(node, "name");
                    dbc.Desc = CommUtils.GetNodeAttr(node, "desc");
                    dbc.DBType = tp;
                    // Every attribute, including name and type, is copied into Args, which is
                    // where the subclasses' Init reads file, server, database, userid, pwd and
                    // version.
                    foreach (XmlAttribute at in node.Attributes) dbc.Args[at.Name] = at.Value;
                    // 加载SQL列表
                    foreach (XmlNode temp in node.SelectNodes("sqls/sql"))
                    {
                        SQLItem si = new SQLItem();
                        si.ID = CommUtils.GetNodeAttr(temp, "id");
                        si.Desc = CommUtils.GetNodeAttr(temp, "desc");
                        // Line breaks become spaces and runs of whitespace become one space, e.g.
                        // "select *\n   from t" is stored as "select * from t"; ids are
                        // lower-cased so lookups ignore case.
                        si.SQL = temp.InnerText.Replace("\n", " ").Replace("\r", "").Trim();
                        si.SQL = Regex.Replace(si.SQL, "\\s+", " ");
                        dbc.SQLs[si.ID.ToLower()] = si;
                    }

                    // 加载表初始化配置
                    foreach (XmlNode temp in node.SelectNodes("init/table"))
                    {
                        TableInitConfig ti = new TableInitConfig();
                        ti.Name = CommUtils.GetNodeAttr(temp, "name");
                        ti.Desc = CommUtils.GetNodeAttr(temp, "desc");
                        foreach (XmlNode sn in temp.SelectNodes("sql"))
                        {
                            TableInitConfig.SQL si = new TableInitConfig.SQL();
                            si.SQLID = CommUtils.GetNodeAttr(sn, "sqlid");
                            // This item's SQLs are loaded above, so a sqlid here can name one of
                            // them; otherwise the element's own text is used, collapsed the same
                            // way.
                            SQLItem rs = dbc.SQLs[si.SQLID.ToLower()];
                            if (rs!=null)
                            {
                                si.SQLText = rs.SQL;
                            }
                            else
                            {
                                si.SQLText = sn.InnerText.Replace("\n", " ").Replace("\r", "").Trim();
                                si.SQLText = Regex.Replace(si.SQLText, "\\s+", " ");
                            }
                            si.ThrowExp = CommUtils.GetNodeAttr(sn, "throwexp") == "1";
                            foreach (XmlNode pn in sn.SelectNodes("param"))
                            {
                                TableInitConfig.SQL.SQLParam tp1 = new TableInitConfig.SQL.SQLParam();
                                tp1.ArgType = CommUtils.GetNodeAttr(pn, "type");
                                tp1.Value = CommUtils.GetNodeAttr(pn, "value");
                                si.Args.Add(tp1);
                            }
                            ti.InitSQL.Add(si);
                        }
                        dbc.InitCfgs.Add(ti);
                    }
                    // Init opens the connection and has to run before InitTables, which queries
                    // through it; the database is registered only if neither of them throws.
                    dbc.Init();
                    dbc.InitTables();
                    DBs[dbc.Name.ToLower()] = dbc;
                }
                return true;
            }
            catch(Exception e)
            {
                // An exception stops loading and returns false, and databases registered before it
                // stay in DBs.
                logger.Debug(e.ToString());
                return false;
            }
        }
    }

    /// <summary>
    /// Base for each provider. Name, Desc, DBType and Args come from the config item, and
    /// connection is set by the subclass's Init and used by Query, Update and InitTables.
    /// </summary>
    public abstract class BaseDB
    {
        protected PlatingLog logger;
        public string Name;
        public string Desc;
        public string DBType;
        public DictionaryEx<string, string> Args = new DictionaryEx<string, string>();
        protected DbConnection connection;

        public abstract bool Init();
        public abstract DataTable Query(string sql, params object[] args);

        object sqlLock = new object();
        public DictionaryEx<string, SQLItem> SQLs = new DictionaryEx<string, SQLItem>();
        public List<TableInitConfig> InitCfgs = new List<TableInitConfig>();
        public BaseDB()
        {
            logger = LogFactory.GetLog(LogFactory.DEFAULT_LOG, "");
        }

        /// <summary>
        /// Looks the id up without regard to case. An id with no entry logs a message and gives an
        /// empty string, which QuerySQLID and UpdateSQLID turn into an exception.
        /// </summary>
        public string GetSQLByID(string sqlid)
        {
            SQLItem si = null;
            lock (sqlLock) si = SQLs[sqlid.ToLower()];
            if (si == null)
            {
                logger.Debug(string.Format("SQLID[{0}]not config in DB[{1}]",sqlid,Name));
                return "";
            }
            else return si.SQL;
        }

        public DbConnection GetConnection()
        {
            return connection;
        }

        #region DB Functions
        /// <summary>
        /// Close errors are ignored. connection is set to null only after a successful Close, so
        /// Query or Update afterwards needs a new Init.
        /// </summary>
        public virtual void CloseDB()
        {
            if(connection==null) return;
            try { connection.Close(); connection = null; } catch (Exception) { }
        }

        /// <summary>
        /// 采用预编译的形式提高DB的性能
        /// </summary>
        /// <param name="sqlid"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public virtual DataTable QuerySQLID(string sqlid, params object[] args)
        {
            string sql =GetSQLByID(sqlid);
            if (string.IsNullOrEmpty(sql))throw new Exception(string.Format("Not find sqlid[{0}]",sqlid));
            // A failure is rethrown with the sqlid, its message and the SQL text in one message.
            try
            {
                return Query(sql, args);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Query by sqlid[{0}]fail:{1},SQL:{2}",sqlid, e.Message, sql));
            }
        }

        public virtual int UpdateSQLID(string sqlid, params object[] args)
        {
            string sql =GetSQLByID(sqlid);
            if (string.IsNullOrEmpty(sql))throw new Exception(string.Format("Not find sqlid[{0}]",sqlid));
            try
            {
                return Update(sql, args);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Update by sqlid[{0}]fail:{1},SQL:{2}", sqlid, e.Message, sql));
            }
        }

        /// <summary>
        /// Parameters are named "1" to "n" in the order of args, and a null arg is sent as an empty
        /// string. The affected row count from ExecuteNonQuery is returned.
        /// </summary>
        public virtual int Update(string sql, params object[] args)
        {
            DbCommand com = connection.CreateCommand();
            com.CommandText = sql;

            if (args != null)
            {
                for (int i = 0; i < args.Length; ++i)
                {
                    DbParameter param=com.CreateParameter();
                    param.ParameterName=(i+1).ToString();
                    param.Value = args[i]==null?"":args[i];
                    com.Parameters.Add(param);
                }
            }
            return com.ExecuteNonQuery();
        }

        public virtual void LogSQLID(string sqlid, object[] args)
        {
            string sql = GetSQLByID(sqlid);
            if (args != null && args.Length > 0)
                logger.Debug(CommUtils.FormatSQL(sql ,args));
            else
                logger.Debug(sql);
        }

        /// <summary>
        /// For each configured table, a query with the always-false filter 1=2 returns no rows and
        /// only tests that the table exists. Only when that query throws are the table's init
        /// statements run, in config order.
        /// </summary>
        public bool InitTables()
        {
            foreach (TableInitConfig tic in InitCfgs)
            {
                try
                {
                    Query(string.Format("select * from {0} where 1=2",tic.Name));
                }
                catch
                {
                    logger.Debug(string.Format("{0} not exists in db,create new.",tic.Name));
                    foreach (TableInitConfig.SQL isql in tic.InitSQL)
                    {
                        try
                        {
                            List<object> args=new List<object>();
                            foreach (TableInitConfig.SQL.SQLParam tis in isql.Args)
                            {
                                // Arguments are converted according to the type attribute, matched
                                // without regard to case: "int" and "float" are parsed and any
                                // other type is passed as a string; e.g. type int with value 5
                                // binds the number 5.
                                if (tis.ArgType.Equals("int", StringComparison.OrdinalIgnoreCase))
                                {
                                    args.Add(int.Parse(tis.Value));
                                }
                                else if (tis.ArgType.Equals("float", StringComparison.OrdinalIgnoreCase))
                                {
                                    args.Add(float.Parse(tis.Value));
                                }
                                else
                                {
                                    args.Add(tis.Value);
                                }
                            }
                            Update(isql.SQLText, args.ToArray());
                        }
                        catch(Exception e)
                        {
                            logger.Debug(e.ToString());
                            // A failing statement with throwexp="1" throws and stops everything;
                            // otherwise false is returned at once, so the remaining statements and
                            // tables are not processed.
                            if (isql.ThrowExp)
                                throw new Exception(string.Format("Error:Table[{0}]InitSQL Fail:{1}", tic.Name,isql.SQLText));
                            else return false;
                        }
                    }
                }
            }
            return true;
        }
        #endregion
    }

    /// <summary>
    /// One table-init entry: the table name and the statements that create the table when it is
    /// absent.
    /// </summary>
    public class TableInitConfig
    {
        public string Name;
        public string Desc;
        public List<SQL> InitSQL = new List<SQL>();

        /// <summary>
        /// SQLText is resolved at load time from the sqlid or from the element text, and Args are
        /// bound in order as "1" to "n".
        /// </summary>
        public class SQL
        {
            public string SQLID;
            public string SQLText;
            public bool ThrowExp=false;
            public List<SQLParam> Args = new List<SQLParam>();
            public class SQLParam
            {
                public string ArgType;
                public string Value;
            }
        }
    }

    public class SQLItem
    {
        public string ID;
        public string Desc;
        public string SQL;
    }
}
