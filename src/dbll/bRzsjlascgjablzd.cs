/*
 * Writes sj_lasc_gja_blzd audit rows into rz_sj_lasc_gja_blzd in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjlascgjablzd : RzBase<bRzsjlascgjablzd, sj_lasc_gja_blzd>
    {
        public bRzsjlascgjablzd() : base(DbHelper._FN, "rz_sj_lasc_gja_blzd") { }
    }
}
