/*
 * Binds DalBase to table sj_ycf_ck_ccjl in the _FN database, keyed on ccid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjycfckccjl : DalBase<bSjycfckccjl, sj_ycf_ck_ccjl>
    {
        public bSjycfckccjl() : base(DbHelper._FN, "sj_ycf_ck_ccjl", "ccid") { }
    }
}
