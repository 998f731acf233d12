/*
 * Binds DalBase to table sj_lasc_gja_fkjc in the _FN database, keyed on djid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjlascgjafkjc : DalBase<bSjlascgjafkjc, sj_lasc_gja_fkjc>
    {
        public bSjlascgjafkjc() : base(DbHelper._FN, "sj_lasc_gja_fkjc", "djid") { }
    }
}
