/*
 * Writes sj_fybj_grxx audit rows into rz_sj_fybj_grxx in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjfybjgrxx : RzBase<bRzsjfybjgrxx, sj_fybj_grxx>
    {
        public bRzsjfybjgrxx() : base(DbHelper._FN, "rz_sj_fybj_grxx") { }
    }
}
