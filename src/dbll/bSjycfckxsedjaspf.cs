/*
 * Binds DalBase to table sj_ycf_ck_xsedj_aspf in the _FN database, keyed on pfid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjycfckxsedjaspf : DalBase<bSjycfckxsedjaspf, sj_ycf_ck_xsedj_aspf>
    {
        public bSjycfckxsedjaspf() : base(DbHelper._FN, "sj_ycf_ck_xsedj_aspf", "pfid") { }
    }
}
