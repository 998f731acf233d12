/*
 * Writes sj_ycf_ck_fmdj audit rows into rz_sj_ycf_ck_fmdj in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjycfckfmdj : RzBase<bRzsjycfckfmdj, sj_ycf_ck_fmdj>
    {
        public bRzsjycfckfmdj() : base(DbHelper._FN, "rz_sj_ycf_ck_fmdj") { }
    }
}
