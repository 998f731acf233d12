/*
 * Writes sj_fybj_yzjl_cfd audit rows into rz_sj_fybj_yzjl_cfd in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjfybjyzjlcfd : RzBase<bRzsjfybjyzjlcfd, sj_fybj_yzjl_cfd>
    {
        public bRzsjfybjyzjlcfd() : base(DbHelper._FN, "rz_sj_fybj_yzjl_cfd") { }
    }
}
