/*
 * Reads one setting value for a yhid, dwid and code straight from a DataTable, without DalModel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using JDBGeneral;

namespace dbll
{
    /// <summary>
    /// dm_xtgl_xtsz_local: 单位的本地系统设置, 设置代码 dm 的当前值 dqz
    /// </summary>
    public class bDmxtglxtszlocal
    {
        /// <summary>
        /// 单位该设置代码的当前值, 未设置为 ""
        /// </summary>
        public static string getDqz(string yhid, string dwid, string code)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values["yhid"] = yhid;
            values["dwid"] = dwid;
            values["dm"] = code;
            DataTable dt = DbHelper.Query(DbHelper.CreateCommand("select dqz from " + DbHelper._DM + ".dbo.dm_xtgl_xtsz_local where yhid=@yhid and dwid=@dwid and dm=@dm", values)).Tables[0];
            // A missing row gives "", and so does a NULL dqz, since DBNull's ToString is the empty
            // string; several rows give the first.
            return dt.Rows.Count > 0 ? dt.Rows[0]["dqz"].ToString() : string.Empty;
        }
    }
}
