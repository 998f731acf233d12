/*
 * Binds DalBase to table sj_ycf_ck_fmdj in the _FN database, keyed on ckid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjycfckfmdj : DalBase<bSjycfckfmdj, sj_ycf_ck_fmdj>
    {
        public bSjycfckfmdj() : base(DbHelper._FN, "sj_ycf_ck_fmdj", "ckid") { }
    }
}
