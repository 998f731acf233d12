using System;
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjfybjjzjl : DalBase<bSjfybjjzjl, sj_fybj_jzjl>
    {
        public bSjfybjjzjl() : base(DbHelper._FN, "sj_fybj_jzjl", "jzid") { }

        public static sj_fybj_jzjl jzjlSearch(loginCzy Czy, string patientId, string registerId, string number, string dyb, string dybid, string remark)
        {
            throw new NotImplementedException();
        }
    }
}
