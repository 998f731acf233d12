/*
 * Writes sj_fybj_yzjl_hyjc audit rows into rz_sj_fybj_yzjl_hyjc in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjfybjyzjlhyjc : RzBase<bRzsjfybjyzjlhyjc, sj_fybj_yzjl_hyjc>
    {
        public bRzsjfybjyzjlhyjc() : base(DbHelper._FN, "rz_sj_fybj_yzjl_hyjc") { }
    }
}
