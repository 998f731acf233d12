/*
 * Writes sj_lasc_scdj audit rows into rz_sj_lasc_scdj in _FN via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjlascscdj : RzBase<bRzsjlascscdj, sj_lasc_scdj>
    {
        public bRzsjlascscdj() : base(DbHelper._FN, "rz_sj_lasc_scdj") { }
    }
}
