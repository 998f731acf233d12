/*
 * Data access for sj_ycf_jbzl (key ycfid), plus jbzlGsdWrite, which sets a record's gsdwid and
 * gsdwmc in memory from the area-hospital mapping of its jtzz_dqid.
 */
using System;
using System.Collections.Generic;
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjycfjbzl : DalBase<bSjycfjbzl, sj_ycf_jbzl>
    {
        public bSjycfjbzl() : base(DbHelper._FN, "sj_ycf_jbzl", "ycfid") { }

        /// <summary>
        /// 归属地: 现住址所在地区的片区医院 (dm_xtgl_xzdq_pqyy, 类别最小的一家), 没有则为建档医院. 只填写档案, 不保存
        /// </summary>
        public static void jbzlGsdWrite(sj_ycf_jbzl jbzl, loginCzy Czy)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values["yhid"] = jbzl.yhid;
            values["xzdqid"] = jbzl.jtzz_dqid;
            // Only zt=0 rows for the record's own yhid and jtzz_dqid are read, ordered by pqyylb
            // so pqyy[0] has the smallest.
            List<dm_xtgl_xzdq_pqyy> pqyy = DalModel.Query<dm_xtgl_xzdq_pqyy>(DbHelper.CreateCommand("select * from " + DbHelper._DM + ".dbo.dm_xtgl_xzdq_pqyy where yhid=@yhid and xzdqid=@xzdqid and zt=0 order by pqyylb", values));
            dm_xtgl_dwdm dw = pqyy.Count > 0 ? bDmxtgldwdm.GetModel(jbzl.yhid, pqyy[0].dwid) : null;
            // The fallback to jdyyid and jdyy covers both no mapping row and a first row whose
            // dwid has no dm_xtgl_dwdm entry; later rows are never tried.
            if (dw != null)
            {
                jbzl.gsdwid = dw.dwid;
                jbzl.gsdwmc = dw.mc;
            }
            else
            {
                jbzl.gsdwid = jbzl.jdyyid;
                jbzl.gsdwmc = jbzl.jdyy;
            }
        }
    }
}
