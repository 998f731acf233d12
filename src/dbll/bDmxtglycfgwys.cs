/*
 * Table access to dm_xtgl_ycf_gwys in the DbHelper._DM database, keyed by yhid and dm.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bDmxtglycfgwys : DalBase<bDmxtglycfgwys, dm_xtgl_ycf_gwys>
    {
        public bDmxtglycfgwys() : base(DbHelper._DM, "dm_xtgl_ycf_gwys", "dm") { }
    }
}
