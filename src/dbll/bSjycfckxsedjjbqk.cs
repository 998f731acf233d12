/*
 * Binds DalBase to table sj_ycf_ck_xsedj_jbqk in the _FN database, keyed on etid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjycfckxsedjjbqk : DalBase<bSjycfckxsedjjbqk, sj_ycf_ck_xsedj_jbqk>
    {
        public bSjycfckxsedjjbqk() : base(DbHelper._FN, "sj_ycf_ck_xsedj_jbqk", "etid") { }
    }
}
