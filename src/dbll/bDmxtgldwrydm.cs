/*
 * Table access to dm_xtgl_dw_rydm in the DbHelper._DM database, keyed by yhid and ryid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bDmxtgldwrydm : DalBase<bDmxtgldwrydm, dm_xtgl_dw_rydm>
    {
        public bDmxtgldwrydm() : base(DbHelper._DM, "dm_xtgl_dw_rydm", "ryid") { }
    }
}
