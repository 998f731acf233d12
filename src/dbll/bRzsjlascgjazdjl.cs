/*
 * Writes sj_lasc_gja_zdjl audit rows into rz_sj_lasc_gja_zdjl in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjlascgjazdjl : RzBase<bRzsjlascgjazdjl, sj_lasc_gja_zdjl>
    {
        public bRzsjlascgjazdjl() : base(DbHelper._FN, "rz_sj_lasc_gja_zdjl") { }
    }
}
