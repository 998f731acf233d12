/*
 * Writes sj_lasc_gja_gjxb audit rows into rz_sj_lasc_gja_gjxb in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjlascgjagjxb : RzBase<bRzsjlascgjagjxb, sj_lasc_gja_gjxb>
    {
        public bRzsjlascgjagjxb() : base(DbHelper._FN, "rz_sj_lasc_gja_gjxb") { }
    }
}
