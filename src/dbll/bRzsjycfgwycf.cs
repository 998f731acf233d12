/*
 * Writes sj_ycf_gwycf audit rows into rz_sj_ycf_gwycf in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjycfgwycf : RzBase<bRzsjycfgwycf, sj_ycf_gwycf>
    {
        public bRzsjycfgwycf() : base(DbHelper._FN, "rz_sj_ycf_gwycf") { }
    }
}
