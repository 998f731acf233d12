/*
 * Table access to dm_xtgl_dwdm in the DbHelper._DM database, keyed by yhid and dwid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bDmxtgldwdm : DalBase<bDmxtgldwdm, dm_xtgl_dwdm>
    {
        public bDmxtgldwdm() : base(DbHelper._DM, "dm_xtgl_dwdm", "dwid") { }
    }
}
