/*
 * Writes sj_ycf_jbzl audit rows into rz_sj_ycf_jbzl in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjycfjbzl : RzBase<bRzsjycfjbzl, sj_ycf_jbzl>
    {
        public bRzsjycfjbzl() : base(DbHelper._FN, "rz_sj_ycf_jbzl") { }
    }
}
