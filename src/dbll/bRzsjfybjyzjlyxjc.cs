/*
 * Writes sj_fybj_yzjl_yxjc audit rows into rz_sj_fybj_yzjl_yxjc in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjfybjyzjlyxjc : RzBase<bRzsjfybjyzjlyxjc, sj_fybj_yzjl_yxjc>
    {
        public bRzsjfybjyzjlyxjc() : base(DbHelper._FN, "rz_sj_fybj_yzjl_yxjc") { }
    }
}
