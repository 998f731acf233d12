/*
 * Binds DalBase to table sj_gaxx_props_tags in the _FN database, keyed on tagid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjgaxxpropstags : DalBase<bSjgaxxpropstags, sj_gaxx_props_tags>
    {
        public bSjgaxxpropstags() : base(DbHelper._FN, "sj_gaxx_props_tags", "tagid") { }
    }
}
