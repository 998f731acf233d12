/*
 * Binds DalBase to table sj_lasc_gja_gjxb in the _FN database, keyed on djid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjlascgjagjxb : DalBase<bSjlascgjagjxb, sj_lasc_gja_gjxb>
    {
        public bSjlascgjagjxb() : base(DbHelper._FN, "sj_lasc_gja_gjxb", "djid") { }
    }
}
