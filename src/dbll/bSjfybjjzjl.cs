/*
 * Table access to sj_fybj_jzjl keyed by yhid and jzid, plus a search that picks one visit from
 * operator, register and patient ids.
 */
using System;
using System.Collections.Generic;
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjfybjjzjl : DalBase<bSjfybjjzjl, sj_fybj_jzjl>
    {
        public bSjfybjjzjl() : base(DbHelper._FN, "sj_fybj_jzjl", "jzid") { }

        /// <summary>
        /// HIS 结果所属的就诊记录: 本院 (jzyyid) 该挂号ID、病人ID (或号码) 的最新一次就诊; 给出档案ID (业务记录所属档案) 时只取该档案的; 没有则 null.
        /// dyb/dybid 由调用方先换成档案ID传入
        /// </summary>
        public static sj_fybj_jzjl jzjlSearch(loginCzy Czy, string patientId, string registerId, string number, string dyb, string dybid, string daid)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            // Czy supplies yhid and the unit matched against jzyyid, so it must not be null.
            values["yhid"] = Czy.yhid;
            values["dwid"] = Czy.dwid;
            values["ghid"] = registerId;
            values["patientid"] = patientId;
            values["number"] = number;
            // patientid may equal either patientId or number; only zt=0 rows count.
            string sql = "select * from " + DbHelper._FN + ".dbo.sj_fybj_jzjl where yhid=@yhid and jzyyid=@dwid and zt=0 and ghid=@ghid and (patientid=@patientid or patientid=@number)";
            // A null or empty daid adds no daid filter.
            if (!string.IsNullOrEmpty(daid))
            {
                sql += " and daid=@daid";
                values["daid"] = daid;
            }
            // Newest jzrq first, so list[0] is the latest matching visit.
            List<sj_fybj_jzjl> list = DalModel.Query<sj_fybj_jzjl>(DbHelper.CreateCommand(sql + " order by jzrq desc", values));
            return list.Count > 0 ? list[0] : null;
        }
    }
}
