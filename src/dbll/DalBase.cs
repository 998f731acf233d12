/*
 * Generic table access built on reflection: each b class hands its database, table and key columns
 * to DalBase or RzBase, and the static methods read them from one cached instance. Queries filter
 * by yhid first; Add and Update run one command in ExecuteSqlTran, while the *Sql methods return
 * commands unexecuted. DalModel maps properties to parameters and rows back to models, turning
 * DefaultValue sentinels into NULL and back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Text;
using JDBGeneral;
using eroStandComm;
using db;

namespace dbll
{
    /// <summary>
    /// 表访问的共用实现. 每个 b 类只在构造函数里给出库名、表名和 yhid 之后的主键列:
    /// public class bX : DalBase&lt;bX, model&gt; { public bX() : base(DbHelper._FN, "table", "key1", ...) { } }
    /// </summary>
    public abstract class DalBase<TSelf, T> where TSelf : DalBase<TSelf, T>, new() where T : new()
    {
        /// <summary>
        /// Static fields exist per closed generic type, so each b class gets its own instance, and
        /// that instance's constructor supplies table and keys.
        /// </summary>
        private static readonly TSelf Self = new TSelf();

        private readonly string table;
        private readonly string[] keys;

        protected DalBase(string db, string table, params string[] keys)
        {
            this.table = db + ".dbo." + table;
            // Key columns after yhid, in the order GetModel takes keyValues; the list may be
            // empty, which makes UpdateSql throw.
            this.keys = keys;
        }

        /// <summary>
        /// yhid 与各主键列 (按 b 类给出的顺序) 取一行, 没有则 null
        /// </summary>
        public static T GetModel(string yhid, params object[] keyValues)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values["yhid"] = yhid;
            StringBuilder sql = new StringBuilder("select * from " + Self.table + " where yhid=@yhid");
            for (int i = 0; i < Self.keys.Length; i++)
            {
                sql.Append(" and " + Self.keys[i] + "=@" + Self.keys[i]);
                // Missing values are bound as null and extra ones are ignored:
                // bSjfybjkxx.GetModel(y, k) filters kxxid=k and dwid=null.
                values[Self.keys[i]] = i < keyValues.Length ? keyValues[i] : null;
            }
            List<T> list = DalModel.Query<T>(DbHelper.CreateCommand(sql.ToString(), values));
            return list.Count > 0 ? list[0] : default(T);
        }

        /// <summary>
        /// where yhid=@yhid 之后接上调用方给的条件 (" and ... order by ...")
        /// </summary>
        public static List<T> GetModelFilter(string yhid, string strWhere)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values["yhid"] = yhid;
            // strWhere is appended to the SQL text as given, so it must start with a space, e.g. "
            // and zt=0"; an empty string returns every row for yhid.
            return DalModel.Query<T>(DbHelper.CreateCommand("select * from " + Self.table + " where yhid=@yhid" + strWhere, values));
        }

        public static bool Add(T model)
        {
            return DbHelper.ExecuteSqlTran(new ArrayList { AddSql(model) }) > 0;
        }

        public static bool Update(T model)
        {
            return DbHelper.ExecuteSqlTran(new ArrayList { UpdateSql(model) }) > 0;
        }

        public static DbCommand AddSql(T model)
        {
            // Returned unexecuted so it can share one ExecuteSqlTran list with other commands.
            return DalModel.InsertCommand(Self.table, DalModel.Values(model));
        }

        /// <summary>
        /// 按 yhid 与主键更新其余各列
        /// </summary>
        public static DbCommand UpdateSql(T model)
        {
            if (Self.keys.Length == 0)
            {
                // Without keys the where clause would be yhid alone and would rewrite every row of
                // that yhid.
                throw new InvalidOperationException(Self.table + " has no key columns");
            }
            Dictionary<string, object> values = DalModel.Values(model);
            List<string> where = new List<string> { "yhid" };
            where.AddRange(Self.keys);
            List<string> sets = new List<string>();
            // Every non-key property is set, including those at their sentinel, so Update writes
            // NULL over columns the model leaves unset; key matching ignores case, like the values
            // dictionary.
            foreach (string col in values.Keys)
            {
                if (!where.Exists(k => string.Equals(k, col, StringComparison.OrdinalIgnoreCase)))
                {
                    sets.Add(col + "=@" + col);
                }
            }
            string sql = "update " + Self.table + " set " + string.Join(",", sets) + " where " + string.Join(" and ", where.ConvertAll(k => k + "=@" + k));
            return DbHelper.CreateCommand(sql, values);
        }
    }

    /// <summary>
    /// 审计日志的共用实现: 模型各列加上操作人、时间、类型、说明写入 rz_ 表
    /// public class bRzX : RzBase&lt;bRzX, model&gt; { public bRzX() : base(DbHelper._FN, "rz_table") { } }
    /// </summary>
    public abstract class RzBase<TSelf, T> where TSelf : RzBase<TSelf, T>, new()
    {
        private static readonly TSelf Self = new TSelf();

        private readonly string table;

        protected RzBase(string db, string table)
        {
            this.table = db + ".dbo." + table;
        }

        /// <summary>
        /// Adds operator id and name, local time, type and note to the model's columns; a model
        /// property with one of these names is overwritten, and a null Czy leaves the operator
        /// columns null.
        /// </summary>
        public static DbCommand WrieteRzSql(T model, loginCzy Czy, string czlx, string czsm)
        {
            Dictionary<string, object> values = DalModel.Values(model);
            values["czyid"] = Czy == null ? null : Czy.czyid;
            values["czyxm"] = Czy == null ? null : Czy.xm;
            values["czsj"] = DateTime.Now;
            values["czlx"] = czlx;
            values["czsm"] = czsm;
            return DalModel.InsertCommand(Self.table, values);
        }
    }

    /// <summary>
    /// 模型与数据库值之间的转换: DefaultValue 的哨兵值写为 NULL, NULL 读回为哨兵值
    /// </summary>
    public static class DalModel
    {
        public static Dictionary<string, object> Values(object model)
        {
            Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (PropertyInfo p in model.GetType().GetProperties())
            {
                object v = p.GetValue(model, null);
                // An int left at DefaultValueForInt becomes a NULL parameter; strings and bools
                // have no sentinel, so among them only a null string does.
                values[p.Name] = v == null || v.Equals(Sentinel(p.PropertyType)) ? null : v;
            }
            return values;
        }

        public static DbCommand InsertCommand(string table, Dictionary<string, object> values)
        {
            List<string> cols = new List<string>(values.Keys);
            // Every property is listed, so unset ones are inserted as explicit NULLs rather than
            // left to column defaults.
            string sql = "insert into " + table + " (" + string.Join(",", cols) + ") values (" + string.Join(",", cols.ConvertAll(c => "@" + c)) + ")";
            return DbHelper.CreateCommand(sql, values);
        }

        private static object Sentinel(Type t)
        {
            if (t == typeof(byte)) return DefaultValue.DefaultValueForByte;
            if (t == typeof(int)) return DefaultValue.DefaultValueForInt;
            if (t == typeof(decimal)) return DefaultValue.DefaultValueForDecimal;
            if (t == typeof(double)) return DefaultValue.DefaultValueForDouble;
            if (t == typeof(DateTime)) return DefaultValue.DefaultValueForNullDate;
            return null;
        }

        private static object FromDb(object v, Type t)
        {
            // For bool the sentinel is null, and reflection sets a null into a value-type property
            // as its zero value, so NULL reads as false.
            if (v == null || v is DBNull) return Sentinel(t);
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            // Datetime values read into a string property are formatted as yyyy-MM-dd HH:mm:ss.
            if (u == typeof(string)) return v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss") : v.ToString();
            if (u.IsInstanceOfType(v)) return v;
            // E.g. an int column read into a byte property; a value of 300 throws
            // OverflowException.
            return Convert.ChangeType(v, u);
        }

        /// <summary>
        /// 执行参数化查询, 各行按列名 (不分大小写) 填入模型
        /// </summary>
        public static List<T> Query<T>(DbCommand cmd) where T : new()
        {
            List<T> list = new List<T>();
            DataTable dt = DbHelper.Query(cmd).Tables[0];
            foreach (DataRow row in dt.Rows)
            {
                T model = new T();
                foreach (DataColumn col in dt.Columns)
                {
                    // Unmatched columns are skipped, and properties with no column keep their
                    // initializer value, such as a sentinel.
                    PropertyInfo p = typeof(T).GetProperty(col.ColumnName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (p != null && p.CanWrite)
                    {
                        p.SetValue(model, FromDb(row[col], p.PropertyType), null);
                    }
                }
                list.Add(model);
            }
            return list;
        }
    }
}
