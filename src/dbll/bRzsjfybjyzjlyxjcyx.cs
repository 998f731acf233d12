/*
 * Writes sj_fybj_yzjl_yxjc_yx audit rows into rz_sj_fybj_yzjl_yxjc_yx in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjfybjyzjlyxjcyx : RzBase<bRzsjfybjyzjlyxjcyx, sj_fybj_yzjl_yxjc_yx>
    {
        public bRzsjfybjyzjlyxjcyx() : base(DbHelper._FN, "rz_sj_fybj_yzjl_yxjc_yx") { }
    }
}
