/*
 * Writes sj_fybj_yzjl audit rows into rz_sj_fybj_yzjl in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjfybjyzjl : RzBase<bRzsjfybjyzjl, sj_fybj_yzjl>
    {
        public bRzsjfybjyzjl() : base(DbHelper._FN, "rz_sj_fybj_yzjl") { }
    }
}
