/*
 * Binds DalBase to table sj_xsesc_syxk in the _FN database, keyed on syid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjxsescsyxk : DalBase<bSjxsescsyxk, sj_xsesc_syxk>
    {
        public bSjxsescsyxk() : base(DbHelper._FN, "sj_xsesc_syxk", "syid") { }
    }
}
