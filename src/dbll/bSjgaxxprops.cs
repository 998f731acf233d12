/*
 * Binds DalBase to table sj_gaxx_props in the _FN database, keyed on grid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjgaxxprops : DalBase<bSjgaxxprops, sj_gaxx_props>
    {
        public bSjgaxxprops() : base(DbHelper._FN, "sj_gaxx_props", "grid") { }
    }
}
