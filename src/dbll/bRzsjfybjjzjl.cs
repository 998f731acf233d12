/*
 * Writes sj_fybj_jzjl audit rows into rz_sj_fybj_jzjl in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjfybjjzjl : RzBase<bRzsjfybjjzjl, sj_fybj_jzjl>
    {
        public bRzsjfybjjzjl() : base(DbHelper._FN, "rz_sj_fybj_jzjl") { }
    }
}
