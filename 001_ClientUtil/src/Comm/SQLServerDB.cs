/*
 * Connects to SQL Server through the System.Data.SqlClient provider factory and runs parameterised
 * selects. Init fills the connection template with the server, database, userid and pwd arguments,
 * keeps the factory and opens the connection. Query then binds args, creates an adapter from that
 * factory and fills a DataTable, so it needs a successful Init first.
 */
using System.Data;
using System.Data.Common;

namespace ClientUtil.Comm
{
    public class SQLServerDB : BaseDB
    {
        protected DbProviderFactory factory;
        string ConnStr = "Data Source={0};Initial Catalog={1};"
                + "User ID={2};password={3};Pooling=true;"
                + "Min pool size=1;Max pool size=5";

        public SQLServerDB()
        {
        }

        public override bool Init()
        {
            try
            {
                string server = Args["server"];
                string db = Args["database"];
                string userid = Args["userid"];
                string pwd = Args["pwd"];

                string connstr = string.Format(ConnStr, server, db, userid, pwd);
                factory = DbProviderFactories.GetFactory("System.Data.SqlClient");
                connection = factory.CreateConnection();
                connection.ConnectionString = connstr;
                connection.Open();
                return true;
            }
            catch
            {
                // Any exception while creating or opening the connection gives false instead of
                // propagating.
                return false;
            }
        }

        public override DataTable Query(string sql, params object[] args)
        {
            DbCommand com = connection.CreateCommand();
            com.CommandText = sql;
            if (args != null)
            {
                for (int i = 0; i < args.Length; ++i)
                {
                    DbParameter param = com.CreateParameter();
                    // Parameter names are "1" to "n" in args order, and a null arg is sent as an
                    // empty string.
                    param.ParameterName = (i + 1).ToString();
                    param.Value = args[i] == null ? "" : args[i];
                    com.Parameters.Add(param);
                }
            }
            //数据表
            DbDataAdapter sda = factory.CreateDataAdapter();
            sda.SelectCommand = com;
            DataTable dt = new DataTable();
            sda.Fill(dt);
            return dt;
        }
    }
}
