/*
 * Table access to dm_xtgl_xzdq in the DbHelper._DM database, keyed by yhid and dqid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bDmxtglxzdq : DalBase<bDmxtglxzdq, dm_xtgl_xzdq>
    {
        public bDmxtglxzdq() : base(DbHelper._DM, "dm_xtgl_xzdq", "dqid") { }
    }
}
