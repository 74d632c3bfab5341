/*
 * Opens a file-based Access database for a config entry that DBMgr loads. Init resolves the "file"
 * argument against the application base folder and creates the folder and an empty database file
 * when they are missing. It then opens an OLE DB connection with the Jet 4.0 or ACE 12.0 provider,
 * falling back to the other provider. Query runs parameterised selects on that connection, so Init
 * must have succeeded first.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace ClientUtil.Comm
{
    /// <summary>
    /// Access 数据源支持
    /// </summary>
    public class AccessDatabase : BaseDB
    {
        public static string CONNSTR_2007 = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Persist Security Info=False;";
        public static string CONNSTR_2003 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=False;";
        /// <summary>
        /// 系统配置的Access版本，库配置没有version时使用
        /// </summary>
        public static string AccessVersion;

        public AccessDatabase()
        {
        }

        /// <summary>
        /// Creates an empty database file with ADOX through the Jet 4.0 provider, whichever
        /// provider is later chosen for opening it.
        /// </summary>
        void CreateAccessFile(string file)
        {
            ADOX.Catalog cat = new ADOX.CatalogClass();
            cat.Create("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + file + ";Jet OLEDB:Engine Type=5");
        }

        public override bool Init()
        {
            string file = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Args["file"]);
            // The folder is the text before the last backslash, e.g. app\data\a.mdb gives
            // app\data, which is created when absent so the file can be created in it.
            string path = file.Substring(0, file.LastIndexOf('\\'));
            if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);
            if (!System.IO.File.Exists(file))
            {
                logger.Debug(string.Format("Not find[{0}],create new", file));
                CreateAccessFile(file);
            }

            // version defaults to AccessVersion, else "2003"; any other value selects the ACE 12.0 provider. If
            // opening fails the other provider is tried, and Init returns false only when both
            // fail.
            string version = Args.ContainsKey("version") ? Args["version"] : (string.IsNullOrEmpty(AccessVersion) ? "2003" : AccessVersion);
            string connstr = version == "2003" ? CONNSTR_2003 : CONNSTR_2007;
            string connbak = version == "2003" ? CONNSTR_2007 : CONNSTR_2003;
            try
            {
                connection = new OleDbConnection(string.Format(connstr, file));
                connection.Open();
            }
            catch (Exception)
            {
                try
                {
                    connection = new OleDbConnection(string.Format(connbak, file));
                    connection.Open();
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        public override DataTable Query(string sql, params object[] args)
        {
            OleDbCommand com = connection.CreateCommand() as OleDbCommand;
            com.CommandText = sql;
            if (args != null)
            {
                for (int i = 0; i < args.Length; ++i)
                {
                    // OLE DB binds parameters by position, so args must follow the order of the
                    // markers in sql; the names "1" to "n" only label them, and a null arg is sent
                    // as an empty string.
                    OleDbParameter param = com.CreateParameter();
                    param.ParameterName = (i + 1).ToString();
                    param.Value = args[i] == null ? "" : args[i];
                    com.Parameters.Add(param);
                }
            }
            //数据表
            OleDbDataAdapter sda = new OleDbDataAdapter(sql, connection as OleDbConnection);
            // The adapter's own command is replaced by com so that Fill uses the parameters added
            // above.
            sda.SelectCommand = com;
            DataTable dt = new DataTable();
            sda.Fill(dt);
            return dt;
        }
    }
}
