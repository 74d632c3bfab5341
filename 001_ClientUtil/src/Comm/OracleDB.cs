/*
 * Connects to Oracle through the System.Data.OracleClient provider factory and runs parameterised
 * selects. Init builds the connection string from the server, userid and pwd arguments and keeps
 * the factory. Query later uses that factory to create the data adapter, so it works only after
 * Init has succeeded.
 */
using System.Data;
using System.Data.Common;

namespace ClientUtil.Comm
{
    public class OracleDB : BaseDB
    {
        string ConnStr = "Data Source={0};Persist Security Info=True;"
                + "User ID={1};Password={2};Pooling=true;"
                + "Min pool size=1;Max pool size=5";

        protected DbProviderFactory factory;
        public OracleDB()
        {
        }

        public override bool Init()
        {
            try
            {
                string server = Args["server"];
                string userid = Args["userid"];
                string pwd = Args["pwd"];

                string connstr = string.Format(ConnStr, server, userid, pwd);
                factory = DbProviderFactories.GetFactory("System.Data.OracleClient");
                connection = factory.CreateConnection();
                connection.ConnectionString = connstr;
                connection.Open();
                return true;
            }
            catch
            {
                // Any exception while building or opening the connection gives false.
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
                    // Parameters are named "1" to "n" in args order, and null becomes an empty
                    // string.
                    DbParameter param = com.CreateParameter();
                    param.ParameterName = (i + 1).ToString();
                    param.Value = args[i] == null ? "" : args[i];
                    com.Parameters.Add(param);
                }
            }
            //数据表
            DbDataAdapter sda = factory.CreateDataAdapter();
            // The adapter comes from the same factory as the connection and runs com with its
            // parameters.
            sda.SelectCommand = com;
            DataTable dt = new DataTable();
            sda.Fill(dt);
            return dt;
        }
    }
}
