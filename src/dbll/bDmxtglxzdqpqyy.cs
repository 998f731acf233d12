/*
 * Table access to dm_xtgl_xzdq_pqyy in _DM with no key columns, so UpdateSql throws for it.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bDmxtglxzdqpqyy : DalBase<bDmxtglxzdqpqyy, dm_xtgl_xzdq_pqyy>
    {
        public bDmxtglxzdqpqyy() : base(DbHelper._DM, "dm_xtgl_xzdq_pqyy") { }
    }
}
