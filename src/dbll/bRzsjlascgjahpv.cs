/*
 * Writes sj_lasc_gja_hpv audit rows into rz_sj_lasc_gja_hpv in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjlascgjahpv : RzBase<bRzsjlascgjahpv, sj_lasc_gja_hpv>
    {
        public bRzsjlascgjahpv() : base(DbHelper._FN, "rz_sj_lasc_gja_hpv") { }
    }
}
