/*
 * Data access for sj_lasc_scdj (key djid), plus a lookup from an application number through its
 * sj_fybj_sqd row.
 */
using System;
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjlascscdj : DalBase<bSjlascscdj, sj_lasc_scdj>
    {
        public bSjlascscdj() : base(DbHelper._FN, "sj_lasc_scdj", "djid") { }

        /// <summary>
        /// 申请单号所属的两癌筛查登记 (申请单 dyb=sj_lasc_scdj, dybid=djid), 没有则 null
        /// </summary>
        public static sj_lasc_scdj ObjContack(loginCzy Czy, string appNo)
        {
            sj_fybj_sqd sqd = bSjfybjsqd.GetModel(Czy.yhid, appNo);
            // An application that points at any other table yields null, so its dybid is never
            // looked up as a djid.
            if (sqd == null || sqd.dyb != "sj_lasc_scdj")
            {
                return null;
            }
            return GetModel(Czy.yhid, sqd.dybid);
        }
    }
}
