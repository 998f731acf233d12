/*
 * Writes sj_ycf_jbqk audit rows into rz_sj_ycf_jbqk in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjycfjbqk : RzBase<bRzsjycfjbqk, sj_ycf_jbqk>
    {
        public bRzsjycfjbqk() : base(DbHelper._FN, "rz_sj_ycf_jbqk") { }
    }
}
