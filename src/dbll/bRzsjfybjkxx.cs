/*
 * Writes sj_fybj_kxx audit rows into rz_sj_fybj_kxx in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjfybjkxx : RzBase<bRzsjfybjkxx, sj_fybj_kxx>
    {
        public bRzsjfybjkxx() : base(DbHelper._FN, "rz_sj_fybj_kxx") { }
    }
}
