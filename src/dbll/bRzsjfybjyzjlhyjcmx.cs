/*
 * Writes sj_fybj_yzjl_hyjc_mx audit rows into rz_sj_fybj_yzjl_hyjc_mx in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjfybjyzjlhyjcmx : RzBase<bRzsjfybjyzjlhyjcmx, sj_fybj_yzjl_hyjc_mx>
    {
        public bRzsjfybjyzjlhyjcmx() : base(DbHelper._FN, "rz_sj_fybj_yzjl_hyjc_mx") { }
    }
}
