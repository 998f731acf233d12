/*
 * Binds DalBase to table sj_ycf_cscz in the _FN database, with no key column passed.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjycfcscz : DalBase<bSjycfcscz, sj_ycf_cscz>
    {
        public bSjycfcscz() : base(DbHelper._FN, "sj_ycf_cscz") { }
    }
}
