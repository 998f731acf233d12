/*
 * Binds DalBase to table sj_fybj_yzjl_yxjc in the _FN database, keyed on yxid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjfybjyzjlyxjc : DalBase<bSjfybjyzjlyxjc, sj_fybj_yzjl_yxjc>
    {
        public bSjfybjyzjlyxjc() : base(DbHelper._FN, "sj_fybj_yzjl_yxjc", "yxid") { }
    }
}
