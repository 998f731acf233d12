/*
 * Binds DalBase to table sj_ycf_ck_rydj in the _FN database, keyed on ckid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjycfckrydj : DalBase<bSjycfckrydj, sj_ycf_ck_rydj>
    {
        public bSjycfckrydj() : base(DbHelper._FN, "sj_ycf_ck_rydj", "ckid") { }
    }
}
