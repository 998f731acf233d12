/*
 * Binds DalBase to table sj_lasc_gja_hpv in the _FN database, keyed on djid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjlascgjahpv : DalBase<bSjlascgjahpv, sj_lasc_gja_hpv>
    {
        public bSjlascgjahpv() : base(DbHelper._FN, "sj_lasc_gja_hpv", "djid") { }
    }
}
