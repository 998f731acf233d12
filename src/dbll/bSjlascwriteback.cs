/*
 * Binds DalBase to table sj_lasc_writeback in the _FN database, keyed on sjid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjlascwriteback : DalBase<bSjlascwriteback, sj_lasc_writeback>
    {
        public bSjlascwriteback() : base(DbHelper._FN, "sj_lasc_writeback", "sjid") { }
    }
}
