/*
 * Stores exceptions in rz_excption in the _FN database, keyed by yhid and sjid, and falls back to
 * a log file when the insert throws.
 */
using System;
using JDBGeneral;
using eroStandComm;
using db;

namespace dbll
{
    public class bRzexcption : DalBase<bRzexcption, rz_excption>
    {
        public bRzexcption() : base(DbHelper._FN, "rz_excption", "sjid") { }

        /// <summary>
        /// 记录异常, 自身从不抛出 (写库失败时写入日志文件)
        /// </summary>
        public static void WriteExcption(string method, Exception ex, loginCzy Czy)
        {
            try
            {
                // A null Czy or an empty id becomes "无"; the resulting dwid is also what
                // GetTableid receives for the new sjid.
                string dwid = Czy == null || string.IsNullOrEmpty(Czy.dwid) ? "无" : Czy.dwid;
                rz_excption m = new rz_excption();
                m.sjid = JImportData.GetTableid(dwid);
                m.yhid = Czy == null || string.IsNullOrEmpty(Czy.yhid) ? "无" : Czy.yhid;
                m.czyid = Czy == null || string.IsNullOrEmpty(Czy.czyid) ? "无" : Czy.czyid;
                m.dwid = dwid;
                m.method = method;
                m.rq = DateTime.Now;
                m.exmsg = ex == null ? null : ex.ToString();
                m.zt = 0;
                m.last_modified = DateTime.Now;
                Add(m);
            }
            catch (Exception e)
            {
                // Only a thrown exception gets here; an Add that returns false writes nothing
                // further.
                LogWrite.LogStreamWrite("excption", method, (ex == null ? "" : ex.ToString()) + "\r\n" + e.Message);
            }
        }
    }
}
