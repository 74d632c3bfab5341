using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;

namespace ClientUtil.Comm
{
    public class MySQLDB : BaseDB
    {
        /// <summary>
        /// The four placeholders take server, database, userid and pwd from Args. The pool holds 1
        /// to 5 connections.
        /// </summary>
        string ConnStr = "Data Source={0};Database={1};Persist Security Info=yes;"
                + "UserId={2}; PWD={3};Pooling=true;"
                + "Min pool size=1;Max pool size=5";
        public MySQLDB()
        {
        }

        /// <summary>
        /// A missing key or a failed open is logged and returns false.
        /// </summary>
        public override bool Init()
        {
            try
            {
                string server = Args["server"];
                string db = Args["database"];
                string userid = Args["userid"];
                string pwd = Args["pwd"];

                string connstr = string.Format(ConnStr, server, db, userid, pwd);
                connection = new MySqlConnection(connstr);
                connection.Open();
                return true;
            }
            catch (Exception e)
            {
                logger.Debug(e.ToString());
                return false;
            }
        }

        public override DataTable Query(string sql, params object[] args)
        {
            MySqlCommand com = (connection as MySqlConnection).CreateCommand();
            com.CommandText = ToMySQL(sql);
            if (args != null)
            {
                for (int i = 0; i < args.Length; ++i)
                {
                    MySqlParameter param = com.CreateParameter();
                    // Parameters get the names "1", "2", ... in argument order; null becomes an
                    // empty string.
                    param.ParameterName = (i + 1).ToString();
                    param.Value = args[i] == null ? "" : args[i];
                    com.Parameters.Add(param);
                }
            }
            //数据表
            MySqlDataAdapter sda = new MySqlDataAdapter(sql, connection as MySqlConnection);
            sda.SelectCommand = com;
            DataTable dt = new DataTable();
            // The scan threads and the screens share this one connection, which takes one command at a time.
            lock (connection) sda.Fill(dt);
            return dt;
        }

        public override int Update(string sql, params object[] args)
        {
            lock (connection) return base.Update(ToMySQL(sql), args);
        }

        /// <summary>
        /// The program's SQL marks values :1..:n; MySQL knows only @name markers, so every :n
        /// outside a quoted literal becomes @n, e.g. "a=:1 and b=':2'" gives "a=@1 and b=':2'"; the
        /// connector binds the parameter named "n" to the marker @n.
        /// </summary>
        static string ToMySQL(string sql)
        {
            return Regex.Replace(sql, @"('(?:[^'\\]|\\.)*'|""(?:[^""\\]|\\.)*"")|:(\d+)", m => m.Groups[2].Success ? "@" + m.Groups[2].Value : m.Value);
        }
    }
}
