/*
 * Writes sj_fybj_zzjl audit rows into rz_sj_fybj_zzjl in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjfybjzzjl : RzBase<bRzsjfybjzzjl, sj_fybj_zzjl>
    {
        public bRzsjfybjzzjl() : base(DbHelper._FN, "rz_sj_fybj_zzjl") { }
    }
}
