/*
 * Binds DalBase to table sj_ycf_ck_xsedj in the _FN database, keyed on etid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjycfckxsedj : DalBase<bSjycfckxsedj, sj_ycf_ck_xsedj>
    {
        public bSjycfckxsedj() : base(DbHelper._FN, "sj_ycf_ck_xsedj", "etid") { }
    }
}
