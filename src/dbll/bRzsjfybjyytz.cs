/*
 * Writes sj_fybj_yytz audit rows into rz_sj_fybj_yytz in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjfybjyytz : RzBase<bRzsjfybjyytz, sj_fybj_yytz>
    {
        public bRzsjfybjyytz() : base(DbHelper._FN, "rz_sj_fybj_yytz") { }
    }
}
