/*
 * Table access to rz_interface_process in _FN, keyed by yhid and sjid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bRzinterfaceprocess : DalBase<bRzinterfaceprocess, rz_interface_process>
    {
        public bRzinterfaceprocess() : base(DbHelper._FN, "rz_interface_process", "sjid") { }
    }
}
