/*
 * Writes sj_fybj_yzjl_cfd_mx audit rows into rz_sj_fybj_yzjl_cfd_mx in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjfybjyzjlcfdmx : RzBase<bRzsjfybjyzjlcfdmx, sj_fybj_yzjl_cfd_mx>
    {
        public bRzsjfybjyzjlcfdmx() : base(DbHelper._FN, "rz_sj_fybj_yzjl_cfd_mx") { }
    }
}
