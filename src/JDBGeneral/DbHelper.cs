using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using Newtonsoft.Json.Linq;

namespace JDBGeneral
{
    /// <summary>
    /// 数据库访问: connection string "ConnectionString" and its provider from configuration
    /// </summary>
    public class DbHelper
    {
        /// <summary>
        /// These settings are read once when the type initializes, and a missing key leaves its
        /// field null.
        /// </summary>
        public static string _FN = ConfigurationManager.AppSettings["_FN"];
        public static string _HIS = ConfigurationManager.AppSettings["_HIS"];
        public static string _DM = ConfigurationManager.AppSettings["_DM"];
        public static string _WS = ConfigurationManager.AppSettings["_WS"];
        public static string _WX = ConfigurationManager.AppSettings["_WX"];

        /// <summary>
        /// This is looked up on each use. Without a ConnectionString entry it is null, and Open and
        /// CreateCommand throw.
        /// </summary>
        private static ConnectionStringSettings Setting
        {
            get { return ConfigurationManager.ConnectionStrings["ConnectionString"]; }
        }

        /// <summary>
        /// The returned connection is already open, and the caller owns it and must dispose it.
        /// </summary>
        private static DbConnection Open()
        {
            DbConnection conn = DbProviderFactories.GetFactory(Setting.ProviderName).CreateConnection();
            conn.ConnectionString = Setting.ConnectionString;
            conn.Open();
            return conn;
        }

        /// <summary>
        /// A command with its values as parameters (@name), for ExecuteSqlTran
        /// </summary>
        public static DbCommand CreateCommand(string sql, IDictionary<string, object> values)
        {
            // The command has no connection yet; Query or ExecuteSqlTran attaches one. Keys are
            // given without the @, which is added here.
            DbCommand cmd = DbProviderFactories.GetFactory(Setting.ProviderName).CreateCommand();
            cmd.CommandText = sql;
            foreach (KeyValuePair<string, object> kv in values)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "@" + kv.Key;
                // A null Value would count as an unsupplied parameter, so null is sent as DBNull
                // instead.
                p.Value = kv.Value ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        /// <summary>
        /// Returns the affected-row count reported by the provider; this runs outside any
        /// transaction.
        /// </summary>
        public static int ExecuteSql(string sql)
        {
            using (DbConnection conn = Open())
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs SQL strings and DbCommands in one transaction; a failure rolls all back and throws
        /// </summary>
        public static int ExecuteSqlTran(ArrayList sqlList)
        {
            // Items that are not DbCommand run as SQL text through ToString, so a null item
            // throws.
            int count = 0;
            using (DbConnection conn = Open())
            using (DbTransaction tran = conn.BeginTransaction())
            {
                foreach (object item in sqlList)
                {
                    DbCommand cmd = item as DbCommand;
                    if (cmd == null)
                    {
                        cmd = conn.CreateCommand();
                        cmd.CommandText = item.ToString();
                    }
                    // Commands from CreateCommand carry no connection, so each is bound to this
                    // connection and transaction before it runs.
                    cmd.Connection = conn;
                    cmd.Transaction = tran;
                    count += cmd.ExecuteNonQuery();
                }
                // Commit is reached only if every command succeeded. An exception skips it, and
                // disposing the uncommitted transaction rolls everything back.
                tran.Commit();
            }
            // This is the sum over all commands, e.g. updates touching 3 and 1 rows give 4.
            return count;
        }

        public static object GetSingle(string sql)
        {
            using (DbConnection conn = Open())
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sql;
                object obj = cmd.ExecuteScalar();
                // An empty result (null) and a NULL column (DBNull) both come back as null.
                return obj == null || obj is DBNull ? null : obj;
            }
        }

        /// <summary>
        /// Runs through the command overload with no parameters, so both share one reader loop.
        /// </summary>
        public static DataSet Query(string sql)
        {
            return Query(CreateCommand(sql, new Dictionary<string, object>()));
        }

        /// <summary>
        /// The caller's command gets its Connection replaced and is not disposed here.
        /// </summary>
        public static DataSet Query(DbCommand cmd)
        {
            DataSet ds = new DataSet();
            using (DbConnection conn = Open())
            {
                cmd.Connection = conn;
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    // There is one DataTable per result set, in order, so Tables[0] is the first.
                    // A duplicate column name makes Columns.Add throw.
                    do
                    {
                        DataTable dt = new DataTable();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            dt.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                        }
                        while (reader.Read())
                        {
                            object[] values = new object[reader.FieldCount];
                            reader.GetValues(values);
                            dt.Rows.Add(values);
                        }
                        ds.Tables.Add(dt);
                    } while (reader.NextResult());
                }
            }
            return ds;
        }

        public static JArray QueryArr(string sql)
        {
            JArray arr = new JArray();
            DataSet ds = Query(sql);
            if (ds.Tables.Count == 0) return arr;
            // Only the first result set is converted.
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                JObject obj = new JObject();
                foreach (DataColumn col in ds.Tables[0].Columns)
                {
                    // DBNull becomes JSON null, and other values keep their CLR type through
                    // JToken.FromObject.
                    obj[col.ColumnName] = row[col] is DBNull ? null : JToken.FromObject(row[col]);
                }
                arr.Add(obj);
            }
            return arr;
        }
    }
}
