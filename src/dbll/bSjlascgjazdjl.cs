/*
 * Binds DalBase to table sj_lasc_gja_zdjl in the _FN database, keyed on djid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjlascgjazdjl : DalBase<bSjlascgjazdjl, sj_lasc_gja_zdjl>
    {
        public bSjlascgjazdjl() : base(DbHelper._FN, "sj_lasc_gja_zdjl", "djid") { }
    }
}
