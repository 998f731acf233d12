/*
 * Binds DalBase to table sj_his_writeback in the _HIS database, not _FN, keyed on sjid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjhiswriteback : DalBase<bSjhiswriteback, sj_his_writeback>
    {
        public bSjhiswriteback() : base(DbHelper._HIS, "sj_his_writeback", "sjid") { }
    }
}
