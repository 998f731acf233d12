/*
 * Binds DalBase to table sj_lasc_gja_blzd in the _FN database, keyed on djid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjlascgjablzd : DalBase<bSjlascgjablzd, sj_lasc_gja_blzd>
    {
        public bSjlascgjablzd() : base(DbHelper._FN, "sj_lasc_gja_blzd", "djid") { }
    }
}
