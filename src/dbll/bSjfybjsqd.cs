using System;
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjfybjsqd : DalBase<bSjfybjsqd, sj_fybj_sqd>
    {
        public bSjfybjsqd() : base(DbHelper._FN, "sj_fybj_sqd", "sqdh") { }

        public static sj_fybj_jzjl jzjlCreate(sj_fybj_sqd sqd, string patientId, string registerId, out bool isNew)
        {
            throw new NotImplementedException();
        }
    }
}
