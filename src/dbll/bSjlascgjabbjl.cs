/*
 * Binds DalBase to table sj_lasc_gja_bbjl in the _FN database, keyed on djid, bblx and bbbh
 * together.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjlascgjabbjl : DalBase<bSjlascgjabbjl, sj_lasc_gja_bbjl>
    {
        public bSjlascgjabbjl() : base(DbHelper._FN, "sj_lasc_gja_bbjl", "djid", "bblx", "bbbh") { }
    }
}
