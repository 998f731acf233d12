/*
 * Binds DalBase to table sj_fybj_yzjl_yxjc_yx in the _FN database, keyed on sjid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjfybjyzjlyxjcyx : DalBase<bSjfybjyzjlyxjcyx, sj_fybj_yzjl_yxjc_yx>
    {
        public bSjfybjyzjlyxjcyx() : base(DbHelper._FN, "sj_fybj_yzjl_yxjc_yx", "sjid") { }
    }
}
