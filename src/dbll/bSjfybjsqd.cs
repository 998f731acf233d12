/*
 * Table access to sj_fybj_sqd keyed by yhid and sqdh, plus a lookup that saves the sqd if it is
 * absent and then finds or builds its jzjl.
 */
using System;
using System.Collections.Generic;
using JDBGeneral;
using eroStandComm;
using db;

namespace dbll
{
    public class bSjfybjsqd : DalBase<bSjfybjsqd, sj_fybj_sqd>
    {
        public bSjfybjsqd() : base(DbHelper._FN, "sj_fybj_sqd", "sqdh") { }

        /// <summary>
        /// 申请单的就诊记录: 单上项目所开医嘱的就诊, 或同一档案同一挂号ID的就诊; 没有则按申请单生成一个默认就诊 (不保存, isNew=true).
        /// 申请单尚未保存时在此写入
        /// </summary>
        public static sj_fybj_jzjl jzjlCreate(sj_fybj_sqd sqd, string patientId, string registerId, out bool isNew)
        {
            // The sqd insert happens before the search and stays even when the returned jzjl is
            // new and unsaved.
            if (GetModel(sqd.yhid, sqd.sqdh) == null)
            {
                Add(sqd);
            }
            Dictionary<string, object> values = new Dictionary<string, object>();
            values["yhid"] = sqd.yhid;
            values["sqdh"] = sqd.sqdh;
            values["daid"] = sqd.daid;
            values["ghid"] = registerId;
            string fn = DbHelper._FN + ".dbo.";
            // Matches visits holding an order linked to a sqdmx line of this sqdh, or sharing daid
            // and ghid; zt=0 only, newest jzrq first.
            List<sj_fybj_jzjl> list = DalModel.Query<sj_fybj_jzjl>(DbHelper.CreateCommand("select * from " + fn + "sj_fybj_jzjl where yhid=@yhid and zt=0 and (jzid in (select yz.jzid from " + fn + "sj_fybj_sqdmx mx inner join " + fn + "sj_fybj_yzjl yz on yz.yhid=mx.yhid and yz.yzid=mx.yzid where mx.yhid=@yhid and mx.sqdh=@sqdh) or (daid=@daid and ghid=@ghid)) order by jzrq desc", values));
            isNew = list.Count == 0;
            if (!isNew)
            {
                return list[0];
            }
            // Built in memory only; the caller must save it, e.g. with bSjfybjjzjl.Add.
            sj_fybj_jzjl jzjl = new sj_fybj_jzjl();
            jzjl.yhid = sqd.yhid;
            jzjl.jzid = JImportData.GetTableid(sqd.dwid);
            jzjl.daid = sqd.daid;
            jzjl.patientid = patientId;
            jzjl.ghid = registerId;
            // An unset sqrq, still at the sentinel, falls back to the current local time.
            jzjl.jzrq = sqd.sqrq == DefaultValue.DefaultValueForNullDate ? DateTime.Now : sqd.sqrq;
            jzjl.jzksmc = sqd.ksmc;
            jzjl.jzyyid = sqd.dwid;
            jzjl.dwid = sqd.dwid;
            jzjl.zt = 0;
            return jzjl;
        }
    }
}
