/*
 * Table access to sj_fybj_grxx_ar in _FN, keyed by yhid and grid.
 */
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjfybjgrxxar : DalBase<bSjfybjgrxxar, sj_fybj_grxx_ar>
    {
        public bSjfybjgrxxar() : base(DbHelper._FN, "sj_fybj_grxx_ar", "grid") { }
    }
}
