/*
 * Keeps a per-instance registry of named database connections and runs SQL text or stored
 * procedures against them, where each name pairs an ADO.NET provider factory with a connection
 * string. RegisterDB must be called first for every name used. The query and update methods then
 * resolve a name, falling back to the thread's CURRENT name and then to DEFAULT. They open a fresh
 * connection through GetConnection and close it when done, while overloads taking a DbTransaction
 * reuse the transaction's connection and leave it open. Positional values become parameters named
 * "1", "2" and so on, and stored procedure parameters are discovered from the server and matched
 * to dictionary keys.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using System.Collections.Generic;
namespace ClientUtil.Comm
{
    public class DBHelper
    {
        #region 注册数据库连接
        /// <summary>
        /// Name used whenever no name is given and CURRENT is null on the calling thread.
        /// </summary>
        public static string DEFAULT = "default";
        /// <summary>
        /// Attached as a connection's Site only to carry the registry name, so later code can read
        /// conn.Site.Name to find the matching factory; every member except Name throws
        /// NotImplementedException.
        /// </summary>
        internal class DbSite : System.ComponentModel.ISite
        {
            private string name;

            #region ISite 成员

            public System.ComponentModel.IComponent Component
            {
                get { throw new NotImplementedException(); }
            }

            public System.ComponentModel.IContainer Container
            {
                get { throw new NotImplementedException(); }
            }

            public bool DesignMode
            {
                get { throw new NotImplementedException(); }
            }

            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }

            #endregion

            #region IServiceProvider 成员

            public object GetService(Type serviceType)
            {
                throw new NotImplementedException();
            }

            #endregion
        }


        /// <summary>
        /// None (-1) is what GetDBType returns for a name that was never registered; RegisterDB
        /// rejects it.
        /// </summary>
        public enum DBType { 
            None=-1,
            Oracle,
            MSSQL,
            MySQL
        }
        /// <summary>
        /// One registry entry: the provider factory that creates connections and data adapters, the
        /// connection string, and the type reported by GetDBType.
        /// </summary>
        public struct DBFactory
        {
            internal DbProviderFactory factory;
            internal string connString;
            internal DBType dbType;
        } 
        /// <summary>
        /// 当前线程执行的数据库连接名称
        /// </summary>
        [ThreadStatic]
        public static string CURRENT;
        
        /// <summary>
        /// 注册DB对象，外部先要注册相应的DB连接
        /// 参考app.Config
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="dbType">数据类型</param>
        /// <param name="connString">连接字符串</param>
        public virtual void RegisterDB(string name,DBType dbType , string connString)
        {
            // The first registration under a name wins; a repeated call with the same name returns
            // without looking at the new type or connection string.
            if (_DbFactories.ContainsKey(name)) return;
            string providerName = "";
            switch(dbType){
                case DBType.Oracle : providerName="System.Data.OracleClient";break;
                case DBType.MSSQL  : providerName="System.Data.SqlClient";break;
                case DBType.MySQL  : providerName = "MySql.Data.MySqlClient"; break;
                // None, or any value outside the three cases, ends here before anything is stored.
                default: throw new Exception("Not support db type["+dbType+"]");
            }

            DBFactory item = new DBFactory();
            // GetFactory throws if the named provider is not registered with the runtime.
            item.factory = DbProviderFactories.GetFactory(providerName);
            item.connString = connString;
            item.dbType = dbType;
            //test connection
            DbConnection conn = item.factory.CreateConnection();
            conn.ConnectionString = item.connString;
            // Opening once validates the connection string up front; if Open throws, the exception
            // propagates and the name stays unregistered.
            conn.Open();
            conn.Close();

            _DbFactories[name] = item;
            
        }
        public virtual DBType GetDBType(string name)
        {
            // Lets callers check a name without the exception that GetConnection throws.
            if (!_DbFactories.ContainsKey(name)) return DBType.None;
            return _DbFactories[name].dbType;
        }
        public virtual DbConnection GetConnection(string name)
        {
            // A null or empty name resolves to the thread's CURRENT, or to DEFAULT when CURRENT is
            // null; e.g. with CURRENT unset, GetConnection("") uses "default".
            name = string.IsNullOrEmpty(name) || name=="" ? (CURRENT ?? DEFAULT) : name;
                
            DbConnection conn;

            if (!_DbFactories.ContainsKey(name))
            {
                // Unknown names fail here, before any connection object is created.
                throw new NullReferenceException("DB[" + name + "] not exists!");
            }
            
            conn = _DbFactories[name].factory.CreateConnection();
            conn.ConnectionString = _DbFactories[name].connString;
            // The site records which registry entry produced this connection; QueryEx,
            // QueryDataSetEx and the transaction overloads read conn.Site.Name to pick the
            // matching data adapter factory.
            conn.Site = new DbSite();
            conn.Site.Name = name;
            // The connection is returned open; the caller owns it and must close it, as every
            // method below does in a finally block.
            conn.Open();
            
            return conn;
        }
        #endregion


        /// <summary>
        /// Binds values by position: for parameters ("abc", 5) the command gets parameter "1" =
        /// "abc" and "2" = 5, and how the SQL text refers to them depends on the provider. A null
        /// array adds nothing.
        /// </summary>
        private void PrepareCommand(DbCommand cmd, params object[] parameters)
        {
            if (parameters == null) return;
            for (int i = 0; i < parameters.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = (i + 1).ToString();
                p.Value = parameters[i];
                cmd.Parameters.Add(p);
            }
        }




        /// <summary>
        /// 执行SQL返回DataTable
        /// 使用当前连接
        /// </summary>
        /// <param name="SQL"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public virtual DataTable Query(string SQL, params object[] parameters)
        {
            // CURRENT is read on the calling thread, so each thread can point its unnamed calls at
            // a different registered database.
            return QueryEx(CURRENT ?? DEFAULT, SQL, parameters);
        }

        /// <summary>
        /// 执行SQL返回DataTable 增加事务操作
        /// </summary>
        /// <param name="SQL"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public virtual DataTable Query(DbTransaction trans, string SQL, params object[] parameters)
        {
            // Without a transaction this is the plain Query, which opens and closes its own
            // connection.
            if (trans == null)
                return Query(SQL, parameters);

            // The transaction's connection is used as is and not closed here, since the
            // transaction still needs it for commit or rollback.
            DbConnection conn = trans.Connection;


            DbCommand cmd = conn.CreateCommand();
            // Only a positive TimeOut overrides the provider's default command timeout.
            if (TimeOut > 0) cmd.CommandTimeout = TimeOut;
            cmd.Transaction = trans;
            cmd.CommandText = SQL;
            PrepareCommand(cmd, parameters);

            // A connection without a site, one not opened through GetConnection, is looked up
            // under the DEFAULT entry.
            DbDataAdapter da = _DbFactories[conn.Site != null ? conn.Site.Name : DEFAULT].factory.CreateDataAdapter();
            da.SelectCommand = cmd;

            DataTable dt = new DataTable();
            da.Fill(dt);

            return dt;
        }

        /// <summary>
        /// 执行SQL返回DataSet
        /// </summary>
        /// <param name="SQL"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public virtual DataSet QueryDataSet(string SQL, params object[] parameters)
        {
            // Same name resolution as Query, but Fill loads one table per result set.
            return QueryDataSetEx(CURRENT ?? DEFAULT, SQL, parameters);
        }

        /// <summary>
        /// 执行SQL返回DataSet增加事务操作
        /// </summary>
        /// <param name="SQL"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public virtual DataSet QueryDataSet(DbTransaction trans, string SQL, params object[] parameters)
        {
            // The name only matters when trans is null; otherwise the connection comes from the
            // transaction.
            return QueryDataSetEx(trans, CURRENT ?? DEFAULT, SQL, parameters);
        }

        public virtual DataTable QueryEx(string name, string SQL, params object[] parameters)
        {
            // GetConnection validates the name and returns an open connection, which is closed in
            // finally even if Fill throws.
            DbConnection conn = GetConnection(name);
            try
            {

                DbCommand cmd = conn.CreateCommand();
                if (TimeOut > 0) cmd.CommandTimeout = TimeOut;
                cmd.CommandText = SQL;
                PrepareCommand(cmd, parameters);

                // Site is set here because the connection came from GetConnection.
                DbDataAdapter da = _DbFactories[conn.Site.Name].factory.CreateDataAdapter();
                da.SelectCommand = cmd;

                DataTable dt = new DataTable();
                da.Fill(dt);

                return dt;
            }
            finally
            {
                conn.Close();
            }
        }
        public virtual DataSet QueryDataSetEx(string name, string SQL, params object[] parameters)
        {
            DbConnection conn = GetConnection(name);
            try
            {
                DbCommand cmd = conn.CreateCommand();
                if (TimeOut > 0) cmd.CommandTimeout = TimeOut;
                cmd.CommandText = SQL;
                PrepareCommand(cmd, parameters);

                DbDataAdapter da = _DbFactories[conn.Site.Name].factory.CreateDataAdapter();
                da.SelectCommand = cmd;

                DataSet dt = new DataSet();
                da.Fill(dt);

                return dt;

            }
            finally
            { 
                conn.Close(); 
            }
        }
        public virtual DataSet QueryDataSetEx(DbTransaction trans, string name, string SQL, params object[] parameters)
        {
            if (trans == null)
                return QueryDataSetEx(name, SQL, parameters);

            DbConnection conn = trans.Connection;


            DbCommand cmd = conn.CreateCommand();
            if (TimeOut > 0) cmd.CommandTimeout = TimeOut;
            cmd.Transaction = trans;
            cmd.CommandText = SQL;
            PrepareCommand(cmd, parameters);

            // The factory is found through conn.Site.Name, which GetConnection sets.
            DbDataAdapter da = _DbFactories[conn.Site.Name].factory.CreateDataAdapter();
            da.SelectCommand = cmd;

            DataSet dt = new DataSet();
            da.Fill(dt);

            return dt;

        }

        /// <summary>
        /// 执行更新SQL
        /// </summary>
        /// <param name="SQL"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public virtual int Update(string SQL, params object[] parameters)
        {
            // Returns the affected row count reported by ExecuteNonQuery.
            return UpdateEx(CURRENT ?? DEFAULT, SQL, parameters);
        }
        public virtual int UpdateEx(string name, string SQL, params object[] parameters)
        {
            DbConnection conn = GetConnection(name);
            try
            {
                DbCommand cmd = conn.CreateCommand();
                cmd.CommandText = SQL;
                PrepareCommand(cmd, parameters);
                return cmd.ExecuteNonQuery();
            }
            finally { conn.Close(); }
        }

        /// <summary>
        /// 执行更新SQL增加事务操作
        /// </summary>
        /// <param name="SQL"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public virtual int UpdateEx(DbTransaction dbTrans, string name, string SQL, params object[] parameters)
        {
            // A null transaction falls back to the UpdateEx that opens and closes its own
            // connection.
            if (dbTrans == null)
            {
                return UpdateEx(name, SQL, parameters);
            }

            DbConnection conn = dbTrans.Connection;    
            
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = SQL;
            cmd.Transaction = dbTrans;
            PrepareCommand(cmd, parameters);
            // The connection is left open and the work uncommitted; committing belongs to whoever
            // owns dbTrans.
            return cmd.ExecuteNonQuery();
          
        }
        /// <summary>
        /// Works like UpdateEx with a transaction, except that the fallback without one uses
        /// CURRENT or DEFAULT.
        /// </summary>
        public virtual int Update(DbTransaction dbTrans, string SQL, params object[] parameters)
        {
            if (dbTrans == null)
                return Update(SQL, parameters);

            DbConnection conn = dbTrans.Connection;

            DbCommand cmd = conn.CreateCommand();
            cmd.Transaction = dbTrans;
            cmd.CommandText = SQL;
            PrepareCommand(cmd, parameters);
            return cmd.ExecuteNonQuery();
            
        }

        /// <summary>
        /// Seconds applied as CommandTimeout by the query methods; zero or less keeps the provider
        /// default.
        /// </summary>
        public int TimeOut = 0;

        /// <summary>
        /// Filled only by RegisterDB and read by every connection and adapter lookup; keys are
        /// compared case-sensitively.
        /// </summary>
        protected Dictionary<string, DBFactory> _DbFactories = new Dictionary<string, DBFactory>();

        /// <summary>
        /// 采用buileder自动获取SQL参数
        /// </summary>
        /// <param name="cmd"></param>
        protected virtual void FillSpParameter(DbCommand cmd)
        {
            // DeriveParameters asks the server for the procedure's parameter list, so the command
            // needs an open connection and CommandType.StoredProcedure.
            if (cmd is System.Data.SqlClient.SqlCommand)
            {
                System.Data.SqlClient.SqlCommandBuilder.DeriveParameters((System.Data.SqlClient.SqlCommand)cmd);
            }
            else if (cmd is System.Data.OracleClient.OracleCommand)
            {
                System.Data.OracleClient.OracleCommandBuilder.DeriveParameters((System.Data.OracleClient.OracleCommand)cmd);
            }
            else { 
                // Any other command type, MySQL included, cannot run stored procedures through
                // RunSp.
                throw new Exception("Runsp is not support db type[" + cmd.GetType().FullName + "]");
            }

        }


        #region 调用Sp

        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="spName"></param>
        /// <param name="Parameters">输入输出参数</param>
        public virtual object RunSp(string spName, Dictionary<string,object> parameters)
        {

            // The parameters dictionary is both input and output: output values are written back
            // into it.
            return RunSp(CURRENT ?? DEFAULT, spName, parameters);
        }
        /// <summary>
        /// 执行存储过程
        /// </summary>
        /// <param name="name"></param>
        /// <param name="spName"></param>
        /// <param name="Parameters">输入输出参数</param>
        public virtual object RunSp(string name, string spName, Dictionary<string, object> parameters)
        {
            object ret_val = null;
            DbConnection conn = GetConnection(name);


            //创建参数列表
            Dictionary<string, string> dicSp_ParamList = new Dictionary<string, string>();

            // Maps upper-cased keys to the caller's spelling so derived names match without regard
            // to case; e.g. key "@userId" is found for a derived "@UserId". Keys must carry the
            // same prefix the provider uses, and keys differing only in case collapse to the last
            // one.
            foreach (string str_SpParam in parameters.Keys)
            {
                dicSp_ParamList[str_SpParam.ToUpper()] = str_SpParam;
            }

            DbCommand command;
            DbParameter param;
            try
            {

                //设置SqlCommand
                command = conn.CreateCommand();
                command.CommandText = spName;
                // DeriveParameters needs this command type set before it is called.
                command.CommandType = CommandType.StoredProcedure;
                
                //自动获取参数
                FillSpParameter(command);

                //设置存储过程参数
                foreach (DbParameter parameter in command.Parameters)
                {
                    param = (DbParameter)parameter;
                    // Every derived input or in-out parameter must have a key in parameters, or
                    // the lookup throws KeyNotFoundException; output-only and return-value
                    // parameters need no key here.
                    if (param.Direction == ParameterDirection.Input || param.Direction
                                                                       == ParameterDirection.InputOutput)
                    {
                        param.Value = parameters[dicSp_ParamList[param.ParameterName.ToUpper()]];
                    }
                }


                //执行存储过程
                command.ExecuteNonQuery();

                //取存储过程结果
                foreach (DbParameter parameter in command.Parameters)
                {
                    param = (DbParameter)parameter;
                    if (param.Direction == ParameterDirection.Output || param.Direction
                                                                        == ParameterDirection.InputOutput)
                    {
                        // Output values overwrite the caller's entry under its original key
                        // spelling; an output-only parameter without a key throws
                        // KeyNotFoundException here.
                        parameters[dicSp_ParamList[param.ParameterName.ToUpper()]] = param.Value;
                    }
                    else if (param.Direction == ParameterDirection.ReturnValue)
                    {
                        // The procedure's return value, if the provider derived one, becomes the
                        // method result; otherwise null is returned.
                        ret_val = param.Value;
                    }
                }
            }
            finally
            {
                // Closed even if derivation, the key lookups or execution throw.
                conn.Close();
            }
            return ret_val;
        }

        #endregion
    }
}
