/*
 * Writes sj_his_writeback audit rows into rz_sj_his_writeback in the _HIS database via RzBase.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzsjhiswriteback : RzBase<bRzsjhiswriteback, sj_his_writeback>
    {
        public bRzsjhiswriteback() : base(DbHelper._HIS, "rz_sj_his_writeback") { }
    }
}
