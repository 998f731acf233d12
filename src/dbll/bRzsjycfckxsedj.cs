/*
 * Writes sj_ycf_ck_xsedj audit rows into rz_sj_ycf_ck_xsedj in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjycfckxsedj : RzBase<bRzsjycfckxsedj, sj_ycf_ck_xsedj>
    {
        public bRzsjycfckxsedj() : base(DbHelper._FN, "rz_sj_ycf_ck_xsedj") { }
    }
}
