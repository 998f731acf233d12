/*
 * Table access to dm_xtgl_iosetting in _DM with no key columns, so GetModel matches yhid alone and
 * UpdateSql throws.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bDmxtgliosetting : DalBase<bDmxtgliosetting, dm_xtgl_iosetting>
    {
        public bDmxtgliosetting() : base(DbHelper._DM, "dm_xtgl_iosetting") { }
    }
}
