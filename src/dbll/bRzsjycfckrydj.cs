/*
 * Writes sj_ycf_ck_rydj audit rows into rz_sj_ycf_ck_rydj in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjycfckrydj : RzBase<bRzsjycfckrydj, sj_ycf_ck_rydj>
    {
        public bRzsjycfckrydj() : base(DbHelper._FN, "rz_sj_ycf_ck_rydj") { }
    }
}
