/*
 * Table access to sj_fybj_grxx in _FN, keyed by yhid and grid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjfybjgrxx : DalBase<bSjfybjgrxx, sj_fybj_grxx>
    {
        public bSjfybjgrxx() : base(DbHelper._FN, "sj_fybj_grxx", "grid") { }
    }
}
